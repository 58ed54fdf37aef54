/*
 * Code-behind for the upload wizard window; it loads the XAML layout.
 */
using System.Windows;

namespace DataWizardNG.Presentation.WPF
{
    /// <summary>
    /// Interaction logic for UploadWizard.xaml
    /// </summary>
    public partial class UploadWizard : Window
    {
        public UploadWizard()
        {
            InitializeComponent();
        }
    }
}
