// Stand-in for the maker's licence component (LicenseInfo); it always answers unlicensed:
// nothing outside this assembly can create one and the provider never hands one out.
namespace Spire.License
{
    public sealed class LicenseInfo : System.ComponentModel.License
    {
        private LicenseInfo()
        {
        }

        public LicenseType Type => LicenseType.None;

        public LicenseType LicenseType => LicenseType.None;

        public bool IsUpdateRightExpired => true;

        public override string LicenseKey => null;

        public override void Dispose()
        {
        }
    }
}
