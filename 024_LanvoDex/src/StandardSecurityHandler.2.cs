/*
 * Produces the encryption data for a PDF writer using MD5 and an RC4 stream cipher that the class
 * implements itself. BuildEncryptionEntries turns the stored options into a permission word, an
 * owner entry and a user entry, and leaves a document key in _encryptionKey;
 * WriteEncryptDictionary then emits those values. For each object, PrepareObjectKey derives a
 * per-object key from that document key, and the Encrypt and Get*Bytes helpers reload the cipher
 * state from it before transforming data in place. All steps share one MD5 instance and one
 * 256-byte cipher state, so each key preparation must come directly before the encryption that
 * uses it.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LanvoDex.Actions;
using PdfSecurityOptions = LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity.PdfSecurityOptions;
using PdfUserAccessPermission = LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity.PdfUserAccessPermission;

internal class StandardSecurityHandler : PdfObject
{
    #region Fields
    private PdfSecurityOptions _securityInfo;
    internal PdfDocumentWriter2 _documentWriter;
    /// <summary>
    /// Shared by every instance; it is used as the padding source in PadPassword and as the input
    /// hashed or encrypted to form the user entry.
    /// </summary>
    private static byte[] _encryptionValue;
    /// <summary>
    /// Document key: 16 bytes on the MD5 path and 5 bytes otherwise. It is set by
    /// ComputeEncryptionKey and is the base for every object key.
    /// </summary>
    private byte[] _encryptionKey;
    /// <summary>
    /// Full 16-byte MD5 result from PrepareObjectKey; only its first _objectKeyLength bytes feed
    /// the cipher.
    /// </summary>
    private byte[] _objectKey;
    private int _objectKeyLength;
    internal int privileges;
    /// <summary>
    /// Reused for every hash, so each user calls Initialize before or after its work so that no
    /// leftover state reaches the next hash.
    /// </summary>
    private MD5 _md5 = new MD5CryptoServiceProvider();
    /// <summary>
    /// RC4 permutation state: PrepareKey fills it and EncryptRC4 keeps permuting it, so it holds
    /// one key at a time.
    /// </summary>
    private byte[] _hashBuffer = new byte[256];
    private byte[] _ownerValue = new byte[32];
    private byte[] _userValue = new byte[32];
    #endregion

    #region Constructors
    static StandardSecurityHandler()
    {
        _encryptionValue = new byte[] { };
    }

    internal StandardSecurityHandler(PdfDocumentWriter2 writer, PdfSecurityOptions securityInfo)
        : base(writer.WriterContext())
    {
        _documentWriter = writer;
        // The handler registers itself with the writer before the options are stored.
        writer.PendingPage(this);
        _securityInfo = securityInfo;
    }
    #endregion

    #region Public/internal properties
    internal string get_UserPassword()
    {
        return _securityInfo.UserPassword;
    }

    internal void set_UserPassword(string value)
    {
        _securityInfo.UserPassword = value;
    }

    internal string get_OwnerPassword()
    {
        return _securityInfo.OwnerPassword;
    }

    internal void set_OwnerPassword(string value)
    {
        _securityInfo.OwnerPassword = value;
    }

    /// <summary>
    /// Builds the permission flags from the boolean options; both extract-content options set the
    /// same flag.
    /// </summary>
    private PdfUserAccessPermission get_Permissions()
    {
        PdfUserAccessPermission permissions = PdfUserAccessPermission.None;
        if (_securityInfo.AnnotationsPermission)
        {
            permissions |= PdfUserAccessPermission.PermitAnnotations;
        }
        if (_securityInfo.AssembleDocumentPermission)
        {
            permissions |= PdfUserAccessPermission.PermitAssembleDocument;
        }
        if (_securityInfo.FullQualityPrintPermission)
        {
            permissions |= PdfUserAccessPermission.PermitFullQualityPrint;
        }
        if (_securityInfo.PrintPermission)
        {
            permissions |= PdfUserAccessPermission.PermitPrint;
        }
        if (_securityInfo.ModifyDocumentPermission)
        {
            permissions |= PdfUserAccessPermission.PermitModifyDocument;
        }
        if (_securityInfo.ExtractContentPermission)
        {
            permissions |= PdfUserAccessPermission.PermitExtractContent;
        }
        if (_securityInfo.ExtractContentPermissionObsolete)
        {
            permissions |= PdfUserAccessPermission.PermitExtractContent;
        }
        if (_securityInfo.FillFormsPermission)
        {
            permissions |= PdfUserAccessPermission.PermitFormsFill;
        }
        return permissions;
    }
    #endregion

    /// <summary>
    /// Writes this handler as an indirect dictionary object; the owner and user values are written
    /// as byte strings between raw fragments, and the integer entry carries the privileges computed
    /// by BuildEncryptionEntries, which must run first.
    /// </summary>
    public override void WriteEncryptDictionary(ContentWriter writer)
    {
        int stringKey = 16;
        writer.WriteObjectStart(this);
        writer.WriteDictionaryStart();
        writer.Write(PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey));
        writer.Write(PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey));
        writer.WriteRaw(PdfNamedAction.b("", stringKey));
        writer.Write(_ownerValue);
        writer.WriteRaw(PdfNamedAction.b("", stringKey));
        writer.WriteRaw(PdfNamedAction.b("", stringKey));
        writer.Write(_userValue);
        writer.WriteRaw(PdfNamedAction.b("", stringKey));
        writer.WriteInteger(PdfNamedAction.b("", stringKey), privileges);
        writer.Write(PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey));
        writer.Write(PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey));
        writer.WriteDictionaryEnd();
        writer.WriteObjectEnd();
    }

    /// <summary>
    /// Encrypts in place with the current object key and returns the same array; a null or empty
    /// buffer is returned unchanged.
    /// </summary>
    internal byte[] EncryptBytes(byte[] buffer)
    {
        if (buffer != null && buffer.Length != 0)
        {
            Prepare();
            EncryptRC4(buffer);
        }
        return buffer;
    }

    /// <summary>
    /// Encrypts only bytes position through position+length-1 in place; the emptiness check looks
    /// at the whole array, not at the requested range.
    /// </summary>
    internal byte[] EncryptSegment(byte[] buffer, int position, int length)
    {
        if (buffer != null && buffer.Length != 0)
        {
            Prepare();
            EncryptRC4(buffer, position, length);
        }
        return buffer;
    }

    internal void EncryptStream(MemoryStream stream)
    {
        if (stream != null && stream.Length != 0)
        {
            Prepare();
            // GetBuffer exposes the stream's internal array, which can be longer than the data, so
            // only the first Length bytes are encrypted and the stream sees the change directly.
            byte[] buffer = stream.GetBuffer();
            EncryptRC4(buffer, 0, (int)stream.Length);
        }
    }

    internal byte[] GetUnicodeBytes(string password)
    {
        // The result is two marker bytes 0xFE 0xFF followed by the UTF-16 big-endian text. The
        // markers are encrypted together with the text, but an empty password yields just the two
        // plain marker bytes.
        byte[] encoded = Encoding.BigEndianUnicode.GetBytes(password);
        byte[] b = new byte[2 + encoded.Length];
        Array.Copy(encoded, 0, b, 2, encoded.Length);
        b[0] = 0xfe;
        b[1] = 0xff;
        if (encoded != null && encoded.Length != 0)
        {
            Prepare();
            EncryptRC4(b, 0, b.Length);
        }
        return b;
    }

    internal byte[] GetUtf8Bytes(string password)
    {
        // Uses the same 0xFE 0xFF prefix and encryption rule as GetUnicodeBytes, but with UTF-8
        // bytes after it.
        byte[] encoding = Encoding.UTF8.GetBytes(password);
        byte[] b = new byte[2 + encoding.Length];
        Array.Copy(encoding, 0, b, 2, encoding.Length);
        b[0] = 0xfe;
        b[1] = 0xff;
        if (encoding != null && encoding.Length != 0)
        {
            Prepare();
            EncryptRC4(b, 0, b.Length);
        }
        return b;
    }

    internal byte[] GetAsciiBytes(string password)
    {
        byte[] encoded = Encoding.ASCII.GetBytes(password);
        if (encoded != null && encoded.Length != 0)
        {
            Prepare();
            EncryptRC4(encoded, 0, encoded.Length);
        }
        return encoded;
    }

    /// <summary>
    /// Computes the owner and user entries of the encryption dictionary.
    /// </summary>
    public void BuildEncryptionEntries()
    {
        // The permission word is fixed here and reused by the key computation below, so the
        // dictionary entry and the key always agree.
        privileges = (int)get_Permissions();
        bool isMD5 = true;
        // An empty owner password falls back to the user password, so a document with no passwords
        // still gets both entries.
        if (get_UserPassword() == null || get_UserPassword().Length == 0)
            set_UserPassword("");
        if (get_OwnerPassword() == null || get_OwnerPassword().Length == 0)
            set_OwnerPassword(get_UserPassword());

        // isMD5 is always true, so -3904 is ORed in; as two's complement this sets bits 6, 7 and
        // 12 through 31. The next line then clears bits 0 and 1.
        privileges |= isMD5 ? -3904 : -64;
        privileges &= ~3;
        byte[] userpad = PadPassword(get_UserPassword());
        byte[] ownerpad = PadPassword(get_OwnerPassword());
        // ComputeOwnerValue hashes with _md5 directly, so it needs a fresh hash state here.
        _md5.Initialize();
        _ownerValue = ComputeOwnerValue(userpad, ownerpad, isMD5);
        byte[] documentId = _documentWriter.FileIdPrimary();
        // Fills _encryptionKey and _userValue. It uses the file ID as it stands at this point, so
        // that ID must not change afterwards.
        ComputeFromUserPassword(documentId, get_UserPassword(), _ownerValue, privileges, isMD5);
    }

    /// <summary>
    /// Returns 1 for the user password, 2 for the owner password and 0 otherwise.
    /// </summary>
    public int ValidatePassword(string password, byte[] documentId)
    {
        // The compute calls overwrite _ownerValue and _userValue, so copies are taken first to
        // keep the stored entries for the comparisons below.
        byte[] oValue = (byte[])_ownerValue.Clone();
        byte[] uValue = (byte[])_userValue.Clone();
        int permissions = privileges;
        int revision = 3;
        if (password == null)
            password = "";
        // revision is fixed at 3, so md5 is true and only the first 16 bytes of the user entry are
        // compared.
        bool md5 = (revision == 3);
        int length = md5 ? 16 : 32;

        ComputeFromUserPassword(documentId, password, oValue, permissions, md5);
        if (CompareUserValue(uValue, length))
            return 1;

        // The stored owner entry is run through ComputeOwnerValue with the padded candidate, and
        // the result is used in place of a padded user password to rebuild the key and user entry.
        ComputeFromOwnerPassword(documentId, password, oValue, permissions, md5);
        if (CompareUserValue(uValue, length))
            return 2;

        ComputeFromUserPassword(documentId, password, oValue, permissions, md5);
        if (CompareUserValue(uValue, length))
            return 1;
        return 0;
    }

    #region Private/internal methods
    /// <summary>
    /// Works like ComputeFromUserPassword, except that the padded password is first recovered from
    /// the owner entry using the candidate password.
    /// </summary>
    private void ComputeFromOwnerPassword(byte[] documentId, string password, byte[] ownerValue, int permissions, bool md5)
    {
        byte[] userpad = ComputeOwnerValue(ownerValue, PadPassword(password), md5);
        ComputeEncryptionKey(documentId, userpad, ownerValue, permissions, md5);
        ComputeUserValue(documentId);
    }

    /// <summary>
    /// Encrypts the padded user password with a key derived from the padded owner password.
    /// </summary>
    private byte[] ComputeOwnerValue(byte[] userpad, byte[] ownerpad, bool md5)
    {
        // On the MD5 path the key is the hash of the padded owner password rehashed 50 times. The
        // 32 padded user bytes are then encrypted 20 times, with round t using that key XORed with
        // t (t = 0..19).
        byte[] result = new byte[32];
        byte[] hash = _md5.ComputeHash(ownerpad);
        if (md5)
        {
            byte[] key = new byte[16];
            for (int i = 0; i < 50; i++)
            {
                hash = _md5.ComputeHash(hash);
            }
            Array.Copy(userpad, 0, result, 0, 32);
            for (int t = 0; t < 20; t++)
            {
                for (int x = 0; x < key.Length; x++)
                {
                    key[x] = (byte)(hash[x] ^ t);
                }
                PrepareKey(key);
                EncryptRC4(result);
            }
        }
        else
        {
            // On the other path the key is the first 5 bytes of a single hash, and the padded user
            // password is encrypted once into result, leaving userpad unchanged.
            PrepareKey(hash, 0, 5);
            EncryptRC4(userpad, result);
        }
        return result;
    }

    /// <summary>
    /// Computes the key for the specified object.
    /// </summary>
    internal void PrepareObjectKey(PdfObject obj)
    {
        byte[] bytes = new byte[5];
        this._md5.Initialize();
        // The hash input is the document key followed by the low three bytes of the object number
        // in little-endian order and two zero bytes. For example, object 300 gives 2C 01 00 00 00.
        bytes[0] = (byte)obj.GetObjectNumber();
        bytes[1] = (byte)(obj.GetObjectNumber() >> 8);
        bytes[2] = (byte)(obj.GetObjectNumber() >> 16);
        bytes[3] = 0;
        bytes[4] = 0;
        this._md5.TransformBlock(this._encryptionKey, 0, this._encryptionKey.Length, this._encryptionKey, 0);
        this._md5.TransformFinalBlock(bytes, 0, bytes.Length);
        this._objectKey = this._md5.Hash;
        this._md5.Initialize();
        // Key length is the document key length plus 5, capped at 16: a 16-byte key gives 21,
        // which becomes 16, and a 5-byte key gives 10.
        this._objectKeyLength = this._encryptionKey.Length + 5;
        if (16 < this._objectKeyLength)
            this._objectKeyLength = 16;
    }

    private void ComputeFromUserPassword(byte[] documentId, string password, byte[] ownerValue, int permissions, bool md5)
    {
        ComputeEncryptionKey(documentId, PadPassword(password), ownerValue, permissions, md5);
        ComputeUserValue(documentId);
    }

    private void ComputeEncryptionKey(byte[] documentId, byte[] userpad, byte[] ownerValue, int permissions, bool md5)
    {
        _ownerValue = ownerValue;
        // 16 bytes when md5 is true, otherwise 5.
        _encryptionKey = new byte[md5 ? 16 : 5];
        _md5.Initialize();
        _md5.TransformBlock(userpad, 0, userpad.Length, userpad, 0);
        _md5.TransformBlock(ownerValue, 0, ownerValue.Length, ownerValue, 0);
        byte[] bytes = new byte[4];
        // The permission word is hashed as four little-endian bytes; for example, -3904
        // (0xFFFFF0C0) gives C0 F0 FF FF.
        bytes[0] = (byte)permissions;
        bytes[1] = (byte)(permissions >> 8);
        bytes[2] = (byte)(permissions >> 16);
        bytes[3] = (byte)(permissions >> 24);
        _md5.TransformBlock(bytes, 0, 4, bytes, 0);
        _md5.TransformBlock(documentId, 0, documentId.Length, documentId, 0);
        // A zero-length final block ends the hash so that Hash becomes readable.
        _md5.TransformFinalBlock(bytes, 0, 0);
        byte[] hash = _md5.Hash;
        _md5.Initialize();
        if (_encryptionKey.Length == 16)
        {
            // Only 16-byte keys get 50 extra rounds of rehashing; a 5-byte key takes the first
            // five bytes of the single hash.
            for (int i = 0; i < 50; i++)
            {
                hash = _md5.ComputeHash(hash);
                _md5.Initialize();
            }
        }
        Array.Copy(hash, 0, _encryptionKey, 0, _encryptionKey.Length);
    }

    private void ComputeUserValue(byte[] documentId)
    {
        if (_encryptionKey.Length == 16)
        {
            // Relies on _md5 being freshly initialized, which ComputeEncryptionKey leaves it.
            _md5.TransformBlock(_encryptionValue, 0, _encryptionValue.Length, _encryptionValue, 0);
            _md5.TransformFinalBlock(documentId, 0, documentId.Length);
            byte[] hash = _md5.Hash;
            _md5.Initialize();
            Array.Copy(hash, 0, _userValue, 0, 16);
            // Only the first 16 bytes carry the encrypted hash; bytes 16 to 31 stay zero, and that
            // is why ValidatePassword compares only 16 bytes.
            for (int k = 16; k < 32; k++)
            {
                _userValue[k] = 0;
            }
            for (int t = 0; t < 20; t++)
            {
                for (int x = 0; x < _encryptionKey.Length; x++)
                {
                    // The hash array is reused as the round key: the document key XORed with the
                    // round number, over 20 rounds.
                    hash[x] = (byte)(_encryptionKey[x] ^ t);
                }
                PrepareKey(hash, 0, _encryptionKey.Length);
                EncryptRC4(_userValue, 0, 16);
            }
        }
        else
        {
            PrepareKey(_encryptionKey);
            // Encrypts the shared padding input into _userValue without changing the source array.
            EncryptRC4(_encryptionValue, _userValue);
        }
    }

    /// <summary>
    /// Pads the password to 32 bytes.
    /// </summary>
    private byte[] PadPassword(string text)
    {
        // Output is always 32 bytes: ASCII bytes of the text cut off at 32, followed by leading
        // bytes of _encryptionValue to fill the rest. For example, a 5-character password keeps 5
        // bytes and takes 27 padding bytes.
        byte[] bytes = new byte[32];
        if (text == null)
        {
            Array.Copy(_encryptionValue, 0, bytes, 0, 32);
        }
        else
        {
            int length = text.Length;
            Array.Copy(Encoding.ASCII.GetBytes(text), 0, bytes, 0, Math.Min(length, 32));
            if (length < 32)
                Array.Copy(_encryptionValue, 0, bytes, length, 32 - length);
        }
        return bytes;
    }

    /// <summary>
    /// Loads the current object key, so PrepareObjectKey must have run for the object whose data is
    /// being encrypted.
    /// </summary>
    private void Prepare()
    {
        PrepareKey(_objectKey, 0, _objectKeyLength);
    }

    private void PrepareKey(byte[] key)
    {
        PrepareKey(key, 0, key.Length);
    }

    /// <summary>
    /// Standard RC4 key scheduling: the state starts as the identity permutation 0..255 and is
    /// mixed with the key bytes, which repeat cyclically through a from offset.
    /// </summary>
    private void PrepareKey(byte[] key, int offset, int length)
    {
        int a = 0;
        int j = 0;
        for (int k = 0; k < 256; k++)
        {
            _hashBuffer[k] = (byte)k;
        }
        for (int k = 0; k < 256; k++)
        {
            j = key[a + offset] + _hashBuffer[k] + j & 255;
            byte tmp = _hashBuffer[k];
            _hashBuffer[k] = _hashBuffer[j];
            _hashBuffer[j] = tmp;
            a = (a + 1) % length;
        }
    }

    private void EncryptRC4(byte[] bytes)
    {
        EncryptRC4(bytes, 0, bytes.Length, bytes);
    }

    private void EncryptRC4(byte[] bytes, int position, int length)
    {
        EncryptRC4(bytes, position, length, bytes);
    }

    private void EncryptRC4(byte[] bytes, byte[] buffer)
    {
        EncryptRC4(bytes, 0, bytes.Length, buffer);
    }

    /// <summary>
    /// Standard RC4 output loop that XORs input bytes into buffer at the same indices; passing the
    /// same array encrypts in place. Because x and y restart at zero on each call, the state must
    /// be reloaded by PrepareKey before each independent encryption.
    /// </summary>
    private void EncryptRC4(byte[] bytes, int position, int length, byte[] buffer)
    {
        length += position;
        int x = 0, y = 0;
        byte z;
        for (int n = position, i = position; n < length; n++)
        {
            x = (x + 1) & 255;
            y = (_hashBuffer[x] + y) & 255;
            z = _hashBuffer[x];
            _hashBuffer[x] = _hashBuffer[y];
            _hashBuffer[y] = z;
            buffer[i] = (byte)(bytes[i] ^ _hashBuffer[(_hashBuffer[x] + _hashBuffer[y]) & 255]);
            i++;
        }
    }

    /// <summary>
    /// Compares the first length bytes of the user entry last computed into _userValue with the
    /// given copy.
    /// </summary>
    private bool CompareUserValue(byte[] userValue, int length)
    {
        for (int k = 0; k < length; k++)
        {
            if (_userValue[k] != userValue[k])
                return false;
        }
        return true;
    }
    #endregion
}
