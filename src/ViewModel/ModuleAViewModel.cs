/*
 * Backs the breeding-pair module. The user picks an Excel file, LoadData reads it into
 * PopulationGroups, and GenerateOutput validates the chosen options and starts one background
 * thread per requested output. Three independent option groups drive output:
 * PairsIndicatorsChecked with the three indicator boxes plus BestValueIndicators;
 * PrimaryIndicatorsChecked with the BestParents boxes; and VindexChecked with the Vindex boxes,
 * the three I_ weights and PairInSetNumber. The _dataLoaded flag enforces the order choose file,
 * load, generate. Each job runs through ShowingFailure after Settings.StartBackgroundWorker resets
 * the shared progress state.
 */
using System;
using System.Threading;
using System.Windows;
using Genassemblage.ExcelAccess;
using Genassemblage.ExcelAccess.CommonMethods;
using Genassemblage.Facade;
using Genassemblage.Facade.Interfaces;
using Genassemblage.StaticResources;
using Path = System.IO.Path;

namespace Genassemblage.ViewModel
{
    public class ModuleAViewModel : ViewBaseModel
    {
        /// <summary>
        /// Built in the constructor, so each view model has its own reader and facade.
        /// </summary>
        private readonly IExcelReadInputRepository _excelInputRepository;
        private readonly IModuleAFacade _viewModelFacade;

        /// <summary>
        /// True only after LoadData succeeds for the current InputFilePath. ChooseInputFile and a
        /// failed load clear it, and GenerateOutput refuses to run while it is false.
        /// </summary>
        private bool _dataLoaded;
        private string _inputFilePath;

        public ModuleAViewModel()
        {
            // Settings.MainWindow must already be set, since ClearProgressBar calls through it;
            // this resets the shared bar each time the view model is constructed.
            Settings.ClearProgressBar();
            _excelInputRepository = new ExcelReadInputRepository();
            _viewModelFacade = new ModuleAFacade();

            // An empty table, so PopulationGroups is not null before the first load;
            // GenerateOutput still needs _dataLoaded.
            PopulationGroups = new Model.PopulationGroupTable();

            // The pairs output is selected by default; the other two option groups start
            // unchecked.
            PairsIndicatorsChecked = true;

            // The second argument is stored as each command's SleepTime; the action runs on the
            // thread that executes the command.
            InputFileCommand = new ParameterlessActionCommand(ChooseInputFile, 10);
            LoadDataCommand = new ParameterlessActionCommand(LoadData, 50);
            GenerateOutputCommand = new ParameterlessActionCommand(GenerateOutput, 100);
        }

        public Model.PopulationGroupTable PopulationGroups { get; set; }

        #region Input for Data

        public string InputFilePath
        {
            get => _inputFilePath;
            set
            {
                _inputFilePath = value;
                OnPropertyChanged(nameof(InputFilePath));
            }
        }

        #endregion

        #region Choices describing pairs

        /// <summary>
        /// Pairs-output indicators: at least one of these three must be checked when
        /// PairsIndicatorsChecked is set.
        /// </summary>
        private bool _heterozygosityChecked;

        public bool HeterozygosityChecked
        {
            get => _heterozygosityChecked;
            set
            {
                _heterozygosityChecked = value;
                OnPropertyChanged(nameof(HeterozygosityChecked));
            }
        }

        private bool _weakHeterozygotesChecked;

        public bool WeakHeterozygotesChecked
        {
            get => _weakHeterozygotesChecked;
            set
            {
                _weakHeterozygotesChecked = value;
                OnPropertyChanged(nameof(WeakHeterozygotesChecked));
            }
        }

        private bool _alleicDiversityChecked;

        public bool AlleicDiversityChecked
        {
            get => _alleicDiversityChecked;
            set
            {
                _alleicDiversityChecked = value;
                OnPropertyChanged(nameof(AlleicDiversityChecked));
            }
        }

        /// <summary>
        /// Must be greater than 0 and less than the breeding-pair count of the total population;
        /// with 10 pairs, 1 to 9 are accepted.
        /// </summary>
        private int _bestValueIndicators;

        public int BestValueIndicators
        {
            get => _bestValueIndicators;
            set
            {
                _bestValueIndicators = value;
                OnPropertyChanged(nameof(BestValueIndicators));
            }
        }



        #endregion

        #region Descibed Population Type

        /// <summary>
        /// Selects the best-parents output. It and PairsIndicatorsChecked are independent, so both
        /// outputs can be generated in one run.
        /// </summary>
        private bool _primaryIndicatorsChecked;

        public bool PrimaryIndicatorsChecked
        {
            get => _primaryIndicatorsChecked;
            set
            {
                _primaryIndicatorsChecked = value;
                OnPropertyChanged(nameof(PrimaryIndicatorsChecked));
            }
        }

        private bool _pairsIndicatorsChecked;

        public bool PairsIndicatorsChecked
        {
            get => _pairsIndicatorsChecked;
            set
            {
                _pairsIndicatorsChecked = value;
                OnPropertyChanged(nameof(PairsIndicatorsChecked));
            }
        }

        #endregion

        #region Choices describing pairs

        /// <summary>
        /// Best-parents indicators: at least one must be checked when PrimaryIndicatorsChecked is
        /// set.
        /// </summary>
        private bool _bestParentsHeterozygosityChecked;

        public bool BestParentsHeterozygosityChecked
        {
            get => _bestParentsHeterozygosityChecked;
            set
            {
                _bestParentsHeterozygosityChecked = value;
                OnPropertyChanged(nameof(BestParentsHeterozygosityChecked));
            }
        }

        private bool _bestParentsWeakHeterozygotesChecked;

        public bool BestParentsWeakHeterozygotesChecked
        {
            get => _bestParentsWeakHeterozygotesChecked;
            set
            {
                _bestParentsWeakHeterozygotesChecked = value;
                OnPropertyChanged(nameof(BestParentsWeakHeterozygotesChecked));
            }
        }

        private bool _bestParentsAlleicDiversityChecked;

        public bool BestParentsAlleicDiversityChecked
        {
            get => _bestParentsAlleicDiversityChecked;
            set
            {
                _bestParentsAlleicDiversityChecked = value;
                OnPropertyChanged(nameof(BestParentsAlleicDiversityChecked));
            }
        }

        #endregion

        #region Choices describing V-index

        /// <summary>
        /// Selects the V-index output, which needs one of the three boxes below, weights that sum
        /// to 1 and a valid PairInSetNumber.
        /// </summary>
        private bool _vindexChecked;

        public bool VindexChecked
        {
            get => _vindexChecked;
            set
            {
                _vindexChecked = value;
                OnPropertyChanged(nameof(VindexChecked));
            }
        }

        private bool _vindexBestParentsHeterozygosityChecked;

        public bool VindexBestParentsHeterozygosityChecked
        {
            get => _vindexBestParentsHeterozygosityChecked;
            set
            {
                _vindexBestParentsHeterozygosityChecked = value;
                OnPropertyChanged(nameof(VindexBestParentsHeterozygosityChecked));
            }
        }

        private bool _vindexBestParentsWeakHeterozygotesChecked;

        public bool VindexBestParentsWeakHeterozygotesChecked
        {
            get => _vindexBestParentsWeakHeterozygotesChecked;
            set
            {
                _vindexBestParentsWeakHeterozygotesChecked = value;
                OnPropertyChanged(nameof(VindexBestParentsWeakHeterozygotesChecked));
            }
        }

        private bool _vindexBestParentsAlleicDiversityChecked;

        public bool VindexBestParentsAlleicDiversityChecked
        {
            get => _vindexBestParentsAlleicDiversityChecked;
            set
            {
                _vindexBestParentsAlleicDiversityChecked = value;
                OnPropertyChanged(nameof(VindexBestParentsAlleicDiversityChecked));
            }
        }

        /// <summary>
        /// V-index weights: I_H, I_wh and I_ar must sum to 1 within 0.001, so 0.5, 0.3 and 0.2 pass
        /// while 0.5, 0.3 and 0.3 fail.
        /// </summary>
        private double _i_H; 

        public double I_H
        {
            get => _i_H;
            set
            {
                _i_H = value;
                OnPropertyChanged(nameof(I_H));
            }
        }

        private double _i_wh;

        public double I_wh
        {
            get => _i_wh;
            set
            {
                _i_wh = value;
                OnPropertyChanged(nameof(I_wh));
            }
        }

        private double _i_ar;

        public double I_ar
        {
            get => _i_ar;
            set
            {
                _i_ar = value;
                OnPropertyChanged(nameof(I_ar));
            }
        }

        /// <summary>
        /// Must be at least 1 and no more than GetGenderHigherCount() of the total population.
        /// </summary>
        private int _pairInSetNumber;

        public int PairInSetNumber
        {
            get => _pairInSetNumber;
            set
            {
                _pairInSetNumber = value;
                OnPropertyChanged(nameof(PairInSetNumber));
            }
        }

        #endregion

        #region Button Commands

        public ParameterlessActionCommand InputFileCommand { get; set; }
        public ParameterlessActionCommand LoadDataCommand { get; set; }
        public ParameterlessActionCommand GenerateOutputCommand { get; set; }


        private void ChooseInputFile()
        {
            // Choosing a file, even the same one, clears _dataLoaded, so output waits for a fresh
            // LoadData.
            InputFilePath = _excelInputRepository.ChooseExcelFile("Excel Files|*.xls;*.xlsx");
            _dataLoaded = false;
        }

        public void LoadData()
        {
            try
            {
                // Any exception from the reader lands in the catch, and PopulationGroups is
                // assigned only when the read returns.
                PopulationGroups = _excelInputRepository.ReadDataFromExcel(InputFilePath, Application.Current.Resources["InvalidInputFileError"] as string, Application.Current.Resources["InvalidInputFileErrorHeader"] as string, false);
                MessageBox.Show("Data was loaded successfully", "Data");
                _dataLoaded = true;
            }
            catch (Exception)
            {
                MessageBox.Show("Input file is invalid, please correct or chose another input file", "Data");
                _dataLoaded = false;
            }
        }

        /// <summary>
        /// Runs on the thread that executes the command; the long work is moved to new threads so
        /// it does not block that thread.
        /// </summary>
        private async void GenerateOutput()
        {
            // Without a successful load nothing else runs; the user only sees a prompt.
            if (_dataLoaded)
            {
                try
                {
                    // SelectPath gets only the input file's name, without its folder. A null
                    // result means no output path, and the method then ends without a message.
                    var selectedPath = ExcelResultMethods.SelectPath(Path.GetFileName(InputFilePath));

                    if (selectedPath is not null)
                    {
                        // The three branches run in order and independently. A failed validation
                        // that returns stops later branches, while an unchecked-boxes message
                        // without a return lets them continue.
                        if (PairsIndicatorsChecked)
                        {
                            if (BestValueIndicators <= 0 || BestValueIndicators >= PopulationGroups.GetTotalPopulation().GetBreedingPairsCount())
                            {
                                MessageBox.Show("Number of best values indicators is incorrect", "Error");
                                return;
                            }

                            if (!HeterozygosityChecked && !WeakHeterozygotesChecked && !AlleicDiversityChecked)
                            {
                                MessageBox.Show("At least one checkbox must be selected", "Error");
                            }
                            else
                            {
                                // Resets the shared progress state before the job starts. If
                                // several branches start, each call resets it again while earlier
                                // threads may still be running.
                                Settings.StartBackgroundWorker();
                                // The lambda reads the properties when the thread runs it, not
                                // when it is built; ShowingFailure turns an exception there into a
                                // message box.
                                Thread thread = new(ShowingFailure(() =>
                                    _viewModelFacade.GetExcelBasedOnPrimaryIndicators(
                                        PopulationGroups,
                                        HeterozygosityChecked,
                                        WeakHeterozygotesChecked,
                                        AlleicDiversityChecked,
                                        BestValueIndicators,
                                        selectedPath)
                                ));
                                thread.Start();
                            }
                        }

                        if (PrimaryIndicatorsChecked)
                        {
                            if (!BestParentsHeterozygosityChecked && !BestParentsWeakHeterozygotesChecked && !BestParentsAlleicDiversityChecked)
                            {
                                MessageBox.Show("At least one checkbox must be selected", "Error");
                            }
                            else
                            {
                                Settings.StartBackgroundWorker();
                                // Calls the overload without a best-values count, passing the
                                // best-parents boxes instead.
                                Thread thread = new(ShowingFailure(() =>
                                    _viewModelFacade.GetExcelBasedOnPrimaryIndicators(
                                        PopulationGroups,
                                        BestParentsHeterozygosityChecked,
                                        BestParentsWeakHeterozygotesChecked,
                                        BestParentsAlleicDiversityChecked,
                                        selectedPath)
                                ));
                                thread.Start();
                            }
                        }
                        if (VindexChecked)
                        {
                            // The tolerance absorbs rounding in the typed weights, so 0.33, 0.33
                            // and 0.34 pass.
                            if (Math.Abs(I_H + I_wh + I_ar - 1) > 0.001)
                            {
                                MessageBox.Show(Application.Current.Resources["VindexError"] as string, Application.Current.Resources["VindexErrorHeader"] as string);
                                return;
                            }

                            // The upper limit is checked before the lower one, so a zero or
                            // negative value reaches the next message.
                            if (PairInSetNumber > PopulationGroups.GetTotalPopulation().GetGenderHigherCount())
                            {
                                MessageBox.Show("Number pairs in set is higher than number of males or females in the input file", "Error");
                                return;
                            }
                            if (!(0 < PairInSetNumber))
                            {
                                MessageBox.Show("Number pairs in set must be greater than zero", "Error");
                                return;
                            }
                            if (!VindexBestParentsHeterozygosityChecked && !VindexBestParentsWeakHeterozygotesChecked && !VindexBestParentsAlleicDiversityChecked)
                            {
                                MessageBox.Show("At least one checkbox must be selected", "Error");
                                return;
                            }

                            Settings.StartBackgroundWorker();
                            Thread thread = new(ShowingFailure(() =>
                                _viewModelFacade.GetExcelBasedOnVindex(
                                    PopulationGroups,
                                    VindexBestParentsHeterozygosityChecked,
                                    VindexBestParentsWeakHeterozygotesChecked,
                                    VindexBestParentsAlleicDiversityChecked,
                                    I_H,
                                    I_wh,
                                    I_ar,
                                    PairInSetNumber,
                                    selectedPath)
                            ));
                            thread.Start();
                        }
                    }
                }
                catch (Exception)
                {
                    // Catches failures on this thread only, such as from SelectPath or the
                    // validation reads; exceptions inside started jobs are handled by
                    // ShowingFailure.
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
