/*
 * Backs the set-selection module. The user picks an Excel file, LoadData reads it into
 * PopulationGroups, and GenerateOutput checks the requested male and female counts against the
 * loaded population before handing the job to the facade on a new thread. The _dataLoaded flag
 * keeps the order choose, load, generate, and a job failure is reported by ShowingFailure rather
 * than ending the program.
 */
using System;
using System.Threading;
using System.Windows;
using Genassemblage.ExcelAccess;
using Genassemblage.ExcelAccess.CommonMethods;
using Genassemblage.Facade;
using Genassemblage.Facade.Interfaces;
using Genassemblage.Model;
using Genassemblage.StaticResources;
using Path = System.IO.Path;

namespace Genassemblage.ViewModel
{
    public class ModuleBViewModel : ViewBaseModel
    {
        private readonly IModuleBFacade _viewModelFacade;
        private readonly IExcelReadInputRepository _excelInputRepository;
        private readonly IExcelResultRepository _excelOutputRepository;

        /// <summary>
        /// Set only by a successful LoadData; cleared by ChooseInputFile and by a failed load.
        /// </summary>
        private bool _dataLoaded;
        public ModuleBViewModel()
        {
            Settings.ClearProgressBar();
            _viewModelFacade = new ModuleBFacade();
            _excelInputRepository = new ExcelReadInputRepository();
            _excelOutputRepository = new ExcelResultRepository();

            // The allele-count option starts checked and is passed to the facade unchanged.
            AllelesCountChecked = true;

            InputFileCommand = new ParameterlessActionCommand(ChooseInputFile, 10);
            LoadDataCommand = new ParameterlessActionCommand(LoadData, 50);
            GenerateOutputCommand = new ParameterlessActionCommand(GenerateOutput, 100);
        }



        #region User Inputs

        private string _inputFilePath;

        public string InputFilePath
        {
            get { return _inputFilePath; }
            set
            {
                _inputFilePath = value;
                OnPropertyChanged("InputFilePath");
            }
        }

        /// <summary>
        /// Requested males per set; must be from 1 to the population's male count.
        /// </summary>
        private int _maleCount;

        public int MaleCount
        {
            get { return _maleCount; }
            set
            {
                _maleCount = value;
                OnPropertyChanged("MaleCount");
            }
        }

        /// <summary>
        /// Requested females per set; must be from 1 to the population's female count.
        /// </summary>
        private int _femaleCount;

        public int FemaleCount
        {
            get { return _femaleCount; }
            set
            {
                _femaleCount = value;
                OnPropertyChanged("FemaleCount");
            }
        }

        private bool _allelesCountChecked;

        public bool AllelesCountChecked
        {
            get { return _allelesCountChecked; }
            set
            {
                _allelesCountChecked = value;
                OnPropertyChanged("AllelesCountChecked");
            }
        }
        public PopulationGroupTable PopulationGroups { get; set; }

        #endregion

        #region Button Commands

        public ParameterlessActionCommand InputFileCommand { get; set; }
        public ParameterlessActionCommand LoadDataCommand { get; set; }
        public ParameterlessActionCommand GenerateOutputCommand { get; set; }


        private void ChooseInputFile()
        {
            // Picking a file clears _dataLoaded, so output needs a new LoadData.
            InputFilePath = _excelInputRepository.ChooseExcelFile("Excel Files|*.xls;*.xlsx");
            _dataLoaded = false;
        }

        public void LoadData()
        {
            try
            {
                // PopulationGroups is replaced only when the read returns. On an exception the old
                // table stays, but _dataLoaded becomes false.
                PopulationGroups = _excelInputRepository.ReadDataFromExcel(InputFilePath, Application.Current.Resources["InvalidInputFileError"] as string, Application.Current.Resources["InvalidInputFileErrorHeader"] as string, false);
                
                MessageBox.Show("Data was loaded successfully", "Data");
                _dataLoaded = true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Input file is invalid, please correct or chose another input file", "Data");
                _dataLoaded = false;
            }
        }

        private void GenerateOutput()
        {
            if (_dataLoaded)
            {
                try
                {
                    // A null path from SelectPath ends the method without a message.
                    var selectedPath = ExcelResultMethods.SelectPath(Path.GetFileName(InputFilePath));

                    if (selectedPath is not null)
                    {
                        Population population = PopulationGroups.GetTotalPopulation();

                        // With 5 males and 8 females loaded, MaleCount 1 to 5 and FemaleCount 1 to
                        // 8 pass; 0 or 6 males are rejected.
                        if (MaleCount > population.GetMaleCount() || FemaleCount > population.GetFemaleCount() || MaleCount <= 0 || FemaleCount <= 0)
                        {
                            MessageBox.Show("Incorrect number of females or males in set", "Error");
                            return;
                        }

                        // Resets the shared progress state before the job thread starts.
                        Settings.StartBackgroundWorker();
                        // The lambda calls GetTotalPopulation again and reads MaleCount,
                        // FemaleCount and AllelesCountChecked when the thread runs.
                        Thread thread = new(ShowingFailure(() =>
                            _viewModelFacade.GetExcel(PopulationGroups.GetTotalPopulation(), MaleCount, FemaleCount, AllelesCountChecked, selectedPath)
                        ));
                        thread.Start();
                    }
                }
                catch (Exception e)
                {
                    // Covers only this thread's work, such as SelectPath and the count checks; the
                    // job's own exceptions are caught by ShowingFailure.
                    MessageBox.Show("Error proccessing data", "Error");
                }
            }
            else
            {
                MessageBox.Show("First you need to load data", "Data");
            }
        }

        #endregion
    }
}
