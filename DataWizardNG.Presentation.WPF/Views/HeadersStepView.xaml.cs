/*
 * Code-behind for the wizard's header mapping step; it loads the XAML layout.
 */
using System.Windows.Controls;

namespace DataWizardNG.Presentation.WPF.Views
{
    /// <summary>
    /// Interaction logic for HeadersStepView.xaml
    /// </summary>
    public partial class HeadersStepView : UserControl
    {
        public HeadersStepView()
        {
            InitializeComponent();
        }
    }
}
