/*
 * Implements the PDF standard password security handler: it reads an existing encryption
 * dictionary or builds the O/U entries and keys from the passwords, then encrypts or decrypts the
 * bytes of each object. For 40-bit and 128-bit keys it derives a document key with MD5, iterated
 * 50 more times above revision 2, and per-object keys from it, then applies a built-in RC4 or
 * AesCipher. For 256-bit keys it uses a random 32-byte file key, wrapped with SHA-256-derived keys
 * through Rijndael, and encrypts every object with that key directly. Passwords, entries, salts,
 * keys and documentId are cached on the instance, and EnsureKeys rebuilds them only when keysValid
 * is false, which the setters force. The password checks overwrite encryptionKey and, inside
 * ApplyPasswords, temporarily replace documentId.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LanvoDex.Exceptions;
using LanvoDex.Security;

internal class PdfSecurityHandler
{
    #region Fields
    /// <summary>
    /// Key length in bytes for 40-bit keys. EncryptObjectData takes its key-extension branch only
    /// when the document key has exactly this length.
    /// </summary>
    private const int Key40BitLength = 5;

    /// <summary>
    /// Bytes appended to the document key for each object: the three low bytes of the object number
    /// and the two low bytes of the generation.
    /// </summary>
    private const int ObjectKeyExtraLength = 5;

    private const int Key128BitLength = 16;

    private const int Key256BitLength = 32;

    private const int Revision2 = 2;

    private const int Revision3 = 3;

    /// <summary>
    /// Size of the RC4 permutation in cipherState, which the constructors allocate at this length.
    /// </summary>
    private const int Rc4StateSize = 256;

    private const int AesBlockSize = 16;

    /// <summary>
    /// Every padded password is exactly this long. PadPassword truncates longer input and fills
    /// shorter input from passwordPadding.
    /// </summary>
    private const int PaddedPasswordLength = 32;

    /// <summary>
    /// Extra MD5 rounds run by ComputePasswordKey and ComputeEncryptionKey when the revision is
    /// above 2.
    /// </summary>
    private const int Md5Iterations = 50;

    /// <summary>
    /// Revision 3 and later use this many RC4 passes in total: CreateOwnerEntry and
    /// CreateUserEntryRevision3 do one pass with the plain key and then passes with the key XORed
    /// by 1 through 19, and CheckUserPassword undoes them in reverse order.
    /// </summary>
    private const int Rc4Iterations = 20;

    /// <summary>
    /// Filler byte appended four times by ComputeEncryptionKey when encryption is disabled and
    /// written four times into the Perms block.
    /// </summary>
    private const byte PaddingByte = 255;

    internal const byte BitsPerByte = 8;

    /// <summary>
    /// SetPermissions ORs this into the caller's flags before masking. As arithmetic, -3904 is
    /// 0xFFFFF0C0.
    /// </summary>
    private const int DefaultPermissionsFlags = -3904;

    /// <summary>
    /// ANDing with -4 clears the two lowest bits, because -4 has every bit set except bits 0 and 1.
    /// </summary>
    private const int PermissionsFlags = -4;

    /// <summary>
    /// Above revision 2, the permission value is cut to its low 12 bits.
    /// </summary>
    private const int PermissionsBitMask = 4095;

    /// <summary>
    /// Encryption dictionary being read or written. The writer constructor takes it from
    /// GetOrCreateTrailer.
    /// </summary>
    private PdfDictionary ecryptDictionary;

    private PdfArray identifiers;

    private PdfDocumentWriter writer;

    /// <summary>
    /// When false, EnsureKeys regenerates the entries and keys. Setters that change key inputs
    /// clear it; ReadEncryptionDictionary and EnsureKeys set it.
    /// </summary>
    private bool keysValid;

    /// <summary>
    /// Shared MD5 instance, left null if construction fails. A null value makes the password
    /// setters, EnsureKeys and ComputeEncryptionKey throw NotSupportedException.
    /// </summary>
    private MD5CryptoServiceProvider md5;

    /// <summary>
    /// RC4 permutation reached through GetOwnerKey. InitializeRc4State rebuilds it on every
    /// ApplyRc4 call, so no keystream position carries over between calls.
    /// </summary>
    private byte[] cipherState;

    /// <summary>
    /// Document identifier mixed into MD5 key derivation. CreateIndexBytes fills it lazily, and
    /// ApplyPasswords may replace it with the file's identifier.
    /// </summary>
    private byte[] documentId;

    private string userPassword = string.Empty;

    private string ownerPassword = string.Empty;

    /// <summary>
    /// O entry: 32 bytes for MD5 revisions, 48 bytes (32-byte hash followed by a 16-byte salt) for
    /// 256-bit keys.
    /// </summary>
    private byte[] ownerString;

    /// <summary>
    /// U entry, with the same layout rules as ownerString.
    /// </summary>
    private byte[] userString;

    /// <summary>
    /// Document key for 40-bit and 128-bit modes, GetKeyLengthBytes long. The password checks
    /// overwrite it with the key of the candidate password.
    /// </summary>
    private byte[] encryptionKey;

    private PdfEncryptionKeySize keySize = PdfEncryptionKeySize.Key128Bit;

    private PdfPermissionsFlags permissions = PdfPermissionsFlags.Default;

    private int revision;

    private bool hasChanges;

    /// <summary>
    /// Static, so every instance shares one padding sequence. SetPasswordPadding replaces it under
    /// paddingLock.
    /// </summary>
    private static byte[] passwordPadding;

    private static object paddingLock;

    private bool isEncryptMetadata;

    private bool isInitialized;

    /// <summary>
    /// Signed P value written to the dictionary. It is also mixed into key derivation and the Perms
    /// block as four little-endian bytes.
    /// </summary>
    private int permissionValue;

    /// <summary>
    /// Extra bytes hashed into the per-object key when the algorithm is AES.
    /// </summary>
    private static readonly byte[] aesSalt;

    private PdfEncryptionAlgorithm encryptionAlgorithm = PdfEncryptionAlgorithm.RC4;

    /// <summary>
    /// UE, OE and Perms entries, used only with 256-bit keys.
    /// </summary>
    private byte[] userEncryptionKey;

    private byte[] ownerEncryptionKey;

    private byte[] encryptedPermissions;

    /// <summary>
    /// Random 32-byte key for 256-bit mode, created by CreateFileKey or recovered by
    /// DecryptFileKey. The EncryptAes and DecryptAes overloads without a key use it.
    /// </summary>
    private byte[] fileKey;

    /// <summary>
    /// 16-byte salts whose first 8 bytes are the validation salt and last 8 bytes the key salt.
    /// </summary>
    private byte[] userSalt;

    private byte[] ownerSalt;

    private RandomNumberGenerator random = RandomNumberGenerator.Create();

    private SHA256Managed sha256;

    /// <summary>
    /// When false and the revision is above 2, ComputeEncryptionKey appends four 0xFF bytes before
    /// hashing. The writer constructor sets it from EncryptMetadata.
    /// </summary>
    private bool isEncryptionEnabled = true;

    /// <summary>
    /// R and V as read from a dictionary. WriteEncryptionDictionary writes them back when they are
    /// positive and otherwise derives them from keySize.
    /// </summary>
    private int keyRevision;

    private int keyVersion;
    #endregion

    #region Constructors
    static PdfSecurityHandler()
    {
        // The lock must exist before any instance constructor runs, because those constructors
        // call SetPasswordPadding, which locks on it.
        paddingLock = new object();
        aesSalt = new byte[] { 115, 65, 108, 84 };
    }

    /// <summary>
    /// Builds a handler with no dictionary. SetPermissions runs while keySize still holds its
    /// 128-bit default, so GetRevision gives 3 and the 12-bit mask is applied. An MD5 construction
    /// failure is swallowed and leaves md5 null.
    /// </summary>
    internal PdfSecurityHandler()
    {
        SetPasswordPadding(new byte[] { });
        SetOwnerKey(new byte[Rc4StateSize]);
        SetIsEncryptMetadata(true);
        SetPermissions(PdfPermissionsFlags.Default);
        try
        {
            md5 = new MD5CryptoServiceProvider();
        }
        catch
        { }
    }

    /// <summary>
    /// Runs the same initialisation as the parameterless constructor, then loads the trailer
    /// dictionary. A null dictionary returns early with isInitialized still false. Otherwise
    /// ReadEncryptionDictionary sets keysValid, so the stored entries are used instead of
    /// regenerated ones.
    /// </summary>
    internal PdfSecurityHandler(PdfDocumentWriter writer)
    {
        SetPasswordPadding(new byte[] { });
        SetOwnerKey(new byte[Rc4StateSize]);
        SetIsEncryptMetadata(true);
        SetPermissions(PdfPermissionsFlags.Default);
        try
        {
            md5 = new MD5CryptoServiceProvider();
        }
        catch
        { }
        this.writer = writer;
        ecryptDictionary = writer.GetOrCreateTrailer();
        if (ecryptDictionary == null)
        {
            return;
        }
        ReadEncryptionDictionary(ecryptDictionary);
        // The EncryptMetadata value feeds isEncryptionEnabled, which controls the extra padding
        // bytes in ComputeEncryptionKey.
        if (ecryptDictionary.jrx("EncryptMetadata"))
        {
            SetIsEncryptionEnabled((ecryptDictionary.jrm("EncryptMetadata") as PdfBoolean).abfd());
        }
        isInitialized = true;
    }
    #endregion

    #region Properties
    internal PdfDictionary GetEncryptDictionary()
    {
        return ecryptDictionary;
    }

    internal void SetEncryptDictionary(PdfDictionary value)
    {
        ecryptDictionary = value;
    }

    /// <summary>
    /// Reads ID from the catalog. The as-cast returns null when that value is not a PdfArray.
    /// </summary>
    public PdfArray GetDocumentIdentifiers()
    {
        PdfArray result = new PdfArray();
        PdfDictionary catalog = writer.GetCatalog();
        IVisibility value = catalog.jrm("ID");
        result = value as PdfArray;
        return result;
    }

    public string GetFilterName()
    {
        return SecurityHandlers.Standard.ToString();
    }

    public PdfEncryptionKeySize GetKeySize()
    {
        return keySize;
    }

    /// <summary>
    /// Only a real change marks the keys stale, so setting the current size leaves hasChanges
    /// unchanged.
    /// </summary>
    public void SetKeySize(PdfEncryptionKeySize value)
    {
        if (keySize != value)
        {
            keySize = value;
            hasChanges = true;
            keysValid = false;
        }
    }

    public PdfEncryptionAlgorithm GetEncryptionAlgorithm()
    {
        return encryptionAlgorithm;
    }

    public void SetEncryptionAlgorithm(PdfEncryptionAlgorithm value)
    {
        encryptionAlgorithm = value;
    }

    internal PdfPermissionsFlags GetPermissions()
    {
        return permissions;
    }

    /// <summary>
    /// Example: flags with value 0 give (0 | -3904) &amp; -4 = -3904, and above revision 2 that
    /// becomes -3904 &amp; 4095 = 192. GetRevision is read at call time, so changing the key size
    /// afterwards does not recompute permissionValue.
    /// </summary>
    internal void SetPermissions(PdfPermissionsFlags value)
    {
        hasChanges = true;
        permissions = value;
        permissionValue = ((int)permissions | DefaultPermissionsFlags) & PermissionsFlags;
        if (GetRevision() > Revision2)
        {
            permissionValue &= PermissionsBitMask;
        }
        keysValid = false;
    }

    /// <summary>
    /// With revision 0, a 40-bit key gives revision 2 and every other size gives 3.
    /// </summary>
    public int GetRevision()
    {
        if (revision != 0)
        {
            return revision;
        }
        if (GetKeySize() == PdfEncryptionKeySize.Key40Bit)
        {
            return Revision2;
        }
        return Revision3;
    }

    internal string GetUserPassword()
    {
        return userPassword;
    }

    /// <summary>
    /// Rejects null and refuses when MD5 is unavailable. A changed value invalidates the cached
    /// keys, and an equal value leaves the state untouched.
    /// </summary>
    internal void SetUserPassword(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("userPassword");
        }
        if (GetMd5Hasher() == null)
        {
            throw new NotSupportedException("RC4 40bit encryption where no revision number required. ");
        }
        if (userPassword != value)
        {
            hasChanges = true;
            userPassword = value;
            keysValid = false;
        }
    }

    internal string GetOwnerPassword()
    {
        return ownerPassword;
    }

    /// <summary>
    /// Follows the same rules as SetUserPassword.
    /// </summary>
    internal void SetOwnerPassword(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("ownerPassword");
        }
        if (GetMd5Hasher() == null)
        {
            throw new NotSupportedException("RC4 40bit encryption where no revision number required. ");
        }
        if (ownerPassword != value)
        {
            hasChanges = true;
            ownerPassword = value;
            keysValid = false;
        }
    }

    /// <summary>
    /// Caches the bytes in documentId, so key derivation and CreateIdentifierArray see the same
    /// identifier. With no identifier set, they are the sequence 0 through 15.
    /// </summary>
    protected byte[] CreateIndexBytes()
    {
        if (documentId == null)
        {
            documentId = new byte[16];
            for (byte i = 0; i < 16; i++)
            {
                documentId[i] = i;
            }
        }
        return documentId;
    }

    protected byte[] GetOwnerKey()
    {
        return cipherState;
    }

    /// <summary>
    /// Compares references only. The array is stored as given and ApplyRc4 mutates it.
    /// </summary>
    protected void SetOwnerKey(byte[] value)
    {
        if (cipherState != value)
        {
            cipherState = value;
        }
    }

    protected MD5CryptoServiceProvider GetMd5Hasher()
    {
        return md5;
    }

    /// <summary>
    /// Creates SHA-256 lazily. A construction failure is swallowed and returns null.
    /// </summary>
    protected SHA256Managed GetSha256Hasher()
    {
        if (sha256 == null)
        {
            try
            {
                sha256 = new SHA256Managed();
            }
            catch
            {
            }
        }
        return sha256;
    }

    /// <summary>
    /// Encoding.Default depends on the platform, so password bytes for the MD5 modes can differ
    /// between runtimes. The 256-bit paths use UTF-8 instead.
    /// </summary>
    protected Encoding GetTextEncoding()
    {
        return Encoding.Default;
    }

    protected byte[] GetEncryptionKey()
    {
        return encryptionKey;
    }

    protected void SetEncryptionKey(byte[] value)
    {
        if (encryptionKey != value)
        {
            encryptionKey = value;
        }
    }

    internal bool GetIsInitialized()
    {
        return isInitialized;
    }

    internal void SetIsInitialized(bool value)
    {
        isInitialized = value;
    }

    /// <summary>
    /// Returns false whenever metadata encryption is off. Otherwise returns true when the
    /// permissions differ from the default or either password is non-empty.
    /// </summary>
    internal bool IsPasswordProtected()
    {
        PdfPermissionsFlags flags = GetPermissions();
        bool result = flags != PdfPermissionsFlags.Default || ownerPassword.Length > 0 || userPassword.Length > 0;
        if (!isEncryptMetadata)
        {
            return false;
        }
        return result;
    }

    internal void SetIsEncryptMetadata(bool value)
    {
        isEncryptMetadata = value;
    }

    /// <summary>
    /// Both entry getters run EnsureKeys first, so after any setter they reflect the current
    /// passwords and options.
    /// </summary>
    internal byte[] GetUserEntry()
    {
        EnsureKeys();
        return userString;
    }

    internal byte[] GetOwnerEntry()
    {
        EnsureKeys();
        return ownerString;
    }

    internal bool GetHasChanges()
    {
        return hasChanges;
    }

    internal bool GetIsEncryptionEnabled()
    {
        return isEncryptionEnabled;
    }

    internal void SetIsEncryptionEnabled(bool value)
    {
        isEncryptionEnabled = value;
    }

    protected static byte[] GetPasswordPadding()
    {
        return passwordPadding;
    }

    protected static void SetPasswordPadding(byte[] value)
    {
        lock (paddingLock)
        {
            if (passwordPadding != value)
            {
                passwordPadding = value;
            }
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// MemberwiseClone shares every reference, so the arrays below are copied to keep the clone's
    /// RC4 state and entries separate. md5, sha256 and random stay shared. documentId, cipherState,
    /// ownerString and userString must be non-null, because Clone is called on each. The flags
    /// copied at the end override the changes SetPermissions made.
    /// </summary>
    internal PdfSecurityHandler Clone()
    {
        PdfSecurityHandler clone = MemberwiseClone() as PdfSecurityHandler;
        clone.SetKeySize(keySize);
        clone.SetOwnerPassword(GetOwnerPassword());
        clone.SetUserPassword(GetUserPassword());
        clone.SetPermissions(GetPermissions());
        clone.documentId = documentId.Clone() as byte[];
        clone.cipherState = cipherState.Clone() as byte[];
        clone.revision = revision;
        if (encryptionKey != null)
        {
            clone.encryptionKey = encryptionKey.Clone() as byte[];
        }
        clone.cipherState = cipherState.Clone() as byte[];
        clone.ownerString = ownerString.Clone() as byte[];
        clone.userString = userString.Clone() as byte[];
        clone.keysValid = keysValid;
        clone.hasChanges = hasChanges;
        return clone;
    }

    /// <summary>
    /// Requires Filter to be Standard. It then reads P, V, R and the O/U entries, derives key size
    /// and algorithm from Length and V, and marks the loaded entries as current.
    /// </summary>
    internal void ReadEncryptionDictionary(PdfDictionary dictionary)
    {
        int keyLength = 0;
        if (dictionary == null)
        {
            throw new ArgumentNullException("dictionary");
        }
        IVisibility filterValue = PdfDocumentWriter.Dereference(dictionary.jrm("Filter"));
        PdfName filter = filterValue as PdfName;
        if (filter.GetEncodedValue() != "Standard")
        {
            throw new PdfDocumentException("Unsupported security handler: " + filter.GetEncodedValue());
        }
        permissionValue = dictionary.jsb("P");
        permissions = (PdfPermissionsFlags)(permissionValue & 3903);
        // keySize is first cast straight from V, only to choose the default Length below; it is
        // reassigned from the key length afterwards.
        keySize = (PdfEncryptionKeySize)dictionary.jsb("V");
        keyRevision = dictionary.jsb("R");
        keyVersion = dictionary.jsb("V");
        // For V 4, R must also be 4.
        if (keySize == (PdfEncryptionKeySize)4 && (int)keySize != dictionary.jsb("R"))
        {
            throw new PdfDocumentException("Invalid revision of the encryption dictionary.");
        }
        if (keySize == (PdfEncryptionKeySize)5)
        {
            userEncryptionKey = dictionary.jsa("UE").GetByteBuffer();
            ownerEncryptionKey = dictionary.jsa("OE").GetByteBuffer();
            encryptedPermissions = dictionary.jsa("Perms").GetByteBuffer();
        }
        // O and U are read only if not already present. 32 bytes are copied, or 48 for R 5, and
        // Array.Copy throws if the stored string is shorter.
        if (userString == null)
        {
            if (keyRevision != 5)
            {
                userString = new byte[32];
                Array.Copy(dictionary.jsa("U").GetByteBuffer(), 0, userString, 0, 32);
            }
            else
            {
                userString = new byte[48];
                Array.Copy(dictionary.jsa("U").GetByteBuffer(), 0, userString, 0, 48);
            }
        }
        if (ownerString == null)
        {
            if (keyRevision != 5)
            {
                ownerString = new byte[32];
                Array.Copy(dictionary.jsa("O").GetByteBuffer(), 0, ownerString, 0, 32);
            }
            else
            {
                ownerString = new byte[48];
                Array.Copy(dictionary.jsa("O").GetByteBuffer(), 0, ownerString, 0, 48);
            }
        }

        // Without a Length entry, the default follows the V-based keySize: 40, 128, or 256 for
        // anything else.
        if (dictionary.jrx("Length"))
        {
            keyLength = dictionary.jsb("Length");
        }
        else if (keySize == PdfEncryptionKeySize.Key40Bit)
        {
            keyLength = 40;
        }
        else if (keySize == PdfEncryptionKeySize.Key128Bit)
        {
            keyLength = 128;
        }
        else
        {
            keyLength = 256;
        }

        // Examples: Length 128 with V 2 gives 128-bit RC4; V 4 with StdCF CFM V2 gives RC4 and any
        // other CFM gives AES; Length 40 gives 40-bit with the algorithm unchanged; every other
        // length becomes 256-bit.
        if (keyLength == 128 && dictionary.jsb("V") < 4)
        {
            keySize = PdfEncryptionKeySize.Key128Bit;
            encryptionAlgorithm = PdfEncryptionAlgorithm.RC4;
        }
        else if (keyLength == 128 && dictionary.jsb("V") == 4)
        {
            keySize = PdfEncryptionKeySize.Key128Bit;
            PdfDictionary filters = dictionary.jrm("CF") as PdfDictionary;
            PdfDictionary standardFilter = filters.jrm("StdCF") as PdfDictionary;
            PdfName cryptMethod = standardFilter.jrl(new PdfName("CFM")) as PdfName;
            if (cryptMethod.GetEncodedValue() != "V2")
            {
                encryptionAlgorithm = PdfEncryptionAlgorithm.AES;
            }
            else
            {
                encryptionAlgorithm = PdfEncryptionAlgorithm.RC4;
            }
        }
        else if (keyLength == 40)
        {
            keySize = PdfEncryptionKeySize.Key40Bit;
        }
        else
        {
            keySize = PdfEncryptionKeySize.Key256Bit;
        }

        // Since the size was just derived from the length, only the 256-bit case can fail here.
        // For example, Length 64 falls into the 256-bit branch and throws.
        if (keyLength != 0)
        {
            if (keySize == PdfEncryptionKeySize.Key40Bit && keyLength != 40)
            {
                throw new PdfDocumentException("Invalid length of the encryption key.");
            }
            if (keySize == PdfEncryptionKeySize.Key128Bit && keyLength != 128)
            {
                throw new PdfDocumentException("Invalid length of the encryption key.");
            }
            if (keySize == PdfEncryptionKeySize.Key256Bit && keyLength != 256)
            {
                throw new PdfDocumentException("Invalid length of the encryption key.");
            }
        }
        // Marks the loaded entries as current so EnsureKeys does not replace them, and clears
        // hasChanges.
        keysValid = true;
        hasChanges = false;
    }

    /// <summary>
    /// Installs a copy of the identifier as documentId, then tries the password as owner and then
    /// as user. On success documentId stays replaced and encryptionKey holds the derived key. On
    /// failure the previous identifier is restored and encryptionKey is cleared.
    /// </summary>
    internal bool ApplyPasswords(string password, PdfStringObject identifier)
    {
        bool result = false;
        byte[] previousId = null;
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }
        if (identifier == null)
        {
            throw new ArgumentNullException("identifier");
        }
        result = false;
        previousId = documentId;
        documentId = identifier.GetByteBuffer().Clone() as byte[];
        if (CheckOwnerPassword(password))
        {
            ownerPassword = password;
            result = true;
        }
        else if (CheckUserPassword(password))
        {
            userPassword = password;
            result = true;
        }
        else
        {
            encryptionKey = null;
            result = false;
        }
        if (!result)
        {
            documentId = previousId;
        }
        return result;
    }

    /// <summary>
    /// For 256-bit keys, every object uses fileKey with AES and the object number is ignored.
    /// Otherwise it derives a per-object key from the document key, with the generation fixed at 0.
    /// RC4 is symmetric, so encrypt matters only for AES.
    /// </summary>
    internal byte[] EncryptObjectData(long objectNumber, byte[] data, bool encrypt)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (GetKeySize() == PdfEncryptionKeySize.Key256Bit)
        {
            if (encrypt)
            {
                return EncryptAes(data);
            }
            return DecryptAes(data);
        }

        EnsureKeys();
        int generation = 0;
        int keyLength = 0;
        byte[] objectKey = null;
        int index;
        if (GetEncryptionKey().Length != Key40BitLength)
        {
            objectKey = new byte[ObjectKeyExtraLength];
            // Resets the shared MD5 instance so earlier hashing does not leak into this object
            // key.
            GetMd5Hasher().Initialize();
            index = -1;
            // Example: object number 0x012345 yields the bytes 45 23 01 00 00.
            objectKey[++index] = (byte)objectNumber;
            objectKey[++index] = (byte)(objectNumber >> 8);
            objectKey[++index] = (byte)(objectNumber >> 16);
            objectKey[++index] = (byte)generation;
            objectKey[++index] = (byte)(generation >> 8);
            GetMd5Hasher().TransformBlock(GetEncryptionKey(), 0, GetEncryptionKey().Length, GetEncryptionKey(), 0);
            GetMd5Hasher().TransformBlock(objectKey, 0, objectKey.Length, objectKey, 0);
            if (GetEncryptionAlgorithm() == PdfEncryptionAlgorithm.AES)
            {
                GetMd5Hasher().TransformBlock(aesSalt, 0, aesSalt.Length, aesSalt, 0);
            }
            // Finishing with zero bytes completes the hash so that Hash holds the 16-byte digest.
            GetMd5Hasher().TransformFinalBlock(objectKey, 0, 0);
            objectKey = GetMd5Hasher().Hash;
            keyLength = objectKey.Length;
        }
        else
        {
            // 40-bit path: the 5 key bytes plus 5 object bytes give 10 bytes. CreateObjectKey
            // returns the full 16-byte MD5 of them, and keyLength stays 10, so RC4 uses only the
            // first 10 bytes while AES gets all 16.
            objectKey = new byte[GetEncryptionKey().Length + ObjectKeyExtraLength];
            for (int i = 0; i < GetEncryptionKey().Length; i++)
            {
                objectKey[i] = GetEncryptionKey()[i];
            }
            index = GetEncryptionKey().Length - 1;
            objectKey[++index] = (byte)objectNumber;
            objectKey[++index] = (byte)(objectNumber >> 8);
            objectKey[++index] = (byte)(objectNumber >> 16);
            objectKey[++index] = (byte)generation;
            objectKey[++index] = (byte)(generation >> 8);
            keyLength = objectKey.Length;
            objectKey = CreateObjectKey(objectKey);
        }

        keyLength = Math.Min(keyLength, objectKey.Length);
        if (GetEncryptionAlgorithm() != PdfEncryptionAlgorithm.AES)
        {
            return ApplyRc4(data, objectKey, keyLength);
        }
        if (encrypt)
        {
            return EncryptAes(data, objectKey);
        }
        return DecryptAes(data, objectKey);
    }

    /// <summary>
    /// Writes Filter, P, U, O and Length (5, 16 or 32 bytes times 8 gives 40, 128 or 256). Because
    /// the entry getters run EnsureKeys before UE, OE and Perms are written, the 256-bit values are
    /// regenerated first when stale.
    /// </summary>
    internal void WriteEncryptionDictionary(PdfDictionary dictionary)
    {
        dictionary.jrl("Filter", "Standard");
        dictionary.jrl("P", permissionValue);
        dictionary.jru("U", new PdfStringObject(GetUserEntry()));
        dictionary.jru("O", new PdfStringObject(GetOwnerEntry()));
        dictionary.jrl("Length", GetKeyLengthBytes() * BitsPerByte);
        if (encryptionAlgorithm == PdfEncryptionAlgorithm.AES || GetKeySize() == PdfEncryptionKeySize.Key256Bit)
        {
            // For AES or 256-bit keys, R and V default to the keySize value plus 2. The RC4 branch
            // below defaults R to the keySize value plus 1 and V to the keySize value.
            if (keyRevision > 0)
            {
                dictionary.jrl("R", keyRevision);
            }
            else
            {
                dictionary.jrl("R", (int)keySize + 2);
            }
            if (keyVersion > 0)
            {
                dictionary.jrl("V", keyVersion);
            }
            else
            {
                dictionary.jrl("V", (int)keySize + 2);
            }
            dictionary.jrl("StmF", "StdCF");
            dictionary.jrl("StrF", "StdCF");
            dictionary.jru("CF", new PdfDictionary(CreateCryptFilters()));
            if (GetKeySize() == PdfEncryptionKeySize.Key256Bit)
            {
                dictionary.jru("UE", new PdfStringObject(userEncryptionKey));
                dictionary.jru("OE", new PdfStringObject(ownerEncryptionKey));
                dictionary.jru("Perms", new PdfStringObject(encryptedPermissions));
            }
        }
        else
        {
            if (keyRevision > 0)
            {
                dictionary.jrl("R", keyRevision);
            }
            else
            {
                dictionary.jrl("R", (int)keySize + 1);
            }
            if (keyVersion > 0)
            {
                dictionary.jrl("V", keyVersion);
            }
            else
            {
                dictionary.jrl("V", (int)keySize);
            }
        }
        dictionary.jrq(false);
    }

    private byte[] PadPassword(string password)
    {
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }
        byte[] bytes = GetTextEncoding().GetBytes(password);
        return PadPassword(bytes);
    }

    /// <summary>
    /// Example: a 5-byte password keeps its bytes at positions 0 to 4 and takes 27 bytes from the
    /// start of passwordPadding. A 40-byte password is cut to its first 32 bytes. Shorter input
    /// requires passwordPadding to hold at least 32 minus length bytes.
    /// </summary>
    private byte[] PadPassword(byte[] password)
    {
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }
        byte[] result = new byte[PaddedPasswordLength];
        int length = password.Length;
        if (length > 0)
        {
            Array.Copy(password, 0, result, 0, Math.Min(length, PaddedPasswordLength));
        }
        if (length < PaddedPasswordLength)
        {
            Array.Copy(GetPasswordPadding(), 0, result, length, PaddedPasswordLength - length);
        }
        return result;
    }

    private byte[] ApplyRc4(byte[] data, byte[] key)
    {
        return ApplyRc4(data, key, key.Length);
    }

    /// <summary>
    /// RC4 keystream generation over cipherState, XORed into a new array. The state is reset by
    /// InitializeRc4State on every call, so the same key always yields the same keystream, and the
    /// same call both encrypts and decrypts.
    /// </summary>
    private byte[] ApplyRc4(byte[] data, byte[] key, int keyLength)
    {
        byte[] result = new byte[data.Length];
        InitializeRc4State(key, keyLength);
        int length = data.Length;
        int x = 0;
        int y = 0;
        for (int i = 0; i < length; i++)
        {
            x = (x + 1) % Rc4StateSize;
            y = (y + GetOwnerKey()[x]) % Rc4StateSize;
            byte temp = GetOwnerKey()[x];
            GetOwnerKey()[x] = GetOwnerKey()[y];
            GetOwnerKey()[y] = temp;
            int index = (GetOwnerKey()[x] + GetOwnerKey()[y]) % Rc4StateSize;
            byte keyByte = GetOwnerKey()[index];
            result[i] = (byte)(data[i] ^ keyByte);
        }
        return result;
    }

    /// <summary>
    /// Uses a fresh random IV for each call. The cipher output is collected in two writes, the main
    /// part and then the final part.
    /// </summary>
    private byte[] EncryptAes(byte[] data, byte[] key)
    {
        MemoryStream stream = new MemoryStream();
        byte[] buffer = null;
        byte[] iv = CreateInitializationVector();
        AesCipher cipher = new AesCipher(key, iv, true);
        int size = cipher.aqpa(data.Length);
        buffer = new byte[size];
        cipher.aqpa(data, 0, data.Length, buffer, 0);
        stream.Write(buffer, 0, buffer.Length);
        size = cipher.aqpa();
        buffer = new byte[size];
        cipher.aqpb(buffer);
        stream.Write(buffer, 0, buffer.Length);
        stream.Close();
        return stream.ToArray();
    }

    /// <summary>
    /// Treats the first 16 bytes as the IV and the rest as ciphertext; for example, 48 bytes give a
    /// 16-byte IV and 32 bytes of ciphertext. Input shorter than 16 bytes returns an empty array.
    /// The final part is trimmed to the count the cipher reports.
    /// </summary>
    private byte[] DecryptAes(byte[] data, byte[] key)
    {
        MemoryStream stream = new MemoryStream();
        byte[] iv = new byte[AesBlockSize];
        int remaining = data.Length;
        int offset = 0;
        int count = Math.Min(iv.Length - offset, remaining);
        Array.Copy(data, 0, iv, offset, count);
        remaining -= count;
        offset += count;
        if (offset == iv.Length)
        {
            AesCipher cipher = new AesCipher(key, iv, false);
            int size = cipher.aqpa(remaining);
            if (size < 0)
            {
                size = 0;
            }
            byte[] buffer = new byte[size];
            cipher.aqpa(data, offset, remaining, buffer, 0);
            stream.Write(buffer, 0, buffer.Length);
            size = cipher.aqpa();
            buffer = new byte[size];
            remaining = cipher.aqpb(buffer);
            if (buffer.Length == remaining)
            {
                stream.Write(buffer, 0, buffer.Length);
            }
            else
            {
                byte[] tail = new byte[remaining];
                Array.Copy(buffer, 0, tail, 0, remaining);
                stream.Write(tail, 0, tail.Length);
            }
        }
        stream.Close();
        return stream.ToArray();
    }

    private byte[] EncryptAes(byte[] data)
    {
        return EncryptAes(data, fileKey);
    }

    private byte[] DecryptAes(byte[] data)
    {
        return DecryptAes(data, fileKey);
    }

    private byte[] CreateInitializationVector()
    {
        byte[] iv = new byte[AesBlockSize];
        random.GetBytes(iv);
        return iv;
    }

    /// <summary>
    /// RC4 key scheduling. The first keyLength bytes of the key repeat across 256 positions; with
    /// keyLength 10, position 13 takes key[3]. keyLength must be between 1 and key.Length.
    /// </summary>
    private void InitializeRc4State(byte[] key, int keyLength)
    {
        byte[] keyStream = new byte[Rc4StateSize];
        for (int i = 0; i < Rc4StateSize; i++)
        {
            keyStream[i] = key[i % keyLength];
            GetOwnerKey()[i] = (byte)i;
        }
        int j = 0;
        for (int i = 0; i < Rc4StateSize; i++)
        {
            j = (j + GetOwnerKey()[i] + keyStream[i]) % Rc4StateSize;
            byte temp = GetOwnerKey()[i];
            GetOwnerKey()[i] = GetOwnerKey()[j];
            GetOwnerKey()[j] = temp;
        }
    }

    protected internal int GetKeyLengthBytes()
    {
        if (GetKeySize() == PdfEncryptionKeySize.Key40Bit)
        {
            return Key40BitLength;
        }
        if (GetKeySize() == PdfEncryptionKeySize.Key128Bit)
        {
            return Key128BitLength;
        }
        return Key256BitLength;
    }

    /// <summary>
    /// Builds the O entry for MD5 revisions. An RC4 key is derived from the password chosen below,
    /// the padded owner password is encrypted with it, and above revision 2 there are 19 further
    /// passes with the key XORed by 1 through 19.
    /// </summary>
    private byte[] CreateOwnerEntry()
    {
        string password;
        if (GetUserPassword() != null)
        {
            password = GetUserPassword();
        }
        else
        {
            password = GetOwnerPassword();
        }
        byte[] passwordKey = ComputePasswordKey(password);
        byte[] paddedOwner = PadPassword(GetOwnerPassword());
        byte[] entry = ApplyRc4(paddedOwner, passwordKey, passwordKey.Length);
        if (GetRevision() > Revision2)
        {
            byte[] iterationKey = passwordKey;
            for (byte index = 1; index < Rc4Iterations; index++)
            {
                iterationKey = XorKey(passwordKey, index);
                entry = ApplyRc4(entry, iterationKey, iterationKey.Length);
            }
        }
        return entry;
    }

    /// <summary>
    /// Fills ownerSalt with 16 random bytes. The entry is SHA-256 over the password bytes, the
    /// validation salt and userString, followed by both salts, 48 bytes in all. userString must
    /// already be rebuilt, which EnsureKeys does first.
    /// </summary>
    private byte[] CreateOwnerEntry256()
    {
        byte[] validationSalt = new byte[8];
        byte[] keySalt = new byte[8];
        ownerSalt = new byte[16];
        random.GetBytes(ownerSalt);
        byte[] passwordBytes = Encoding.UTF8.GetBytes(userPassword.Normalize(NormalizationForm.FormKC));
        Array.Copy(ownerSalt, 0, validationSalt, 0, 8);
        Array.Copy(ownerSalt, 8, keySalt, 0, 8);
        byte[] data = new byte[passwordBytes.Length + validationSalt.Length + userString.Length];
        Array.Copy(passwordBytes, 0, data, 0, passwordBytes.Length);
        Array.Copy(validationSalt, 0, data, passwordBytes.Length, validationSalt.Length);
        Array.Copy(userString, 0, data, passwordBytes.Length + validationSalt.Length, userString.Length);
        byte[] hash = GetSha256Hasher().ComputeHash(data);
        byte[] entry = new byte[hash.Length + validationSalt.Length + keySalt.Length];
        Array.Copy(hash, 0, entry, 0, hash.Length);
        Array.Copy(validationSalt, 0, entry, hash.Length, validationSalt.Length);
        Array.Copy(keySalt, 0, entry, hash.Length + validationSalt.Length, keySalt.Length);
        return entry;
    }

    /// <summary>
    /// Hashes the password, the key salt from ownerSalt and userString with SHA-256 into an AES-256
    /// CBC key and encrypts fileKey with it. It needs ownerSalt and fileKey, so EnsureKeys calls it
    /// after CreateOwnerEntry256 and CreateFileKey.
    /// </summary>
    private byte[] CreateOwnerEncryptionKey()
    {
        byte[] validationSalt = new byte[8];
        byte[] keySalt = new byte[8];
        byte[] passwordBytes = Encoding.UTF8.GetBytes(userPassword);
        Array.Copy(ownerSalt, 0, validationSalt, 0, 8);
        Array.Copy(ownerSalt, 8, keySalt, 0, 8);
        byte[] data = new byte[passwordBytes.Length + validationSalt.Length + userString.Length];
        Array.Copy(passwordBytes, 0, data, 0, passwordBytes.Length);
        Array.Copy(keySalt, 0, data, passwordBytes.Length, validationSalt.Length);
        Array.Copy(userString, 0, data, passwordBytes.Length + validationSalt.Length, userString.Length);
        byte[] key = GetSha256Hasher().ComputeHash(data);
        Rijndael rijndael = Rijndael.Create();
        rijndael.Mode = CipherMode.CBC;
        rijndael.KeySize = 256;
        rijndael.Key = key;
        rijndael.IV = new byte[16];
        rijndael.Padding = PaddingMode.None;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(fileKey, 0, fileKey.Length);
            return memoryStream.ToArray();
        }
    }

    /// <summary>
    /// MD5 of the padded password, rehashed 50 times above revision 2, then cut to the key length.
    /// For example, a 128-bit key takes the first 16 bytes of the final digest and a 40-bit key the
    /// first 5.
    /// </summary>
    private byte[] ComputePasswordKey(string password)
    {
        byte[] padded = PadPassword(password);
        MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
        hasher.ComputeHash(padded);
        if (GetRevision() > Revision2)
        {
            for (int i = 0; i < Md5Iterations; i++)
            {
                byte[] hash = hasher.Hash;
                hasher.ComputeHash(hash);
            }
        }
        byte[] result = new byte[GetKeyLengthBytes()];
        Array.Copy(hasher.Hash, result, result.Length);
        hasher.Clear();
        return result;
    }

    /// <summary>
    /// Rebuilds the key that wrapped the file key and decrypts OE or UE into fileKey. A set
    /// ownerSalt takes precedence and hashes password, key salt and the first 48 bytes of U;
    /// otherwise userSalt is used with password and key salt only.
    /// </summary>
    private void DecryptFileKey(string password)
    {
        byte[] data;
        byte[] key = null;
        byte[] encryptedKey = null;
        if (ownerSalt != null)
        {
            byte[] validationSalt = new byte[8];
            byte[] keySalt = new byte[8];
            byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
            byte[] userEntry = new byte[48];
            Array.Copy(userString, 0, userEntry, 0, 48);
            Array.Copy(ownerSalt, 0, validationSalt, 0, 8);
            Array.Copy(ownerSalt, 8, keySalt, 0, 8);
            data = new byte[passwordBytes.Length + validationSalt.Length + userEntry.Length];
            Array.Copy(passwordBytes, 0, data, 0, passwordBytes.Length);
            Array.Copy(keySalt, 0, data, passwordBytes.Length, keySalt.Length);
            Array.Copy(userEntry, 0, data, passwordBytes.Length + validationSalt.Length, userEntry.Length);
            key = GetSha256Hasher().ComputeHash(data);
            encryptedKey = ownerEncryptionKey;
        }
        else if (userSalt != null)
        {
            byte[] validationSalt = new byte[8];
            byte[] keySalt = new byte[8];
            byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
            Array.Copy(userSalt, 0, validationSalt, 0, 8);
            Array.Copy(userSalt, 8, keySalt, 0, 8);
            data = new byte[passwordBytes.Length + keySalt.Length];
            Array.Copy(passwordBytes, 0, data, 0, passwordBytes.Length);
            Array.Copy(keySalt, 0, data, passwordBytes.Length, keySalt.Length);
            key = GetSha256Hasher().ComputeHash(data);
            encryptedKey = userEncryptionKey;
        }

        Rijndael rijndael = Rijndael.Create();
        rijndael.Mode = CipherMode.CBC;
        rijndael.KeySize = 256;
        rijndael.Key = key;
        rijndael.IV = new byte[16];
        rijndael.Padding = PaddingMode.None;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndael.CreateDecryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(encryptedKey, 0, encryptedKey.Length);
            fileKey = memoryStream.ToArray();
        }
    }

    /// <summary>
    /// Returns a new array with every byte XORed by value; the input is left unchanged.
    /// </summary>
    private byte[] XorKey(byte[] key, byte value)
    {
        if (key == null)
        {
            throw new ArgumentNullException("key");
        }
        byte[] result = new byte[key.Length];
        for (int i = 0; i < key.Length; i++)
        {
            result[i] = (byte)(key[i] ^ value);
        }
        return result;
    }

    /// <summary>
    /// MD5 over the padded password, the O entry, P as four little-endian bytes and the document
    /// identifier, plus four 0xFF bytes when the revision is above 2 and encryption is disabled. It
    /// is rehashed 50 times above revision 2, and the truncated result is stored in encryptionKey
    /// and returned as the same array.
    /// </summary>
    private byte[] ComputeEncryptionKey(string password, byte[] ownerEntry)
    {
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }
        if (ownerEntry == null)
        {
            throw new ArgumentNullException("ownerEntry");
        }
        byte[] padded = PadPassword(password);
        List<byte> buffer = new List<byte>();
        buffer.AddRange(padded);
        buffer.AddRange(ownerEntry);
        // Example: P = -3904 (0xFFFFF0C0) gives the bytes C0 F0 FF FF.
        byte[] permissionBytes = new byte[] { (byte)permissionValue, (byte)(permissionValue >> 8), (byte)(permissionValue >> 16), (byte)(permissionValue >> 24) };
        buffer.AddRange(permissionBytes);
        buffer.AddRange(CreateIndexBytes());
        if (GetRevision() > Revision2 && !GetIsEncryptionEnabled())
        {
            buffer.Add(PaddingByte);
            buffer.Add(PaddingByte);
            buffer.Add(PaddingByte);
            buffer.Add(PaddingByte);
        }
        byte[] data = buffer.ToArray();
        // md5 serves only as an availability check here; hashing uses a new instance, so the
        // shared one's state is untouched.
        if (GetMd5Hasher() == null)
        {
            throw new NotSupportedException("MD5 hash algorithm is not available.");
        }
        MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
        hasher.ComputeHash(data);
        if (GetRevision() > Revision2)
        {
            for (int i = 0; i < Md5Iterations; i++)
            {
                byte[] hash = hasher.Hash;
                hasher.ComputeHash(hash);
            }
        }
        SetEncryptionKey(new byte[GetKeyLengthBytes()]);
        Array.Copy(hasher.Hash, GetEncryptionKey(), GetEncryptionKey().Length);
        return GetEncryptionKey();
    }

    private void CreateFileKey()
    {
        fileKey = new byte[32];
        random.GetBytes(fileKey);
    }

    /// <summary>
    /// Revision 2 uses the single-pass RC4 form, and every other revision uses the MD5 plus 20-pass
    /// form.
    /// </summary>
    private byte[] CreateUserEntry()
    {
        byte[] entry = null;
        if (GetRevision() == Revision2)
        {
            entry = CreateUserEntryRevision2();
        }
        else
        {
            entry = CreateUserEntryRevision3();
        }
        return entry;
    }

    /// <summary>
    /// Fills userSalt with 16 random bytes. The entry is SHA-256 over the password bytes and the
    /// validation salt, followed by both salts, 48 bytes in all.
    /// </summary>
    private byte[] CreateUserEntry256()
    {
        byte[] validationSalt = new byte[8];
        byte[] keySalt = new byte[8];
        userSalt = new byte[16];
        random.GetBytes(userSalt);
        byte[] passwordBytes = Encoding.UTF8.GetBytes(ownerPassword);
        Array.Copy(userSalt, 0, validationSalt, 0, 8);
        Array.Copy(userSalt, 8, keySalt, 0, 8);
        byte[] data = new byte[passwordBytes.Length + validationSalt.Length];
        Array.Copy(passwordBytes, 0, data, 0, passwordBytes.Length);
        Array.Copy(validationSalt, 0, data, passwordBytes.Length, validationSalt.Length);
        byte[] hash = GetSha256Hasher().ComputeHash(data);
        byte[] entry = new byte[hash.Length + validationSalt.Length + keySalt.Length];
        Array.Copy(hash, 0, entry, 0, hash.Length);
        Array.Copy(validationSalt, 0, entry, hash.Length, validationSalt.Length);
        Array.Copy(keySalt, 0, entry, hash.Length + validationSalt.Length, keySalt.Length);
        return entry;
    }

    /// <summary>
    /// Hashes the password and the key salt from userSalt into an AES-256 CBC key and encrypts
    /// fileKey with it. It needs userSalt and fileKey to be set first.
    /// </summary>
    private byte[] CreateUserEncryptionKey()
    {
        byte[] validationSalt = new byte[8];
        byte[] keySalt = new byte[8];
        byte[] passwordBytes = Encoding.UTF8.GetBytes(ownerPassword);
        Array.Copy(userSalt, 0, validationSalt, 0, 8);
        Array.Copy(userSalt, 8, keySalt, 0, 8);
        byte[] data = new byte[passwordBytes.Length + keySalt.Length];
        Array.Copy(passwordBytes, 0, data, 0, passwordBytes.Length);
        Array.Copy(keySalt, 0, data, passwordBytes.Length, keySalt.Length);
        byte[] key = GetSha256Hasher().ComputeHash(data);
        Rijndael rijndael = Rijndael.Create();
        rijndael.Mode = CipherMode.CBC;
        rijndael.KeySize = 256;
        rijndael.Key = key;
        rijndael.IV = new byte[16];
        rijndael.Padding = PaddingMode.None;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(fileKey, 0, fileKey.Length);
            return memoryStream.ToArray();
        }
    }

    /// <summary>
    /// Builds one 16-byte block: P in little-endian order, four 0xFF bytes, then eight fixed
    /// character bytes. It is encrypted with AES-256 in ECB mode under fileKey; the block is
    /// exactly one AES block, so no padding is needed.
    /// </summary>
    private byte[] CreatePermissionsEntry()
    {
        byte[] block = new byte[16];
        byte[] permissionBytes = new byte[] { (byte)permissionValue, (byte)(permissionValue >> 8), (byte)(permissionValue >> 16), (byte)(permissionValue >> 24) };
        Array.Copy(permissionBytes, 0, block, 0, permissionBytes.Length);
        int length = permissionBytes.Length;
        block[length++] = PaddingByte;
        block[length++] = PaddingByte;
        block[length++] = PaddingByte;
        block[length++] = PaddingByte;
        block[length++] = (byte)'F';
        block[length++] = (byte)'a';
        block[length++] = (byte)'d';
        block[length++] = (byte)'b';
        block[length++] = (byte)'b';
        block[length++] = (byte)'b';
        block[length++] = (byte)'b';
        block[length++] = (byte)'b';
        Rijndael rijndael = Rijndael.Create();
        rijndael.Mode = CipherMode.ECB;
        rijndael.KeySize = 256;
        rijndael.Key = fileKey;
        rijndael.IV = new byte[16];
        rijndael.Padding = PaddingMode.None;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(block, 0, block.Length);
            return memoryStream.ToArray();
        }
    }

    /// <summary>
    /// The revision 2 U entry is the 32 padding bytes RC4-encrypted with the document key.
    /// encryptionKey must already be set by ComputeEncryptionKey.
    /// </summary>
    private byte[] CreateUserEntryRevision2()
    {
        if (GetEncryptionKey() == null)
        {
            throw new ArgumentNullException("encryptionKey");
        }
        byte[] padded = PadPassword(string.Empty);
        byte[] entry = ApplyRc4(padded, GetEncryptionKey());
        return entry;
    }

    /// <summary>
    /// MD5 of the padding bytes plus the document identifier gives 16 bytes. These are
    /// RC4-encrypted with the key and then with the key XORed by 1 through 19, and padded to 32
    /// bytes. CheckOwnerPassword compares only the first 16.
    /// </summary>
    private byte[] CreateUserEntryRevision3()
    {
        if (GetEncryptionKey() == null)
        {
            throw new ArgumentNullException("encryptionKey");
        }
        List<byte> buffer = new List<byte>();
        byte[] padded = PadPassword(string.Empty);
        buffer.AddRange(padded);
        buffer.AddRange(CreateIndexBytes());
        byte[] data = buffer.ToArray();
        MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
        byte[] hash = hasher.ComputeHash(data);
        byte[] truncated = new byte[16];
        Array.Copy(hash, 0, truncated, 0, truncated.Length);
        byte[] entry = ApplyRc4(truncated, GetEncryptionKey());
        byte[] iterationKey = GetEncryptionKey();
        for (byte index = 1; index < Rc4Iterations; index++)
        {
            iterationKey = XorKey(GetEncryptionKey(), index);
            entry = ApplyRc4(entry, iterationKey, iterationKey.Length);
        }
        return PadPassword(entry);
    }

    /// <summary>
    /// The order inside each branch matters. In 256-bit mode the owner entry hashes userString, the
    /// wrapped keys need fileKey, and Perms is encrypted with fileKey. In MD5 mode the document key
    /// hashes the O entry, and the U entry needs that key.
    /// </summary>
    private void EnsureKeys()
    {
        if (keysValid)
        {
            return;
        }
        if (GetKeySize() == PdfEncryptionKeySize.Key256Bit)
        {
            userString = CreateUserEntry256();
            ownerString = CreateOwnerEntry256();
            CreateFileKey();
            userEncryptionKey = CreateUserEncryptionKey();
            ownerEncryptionKey = CreateOwnerEncryptionKey();
            encryptedPermissions = CreatePermissionsEntry();
        }
        else
        {
            if (GetMd5Hasher() == null)
            {
                throw new NotSupportedException("MD5 hash algorithm is not available.");
            }
            ownerString = CreateOwnerEntry();
            encryptionKey = ComputeEncryptionKey(GetOwnerPassword(), ownerString);
            userString = CreateUserEntry();
        }
        keysValid = true;
    }

    /// <summary>
    /// MD5 of the input. Inputs longer than 16 bytes are truncated to the key length plus 5, capped
    /// at 16; for example, a 21-byte input from a 16-byte key gives min(21, 16) = 16. Inputs of 16
    /// bytes or less return the full digest.
    /// </summary>
    private byte[] CreateObjectKey(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int length = data.Length;
        byte[] hash = GetMd5Hasher().ComputeHash(data);
        byte[] result = hash;
        if (length > Key128BitLength)
        {
            int size = Math.Min(GetKeyLengthBytes() + ObjectKeyExtraLength, 16);
            result = new byte[size];
            Array.Copy(hash, 0, result, 0, size);
        }
        return result;
    }

    internal bool IsUserPassword(string password)
    {
        return CheckUserPassword(password);
    }

    internal bool IsOwnerPassword(string password)
    {
        return CheckOwnerPassword(password);
    }

    /// <summary>
    /// For 256-bit keys it checks the password through CheckUserEntry256. Otherwise it derives the
    /// document key from the password and the O entry, rebuilds U, and compares it in full for
    /// revision 2 or by the first 16 bytes otherwise. encryptionKey stays set to the candidate's
    /// key whatever the outcome.
    /// </summary>
    private bool CheckOwnerPassword(string password)
    {
        byte[] entry = null;
        bool result = false;
        if (keySize == PdfEncryptionKeySize.Key256Bit)
        {
            return CheckUserEntry256(password);
        }
        if (ownerString == null)
        {
            EnsureKeys();
        }
        encryptionKey = ComputeEncryptionKey(password, ownerString);
        entry = CreateUserEntry();
        if (GetRevision() == Revision2)
        {
            result = AreEqual(entry, userString);
        }
        else
        {
            result = AreEqual(entry, userString, Key128BitLength);
        }
        return result;
    }

    /// <summary>
    /// Takes the stored hash from bytes 0 to 31 of U and the salt from bytes 32 to 47; the second
    /// copy overwrites the first. SHA-256 of the password and the validation salt must match the
    /// stored hash byte for byte. DecryptFileKey runs whether or not it matched.
    /// </summary>
    private bool CheckUserEntry256(string password)
    {
        byte[] validationSalt = new byte[8];
        byte[] keySalt = new byte[8];
        byte[] storedHash = new byte[32];
        userSalt = new byte[16];
        byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
        Array.Copy(userString, 0, storedHash, 0, storedHash.Length);
        Array.Copy(userString, 0, userSalt, 0, 16);
        Array.Copy(userString, 32, userSalt, 0, 16);
        Array.Copy(userSalt, 0, validationSalt, 0, validationSalt.Length);
        Array.Copy(userSalt, validationSalt.Length, keySalt, 0, keySalt.Length);
        byte[] data = new byte[passwordBytes.Length + validationSalt.Length];
        Array.Copy(passwordBytes, 0, data, 0, passwordBytes.Length);
        Array.Copy(validationSalt, 0, data, passwordBytes.Length, validationSalt.Length);
        byte[] computedHash = GetSha256Hasher().ComputeHash(data);
        bool result = false;
        if (computedHash.Length == storedHash.Length)
        {
            int i = 0;
            for (; i < computedHash.Length; i++)
            {
                if (computedHash[i] != storedHash[i])
                {
                    break;
                }
            }
            if (i == computedHash.Length)
            {
                result = true;
            }
        }
        DecryptFileKey(password);
        return result;
    }

    /// <summary>
    /// Derives an RC4 key from the password and decrypts the O entry to recover a padded password:
    /// one pass at revision 2, or 20 passes with the key XORed by 19 down to 0 otherwise. The
    /// unpadded result must then pass CheckOwnerPassword, and only then are both passwords stored.
    /// </summary>
    private bool CheckUserPassword(string password)
    {
        byte[] entry = null;
        if (keySize == PdfEncryptionKeySize.Key256Bit)
        {
            return CheckOwnerEntry256(password);
        }
        encryptionKey = ComputePasswordKey(password);
        if (ownerString == null)
        {
            EnsureKeys();
        }
        entry = ownerString;
        if (GetRevision() == Revision2)
        {
            entry = ApplyRc4(entry, encryptionKey);
        }
        else if (GetRevision() > Revision2)
        {
            entry = ownerString;
            for (int i = 0; i < Rc4Iterations; i++)
            {
                // Example: i = 0 uses XOR 19 and i = 19 uses XOR 0, the plain key, reversing the
                // order CreateOwnerEntry applied.
                byte[] iterationKey = XorKey(encryptionKey, (byte)(Rc4Iterations - i - 1));
                entry = ApplyRc4(entry, iterationKey);
            }
        }
        // Clears the password-derived key; CheckOwnerPassword below replaces encryptionKey with
        // the document key.
        encryptionKey = null;
        string candidate = UnpadPassword(entry);
        if (!CheckOwnerPassword(candidate))
        {
            return false;
        }
        ownerPassword = candidate;
        userPassword = password;
        return true;
    }

    /// <summary>
    /// Takes the stored hash from bytes 0 to 31 of O and ownerSalt from bytes 32 to 47. It hashes
    /// the password, the validation salt and the first 48 bytes of U, so U must be at least 48
    /// bytes long. DecryptFileKey runs whether or not the hash matched.
    /// </summary>
    private bool CheckOwnerEntry256(string password)
    {
        byte[] validationSalt = new byte[8];
        byte[] keySalt = new byte[8];
        byte[] storedHash = new byte[32];
        ownerSalt = new byte[16];
        byte[] userEntry = new byte[48];
        Array.Copy(userString, 0, userEntry, 0, 48);
        byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
        Array.Copy(ownerString, 0, storedHash, 0, storedHash.Length);
        Array.Copy(ownerString, 32, ownerSalt, 0, 16);
        Array.Copy(ownerSalt, 0, validationSalt, 0, validationSalt.Length);
        Array.Copy(ownerSalt, validationSalt.Length, keySalt, 0, keySalt.Length);
        byte[] data = new byte[passwordBytes.Length + validationSalt.Length + userEntry.Length];
        Array.Copy(passwordBytes, 0, data, 0, passwordBytes.Length);
        Array.Copy(validationSalt, 0, data, passwordBytes.Length, validationSalt.Length);
        Array.Copy(userEntry, 0, data, passwordBytes.Length + validationSalt.Length, userEntry.Length);
        byte[] computedHash = GetSha256Hasher().ComputeHash(data);
        bool result = false;
        if (computedHash.Length == storedHash.Length)
        {
            int i = 0;
            for (; i < computedHash.Length; i++)
            {
                if (computedHash[i] != storedHash[i])
                {
                    break;
                }
            }
            if (i == computedHash.Length)
            {
                result = true;
            }
        }
        DecryptFileKey(password);
        return result;
    }

    /// <summary>
    /// Puts the same identifier object in both slots, so both IDs are always equal.
    /// </summary>
    internal PdfArray CreateIdentifierArray()
    {
        PdfArray array = new PdfArray();
        PdfStringObject identifier = new PdfStringObject(CreateIndexBytes());
        array.Add(identifier);
        array.Add(identifier);
        return array;
    }

    /// <summary>
    /// Cuts the data at the first position where two consecutive bytes equal the first two padding
    /// bytes, then converts the rest as Latin-1. For example, 5 password bytes followed by padding
    /// give length 5. Without a match, all bytes are kept.
    /// </summary>
    private string UnpadPassword(byte[] data)
    {
        int length = data.Length;
        for (int i = 0; i < length; i++)
        {
            if (data[i] == passwordPadding[0] && i < length - 1 && data[i + 1] == passwordPadding[1])
            {
                length = i;
                break;
            }
        }
        return PdfStringObject.BytesToLatin1String(data, length);
    }

    /// <summary>
    /// Two nulls count as equal and a single null as unequal. Different lengths are unequal, and
    /// otherwise the arrays are compared byte by byte.
    /// </summary>
    private bool AreEqual(byte[] first, byte[] second)
    {
        bool result = true;
        if (first == null || second == null)
        {
            result = first == second;
        }
        else if (first.Length != second.Length)
        {
            result = false;
        }
        else
        {
            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                {
                    result = false;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Throws when either array is shorter than count. Arrays of different lengths are unequal even
    /// when their first count bytes match; otherwise only the first count bytes are compared.
    /// </summary>
    private bool AreEqual(byte[] first, byte[] second, int count)
    {
        bool result = true;
        if (first == null || second == null)
        {
            result = first == second;
        }
        else
        {
            if (first.Length < count || second.Length < count)
            {
                throw new ArgumentException("The arrays are shorter than the compared length.");
            }
            if (first.Length != second.Length)
            {
                result = false;
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    if (first[i] != second[i])
                    {
                        result = false;
                        break;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Builds the CF dictionary with a single StdCF filter. Its values depend only on key size:
    /// AESV2 and Length 128 below 256 bits, AESV3 and Length 32 for 256 bits, with AuthEvent
    /// DocOpen in both cases. WriteEncryptionDictionary calls it only for AES or 256-bit keys.
    /// </summary>
    private PdfDictionary CreateCryptFilters()
    {
        PdfDictionary filters = new PdfDictionary();
        PdfDictionary standardFilter = new PdfDictionary();
        if (!standardFilter.jru(new PdfName("CFM")))
        {
            if (GetKeySize() != PdfEncryptionKeySize.Key256Bit)
            {
                standardFilter.jrl(new PdfName("CFM"), new PdfName("AESV2"));
            }
            else
            {
                standardFilter.jrl(new PdfName("CFM"), new PdfName("AESV3"));
            }
        }
        if (!standardFilter.jru(new PdfName("AuthEvent")))
        {
            standardFilter.jrl(new PdfName("AuthEvent"), new PdfName("DocOpen"));
        }
        if (!standardFilter.jru(new PdfName("Length")))
        {
            if (GetKeySize() != PdfEncryptionKeySize.Key256Bit)
            {
                standardFilter.jrl(new PdfName("Length"), new PdfNumber(128));
            }
            else
            {
                standardFilter.jrl(new PdfName("Length"), new PdfNumber(32));
            }
        }
        if (!filters.jru(new PdfName("StdCF")))
        {
            filters.jrl(new PdfName("StdCF"), standardFilter);
        }
        return filters;
    }
    #endregion
}
