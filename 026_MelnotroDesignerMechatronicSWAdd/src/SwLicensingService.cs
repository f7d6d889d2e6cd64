/*
 * Exports the Solidworks licensing service, whose methods do no licensing work. CheckLicense and
 * IsLicenseValid return true, IsNetworkLicense and CheckOut return false, the two string getters
 * return empty strings, and Initialize, Terminate and the wizard and info methods have empty
 * bodies.
 */
using System.ComponentModel.Composition;

using Melnotro.Designer.Mechatronic.Contracts;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    [Export(typeof(ILicensingService))]
    internal class SwLicensingService : ILicensingService, IApplicationSpecific
    {
        public void Initialize(int argProductId, int argItemId)
        { }

        public void Terminate()
        { }

        public bool CheckOut()
        {
            return false;
        }

        public string GetSWSecWrapFileName()
        {
            return "";
        }

        public string GetSerialNumber()
        {
            return "";
        }

        public void RunActivationWizard()
        { }

        public void RunDeactivationWizard()
        { }

        public void ShowLicenseInfo()
        { }


        public bool CheckLicense()
        {
            return true;
        }

        public bool IsLicenseValid()
        {
            return true;
        }

        public bool IsNetworkLicense()
        {
            return false;
        }

        public void RunSNLWizard()
        { }

        /// <summary>
        /// Matches only the Solidworks host type.
        /// </summary>
        public bool SupportsApplication(HostingApplicationType application)
        {
            return application == HostingApplicationType.Solidworks;
        }
    }
}
