/*
 * Builds the main window. After loading its XAML, it deletes leftover UploadChangedByService*.xml
 * files from a shared application-data folder. It then creates the view model, gives it a
 * reference back to this window and sets it as the data context. The cleanup and the view-model
 * setup sit in separate try blocks, so a cleanup failure never stops the view model from being
 * built.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using DataWizardNG.Presentation.WPF.ViewModels;

namespace DataWizardNG.Presentation.WPF
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private MainWindowViewModel mainWindowViewModel;

        public MainWindow()
        {
            InitializeComponent();

            // clean up orphan update files
            try
            {
                // The folder is created if absent so that GetFiles below has a directory to
                // search. Any error in this block is swallowed; if one delete throws, the files
                // after it in the loop are left in place.
                if (!Directory.Exists(System.IO.Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData), "Corvanta", "Connect", "Data Uploader")))
                {
                    Directory.CreateDirectory(System.IO.Path.Combine(Environment.GetFolderPath(
                        Environment.SpecialFolder.CommonApplicationData), "Corvanta", "Connect", "Data Uploader"));
                }

                // Only the top level of the folder is searched, so matching files in subfolders
                // are kept.
                string[] xmlFiles = Directory.GetFiles(System.IO.Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData), "Corvanta", "Connect", "Data Uploader"),
                    "UploadChangedByService*.xml", SearchOption.TopDirectoryOnly);

                if ((xmlFiles != null) && (xmlFiles.Length > 0))
                {
                    foreach (string xmlFile in xmlFiles)
                    {
                        File.Delete(xmlFile);
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                // A failure while building the view model is shown, and the window opens without a
                // data context.
                mainWindowViewModel = new MainWindowViewModel();

                // Gives the view model a back-reference to this window before it becomes the
                // binding source.
                mainWindowViewModel.MainWindow = this;

                this.DataContext = mainWindowViewModel;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Data Uploader", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
