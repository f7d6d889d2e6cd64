// Stand-in for the maker's licence component (LicenseList); it always answers unlicensed.
// The callers pass these to their hidden-string helpers; the hidden texts are not held here, so each is empty.
namespace Spire.License
{
    public static class LicenseList
    {
        public const string A116 = "";
        public const string B = "";
        public const string C = "";
        public const string E = "";
        public const string GA = "";
        public const string H = "";
        public const string I76 = "";
        public const string JK = "";
        public const string K = "";
        public const string LU = "";
        public const string LV = "";
        public const string ML = "";
        public const string N = "";
        public const string NP = "";
        public const string Ny = "";
        public const string Q = "";
        public const string S106 = "";
        public const string S108 = "";
        public const string S116 = "";
        public const string T = "";
        public const string T116 = "";
        public const string T192 = "";
        public const string T195 = "";
        public const string W = "";
        public const string Z = "";
        public const string bD = "";
        public const string bE = "";
        public const string gD = "";
        public const string hF = "";
        public const string hW = "";
        public const string hXV = "";
        public const string hd = "";
        public const string kA = "";
        public const string lE = "";
        public const string q102 = "";
        public const string tA = "";
        public const string tN = "";
    }
}
