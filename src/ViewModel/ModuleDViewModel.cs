/*
 * View model for turning population data from an Excel or .dat file into an .arp file. The user
 * picks a file, loads it into PopulationGroups and then generates the output. A private flag
 * blocks generation until a load has succeeded. Generation runs on a new thread and raises
 * Settings.CurrentProgress in steps that add up to 100, which the main window's progress handler
 * treats as completion.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using Genassemblage.ExcelAccess;
using Genassemblage.ExcelAccess.Interfaces;
using Genassemblage.Facade;
using Genassemblage.Logic;
using Genassemblage.Logic.Interfaces;
using Genassemblage.Model;
using Genassemblage.StaticResources;

namespace Genassemblage.ViewModel
{
    public class ModuleDViewModel : ViewBaseModel
    {
        private readonly IModuleDFacade _facade;
        private readonly IExcelReadInputRepository _commonRepository;
        private readonly IArpConversionLogic _arpConversionLogic;
        private readonly IDataReadInputRepository _dataReadInputRepository;
        /// <summary>
        /// Set only by a successful LoadData. Choosing a file or switching the input type clears
        /// it, so output is never built from a stale table.
        /// </summary>
        private bool _dataLoaded;
        private bool _excelFilesChecked;
        private string _inputFilePath;
        
        public ModuleDViewModel()
        {
            Settings.ClearProgressBar();
            _facade = new ModuleDFacade();
            _commonRepository = new ExcelReadInputRepository();
            _arpConversionLogic = new ArpConversionLogic();
            _dataReadInputRepository = new DataReadInputRepository();
            // Going through the setter rather than the field also clears the table, path and
            // loaded flag at startup.
            ExcelFilesChecked = true;
            InputFileCommand = new ParameterlessActionCommand(ChooseInputFile, 10);
            LoadDataCommand = new ParameterlessActionCommand(LoadData, 50);
            GenerateArpFileCommand = new ParameterlessActionCommand(GenerateArpFile, 50);
            ConvertToArpFileCommand = new ParameterlessActionCommand(ConvertToArpFile, 50);
        }
        
        public PopulationGroupTable PopulationGroups { get; set; }

        public bool ExcelFilesChecked
        {
            get => _excelFilesChecked;
            // Every assignment resets loaded state, even one that keeps the same value, so the
            // user must pick and load a file again.
            set
            {
                _excelFilesChecked = value;
                PopulationGroups = null;
                InputFilePath = "";
                _dataLoaded = false;
                OnPropertyChanged(nameof(ExcelFilesChecked));
            }
        }

        public string InputFilePath
        {
            get => _inputFilePath;
            set
            {
                _inputFilePath = value;
                OnPropertyChanged(nameof(InputFilePath));
            }
        }
        
        public ParameterlessActionCommand InputFileCommand { get; set; }

        public ParameterlessActionCommand LoadDataCommand { get; set; }
        
        public ParameterlessActionCommand GenerateArpFileCommand { get; set; }
        
        public ParameterlessActionCommand ConvertToArpFileCommand { get; set; }

        /// <summary>
        /// The file filter follows the input type. Picking a file clears the loaded flag even when
        /// the same path is chosen.
        /// </summary>
        private void ChooseInputFile()
        {
            if (ExcelFilesChecked)
            {
                InputFilePath = _commonRepository.ChooseExcelFile("Excel Files|*.xls;*.xlsx");
            }
            else
            {
                InputFilePath = _commonRepository.ChooseExcelFile(".dat Files|*.dat");
            }
            _dataLoaded = false;
        }
        
        public void LoadData()
        {
            try
            {
                if (ExcelFilesChecked)
                {
                    // A read failure surfaces as an exception. The catch below turns it into a
                    // message and leaves the flag false.
                    PopulationGroups = _commonRepository.ReadDataFromExcel(InputFilePath,
                        Application.Current.Resources["InvalidInputFileError"] as string,
                        Application.Current.Resources["InvalidInputFileErrorHeader"] as string, true);
                }
                else
                {
                    PopulationGroups = _dataReadInputRepository.ReadDataFromDatFile(InputFilePath,
                        Application.Current.Resources["InvalidInputFileError"] as string,
                        Application.Current.Resources["InvalidInputFileErrorHeader"] as string);
                }
                MessageBox.Show("Data was loaded successfully", "Data");
                // Set only after the read has returned without throwing.
                _dataLoaded = true;
            }
            catch (Exception)
            {
                MessageBox.Show(
                    "Input file is invalid, please correct or chose another input file",
                    "Data");
                _dataLoaded = false;
            }
        }

        private void GenerateArpFile()
        {
            if (_dataLoaded)
            {
                // The output name is offered from the input file's name. A null result skips
                // generation entirely.
                var selectedPath = ExcelAccess.CommonMethods.ExcelResultMethods.SelectPath(Path.GetFileName(InputFilePath));
                if (selectedPath != null)
                {
                    if (ExcelFilesChecked)
                    {
                        GenerateArpFileFromExcel(selectedPath);
                    }
                    else
                    {
                        GenerateArpFileFromDat(selectedPath);
                    }
                }
            }
            else
            {
                MessageBox.Show("First you need to load data", "Data");
            }
        }
        
        /// <summary>
        /// Unlike GenerateArpFile, this always takes the .dat route whatever the input type, and
        /// shows no message when nothing is loaded.
        /// </summary>
        private void ConvertToArpFile()
        {
            if (_dataLoaded)
            {
                var selectedPath = ExcelAccess.CommonMethods.ExcelResultMethods.SelectPath(Path.GetFileName(InputFilePath));
                if (selectedPath != null)
                {
                    GenerateArpFileFromDat(selectedPath);
                }
            }
        }

        private void GenerateArpFileFromExcel(string selectedPath)
        {
            // The worker must be running before the thread starts, so that the progress increments
            // are polled and shown.
            Settings.StartBackgroundWorker();
            Thread thread = new Thread(ShowingFailure(() =>
            {
                var arpContent = _arpConversionLogic.GenerateToArpFile(PopulationGroups, Enum.ArpConversionType.FromExcel, "");
                // Five steps of 20 give 0→20→40→60→80→100. The file is written after 60, and the
                // final step to 100 ends the busy state in the main window.
                Settings.CurrentProgress += 20;
                Thread.Sleep(50);
                Settings.CurrentProgress += 20;
                Thread.Sleep(50);
                Settings.CurrentProgress += 20;
                Thread.Sleep(50);
                // ".arp" is appended to the chosen path, and an existing file with that name is
                // overwritten.
                File.WriteAllText(selectedPath + ".arp", arpContent);
                Settings.CurrentProgress += 20;
                Thread.Sleep(50);
                Settings.CurrentProgress += 20;
            }));
            thread.Start();
        }
        
        private void GenerateArpFileFromDat(string selectedPath)
        {
            Settings.StartBackgroundWorker();
            Thread thread = new Thread(ShowingFailure(() =>
            {
                // Thirty percent is shown before conversion starts, then 30+20+20 brings the total
                // to 100.
                Settings.CurrentProgress += 30;
                Thread.Sleep(50);
                // The .dat route passes the input file's name to the conversion, while the Excel
                // route passes an empty string.
                var arpContent = _arpConversionLogic.GenerateToArpFile(PopulationGroups, Enum.ArpConversionType.FromDat, Path.GetFileName(InputFilePath));
                Settings.CurrentProgress += 30;
                Thread.Sleep(50);
                File.WriteAllText(selectedPath + ".arp", arpContent);
                Settings.CurrentProgress += 20;
                Thread.Sleep(50);
                Settings.CurrentProgress += 20;
            }));
            thread.Start();
        }
    }
}
