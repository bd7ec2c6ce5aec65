/*
 * Checks the breeding, selection, gamete-bank and combination logic on tiny hand-built individuals
 * whose expected results can be worked out by hand. Fish.Of builds each individual straight from
 * allele sizes, so no workbook is read. Fish.Names turns a returned Set into one string, so a
 * whole result list can be compared with one Assert.Equal. Those strings follow the order in which
 * a set's Individuals dictionary gives its keys, so each expected list fixes both which sets come
 * back and in what order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Genassemblage.Enum;
using Genassemblage.Logic;
using Genassemblage.Model;
using Xunit;

namespace Genassemblage.Tests
{
    internal static class Fish
    {
        /// <summary>
        /// An individual with loci L1, L2, … holding the given allele sizes; 4 sizes make a
        /// tetrasomic locus.
        /// </summary>
        public static Individual Of(string name, Sex sex, params int[][] loci)
        {
            var genotype = new Dictionary<string, Locus>();
            for (var i = 0; i < loci.Length; i++)
            {
                // Locus names run L1, L2, … in argument order, so the loci of two individuals
                // built alike line up by name; the count of sizes is cast straight to LocusType.
                var locus = new Locus("L" + (i + 1), (LocusType)loci[i].Length);
                // Each size is stored under its 0-based position k; the tests below use a size of
                // 0 as a missing allele.
                for (var k = 0; k < loci[i].Length; k++)
                    locus.AddAllele(k, loci[i][k]);
                genotype.Add(locus.Name, locus);
            }
            return new Individual(sex, name, genotype);
        }

        /// <summary>
        /// Names are joined with no separator: a set holding f1 and f2 gives "f1f2".
        /// </summary>
        public static string Names(Set set) => string.Concat(set.SetPopulation.Individuals.Keys);
    }

    public class BreedingLogicTests
    {
        private readonly BreedingLogic _logic = new BreedingLogic();

        [Fact]
        public void StandardDeviationIsTheSampleDeviation()
        {
            // Sample deviation divides by n - 1: for 1, 2, 3, 4 the mean is 2.5 and the squared
            // deviations add to 2.25 + 0.25 + 0.25 + 2.25 = 5, so the result is the square root of
            // 5/3; equal values give 0.
            Assert.Equal(0, _logic.GetStandardDeviation(new[] { 2d, 2d, 2d }));
            Assert.Equal(Math.Sqrt(5d / 3), _logic.GetStandardDeviation(new[] { 1d, 2d, 3d, 4d }), 10);
        }

        [Fact]
        public void PairIndicatorsLeaveOutLociWithMissingAllelesAndWeakOnesDisomicLoci()
        {
            var female = Fish.Of("f", Sex.Female, new[] { 100, 104 }, new[] { 200, 200, 200, 202 }, new[] { 300, 302 });
            // The 0 in the male's L3 drops L3 for this pair; completeMale is the same male with L3
            // complete, used for the allele count.
            var male = Fish.Of("m", Sex.Male, new[] { 100, 102 }, new[] { 200, 200, 200, 200 }, new[] { 0, 300 });
            var completeMale = Fish.Of("c", Sex.Male, new[] { 100, 102 }, new[] { 200, 200, 200, 200 }, new[] { 300, 304 });

            // L1: 1 homozygote of 4 children; L2: the 72 of 144 children from a 200/200 gamete of
            // the female; L3 is left out.
            Assert.Equal(1 - (0.25 + 0.5) / 2, _logic.GetAverageChildrenHeterozygotyProbability(male, female), 10);
            // L2: the 72 children from a 200/202 gamete hold three 200s.
            Assert.Equal(0.5, _logic.GetAverageChildrenWeakHeterozygotyProbability(male, female), 10);
            // 100, 102, 104, 200, 202, 300, 302, 304.
            Assert.Equal(8, _logic.GetChildrenDiverseAlleleCount(completeMale, female));
            // With no tetrasomic locus there is no weak homozygote.
            Assert.Equal(0, _logic.GetAverageChildrenWeakHeterozygotyProbability(Fish.Of("m", Sex.Male, new[] { 100, 102 }), Fish.Of("f", Sex.Female, new[] { 100, 104 })));
        }

        [Fact]
        public void PairsAreEqualWhenTheyHoldTheSameTwoIndividuals()
        {
            var female = Fish.Of("f", Sex.Female, new[] { 100, 102 });
            var male = Fish.Of("m", Sex.Male, new[] { 100, 102 });
            var pair = new BreedingPair(female, male, 0, 0);
            var other = new BreedingPair(female, Fish.Of("m2", Sex.Male, new[] { 100, 102 }), 0, 1);

            // The two int arguments differ from pair's, yet the pairs are equal, so equality rests
            // on the female and male alone; the null checks show both operators accept a null
            // side.
            Assert.True(pair == new BreedingPair(female, male, 1, 1));
            Assert.False(pair != new BreedingPair(female, male, 1, 1));
            Assert.False(pair == other);
            Assert.True(pair != other);
            Assert.False(pair == null);
            Assert.True(pair != null);
        }
    }

    public class SelectionLogicTests
    {
        private readonly SelectionLogic _logic = new SelectionLogic();

        [Fact]
        public void BestFemaleSetsKeepEveryTie()
        {
            var females = new[]
            {
                Fish.Of("f1", Sex.Female, new[] { 100, 102 }),
                Fish.Of("f2", Sex.Female, new[] { 104, 106 }),
                Fish.Of("f3", Sex.Female, new[] { 100, 102 })
            };

            // f1 and f3 share one genotype, so f1f3 holds only 100 and 102, while f1f2 and f2f3
            // each hold 100, 102, 104 and 106; both tied sets are expected, and f1f3 is not.
            Assert.Equal(new[] { "f1f2", "f2f3" }, _logic.SelectBestFemales(females, 2).Select(Fish.Names));
        }

        [Fact]
        public void MaleSetsByAlleleCountAndByHeterozygosityKeepEveryTie()
        {
            var female = Fish.Of("f1", Sex.Female, new[] { 100, 102 });
            var population = new Population("P", new List<Individual>
            {
                female,
                Fish.Of("m1", Sex.Male, new[] { 104, 106 }),
                Fish.Of("m2", Sex.Male, new[] { 108, 110 }),
                Fish.Of("m3", Sex.Male, new[] { 100, 100 })
            });
            // The chosen females go in as a Set of one, and each expected result is that set plus
            // one male.
            var bestFemales = new Set(new[] { female });

            // m3 adds no allele and gives homozygous offspring with f1.
            Assert.Equal(new[] { "f1m1", "f1m2" }, _logic.SelectSetsAlleleCount(population, bestFemales, 1).Select(Fish.Names));
            Assert.Equal(new[] { "f1m1", "f1m2" }, _logic.SelectSetsHeterozygoty(population, bestFemales, 1).Select(Fish.Names));
        }

        [Fact]
        public void BestIndividualsByHeterozygosityGiveTheLeastHomozygousOffspring()
        {
            var individuals = new[]
            {
                Fish.Of("f1", Sex.Female, new[] { 100, 102 }),
                Fish.Of("m1", Sex.Male, new[] { 104, 106 }),
                Fish.Of("m2", Sex.Male, new[] { 100, 102 })
            };

            // f1m2 has half of its offspring homozygous, f1m1 none; m1m2 has no pair.
            Assert.Equal(new[] { "f1m1" }, _logic.SelectBestIndividualsHeterozygoty(individuals, 2).Select(Fish.Names));
        }
    }

    public class GametBankLogicTests
    {
        [Fact]
        public void TargetAboveAllAllelesGivesEverySample()
        {
            var population = new Population("P", new List<Individual>
            {
                Fish.Of("s1", Sex.Unknown, new[] { 100, 102 }),
                Fish.Of("s2", Sex.Unknown, new[] { 104, 104 }),
                Fish.Of("s3", Sex.Unknown, new[] { 100, 100 })
            });

            // Only 100, 102 and 104 occur, three distinct alleles, so a target of 4 cannot be met
            // and the one set holds all samples; Single also fails if more sets come back.
            var set = new GametBankLogic().GetIndividualsWithTargetNumberOfAlleles(population, 4).Single();

            Assert.Equal("s1s2s3", Fish.Names(set));
        }

        // x and y both add two alleles; y's sum to 0.4 of the bank and x's to 0.6, though x's
        // first allele, 110, is the rarest.
        [Fact]
        public void OnATieTheSampleWhoseAllelesAreRarerInAllIsPicked()
        {
            // Of the ten alleles in the bank, 100 appears five times, 102 three times, and 104 and
            // 110 once each, which gives the 0.5 + 0.1 and 0.3 + 0.1 sums above.
            var population = new Population("P", new List<Individual>
            {
                Fish.Of("x", Sex.Unknown, new[] { 110, 100 }),
                Fish.Of("y", Sex.Unknown, new[] { 102, 104 }),
                Fish.Of("z1", Sex.Unknown, new[] { 100, 100 }),
                Fish.Of("z2", Sex.Unknown, new[] { 100, 100 }),
                Fish.Of("z3", Sex.Unknown, new[] { 102, 102 })
            });

            var set = new GametBankLogic().GetIndividualsWithTargetNumberOfAlleles(population, 2).Single();

            Assert.Equal("y", Fish.Names(set));
        }

        [Fact]
        public async Task ExactSearchEndsEmptyWhenNoSetHasTheTargetCount()
        {
            var population = new Population("P", new List<Individual>
            {
                Fish.Of("s1", Sex.Unknown, new[] { 100, 102 }),
                Fish.Of("s2", Sex.Unknown, new[] { 104, 106 })
            });

            // s1 and s2 hold two alleles each and four together, so no set holds exactly 3. ToList
            // runs the whole enumeration inside the task, so the 5-second race below times the
            // full search.
            var search = Task.Run(() => new GametBankLogic().GetIndividualsWithTargetNumberOfAllelesObsolete(population, 3).ToList());

            // WhenAny returns the delay task if the search has not ended in time, and Assert.Same
            // then fails.
            Assert.Same(search, await Task.WhenAny(search, Task.Delay(5000)));
            Assert.Empty(await search);
        }
    }

    public class IndividualCombinationsLogicTests
    {
        [Fact]
        public void EveryUnorderedSetIsGivenOnceInInputOrder()
        {
            var individuals = new[] { "a", "b", "c", "d" }.Select(x => Fish.Of(x, Sex.Unknown, new[] { 100, 100 })).ToList();
            var logic = new IndividualCombinationsLogic();

            // 4 choose 2 gives 6 sets and 4 choose 3 gives 4; members keep input order, so no set
            // appears twice in another order.
            Assert.Equal(new[] { "ab", "ac", "ad", "bc", "bd", "cd" }, logic.ChooseAllPossibleUniqueSets(individuals, 2).Select(Fish.Names));
            Assert.Equal(new[] { "abc", "abd", "acd", "bcd" }, logic.ChooseAllPossibleUniqueSets(individuals, 3).Select(Fish.Names));
        }
    }
}
