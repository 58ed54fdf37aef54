using System.Windows.Controls;

namespace DataWizardNG.Plugins.Source.SqlServer
{
    /// <summary>
    /// The connection string and query form of the SQL Server source.
    /// </summary>
    public partial class DataSourceView : UserControl
    {
        public DataSourceView()
        {
            InitializeComponent();
        }
    }
}
