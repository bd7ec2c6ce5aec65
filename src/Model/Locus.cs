using System;
using System.Collections.Generic;
using System.Linq;
using Genassemblage.Enum;

namespace Genassemblage.Model
{
    /// <summary>
    /// Locus Model.
    /// </summary>
    public class Locus
    {
        /// <summary>
        /// The individual's alleles.
        /// </summary>
        public Allele[] Alleles { get; set; }

        /// <summary>
        /// The locus name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The type of loci (Disomic, Tetrasomic...).
        /// </summary>
        public LocusType Type { get; }

        /// <summary>
        /// The repeat motif.
        /// </summary>
        public int RepeatMotif { get; set; } = 1;

        /// <summary>
        /// The average size of the flanking regions.
        /// </summary>
        public int FlankingRegion { get; set; }

        /// <summary>
        /// True if the locus is a disomic locus. 
        /// </summary>
        public bool IsDisomic => Type == LocusType.Disomic;

        /// <summary>
        /// True if the locus is a tetrasomic locus.
        /// </summary>
        public bool IsTetrasomic => Type == LocusType.Tetrasomic;

        /// <summary>
        /// True if can be read. (no NA)
        /// </summary>
        public bool HasAllData => !Alleles.Any(x => x == null || x.NucleotideCount == 0);

        /// <summary>
        /// If the locus is homozygote.
        /// </summary>
        public bool IsHomozygote => HasAllData && Alleles.Select(a => a.NucleotideCount).Distinct().Count() == 1;

        /// <summary>
        /// The frequency table.
        /// </summary>
        public Dictionary<int,double> FrequencyTable { get; set; } = new Dictionary<int, double>();

        /// <summary>
        /// Public Constructor.
        /// </summary>
        /// <param name="name">The name of the locus.</param>
        /// <param name="type">The type of the locus.</param>
        public Locus(string name, Enum.LocusType type, int repeatMotif = 1, int flankingRegion = 0)
        {
            Name = name;
            // The numeric value of the locus type is the number of allele slots, e.g. 2 for a
            // disomic locus and 4 for a tetrasomic one.
            Alleles = new Allele[(int)type];
            Type = type;
            RepeatMotif = repeatMotif;
            FlankingRegion = flankingRegion;
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="female">The female's allele.</param>
        /// <param name="male">The male's allele.</param>
        public Locus(Allele[] female, Allele[] male)
        {
            // The child locus holds all female alleles followed by all male alleles, so its slot
            // count is the sum of the two arrays' lengths.
            Alleles = new Allele[female.Length + male.Length];

            int i = 0;
            foreach (Allele allele in female)
                Alleles[i++] = allele;

            foreach (Allele allele in male)
                Alleles[i++] = allele;

            // Type is derived from the combined allele count; the child locus has no name, a
            // repeat motif of 1 and a flanking region of 0.
            Type = (LocusType)Alleles.Length;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="locus">The locus to copy.</param>
        public Locus(Locus locus) : this(locus.Name, locus.Type, locus.RepeatMotif, locus.FlankingRegion)
        {
            // Copies the references to the Allele objects, so both loci share the same allele
            // instances.
            for (int i = 0; i < (int)Type; i++)
                Alleles[i] = locus.Alleles[i];
        }

        /// <summary>
        /// Gets the genetic value of the allele based on the repeat motif.
        /// </summary>
        /// <param name="allelePosition"></param>
        /// <param name="geneticChange"></param>
        /// <returns></returns>
        public int GetAlleleValue(int allelePosition, bool geneticChange)
        {
            // With genetic change, the flanking region is removed and the rest is divided by the
            // motif, using integer division; for example, (130 - 100) / 3 gives 10. A RepeatMotif
            // of 0 throws. A missing allele stays 0, so it is still written as missing.
            return geneticChange && this.Alleles[allelePosition].HasAllData ? (this.Alleles[allelePosition].NucleotideCount - FlankingRegion) / RepeatMotif : this.Alleles[allelePosition].NucleotideCount;
        }

        /// <summary>
        /// Adds an allele at the specified position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="count">The count.</param>
        public void AddAllele(int position, int count)
        {
            // Overwrites any allele already at that position; the position must be below the slot
            // count set by the type.
            Alleles[position] = new Allele(count);
        }

        /// <summary>
        /// Adds an allele at the specified position.
        /// </summary>
        /// <param name="position">The position.</param>
        public void AddAllele(int position)
        {
            Alleles[position] = new Allele();
        }

        /// <summary>
        /// If it is a weak homozygote (three identical alleles).
        /// </summary>
        public bool IsWeakHomozygoty()
        {
            bool isWeakHomogeneous = false;

            // Only complete tetrasomic loci can be weak homozygotes; any null or zero allele makes
            // the result false.
            if (HasAllData && IsTetrasomic)
            {
                var alleleList = Alleles.ToList();
                // For each slot, counts how many slots hold the same size; for example, sizes
                // 5,5,5,7 give counts 3,3,3,1.
                var occurances = Alleles.Select(allele => alleleList.Count(x => x != null && (x.NucleotideCount == allele.NucleotideCount))).ToList();

                // Exactly three: a locus with four identical alleles gives counts of 4 and is not
                // a weak homozygote.
                isWeakHomogeneous = occurances.Contains(3);
            }

            return isWeakHomogeneous;
        }

        /// <summary>
        /// Gets the allele count where every duplicate is taken as one. (Exception: missing alleles are not taken into account)
        /// </summary>
        /// <returns></returns>
        public HashSet<int> GetAlleleDiversityCount()
        {
            HashSet<int> uniqueAlleleSet = new HashSet<int>();

            // Null slots are skipped, but zero sizes still count as one allele.
            uniqueAlleleSet.UnionWith(Alleles.Where(x => x != null).Select(x => x.NucleotideCount));

            return uniqueAlleleSet;
        }
    }
}
