/*
 * Code-behind for the About dialog; it loads the XAML layout, shows the program's version and
 * opens over the window that asked for it.
 */
using System.Reflection;
using System.Windows;

namespace DataWizardNG.Presentation.WPF
{
    /// <summary>
    /// Interaction logic for AboutBox.xaml
    /// </summary>
    public partial class AboutBox : Window
    {
        public AboutBox(Window owner)
        {
            InitializeComponent();
            Owner = owner;
            Version.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}
