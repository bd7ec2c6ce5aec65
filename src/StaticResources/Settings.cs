/*
 * Shared static state that ties background work to the main window. View models call
 * StartBackgroundWorker before starting a job; it zeroes CurrentProgress, has MainWindow build the
 * worker and clears the bar. ReportProgress and StopBackgroundWorker act on Worker, so Worker must
 * be set first.
 */
using System.ComponentModel;

namespace Genassemblage.StaticResources
{
    public static class Settings
    {
        public static MainWindow MainWindow { get; set; }
        public static BackgroundWorker Worker { get; set; }
        public static int CurrentProgress { get; set; }
        public static int LastProgress { get; set; }

        public static void StartBackgroundWorker()
        {
            CurrentProgress = 0;
            CreateBackgroundWorker();
            ClearProgressBar();
        }
        public static void StopBackgroundWorker()
        {
            CurrentProgress = 0;
            // CancelAsync only requests cancellation; the running work must check
            // CancellationPending to stop.
            Worker.CancelAsync();
        }

        public static void ClearProgressBar()
        {
            MainWindow.ClearProgressBar();
        }

        public static void CreateBackgroundWorker()
        {
            MainWindow.CreateBackgroundWorker();
        }

        public static void ReportProgress(int progress)
        {
            Worker.ReportProgress(progress);
        }
    }
}
