/*
 * Builds a workbook with two groups, four individuals and a blank row, and checks that
 * ReadDataFromExcel and ReadDataFromDat read the same groups, sexes, locus types and alleles from
 * it. A second test checks that locus names in plain cells are refused.
 */
using System;
using System.Linq;
using Genassemblage.Enum;
using Genassemblage.ExcelAccess;
using Xunit;

namespace Genassemblage.Tests
{
    public class ReadInputTests
    {
        // A blank sex cell is read as male, and a blank row is skipped by both readers.
        [Fact]
        public void BothReadersReadGroupsSexesLocusTypesAndAlleles()
        {
            var path = InputFiles.Create(sheet =>
            {
                // L1 spans two allele columns and L2 four, and the readers are expected to type
                // them Disomic and Tetrasomic from that width.
                InputFiles.Loci(sheet, 1, 5, ("L1", 2), ("L2", 4));
                InputFiles.Rows(sheet, 2,
                    new object[] { "G1", "P1", "F", "f1", 100, 102, 200, 202, 204, 206 },
                    new object[] { "G1", "P1", "M", "m1", 100, 100, 200, 200, 200, 202 },
                    new object[] { "G1", "P1", null, "m2", 104, 106, 200, 200, 200, 200 },
                    new object[0],
                    new object[] { "G2", "P2", "F", "f2", 104, 0, 210, 210, 212, 212 });
            });
            var repository = new ExcelReadInputRepository();

            // Both readers run on the same file, and every assertion in the loop applies to each.
            foreach (var groups in new[] { repository.ReadDataFromExcel(path, "error", "header", false), repository.ReadDataFromDat(path, "error", "header", false) })
            {
                // The keys must be exactly G1 then G2, so the blank row adds no group.
                Assert.Equal(new[] { "G1", "G2" }, groups.PopulationGroups.Keys);
                var p1 = groups.GetPopulation("G1", "P1");
                Assert.Equal(Sex.Female, p1.GetIndividual("f1").Sex);
                Assert.Equal(Sex.Male, p1.GetIndividual("m1").Sex);
                Assert.Equal(Sex.Male, p1.GetIndividual("m2").Sex);
                var f1 = p1.GetIndividual("f1").Genotype.Loci;
                Assert.Equal(LocusType.Disomic, f1["L1"].Type);
                Assert.Equal(LocusType.Tetrasomic, f1["L2"].Type);
                Assert.Equal(new[] { 200, 202, 204, 206 }, f1["L2"].Alleles.Select(x => x.NucleotideCount));
                var f2 = groups.GetPopulation("G2", "P2").GetIndividual("f2");
                // The 0 is kept as an allele of size 0 rather than dropped, and it is what makes
                // HasAllData false for f2.
                Assert.Equal(new[] { 104, 0 }, f2.Genotype.Loci["L1"].Alleles.Select(x => x.NucleotideCount));
                Assert.False(f2.HasAllData);
            }
        }

        [Fact]
        public void ReadDataFromExcelRefusesLocusNamesThatAreNotMerged()
        {
            // The locus names are written by Rows into single cells at columns 5 and 7, each above
            // two allele columns.
            var path = InputFiles.Create(sheet => InputFiles.Rows(sheet, 1,
                new object[] { null, null, null, null, "L1", null, "L2", null },
                new object[] { "G1", "P1", "F", "f1", 100, 102, 200, 202 }));

            // ThrowsAny accepts any exception type, so only the message text is checked.
            var error = Assert.ThrowsAny<Exception>(() => new ExcelReadInputRepository().ReadDataFromExcel(path, "error", "header", false));
            Assert.Contains("merged cells", error.Message);
        }
    }
}
