internal enum ErrorCode4 : int
{
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    /// <summary>
    /// Max sits at the top of the int range, so the underlying type cannot be narrowed below int.
    /// </summary>
    Max = int.MaxValue,
    // Callers' names (no value shown in the code): Rc4Cipher.CreateContext builds a context only for Rc4, and
    // PasswordCipher asks for it with Default, so Default is Rc4
    Rc4 = 1000,
    Default = Rc4,
    ECB = 1001
}
