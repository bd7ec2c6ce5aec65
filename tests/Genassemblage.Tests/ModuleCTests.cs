/*
 * Reads a five-sample workbook with two loci of two alleles each, asks ModuleCFacade.GetExcel for
 * a selection reaching 8 alleles, and reads back the saved workbook to check the chosen names, the
 * counts and the percentage, and that GetExcel raised the static Settings.CurrentProgress to at
 * least 100.
 */
using System;
using System.IO;
using System.Linq;
using Genassemblage.ExcelAccess;
using Genassemblage.Facade;
using Genassemblage.StaticResources;
using Xunit;

namespace Genassemblage.Tests
{
    public class ModuleCTests
    {
        // 10 alleles in all. The greedy pick takes s1 (4 alleles), then s2 (3 new), then s4 (2 new,
        // where s3 adds only 1): 9 alleles reach the target of 8 and keep 90%.
        [Fact]
        public void GetExcelWritesTheChosenSamplesAndTheShareOfAllelesKept()
        {
            var input = InputFiles.Create(sheet =>
            {
                InputFiles.Loci(sheet, 1, 2, ("L1", 2), ("L2", 2));
                InputFiles.Rows(sheet, 2,
                    new object[] { "s1", 100, 102, 200, 202 },
                    new object[] { "s2", 104, 104, 204, 206 },
                    new object[] { "s3", 100, 106, 200, 200 },
                    new object[] { "s4", 108, 108, 208, 208 },
                    new object[] { "s5", 100, 100, 202, 202 });
            });
            var population = new ExcelReadInputRepository().ReadDataFromGametExcel(input, "error", "header", false);
            // The GUID gives a new name each run, and the path has no extension because the result
            // is read back from savePath plus ".xls", where GetExcel must write it.
            var savePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

            new ModuleCFacade().GetExcel(population, 8, savePath);

            var values = InputFiles.Values(savePath + ".xls");
            var texts = values.Values.OfType<string>().ToList();
            // xUnit's Subset takes the superset first, so this passes when s1, s2 and s4 each
            // appear among the written strings.
            Assert.Subset(texts.ToHashSet(), new[] { "s1", "s2", "s4" }.ToHashSet());
            Assert.DoesNotContain("s3", texts);
            Assert.DoesNotContain("s5", texts);
            // Single throws unless exactly one cell starts with the label; its (row, column) key
            // anchors the three lookups below.
            var (row, column) = values.Single(x => x.Value is string text && text.StartsWith("Actual percentage")).Key;
            // The 5 and 3 equal the five input samples and the three picked.
            Assert.Equal(5d, values[(row - 2, column + 2)]);
            Assert.Equal(3d, values[(row - 1, column + 2)]);
            Assert.Equal(90d, values[(row, column + 2)]);
            Assert.True(Settings.CurrentProgress >= 100);
        }
    }
}
