/*
 * Code-behind for the wizard's basic step; it loads the XAML layout and passes the password on.
 */
using System.Windows.Controls;
using DataWizardNG.Presentation.WPF.ViewModels;

namespace DataWizardNG.Presentation.WPF.Views
{
    /// <summary>
    /// Interaction logic for BasicStepView.xaml
    /// </summary>
    public partial class BasicStepView : UserControl
    {
        public BasicStepView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A PasswordBox cannot be bound, so its text is handed to the view model here.
        /// </summary>
        private void OnPasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            ((BasicStepViewModel)DataContext).Password = Password.Password;
        }
    }
}
