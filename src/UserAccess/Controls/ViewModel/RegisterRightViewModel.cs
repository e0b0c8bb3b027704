using System.Windows.Input;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Security.Domains;
using Microsoft.Practices.Prism.Commands;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    /// <summary>
    /// View model for register rights.
    /// </summary>
    public class RegisterRightViewModel : BasePropertyChanged
    {
        #region Properties

        private DelegateCommand registerRight;
        /// <summary>
        /// Gets the register right.
        /// </summary>
        public ICommand RegisterRight
        {
            get
            {
                // The command is created lazily and then reused.
                if (registerRight == null)
                {
                    // There is no canExecute delegate, so the command is always enabled and only
                    // calls the domain registration.
                    registerRight = new DelegateCommand(DoRegisterRight);
                }

                return registerRight;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Does the register right.
        /// </summary>
        private void DoRegisterRight()
        {
            // Registers the domains in the service
            DomainHelper.RegisterDomainsInService(GuiAuthenticationConnector.Instance.GetConnector());
        }

        #endregion Methods
    }
}
