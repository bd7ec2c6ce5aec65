/*
 * Accumulates population-wide totals per locus: summed child homozygosity over every male × female
 * pair, and the number of distinct allele sizes. The group value divides the homozygosity sum by
 * the pair count, and the allele count sums the loci. Each total is computed once and cached in
 * private properties guarded by flags.
 */
using System.Collections.Generic;
using System.Linq;
using Genassemblage.Facade;
using Genassemblage.Model;

namespace Genassemblage.Logic.SetLogic
{
    public class GroupAlleleHeterozygotyLogic : IGroupAlleleHeterozygotyLogic
    {
        private Dictionary<string, int> TotalAlleleCount { get; set; }
        private Dictionary<string, double> TotalHeterozygoty { get; set; }
        /// <summary>
        /// Once set, these flags stop any recomputation, so later calls reuse totals from the first
        /// population and breeding logic passed in.
        /// </summary>
        private bool TotalAlleleCountFilled { get; set; }
        private bool TotalHeterozygotyFilled { get; set; }

        public double GetGroupHeterozygoty(Population population, IBreedingLogic breedingLogic)
        {
            FillAverageHomozygoty(population, breedingLogic);
            // Despite the method's name, the values summed are homozygosity probabilities;
            // dividing by females × males gives the mean over pairs of the per-locus sum.
            return GetAverageValue(TotalHeterozygoty.Sum(x => x.Value), population);
        }

        public int GetDiverseAlleleCount(Population population)
        {
            FillAverageAlleleCount(population);
            return TotalAlleleCount.Sum(x => x.Value);
        }

        /// <summary>
        /// Both getters return null until the matching Fill method has run.
        /// </summary>
        public Dictionary<string, int> GetTotalAlleleCount()
        {
            return TotalAlleleCount;
        }

        public Dictionary<string, double> GetTotalHeterozygoty()
        {
            return TotalHeterozygoty;
        }

        private void FillAverageHomozygoty(Population population, IBreedingLogic breedingLogic)
        {
            if (!TotalHeterozygotyFilled)
            {
                TotalHeterozygoty = new Dictionary<string, double>();
                var females = population.GetFemales();
                var males = population.GetMales();

                foreach (var male in males.Values)
                {
                    foreach (var female in females.Values)
                    {
                        var homozygotyDictForParents = breedingLogic.GetAverageChildrenHomozygotyProbabilityDict(male, female);
                        foreach (var locus in homozygotyDictForParents)
                        {
                            if (TotalHeterozygoty.ContainsKey(locus.Key))
                            {
                                TotalHeterozygoty[locus.Key] += locus.Value;
                            }
                            else
                            {
                                TotalHeterozygoty[locus.Key] = locus.Value;
                            }
                        }
                    }
                }
                TotalHeterozygotyFilled = true;
            }
        }

        private void FillAverageAlleleCount(Population population)
        {
            if (!TotalAlleleCountFilled)
            {
                var loci = population.Loci;
                TotalAlleleCount = new Dictionary<string, int>();
                foreach (var locus in loci.Keys)
                {
                    var alleles = new HashSet<int>();
                    foreach (var individual in population.Individuals.Values)
                    {
                        // Alleles are compared by NucleotideCount, so sizes 120/124 in one
                        // individual and 124/130 in another give 3 for that locus.
                        alleles.UnionWith(individual.Genotype.Loci[locus].Alleles.Select(x => x.NucleotideCount));
                    }

                    TotalAlleleCount[locus] = alleles.Count;
                }
                TotalAlleleCountFilled = true;
            }
        }

        private double GetAverageValue(double value, Population population)
        {
            return value/(population.GetFemaleCount()*population.GetMaleCount());
        }
    }
}
