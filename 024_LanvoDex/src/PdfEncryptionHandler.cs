/*
 * Implements PDF standard-handler encryption using MD5 and a hand-written RC4.
 * InitializeEncryption must run first: it builds the permission integer, pads both passwords,
 * derives the owner key, then the document key and user key from the document's first ID. Emit
 * writes those values into a dictionary. Before any object's strings or streams are encrypted,
 * SetUpEncryptionKey must derive that object's key; each encrypt call then re-keys RC4 from it and
 * encrypts in place. All operations share one MD5 instance and one RC4 state array, so calls must
 * not interleave.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encryption using standard security handler.
/// </summary>
internal class PdfEncryptionHandler : ResourceObject
{
    /// <summary>
    /// Read and written through the password properties, so InitializeEncryption's defaults are
    /// stored back into these settings.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity.PdfSecurityOptions settings;   //encryption settings are specified here
    internal PdfDocumentWriter ownerDocument;
    internal static byte[] padding = new byte[]                 //standard padding according to PDF spec
                                        {
                                            0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75,
                                            0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56,
                                            0xFF, 0xFA, 0x01, 0x08, 0x2E, 0x2E,
                                            0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80,
                                            0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53,
                                            0x69, 0x7A
                                        };

    //encryption properties
    private byte[] encryptionKey;
    /// <summary>
    /// Per-object RC4 key. It is null until SetUpEncryptionKey runs, so the encrypt methods fail if
    /// called before it.
    /// </summary>
    private byte[] objectKey;
    /// <summary>
    /// Number of bytes of objectKey used as the RC4 key, capped at 16.
    /// </summary>
    private int objectKeyLength;
    /// <summary>
    /// Holds the flag bits from AccessPermissions until InitializeEncryption adds its fixed masks;
    /// the final value is hashed into the key and emitted.
    /// </summary>
    internal int permissions;
    /// <summary>
    /// Shared across every key computation; each method re-initializes it before or after use, and
    /// ComputeUserKey relies on ComputeEncryptionKey leaving it initialized.
    /// </summary>
    private System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();

    /// <summary>
    /// Single RC4 permutation reused by every cipher operation; each Rc4Initialize call fully
    /// resets it.
    /// </summary>
    private byte[] rc4State = new byte[256];
    /// <summary>
    /// Always 32 bytes once computed. ComputeEncryptionKey replaces the reference with whatever
    /// owner key it is given.
    /// </summary>
    private byte[] ownerKey = new byte[32];          //owner key
    /// <summary>
    /// ComputeUserKey overwrites this array in place rather than replacing it, which is why
    /// VerifyPassword clones it first.
    /// </summary>
    private byte[] userKey = new byte[32];           //user key

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfEncryptionHandler"/> class.
    /// </summary>
    /// <param name="document">The document.</param>
    /// <param name="settings">The settings.</param>
    internal PdfEncryptionHandler(PdfDocumentWriter document, LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity.PdfSecurityOptions settings) : base(document.GetWriterContext())
    {
        ownerDocument = document;
        // Registers this handler with the owning document through SetPageTreeRoot before the
        // settings are stored.
        document.SetPageTreeRoot(this);
        this.settings = settings;
    }

    /// <summary>
    /// Gets or sets the user password.
    /// </summary>
    internal string UserPassword
    {
        get { return this.settings.UserPassword; }
        set { this.settings.UserPassword = value; }
    }

    /// <summary>
    /// Gets or sets the owner password.
    /// </summary>
    internal string OwnerPassword
    {
        get { return this.settings.OwnerPassword; }
        set { this.settings.OwnerPassword = value; }
    }

    /// <summary>
    /// Gets PDF permissions
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity.PdfUserAccessPermission AccessPermissions
    {
        get
        {
            // Builds the flag set by OR-ing one bit per enabled setting. Both extract-content
            // settings map to the same PermitExtractContent bit, so either one enables it.
            PdfUserAccessPermission aa = PdfUserAccessPermission.None;
            if (this.settings.AnnotationsPermission)
                aa |= LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity.PdfUserAccessPermission.PermitAnnotations;
            if (this.settings.AssembleDocumentPermission)
                aa |= LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity.PdfUserAccessPermission.PermitAssembleDocument;
            if (this.settings.ModifyDocumentPermission)
                aa |= LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity.PdfUserAccessPermission.PermitModifyDocument;
            if (this.settings.FullQualityPrintPermission)
                aa |= LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity.PdfUserAccessPermission.PermitFullQualityPrint;
            if (this.settings.ExtractContentPermission)
                aa |= LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity.PdfUserAccessPermission.PermitExtractContent;
            if (this.settings.ExtractContentPermissionObsolete)
                aa |= LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity.PdfUserAccessPermission.PermitExtractContent;
            if (this.settings.FillFormsPermission)
                aa |= LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity.PdfUserAccessPermission.PermitFormsFill;
            if (this.settings.PrintPermission)
                aa |= LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity.PdfUserAccessPermission.PermitPrint;
            return aa;
        }
    }

    #region Dictionary encryption
    public override void Emit(ContentWriter writer)
    {
        // Encloses the dictionary between akty and aktz. The entries sit between adlq and adlo:
        // name pairs, the owner and user keys, and the permission integer. Call this only after
        // InitializeEncryption, or both keys are still zero-filled.
        writer.akty(this);

        writer.adlq();
        writer.adlp(LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6));
        writer.adlp(LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6));
        writer.adlk(LanvoDex.Actions.PdfNamedAction.b("", 6));
        writer.adlm(ownerKey);
        writer.adlk(LanvoDex.Actions.PdfNamedAction.b("", 6));
        writer.adlk(LanvoDex.Actions.PdfNamedAction.b("", 6));
        writer.adlm(userKey);
        writer.adlk(LanvoDex.Actions.PdfNamedAction.b("", 6));
        writer.adlm(LanvoDex.Actions.PdfNamedAction.b("", 6), permissions);
        writer.adlp(LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6));
        writer.adlp(LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6));
        writer.adlo();
        writer.aktz();
    }
    #endregion

    #region Stream encryption
    internal byte[] EncryptData(byte[] data)
    {
        // Null or empty input is returned untouched. Otherwise the array is encrypted in place and
        // the same reference is returned.
        if (data == null || data.Length == 0) return data;
        this.PrepareObjectKey();
        this.Rc4Crypt(data);
        return data;
    }

    internal byte[] EncryptData(byte[] data, int offset, int length)
    {
        // Only the range offset to offset+length is encrypted; bytes outside it stay as they are.
        if (data == null || data.Length == 0) return data;
        this.PrepareObjectKey();
        this.Rc4Crypt(data, offset, length);
        return data;
    }

    internal void EncryptStream(System.IO.MemoryStream stream)
    {
        if (stream == null || stream.Length == 0) return;
        this.PrepareObjectKey();
        // GetBuffer exposes the stream's backing array, which can be longer than the data. Only
        // the first Length bytes are encrypted, in place, so the stream itself carries the
        // ciphertext.
        byte[] flatStreamData = stream.GetBuffer();
        this.Rc4Crypt(flatStreamData, 0, (int)stream.Length);
    }
    #endregion

    //helper functions
    #region String encryption
    internal byte[] GetUnicodeStringBytes(string value)
    {
        // Output is the two bytes 0xFE 0xFF (the UTF-16 big-endian byte-order mark) followed by
        // the encoded text. The mark is encrypted along with the text.
        byte[] data = Encoding.BigEndianUnicode.GetBytes(value);
        byte[] bo = new byte[2 + data.Length];
        Array.Copy(data, 0, bo, 2, data.Length);

        bo[0] = 0xFE;

        bo[1] = 0xFF;

        // For an empty string the two-byte mark is returned unencrypted.
        if (data.Length == 0) return bo;
        this.PrepareObjectKey();
        this.Rc4Crypt(bo, 0, bo.Length);
        return bo;
    }

    internal byte[] GetUtf8StringBytes(string value)
    {
        // Uses the same 0xFE 0xFF prefix as GetUnicodeStringBytes, placed ahead of UTF-8 bytes,
        // and is likewise encrypted as a whole.
        byte[] data = Encoding.UTF8.GetBytes(value);
        byte[] bo = new byte[2 + data.Length];
        Array.Copy(data, 0, bo, 2, data.Length);

        bo[0] = 0xFE;

        bo[1] = 0xFF;

        if (data.Length == 0) return bo;
        this.PrepareObjectKey();
        this.Rc4Crypt(bo, 0, bo.Length);
        return bo;
    }

    internal byte[] GetAsciiBytes(string value)
    {
        byte[] data = Encoding.ASCII.GetBytes(value);
        // Empty text yields an empty array, which is returned without touching the RC4 state.
        if (data == null || data.Length == 0) return data;
        this.PrepareObjectKey();
        this.Rc4Crypt(data, 0, data.Length);
        return data;
    }
    #endregion

    public void InitializeEncryption()
    {
        // The flags are read before the passwords are defaulted; the masks below then add to them.
        permissions = (int)this.AccessPermissions;
        bool perm = true;

        // An empty or null user password is normalized to the empty string, which PadPassword
        // turns into the full 32-byte padding.
        if (this.UserPassword == null || this.UserPassword.Length == 0)
            this.UserPassword = "";

        // With no owner password, the owner password falls back to the user password, so both pad
        // to the same bytes.
        if (this.OwnerPassword == null || this.OwnerPassword.Length == 0)
            this.OwnerPassword = this.UserPassword;

        // perm is set to true above, so the -3904 mask is OR-ed in here.
        if (perm)
            this.permissions |= -3904;
        else
            this.permissions |= -64;
        // Clears the two lowest bits whatever the settings or masks set.
        this.permissions &= ~3;

        byte[] upass = PadPassword(this.UserPassword);
        byte[] opass = PadPassword(this.OwnerPassword);
        md5.Initialize();
        // Here data is the padded user password and the key comes from the padded owner password.
        // The owner key is therefore the user pad encrypted under an owner-password-derived key.
        this.ownerKey = this.ComputeOwnerKey(upass, opass, perm);
        byte[] mainPdfKey = ownerDocument.GetFirstId();
        // Sets encryptionKey and userKey from the first document ID; SetUpEncryptionKey depends on
        // the key this leaves behind.
        this.ComputeKeys(mainPdfKey, this.UserPassword, this.ownerKey, this.permissions, perm);
    }

    /// <summary>
    /// Returns 1 if the password reproduces the stored user key, 2 if it succeeds through the
    /// owner-key path, 0 otherwise. The key fields keep whatever the last attempt computed.
    /// </summary>
    public int VerifyPassword(string password, byte[] documentId)
    {
        // Copies are taken because the Compute methods overwrite ownerKey and userKey during each
        // attempt.
        byte[] storedOwnerKey = (byte[])ownerKey.Clone();
        byte[] storedUserKey = (byte[])userKey.Clone();
        int p = permissions;
        int curRev = 3;

        if (password == null)
            password = "";

        bool perm = curRev == 3;
        int maxLen;

        // With curRev fixed at 3, perm is true and only the first 16 user-key bytes are compared;
        // the remaining 16 are zero padding.
        if (perm)
            maxLen = 16;
        else
            maxLen = 32;

        this.ComputeKeys(documentId, password, storedOwnerKey, p, perm);
        if (this.UserKeyEquals(storedUserKey, maxLen))
            return 1;

        this.ComputeKeysFromOwnerPassword(documentId, password, storedOwnerKey, p, perm);
        if (this.UserKeyEquals(storedUserKey, maxLen))
            return 2;

        this.ComputeKeys(documentId, password, storedOwnerKey, p, perm);
        if (this.UserKeyEquals(storedUserKey, maxLen))
            return 1;

        return 0;
    }

    private void ComputeKeysFromOwnerPassword(byte[] documentId, string password, byte[] ownerKeyData, int permissionFlags, bool revision3)
    {
        // The stored owner key is transformed with a key derived from the candidate password. The
        // result stands in for the padded user password when the document key is rebuilt.
        byte[] userPad = this.ComputeOwnerKey(ownerKeyData, this.PadPassword(password), revision3);
        this.ComputeEncryptionKey(documentId, userPad, ownerKeyData, permissionFlags, revision3);
        this.ComputeUserKey(documentId);
    }

    private byte[] ComputeOwnerKey(byte[] data, byte[] paddedPassword, bool revision3)
    {
        // Precondition: data must hold at least 32 bytes in the revision-3 branch and at most 32
        // in the other, because retVal is fixed at 32.
        byte[] retVal = new byte[32];

        byte[] input = md5.ComputeHash(paddedPassword);
        if (revision3)
        {
            byte[] roundKey = new byte[16];
            // The digest of the padded password is re-hashed 50 more times. Its 16 bytes then seed
            // 20 RC4 passes, each with the key XOR-ed by the round number 0 to 19.
            for (int i = 0; i < 50; i++)
                input = md5.ComputeHash(input);

            Array.Copy(data, 0, retVal, 0, 32);
            for (int round = 0; round < 20; round++)
            {
                for (int k = 0; k < roundKey.Length; k++)
                    roundKey[k] = (byte)(input[k] ^ round);
                this.Rc4Initialize(roundKey);
                this.Rc4Crypt(retVal);
            }
        }
        else
        {
            // Without revision 3, only the first 5 digest bytes key a single RC4 pass.
            this.Rc4Initialize(input, 0, 5);
            this.Rc4Crypt(data, retVal);
        }

        return retVal;
    }

    internal void SetUpEncryptionKey(ResourceObject obj)
    {
        byte[] cloned = new byte[5];

        md5.Initialize();
        // The object key input is the low three bytes of the index in little-endian order plus two
        // zero bytes. For example, index 0x012345 gives 45 23 01 00 00.
        cloned[0] = (byte)(obj.Index);
        cloned[1] = (byte)(obj.Index >> 8);
        cloned[2] = (byte)(obj.Index >> 16);
        cloned[3] = 0;
        cloned[4] = 0;

        md5.TransformBlock(this.encryptionKey, 0, this.encryptionKey.Length, this.encryptionKey, 0);
        md5.TransformFinalBlock(cloned, 0, cloned.Length);

        this.objectKey = md5.Hash;
        md5.Initialize();
        // The usable key length is the document key length plus 5, capped at 16. A 5-byte key
        // gives 10; a 16-byte key gives 21, which is capped to 16.
        this.objectKeyLength = encryptionKey.Length + 5;
        if (this.objectKeyLength > 16)
            this.objectKeyLength = 16;
    }

    private void ComputeKeys(byte[] documentId, string password, byte[] ownerKeyData, int permissionFlags, bool revision3)
    {
        this.ComputeEncryptionKey(documentId, PadPassword(password), ownerKeyData, permissionFlags, revision3);
        this.ComputeUserKey(documentId);
    }

    private void ComputeEncryptionKey(byte[] documentId, byte[] paddedPassword, byte[] ownerKeyData, int permissionFlags, bool revision3)
    {
        // Side effect: ownerKey now refers to the supplied array, so later emission uses it.
        this.ownerKey = ownerKeyData;
        // Key length is 16 bytes for revision 3 and 5 bytes otherwise.
        this.encryptionKey = new byte[revision3 ? 16 : 5];
        md5.Initialize();
        // The hash covers the padded password, the owner key, the permissions as four
        // little-endian bytes, and the document ID. The empty final block only closes the hash.
        md5.TransformBlock(paddedPassword, 0, paddedPassword.Length, paddedPassword, 0);
        md5.TransformBlock(ownerKeyData, 0, ownerKeyData.Length, ownerKeyData, 0);
        byte[] perm = new byte[4];
        perm[0] = (byte)permissionFlags;
        perm[1] = (byte)(permissionFlags >> 8);
        perm[2] = (byte)(permissionFlags >> 16);
        perm[3] = (byte)(permissionFlags >> 24);
        md5.TransformBlock(perm, 0, 4, perm, 0);
        md5.TransformBlock(documentId, 0, documentId.Length, documentId, 0);
        md5.TransformFinalBlock(perm, 0, 0);
        byte[] finished = md5.Hash;
        md5.Initialize();

        if (this.encryptionKey.Length == 16)
        {
            // Only the 16-byte key is re-hashed 50 more times before being truncated into
            // encryptionKey.
            for (int i = 0; i < 50; i++)
            {
                finished = md5.ComputeHash(finished);
                md5.Initialize();
            }
        }

        Array.Copy(finished, 0, this.encryptionKey, 0, this.encryptionKey.Length);
    }

    private void ComputeUserKey(byte[] documentId)
    {
        if (this.encryptionKey.Length == 16)
        {
            // md5 is expected to be freshly initialized here, which ComputeEncryptionKey ensures
            // by calling Initialize last.
            md5.TransformBlock(padding, 0, padding.Length, padding, 0);
            md5.TransformFinalBlock(documentId, 0, documentId.Length);
            byte[] tempKey = md5.Hash;
            md5.Initialize();
            // The first 16 bytes hold the MD5 of the padding plus the document ID, and the last 16
            // are zeroed. RC4 then runs 20 passes over the first half, keyed by encryptionKey
            // XOR-ed with the pass number.
            Array.Copy(tempKey, 0, this.userKey, 0, 16);
            for (int x = 16; x < 32; x++) this.userKey[x] = 0;

            for (int x = 0; x < 20; x++)
            {
                // tempKey is reused as the per-pass key buffer, since the 16-byte digest has
                // already been copied out.
                for (int y = 0; y < this.encryptionKey.Length; y++) tempKey[y] = (byte)(this.encryptionKey[y] ^ x);
                this.Rc4Initialize(tempKey, 0, this.encryptionKey.Length);
                this.Rc4Crypt(this.userKey, 0, 16);
            }
        }
        else
        {
            this.Rc4Initialize(this.encryptionKey);
            // The 5-byte key encrypts the full 32-byte padding directly into userKey.
            this.Rc4Crypt(padding, this.userKey);
        }
    }

    private byte[] PadPassword(string password)
    {
        byte[] output = new byte[32];
        if (password != null)
        {
            int length = password.Length;
            // Copies up to 32 ASCII bytes, then fills the rest from the start of padding. For
            // "abc", bytes 0 to 2 are the text and bytes 3 to 31 are the first 29 padding bytes.
            // Non-ASCII characters become '?' under ASCII encoding.
            Array.Copy(Encoding.ASCII.GetBytes(password), 0, output, 0, Math.Min(length, 32));
            if (length < 32)
                Array.Copy(padding, 0, output, length, 32 - length);
        }
        else
            Array.Copy(padding, 0, output, 0, 32);
        return output;
    }

    private void PrepareObjectKey()
    {
        // Re-keys RC4 from the current object key, so each encrypt call restarts the keystream and
        // the same object always gets the same stream.
        this.Rc4Initialize(this.objectKey, 0, this.objectKeyLength);
    }

    private void Rc4Initialize(byte[] key)
    {
        this.Rc4Initialize(key, 0, key.Length);
    }

    private void Rc4Initialize(byte[] key, int offset, int length)
    {
        // Key-scheduling algorithm
        // Initialization
        for (int x = 0; x < 256; x++)
            this.rc4State[x] = (byte)x;
        // a cycles through the key bytes, wrapping at length, so length must be positive. b is the
        // running swap index and c walks every state position once.
        int a = 0;
        int b = 0;
        int c = 0;

        // Scrambling
        do
        {
            b = (key[a + offset] + rc4State[c] + b) & 255;
            byte packet = this.rc4State[c];
            this.rc4State[c] = this.rc4State[b];
            this.rc4State[b] = packet;
            a = (a + 1) % length;
            c++;
        } while (c < 256);
    }

    private void Rc4Crypt(byte[] data)
    {
        this.Rc4Crypt(data, 0, data.Length, data);
    }

    private void Rc4Crypt(byte[] data, int offset, int length)
    {
        this.Rc4Crypt(data, offset, length, data);
    }

    private void Rc4Crypt(byte[] data, byte[] output)
    {
        this.Rc4Crypt(data, 0, data.Length, output);
    }

    /// <summary>
    /// Encrypts a range of bytes with the current RC4 state.
    /// </summary>
    /// <param name="data">bytes that are to be encrypted</param>
    /// <param name="offset">index of the first byte</param>
    /// <param name="length">number of bytes</param>
    /// <param name="output">array that receives the result</param>
    private void Rc4Crypt(byte[] data, int offset, int length, byte[] output)
    {
        // The i and j counters restart at zero on every call, so each call continues from the
        // permutation's current state rather than its previous position.
        int x = 0;
        int y = 0;
        // length becomes the exclusive end index, so output must hold at least offset+length
        // bytes.
        length += offset;

        // For each byte of data, scramble.
        for (int z = offset; z < length; z++)
        {
            x = (x + 1) & 255;
            y = (rc4State[x] + y) & 255;
            byte packet = rc4State[x];
            rc4State[x] = rc4State[y];
            rc4State[y] = packet;
            // Each output byte is the input XOR-ed with the keystream byte. When output is data,
            // this encrypts in place, and applying it again with the same key decrypts.
            output[z] = (byte)(data[z] ^ rc4State[(rc4State[x] + rc4State[y]) & 255]);
        }
    }

    private bool UserKeyEquals(byte[] expected, int length)
    {
        // Compares only the first length bytes; both arrays must hold at least that many.
        for (int x = 0; x < length; x++)
        {
            if (this.userKey[x] != expected[x])
                return false;
        }
        return true;
    }
}
