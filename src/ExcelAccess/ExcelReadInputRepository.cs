using System;
using System.Collections.Generic;
using System.Linq;
using Genassemblage.Enum;
using Genassemblage.Model;
using Microsoft.Office.Interop.Excel;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;

namespace Genassemblage.ExcelAccess
{
    public class ExcelReadInputRepository : IExcelReadInputRepository
    {
        public string ChooseExcelFile(string filter = "Excel Files|*.xls;*.xlsx")
        {
            var openFileDialog = new OpenFileDialog { Filter = filter };
            var result = openFileDialog.ShowDialog();
            //Opens window to choose file  
            return result == true ? openFileDialog.FileName : "";
        }

        /// <summary>
        /// Reads the population groups: with geneticChange the repeat motif and flanking-region
        /// rows come first and the locus names are in row 3, otherwise in row 1.
        /// </summary>
        public PopulationGroupTable ReadDataFromExcel(string path, string errorMessage, string errorHeader, bool geneticChange)
        {
            var headerRow = geneticChange ? 3 : 1;
            return ReadFirstWorksheet(path, (excelWorkSheet, lastCell) =>
                CreateIndividualsFromPopulationGroup(excelWorkSheet, lastCell,
                    CreateLocus(excelWorkSheet, lastCell, 5, headerRow, geneticChange), headerRow + 1));
        }

        public PopulationGroupTable ReadDataFromDat(string path, string errorMessage, string errorHeader, bool geneticChange)
        {
            return ReadFirstWorksheet(path, (excelWorkSheet, lastCell) =>
                CreateIndividualsFromPopulationGroupDat(excelWorkSheet, lastCell,
                    CreateLocus(excelWorkSheet, lastCell, 5, 1, geneticChange)));
        }

        /// <summary>
        /// Reads a gamete bank: locus names in row 1 from column 2, one sample a row from row 2.
        /// </summary>
        public Population ReadDataFromGametExcel(string path, string errorMessage, string errorHeader, bool geneticChange)
        {
            const int initialColumn = 2;
            return ReadFirstWorksheet(path, (excelWorkSheet, lastCell) =>
                CreateIndividualsFromGametBank(excelWorkSheet, initialColumn, lastCell,
                    CreateLocus(excelWorkSheet, lastCell, initialColumn, 1, geneticChange)));
        }

        /// <summary>
        /// Opens the file, reads its first worksheet up to the last used cell, and closes the
        /// workbook and quits Excel whatever happens; a failure is left to the caller.
        /// </summary>
        private static T ReadFirstWorksheet<T>(string path, Func<Worksheet, Range, T> read)
        {
            var excelApp = new Application();
            try
            {
                var excelWorkBook = excelApp.Workbooks.Open(path);
                try
                {
                    Worksheet excelWorkSheet = excelWorkBook.Worksheets[1];
                    return read(excelWorkSheet, excelWorkSheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell));
                }
                finally
                {
                    excelWorkBook.Close();
                }
            }
            finally
            {
                excelApp.Quit();
            }
        }

        public List<Locus> CreateLocus(Worksheet excelWorkSheet, Range lastCell, int initialColumn, int headerRow, bool geneticChange)
        {
            var tmpLoci = new List<Locus>();
            // The merge check spans columns i to i+3, which is four cells, wide enough to see a
            // four-cell merge.
            const int columnOffset = 3; //every locus has only 2 rows but there for nucleotide count there are 3 columns because merged cells with first 2 "electrophoresis"
            // Each locus takes two columns; a tetrasomic locus advances two more below, so it
            // spans four. Locus order here sets the column order read for every individual later.
            for (var i = initialColumn; i <= lastCell.Column; i += 2)
            {
                // With geneticChange, the start and last values come from the two rows above the
                // header row. Without it they default to 1 and 0.
                var startColumn = geneticChange ? Convert.ToInt32(excelWorkSheet.Cells[headerRow - 2, i].Value) : 1;
                var lastColumn = geneticChange ? Convert.ToInt32(excelWorkSheet.Cells[headerRow - 1, i ].Value) : 0;
                //there are 2 headers rows, the loci name is on the second row.1st is for merged cells for =1 a 2 for 2 or 4 alleles per locus
                var locusType = GetLocusType(excelWorkSheet, headerRow, i, i + columnOffset);
                // An empty header cell at a locus start means the columns are out of step with the
                // merges, so the whole read fails.
                if (!string.IsNullOrEmpty(excelWorkSheet.Cells[headerRow, i].Value?.ToString()))
                {
                    tmpLoci.Add(new Locus(excelWorkSheet.Cells[headerRow, i].Value, locusType, startColumn, lastColumn));
                    if(locusType == LocusType.Tetrasomic)
                        i += 2; // tetraploids/triploids locus need 2 columns for nucleotide count so we have to advance an additional step
                }
                else
                {
                    throw new Exception("Error with merged cells only 2 or 4 cells can be merged together");
                }
            }

            return tmpLoci;
        }

        /// <summary>
        /// Checks for merged rows to know the type of locusType(Allelic Richnes)
        /// eg: 2 merger cells means that a locus has 2 alleles
        /// errors: there can be only two types of merge cells of 2x and 4x
        /// </summary>
        /// <param name="excelWorkSheet">current excel worksheet</param>
        /// <param name="row">the row where locus names are declared</param>
        /// <param name="startColumn">start of the locus</param>
        /// <param name="lastColumn">end of the locus(hence why it's initial column plus 4 is the end of merge cells) </param>
        /// <returns>allelic richnes by checking number of merged cells</returns>
        public LocusType GetLocusType(Worksheet excelWorkSheet, int row, int startColumn, int lastColumn)
        {
            var startRange = excelWorkSheet.Cells[row, startColumn];
            var endRange = excelWorkSheet.Cells[row, lastColumn];
            var range = excelWorkSheet.Range[startRange, endRange];
            var mergeCells = range.MergeCells;
            // Excel returns DBNull for MergeCells when the range mixes merged and unmerged cells,
            // for example a two-cell merge followed by other cells. That case is read as disomic.
            if (mergeCells is DBNull && mergeCells == DBNull.Value)
            {
                return LocusType.Disomic;
            }

            if ((bool)mergeCells) //biallelic locus won't fill up the header merged rows
            {
                // In a four-cell merge only the top-left cell holds text, so the third column is
                // blank and the locus is tetrasomic. Text in the third column means the merge
                // ended after two cells.
                var mergeArea = Convert.ToString(excelWorkSheet.Cells[row, startColumn+2].Text);
                return string.IsNullOrEmpty(mergeArea) ? LocusType.Tetrasomic : LocusType.Disomic;
            }
            else
            {
                // A fully unmerged range fits neither layout.
                throw new Exception("Error with merged cells only 2 or 4 cells can be merged together");
            }
            
        }

        public PopulationGroupTable CreateIndividualsFromPopulationGroup(Worksheet excelWorkSheet, Range lastCell,List<Locus> tmpLoci, int startRow)
        {
            var populationGroupData = new PopulationGroupTable();
            const int populationGroupColumn = 1; //column 1
            const int populationColumn = 2;
            const int sexColumn = 3;
            const int individualColumn = 4; //individuals will fill up all alleles in locus with locus name
            //the populations will fill the rest in a hierarchy

            for (var i = startRow; i <= lastCell.Row; i++)
            {
                // Rows with a blank group cell are skipped.
                if (string.IsNullOrEmpty(excelWorkSheet.Cells[i, populationGroupColumn].Value?.ToString()))
                    continue;
                // Allele columns start at 5 and are used in tmpLoci order, with Type columns per
                // locus and no gaps.
                var startCell = 5; //start at nucleotide count not header
                string populationGroupName = excelWorkSheet.Cells[i, populationGroupColumn].Value.ToString();
                if (!populationGroupData.ContainsKey(populationGroupName))
                    populationGroupData.AddPopulationGroup(new PopulationGroup(populationGroupName));
                var populationGroup = populationGroupData.GetPopulationGroup(populationGroupName);

                string populationName = excelWorkSheet.Cells[i, populationColumn].Value.ToString();
                if (!populationGroup.ContainsKey(populationName))
                    populationGroup.AddPopulation(new Population(populationName));
                var population = populationGroupData.GetPopulation(populationGroupName, populationName);

                var loci = new Dictionary<string, Locus>();
                foreach (var locus in tmpLoci)
                {
                    // Each individual gets its own copy, so adding alleles does not change the
                    // shared template locus.
                    var copyLocus = new Locus(locus);
                    for (var j = 0; j < (int)copyLocus.Type; j++) //there are as many copies as there are row(allelic richness) 
                    {
                        copyLocus.AddAllele(j, Convert.ToInt32(excelWorkSheet.Cells[i, startCell++].Value));
                    }
                    loci.Add(copyLocus.Name, copyLocus);
                    
                }

                Sex sex;
                // Any sex value other than "F", including "f" and an empty cell, counts as male.
                if (excelWorkSheet.Cells[i, sexColumn].Value?.ToString() == "F")
                    sex = Sex.Female;
                else
                    sex = Sex.Male;
                string individualName = excelWorkSheet.Cells[i, individualColumn].Value?.ToString();
                // When names repeat within a population, the first row is kept and later rows are
                // dropped.
                if (!population.ContainsKey(individualName))
                    population.AddIndividual(new Individual(sex, individualName,
                        loci));
            }

            return populationGroupData;
        }

        public PopulationGroupTable CreateIndividualsFromPopulationGroupDat(Worksheet excelWorkSheet, Range lastCell,
            List<Locus> tmpLoci)
        {
            const int startRow = 2; //first row is headers
            return CreateIndividualsFromPopulationGroup(excelWorkSheet, lastCell, tmpLoci, startRow);
        }

        public Population CreateIndividualsFromGametBank(Worksheet excelWorkSheet, int initialColumn,Range lastCell,List<Locus> tmpLoci)
        {
            var gametBankData = new Population();
            var individualColumn = initialColumn - 1;
            // This is the number of gamete rows, counting from initialColumn as the first data
            // row. For example, initialColumn 2 and last row 11 give 10 gametes, so each allele of
            // a disomic locus adds 1/(10*2) = 0.05.
            var gametCount = lastCell.Row - initialColumn + 1;
            for (var i = initialColumn; i <= lastCell.Row; i++)
            {
                var startColumn = initialColumn;
                var loci = new Dictionary<string, Locus>();
                foreach (var locus in tmpLoci)
                {
                    var row = (int)locus.Type;
                    var copyLocus = new Locus(locus);
                    for (var j = 0; j < row; j++) //there are as many copies as there are row(allelic richness) 
                    {
                        var nucleotide = Convert.ToInt32(excelWorkSheet.Cells[i, startColumn++].Value);//the nucleotide count
                        // Frequencies build up on the passed-in loci, not on the copies. Calling
                        // this again with the same loci adds onto the earlier totals.
                        if (locus.FrequencyTable.ContainsKey(nucleotide))//the frequency count dictionary
                        {
                            locus.FrequencyTable[nucleotide] += 1.0/(gametCount * row);
                        }
                        else
                        {
                            locus.FrequencyTable.Add(nucleotide, 1.0 / (gametCount*row));
                        }
                        copyLocus.AddAllele(j, nucleotide);
                    }
                    loci.Add(locus.Name,copyLocus);
                }
                string individualName = excelWorkSheet.Cells[i, individualColumn].Value?.ToString();
                // The row's alleles were already counted above, even when a duplicate name means
                // the individual is not added.
                if (!gametBankData.ContainsKey(individualName))
                    gametBankData.AddIndividual(new Individual(Sex.Unknown, individualName, loci));
            }
            
            // Copies each locus frequency onto the matching alleles of every unselected
            // individual.
            CalculateFrequency(gametBankData, tmpLoci);
            return gametBankData;
        }

        public static void RecalculateFrequency(Population population, List<int> allelesInSet = null)
        {
            if(allelesInSet == null)
                allelesInSet = new List<int>();
            foreach (var locus in population.Loci.Values)
            {
                locus.FrequencyTable = new Dictionary<int, double>();
                // Selected individuals are left out of both the count and the tallies. If every
                // individual is selected, count is 0, no loop runs and each table stays empty.
                var individualsInPopulation = population.Individuals.Values.Where(x => !x.Selected).ToList();
                var count = individualsInPopulation.Count();
                foreach (var individual in individualsInPopulation)
                {
                    for (var k = 0; k < (int)locus.Type; k++)//so on and so forth based on the reproduction 
                    {
                        var nucleotideCount = individual.Genotype.Loci[locus.Name].Alleles[k].NucleotideCount;
                        if (!allelesInSet.Contains(nucleotideCount))
                        {
                            if (locus.FrequencyTable.ContainsKey(nucleotideCount))
                            {
                                // Each allele copy adds 1/(count*ploidy). For example, 4
                                // individuals at a disomic locus give 0.125 per copy.
                                locus.FrequencyTable[nucleotideCount] += 1.0 / (count * (int) locus.Type);
                            }
                            else
                            {
                                locus.FrequencyTable.Add(nucleotideCount, 1.0 / (count * ((int) locus.Type)));
                            }
                        }
                        else
                        {
                            // Excluded alleles stay in the table with 0.0. The other entries are
                            // not rescaled, so the table's total falls below 1.
                            locus.FrequencyTable[nucleotideCount] = 0.0;
                        }
                    }
                }
            }
            // Alleles with no key in the rebuilt table keep their old Frequency, and so do all
            // alleles of selected individuals.
            CalculateFrequency(population, population.Loci.Values.ToList());
        }

        public static void CalculateFrequency(Population population, List<Locus> tmpLoci)
        {
            foreach (var locus in tmpLoci)
            {
                foreach (var frequencyItem in locus.FrequencyTable)
                {
                    foreach (var individual in population.Individuals.Where(x => !x.Value.Selected).ToList())
                    {
                        var genotypeLocus = individual.Value.Genotype.Loci[locus.Name];
                        foreach (var allele in genotypeLocus.Alleles)
                        {
                            if (frequencyItem.Key == allele.NucleotideCount)
                            {
                                allele.Frequency = frequencyItem.Value;
                            }
                        }
                    }
                }
            }
        }
    }
    
}
