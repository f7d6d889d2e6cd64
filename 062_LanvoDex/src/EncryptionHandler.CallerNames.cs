// The standard security handler (062 copy) under the names of its 024 copy IPdfEncryptor, which the
// cross table, the xref reader and the 3D stream use: Clone3 = Clone6, RequiresEncryption = EncryptionEnabled
// (PdfDocumentWriter2.WriteObjectRecord tests the same), Encrypt = ComputeObjectKey.
internal partial class EncryptionHandler
{
    internal EncryptionHandler Clone3()
    {
        return Clone6();
    }

    internal bool RequiresEncryption
    {
        get { return EncryptionEnabled; }
    }

    internal byte[] Encrypt(long objectNumber, byte[] data, bool encrypt)
    {
        return ComputeObjectKey(objectNumber, data, encrypt);
    }

    // 015 Program.cs (a stream copy's save): amct() = EncryptionEnabled, amce = ComputeObjectKey
    internal bool amct()
    {
        return EncryptionEnabled;
    }

    internal byte[] amce(long objectNumber, byte[] data, bool encrypt)
    {
        return ComputeObjectKey(objectNumber, data, encrypt);
    }
}
