/*
 * Code-behind for the wizard's auto notification step; it loads the XAML layout.
 */
using System.Windows.Controls;

namespace DataWizardNG.Presentation.WPF.Views
{
    /// <summary>
    /// Interaction logic for AdvancedStepAutoNotificationView.xaml
    /// </summary>
    public partial class AdvancedStepAutoNotificationView : UserControl
    {
        public AdvancedStepAutoNotificationView()
        {
            InitializeComponent();
        }
    }
}
