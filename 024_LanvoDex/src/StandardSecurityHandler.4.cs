/*
 * Encrypts PDF data with an RC4-style stream cipher whose keys come from MD5, and builds the owner
 * and user password entries for the document. ComputeEncryptionKeys turns the options' passwords
 * and permission flags into the owner entry, the document encryption key and the user entry.
 * VerifyPassword instead rebuilds these from a candidate password and compares the user entry.
 * InitializeEncryption derives a per-object key from the document key, and the Process and
 * Get...Bytes methods reschedule the cipher from that key before each in-place encryption. All
 * methods share one MD5 instance and one cipher state array, so each schedule-then-crypt sequence
 * must finish before another starts.
 */
using System;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity;

internal class StandardSecurityHandler : ObjectReference
{
    /// <summary>
    /// Holds the passwords and permission switches; the password properties read and write straight
    /// through to it.
    /// </summary>
    private PdfSecurityOptions options;

    internal PdfSecurityHost SecurityHost;

    /// <summary>
    /// Fixed 32-byte table filled by the static constructor; it pads short passwords and is the
    /// plaintext of the user entry.
    /// </summary>
    private static byte[] padding;

    /// <summary>
    /// Document key: 16 bytes when strong encryption is used, otherwise 5; set by
    /// ComputeEncryptionKey.
    /// </summary>
    private byte[] encryptionKey;

    /// <summary>
    /// Full 16-byte MD5 hash from InitializeEncryption, of which only the first objectKeyLength
    /// bytes are used as the cipher key.
    /// </summary>
    private byte[] objectKey;

    private int objectKeyLength;

    /// <summary>
    /// Signed permission word that is hashed into the key, so it must not change between key
    /// computation and writing.
    /// </summary>
    internal int permissions;

    private System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

    /// <summary>
    /// Cipher permutation rebuilt by every ScheduleKey and advanced by every Crypt call.
    /// </summary>
    private byte[] rc4State = new byte[256];

    private byte[] ownerKey = new byte[32];

    private byte[] userKey = new byte[32];

    internal StandardSecurityHandler(PdfSecurityHost host, PdfSecurityOptions options)
        : base(host.afxs())
    {
        SecurityHost = host;
        // Passes itself to the host's afxh right after storing the host, before the options are
        // set.
        host.afxh(this);
        this.options = options;
    }

    internal string UserPassword
    {
        get
        {
            return options.UserPassword;
        }
        set
        {
            options.UserPassword = value;
        }
    }

    internal string OwnerPassword
    {
        get
        {
            return options.OwnerPassword;
        }
        set
        {
            options.OwnerPassword = value;
        }
    }

    /// <summary>
    /// Folds the boolean options into one flag set; both extract-content switches map to the same
    /// flag, so either one grants it.
    /// </summary>
    private PdfUserAccessPermission UserAccessPermissions
    {
        get
        {
            PdfUserAccessPermission result = PdfUserAccessPermission.None;
            if (options.AnnotationsPermission)
            {
                result |= PdfUserAccessPermission.PermitAnnotations;
            }
            if (options.AssembleDocumentPermission)
            {
                result |= PdfUserAccessPermission.PermitAssembleDocument;
            }
            if (options.ExtractContentPermission)
            {
                result |= PdfUserAccessPermission.PermitExtractContent;
            }
            if (options.ExtractContentPermissionObsolete)
            {
                result |= PdfUserAccessPermission.PermitExtractContent;
            }
            if (options.FillFormsPermission)
            {
                result |= PdfUserAccessPermission.PermitFormsFill;
            }
            if (options.FullQualityPrintPermission)
            {
                result |= PdfUserAccessPermission.PermitFullQualityPrint;
            }
            if (options.ModifyDocumentPermission)
            {
                result |= PdfUserAccessPermission.PermitModifyDocument;
            }
            if (options.PrintPermission)
            {
                result |= PdfUserAccessPermission.PermitPrint;
            }
            return result;
        }
    }

    /// <summary>
    /// Writes the reference, then a fixed sequence of name/value entries whose names all come from
    /// PdfNamedAction.b with key 14, including ownerKey, userKey and permissions. Call
    /// ComputeEncryptionKeys first, or the two 32-byte entries are still zero.
    /// </summary>
    public override void WriteTo(PdfWriter writer)
    {
        int key = 14;
        writer.WriteReference(this);
        writer.abjk();
        writer.abjj(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        writer.abjj(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        writer.abje(PdfNamedAction.b("", key));
        writer.abjg(ownerKey);
        writer.abje(PdfNamedAction.b("", key));
        writer.abje(PdfNamedAction.b("", key));
        writer.abjg(userKey);
        writer.abje(PdfNamedAction.b("", key));
        writer.abjg(PdfNamedAction.b("", key), permissions);
        writer.abjj(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        writer.abjj(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        writer.abji();
        writer.WriteXrefStart();
    }

    /// <summary>
    /// Encrypts the whole array in place and returns the same array; null or empty input is
    /// returned untouched. InitializeEncryption must already have set the object key.
    /// </summary>
    internal byte[] ProcessData(byte[] data)
    {
        if (data == null || data.Length == 0)
        {
            return data;
        }
        PrepareObjectCipher();
        Crypt(data);
        return data;
    }

    /// <summary>
    /// Same as ProcessData but limited to offset..offset+length; the empty check looks at the whole
    /// array, not the range.
    /// </summary>
    internal byte[] ProcessBlock(byte[] data, int offset, int length)
    {
        if (data == null || data.Length == 0)
        {
            return data;
        }
        PrepareObjectCipher();
        Crypt(data, offset, length);
        return data;
    }

    internal void ProcessStream(System.IO.MemoryStream stream)
    {
        if (stream == null || stream.Length == 0)
        {
            return;
        }
        PrepareObjectCipher();
        // GetBuffer exposes the stream's backing array, which can be longer than Length, so only
        // the first Length bytes are encrypted in place.
        byte[] buffer = stream.GetBuffer();
        Crypt(buffer, 0, (int)stream.Length);
    }

    internal byte[] GetUnicodeBytes(string text)
    {
        byte[] array = Encoding.BigEndianUnicode.GetBytes(text);
        byte[] array2 = array;
        // Builds a copy two bytes longer, with 254 and 255 ahead of the encoded text, and encrypts
        // the whole result including those two bytes.
        byte[] array3 = new byte[2 + array2.Length];
        System.Array.Copy(array2, 0, array3, 2, array2.Length);
        array3[0] = 254;
        array3[1] = 255;
        // For empty text the two-byte prefix is returned unencrypted.
        if (array2 != null && array2.Length != 0)
        {
            PrepareObjectCipher();
            Crypt(array3, 0, array3.Length);
        }
        return array3;
    }

    /// <summary>
    /// Same layout as GetUnicodeBytes, but the text after the 254, 255 prefix is UTF-8 encoded.
    /// </summary>
    internal byte[] GetUtf8Bytes(string text)
    {
        byte[] array = Encoding.UTF8.GetBytes(text);
        byte[] array2 = array;
        byte[] array3 = new byte[2 + array2.Length];
        System.Array.Copy(array2, 0, array3, 2, array2.Length);
        array3[0] = 254;
        array3[1] = 255;
        if (array2 != null && array2.Length != 0)
        {
            PrepareObjectCipher();
            Crypt(array3, 0, array3.Length);
        }
        return array3;
    }

    /// <summary>
    /// No prefix here; characters outside ASCII become whatever Encoding.ASCII substitutes before
    /// encryption.
    /// </summary>
    internal byte[] GetAsciiBytes(string text)
    {
        byte[] array = Encoding.ASCII.GetBytes(text);
        if (array != null && array.Length != 0)
        {
            PrepareObjectCipher();
            Crypt(array, 0, array.Length);
        }
        return array;
    }

    /// <summary>
    /// Must run before InitializeEncryption or WriteTo, since it sets permissions, ownerKey,
    /// encryptionKey and userKey.
    /// </summary>
    public void ComputeEncryptionKeys()
    {
        permissions = (int)UserAccessPermissions;
        bool strongEncryption = true;
        if (UserPassword == null || UserPassword.Length == 0)
        {
            UserPassword = "";
        }
        // An absent owner password falls back to the user password, which may itself have just
        // become empty.
        if (OwnerPassword == null || OwnerPassword.Length == 0)
        {
            OwnerPassword = UserPassword;
        }
        // strongEncryption is fixed to true, so the first mask is always the one ORed in.
        permissions |= strongEncryption ? -3904 : -64;
        // Clears the two lowest bits; for example a word ending in binary 0111 ends in 0100
        // afterwards.
        permissions &= -4;
        byte[] userPad = PadPassword(UserPassword);
        byte[] ownerPad = PadPassword(OwnerPassword);
        md5.Initialize();
        // The padded user password is encrypted under a key from the owner password's hash to form
        // the owner entry.
        ownerKey = ComputeOwnerKey(userPad, ownerPad, strongEncryption);
        byte[] documentId = SecurityHost.afxt();
        ComputeKeysFromUserPassword(documentId, UserPassword, ownerKey, permissions, strongEncryption);
    }

    /// <summary>
    /// Returns 1 if the password reproduces the stored user entry as a user password, 2 if it works
    /// as an owner password, and 0 otherwise. The stored entries are cloned first because the key
    /// routines overwrite ownerKey and userKey.
    /// </summary>
    public int VerifyPassword(string password, byte[] documentId)
    {
        byte[] ownerKeyCopy = (byte[])ownerKey.Clone();
        byte[] userKeyCopy = (byte[])userKey.Clone();
        int documentPermissions = permissions;
        // The revision is fixed at 3, so strong encryption is always assumed and only the first 16
        // bytes of the user entry are compared.
        int revision = 3;
        if (password == null)
        {
            password = "";
        }
        bool strongEncryption = revision == 3;
        int compareLength = strongEncryption ? 16 : 32;
        ComputeKeysFromUserPassword(documentId, password, ownerKeyCopy, documentPermissions, strongEncryption);
        if (CompareUserKey(userKeyCopy, compareLength))
        {
            return 1;
        }
        // For the owner test, the password first recovers a user pad from the owner entry, and
        // that pad then drives the normal key derivation.
        ComputeKeysFromOwnerPassword(documentId, password, ownerKeyCopy, documentPermissions, strongEncryption);
        if (CompareUserKey(userKeyCopy, compareLength))
        {
            return 2;
        }
        ComputeKeysFromUserPassword(documentId, password, ownerKeyCopy, documentPermissions, strongEncryption);
        if (CompareUserKey(userKeyCopy, compareLength))
        {
            return 1;
        }
        // When no attempt matches, encryptionKey and userKey keep the values from the last
        // user-password attempt.
        return 0;
    }

    private void ComputeKeysFromOwnerPassword(byte[] documentId, string password, byte[] ownerEntry, int documentPermissions, bool strongEncryption)
    {
        byte[] userPad = ComputeOwnerKey(ownerEntry, PadPassword(password), strongEncryption);
        ComputeEncryptionKey(documentId, userPad, ownerEntry, documentPermissions, strongEncryption);
        ComputeUserKey(documentId);
    }

    /// <summary>
    /// Weak path: RC4 with the first 5 hash bytes over data. Strong path: 50 extra MD5 rounds, then
    /// 20 passes over a 32-byte copy of data, pass n keyed by the first 16 hash bytes XOR n. The
    /// caller's data array is never modified.
    /// </summary>
    private byte[] ComputeOwnerKey(byte[] data, byte[] passwordPad, bool strongEncryption)
    {
        byte[] result = new byte[32];
        byte[] hash = md5.ComputeHash(passwordPad);
        if (!strongEncryption)
        {
            ScheduleKey(hash, 0, 5);
            Crypt(data, result);
            return result;
        }
        byte[] roundKey = new byte[16];
        for (int i = 0; i < 50; i++)
        {
            hash = md5.ComputeHash(hash);
        }
        System.Array.Copy(data, 0, result, 0, 32);
        for (int round = 0; round < 20; round++)
        {
            for (int j = 0; j < roundKey.Length; j++)
            {
                roundKey[j] = (byte)(hash[j] ^ round);
            }
            ScheduleKey(roundKey);
            Crypt(result);
        }
        return result;
    }

    /// <summary>
    /// Per-object key is MD5 of the document key followed by the low three bytes of nzf() and two
    /// zero bytes.
    /// </summary>
    internal void InitializeEncryption(ObjectReference reference)
    {
        byte[] array = new byte[5];
        md5.Initialize();
        array[0] = (byte)reference.nzf();
        array[1] = (byte)(reference.nzf() >> 8);
        array[2] = (byte)(reference.nzf() >> 16);
        array[3] = 0;
        array[4] = 0;
        md5.TransformBlock(encryptionKey, 0, encryptionKey.Length, encryptionKey, 0);
        md5.TransformFinalBlock(array, 0, array.Length);
        objectKey = md5.Hash;
        md5.Initialize();
        // Key length is capped at 16: a 5-byte document key gives 10, and a 16-byte key gives 21,
        // which is cut to 16.
        objectKeyLength = encryptionKey.Length + 5;
        if (objectKeyLength > 16)
        {
            objectKeyLength = 16;
        }
    }

    private void ComputeKeysFromUserPassword(byte[] documentId, string password, byte[] ownerEntry, int documentPermissions, bool strongEncryption)
    {
        ComputeEncryptionKey(documentId, PadPassword(password), ownerEntry, documentPermissions, strongEncryption);
        ComputeUserKey(documentId);
    }

    /// <summary>
    /// Hashes userPad, ownerEntry, the permission word as four little-endian bytes and documentId,
    /// then rehashes 50 times in strong mode before keeping the first 5 or 16 bytes. It also
    /// replaces the ownerKey field with ownerEntry.
    /// </summary>
    private void ComputeEncryptionKey(byte[] documentId, byte[] userPad, byte[] ownerEntry, int documentPermissions, bool strongEncryption)
    {
        ownerKey = ownerEntry;
        encryptionKey = new byte[strongEncryption ? 16 : 5];
        md5.Initialize();
        md5.TransformBlock(userPad, 0, userPad.Length, userPad, 0);
        md5.TransformBlock(ownerEntry, 0, ownerEntry.Length, ownerEntry, 0);
        byte[] array2 = new byte[4];
        array2[0] = (byte)documentPermissions;
        array2[1] = (byte)(documentPermissions >> 8);
        array2[2] = (byte)(documentPermissions >> 16);
        array2[3] = (byte)(documentPermissions >> 24);
        md5.TransformBlock(array2, 0, 4, array2, 0);
        md5.TransformBlock(documentId, 0, documentId.Length, documentId, 0);
        // A zero-length final block closes the hash so md5.Hash can be read.
        md5.TransformFinalBlock(array2, 0, 0);
        byte[] hash = md5.Hash;
        md5.Initialize();
        if (encryptionKey.Length == 16)
        {
            for (int i = 0; i < 50; i++)
            {
                hash = md5.ComputeHash(hash);
                md5.Initialize();
            }
        }
        Array.Copy(hash, 0, encryptionKey, 0, encryptionKey.Length);
    }

    /// <summary>
    /// Expects md5 to be freshly initialized, as ComputeEncryptionKey leaves it.
    /// </summary>
    private void ComputeUserKey(byte[] documentId)
    {
        // Weak mode: the user entry is simply the padding table encrypted under the 5-byte key.
        if (encryptionKey.Length != 16)
        {
            ScheduleKey(encryptionKey);
            Crypt(padding, userKey);
            return;
        }
        // Strong mode: MD5 of the padding plus documentId gives 16 bytes, bytes 16 to 31 are
        // zeroed, then 20 cipher passes run, pass n keyed by encryptionKey XOR n. The hash array
        // is reused as the round-key buffer.
        md5.TransformBlock(padding, 0, padding.Length, padding, 0);
        md5.TransformFinalBlock(documentId, 0, documentId.Length);
        byte[] array = md5.Hash;
        md5.Initialize();
        Array.Copy(array, 0, userKey, 0, 16);
        for (int i = 16; i < 32; i++)
        {
            userKey[i] = 0;
        }
        for (int round = 0; round < 20; round++)
        {
            for (int j = 0; j < encryptionKey.Length; j++)
            {
                array[j] = (byte)(encryptionKey[j] ^ round);
            }
            ScheduleKey(array, 0, encryptionKey.Length);
            Crypt(userKey, 0, 16);
        }
    }

    /// <summary>
    /// Returns exactly 32 bytes. For example, "abc" gives its 3 bytes followed by the first 29
    /// padding bytes, and null gives the full padding.
    /// </summary>
    private byte[] PadPassword(string password)
    {
        byte[] array = new byte[32];
        if (password == null)
        {
            Array.Copy(padding, 0, array, 0, 32);
            return array;
        }
        int length = password.Length;
        // Passwords longer than 32 characters are truncated to their first 32 bytes.
        Array.Copy(ASCIIEncoding.ASCII.GetBytes(password), 0, array, 0, Math.Min(length, 32));
        if (length < 32)
        {
            Array.Copy(padding, 0, array, length, 32 - length);
        }
        return array;
    }

    /// <summary>
    /// Resets the cipher to the start of the object key's keystream, so every Process or Get call
    /// starts fresh.
    /// </summary>
    private void PrepareObjectCipher()
    {
        ScheduleKey(objectKey, 0, objectKeyLength);
    }

    private void ScheduleKey(byte[] key)
    {
        ScheduleKey(key, 0, key.Length);
    }

    /// <summary>
    /// The key bytes from offset are cycled with period length; for a 5-byte key the index runs
    /// 0,1,2,3,4,0,…. A length of zero would divide by zero.
    /// </summary>
    private void ScheduleKey(byte[] key, int offset, int length)
    {
        int keyIndex = 0;
        int j = 0;
        for (int i = 0; i < 256; i++)
        {
            rc4State[i] = (byte)i;
        }
        for (int i = 0; i < 256; i++)
        {
            j = key[keyIndex + offset] + rc4State[i] + j & 255;
            byte b = rc4State[i];
            rc4State[i] = rc4State[j];
            rc4State[j] = b;
            keyIndex = (keyIndex + 1) % length;
        }
    }

    private void Crypt(byte[] data)
    {
        Crypt(data, 0, data.Length, data);
    }

    private void Crypt(byte[] data, int offset, int length)
    {
        Crypt(data, offset, length, data);
    }

    private void Crypt(byte[] input, byte[] output)
    {
        Crypt(input, 0, input.Length, output);
    }

    /// <summary>
    /// Counters x and y restart at zero on every call while rc4State keeps its permutation. output
    /// is written at the same indices as input, so it must be at least offset+length long, and
    /// input and output may be the same array.
    /// </summary>
    private void Crypt(byte[] input, int offset, int length, byte[] output)
    {
        length += offset;
        int x = 0;
        int y = 0;
        for (int i = offset; i < length; i++)
        {
            x = x + 1 & 255;
            y = rc4State[x] + y & 255;
            byte b = rc4State[x];
            rc4State[x] = rc4State[y];
            rc4State[y] = b;
            output[i] = (byte)(input[i] ^ rc4State[rc4State[x] + rc4State[y] & 255]);
        }
    }

    /// <summary>
    /// Compares only the first length bytes of userKey against expected.
    /// </summary>
    private bool CompareUserKey(byte[] expected, int length)
    {
        for (int i = 0; i < length; i++)
        {
            if (userKey[i] != expected[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Fills the shared padding table once per type, before any instance uses it.
    /// </summary>
    static StandardSecurityHandler()
    {
        padding = new byte[]
        {
            40,
            191,
            78,
            94,
            78,
            117,
            138,
            65,
            100,
            0,
            78,
            86,
            255,
            250,
            1,
            8,
            46,
            46,
            0,
            182,
            208,
            104,
            62,
            128,
            47,
            12,
            169,
            254,
            100,
            83,
            105,
            122
        };
    }
}
