/*
 * Writes a small workbook of two groups, reads it back through ExcelReadInputRepository and checks
 * which pairs BreedingLogic marks by heterozygosity, by allele count and by the V index. ReadPairs
 * builds the file. The test takes the pairs from the read groups, computes the maxima and each
 * pair's V components, and then checks the marks that each selection sets.
 */
using System.Collections.Generic;
using System.Linq;
using Genassemblage.ExcelAccess;
using Genassemblage.Logic;
using Genassemblage.Model;
using Xunit;

namespace Genassemblage.Tests
{
    public class ModuleATests
    {
        // Heterozygosity by hand: f1m1 0.25, f2m1 0.25, f1m2 0.5, f2m2 0.5 (L2 is homozygous for
        // all); allele count 3, 3, 5, 4; weak homozygosity 0 for all.
        private static PopulationGroupTable ReadPairs()
        {
            var path = InputFiles.Create(sheet =>
            {
                // Locus headers sit in row 1 from column 5, past the four leading columns of each
                // row; L1 spans two allele columns and L2 four, so L2 is tetrasomic.
                InputFiles.Loci(sheet, 1, 5, ("L1", 2), ("L2", 4));
                InputFiles.Rows(sheet, 2,
                    new object[] { "G1", "P1", "F", "f1", 100, 102, 200, 200, 200, 200 },
                    new object[] { "G1", "P1", "F", "f2", 100, 100, 200, 200, 200, 200 },
                    new object[] { "G2", "P2", "M", "m1", 100, 102, 200, 200, 200, 200 },
                    new object[] { "G2", "P2", "M", "m2", 104, 106, 200, 200, 200, 200 });
            });
            return new ExcelReadInputRepository().ReadDataFromExcel(path, "error", "header", false);
        }

        private static IEnumerable<string> Names(IEnumerable<BreedingPair> pairs) =>
            pairs.Select(x => x.Female.Name + x.Male.Name);

        [Fact]
        public void BestValuesAndVindexSetArePickedFromTheReadPairs()
        {
            var groups = ReadPairs();
            var logic = new BreedingLogic();

            var pairs = groups.GetAllBreedingPairs();
            // With a count of 1, f1m2 and f2m2 tie at 0.5 and both are marked; by allele count,
            // f1m2's 5 stands alone.
            logic.SelectBestBreedingPairsHeterozygoty(pairs, 1);
            Assert.Equal(new[] { "f1m2", "f2m2" }, Names(pairs.Where(x => x.Display)));

            pairs = groups.GetAllBreedingPairs();
            logic.SelectBestBreedingAlleleCount(pairs, 1);
            Assert.Equal(new[] { "f1m2" }, Names(pairs.Where(x => x.Display)));

            // V by hand with ih 0.5, iwh 0.2, iar 0.3: f1m1 0.63, f2m1 0.63, f1m2 1.0, f2m2 0.94;
            // f2m2 and f1m1 share a parent with f1m2, so the set of two is f1m2 and f2m1.
            pairs = groups.GetAllBreedingPairs();
            var hmax = BreedingPair.GetMaxHeterozygotyProbability(pairs);
            var whmax = BreedingPair.GetMaxWeakHeterozygotyProbability(pairs);
            var armax = BreedingPair.GetMaxAlleleCount(pairs);
            foreach (var pair in pairs)
            {
                // The maxima are taken over all pairs before any component is set. With weak
                // homozygosity 0 everywhere, the weak term adds its full 0.2 to every pair: f2m2
                // gives 0.5 × 0.5/0.5 + 0.2 + 0.3 × 4/5 = 0.94.
                BreedingPair.GetChildrenComponentVh(pair, 0.5, hmax);
                BreedingPair.GetChildrenComponentVwh(pair, 0.2, whmax);
                BreedingPair.GetChildrenComponentVar(pair, 0.3, armax);
            }
            Assert.Equal(0.94, pairs.Single(x => x.Female.Name == "f2" && x.Male.Name == "m2").V, 6);
            logic.SelectBestBreedingPairsVindex(pairs, 2);
            Assert.Equal(new[] { "f2m1", "f1m2" }, Names(pairs.Where(x => x.IsBold)));
        }
    }
}
