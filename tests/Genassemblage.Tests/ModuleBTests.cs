/*
 * Runs ModuleBFacade.GetExcel end to end on a written input workbook, once per selection
 * criterion, and reads back the workbook it writes to see which individuals it lists.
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
    public class ModuleBTests
    {
        // The best two females are f1 and f2 (8 alleles). With them, m1 and m2 add the most alleles
        // (7 new), while m1 and m3 are the only males whose offspring has no homozygote.
        [Theory]
        [InlineData(true, "m2", "m3")]
        [InlineData(false, "m3", "m2")]
        public void GetExcelWritesTheSetChosenByEachCriterion(bool considerAllele, string chosenMale, string otherMale)
        {
            var input = InputFiles.Create(sheet =>
            {
                InputFiles.Loci(sheet, 1, 5, ("L1", 2), ("L2", 2));
                InputFiles.Rows(sheet, 2,
                    new object[] { "G1", "P1", "F", "f1", 100, 102, 200, 202 },
                    new object[] { "G1", "P1", "F", "f2", 104, 106, 204, 206 },
                    new object[] { "G1", "P1", "F", "f3", 100, 104, 200, 204 },
                    new object[] { "G1", "P1", "M", "m1", 108, 110, 208, 210 },
                    new object[] { "G1", "P1", "M", "m2", 112, 116, 200, 212 },
                    new object[] { "G1", "P1", "M", "m3", 114, 114, 214, 214 },
                    new object[] { "G1", "P1", "M", "m4", 102, 104, 202, 204 });
            });
            var population = new ExcelReadInputRepository().ReadDataFromExcel(input, "error", "header", false).GetTotalPopulation();
            // A fresh temp name for each run; the test reads the output from this name without its
            // extension plus "_variant 1.xls".
            var savePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");

            new ModuleBFacade().GetExcel(population, 2, 2, considerAllele, savePath);

            var samples = InputFiles.Values(Path.ChangeExtension(savePath, null) + "_variant 1.xls").Values.OfType<string>().ToList();
            // OfType keeps only the text cells, so the numbers are dropped; Subset checks that all
            // four expected names are among them, while other text may also appear.
            Assert.Subset(samples.ToHashSet(), new[] { "f1", "f2", "m1", chosenMale }.ToHashSet());
            Assert.DoesNotContain(otherMale, samples);
            Assert.DoesNotContain("f3", samples);
            // No second variant file means only one set was written, and progress must reach 100
            // by the time GetExcel returns.
            Assert.False(File.Exists(Path.ChangeExtension(savePath, null) + "_variant 2.xls"));
            Assert.True(Settings.CurrentProgress >= 100);
        }
    }
}
