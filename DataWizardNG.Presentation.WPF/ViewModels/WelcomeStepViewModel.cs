/*
 * First wizard step: it shows a fixed "Welcome" title and always passes validation, so moving on
 * from it is never blocked.
 */
using DataWizardNG.Plugin.Api.Interfaces;
using DataWizardNG.Data.Configuration;

namespace DataWizardNG.Presentation.WPF.ViewModels
{
    public class WelcomeStepViewModel : UploadWizardPageViewModelBase
    {
        public WelcomeStepViewModel(IUpload upload) : base(upload) { }

        public override string DisplayName
        {
            get { return "Welcome";  }
        }

        public override bool IsValid()
        {
            return true;
        }
    }
}
