// Slice B: the two questions PdfSecurity (015) asks its encryptor before the permissions or the key size of a
// document change, under the names it calls them (no copy of the handler holds these names; the 024 copy of this
// class, BrilaLioEncryptor, answers them with AuthenticationChecked, set once the keys were read from a file's
// /Encrypt dictionary, and TryAuthenticateOwner = CheckOwnerPassword).
internal partial class EncryptionHandler
{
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
