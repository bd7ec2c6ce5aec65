/*
 * Builds a PopulationGroupTable of groups, populations and individuals from a tab-separated text
 * file. The first row gives one divisor key per locus. The third row names the loci, and each
 * locus spans as many columns as it has alleles. Every later non-blank row becomes one individual,
 * filed under the group named in column 1 and the population named in column 0.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Genassemblage.Enum;
using Genassemblage.ExcelAccess.Interfaces;
using Genassemblage.Model;
using Genassemblage.StaticResources;

namespace Genassemblage.ExcelAccess
{
    /// <summary>
    /// Summary description for DataReadInputRepository.
    /// </summary>
    public class DataReadInputRepository : IDataReadInputRepository
    {
        /// <summary>
        /// The read data from dat file
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="errorHeader">The error header.</param>
        /// <returns>The <see cref="PopulationGroupTable"/>.</returns>
        public PopulationGroupTable ReadDataFromDatFile(string path, string errorMessage, string errorHeader)
        {
            List<string[]> readLines = new List<string[]>();
            List<string> keys = new List<string>();
            PopulationGroupTable result = new PopulationGroupTable();

            string fileData = System.IO.File.ReadAllText(path);
            string[] resultData = fileData.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
            foreach (string readData in resultData)
            {
                readLines.Add(readData.Split(new string[] { "\t" }, System.StringSplitOptions.None));
            }

            // The first non-empty cell is dropped. Key j divides every allele value of the j-th
            // locus.
            keys = readLines[0].Where(x => !string.IsNullOrEmpty(x)).Skip(1).ToList();
            var locuses = new List<Locus>();
            var locusStarts = new List<int>();
            // A locus starts at each non-empty cell of the third row, and the empty cells after it
            // belong to the same locus.
            for (int i = 0; i < readLines[2].Length; i++)
            {
                if (!string.IsNullOrEmpty(readLines[2][i]))
                {
                    locusStarts.Add(i);
                }
            }

            // The row length acts as an end mark so that the last locus also gets a width. For
            // example, starts 3 and 5 in a 7-cell row give widths 2 and 2, and each width is cast
            // to LocusType as its allele count.
            locusStarts.Add(readLines[2].Length);
            for (int i = 0; i < locusStarts.Count - 1; i++)
            {
                var length = locusStarts[i + 1] - locusStarts[i];
                locuses.Add(new Locus(readLines[2][locusStarts[i]], (LocusType)length, 1, 0));
            }

            // Data rows start at the fourth line; the second line is never read.
            for (int i = 3; i < readLines.Count; i++)
            {
                // Skips blank lines, including the empty piece that a trailing newline leaves
                // after the split.
                if (readLines[i].All(string.IsNullOrEmpty))
                {
                    continue;
                }

                string populationGroupName = readLines[i][1];
                if (!result.ContainsKey(populationGroupName))
                {
                    result.AddPopulationGroup(new PopulationGroup(populationGroupName));
                }

                var popGroup = result.GetPopulationGroup(populationGroupName);
                string populationName = readLines[i][0];
                if (!popGroup.ContainsKey(populationName))
                {
                    popGroup.AddPopulation(new Population(populationName));
                }

                var pop = result.GetPopulation(populationGroupName, populationName);
                var loci = new Dictionary<string, Locus>();
                // Allele cells are read left to right from column 3 onward, locus after locus,
                // using the widths found above.
                int currentIndex = 3;
                int j = 0;
                foreach (var locus in locuses)
                {
                    var newLocus = new Locus(locus);
                    int alleleCount = (int)newLocus.Type;
                    for (int k = 0; k < alleleCount; k++)
                    {
                        // A "?" cell adds allele k with no value.
                        if (readLines[i][currentIndex] == "?")
                        {
                            newLocus.AddAllele(k);
                            currentIndex++;
                        }
                        else
                        {
                            // Integer division: a value of 240 with key 2 gives 120. A non-numeric
                            // cell or a key of 0 throws.
                            int currentValue = System.Convert.ToInt32(readLines[i][currentIndex++]);
                            int currentKey = System.Convert.ToInt32(keys[j]);
                            newLocus.AddAllele(k, currentValue / currentKey);
                        }
                    }

                    j++;
                    // Two loci with the same name would make Add throw.
                    loci.Add(newLocus.Name, newLocus);
                }

                Sex sex = Sex.Unknown;
                // Population name plus column 2. When an id repeats within a population, only its
                // first row is kept.
                string individualId = readLines[i][0] + "_" + readLines[i][2];
                if (!pop.ContainsKey(individualId))
                {
                    pop.AddIndividual(new Individual(sex, individualId, loci));
                }
            }

            return result;
        }
    }
}
