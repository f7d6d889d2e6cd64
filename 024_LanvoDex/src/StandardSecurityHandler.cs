/*
 * Implements password-based encryption for a PDF document. It derives the owner and user entries
 * and keys kept in the encryption dictionary, checks passwords when a document is opened, and
 * encrypts or decrypts each object's bytes. On read, the resolver constructor calls
 * ReadEncryptionDictionary to load the stored entries and settle key size and algorithm;
 * TryLoadUserPassword then tries the owner path before the user path and leaves m_userKey or
 * m_fileKey ready for ComputeObjectKey. On write, the setters clear m_entriesComputed, and
 * EnsureEntries rebuilds the entries lazily before GetOwnerEntry, GetUserEntry or
 * WriteEncryptionDictionary read them. The padding array and its lock are static and shared by all
 * instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Security;

/// <summary>
/// Password based standard security handler of a PDF document.
/// </summary>
internal class StandardSecurityHandler
{
    #region Constants

    /// <summary>
    /// Byte lengths returned by GetKeyLength: 5 for 40-bit, 16 for 128-bit and 32 for 256-bit keys.
    /// </summary>
    private const int Key40BitLength = 5;
    /// <summary>
    /// Five bytes are appended for each object: the three low bytes of the object number, then the
    /// two low bytes of the generation.
    /// </summary>
    private const int ObjectKeySuffixLength = 5;
    private const int Key128BitLength = 16;
    private const int Key256BitLength = 32;
    private const int Revision2 = 2;
    private const int Revision3 = 3;
    private const int Rc4TableSize = 256;
    private const int AesBlockSize = 16;
    /// <summary>
    /// Passwords are cut or padded to exactly this many bytes before they are hashed or encrypted.
    /// </summary>
    private const int PaddedPasswordLength = 32;
    /// <summary>
    /// Number of extra MD5 rounds run by ComputeRc4Key and ComputeEncryptionKey when the revision
    /// is above 2.
    /// </summary>
    private const int Md5Iterations = 50;
    /// <summary>
    /// ComputeUserEntry does one RC4 pass and then 19 more with keys XORed with 1 to 19, 20 in all.
    /// AuthenticateUserPassword undoes them with 20 passes XORed with 19 down to 0.
    /// </summary>
    private const int Rc4Iterations = 20;
    /// <summary>
    /// Appended four times to the key input when metadata is not encrypted, and written into bytes
    /// 4 to 7 of the perms block.
    /// </summary>
    private const byte PermissionFill = 255;
    internal const byte BitsPerByte = 8;
    /// <summary>
    /// Worked example for SetPermissions: flags 0 give (0 | -3904) &amp; -4 = -3904, and for
    /// revisions above 2, -3904 &amp; 4095 = 192.
    /// </summary>
    private const int PermissionSetBits = -3904;
    private const int PermissionClearBits = -4;
    private const int PermissionMask = 4095;

    #endregion

    #region Fields

    private PdfDictionary m_dictionary;
    private PdfArray m_identifierArray;
    private ObjectResolver m_resolver;
    /// <summary>
    /// When false, EnsureEntries rebuilds the entries. Every setter that changes an input clears
    /// it, and ReadEncryptionDictionary sets it so that loaded entries are kept.
    /// </summary>
    private bool m_entriesComputed;
    private MD5CryptoServiceProvider m_md5;
    /// <summary>
    /// A single 256-byte RC4 state reused by every RC4 call. InitializeRc4Table overwrites it in
    /// place, so two RC4 operations on one instance cannot run at the same time.
    /// </summary>
    private byte[] m_rc4Table;
    /// <summary>
    /// Identifier bytes mixed into key derivation. TryLoadUserPassword replaces them with the
    /// document identifier, and GetIdentifierSeed fills in a default when none is set.
    /// </summary>
    private byte[] m_identifierSeed;
    private byte[] m_userEntry;
    private byte[] m_ownerEntry;
    /// <summary>
    /// The MD5-derived key of GetKeyLength bytes used for per-object keys. ComputeEncryptionKey
    /// sets it as a side effect, and a failed password check clears it.
    /// </summary>
    private byte[] m_userKey;
    /// <summary>
    /// Zero lets GetRevision derive the revision from the key size.
    /// </summary>
    private int m_revision;
    private bool m_dirty;
    private static byte[] s_padding;
    private static readonly object s_paddingLock = new object();
    /// <summary>
    /// While false, RequiresPassword reports false whatever the passwords and permissions are.
    /// </summary>
    private bool m_updateRequired;
    private bool m_initialized;
    /// <summary>
    /// The signed integer written by WriteEncryptionDictionary. It is fed low byte first into
    /// ComputeEncryptionKey and ComputePerms.
    /// </summary>
    private int m_permissionValue;
    /// <summary>
    /// Four bytes added to the MD5 input only when per-object AES keys are derived.
    /// </summary>
    private static readonly byte[] s_aesSalt = new byte[] { 0x73, 0x41, 0x6C, 0x54 };
    private byte[] m_ownerEncryptionKey;
    private byte[] m_userEncryptionKey;
    /// <summary>
    /// The encrypted 16-byte permissions block used only for 256-bit keys.
    /// </summary>
    private byte[] m_perms;
    /// <summary>
    /// The 32-byte key that encrypts object data directly for 256-bit keys. It is random when
    /// written and recovered by DecryptFileKey when read.
    /// </summary>
    private byte[] m_fileKey;
    /// <summary>
    /// Salts are 16 bytes: the first 8 are the validation salt and the last 8 are the key salt.
    /// </summary>
    private byte[] m_ownerSalt;
    private byte[] m_userSalt;
    private SHA256Managed m_sha256;
    /// <summary>
    /// Values read from the dictionary. When they are positive, WriteEncryptionDictionary writes
    /// them back instead of deriving them from the key size.
    /// </summary>
    private int m_storedRevision;
    private int m_storedVersion;
    private string m_userPassword = string.Empty;
    private string m_ownerPassword = string.Empty;
    private PdfEncryptionKeySize m_keySize = PdfEncryptionKeySize.Key128Bit;
    private PdfPermissionsFlags m_permissions = PdfPermissionsFlags.Default;
    private PdfEncryptionAlgorithm m_algorithm = PdfEncryptionAlgorithm.RC4;
    private RandomNumberGenerator m_random = RandomNumberGenerator.Create();
    /// <summary>
    /// When false and the revision is above 2, ComputeEncryptionKey appends four fill bytes to the
    /// hash input, so the derived key changes.
    /// </summary>
    private bool m_canEncrypt = true;

    #endregion

    #region Constructors

    /// <summary>
    /// Creates a handler for a new document with default settings. If MD5 cannot be created, m_md5
    /// stays null, and the password setters and EnsureEntries then throw NotSupportedException.
    /// </summary>
    internal StandardSecurityHandler()
    {
        // This replaces the static padding, so constructing any handler changes the padding seen
        // by every instance.
        SetPadding(new byte[0]);
        SetRc4Table(new byte[256]);
        SetUpdateRequired(true);
        // At this point the key size is still 128-bit, so GetRevision returns 3 and the 4095 mask
        // is applied.
        SetPermissions(PdfPermissionsFlags.Default);
        try
        {
            m_md5 = new MD5CryptoServiceProvider();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Creates a handler bound to an existing document. When the resolver yields no encryption
    /// dictionary, it returns early with defaults and stays uninitialized.
    /// </summary>
    internal StandardSecurityHandler(ObjectResolver resolver)
    {
        SetPadding(new byte[0]);
        SetRc4Table(new byte[256]);
        SetUpdateRequired(true);
        SetPermissions(PdfPermissionsFlags.Default);
        try
        {
            m_md5 = new MD5CryptoServiceProvider();
        }
        catch
        {
        }

        m_resolver = resolver;
        m_dictionary = resolver.aibi();
        if (m_dictionary == null)
            return;

        ReadEncryptionDictionary(m_dictionary);
        // The stored metadata flag feeds CanEncrypt, which ComputeEncryptionKey uses when deriving
        // the key.
        if (m_dictionary.ContainsKey2("EncryptMetadata"))
        {
            SetCanEncrypt((m_dictionary.kiu("EncryptMetadata") as PdfBooleanObject).abwv());
        }
        // Set only after the dictionary has been read without throwing.
        m_initialized = true;
    }

    #endregion

    #region Properties

    internal PdfDictionary GetDictionary()
    {
        return m_dictionary;
    }

    internal void SetDictionary(PdfDictionary value)
    {
        m_dictionary = value;
    }

    /// <summary>
    /// Reads the identifier from the trailer through the resolver. The result is null when the
    /// trailer entry is not an array.
    /// </summary>
    public PdfArray GetIdentifier()
    {
        PdfArray identifier = new PdfArray();
        PdfDictionary trailer = m_resolver.aibf();
        PdfObject value = trailer.kiu(PdfNamedAction.b("", 14));
        identifier = value as PdfArray;
        return identifier;
    }

    public string GetFilterName()
    {
        return SecurityHandlers.Standard.ToString();
    }

    public PdfEncryptionKeySize GetKeySize()
    {
        return m_keySize;
    }

    /// <summary>
    /// Only a real change clears m_entriesComputed, so setting the same size keeps the entries
    /// already computed.
    /// </summary>
    public void SetKeySize(PdfEncryptionKeySize value)
    {
        if (m_keySize != value)
        {
            m_keySize = value;
            m_dirty = true;
            m_entriesComputed = false;
        }
    }

    public PdfEncryptionAlgorithm GetAlgorithm()
    {
        return m_algorithm;
    }

    /// <summary>
    /// Unlike the other setters, this leaves the entries valid. The algorithm only affects
    /// per-object keys and the branch taken by WriteEncryptionDictionary.
    /// </summary>
    public void SetAlgorithm(PdfEncryptionAlgorithm value)
    {
        m_algorithm = value;
    }

    internal PdfPermissionsFlags GetPermissions()
    {
        return m_permissions;
    }

    internal void SetPermissions(PdfPermissionsFlags value)
    {
        m_dirty = true;
        m_permissions = value;
        // Forces on the bits of PermissionSetBits and clears the two lowest bits. See the worked
        // example at the constants.
        m_permissionValue = ((int)m_permissions | PermissionSetBits) & PermissionClearBits;
        // The mask depends on the key size at the moment of the call. A later SetKeySize does not
        // recompute m_permissionValue.
        if (GetRevision() > 2)
        {
            m_permissionValue &= PermissionMask;
        }
        m_entriesComputed = false;
    }

    /// <summary>
    /// A nonzero m_revision wins. Otherwise a 40-bit size gives 2 and any other size gives 3,
    /// including 256-bit.
    /// </summary>
    public int GetRevision()
    {
        if (m_revision != 0)
            return m_revision;
        if (GetKeySize() == PdfEncryptionKeySize.Key40Bit)
            return 2;
        return 3;
    }

    internal string GetUserPassword()
    {
        return m_userPassword;
    }

    /// <summary>
    /// Null is rejected, and so is any value when MD5 is unavailable, whatever the key size. An
    /// equal value leaves the dirty and computed flags untouched.
    /// </summary>
    internal void SetUserPassword(string value)
    {
        if (value == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        if (GetMd5() == null)
            throw new NotSupportedException(PdfNamedAction.b("", 3));

        if (m_userPassword != value)
        {
            m_dirty = true;
            m_userPassword = value;
            m_entriesComputed = false;
        }
    }

    internal string GetOwnerPassword()
    {
        return m_ownerPassword;
    }

    internal void SetOwnerPassword(string value)
    {
        if (value == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        if (GetMd5() == null)
            throw new NotSupportedException(PdfNamedAction.b("", 3));

        if (m_ownerPassword != value)
        {
            m_dirty = true;
            m_ownerPassword = value;
            m_entriesComputed = false;
        }
    }

    /// <summary>
    /// When no document identifier has been loaded, the seed is lazily filled with the bytes 0 to
    /// 15 and then reused.
    /// </summary>
    protected byte[] GetIdentifierSeed()
    {
        if (m_identifierSeed == null)
        {
            m_identifierSeed = new byte[16];
            for (byte i = 0; i < 16; i++)
            {
                m_identifierSeed[i] = i;
            }
        }
        return m_identifierSeed;
    }

    protected byte[] GetRc4Table()
    {
        return m_rc4Table;
    }

    protected void SetRc4Table(byte[] value)
    {
        if (m_rc4Table != value)
        {
            m_rc4Table = value;
        }
    }

    protected MD5CryptoServiceProvider GetMd5()
    {
        return m_md5;
    }

    /// <summary>
    /// Created lazily. If construction fails, this returns null and tries again on the next call.
    /// </summary>
    protected SHA256Managed GetSha256()
    {
        if (m_sha256 == null)
        {
            try
            {
                m_sha256 = new SHA256Managed();
            }
            catch
            {
            }
        }
        return m_sha256;
    }

    /// <summary>
    /// The platform default encoding turns legacy passwords into bytes, so non-ASCII passwords
    /// depend on the machine's code page.
    /// </summary>
    protected Encoding GetEncoding()
    {
        return Encoding.Default;
    }

    protected byte[] GetUserKey()
    {
        return m_userKey;
    }

    protected void SetUserKey(byte[] value)
    {
        if (m_userKey != value)
        {
            m_userKey = value;
        }
    }

    internal bool IsInitialized()
    {
        return m_initialized;
    }

    internal void SetInitialized(bool value)
    {
        m_initialized = value;
    }

    /// <summary>
    /// True when the permissions differ from the default or either password is non-empty. Example:
    /// default flags, empty owner password and user password "a" give true, unless m_updateRequired
    /// is false.
    /// </summary>
    internal bool RequiresPassword()
    {
        PdfPermissionsFlags permissions = GetPermissions();
        bool required;
        if (permissions != PdfPermissionsFlags.Default || m_ownerPassword.Length > 0)
            required = true;
        else
            required = m_userPassword.Length > 0;

        if (!m_updateRequired)
            return false;
        return required;
    }

    internal void SetUpdateRequired(bool value)
    {
        m_updateRequired = value;
    }

    /// <summary>
    /// Forces EnsureEntries first, so this may rebuild every entry, and for 256-bit keys a new
    /// random file key.
    /// </summary>
    internal byte[] GetOwnerEntry()
    {
        EnsureEntries();
        return m_ownerEntry;
    }

    internal byte[] GetUserEntry()
    {
        EnsureEntries();
        return m_userEntry;
    }

    internal bool IsDirty()
    {
        return m_dirty;
    }

    internal bool CanEncrypt()
    {
        return m_canEncrypt;
    }

    internal void SetCanEncrypt(bool value)
    {
        m_canEncrypt = value;
    }

    protected static byte[] GetPadding()
    {
        return s_padding;
    }

    /// <summary>
    /// The lock serializes replacing the shared array. GetPadding reads the field without taking
    /// the lock.
    /// </summary>
    protected static void SetPadding(byte[] value)
    {
        lock (s_paddingLock)
        {
            if (s_padding != value)
            {
                s_padding = value;
            }
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Makes an independent copy. MemberwiseClone shares the array references, so the arrays are
    /// cloned again below to keep the copy's RC4 state and keys separate.
    /// </summary>
    internal StandardSecurityHandler Clone5()
    {
        StandardSecurityHandler clone = MemberwiseClone() as StandardSecurityHandler;
        clone.SetKeySize(m_keySize);
        clone.SetOwnerPassword(GetOwnerPassword());
        clone.SetUserPassword(GetUserPassword());
        // SetPermissions always marks the clone dirty and clears m_entriesComputed, even for equal
        // flags. The flags are restored from the original at the end.
        clone.SetPermissions(GetPermissions());
        clone.m_identifierSeed = m_identifierSeed.Clone() as byte[];
        clone.m_rc4Table = m_rc4Table.Clone() as byte[];
        clone.m_revision = m_revision;
        if (m_userKey != null)
        {
            clone.m_userKey = m_userKey.Clone() as byte[];
        }
        clone.m_rc4Table = m_rc4Table.Clone() as byte[];
        clone.m_userEntry = m_userEntry.Clone() as byte[];
        clone.m_ownerEntry = m_ownerEntry.Clone() as byte[];
        // Restores the flags changed by SetPermissions, so the clone reuses the copied entries
        // instead of recomputing them.
        clone.m_entriesComputed = m_entriesComputed;
        clone.m_dirty = m_dirty;
        return clone;
    }

    /// <summary>
    /// Reads the encryption settings from the encryption dictionary.
    /// </summary>
    internal void ReadEncryptionDictionary(PdfDictionary dictionary)
    {
        // A null dictionary throws before any field changes. Later failures can leave some fields
        // already loaded.
        if (dictionary == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));

        // The filter value is resolved through the resolver before its name is compared. Any other
        // name throws, with the name added to the message.
        PdfObject filterObject = ObjectResolver.aibd(dictionary.kiu(PdfNamedAction.b("", 4)));
        PdfName filter = filterObject as PdfName;
        if (filter.aeee() != PdfNamedAction.b("", 4))
            throw new PdfDocumentException(PdfNamedAction.b("", 4) + filter.aeee());

        m_permissionValue = dictionary.GetInt(PdfNamedAction.b("", 4));
        // 3903 is the bitwise complement of PermissionSetBits (-3904), so the bits that
        // SetPermissions forces on are stripped here. A stored -3904 yields flags 0.
        m_permissions = (PdfPermissionsFlags)(m_permissionValue & 3903);
        m_keySize = (PdfEncryptionKeySize)dictionary.GetInt(PdfNamedAction.b("", 4));
        m_storedRevision = dictionary.GetInt(PdfNamedAction.b("", 4));
        m_storedVersion = dictionary.GetInt(PdfNamedAction.b("", 4));

        // For a stored size value of 4, a second integer entry must match it or the document is
        // rejected.
        if (m_keySize == (PdfEncryptionKeySize)4 && (int)m_keySize != dictionary.GetInt(PdfNamedAction.b("", 4)))
            throw new PdfDocumentException(PdfNamedAction.b("", 4));

        // A size value of 5 loads the three extra strings used by the 256-bit path.
        if (m_keySize == (PdfEncryptionKeySize)5)
        {
            m_ownerEncryptionKey = dictionary.GetPdfString(PdfNamedAction.b("", 4)).mqt();
            m_userEncryptionKey = dictionary.GetPdfString(PdfNamedAction.b("", 4)).mqt();
            m_perms = dictionary.GetPdfString(PdfNamedAction.b("", 4)).mqt();
        }

        // Entries already set are kept. Stored revision 5 takes 48 bytes and any other takes 32.
        // Array.Copy throws if the stored string is shorter.
        if (m_ownerEntry == null)
        {
            if (m_storedRevision == 5)
            {
                m_ownerEntry = new byte[48];
                Array.Copy(dictionary.GetPdfString(PdfNamedAction.b("", 4)).mqt(), 0, m_ownerEntry, 0, 48);
            }
            else
            {
                m_ownerEntry = new byte[32];
                Array.Copy(dictionary.GetPdfString(PdfNamedAction.b("", 4)).mqt(), 0, m_ownerEntry, 0, 32);
            }
        }

        if (m_userEntry == null)
        {
            if (m_storedRevision == 5)
            {
                m_userEntry = new byte[48];
                Array.Copy(dictionary.GetPdfString(PdfNamedAction.b("", 4)).mqt(), 0, m_userEntry, 0, 48);
            }
            else
            {
                m_userEntry = new byte[32];
                Array.Copy(dictionary.GetPdfString(PdfNamedAction.b("", 4)).mqt(), 0, m_userEntry, 0, 32);
            }
        }

        // An explicit length entry wins. Otherwise the length in bits comes from the key size read
        // above.
        int keyLength;
        if (dictionary.ContainsKey2(PdfNamedAction.b("", 4)))
            keyLength = dictionary.GetInt(PdfNamedAction.b("", 4));
        else if (m_keySize == PdfEncryptionKeySize.Key40Bit)
            keyLength = 40;
        else if (m_keySize == PdfEncryptionKeySize.Key128Bit)
            keyLength = 128;
        else
            keyLength = 256;

        // Settles key size and algorithm. 128 bits with the second integer below 4 means RC4. When
        // it equals 4, the method name of the standard crypt filter chooses between RC4 and AES.
        // 40 stays 40-bit, and anything else becomes 256-bit.
        if (keyLength == 128 && dictionary.GetInt(PdfNamedAction.b("", 4)) < 4)
        {
            m_keySize = PdfEncryptionKeySize.Key128Bit;
            m_algorithm = PdfEncryptionAlgorithm.RC4;
        }
        else if (keyLength == 128 && dictionary.GetInt(PdfNamedAction.b("", 4)) == 4)
        {
            m_keySize = PdfEncryptionKeySize.Key128Bit;
            PdfDictionary cryptFilters = dictionary.kiu(PdfNamedAction.b("", 4)) as PdfDictionary;
            PdfDictionary standardFilter = cryptFilters.kiu(PdfNamedAction.b("", 4)) as PdfDictionary;
            PdfName method = standardFilter.kis(new PdfName(PdfNamedAction.b("", 4))) as PdfName;
            if (method.aeee() == PdfNamedAction.b("", 4))
                m_algorithm = PdfEncryptionAlgorithm.RC4;
            else
                m_algorithm = PdfEncryptionAlgorithm.AES;
        }
        else if (keyLength == 40)
        {
            m_keySize = PdfEncryptionKeySize.Key40Bit;
        }
        else
        {
            m_keySize = PdfEncryptionKeySize.Key256Bit;
        }

        // Only the last branch can fail. A length of 192 maps to 256-bit and 192 is not 256, so it
        // throws. A length of 0 skips the check.
        if (keyLength != 0)
        {
            if (m_keySize == PdfEncryptionKeySize.Key40Bit && keyLength != 40)
                throw new PdfDocumentException(PdfNamedAction.b("", 4));
            if (m_keySize == PdfEncryptionKeySize.Key128Bit && keyLength != 128)
                throw new PdfDocumentException(PdfNamedAction.b("", 4));
            if (m_keySize == PdfEncryptionKeySize.Key256Bit && keyLength != 256)
                throw new PdfDocumentException(PdfNamedAction.b("", 4));
        }

        // Marking the entries as computed stops EnsureEntries from replacing the values just
        // loaded.
        m_entriesComputed = true;
        m_dirty = false;
    }

    /// <summary>
    /// Tries to open the document with the given password and document identifier.
    /// </summary>
    internal bool TryLoadUserPassword(string password, PdfString identifier)
    {
        // The document identifier must be in place before either check, because it is part of key
        // derivation.
        if (password == null)
            throw new ArgumentNullException("password");
        if (identifier == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 14));

        bool result = false;
        byte[] previousSeed = m_identifierSeed;
        m_identifierSeed = identifier.mqt().Clone() as byte[];
        // The owner check comes first. The user check also ends in an owner check, using the owner
        // password it recovers.
        if (AuthenticateOwnerPassword(password))
        {
            m_ownerPassword = password;
            result = true;
        }
        else if (AuthenticateUserPassword(password))
        {
            m_userPassword = password;
            result = true;
        }
        else
        {
            m_userKey = null;
            result = false;
        }

        if (!result)
        {
            // On failure the previous seed is restored. On success the document identifier stays
            // as the seed for later object keys.
            m_identifierSeed = previousSeed;
        }
        return result;
    }

    /// <summary>
    /// Encrypts or decrypts the data of an object.
    /// </summary>
    internal byte[] ComputeObjectKey(long objectNumber, byte[] data, bool encrypt)
    {
        // For 256-bit keys every object uses m_fileKey directly with no per-object step. It is
        // null until a password check or EnsureEntries has set it.
        if (data == null)
            throw new ArgumentNullException("data");

        if (GetKeySize() == PdfEncryptionKeySize.Key256Bit)
        {
            if (encrypt)
                return EncryptAes256(data);
            return DecryptAes256(data);
        }

        EnsureEntries();
        // The generation is always 0 here, so the last two suffix bytes are always zero.
        int generation = 0;
        int keyLength = 0;
        byte[] objectKey = null;
        // A 5-byte user key means 40-bit. Key and suffix form a 10-byte buffer, and
        // ComputeObjectHash returns the whole 16-byte MD5, but keyLength stays 10, so RC4 uses
        // only its first 10 bytes.
        if (GetUserKey().Length == 5)
        {
            objectKey = new byte[GetUserKey().Length + ObjectKeySuffixLength];
            int userKeyLength = GetUserKey().Length;
            for (int i = 0; i < userKeyLength; i++)
            {
                objectKey[i] = GetUserKey()[i];
            }
            int index = GetUserKey().Length - 1;
            // Example: object 0x012345 contributes 0x45, 0x23, 0x01 and then two zero generation
            // bytes.
            objectKey[++index] = (byte)objectNumber;
            objectKey[++index] = (byte)(objectNumber >> 8);
            objectKey[++index] = (byte)(objectNumber >> 16);
            objectKey[++index] = (byte)generation;
            objectKey[++index] = (byte)(generation >> 8);
            keyLength = objectKey.Length;
            objectKey = ComputeObjectHash(objectKey);
        }
        else
        {
            objectKey = new byte[ObjectKeySuffixLength];
            // The shared MD5 instance is reset before the user key, the suffix and, for AES, the
            // salt are streamed into it.
            GetMd5().Initialize();
            int index = -1;
            objectKey[++index] = (byte)objectNumber;
            objectKey[++index] = (byte)(objectNumber >> 8);
            objectKey[++index] = (byte)(objectNumber >> 16);
            objectKey[++index] = (byte)generation;
            objectKey[++index] = (byte)(generation >> 8);
            GetMd5().TransformBlock(GetUserKey(), 0, GetUserKey().Length, GetUserKey(), 0);
            GetMd5().TransformBlock(objectKey, 0, objectKey.Length, objectKey, 0);
            if (GetAlgorithm() == PdfEncryptionAlgorithm.AES)
            {
                GetMd5().TransformBlock(s_aesSalt, 0, s_aesSalt.Length, s_aesSalt, 0);
            }
            // A zero-length final block completes the hash of everything streamed in.
            GetMd5().TransformFinalBlock(objectKey, 0, 0);
            objectKey = GetMd5().Hash;
            keyLength = objectKey.Length;
        }

        // Caps the RC4 key length at the bytes actually produced: 10 for 40-bit and 16 otherwise.
        keyLength = Math.Min(keyLength, objectKey.Length);
        // RC4 is symmetric, so the encrypt flag only matters for AES.
        if (GetAlgorithm() != PdfEncryptionAlgorithm.AES)
            return EncryptRc4(data, objectKey, keyLength);
        if (encrypt)
            return EncryptAes(data, objectKey);
        return DecryptAes(data, objectKey);
    }

    /// <summary>
    /// Writes the encryption settings into the encryption dictionary.
    /// </summary>
    internal void WriteEncryptionDictionary(PdfDictionary dictionary)
    {
        // The owner and user entries are read through getters that force EnsureEntries, so writing
        // can trigger key generation.
        dictionary.SetName(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
        dictionary.SetInteger(PdfNamedAction.b("", 17), m_permissionValue);
        dictionary.SetValue(PdfNamedAction.b("", 17), (PdfObject)new PdfString(GetOwnerEntry()));
        dictionary.SetValue(PdfNamedAction.b("", 17), (PdfObject)new PdfString(GetUserEntry()));
        // Key length in bits: 5 × 8 = 40, 16 × 8 = 128 and 32 × 8 = 256.
        dictionary.SetInteger(PdfNamedAction.b("", 17), GetKeyLength() * 8);

        // AES or 256-bit output adds crypt filters and values derived from the key-size number
        // plus 2, unless stored values exist.
        if (m_algorithm == PdfEncryptionAlgorithm.AES || GetKeySize() == PdfEncryptionKeySize.Key256Bit)
        {
            if (m_storedRevision > 0)
                dictionary.SetInteger(PdfNamedAction.b("", 17), m_storedRevision);
            else
                dictionary.SetInteger(PdfNamedAction.b("", 17), (int)m_keySize + 2);

            if (m_storedVersion > 0)
                dictionary.SetInteger(PdfNamedAction.b("", 17), m_storedVersion);
            else
                dictionary.SetInteger(PdfNamedAction.b("", 17), (int)m_keySize + 2);

            dictionary.SetName(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
            dictionary.SetName(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
            dictionary.SetValue(PdfNamedAction.b("", 17), (PdfObject)new PdfDictionary(CreateCryptFilters()));

            if (GetKeySize() == PdfEncryptionKeySize.Key256Bit)
            {
                // These three strings exist only after EnsureEntries or a 256-bit load.
                // EnsureEntries has already run through the entry getters above.
                dictionary.SetValue(PdfNamedAction.b("", 17), (PdfObject)new PdfString(m_ownerEncryptionKey));
                dictionary.SetValue(PdfNamedAction.b("", 17), (PdfObject)new PdfString(m_userEncryptionKey));
                dictionary.SetValue(PdfNamedAction.b("", 17), (PdfObject)new PdfString(m_perms));
            }
        }
        else
        {
            // RC4 output writes values derived from the key-size number, plus 1 and plus 0, unless
            // stored values exist.
            if (m_storedRevision > 0)
                dictionary.SetInteger(PdfNamedAction.b("", 17), m_storedRevision);
            else
                dictionary.SetInteger(PdfNamedAction.b("", 17), (int)m_keySize + 1);

            if (m_storedVersion > 0)
                dictionary.SetInteger(PdfNamedAction.b("", 17), m_storedVersion);
            else
                dictionary.SetInteger(PdfNamedAction.b("", 17), (int)m_keySize);
        }

        // Marks the dictionary as not loaded once every entry has been written.
        dictionary.IsLoaded(false);
    }

    protected internal int GetKeyLength()
    {
        if (GetKeySize() == PdfEncryptionKeySize.Key40Bit)
            return Key40BitLength;
        if (GetKeySize() == PdfEncryptionKeySize.Key128Bit)
            return Key128BitLength;
        return Key256BitLength;
    }

    /// <summary>
    /// Unlike TryLoadUserPassword, these wrappers leave the identifier seed unchanged and reject
    /// nothing in advance.
    /// </summary>
    internal bool TryOpenWithPassword(string password)
    {
        return AuthenticateUserPassword(password);
    }

    internal bool CheckOwnerPassword(string password)
    {
        return AuthenticateOwnerPassword(password);
    }

    internal PdfArray CreateIdentifierArray()
    {
        PdfArray identifier = new PdfArray();
        // A single PdfString built from the seed is added twice, so both array slots hold the same
        // object.
        PdfString seed = new PdfString(GetIdentifierSeed());
        identifier.Add(seed);
        identifier.Add(seed);
        return identifier;
    }

    #endregion

    #region Password padding

    /// <summary>
    /// Legacy passwords are encoded with GetEncoding before padding. The 256-bit path uses UTF-8
    /// instead.
    /// </summary>
    private byte[] PadPassword(string password)
    {
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 19));

        byte[] passwordBytes = GetEncoding().GetBytes(password);
        return PadPassword(passwordBytes);
    }

    /// <summary>
    /// A 5-byte password keeps bytes 0 to 4 and takes the first 27 padding bytes after them. A
    /// 40-byte password is cut to 32 and gets no padding.
    /// </summary>
    private byte[] PadPassword(byte[] password)
    {
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 12));

        byte[] padded = new byte[PaddedPasswordLength];
        int length = password.Length;
        if (length > 0)
        {
            Array.Copy(password, 0, padded, 0, Math.Min(length, PaddedPasswordLength));
        }
        if (length < PaddedPasswordLength)
        {
            Array.Copy(GetPadding(), 0, padded, length, PaddedPasswordLength - length);
        }
        return padded;
    }

    /// <summary>
    /// Reverses PadPassword. The password ends at the first pair of bytes equal to the first two
    /// padding bytes, and a string with no such pair is kept whole.
    /// </summary>
    private string GetPasswordFromBytes(byte[] data)
    {
        int length = data.Length;
        for (int i = 0; i < length; i++)
        {
            if (data[i] == s_padding[0] && i < length - 1 && data[i + 1] == s_padding[1])
            {
                length = i;
                break;
            }
        }
        return PdfString.mqs(data, length);
    }

    #endregion

    #region RC4

    private byte[] EncryptRc4(byte[] data, byte[] key)
    {
        return EncryptRc4(data, key, key.Length);
    }

    /// <summary>
    /// The RC4 keystream XORed over the data. Encrypting and decrypting are the same operation, and
    /// the shared table is reinitialized on every call.
    /// </summary>
    private byte[] EncryptRc4(byte[] data, byte[] key, int keyLength)
    {
        byte[] result = new byte[data.Length];
        InitializeRc4Table(key, keyLength);
        int length = data.Length;
        int x = 0;
        int y = 0;
        byte[] table = GetRc4Table();
        for (int i = 0; i < length; i++)
        {
            x = (x + 1) % Rc4TableSize;
            y = (y + table[x]) % Rc4TableSize;
            byte temp = table[x];
            table[x] = table[y];
            table[y] = temp;
            int index = (table[x] + table[y]) % Rc4TableSize;
            byte value = table[index];
            result[i] = (byte)(data[i] ^ value);
        }
        return result;
    }

    /// <summary>
    /// The key repeats every keyLength bytes. With keyLength 10 and a 16-byte key, bytes 10 to 15
    /// are never used.
    /// </summary>
    private void InitializeRc4Table(byte[] key, int keyLength)
    {
        byte[] keyStream = new byte[Rc4TableSize];
        byte[] table = GetRc4Table();
        for (int i = 0; i < Rc4TableSize; i++)
        {
            keyStream[i] = key[i % keyLength];
            table[i] = (byte)i;
        }

        int j = 0;
        for (int i = 0; i < Rc4TableSize; i++)
        {
            j = (j + table[i] + keyStream[i]) % Rc4TableSize;
            byte temp = table[i];
            table[i] = table[j];
            table[j] = temp;
        }
    }

    /// <summary>
    /// Returns a new array, so the caller's key is never changed. Example: key byte 0x10 with value
    /// 3 gives 0x13.
    /// </summary>
    private byte[] XorKey(byte[] key, byte value)
    {
        if (key == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 19));

        byte[] result = new byte[key.Length];
        int length = key.Length;
        for (int i = 0; i < length; i++)
        {
            result[i] = (byte)(key[i] ^ value);
        }
        return result;
    }

    #endregion

    #region AES

    /// <summary>
    /// Each call draws a fresh random IV and creates a new cipher. The output is the ProcessBytes
    /// result followed by the DoFinal bytes.
    /// </summary>
    private byte[] EncryptAes(byte[] data, byte[] key)
    {
        MemoryStream stream = new MemoryStream();
        byte[] buffer = null;
        byte[] iv = CreateInitVector();
        CfbMode cipher = new CfbMode(key, iv, true);
        int size = cipher.GetOutputSize(data.Length);
        buffer = new byte[size];
        cipher.ProcessBytes(data, 0, data.Length, buffer, 0);
        stream.Write(buffer, 0, buffer.Length);
        size = cipher.GetUpdateOutputSize();
        buffer = new byte[size];
        cipher.DoFinal(buffer);
        stream.Write(buffer, 0, buffer.Length);
        stream.Close();
        return stream.ToArray();
    }

    /// <summary>
    /// The first 16 bytes are the IV. Input shorter than 16 bytes leaves offset below 16 and
    /// returns an empty array.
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
            CfbMode cipher = new CfbMode(key, iv, false);
            int size = cipher.GetOutputSize(remaining);
            // A negative size estimate is clamped to zero so the buffer can still be created.
            if (size < 0)
            {
                size = 0;
            }
            byte[] buffer = new byte[size];
            cipher.ProcessBytes(data, offset, remaining, buffer, 0);
            stream.Write(buffer, 0, buffer.Length);
            size = cipher.GetUpdateOutputSize();
            buffer = new byte[size];
            // DoFinal reports how many bytes it really produced, and only that many are written.
            remaining = cipher.DoFinal(buffer);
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

    /// <summary>
    /// Uses the 32-byte file key. It is non-null only after GenerateFileKey or DecryptFileKey has
    /// run.
    /// </summary>
    private byte[] EncryptAes256(byte[] data)
    {
        return EncryptAes(data, m_fileKey);
    }

    private byte[] DecryptAes256(byte[] data)
    {
        return DecryptAes(data, m_fileKey);
    }

    private byte[] CreateInitVector()
    {
        byte[] iv = new byte[AesBlockSize];
        m_random.GetBytes(iv);
        return iv;
    }

    #endregion

    #region Key computation

    /// <summary>
    /// RC4-encrypts the padded owner password under a key from the user password. For revisions
    /// above 2 it adds 19 more passes with the key XORed with 1 to 19.
    /// </summary>
    private byte[] ComputeUserEntry()
    {
        string password = GetUserPassword() ?? GetOwnerPassword();
        byte[] key = ComputeRc4Key(password);
        byte[] paddedOwnerPassword = PadPassword(GetOwnerPassword());
        byte[] entry = EncryptRc4(paddedOwnerPassword, key, key.Length);
        if (GetRevision() > 2)
        {
            byte[] xorKey = key;
            for (byte i = 1; i < Rc4Iterations; i++)
            {
                xorKey = XorKey(key, i);
                entry = EncryptRc4(entry, xorKey, xorKey.Length);
            }
        }
        return entry;
    }

    /// <summary>
    /// Draws a new 16-byte salt and hashes the NFKC-normalized UTF-8 password, the 8-byte
    /// validation salt and the owner entry. The entry is 32 + 8 + 8 = 48 bytes, so m_ownerEntry
    /// must be computed first.
    /// </summary>
    private byte[] ComputeUserEntry256()
    {
        byte[] validationSalt = new byte[8];
        byte[] keySalt = new byte[8];
        m_userSalt = new byte[16];
        m_random.GetBytes(m_userSalt);
        byte[] passwordBytes = Encoding.UTF8.GetBytes(m_userPassword.Normalize(NormalizationForm.FormKC));
        Array.Copy(m_userSalt, 0, validationSalt, 0, 8);
        Array.Copy(m_userSalt, 8, keySalt, 0, 8);

        byte[] hashInput = new byte[passwordBytes.Length + validationSalt.Length + m_ownerEntry.Length];
        Array.Copy(passwordBytes, 0, hashInput, 0, passwordBytes.Length);
        Array.Copy(validationSalt, 0, hashInput, passwordBytes.Length, validationSalt.Length);
        Array.Copy(m_ownerEntry, 0, hashInput, passwordBytes.Length + validationSalt.Length, m_ownerEntry.Length);
        byte[] hash = GetSha256().ComputeHash(hashInput);

        byte[] entry = new byte[hash.Length + validationSalt.Length + keySalt.Length];
        Array.Copy(hash, 0, entry, 0, hash.Length);
        Array.Copy(validationSalt, 0, entry, hash.Length, validationSalt.Length);
        Array.Copy(keySalt, 0, entry, hash.Length + validationSalt.Length, keySalt.Length);
        return entry;
    }

    /// <summary>
    /// Needs m_userSalt from ComputeUserEntry256 and m_fileKey from GenerateFileKey. The hash of
    /// password, key salt and owner entry keys an AES-256 CBC encryptor with a zero IV and no
    /// padding over the 32-byte file key.
    /// </summary>
    private byte[] ComputeUserEncryptionKey256()
    {
        byte[] validationSalt = new byte[8];
        byte[] keySalt = new byte[8];
        byte[] passwordBytes = Encoding.UTF8.GetBytes(m_userPassword);
        Array.Copy(m_userSalt, 0, validationSalt, 0, 8);
        Array.Copy(m_userSalt, 8, keySalt, 0, 8);

        byte[] hashInput = new byte[passwordBytes.Length + validationSalt.Length + m_ownerEntry.Length];
        Array.Copy(passwordBytes, 0, hashInput, 0, passwordBytes.Length);
        Array.Copy(keySalt, 0, hashInput, passwordBytes.Length, validationSalt.Length);
        Array.Copy(m_ownerEntry, 0, hashInput, passwordBytes.Length + validationSalt.Length, m_ownerEntry.Length);
        byte[] key = GetSha256().ComputeHash(hashInput);

        Rijndael rijndael = Rijndael.Create();
        rijndael.Mode = CipherMode.CBC;
        rijndael.KeySize = 256;
        rijndael.Key = key;
        rijndael.IV = new byte[16];
        rijndael.Padding = PaddingMode.None;
        byte[] result;
        using (MemoryStream stream = new MemoryStream())
        {
            CryptoStream cryptoStream = new CryptoStream(stream, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(m_fileKey, 0, m_fileKey.Length);
            result = stream.ToArray();
        }
        return result;
    }

    /// <summary>
    /// Only the 40- and 128-bit paths call this, where GetKeyLength is at most the 16 MD5 bytes.
    /// For revisions above 2, the full hash is rehashed 50 times before it is cut down.
    /// </summary>
    private byte[] ComputeRc4Key(string password)
    {
        byte[] paddedPassword = PadPassword(password);
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        md5.ComputeHash(paddedPassword);
        if (GetRevision() > 2)
        {
            for (int i = 0; i < Md5Iterations; i++)
            {
                byte[] hash = md5.Hash;
                md5.ComputeHash(hash);
            }
        }

        byte[] key = new byte[GetKeyLength()];
        Array.Copy(md5.Hash, key, key.Length);
        md5.Clear();
        return key;
    }

    /// <summary>
    /// Recovers m_fileKey by AES-256 CBC decryption with a zero IV. It prefers the user salt when
    /// one is set, hashing password, key salt and 48 owner bytes; otherwise it uses the owner salt,
    /// hashing password and key salt.
    /// </summary>
    private void DecryptFileKey(string password)
    {
        byte[] key = null;
        byte[] encryptedKey = null;

        if (m_userSalt != null)
        {
            byte[] validationSalt = new byte[8];
            byte[] keySalt = new byte[8];
            byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
            byte[] ownerEntry = new byte[48];
            Array.Copy(m_ownerEntry, 0, ownerEntry, 0, 48);
            Array.Copy(m_userSalt, 0, validationSalt, 0, 8);
            Array.Copy(m_userSalt, 8, keySalt, 0, 8);
            byte[] hashInput = new byte[passwordBytes.Length + validationSalt.Length + ownerEntry.Length];
            Array.Copy(passwordBytes, 0, hashInput, 0, passwordBytes.Length);
            Array.Copy(keySalt, 0, hashInput, passwordBytes.Length, keySalt.Length);
            Array.Copy(ownerEntry, 0, hashInput, passwordBytes.Length + validationSalt.Length, ownerEntry.Length);
            key = GetSha256().ComputeHash(hashInput);
            encryptedKey = m_userEncryptionKey;
        }
        else if (m_ownerSalt != null)
        {
            byte[] validationSalt = new byte[8];
            byte[] keySalt = new byte[8];
            byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
            Array.Copy(m_ownerSalt, 0, validationSalt, 0, 8);
            Array.Copy(m_ownerSalt, 8, keySalt, 0, 8);
            byte[] hashInput = new byte[passwordBytes.Length + keySalt.Length];
            Array.Copy(passwordBytes, 0, hashInput, 0, passwordBytes.Length);
            Array.Copy(keySalt, 0, hashInput, passwordBytes.Length, keySalt.Length);
            key = GetSha256().ComputeHash(hashInput);
            encryptedKey = m_ownerEncryptionKey;
        }

        Rijndael rijndael = Rijndael.Create();
        rijndael.Mode = CipherMode.CBC;
        rijndael.KeySize = 256;
        rijndael.Key = key;
        rijndael.IV = new byte[16];
        rijndael.Padding = PaddingMode.None;
        using (MemoryStream stream = new MemoryStream())
        {
            CryptoStream cryptoStream = new CryptoStream(stream, rijndael.CreateDecryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(encryptedKey, 0, encryptedKey.Length);
            m_fileKey = stream.ToArray();
        }
    }

    /// <summary>
    /// MD5 over the padded password, the entry, four permission bytes low first, the identifier
    /// seed and, when needed, four fill bytes. Example: permission value 192 adds 0xC0, 0, 0, 0.
    /// The result is also stored as m_userKey.
    /// </summary>
    private byte[] ComputeEncryptionKey(string password, byte[] entry)
    {
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        if (entry == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 9));

        byte[] paddedPassword = PadPassword(password);
        List<byte> keyInput = new List<byte>();
        keyInput.AddRange(paddedPassword);
        keyInput.AddRange(entry);
        byte[] permissionBytes = new byte[]
        {
            (byte)m_permissionValue,
            (byte)(m_permissionValue >> 8),
            (byte)(m_permissionValue >> 16),
            (byte)(m_permissionValue >> 24)
        };
        keyInput.AddRange(permissionBytes);
        keyInput.AddRange(GetIdentifierSeed());

        if (GetRevision() > 2 && !CanEncrypt())
        {
            keyInput.Add(PermissionFill);
            keyInput.Add(PermissionFill);
            keyInput.Add(PermissionFill);
            keyInput.Add(PermissionFill);
        }

        byte[] data = keyInput.ToArray();
        // Fails when the shared MD5 could not be created, even though hashing below uses a new
        // instance.
        if (GetMd5() == null)
            throw new NotSupportedException(PdfNamedAction.b("", 9));

        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        md5.ComputeHash(data);
        if (GetRevision() > 2)
        {
            for (int i = 0; i < Md5Iterations; i++)
            {
                byte[] hash = md5.Hash;
                md5.ComputeHash(hash);
            }
        }

        SetUserKey(new byte[GetKeyLength()]);
        Array.Copy(md5.Hash, GetUserKey(), GetUserKey().Length);
        return GetUserKey();
    }

    /// <summary>
    /// Every 256-bit recompute replaces the file key, so data encrypted before a setter cleared the
    /// entries used the old key.
    /// </summary>
    private void GenerateFileKey()
    {
        m_fileKey = new byte[32];
        m_random.GetBytes(m_fileKey);
    }

    private byte[] ComputeOwnerEntry()
    {
        byte[] entry = null;
        if (GetRevision() == 2)
            entry = ComputeOwnerEntryRevision2();
        else
            entry = ComputeOwnerEntryRevision3();
        return entry;
    }

    /// <summary>
    /// Draws a new owner salt and hashes only the UTF-8 password and the validation salt. It
    /// returns 48 bytes and leaves m_ownerSalt for ComputeOwnerEncryptionKey256.
    /// </summary>
    private byte[] ComputeOwnerEntry256()
    {
        byte[] validationSalt = new byte[8];
        byte[] keySalt = new byte[8];
        m_ownerSalt = new byte[16];
        m_random.GetBytes(m_ownerSalt);
        byte[] passwordBytes = Encoding.UTF8.GetBytes(m_ownerPassword);
        Array.Copy(m_ownerSalt, 0, validationSalt, 0, 8);
        Array.Copy(m_ownerSalt, 8, keySalt, 0, 8);

        byte[] hashInput = new byte[passwordBytes.Length + validationSalt.Length];
        Array.Copy(passwordBytes, 0, hashInput, 0, passwordBytes.Length);
        Array.Copy(validationSalt, 0, hashInput, passwordBytes.Length, validationSalt.Length);
        byte[] hash = GetSha256().ComputeHash(hashInput);

        byte[] entry = new byte[hash.Length + validationSalt.Length + keySalt.Length];
        Array.Copy(hash, 0, entry, 0, hash.Length);
        Array.Copy(validationSalt, 0, entry, hash.Length, validationSalt.Length);
        Array.Copy(keySalt, 0, entry, hash.Length + validationSalt.Length, keySalt.Length);
        return entry;
    }

    /// <summary>
    /// Needs m_ownerSalt and m_fileKey. The hash of password and key salt is the AES-256 CBC key,
    /// with a zero IV and no padding, that encrypts the file key.
    /// </summary>
    private byte[] ComputeOwnerEncryptionKey256()
    {
        byte[] validationSalt = new byte[8];
        byte[] keySalt = new byte[8];
        byte[] passwordBytes = Encoding.UTF8.GetBytes(m_ownerPassword);
        Array.Copy(m_ownerSalt, 0, validationSalt, 0, 8);
        Array.Copy(m_ownerSalt, 8, keySalt, 0, 8);

        byte[] hashInput = new byte[passwordBytes.Length + keySalt.Length];
        Array.Copy(passwordBytes, 0, hashInput, 0, passwordBytes.Length);
        Array.Copy(keySalt, 0, hashInput, passwordBytes.Length, keySalt.Length);
        byte[] key = GetSha256().ComputeHash(hashInput);

        Rijndael rijndael = Rijndael.Create();
        rijndael.Mode = CipherMode.CBC;
        rijndael.KeySize = 256;
        rijndael.Key = key;
        rijndael.IV = new byte[16];
        rijndael.Padding = PaddingMode.None;
        byte[] result;
        using (MemoryStream stream = new MemoryStream())
        {
            CryptoStream cryptoStream = new CryptoStream(stream, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(m_fileKey, 0, m_fileKey.Length);
            result = stream.ToArray();
        }
        return result;
    }

    /// <summary>
    /// Builds one 16-byte block: four permission bytes low first, four fill bytes, then eight fixed
    /// bytes. It is encrypted with AES-256 ECB under the file key, so the block size and the data
    /// length match and no padding is needed.
    /// </summary>
    private byte[] ComputePerms()
    {
        byte[] perms = new byte[16];
        byte[] permissionBytes = new byte[]
        {
            (byte)m_permissionValue,
            (byte)(m_permissionValue >> 8),
            (byte)(m_permissionValue >> 16),
            (byte)(m_permissionValue >> 24)
        };
        Array.Copy(permissionBytes, 0, perms, 0, permissionBytes.Length);
        int index = permissionBytes.Length;
        perms[index++] = PermissionFill;
        perms[index++] = PermissionFill;
        perms[index++] = PermissionFill;
        perms[index++] = PermissionFill;
        perms[index++] = (byte)'F';
        perms[index++] = (byte)'a';
        perms[index++] = (byte)'d';
        perms[index++] = (byte)'b';
        perms[index++] = (byte)'b';
        perms[index++] = (byte)'b';
        perms[index++] = (byte)'b';
        perms[index++] = (byte)'b';

        Rijndael rijndael = Rijndael.Create();
        rijndael.Mode = CipherMode.ECB;
        rijndael.KeySize = 256;
        rijndael.Key = m_fileKey;
        rijndael.IV = new byte[16];
        rijndael.Padding = PaddingMode.None;
        byte[] result;
        using (MemoryStream stream = new MemoryStream())
        {
            CryptoStream cryptoStream = new CryptoStream(stream, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(perms, 0, perms.Length);
            result = stream.ToArray();
        }
        return result;
    }

    /// <summary>
    /// Revision 2 owner entry: the 32 padding bytes RC4-encrypted under m_userKey, which must
    /// already be set.
    /// </summary>
    private byte[] ComputeOwnerEntryRevision2()
    {
        if (GetUserKey() == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 19));

        byte[] padding = PadPassword(string.Empty);
        byte[] entry = EncryptRc4(padding, GetUserKey());
        return entry;
    }

    /// <summary>
    /// MD5 of the padding plus the identifier seed gives 16 bytes. These are encrypted by RC4 and
    /// then 19 XORed-key passes, and padded to 32 bytes, so only the first 16 are compared.
    /// </summary>
    private byte[] ComputeOwnerEntryRevision3()
    {
        if (GetUserKey() == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));

        List<byte> hashInput = new List<byte>();
        byte[] padding = PadPassword(string.Empty);
        hashInput.AddRange(padding);
        hashInput.AddRange(GetIdentifierSeed());
        byte[] data = hashInput.ToArray();
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hash = md5.ComputeHash(data);
        byte[] digest = new byte[16];
        Array.Copy(hash, 0, digest, 0, digest.Length);

        byte[] entry = EncryptRc4(digest, GetUserKey());
        byte[] xorKey = GetUserKey();
        for (byte i = 1; i < Rc4Iterations; i++)
        {
            xorKey = XorKey(GetUserKey(), i);
            entry = EncryptRc4(entry, xorKey, xorKey.Length);
        }
        return PadPassword(entry);
    }

    /// <summary>
    /// Order matters. On the 256-bit path the owner entry comes first because the user hash
    /// includes it, and the file key is generated before the keys and perms that encrypt it. On the
    /// other path the user entry and m_userKey must exist before the owner entry.
    /// </summary>
    private void EnsureEntries()
    {
        if (m_entriesComputed)
            return;

        if (GetKeySize() == PdfEncryptionKeySize.Key256Bit)
        {
            m_ownerEntry = ComputeOwnerEntry256();
            m_userEntry = ComputeUserEntry256();
            GenerateFileKey();
            m_ownerEncryptionKey = ComputeOwnerEncryptionKey256();
            m_userEncryptionKey = ComputeUserEncryptionKey256();
            m_perms = ComputePerms();
        }
        else
        {
            if (GetMd5() == null)
                throw new NotSupportedException(PdfNamedAction.b("", 15));

            m_userEntry = ComputeUserEntry();
            // The key is derived from the owner password and the new user entry. ComputeOwnerEntry
            // needs it next.
            m_userKey = ComputeEncryptionKey(GetOwnerPassword(), m_userEntry);
            m_ownerEntry = ComputeOwnerEntry();
        }
        m_entriesComputed = true;
    }

    /// <summary>
    /// Hashes with the shared MD5. Input of 16 bytes or fewer returns the full digest. Example: 21
    /// bytes gives min(16 + 5, 16) = 16 bytes.
    /// </summary>
    private byte[] ComputeObjectHash(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 9));

        int length = data.Length;
        byte[] hash = GetMd5().ComputeHash(data);
        byte[] result = hash;
        if (length > 16)
        {
            int keyLength = Math.Min(GetKeyLength() + 5, 16);
            result = new byte[keyLength];
            Array.Copy(hash, 0, result, 0, keyLength);
        }
        return result;
    }

    #endregion

    #region Password authentication

    /// <summary>
    /// Derives m_userKey from the candidate and the stored user entry, rebuilds the owner entry and
    /// compares them: all bytes at revision 2, otherwise the first 16. On success m_userKey remains
    /// set for object keys.
    /// </summary>
    private bool AuthenticateOwnerPassword(string password)
    {
        if (m_keySize == PdfEncryptionKeySize.Key256Bit)
            return AuthenticateOwnerPassword256(password);

        // Entries are computed only when none were loaded. The result then comes from this
        // handler's own passwords.
        if (m_userEntry == null)
        {
            EnsureEntries();
        }
        m_userKey = ComputeEncryptionKey(password, m_userEntry);
        byte[] entry = ComputeOwnerEntry();
        bool result;
        if (GetRevision() == 2)
            result = CompareBytes(entry, m_ownerEntry);
        else
            result = CompareBytes(entry, m_ownerEntry, 16);
        return result;
    }

    /// <summary>
    /// Compares SHA-256 of the password and validation salt with the first 32 owner-entry bytes.
    /// The salt ends up as bytes 32 to 47, because the second copy replaces the first.
    /// DecryptFileKey runs whether or not the hashes match.
    /// </summary>
    private bool AuthenticateOwnerPassword256(string password)
    {
        byte[] validationSalt = new byte[8];
        byte[] keySalt = new byte[8];
        byte[] storedHash = new byte[32];
        m_ownerSalt = new byte[16];
        byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
        Array.Copy(m_ownerEntry, 0, storedHash, 0, storedHash.Length);
        Array.Copy(m_ownerEntry, 0, m_ownerSalt, 0, 16);
        Array.Copy(m_ownerEntry, 32, m_ownerSalt, 0, 16);
        Array.Copy(m_ownerSalt, 0, validationSalt, 0, validationSalt.Length);
        Array.Copy(m_ownerSalt, validationSalt.Length, keySalt, 0, keySalt.Length);

        byte[] hashInput = new byte[passwordBytes.Length + validationSalt.Length];
        Array.Copy(passwordBytes, 0, hashInput, 0, passwordBytes.Length);
        Array.Copy(validationSalt, 0, hashInput, passwordBytes.Length, validationSalt.Length);
        byte[] hash = GetSha256().ComputeHash(hashInput);

        bool verified = false;
        if (hash.Length == storedHash.Length)
        {
            int i = 0;
            while (i < hash.Length && hash[i] == storedHash[i])
            {
                i++;
            }
            if (i == hash.Length)
            {
                verified = true;
            }
        }

        // DecryptFileKey takes the user-salt branch whenever m_userSalt is already set, so the
        // owner salt read here is used only when no user salt exists.
        DecryptFileKey(password);
        return verified;
    }

    /// <summary>
    /// Reverses ComputeUserEntry with the candidate's RC4 key to recover the padded owner password.
    /// Success also requires that recovered password to pass the owner check, and then both
    /// passwords are stored.
    /// </summary>
    private bool AuthenticateUserPassword(string password)
    {
        if (m_keySize == PdfEncryptionKeySize.Key256Bit)
            return AuthenticateUserPassword256(password);

        m_userKey = ComputeRc4Key(password);
        if (m_userEntry == null)
        {
            EnsureEntries();
        }

        byte[] decrypted = m_userEntry;
        if (GetRevision() == 2)
        {
            decrypted = EncryptRc4(decrypted, m_userKey);
        }
        else if (GetRevision() > 2)
        {
            decrypted = m_userEntry;
            for (int i = 0; i < Rc4Iterations; i++)
            {
                // Pass 0 uses the key XORed with 19 and pass 19 with 0, undoing the encryption
                // passes in reverse order.
                byte[] xorKey = XorKey(m_userKey, (byte)(Rc4Iterations - i - 1));
                decrypted = EncryptRc4(decrypted, xorKey);
            }
        }

        // Cleared before the owner check, which derives m_userKey again from the recovered
        // password.
        m_userKey = null;
        string recoveredPassword = GetPasswordFromBytes(decrypted);
        if (!AuthenticateOwnerPassword(recoveredPassword))
            return false;

        m_ownerPassword = recoveredPassword;
        m_userPassword = password;
        return true;
    }

    /// <summary>
    /// Compares SHA-256 of password, validation salt and all 48 owner-entry bytes with the first 32
    /// user-entry bytes. The salt is bytes 32 to 47. m_userSalt is now set, so DecryptFileKey takes
    /// the user branch.
    /// </summary>
    private bool AuthenticateUserPassword256(string password)
    {
        byte[] validationSalt = new byte[8];
        byte[] keySalt = new byte[8];
        byte[] storedHash = new byte[32];
        m_userSalt = new byte[16];
        byte[] ownerEntry = new byte[48];
        Array.Copy(m_ownerEntry, 0, ownerEntry, 0, 48);
        byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
        Array.Copy(m_userEntry, 0, storedHash, 0, storedHash.Length);
        Array.Copy(m_userEntry, 32, m_userSalt, 0, 16);
        Array.Copy(m_userSalt, 0, validationSalt, 0, validationSalt.Length);
        Array.Copy(m_userSalt, validationSalt.Length, keySalt, 0, keySalt.Length);

        byte[] hashInput = new byte[passwordBytes.Length + validationSalt.Length + ownerEntry.Length];
        Array.Copy(passwordBytes, 0, hashInput, 0, passwordBytes.Length);
        Array.Copy(validationSalt, 0, hashInput, passwordBytes.Length, validationSalt.Length);
        Array.Copy(ownerEntry, 0, hashInput, passwordBytes.Length + validationSalt.Length, ownerEntry.Length);
        byte[] hash = GetSha256().ComputeHash(hashInput);

        bool verified = false;
        if (hash.Length == storedHash.Length)
        {
            int i = 0;
            while (i < hash.Length && hash[i] == storedHash[i])
            {
                i++;
            }
            if (i == hash.Length)
            {
                verified = true;
            }
        }

        DecryptFileKey(password);
        return verified;
    }

    /// <summary>
    /// Two nulls count as equal, one null or a length mismatch as unequal, and otherwise each byte
    /// is compared.
    /// </summary>
    private bool CompareBytes(byte[] first, byte[] second)
    {
        bool equal = true;
        if (first == null || second == null)
        {
            equal = first == second;
        }
        else if (first.Length != second.Length)
        {
            equal = false;
        }
        else
        {
            int length = first.Length;
            for (int i = 0; i < length; i++)
            {
                if (first[i] != second[i])
                {
                    equal = false;
                    break;
                }
            }
        }
        return equal;
    }

    /// <summary>
    /// Throws if either array is shorter than count. Arrays of different lengths are unequal even
    /// when the first count bytes match. Example: two 32-byte entries compared on 16 bytes.
    /// </summary>
    private bool CompareBytes(byte[] first, byte[] second, int count)
    {
        bool equal = true;
        if (first == null || second == null)
        {
            equal = first == second;
        }
        else
        {
            if (first.Length < count || second.Length < count)
                throw new ArgumentException(PdfNamedAction.b("", 3));

            if (first.Length != second.Length)
            {
                equal = false;
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    if (first[i] != second[i])
                    {
                        equal = false;
                        break;
                    }
                }
            }
        }
        return equal;
    }

    #endregion

    #region Crypt filters

    /// <summary>
    /// Builds the crypt filter dictionary used by WriteEncryptionDictionary. Both dictionaries are
    /// created here, so every guarded entry is added. The method name depends on key size, and the
    /// length is 32 for 256-bit and 128 otherwise.
    /// </summary>
    private PdfDictionary CreateCryptFilters()
    {
        PdfDictionary filters = new PdfDictionary();
        PdfDictionary standardFilter = new PdfDictionary();

        if (!standardFilter.ContainsKey3(new PdfName(PdfNamedAction.b("", 7))))
        {
            if (GetKeySize() == PdfEncryptionKeySize.Key256Bit)
                standardFilter.kit(new PdfName(PdfNamedAction.b("", 7)), new PdfName(PdfNamedAction.b("", 7)));
            else
                standardFilter.kit(new PdfName(PdfNamedAction.b("", 7)), new PdfName(PdfNamedAction.b("", 7)));
        }

        if (!standardFilter.ContainsKey3(new PdfName(PdfNamedAction.b("", 7))))
        {
            standardFilter.kit(new PdfName(PdfNamedAction.b("", 7)), new PdfName(PdfNamedAction.b("", 7)));
        }

        if (!standardFilter.ContainsKey3(new PdfName(PdfNamedAction.b("", 7))))
        {
            if (GetKeySize() == PdfEncryptionKeySize.Key256Bit)
                standardFilter.kit(new PdfName(PdfNamedAction.b("", 7)), new PdfNumber(32));
            else
                standardFilter.kit(new PdfName(PdfNamedAction.b("", 7)), new PdfNumber(128));
        }

        if (!filters.ContainsKey3(new PdfName(PdfNamedAction.b("", 7))))
        {
            filters.kit(new PdfName(PdfNamedAction.b("", 7)), standardFilter);
        }
        return filters;
    }

    #endregion
}
