// Stand-in for the maker's licence component (LicenseType); it always answers unlicensed:
// these are the licence kinds the callers name, one bit each; the stand-in grants none of them.
namespace Spire.License
{
    /// <summary>0 is no licence, 1 evaluation, 2 full, as the callers' own constants read them.</summary>
    public enum LicenseType : long
    {
        None = 0,
        Evaluation = 1L << 0,
        Full = 1L << 1,
        BeTa_Deadline = 1L << 2,
        Buy = 1L << 3,
        COM = 1L << 4,
        Commercial = 1L << 5,
        Demo = 1L << 6,
        Evalution = 1L << 7,
        Expirable = 1L << 8,
        Forever = 1L << 9,
        Free = 1L << 10,
        Invalid = 1L << 11,
        Java = 1L << 12,
        Licensed = 1L << 13,
        Normal = 1L << 14,
        OEM = 1L << 15,
        Param = 1L << 16,
        Permanent = 1L << 17,
        Platform = 1L << 18,
        Pro = 1L << 19,
        ProductUsingRight = 1L << 20,
        Royality = 1L << 21,
        Runtime = 1L << 22,
        Standard = 1L << 23,
        Temp = 1L << 24,
        Temporary = 1L << 25,
        Trail = 1L << 26,
        Trial = 1L << 27,
        TrialVersion = 1L << 28,
        Unknown = 1L << 29,
        Unlicensed = 1L << 30,
        Valid = 1L << 31,
        Version = 1L << 32,
        WPF = 1L << 33,
        正式 = 1L << 34,
        试用 = 1L << 35,
    }
}
