/*
 * Code-behind for the wizard's BelveRel address book step; it loads the XAML layout.
 */
using System.Windows.Controls;

namespace DataWizardNG.Presentation.WPF.Views
{
    /// <summary>
    /// Interaction logic for AdvancedStepBelveRelView.xaml
    /// </summary>
    public partial class AdvancedStepBelveRelView : UserControl
    {
        public AdvancedStepBelveRelView()
        {
            InitializeComponent();
        }
    }
}
