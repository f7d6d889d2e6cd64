/// <summary>
/// Values 0 to 7, plus ForceInt32 at int.MaxValue (2147483647), the largest int.
/// </summary>
internal enum CipherStatus
{
    Status0 = 0,
    Status1 = 1,
    Status2 = 2,
    Status3 = 3,
    Status4 = 4,
    Status5 = 5,
    Status6 = 6,
    Status7 = 7,
    ForceInt32 = 2147483647,
    // Callers' names (Rc4Cipher.cs; no value shown in the code, only returned and compared by name): from 1000
    Success = 1000,
    NullArgument = 1001,
    UnsupportedVersion = 1002,
    InvalidAlgorithm = 1003,
    InvalidLength = 1004,
}
