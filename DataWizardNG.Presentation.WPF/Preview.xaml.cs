/*
 * Code-behind for the preview of an upload's processed rows; it loads the XAML layout.
 */
using System.Windows;

namespace DataWizardNG.Presentation.WPF
{
    /// <summary>
    /// Interaction logic for Preview.xaml
    /// </summary>
    public partial class Preview : Window
    {
        public Preview()
        {
            InitializeComponent();
        }
    }
}
