// Stand-in for the maker's licence component (InternalLicense); it always answers unlicensed:
// it only carries what the products hand each other, and grants nothing itself.
namespace Spire.License
{
    public class InternalLicense
    {
        public LicenseInfo License { get; set; }

        public LicenseType LicenseType { get; set; }

        public string ProductName { get; set; }

        public string[] AssemblyList { get; set; }
    }
}
