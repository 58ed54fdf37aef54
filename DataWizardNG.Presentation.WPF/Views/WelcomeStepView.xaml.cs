/*
 * Code-behind for the wizard's welcome step; it loads the XAML layout.
 */
using System.Windows.Controls;

namespace DataWizardNG.Presentation.WPF.Views
{
    /// <summary>
    /// Interaction logic for WelcomeStepView.xaml
    /// </summary>
    public partial class WelcomeStepView : UserControl
    {
        public WelcomeStepView()
        {
            InitializeComponent();
        }
    }
}
