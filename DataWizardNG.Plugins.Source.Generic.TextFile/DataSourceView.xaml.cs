using System.Windows.Controls;

namespace DataWizardNG.Plugins.Source.Generic.TextFile
{
    /// <summary>
    /// The file, delimiter and backup form of the text file source.
    /// </summary>
    public partial class DataSourceView : UserControl
    {
        public DataSourceView()
        {
            InitializeComponent();
        }
    }
}
