/*
 * Code-behind for the DSN, credentials and query form; it loads the XAML layout and passes the
 * password on.
 */
using System.Windows.Controls;

namespace DataWizardNG.Plugins.Source.Generic.Odbc
{
    /// <summary>
    /// Interaction logic for DataSourceView.xaml
    /// </summary>
    public partial class DataSourceView : UserControl
    {
        public DataSourceView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A PasswordBox cannot be bound, so its text is handed to the view model here.
        /// </summary>
        private void OnPasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            ((DataSourceViewModel)DataContext).Password = Password.Password;
        }
    }
}
