/*
 * Code-behind for the wizard's schedule step; it loads the XAML layout.
 */
using System.Windows.Controls;

namespace DataWizardNG.Presentation.WPF.Views
{
    /// <summary>
    /// Interaction logic for ScheduleStepView.xaml
    /// </summary>
    public partial class ScheduleStepView : UserControl
    {
        public ScheduleStepView()
        {
            InitializeComponent();
        }
    }
}
