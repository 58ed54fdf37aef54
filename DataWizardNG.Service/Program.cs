using System.Threading;

namespace DataWizardNG.Service
{
    /// <summary>
    /// The background service: applies the window's change files and runs the due uploads, every
    /// few seconds until the process is stopped.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var service = new UploadService();
            while (true)
            {
                service.ApplyViewChanges();
                service.RunDueUploads();
                Thread.Sleep(5000);
            }
        }
    }
}
