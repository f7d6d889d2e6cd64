// The licence size check, which no part holds, written from its callers (LicensePermissionVisibilityConverter
// and ScenarioViewModel's search check): the size (edition) of the signed-in user's licence, as
// the sign-in service reports it; none when nobody is signed in.
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Application.Licensing;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    static class LicensingHelpers
    {
        public static string GetLicenseSize(IConjointProject project)
        {
            return Licensing.IsUserSignedIn ? Licensing.LicenseSize : null;
        }
    }
}
