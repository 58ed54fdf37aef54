/*
 * Code-behind for the dialog that shows a target's results view; it loads the XAML layout.
 */
using System.Windows;

namespace DataWizardNG.Presentation.WPF
{
    /// <summary>
    /// Interaction logic for ImportResults.xaml
    /// </summary>
    public partial class ImportResults : Window
    {
        public ImportResults()
        {
            InitializeComponent();
        }
    }
}
