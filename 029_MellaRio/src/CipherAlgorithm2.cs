/// <summary>
/// Values 0 to 2, plus ForceInt32 at int.MaxValue (2147483647), the largest int.
/// </summary>
internal enum CipherAlgorithm2
{
    Algorithm0 = 0,
    Algorithm1 = 1,
    Algorithm2 = 2,
    ForceInt32 = 2147483647,
    // Callers' names (Rc4Cipher.cs, PasswordCipher.cs, SheetCipher.cs; no value shown in the code): from 1000
    Rc4 = 1000,
    TripleDES = 1001,
}
