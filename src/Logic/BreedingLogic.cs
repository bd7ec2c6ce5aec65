/*
 * Scores a male and female as a breeding pair by listing, locus by locus, every child their
 * gametes can give and measuring those children. Per-locus homozygosity and weak-homozygosity
 * fractions, or allele counts, come from one shared loop that takes the measure as a delegate; the
 * pair-level values average over loci or use that loop's counts directly. The Vh, Var and Vwh
 * components scale those values against maxima, and the X2 statistic compares a set's averages
 * with all pairs' averages. The selection methods only set Display or IsBold on the BreedingPair
 * objects passed in.
 */
using Genassemblage.Facade;
using Genassemblage.Model;
using Genassemblage.Structs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Genassemblage.Logic
{
    public class BreedingLogic : IBreedingLogic
    {
        /// <summary>
        /// Threshold below which whmax counts as zero in GetChildrenComponentVwh, so that it never
        /// divides by a near-zero maximum.
        /// </summary>
        readonly double _tolerance = 0.0001;

        /// <summary>
        /// Every female gamete is paired with every male gamete: two disomic parents give 2 × 2 = 4
        /// children, and two tetrasomic parents with four mutually unequal alleles give 12 × 12 =
        /// 144.
        /// </summary>
        public List<Locus> GetAllPossibleChildrenLocus(Locus femaleLocus, Locus maleLocus)
        {
            var childrenLocus = new List<Locus>();
            var femaleAlleles = GetAllAllelesCombinations(femaleLocus);
            var maleAlleles = GetAllAllelesCombinations(maleLocus);

            foreach (var fAlleles in femaleAlleles)
            {
                foreach (var mAlleles in maleAlleles)
                {
                    childrenLocus.Add(new Locus(fAlleles, mAlleles));
                }
            }
            return childrenLocus;
        }

        public List<Allele[]> GetAllAllelesCombinations(Locus locus)
        {
            var alleleCombinations = new List<Allele[]>();
            if (locus.IsTetrasomic)
            {
                foreach (var allele in locus.Alleles)
                {
                    // Pairs each allele with every entry that compares unequal to it, so four such
                    // alleles give 4 × 3 = 12 ordered two-allele gametes, which matches the 12 ×
                    // 12 divisor in GetAverageValuesFromChildren.
                    var tetrasomicOtherAllele = locus.Alleles.Where(a => a != allele);
                    alleleCombinations.AddRange(tetrasomicOtherAllele.Select(otherAllele => new[] { allele, otherAllele }));
                }
            }
            else
            {
                // A disomic gamete carries one allele, and only the first two entries are read.
                alleleCombinations.Add(new[] { locus.Alleles[0] });
                alleleCombinations.Add(new[] { locus.Alleles[1] });
            }
            return alleleCombinations;
        }

        public Dictionary<string,double> GetAverageChildrenHomozygotyProbabilityDict(Individual male, Individual female)
        {
            return GetAverageValuesFromChildren(male, female, GetIsHomozygotyCount, false);
        }

        public Dictionary<string,double> GetAverageChildrenWeakHeterozygotyProbabilityDict(Individual male, Individual female)
        {
            return GetAverageValuesFromChildren(male, female, GetIsWeakHomozygotyCount, false);
        }

        public Dictionary<string, double> GetChildrenDiverseAlleleCountDict(Individual male, Individual female)
        {
            return GetAverageValuesFromChildren(male, female, GetUniqueAlleleCount, true);
        }

        /// <summary>
        /// For a disomic locus with parents Aa × Aa, the children are AA, Aa, aA and aa, so
        /// homozygosity is 2/4 = 0.5; averaged with no other locus, this returns 0.5.
        /// </summary>
        public double GetAverageChildrenHeterozygotyProbability(Individual male, Individual female)
        {
            return 1 - GetAverageFromChildren(male, female, GetIsHomozygotyCount, false);
        }

        /// <summary>
        /// Returns the average weak-homozygosity fraction itself, not one minus it.
        /// </summary>
        public double GetAverageChildrenWeakHeterozygotyProbability(Individual male, Individual female)
        {
            return GetAverageFromChildren(male, female, GetIsWeakHomozygotyCount, false);
        }

        /// <summary>
        /// Counts distinct alleles in the union of the sets taken from both parents' genotypes.
        /// </summary>
        public int GetChildrenDiverseAlleleCount(Individual male, Individual female)
        {
            var uniqueMaleAlleleCount = male.Genotype.GetDifferentAllele();
            uniqueMaleAlleleCount.UnionWith(female.Genotype.GetDifferentAllele());

            return uniqueMaleAlleleCount.Count;
        }

        public double GetChildrenComponentVh(Individual male, Individual female, double ih, double hmax)
        {
            double hAvg = GetAverageChildrenHeterozygotyProbability(male, female);
            return GetChildrenComponentVh(hAvg, ih, hmax);
        }

        public double GetChildrenComponentVar(Individual male, Individual female, double iar, double armax)
        {
            int arAvg = GetChildrenDiverseAlleleCount(male, female);
            return GetChildrenComponentVar(arAvg, iar, armax);
        }

        public double GetChildrenComponentVwh(Individual male, Individual female, double iwh, double whmax)
        {
            double whAvg = GetAverageChildrenWeakHeterozygotyProbability(male, female);
            return GetChildrenComponentVwh(whAvg, iwh, whmax);
        }

        public double GetChildrenComponentVh(double hn, double ih, double hmax)
        {
            // Example: ih = 0.4, hn = 0.6 and hmax = 0.8 give 0.4 × 0.75 = 0.3.
            return ih * (hn / hmax);
        }

        public double GetChildrenComponentVar(double arn, double iar, double armax)
        {
            return (iar*arn) / armax;
        }

        /// <summary>
        /// A lower whn scores higher: iwh = 0.2, whmax = 0.5 and whn = 0.1 give 0.2 × 0.8 = 0.16,
        /// and a whmax near zero gives iwh itself.
        /// </summary>
        public double GetChildrenComponentVwh(double whn, double iwh, double whmax)
        {
            return iwh*(Math.Abs(whmax) < _tolerance ? 1 : (whmax - whn)/whmax);
        }

        public double GetStatisticX2(double Hall, double Hset, double whall, double whset, double arall, double arset)
        {
            // Sums the squared relative differences of the set from all pairs; Hall = 0.5 and Hset
            // = 0.6, with the other two equal, give 0.2² = 0.04.
            double hSum = (Hset - Hall)/Hall;
            double whSum = (whset - whall)/whall;
            double arSum = (arset - arall)/arall;
            return hSum*hSum + whSum*whSum + arSum*arSum;
        }
        
        public double GetStatisticX2(AverageFor allPairsAverage, AverageFor setAverage)
        {
            return GetStatisticX2(allPairsAverage.H, setAverage.H, allPairsAverage.Wh, setAverage.Wh, allPairsAverage.Ar, setAverage.Ar);
        }
        
        public void SelectBestBreedingPairsHeterozygoty(IEnumerable<BreedingPair> pairs, int bestPairsCount)
        {
            // The best distinct values are kept, not the best pairs, so ties keep every tied pair:
            // values 0.9, 0.9, 0.8 and 0.7 with a count of 2 keep {0.9, 0.8}, and three pairs stay
            // displayed. Display is only ever cleared.
            var bestValues =
                pairs.OrderByDescending(x => x.HeterozygotyProbability)
                    .Select(x => x.HeterozygotyProbability)
                    .Distinct()
                    .Take(bestPairsCount)
                    .ToList();

            foreach (var breedingPair in pairs)
            {
                if (!bestValues.Contains(breedingPair.HeterozygotyProbability))
                    breedingPair.Display = false;
            }
        }

        public void SelectBestBreedingPairsWeakHeterozygoty(IEnumerable<BreedingPair> pairs, int bestPairsCount)
        {
            // Ascending order, so the lowest weak-homozygosity values count as best.
            var bestValues =
                pairs.OrderBy(x => x.WeakHeterozygotyProbability)
                    .Select(x => x.WeakHeterozygotyProbability)
                    .Distinct()
                    .Take(bestPairsCount)
                    .ToList();

            foreach (var breedingPair in pairs)
            {
                if (!bestValues.Contains(breedingPair.WeakHeterozygotyProbability))
                    breedingPair.Display = false;
            }
        }
        
        public void SelectBestBreedingAlleleCount(IEnumerable<BreedingPair> pairs, int bestPairsCount)
        {
            var bestValues =
                pairs.OrderByDescending(x => x.AlleleCount)
                    .Select(x => x.AlleleCount)
                    .Distinct()
                    .Take(bestPairsCount)
                    .ToList();

            foreach (var breedingPair in pairs)
            {
                if (!bestValues.Contains(breedingPair.AlleleCount))
                    breedingPair.Display = false;
            }
        }

        public void SelectBestBreedingPairsVindex(IEnumerable<BreedingPair> pairs, int bestPairsCount)
        {
            var bestSelectedValues = new List<BreedingPair>();

            // Greedy selection by descending V: a pair is skipped when its female or male already
            // sits in a chosen pair, so no parent is bolded twice. The loop stops at
            // bestPairsCount or when the list runs out.
            var bestValues = pairs.OrderByDescending(x => x.V).ToList();
            var index = 0;
            while (bestSelectedValues.Count != bestPairsCount && index < bestValues.Count)
            {
                if (!bestSelectedValues.Any(x => x.Female == bestValues[index].Female || x.Male == bestValues[index].Male))
                {
                    bestSelectedValues.Add(bestValues[index]);
                }
                index++;
            }

            // Only IsBold is set; Display is left as it was.
            foreach (var breedingPair in bestSelectedValues)
            {
                breedingPair.IsBold = true;
            }
        }

        private int? GetIsWeakHomozygotyCount(List<Locus> children)
        {
            // Null when no child locus is tetrasomic, which makes the caller leave that locus out
            // instead of recording 0.
            var tetrasomic = children.Where(x => x.IsTetrasomic);
            return tetrasomic.Any() ? tetrasomic.Count(x => x.IsWeakHomozygoty()) : null;
        }

        private int? GetIsHomozygotyCount(List<Locus> children)
        {
            return children.Count(x => x.IsHomozygote);
        }
        
        private int? GetUniqueAlleleCount(IEnumerable<Locus> children)
        {
            var hashSet = new HashSet<int>();
            foreach (var child in children)
            {
                hashSet.UnionWith(child.GetAlleleDiversityCount());
            }
            return hashSet.Count;
        }

        /// <summary>
        /// Each locus that produced a value weighs the same in the average, whatever its child
        /// count.
        /// </summary>
        private double GetAverageFromChildren(Individual male, Individual female, Func<List<Locus>, int?> function, bool isCount)
        {
            // With no locus to average, such as no tetrasomic locus for the weak measure, the
            // average is 0.
            return GetAverageValuesFromChildren(male, female, function, isCount).Values.DefaultIfEmpty().Average();
           
        }

        private Dictionary<string, double> GetAverageValuesFromChildren(Individual male, Individual female, Func<List<Locus>, int?> function, bool isCount)
        {
            var locusAverages = new Dictionary<string, double>();

            foreach (var locus in male.Genotype.Loci.Keys)
            {
                // Loci are keyed by the male's loci, so the female is expected to carry every one
                // of them.
                var femaleLocus = female.Genotype.Loci[locus];
                var maleLocus = male.Genotype.Loci[locus];
                // A locus missing data in either parent is skipped entirely and adds no entry.
                if (femaleLocus.HasAllData && maleLocus.HasAllData)
                {
                    var allCombinationsOfGametes = GetAllPossibleChildrenLocus(femaleLocus, maleLocus);
                    // The divisor follows the male locus only: 4 children if it is disomic,
                    // otherwise the 144 tetrasomic combinations.
                    var differentCombinationsForLocus = maleLocus.IsDisomic ? 4 : 12*12;

                    var combValue = function(allCombinationsOfGametes);
                    if (combValue != null)
                    {
                        // Counts, such as distinct alleles, are stored as they are; other measures
                        // become a fraction of all child combinations.
                        if (isCount)
                        {
                            locusAverages.Add(locus, (double) combValue);
                        }
                        else
                        {
                            locusAverages.Add(locus, (double)combValue / differentCombinationsForLocus);
                        }
                    }
                }
            }
            return locusAverages;
        }

        /// <summary>
        /// Sample standard deviation, √((Σx² − n·mean²)/(n−1)), summed as Σ(x − mean)², which is
        /// the same and never falls below zero by rounding; enumerates the sequence twice, and one
        /// value makes count − 1 zero.
        /// </summary>
        public double GetStandardDeviation(IEnumerable<double> doubleList)
        {
            double avg = doubleList.Average();
            double sumOfX2 = 0.0;
            double count = doubleList.Count();

            foreach (var x in doubleList)
            {
                sumOfX2 += (x - avg) * (x - avg);
            }
            
            // With a single value, the division is 0 / 0, giving NaN.
            return Math.Sqrt(sumOfX2/(count - 1));
        }
    }
}
