/*
 * Code-behind for the DSN, credentials and query form; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace DataWizardNG.Plugins.Source.Generic.Odbc
{
    /// <summary>
    /// Interaction logic for DataSourceView.xaml
    /// </summary>
    public partial class DataSourceView : UserControl
    {
        public DataSourceView()
        {
            InitializeComponent();
        }
    }
}
