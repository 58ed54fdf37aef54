/*
 * Code-behind for the wizard's Connect 5 contacts step; it loads the XAML layout.
 */
using System.Windows.Controls;

namespace DataWizardNG.Presentation.WPF.Views
{
    /// <summary>
    /// Interaction logic for AdvancedStepContactsView.xaml
    /// </summary>
    public partial class AdvancedStepContactsView : UserControl
    {
        public AdvancedStepContactsView()
        {
            InitializeComponent();
        }
    }
}
