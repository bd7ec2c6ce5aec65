/*
 * Converts a tab-separated .dat file and a workbook to ARP text through
 * ArpConversionLogic.GenerateToArpFile and checks fragments of the result. In both, each
 * individual takes two lines, and a missing allele is written as "?". The .dat values are divided
 * by a per-locus key. The Excel values have a per-locus amount subtracted and are then divided.
 */
using System;
using System.IO;
using Genassemblage.Enum;
using Genassemblage.ExcelAccess;
using Genassemblage.Logic;
using Xunit;

namespace Genassemblage.Tests
{
    public class ModuleDTests
    {
        /// <summary>
        /// The expected fragments are joined with Environment.NewLine, so the output is taken to
        /// end lines with the platform's line break.
        /// </summary>
        private static readonly string NewLine = Environment.NewLine;

        [Fact]
        public void DatFileIsConvertedWithAllelesDividedByTheLocusKeys()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dat");
            // The first line puts 10 under L1 and 2 under L2 as divisors, and the third names the
            // loci. Each row holds population, group, index, then two alleles per locus.
            File.WriteAllLines(path, new[]
            {
                "Keys\t\t\t10\t\t2",
                "",
                "\t\t\tL1\t\tL2\t",
                "P1\tG1\t1\t150\t160\t24\t26",
                "P1\tG1\t2\t170\t?\t30\t28",
                "P2\tG2\t3\t150\t150\t24\t24",
                ""
            });

            var groups = new DataReadInputRepository().ReadDataFromDatFile(path, "error", "header");
            var arp = new ArpConversionLogic().GenerateToArpFile(groups, ArpConversionType.FromDat, "input.dat");

            Assert.Contains("\tNbSamples= 2" + NewLine, arp);
            Assert.Contains("\tSampleName=\"P1\"" + NewLine + "\tSampleSize=2" + NewLine, arp);
            // The name joins the first and third columns as "P1_1". The first line holds 150 / 10
            // = 15 and 24 / 2 = 12, and the second holds 160 / 10 = 16 and 26 / 2 = 13.
            Assert.Contains("P1_1 G1 15 12" + NewLine + "\t\t 16 13" + NewLine, arp);
            // A "?" passes through undivided, while 30 / 2 = 15 and 28 / 2 = 14 are still divided.
            Assert.Contains("P1_2 G1 17 15" + NewLine + "\t\t ? 14" + NewLine, arp);
            Assert.Contains("P2_3 G2 15 12" + NewLine + "\t\t 15 12" + NewLine, arp);
            Assert.Contains("NbGroups=2" + NewLine, arp);
            Assert.Contains("\t\tGroup={" + NewLine + "\t\t\"P2\"" + NewLine + "}", arp);
        }

        [Fact]
        public void ExcelFileIsConvertedWithFlankingRegionAndRepeatMotifTakenOut()
        {
            var path = InputFiles.Create(sheet =>
            {
                // Above each locus's first allele column, row 1 gives the divisor and row 2 the
                // amount subtracted: L1 uses 2 and 90, L2 uses 4 and 100.
                InputFiles.Rows(sheet, 1,
                    new object[] { null, null, null, null, 2, null, 4 },
                    new object[] { null, null, null, null, 90, null, 100 });
                InputFiles.Loci(sheet, 3, 5, ("L1", 2), ("L2", 4));
                InputFiles.Rows(sheet, 4,
                    new object[] { "G1", "P1", "F", "a1", 100, 104, 120, 124, 128, 0 },
                    new object[] { "G2", "P2", "M", "a2", 96, 98, 108, 112, 116, 120 });
            });

            var groups = new ExcelReadInputRepository().ReadDataFromExcel(path, "error", "header", true);
            var arp = new ArpConversionLogic().GenerateToArpFile(groups, ArpConversionType.FromExcel, "");

            Assert.Contains("Title=\"Microsatellite polimorpfism of 2 loci\"", arp);
            Assert.Contains("\tNbSamples= 2" + NewLine, arp);
            // (100 − 90) / 2 = 5 and (120 − 100) / 4 = 5. L2's four alleles go two per line, the
            // 1st and 3rd above and the 2nd and 4th below, so 128 gives 7 and the 0 becomes "?".
            Assert.Contains("a1 G1 5 5 7" + NewLine + "\t\t 7 6 ?" + NewLine, arp);
            // (96 − 90) / 2 = 3 and (108 − 100) / 4 = 2, while (120 − 100) / 4 = 5 ends the second
            // line.
            Assert.Contains("a2 G2 3 2 4" + NewLine + "\t\t 4 3 5" + NewLine, arp);
            Assert.Contains("\t\tGroup={" + NewLine + "\t\t\"P1\"" + NewLine + "}", arp);
        }
    }
}
