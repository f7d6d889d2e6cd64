/*
 * Implements password-based PDF encryption: it turns the user and owner passwords plus permission
 * flags into MD5-derived keys, and encrypts object data with RC4. InitializeKeys must run first,
 * because it fills ownerKey, userKey, Permissions and encryptionKey, and WriteTo then emits those
 * values. Before each object's bytes, strings or streams are encrypted, SetDocumentId derives a
 * per-object key from encryptionKey. The Encrypt and To*Bytes methods then re-key RC4 from that
 * object key. One MD5 instance and one RC4 state array are shared by every method, so each
 * keying-and-apply sequence must finish before another starts.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity;
using LanvoDex.Actions;

internal  class StandardSecurityHandler : PdfResource
{
    /// <summary>
    /// Supplies the passwords and permission switches; the password accessors read and write
    /// through to this object.
    /// </summary>
    private PdfSecurityOptions securityOptions;

    internal PdfDocumentWriter Document;

    /// <summary>
    /// Fixed 32-byte table, filled by the static constructor, that completes short passwords in
    /// PadPassword and is hashed or encrypted in ComputeUserKey.
    /// </summary>
    private static byte[] PasswordPadding;

    /// <summary>
    /// Document key: 16 bytes on the revision-3 path and 5 bytes otherwise, set by
    /// ComputeEncryptionKey.
    /// </summary>
    private byte[] encryptionKey;

    /// <summary>
    /// MD5 hash computed by SetDocumentId; only its first objectKeyLength bytes key the cipher.
    /// </summary>
    private byte[] objectKey;

    private int objectKeyLength;

    internal int Permissions;

    /// <summary>
    /// Shared hasher; callers call Initialize before a new hash, because TransformBlock sequences
    /// build on earlier state.
    /// </summary>
    private MD5 md5 = new MD5CryptoServiceProvider();

    /// <summary>
    /// RC4 permutation shared by every cipher call and overwritten by each InitializeCipher.
    /// </summary>
    private byte[] rc4State = new byte[256];

    /// <summary>
    /// 32-byte owner value written by WriteTo and hashed into the document key.
    /// </summary>
    private byte[] ownerKey = new byte[32];

    /// <summary>
    /// 32-byte user value; on the revision-3 path only the first 16 bytes carry data and the rest
    /// are zero.
    /// </summary>
    private byte[] userKey = new byte[32];

    internal StandardSecurityHandler(PdfDocumentWriter documentWriter, PdfSecurityOptions options)
        : base(documentWriter.Context())
    {
        Document = documentWriter;
        // Hands this handler to the writer while the constructor runs, before the options are
        // stored.
        documentWriter.Form(this);
        securityOptions = options;
    }

    internal string ReadUserPassword()
    {
        return securityOptions.UserPassword;
    }

    internal void WriteUserPassword(string password)
    {
        securityOptions.UserPassword = password;
    }

    internal string ReadOwnerPassword()
    {
        return securityOptions.OwnerPassword;
    }

    internal void WriteOwnerPassword(string password)
    {
        securityOptions.OwnerPassword = password;
    }

    /// <summary>
    /// ORs one flag per enabled option onto None; both extract-content options map to the same
    /// flag, so either one grants it.
    /// </summary>
    private PdfUserAccessPermission GetAccessPermissions()
    {
        PdfUserAccessPermission pdfUserAccessPermission = PdfUserAccessPermission.None;
        if (securityOptions.AnnotationsPermission)
        {
            pdfUserAccessPermission |= PdfUserAccessPermission.PermitAnnotations;
        }
        if (securityOptions.AssembleDocumentPermission)
        {
            pdfUserAccessPermission |= PdfUserAccessPermission.PermitAssembleDocument;
        }
        if (securityOptions.ModifyDocumentPermission)
        {
            pdfUserAccessPermission |= PdfUserAccessPermission.PermitModifyDocument;
        }
        if (securityOptions.FullQualityPrintPermission)
        {
            pdfUserAccessPermission |= PdfUserAccessPermission.PermitFullQualityPrint;
        }
        if (securityOptions.FillFormsPermission)
        {
            pdfUserAccessPermission |= PdfUserAccessPermission.PermitFormsFill;
        }
        if (securityOptions.PrintPermission)
        {
            pdfUserAccessPermission |= PdfUserAccessPermission.PermitPrint;
        }
        if (securityOptions.ExtractContentPermissionObsolete)
        {
            pdfUserAccessPermission |= PdfUserAccessPermission.PermitExtractContent;
        }
        if (securityOptions.ExtractContentPermission)
        {
            pdfUserAccessPermission |= PdfUserAccessPermission.PermitExtractContent;
        }
        return pdfUserAccessPermission;
    }

    public override void WriteTo(PdfWriter writer)
    {
        // Brackets the dictionary: agnq/aabh open it and aabi/agnr close it, with owner key, user
        // key and Permissions written between, so InitializeKeys must already have run.
        writer.agnq(this);
        writer.aabh();
        writer.aabd(PdfNamedAction.b("⁭⁭", 7), PdfNamedAction.b("󠇡", 7));
        writer.aabd(PdfNamedAction.b("⁬", 7), PdfNamedAction.b("\udecb\uf950\ue54d", 7));
        writer.aabf(PdfNamedAction.b("\ue2ed\udd3d\uf3c9", 7));
        writer.aabd(ownerKey);
        writer.aabf(PdfNamedAction.b("\udfd8\ueb7f", 7));
        writer.aabf(PdfNamedAction.b("⁬", 7));
        writer.aabd(userKey);
        writer.aabf(PdfNamedAction.b("ⁱ\u2066⁡", 7));
        writer.aabc(PdfNamedAction.b("\ue0a2\udd21", 7), Permissions);
        writer.aabd(PdfNamedAction.b("\udc3d", 7), PdfNamedAction.b("󠇡", 7));
        writer.aabd(PdfNamedAction.b("⁯", 7), PdfNamedAction.b("\ue40f\uefa1", 7));
        writer.aabi();
        writer.agnr();
    }

    /// <summary>
    /// Encrypts in place and returns the same array; null and empty arrays come back unchanged and
    /// leave the cipher state alone.
    /// </summary>
    internal byte[] EncryptBytes(byte[] data)
    {
        if (data == null)
        {
            return data;
        }
        if (data.Length != 0)
        {
            InitializeObjectCipher();
            ApplyCipher(data);
        }
        return data;
    }

    internal byte[] EncryptRange(byte[] data, int offset, int count)
    {
        if (data == null)
        {
            return data;
        }
        if (data.Length != 0)
        {
            InitializeObjectCipher();
            ApplyCipher(data, offset, count);
        }
        return data;
    }

    /// <summary>
    /// GetBuffer exposes the stream's backing array, so only the first Length bytes are encrypted
    /// in place and no copy is made.
    /// </summary>
    internal void EncryptStream(MemoryStream stream)
    {
        if (stream == null)
        {
            return;
        }
        if (stream.Length != 0)
        {
            InitializeObjectCipher();
            byte[] buffer = stream.GetBuffer();
            ApplyCipher(buffer, 0, (int)stream.Length);
        }
    }

    /// <summary>
    /// Builds bytes 254, 255 followed by the big-endian UTF-16 text and encrypts the whole array,
    /// marker included; empty text returns the two marker bytes unencrypted.
    /// </summary>
    internal byte[] ToUnicodeBytesWithBom(string text)
    {
        byte[] array = System.Text.Encoding.BigEndianUnicode.GetBytes(text);
        byte[] array2 = new byte[2 + array.Length];
        Array.Copy(array, 0, array2, 2, array.Length);
        array2[0] = 254;
        array2[1] = byte.MaxValue;
        if (array.Length != 0)
        {
            InitializeObjectCipher();
            ApplyCipher(array2, 0, array2.Length);
        }
        return array2;
    }

    /// <summary>
    /// Places the same two marker bytes before UTF-8 text; as with the UTF-16 variant, empty text
    /// skips encryption.
    /// </summary>
    internal byte[] ToUtf8BytesWithBom(string text)
    {
        byte[] array = System.Text.Encoding.UTF8.GetBytes(text);
        byte[] array2 = new byte[2 + array.Length];
        Array.Copy(array, 0, array2, 2, array.Length);
        array2[0] = 254;
        array2[1] = byte.MaxValue;
        if (array.Length != 0)
        {
            InitializeObjectCipher();
            ApplyCipher(array2, 0, array2.Length);
        }
        return array2;
    }

    internal byte[] ToAsciiBytes(string text)
    {
        byte[] array = System.Text.Encoding.ASCII.GetBytes(text);
        if (array != null && array.Length != 0)
        {
            InitializeObjectCipher();
            ApplyCipher(array, 0, array.Length);
        }
        return array;
    }

    /// <summary>
    /// flag is fixed true, so keys follow the revision-3 path: 16-byte key and 50 extra hash
    /// rounds.
    /// </summary>
    public void InitializeKeys()
    {
        bool flag = true;
        Permissions = (int)GetAccessPermissions();
        if (ReadUserPassword() == null || ReadUserPassword().Length == 0)
        {
            WriteUserPassword("");
        }
        // With no owner password the user password is reused, so both pads below are identical.
        if (ReadOwnerPassword() == null || ReadOwnerPassword().Length == 0)
        {
            WriteOwnerPassword(ReadUserPassword());
        }
        int num = Permissions;
        if (!flag)
        {
            num |= -64;
        }
        else
        {
            // -3904 is 0xFFFFF0C0: it sets the bits for 64 and 128 and every bit from 4096 up, and
            // -4 then clears the two lowest bits. With no permissions enabled the result stays
            // -3904.
            num |= -3904;
        }
        Permissions = num;
        Permissions &= -4;
        byte[] array = PadPassword(ReadUserPassword());
        byte[] array2 = PadPassword(ReadOwnerPassword());
        md5.Initialize();
        // The owner value must exist before the user key, because ComputeEncryptionKey hashes it.
        ownerKey = ComputeOwnerKey(array, array2, flag);
        byte[] array3 = Document.FirstId();
        ComputeKeysFromUserPassword(array3, ReadUserPassword(), ownerKey, Permissions, flag);
    }

    /// <summary>
    /// Returns 1 when the password yields the stored user key, 2 when it works as the owner
    /// password, and 0 otherwise. It overwrites encryptionKey, ownerKey and userKey as a side
    /// effect.
    /// </summary>
    public int CheckPassword(string password, byte[] documentId)
    {
        // Copies are taken because the Compute calls overwrite userKey and ownerKey, and the
        // stored user value is needed for comparison.
        byte[] array = (byte[])ownerKey.Clone();
        byte[] array2 = (byte[])userKey.Clone();
        int permissions = Permissions;
        int revision = 3;
        if (password == null)
        {
            password = "";
        }
        bool flag = revision == 3;
        // revision is fixed at 3, so 16 bytes are compared; on that path only the first 16 bytes
        // of userKey are meaningful.
        int num = flag ? 16 : 32;
        ComputeKeysFromUserPassword(documentId, password, array, permissions, flag);
        if (MatchesUserKey(array2, num))
        {
            return 1;
        }
        ComputeKeysFromOwnerPassword(documentId, password, array, permissions, flag);
        if (MatchesUserKey(array2, num))
        {
            return 2;
        }
        ComputeKeysFromUserPassword(documentId, password, array, permissions, flag);
        if (MatchesUserKey(array2, num))
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Runs the owner transform on the stored owner value using the candidate password's hash. The
    /// result replaces the padded user password when the key is derived.
    /// </summary>
    private void ComputeKeysFromOwnerPassword(byte[] documentId, string password, byte[] ownerValue, int permissions, bool revision3)
    {
        byte[] array = ComputeOwnerKey(ownerValue, PadPassword(password), revision3);
        ComputeEncryptionKey(documentId, array, ownerValue, permissions, revision3);
        ComputeUserKey(documentId);
    }

    /// <summary>
    /// Hashes the owner pad, keys RC4 from that hash, and encrypts the 32-byte user pad with it. On
    /// the revision-3 path there are 50 extra MD5 rounds and 20 RC4 passes, pass i keyed with each
    /// hash byte XOR i.
    /// </summary>
    private byte[] ComputeOwnerKey(byte[] userPad, byte[] ownerPad, bool revision3)
    {
        byte[] array = new byte[32];
        byte[] array2 = md5.ComputeHash(ownerPad);
        if (!revision3)
        {
            InitializeCipher(array2, 0, 5);
            ApplyCipher(userPad, array);
        }
        else
        {
            for (int i = 0; i < 50; i++)
            {
                array2 = md5.ComputeHash(array2);
            }
            byte[] array3 = new byte[16];
            System.Array.Copy(userPad, 0, array, 0, 32);
            for (int i = 0; i < 20; i++)
            {
                for (int j = 0; j < array3.Length; j++)
                {
                    array3[j] = (byte)(array2[j] ^ i);
                }
                InitializeCipher(array3);
                ApplyCipher(array);
            }
        }
        return array;
    }

    /// <summary>
    /// Derives the per-object key from MD5 of encryptionKey, the low three bytes of resource.Id,
    /// and two zero bytes. For example, Id 0x012345 contributes bytes 0x45, 0x23, 0x01, 0, 0.
    /// </summary>
    internal void SetDocumentId(PdfResource resource)
    {
        byte[] array = new byte[5];
        md5.Initialize();
        array[0] = (byte)resource.Id;
        array[1] = (byte)(resource.Id >> 8);
        array[2] = (byte)(resource.Id >> 16);
        array[3] = 0;
        array[4] = 0;
        md5.TransformBlock(encryptionKey, 0, encryptionKey.Length, encryptionKey, 0);
        md5.TransformFinalBlock(array, 0, array.Length);
        objectKey = md5.Hash;
        md5.Initialize();
        // The key length is the document key plus 5, capped at 16: a 16-byte key gives 21, capped
        // to 16, and a 5-byte key gives 10.
        objectKeyLength = encryptionKey.Length + 5;
        if (objectKeyLength > 16)
        {
            objectKeyLength = 16;
        }
    }

    private void ComputeKeysFromUserPassword(byte[] documentId, string password, byte[] ownerValue, int permissions, bool revision3)
    {
        ComputeEncryptionKey(documentId, PadPassword(password), ownerValue, permissions, revision3);
        ComputeUserKey(documentId);
    }

    /// <summary>
    /// Hashes the user pad, the owner value, the permissions as four little-endian bytes and the
    /// document id. For -3904 (0xFFFFF0C0) the permission bytes are 192, 240, 255, 255.
    /// </summary>
    private void ComputeEncryptionKey(byte[] documentId, byte[] userPad, byte[] ownerValue, int permissions, bool revision3)
    {
        encryptionKey = new byte[revision3 ? 16 : 5];
        md5.Initialize();
        md5.TransformBlock(userPad, 0, userPad.Length, userPad, 0);
        md5.TransformBlock(ownerValue, 0, ownerValue.Length, ownerValue, 0);
        byte[] array = new byte[4];
        array[0] = (byte)permissions;
        array[1] = (byte)(permissions >> 8);
        array[2] = (byte)(permissions >> 16);
        array[3] = (byte)(permissions >> 24);
        md5.TransformBlock(array, 0, 4, array, 0);
        md5.TransformBlock(documentId, 0, documentId.Length, documentId, 0);
        // A zero-length final block closes the hash so that Hash can be read.
        md5.TransformFinalBlock(array, 0, 0);
        byte[] array2 = md5.Hash;
        md5.Initialize();
        if (encryptionKey.Length == 16)
        {
            // Each round rehashes the full 16 bytes, and Initialize resets the hasher for the next
            // round.
            for (int i = 0; i < 50; i++)
            {
                array2 = md5.ComputeHash(array2);
                md5.Initialize();
            }
        }
        System.Array.Copy(array2, 0, encryptionKey, 0, encryptionKey.Length);
        ownerKey = ownerValue;
    }

    /// <summary>
    /// Relies on md5 being freshly initialized, which ComputeEncryptionKey leaves it. On the
    /// 16-byte path the first 16 bytes are MD5(padding + documentId), then go through 20 RC4 passes
    /// keyed with encryptionKey XOR i. The 5-byte path encrypts the whole padding table with
    /// encryptionKey.
    /// </summary>
    private void ComputeUserKey(byte[] documentId)
    {
        if (encryptionKey.Length == 16)
        {
            md5.TransformBlock(PasswordPadding, 0, PasswordPadding.Length, PasswordPadding, 0);
            md5.TransformFinalBlock(documentId, 0, documentId.Length);
            byte[] array = md5.Hash;
            md5.Initialize();
            System.Array.Copy(array, 0, userKey, 0, 16);
            for (int i = 16; i < 32; i++)
            {
                userKey[i] = 0;
            }
            byte[] array2 = new byte[encryptionKey.Length];
            for (int i = 0; i < 20; i++)
            {
                for (int j = 0; j < encryptionKey.Length; j++)
                {
                    array2[j] = (byte)(encryptionKey[j] ^ i);
                }
                InitializeCipher(array2, 0, encryptionKey.Length);
                ApplyCipher(userKey, 0, 16);
            }
        }
        else
        {
            InitializeCipher(encryptionKey);
            ApplyCipher(PasswordPadding, userKey);
        }
    }

    /// <summary>
    /// Copies up to 32 ASCII bytes of the password, then fills the rest from PasswordPadding. For
    /// example, "abc" gives 3 password bytes followed by the first 29 padding bytes; null or ""
    /// gives the table alone.
    /// </summary>
    private byte[] PadPassword(string password)
    {
        byte[] array = new byte[32];
        if (password != null)
        {
            int num = password.Length;
            System.Array.Copy(System.Text.Encoding.ASCII.GetBytes(password), 0, array, 0, System.Math.Min(num, 32));
            if (num < 32)
            {
                System.Array.Copy(PasswordPadding, 0, array, num, 32 - num);
            }
        }
        else
        {
            System.Array.Copy(PasswordPadding, 0, array, 0, 32);
        }
        return array;
    }

    private void InitializeObjectCipher()
    {
        InitializeCipher(objectKey, 0, objectKeyLength);
    }

    private void InitializeCipher(byte[] key)
    {
        InitializeCipher(key, 0, key.Length);
    }

    /// <summary>
    /// RC4 key scheduling: it starts from the identity permutation and swaps entries, cycling
    /// through key bytes with index modulo length. A length of zero throws at the modulo.
    /// </summary>
    private void InitializeCipher(byte[] key, int offset, int length)
    {
        for (int i = 0; i < 256; i++)
        {
            rc4State[i] = (byte)i;
        }
        int num = 0;
        int num2 = 0;
        for (int i = 0; i < 256; i++)
        {
            num2 = key[num + offset] + rc4State[i] + num2 & 255;
            byte b = rc4State[i];
            rc4State[i] = rc4State[num2];
            rc4State[num2] = b;
            num = (num + 1) % length;
        }
    }

    private void ApplyCipher(byte[] data)
    {
        ApplyCipher(data, 0, data.Length, data);
    }

    private void ApplyCipher(byte[] data, int offset, int count)
    {
        ApplyCipher(data, offset, count, data);
    }

    private void ApplyCipher(byte[] input, byte[] output)
    {
        ApplyCipher(input, 0, input.Length, output);
    }

    /// <summary>
    /// count becomes the end index. Both indexes restart at zero on every call, so the keystream
    /// begins from the current rc4State, and output may be the input array for in-place use.
    /// </summary>
    private void ApplyCipher(byte[] input, int offset, int count, byte[] output)
    {
        count += offset;
        int num = 0;
        int num2 = 0;
        for (int i = offset; i < count; i++)
        {
            num = num + 1 & 255;
            num2 = rc4State[num] + num2 & 255;
            byte b = rc4State[num];
            rc4State[num] = rc4State[num2];
            rc4State[num2] = b;
            output[i] = (byte)(input[i] ^ rc4State[rc4State[num] + rc4State[num2] & 255]);
        }
    }

    /// <summary>
    /// Compares the first length bytes of userKey against the expected copy and stops at the first
    /// difference.
    /// </summary>
    private bool MatchesUserKey(byte[] expected, int length)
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

    static StandardSecurityHandler()
    {
        PasswordPadding = new byte[32]
        {
        40, 191, 78, 94, 78, 117, 138, 65, 100, 0,
        78, 86, 255, 250, 1, 8, 46, 46, 0, 182,
        208, 104, 62, 128, 47, 12, 169, 254, 100, 83,
        105, 122
        };
    }
}
