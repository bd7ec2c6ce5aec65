/*
 * Backs a module where LoadData reads a population through ReadDataFromGametExcel and totals its
 * alleles into NumberOfAlleles. The user enters a minimum variation percentage, and
 * TargetAllelesNumber derives the allele count to reach. GenerateOutput checks the percentage and
 * passes the population, that target and an output path to the facade on a new thread wrapped by
 * ShowingFailure.
 */
using System;
using System.Linq;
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
    public class ModuleCViewModel : ViewBaseModel
    {
        readonly IModuleCFacade _facade;
        private readonly IExcelReadInputRepository _excelInputRepository;

        /// <summary>
        /// True only after a successful LoadData; cleared when a new file is chosen or a load
        /// fails.
        /// </summary>
        bool _dataLoaded;
        public ModuleCViewModel()
        {
            Settings.ClearProgressBar();
            _facade = new ModuleCFacade();
            _excelInputRepository = new ExcelReadInputRepository();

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

        public int NumberOfAlleles
        {
            get => _numberOfAlleles;
            set
            {
                _numberOfAlleles = value;
                OnPropertyChanged("NumberOfAlleles");
                // TargetAllelesNumber is computed from this value, so its change is announced too,
                // which refreshes bindings.
                OnPropertyChanged("TargetAllelesNumber");
            }
        }

        public int MinGeneticVariationLevel
        {
            get => _minGeneticVariationLevel;
            set
            {
                _minGeneticVariationLevel = value;
                OnPropertyChanged("MinGeneticVariationLevel");
                // Announces TargetAllelesNumber for the same reason as NumberOfAlleles.
                OnPropertyChanged("TargetAllelesNumber");
            }
        }

        /// <summary>
        /// A percentage of the loaded allele total, truncated toward zero by the cast: 75 of 40
        /// gives 30, and 50 of 7 gives 3.5, which becomes 3.
        /// </summary>
        public int TargetAllelesNumber => (int)(MinGeneticVariationLevel * 0.01 * _numberOfAlleles);

        #endregion

        #region Button Commands

        public ParameterlessActionCommand InputFileCommand { get; set; }
        public ParameterlessActionCommand LoadDataCommand { get; set; }
        public ParameterlessActionCommand GenerateOutputCommand { get; set; }

        /// <summary>
        /// Set only by LoadData; GenerateOutput passes it to the facade as loaded.
        /// </summary>
        public Population Population { get; private set; }

        private void ChooseInputFile()
        {
            InputFilePath = _excelInputRepository.ChooseExcelFile("Excel Files|*.xls;*.xlsx");
            _dataLoaded = false;
        }

        public void LoadData()
        {
            try
            {
                Population = _excelInputRepository.ReadDataFromGametExcel(InputFilePath, Application.Current.Resources["InvalidInputFileError"] as string, Application.Current.Resources["InvalidInputFileErrorHeader"] as string, false);

                // Sums AllelesCount over the values of the collection GetUniqueAlleles returns;
                // the setter also refreshes TargetAllelesNumber.
                NumberOfAlleles = Population.GetUniqueAlleles().Sum(x => x.Value.AllelesCount);

                MessageBox.Show("Data was loaded successfully", "Data");
                _dataLoaded = true;

            }
            catch ( Exception )
            {
                MessageBox.Show("Input file is invalid, please correct or chose another input file", "Data");
                _dataLoaded = false;
            }
        }        

        #endregion

        private void GenerateOutput()
        {
            if (_dataLoaded)
            {
                // A null path ends the method silently.
                var selectedPath = ExcelResultMethods.SelectPath(Path.GetFileName(InputFilePath));

                if (selectedPath is not null)
                {
                    // Only 1 to 100 percent is accepted; 0 would give a target of zero alleles.
                    if (MinGeneticVariationLevel <= 0 || MinGeneticVariationLevel > 100)
                    {
                        MessageBox.Show("Incorrect percentage of genetic variation", "Data");
                        return;
                    }

                    Settings.StartBackgroundWorker();
                    // TargetAllelesNumber and Population are read when the thread runs the job.
                    Thread thread = new(ShowingFailure(() =>
                        _facade.GetExcel(Population, TargetAllelesNumber, selectedPath)
                    ));
                    thread.Start();
                }
            }
            else
            {
                MessageBox.Show("First you need to load data", "Data");
            }
        }


        /// <summary>
        /// Backing fields for NumberOfAlleles and MinGeneticVariationLevel; both start at 0.
        /// </summary>
        private int _numberOfAlleles;
        private int _minGeneticVariationLevel;
    }
}
