/*
 * Drives the main window's progress bar from shared Settings state. CreateBackgroundWorker starts
 * a worker that reports every 50 ms until cancelled, and each report copies
 * Settings.CurrentProgress into the bar.
 */
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Genassemblage.StaticResources;
using Genassemblage.ViewModel;

namespace Genassemblage
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            var viewModel = new MainWindowViewModel();
            DataContext = viewModel;
            Settings.MainWindow = this;
        }

        public void ClearProgressBar()
        {
            ProgressBar.Value = 0;
        }

        /// <summary>
        /// MainGrid stays disabled until ProgressChanged sees progress of 99 or more, so work that
        /// never gets that far leaves the window locked.
        /// </summary>
        public void CreateBackgroundWorker()
        {
            Settings.Worker = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };
            Settings.Worker.DoWork += DoWork;
            Settings.Worker.ProgressChanged += ProgressChanged;
            Settings.Worker.RunWorkerAsync();
            MainGrid.IsEnabled = false;
        }
        
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            while (!Settings.Worker.CancellationPending)
            {
                Thread.Sleep(50);
                (sender as BackgroundWorker).ReportProgress(0);
            }
        }

        /// <summary>
        /// The reported percentage (always 0) is ignored; Settings.CurrentProgress is the real
        /// source.
        /// </summary>
        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (ProgressBar.Value == Settings.CurrentProgress)
                return;

            ProgressBar.Value = Settings.CurrentProgress;
            Settings.LastProgress = Settings.CurrentProgress;

            // For example, five steps of 20 reach 100, which resets the bar, re-enables the grid
            // and stops the worker.
            if (ProgressBar.Value < 99)
                return;

            ProgressBar.Value = 0;
            MainGrid.IsEnabled = true;
            Settings.StopBackgroundWorker();
        }
    }
}
