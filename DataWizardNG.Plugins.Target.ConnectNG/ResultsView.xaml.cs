/*
 * Code-behind whose constructor loads the view's XAML; GetResultsView sets a ResultsViewModel as
 * its DataContext.
 */
namespace DataWizardNG.Plugins.Target.ConnectNG
{
    /// <summary>
    /// Interaction logic for ResultsView.xaml
    /// </summary>
    public partial class ResultsView
    {
        public ResultsView()
        {
            InitializeComponent();
        }
    }
}
