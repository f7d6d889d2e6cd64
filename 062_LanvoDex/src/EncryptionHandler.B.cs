// Slice B: the two questions PdfSecurity (015) asks its encryptor before the permissions or the key size of a
// document change, under the names it calls them (no copy of the handler holds these names; the 024 copy of this
// class, IPdfEncryptor, answers them with AuthenticationChecked, set once the keys were read from a file's
// /Encrypt dictionary, and TryAuthenticateOwner = CheckOwnerPassword).
internal partial class EncryptionHandler
{
    // The 32-byte pad of the standard security handler's password algorithm (PDF specification, 7.6.3.3, Algorithm 2 step a).
    private static readonly byte[] StandardPasswordPad = new byte[]
    {
        0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
        0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A
    };

    // Whether the keys in use were read from a file or computed and must be confirmed by the owner password.
    internal bool GetKeyRebuildPending()
    {
        return keysComputed;
    }

    internal bool TryOpenWithPassword(string password)
    {
        return CheckOwnerPassword(password);
    }
}
