using System;
using System.Collections.Generic;
using System.Linq;

namespace Genassemblage.Model
{
    /// <summary>
    /// Represents the result of an individual with it's genotype.
    /// </summary>
    public class Individual
    {
        private int? _uniqueAlleleCount;

        /// <summary>
        /// The Sex of the individual. 
        /// </summary>
        public Enum.Sex Sex { get; set; }

        /// <summary>
        /// The sex as string.
        /// </summary>
        public string SexSymbol => Sex == Enum.Sex.Female ? "F" : "M";

        /// <summary>
        /// If is a male.
        /// </summary>
        public bool IsMale => Sex == Genassemblage.Enum.Sex.Male;

        /// <summary>
        /// If is a female.
        /// </summary>
        public bool IsFemale => Sex == Genassemblage.Enum.Sex.Female;

        /// <summary>
        /// The name of the individual as shown in the input data.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The genotype of the individual.
        /// </summary>
        public Genotype Genotype { get; set; }

        /// <summary>
        /// If has all the loci data that is required.
        /// </summary>
        public bool HasAllData => Genotype.Loci.Values.All(x => x.HasAllData);

        /// <summary>
        /// The unique allele count of this individual.
        /// </summary>
        public int UniqueAlleleCount
        {
            get
            {
                // Computed once and cached; if the genotype is replaced or edited afterwards, this
                // keeps the old count.
                if (!_uniqueAlleleCount.HasValue)
                    _uniqueAlleleCount = Genotype.Loci.Values.SelectMany(x => x.Alleles).Select(x => x.NucleotideCount).Distinct().Count();
                return _uniqueAlleleCount.Value;
            }
        }

        /// <summary>
        /// The sum of the frequency of the loci when mixed together, each allele size once.
        /// </summary>
        public double SumOfFrequency => Genotype.Loci.Values.SelectMany(x => x.Alleles).GroupBy(x => x.NucleotideCount).Sum(x => x.First().Frequency);

        /// <summary>
        /// The list of unique allele count.
        /// </summary>
        public List<int> UniqueAlleleCountList => Genotype.Loci.Values.SelectMany(x => x.Alleles).Select(x => x.NucleotideCount).Distinct().ToList();

        /// <summary>
        /// The dictionary of unique allele count per locus.
        /// </summary>
        public Dictionary<string, List<int>> UniqueAlleleCountListByLoci => Genotype.Loci.Values.ToDictionary(x => x.Name, y => y.Alleles.Select(x => x.NucleotideCount).Distinct().ToList());

        /// <summary>
        /// If the individual is selected in the individual list
        /// </summary>
        public bool Selected { get; set; } = false;

        /// <summary>
        /// Public consturctor.
        /// </summary>
        /// <param name="sex">The sex</param>
        /// <param name="name">The name.</param>
        /// <param name="loci">The loci.</param>
        public Individual(Enum.Sex sex, string name, Dictionary<string, Locus> loci)
        {
            Sex = sex;
            Name = name;
            Genotype = new Genotype(loci);
        }

        /// <summary>
        /// Gets the left out unique allele count.
        /// </summary>
        /// <param name="addedAlleles">The added alleles.</param>
        /// <returns></returns>
        public int GetLeftOutUniqueAlleleCount(Dictionary<string, List<int>> addedAlleles)
        {
            // With nothing added yet, every unique allele counts as left out, including any zero
            // value, unlike the per-locus branch below.
            if (addedAlleles == null || !addedAlleles.Any())
                return UniqueAlleleCount;

            int sum = 0;
            foreach (var addedAllele in addedAlleles)
            {
                // Zero sizes are skipped here and each locus is counted on its own; every key in
                // addedAlleles must name a locus of this genotype or the indexer throws.
                sum += Genotype.Loci[addedAllele.Key].Alleles.Select(x => x.NucleotideCount).Where(x => x != 0 && !addedAllele.Value.Contains(x)).Distinct().Count();
            }

            return sum;
        }
    }
}
