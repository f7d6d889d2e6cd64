/// <summary>
/// Values 0 to 3, plus ForceInt32 at int.MaxValue (2147483647), the largest int.
/// </summary>
internal enum CipherAlgorithm
{
    Algorithm0 = 0,
    Algorithm1 = 1,
    Algorithm2 = 2,
    Algorithm3 = 3,
    ForceInt32 = 2147483647,
    // RC4 under its algorithm identifier ([MS-OFFCRYPTO] AlgID 0x00006801)
    Rc4 = 0x6801,
    // Rc4Cipher.cs: no direction given (no value shown in the code)
    None = 1000
}
