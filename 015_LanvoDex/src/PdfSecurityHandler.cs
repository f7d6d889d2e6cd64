/*
 * Implements the PDF Standard security handler with RC4 and MD5: it derives the owner (O) and user
 * (U) validation strings and the file key from the passwords, permissions and first document ID,
 * encrypts strings and streams, and writes the /Encrypt dictionary. ComputeEncryptionKeys must run
 * first, because it fills the key, O, U and emPer fields that WriteTo, InitializeObjectKey and
 * AuthenticatePassword read. Before encrypting each object, InitializeObjectKey derives that
 * object's key into m_hash, and each Encrypt or Encode method then re-seeds the shared RC4 state
 * from it. The MD5 instance, RC4 state and key buffers are shared fields, so calls must not
 * interleave.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity;

#region PdfSecurityHandler
internal class PdfSecurityHandler : NamedResource
{
    readonly PdfSecurityOptions m_securityOptions;
    internal PdfDocumentWriter m_document;
    static byte[] s_pad = {};
    /// <summary>
    /// File key derived from the padded user password, O value, permissions and document ID; 16
    /// bytes in 128-bit mode, otherwise 5.
    /// </summary>
    byte[] m_encryptionKey;
    /// <summary>
    /// Per-object key from InitializeObjectKey; only its first m_hashLength bytes seed RC4.
    /// </summary>
    byte[] m_hash;
    int m_hashLength = 0;
    /// <summary>
    /// Signed permission word written as /P and mixed into the key hash; set by
    /// ComputeEncryptionKeys.
    /// </summary>
    internal int emPer;
    MD5 m_md5 = new MD5CryptoServiceProvider();
    /// <summary>
    /// Array to encrypt strings and streams.
    /// </summary>
    byte[] m_state = new byte[256];
    /// <summary>
    /// The owner password validation string.
    /// </summary>
    byte[] m_ownerPasswordValidation = new byte[32];
    /// <summary>
    /// The user password validation string.
    /// </summary>
    byte[] m_userPasswordvalidation = new byte[32];

    /// <summary>
    /// Registers itself as the document's security handler, so the writer can route objects through
    /// it.
    /// </summary>
    internal PdfSecurityHandler(PdfDocumentWriter document, PdfSecurityOptions securityOptions)
        : base(document.Context)
    {
        m_document = document;
        document.SecurityHandler = this;
        m_securityOptions = securityOptions;
    }

    #region Properties
    internal string GetUserPassword()
    {
        return m_securityOptions.UserPassword;
    }

    internal void SetUserPassword(string value)
    {
        m_securityOptions.UserPassword = value;
    }

    internal string GetOwnerPassword()
    {
        return m_securityOptions.OwnerPassword;
    }

    internal void SetOwnerPassword(string value)
    {
        m_securityOptions.OwnerPassword = value;
    }

    /// <summary>
    /// Builds the permission flags by OR-ing one flag per enabled option; the obsolete extract
    /// option maps to the same flag as ExtractContentPermission, so either one grants it.
    /// </summary>
    PdfUserAccessPermission Permissions
    {
        get
        {
            PdfUserAccessPermission permission = PdfUserAccessPermission.None;
            if (m_securityOptions.AnnotationsPermission)
                permission |= PdfUserAccessPermission.PermitAnnotations;
            if (m_securityOptions.AssembleDocumentPermission)
                permission |= PdfUserAccessPermission.PermitAssembleDocument;
            if (m_securityOptions.ExtractContentPermission)
                permission |= PdfUserAccessPermission.PermitExtractContent;
            if (m_securityOptions.FillFormsPermission)
                permission |= PdfUserAccessPermission.PermitFormsFill;
            if (m_securityOptions.FullQualityPrintPermission)
                permission |= PdfUserAccessPermission.PermitFullQualityPrint;
            if (m_securityOptions.ModifyDocumentPermission)
                permission |= PdfUserAccessPermission.PermitModifyDocument;
            if (m_securityOptions.PrintPermission)
                permission |= PdfUserAccessPermission.PermitPrint;
            if (m_securityOptions.ExtractContentPermissionObsolete)
                permission |= PdfUserAccessPermission.PermitExtractContent;

            return permission;
        }
    }
    #endregion

    #region Overrides
    /// <summary>
    /// Emits the encryption dictionary; it reads O, U and emPer as they stand, so
    /// ComputeEncryptionKeys must already have run.
    /// </summary>
    public override void WriteTo(XrefWriter writer)
    {
        writer.RecordObject(this);
        writer.WriteStartObject();
        writer.WriteNamedValue("/Filter", "/Standard");
        writer.WriteNamedValue("/Length", "128");
        writer.WriteRaw("/V 2 /R 3 /O");
        writer.WriteHex(m_ownerPasswordValidation);
        writer.WriteRaw(" ");
        writer.WriteRaw("/U");
        writer.WriteHex(m_userPasswordvalidation);
        writer.WriteRaw(" ");
        writer.WriteNamedInt("/P", emPer);
        writer.WriteNamedValue("/CFM", "/V2");
        writer.WriteNamedValue("/Type", "/Encrypt");
        writer.WriteEndObject();
        writer.WriteEnd();
    }

    /// <summary>
    /// Encrypts the whole array in place and returns the same instance; null or empty input is
    /// returned untouched. The object key must already be set by InitializeObjectKey.
    /// </summary>
    internal byte[] EncryptBytes(byte[] pbString)
    {
        if (pbString == null || pbString.Length == 0) return pbString;
        StartEncrypt();
        RC4(pbString);
        return pbString;
    }

    internal byte[] EncryptRange(byte[] pbString, int _offset, int _length)
    {
        if (pbString == null || pbString.Length == 0) return pbString;
        StartEncrypt();
        RC4(pbString, _offset, _length);
        return pbString;
    }

    /// <summary>
    /// GetBuffer exposes the stream's backing array, which can be longer than the data, so only the
    /// first Length bytes are encrypted in place.
    /// </summary>
    internal void EncryptStream(MemoryStream pbString)
    {
        if (pbString == null || pbString.Length == 0) return;
        StartEncrypt();
        byte[] bytes = pbString.GetBuffer();
        RC4(bytes, 0, (int)(pbString.Length));
    }
    #endregion

    /// <summary>
    /// Prefixes the FE FF byte order mark and then encrypts the marker and text together. An empty
    /// string returns the two marker bytes without encryption.
    /// </summary>
    internal byte[] EncodeUnicodeString(string s)
    {
        byte[] encoded = Encoding.BigEndianUnicode.GetBytes(s);
        byte[] result = new byte[2 + encoded.Length];
        Array.Copy(encoded, 0, result, 2, encoded.Length);
        result[0] = 0xfe;
        result[1] = 0xff;
        if (encoded == null || encoded.Length == 0) return result;
        StartEncrypt();
        RC4(result, 0, result.Length);
        return result;
    }

    internal byte[] EncodeUtf8String(String s)
    {
        byte[] encoded = Encoding.UTF8.GetBytes(s);
        byte[] result = new byte[2 + encoded.Length];
        Array.Copy(encoded, 0, result, 2, encoded.Length);
        result[0] = 0xfe;
        result[1] = 0xff;
        if (encoded == null || encoded.Length == 0) return result;
        StartEncrypt();
        RC4(result, 0, result.Length);
        return result;
    }

    /// <summary>
    /// An empty string yields an empty array, which is returned without seeding RC4.
    /// </summary>
    internal byte[] EncodeAsciiString(string s)
    {
        byte[] result = Encoding.ASCII.GetBytes(s);
        if (result == null || result.Length == 0) return result;
        StartEncrypt();
        RC4(result, 0, result.Length);
        return result;
    }

    /// <summary>
    /// An empty owner password falls back to the user password. The O value is computed before the
    /// key because the key hash includes O.
    /// </summary>
    public void ComputeEncryptionKeys()
    {
        if (GetUserPassword() == null || GetUserPassword().Length == 0)
            SetUserPassword("");
        if (GetOwnerPassword() == null || GetOwnerPassword().Length == 0)
            SetOwnerPassword(GetUserPassword());
        emPer = (int)Permissions;
        bool bIsEncrypted128 = true;
#pragma warning disable
        emPer |= bIsEncrypted128 ? -3904 : -64;
#pragma warning restore
        // Clears the two lowest bits of the permission word after the fixed high bits are OR-ed
        // in.
        emPer &= ~3;
        // Pad the user and owner passwords.
        byte[] userPadBytes = PadPassword(GetUserPassword());
        byte[] ownerPadBytes = PadPassword(GetOwnerPassword());
        // Resets the shared MD5 instance so no leftover partial hash feeds into the O computation.
        m_md5.Initialize();
        m_ownerPasswordValidation = ComputeOwnerKey(userPadBytes, ownerPadBytes, bIsEncrypted128);
        byte[] FPbytes = m_document.DocumentIdFirst;
        ComputeKeys(FPbytes, GetUserPassword(), m_ownerPasswordValidation, emPer, bIsEncrypted128);
    }

    /// <summary>
    /// Checks the password: 1 for the user password, 2 for the owner password, 0 otherwise.
    /// </summary>
    public int AuthenticatePassword(string password, byte[] documentId)
    {
        // Clones the stored O and U first, because ComputeKeys overwrites both fields and the file
        // key on each attempt. Whatever the result, the handler keeps the keys from the last
        // attempt.
        byte[] ownerKey = (byte[])m_ownerPasswordValidation.Clone();
        byte[] userKey = (byte[])m_userPasswordvalidation.Clone();
        int permission = emPer;
        int revision = 3;
        if (password == null)
            password = "";
        bool isEncrypted128 = revision == 3;
        // In 128-bit mode only the first 16 bytes of U are compared, since ComputeUserKey encrypts
        // just those and zeroes the rest.
        int compareLength = isEncrypted128 ? 16 : 32;

        ComputeKeys(documentId, password, ownerKey, permission, isEncrypted128);
        if (CompareUserKey(userKey, compareLength))
            return 1;

        ComputeKeysFromOwnerPassword(documentId, password, ownerKey, permission, isEncrypted128);
        if (CompareUserKey(userKey, compareLength))
            return 2;

        ComputeKeys(documentId, password, ownerKey, permission, isEncrypted128);
        if (CompareUserKey(userKey, compareLength))
            return 1;

        return 0;
    }

    /// <summary>
    /// Runs the stored O value through ComputeOwnerKey keyed by the given password and uses the
    /// output as the padded user password when deriving the key and U.
    /// </summary>
    private void ComputeKeysFromOwnerPassword(byte[] documentId, string password, byte[] ownerKey, int permission,
        bool isEncrypted128)
    {
        byte[] userPad = ComputeOwnerKey(ownerKey, PadPassword(password), isEncrypted128);
        ComputeEncryptionKey(documentId, userPad, ownerKey, permission, isEncrypted128);
        ComputeUserKey(documentId);
    }

    /// <summary>
    /// With 128-bit mode, the owner pad is hashed once and then 50 more times. The first 16 bytes,
    /// XOR-ed with the pass number 0 to 19, key 20 RC4 passes over a copy of userPad. Otherwise the
    /// first 5 hash bytes key a single pass. userPad must hold at least 32 bytes.
    /// </summary>
    byte[] ComputeOwnerKey(byte[] userPad, byte[] ownerPad, bool isEncrypted128)
    {
        byte[] result = new byte[32];
        byte[] hash = m_md5.ComputeHash(ownerPad);
        if (isEncrypted128)
        {
            byte[] key = new byte[16];
            const int Num50 = 50;
            for (int i = 0; i < Num50; ++i)
            {
                hash = m_md5.ComputeHash(hash);
            }

            Array.Copy(userPad, 0, result, 0, 32);
            for (int i = 0; i < 20; ++i)
            {
                for (int j = 0; j < key.Length; ++j)
                {
                    key[j] = (byte)(hash[j] ^ i);
                }

                InitializeState(key);
                RC4(result);
            }
        }
        else
        {
            InitializeState(hash, 0, 5);
            RC4(userPad, result);
        }

        return result;
    }

    /// <summary>
    /// Derives the per-object key from the file key plus the low three bytes of the object index
    /// and two zero generation bytes. The length is the file key length plus 5, capped at 16: a
    /// 16-byte key gives 16, a 5-byte key gives 10.
    /// </summary>
    internal void InitializeObjectKey(NamedResource resource)
    {
        byte[] generation = new byte[5];
        m_md5.Initialize();
        generation[0] = (byte)resource.Index;
        generation[1] = (byte)(resource.Index >> 8);
        generation[2] = (byte)(resource.Index >> 16);
        generation[3] = 0;
        generation[4] = 0;
        m_md5.TransformBlock(m_encryptionKey, 0, m_encryptionKey.Length, m_encryptionKey, 0);
        m_md5.TransformFinalBlock(generation, 0, generation.Length);
        m_hash = m_md5.Hash;
        m_md5.Initialize();
        m_hashLength = m_encryptionKey.Length + 5;
        if (m_hashLength > 16)
            m_hashLength = 16;
    }

    /// <summary>
    /// Computes the encryption key and the user key.
    /// </summary>
    private void ComputeKeys(byte[] documentId, string password, byte[] ownerKey, int permission,
        bool isEncrypted128)
    {
        ComputeEncryptionKey(documentId, PadPassword(password), ownerKey, permission, isEncrypted128);
        ComputeUserKey(documentId);
    }

    /// <summary>
    /// Hashes userPad, ownerKey, the permission word in little-endian order and the document ID;
    /// for example, a permission of -4 contributes FC FF FF FF. In 128-bit mode the digest is
    /// rehashed 50 times before truncating to the key length. It also stores ownerKey as the
    /// current O.
    /// </summary>
    private void ComputeEncryptionKey(byte[] documentId, byte[] userPad, byte[] ownerKey, int permission,
        bool isEncrypted128)
    {
        m_ownerPasswordValidation = ownerKey;
        m_encryptionKey = new byte[isEncrypted128 ? 16 : 5];
        m_md5.Initialize();
        m_md5.TransformBlock(userPad, 0, userPad.Length, userPad, 0);
        m_md5.TransformBlock(ownerKey, 0, ownerKey.Length, ownerKey, 0);
        byte[] permissionBytes = new byte[4];
        permissionBytes[0] = (byte)permission;
        permissionBytes[1] = (byte)(permission >> 8);
        permissionBytes[2] = (byte)(permission >> 16);
        permissionBytes[3] = (byte)(permission >> 24);
        m_md5.TransformBlock(permissionBytes, 0, 4, permissionBytes, 0);
        m_md5.TransformBlock(documentId, 0, documentId.Length, documentId, 0);
        m_md5.TransformFinalBlock(permissionBytes, 0, 0);
        byte[] hash = m_md5.Hash;
        m_md5.Initialize();
        if (m_encryptionKey.Length == 16)
        {
            for (int i = 0; i < 50; i++)
            {
                hash = m_md5.ComputeHash(hash);
                m_md5.Initialize();
            }
        }

        Array.Copy(hash, 0, m_encryptionKey, 0, m_encryptionKey.Length);
    }

    /// <summary>
    /// Depends on ComputeEncryptionKey having just run, because it uses that key and the MD5 reset
    /// left by it. In 128-bit mode U is MD5 of s_pad and the document ID, encrypted over 20 passes
    /// with the key XOR-ed by the pass number. The hash buffer is reused as the pass key, and bytes
    /// 16 to 31 are zeroed.
    /// </summary>
    private void ComputeUserKey(byte[] documentId)
    {
        if (m_encryptionKey.Length == 16)
        {
            m_md5.TransformBlock(s_pad, 0, s_pad.Length, s_pad, 0);
            m_md5.TransformFinalBlock(documentId, 0, documentId.Length);
            byte[] key = m_md5.Hash;
            m_md5.Initialize();
            Array.Copy(key, 0, m_userPasswordvalidation, 0, 16);
            for (int i = 16; i < 32; i++)
            {
                m_userPasswordvalidation[i] = 0;
            }

            for (int i = 0; i < 20; i++)
            {
                for (int j = 0; j < m_encryptionKey.Length; j++)
                {
                    key[j] = (byte)(m_encryptionKey[j] ^ i);
                }

                InitializeState(key, 0, m_encryptionKey.Length);
                RC4(m_userPasswordvalidation, 0, 16);
            }
        }
        else
        {
            InitializeState(m_encryptionKey);
            RC4(s_pad, m_userPasswordvalidation);
        }
    }

    /// <summary>
    /// Pads the password to 32 bytes.
    /// </summary>
    byte[] PadPassword(string password)
    {
        byte[] hashPassword = new byte[32];
        if (password != null)
        {
            int totalLength = password.Length;
            Array.Copy
                (Encoding.ASCII.GetBytes(password), 0, hashPassword, 0, Math.Min(totalLength, 32));

            if (totalLength < 32)
                Array.Copy(s_pad, 0, hashPassword, totalLength, 32 - totalLength);
        }
        else
            Array.Copy(s_pad, 0, hashPassword, 0, 32);
        return hashPassword;
    }

    /// <summary>
    /// Starts the encrypt.
    /// </summary>
    void StartEncrypt()
    {
        InitializeState(m_hash, 0, m_hashLength);
    }

    void InitializeState(byte[] key)
    {
        InitializeState(key, 0, key.Length);
    }

    /// <summary>
    /// RC4 key schedule: fills the state with 0 to 255 and then swaps entries while cycling through
    /// key bytes offset to offset+length-1. The length must be at least 1, since the modulo by zero
    /// would throw.
    /// </summary>
    void InitializeState(byte[] key, int offset, int length)
    {
        int keyIndex = 0, j = 0;
        byte swap;
        for (int i = 0; i < 256; i++)
        {
            m_state[i] = (byte)i;
        }

        for (int i = 0; i < 256; i++)
        {
            j = (key[keyIndex + offset] + m_state[i] + j) & 255;
            swap = m_state[i];
            m_state[i] = m_state[j];
            m_state[j] = swap;
            keyIndex = (keyIndex + 1) % length;
        }
    }

    /// <summary>
    /// Encrypts the byte.
    /// </summary>
    void RC4(byte[] dataBytes)
    {
        RC4(dataBytes, 0, dataBytes.Length, dataBytes);
    }

    /// <summary>
    /// Encrypts the byte.
    /// </summary>
    void RC4(byte[] dataBytes, int index, int length)
    {
        RC4(dataBytes, index, length, dataBytes);
    }

    /// <summary>
    /// Encrypts the byte.
    /// </summary>
    void RC4(byte[] dataBytes, byte[] output)
    {
        RC4(dataBytes, 0, dataBytes.Length, output);
    }

    /// <summary>
    /// Encrypts the byte.
    /// </summary>
    void RC4(byte[] dataBytes, int index, int length, byte[] outputBytes)
    {
        int x = 0, y = 0;
        byte xor;
        int i = index;
        length += index;
        byte[] S = this.m_state;
        while (i < length)
        {
            x = (x + 1) & 0xff;
            y = (S[x] + y) & 0xff;
            xor = S[x];
            S[x] = S[y];
            S[y] = xor;
            outputBytes[i] = (byte)(dataBytes[i] ^ S[(S[x] + S[y]) & 0xff]);
            i += 1;
        }
    }

    /// <summary>
    /// Compares the first length bytes of the freshly computed U against the saved copy; data must
    /// hold at least length bytes.
    /// </summary>
    private bool CompareUserKey(byte[] data, int length)
    {
        for (var i = 0; i < length; i++)
        {
            if (m_userPasswordvalidation[i] != data[i])
                return false;
        }

        return true;
    }
}
#endregion
