/*
 * Implements password-based PDF encryption: it derives document keys from the owner and user
 * passwords, checks passwords when a file is opened, and encrypts or decrypts individual objects
 * with RC4 or AES. Keys for 40- and 128-bit documents come from MD5 over the padded password, the
 * stored owner value, the permission bits and the document ID. 256-bit documents instead use a
 * random 32-byte file key, wrapped with AES keys derived through SHA-256. Setters mark the handler
 * dirty and clear keysComputed, so EnsureKeys lazily rebuilds the owner value, the user value and
 * the keys on the next key request or object transform. LoadFromDictionary and WriteToDictionary
 * move the same state to and from an encryption dictionary, and TryOpenWithPassword swaps in the
 * file ID while it authenticates.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using LanvoDex.Actions;

internal class PdfSecurityHandler
{
    //Fields
    private const int Rc4KeyLength40 = 5;
    /// <summary>
    /// Number of bytes appended to the key before hashing: the three low bytes of the object number
    /// and two bytes of the generation.
    /// </summary>
    private const int ObjectKeyExtraLength = 5;
    private const int KeyLength128 = 16;
    private const int KeyLength256 = 32;
    private const int Revision2 = 2;
    private const int Revision3 = 3;
    private const int Rc4StateLength = 256;
    private const int IvLength = 16;
    private const int PaddedPasswordLength = 32;
    /// <summary>
    /// Number of extra MD5 re-hashes applied for revisions above 2 in ComputeEncryptionKey and
    /// ComputeOwnerKeyHash.
    /// </summary>
    private const int Md5IterationCount = 50;
    /// <summary>
    /// Total RC4 passes for revisions above 2: one with the plain key, then 19 with the key XORed
    /// with 1 through 19.
    /// </summary>
    private const int Rc4IterationCount = 20;
    private const byte PermsFillByte = 255;
    internal const byte SaltLength = 8;
    /// <summary>
    /// OR-ed into the permission flags to set the high bits; PermissionsClearMask then clears the
    /// two lowest bits.
    /// </summary>
    private const int PermissionsSetMask = -3904;
    private const int PermissionsClearMask = -4;
    /// <summary>
    /// Applied only when GetRevision is above 2, and keeps only the low 12 bits.
    /// </summary>
    private const int Revision3PermissionsMask = 4095;

	private PdfDictionary encryptDictionary;
	private ObjectResolver resolver;
	/// <summary>
	/// False means EnsureKeys must regenerate the owner value, the user value and the keys before
	/// use; every setter that changes a key input resets it.
	/// </summary>
	private bool keysComputed;
    private MD5CryptoServiceProvider md5;
	/// <summary>
	/// Shared RC4 permutation buffer. InitializeRc4 overwrites it on each Rc4Transform call, so
	/// transforms on one instance must not overlap.
	/// </summary>
	private byte[] rc4State;
	/// <summary>
	/// Document ID bytes mixed into key derivation; GetCounterBlock supplies a default when this is
	/// null.
	/// </summary>
	private byte[] documentId;
	/// <summary>
	/// O and U values: 32 bytes for the MD5-based revisions, 48 bytes (hash plus two 8-byte salts)
	/// for 256-bit keys.
	/// </summary>
	private byte[] ownerValue;
	private byte[] userValue;
	/// <summary>
	/// Document key for the MD5-based schemes, GetKeyByteLength bytes long; AuthenticateUser
	/// overwrites it and a failed open clears it.
	/// </summary>
	private byte[] encryptionKey;
	private int revision;
	private bool isDirty;
	/// <summary>
	/// Static and shared by all instances; PadBytes fills short passwords from it and
	/// ExtractPassword searches for its first two bytes.
	/// </summary>
	private static byte[] paddingString;
	private static object paddingLock = new object();
	private bool encryptMetadata;
	private bool isEnabled;
	private int permissionValue;
	/// <summary>
	/// Four bytes appended to the MD5 input when deriving a per-object AES key.
	/// </summary>
	private static readonly byte[] AesSalt = new byte[] { 115, 65, 108, 84 };
	private byte[] userEncryptedKey;
	private byte[] ownerEncryptedKey;
	private byte[] permsValue;
	/// <summary>
	/// Random 32-byte key for 256-bit documents. It encrypts objects directly and is stored only in
	/// wrapped form.
	/// </summary>
	private byte[] fileKey;
	/// <summary>
	/// Each salt array holds 16 random bytes: the first 8 are the validation salt and the last 8
	/// the key salt.
	/// </summary>
	private byte[] userSalts;
	private byte[] ownerSalts;
	private SHA256Managed sha256;
	/// <summary>
	/// Revision and version read from a loaded dictionary; when they are zero, WriteToDictionary
	/// derives them from keySize.
	/// </summary>
	private int dictionaryRevision;
	private int dictionaryVersion;
	private string ownerPassword = string.Empty;
	private string userPassword = string.Empty;
	private LanvoDex.Security.PdfEncryptionKeySize keySize = LanvoDex.Security.PdfEncryptionKeySize.Key128Bit;
	private LanvoDex.Security.PdfPermissionsFlags permissions = LanvoDex.Security.PdfPermissionsFlags.Default;
	private LanvoDex.Security.PdfEncryptionAlgorithm algorithm = LanvoDex.Security.PdfEncryptionAlgorithm.RC4;
	private RandomNumberGenerator random = RandomNumberGenerator.Create();
	/// <summary>
	/// When false and the revision is above 2, ComputeEncryptionKey appends four 0xFF bytes before
	/// hashing.
	/// </summary>
	private bool isActive = true;

    //Constructors
    internal PdfSecurityHandler()
    {
        // Each construction replaces the shared static padding string for all instances.
        SetPaddingString(new byte[]{});
        SetRc4State(new byte[256]);
        SetEncryptMetadata(true);
        SetPermissions(LanvoDex.Security.PdfPermissionsFlags.Default);
        // If MD5 cannot be created, md5 stays null, and the password setters and key generation
        // then throw NotSupportedException.
        try
        {
            md5 = new MD5CryptoServiceProvider();
        }
        catch
        {
        }
    }

    internal PdfSecurityHandler(ObjectResolver crypt)
    {
        SetPaddingString(new byte[]{});
        SetRc4State(new byte[256]);
        SetEncryptMetadata(true);
        SetPermissions(LanvoDex.Security.PdfPermissionsFlags.Default);
        try
        {
            md5 = new MD5CryptoServiceProvider();
        }
        catch
        {
        }
        // The resolver supplies both the encryption dictionary and the trailer that GetIdArray
        // reads.
        resolver = crypt;
        encryptDictionary = crypt.aibw();
        if (encryptDictionary != null)
		{
			LoadFromDictionary(encryptDictionary);
			// An optional boolean entry sets isActive, which decides whether ComputeEncryptionKey
			// appends the four 0xFF bytes.
			if (encryptDictionary.HasKey(PdfNamedAction.b("", 17)))
			{
				SetIsActive((encryptDictionary.kjc(PdfNamedAction.b("", 17)) as PdfBoolean).abxd());
			}
			// isEnabled is set only when a dictionary was found, so a handler built without one
			// stays disabled.
			isEnabled = true;
		}
    }

    //Properties
	/// <summary>
	/// 获取加密字典
	/// </summary>
	internal PdfDictionary GetEncryptDictionary()
	{
		return encryptDictionary;
	}
	
	/// <summary>
	/// 设置加密字典
	/// </summary>
	internal void SetEncryptDictionary(PdfDictionary encryptDictionary)
	{
		this.encryptDictionary = encryptDictionary;
	}
	
	public PdfArray GetIdArray()
	{
		// The trailer entry is cast with as, so a missing value or one that is not an array yields
		// null.
		PdfArray array = new PdfArray();
		PdfDictionary trailer = resolver.aibt();
		PdfObject2 value = trailer.kjc(PdfNamedAction.b("", 3));
		array = value as PdfArray;
		return array;
	}
	
	/// <summary>
	/// 获取加密处理器名称
	/// </summary>
	public string GetFilterName()
	{
		return LanvoDex.Security.SecurityHandlers.Standard.ToString();
	}
	
	/// <summary>
	/// 获取密钥大小
	/// </summary>
	public LanvoDex.Security.PdfEncryptionKeySize GetKeySize()
	{ 
		return keySize; 
	}
    
	public void SetKeySize(LanvoDex.Security.PdfEncryptionKeySize value)
	{
		// Returning early on an unchanged size keeps the already computed keys valid.
		if (keySize == value)
			return;
		keySize = value;
		isDirty = true;
		keysComputed = false;
	}
	
	/// <summary>
	/// 获取加密算法
	/// </summary>
	public LanvoDex.Security.PdfEncryptionAlgorithm GetAlgorithm()
	{
        return algorithm;
	}

	/// <summary>
	/// 设置加密算法
	/// </summary>
	public void SetAlgorithm(LanvoDex.Security.PdfEncryptionAlgorithm value)
	{ 
		algorithm = value;
	}

	/// <summary>
	/// 获取当前的权限
	/// </summary>
	internal LanvoDex.Security.PdfPermissionsFlags GetPermissions()
	{
            return permissions;
	}
	
    /// <summary>
    /// 设置加密权限
    /// </summary>
    internal void SetPermissions(LanvoDex.Security.PdfPermissionsFlags value)
    {
        isDirty = true;
        permissions = value;
        // Worked example with flags value 4: 4 | -3904 is 0xFFFFF0C4, and & -4 leaves it unchanged
        // at -3900. With revision 3 the & 4095 below gives 196.
        permissionValue = ((int)permissions | PermissionsSetMask) & PermissionsClearMask;
        // GetRevision depends on keySize, so this mask reflects the key size in effect at this
        // call.
        if (GetRevision() > 2)
            permissionValue &= Revision3PermissionsMask;
        keysComputed = false;
    }
	
	public int GetRevision()
	{
        // An explicit revision wins. Otherwise 40-bit keys map to revision 2, and 128- and 256-bit
        // keys map to revision 3.
        if (revision != 0)
            return revision;
        if (GetKeySize() == LanvoDex.Security.PdfEncryptionKeySize.Key40Bit)
            return Revision2;
        return Revision3;
	}
	
	internal string GetOwnerPassword()
	{
        return ownerPassword;
	}
	
	internal void SetOwnerPassword(string value)
	{
		if (value == null)
			throw new System.ArgumentNullException(PdfNamedAction.b("", 16));
		// Passwords are refused when MD5 is unavailable, because the MD5-based key derivation
		// could not use them.
		if (GetMd5Hasher() == null)
			throw new NotSupportedException(PdfNamedAction.b("", 16));
		// Only a real change marks the handler dirty and makes EnsureKeys rebuild the keys.
		if (ownerPassword != value)
		{
			isDirty = true;
			ownerPassword = value;
			keysComputed = false;
		}
	}
	
	internal string GetUserPassword()
	{
        return userPassword;
	}
	
	internal void SetUserPassword(string value)
	{
		if (value == null)
			throw new System.ArgumentNullException(PdfNamedAction.b("", 9));
		if (GetMd5Hasher() == null)
			throw new NotSupportedException(PdfNamedAction.b("", 9));
		if (userPassword != value)
		{
			isDirty = true;
			userPassword = value;
			keysComputed = false;
		}
	}
	
	protected byte[] GetCounterBlock()
	{
        // Without a document ID, a fixed 16-byte block 0, 1, ..., 15 is created. It is cached so
        // that the key derivation and CreateIdArray use the same bytes.
        if (documentId == null)
        {
            documentId = new byte[16];
            for (byte i = 0; i < 16; i++)
                documentId[i] = i;
        }
        return documentId;
	}
	
	protected byte[] GetRc4State()
	{
        return rc4State;
	}
	
    protected void SetRc4State(byte[] value)
    {
        if (rc4State != value)
            rc4State = value;
    }

	protected MD5CryptoServiceProvider GetMd5Hasher()
	{
        return md5;
	}
	
	protected SHA256Managed GetSha256Hasher()
	{
        // Created on first use; if construction fails, the method returns null.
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
	
	protected Encoding GetTextEncoding()
	{
		// Encoding.Default depends on the runtime and the system, so the bytes hashed for the same
		// password can differ between environments.
		return Encoding.Default;
	}
	
	protected byte[] GetObjectKey()
	{
		return encryptionKey;
	}

    /// <summary>
    /// 设置加密密钥
    /// </summary>
    protected void SetObjectKey(byte[] value)
    {
        if (encryptionKey != value)
            encryptionKey = value;
    }

	internal bool GetIsEnabled()
	{
		return isEnabled;
	}
	
	internal void SetIsEnabled(bool value)
	{
        isEnabled = value;
	}
	
	internal bool HasRestrictedPermissions()
	{
        // Permissions count as restricted when the flags differ from Default or either password is
        // non-empty. With encryptMetadata off, the method reports false regardless.
        bool flag = GetPermissions() != LanvoDex.Security.PdfPermissionsFlags.Default
            || userPassword.Length > 0
            || ownerPassword.Length > 0;
        if (!encryptMetadata)
        {
            return false;
        }
        return flag;
	}
	
	internal void SetEncryptMetadata(bool value)
	{
        encryptMetadata = value;
	}
	
	/// <summary>
	/// Both key getters run EnsureKeys first, so they may regenerate the stored values;
	/// WriteToDictionary writes what they return.
	/// </summary>
	internal byte[] GetOwnerKey()
	{
        EnsureKeys();
		return userValue;
	}
	
	internal byte[] GetUserKey()
	{
        EnsureKeys();
		return ownerValue;
	}
	
	internal bool GetIsDirty()
	{
        return isDirty;
	}
	
	internal bool GetIsActive()
	{
        return isActive;
	}
	
	internal void SetIsActive(bool value)
	{
		isActive = value;
	}
	
	protected static byte[] GetPaddingString()
	{
		return paddingString;
	}
	
	protected static void SetPaddingString(byte[] value)
	{
        object obj;
        // The lock serializes writers of the static field; GetPaddingString reads it without the
        // lock.
        System.Threading.Monitor.Enter(obj = paddingLock);
        try
        {
            if (paddingString != value)
                paddingString = value;
        }
        finally
        {
            System.Threading.Monitor.Exit(obj);
        }
	}

	internal PdfSecurityHandler Clone()
	{
		// MemberwiseClone shares array references, so the arrays below are copied to keep the
		// clone's RC4 state and keys separate from the source.
		PdfSecurityHandler clone = MemberwiseClone() as PdfSecurityHandler;
		// These setters mark the clone dirty and reset keysComputed; both flags are restored from
		// the source at the end.
		clone.SetKeySize(keySize);
		clone.SetUserPassword(GetUserPassword());
		clone.SetOwnerPassword(GetOwnerPassword());
		clone.SetPermissions(GetPermissions());
		clone.documentId = documentId.Clone() as byte[];
		clone.rc4State = rc4State.Clone() as byte[];
		clone.revision = revision;
		if (encryptionKey != null)
			clone.encryptionKey = encryptionKey.Clone() as byte[];
		clone.rc4State = rc4State.Clone() as byte[];
		clone.ownerValue = ownerValue.Clone() as byte[];
		clone.userValue = userValue.Clone() as byte[];
		clone.keysComputed = keysComputed;
		clone.isDirty = isDirty;
		return clone;
	}

	internal void LoadFromDictionary(PdfDictionary dictionary)
	{
		// Throws when the filter entry is not a name, or is a name other than the expected handler
		// name.
		if (dictionary == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		PdfObject2 filterObject = ObjectResolver.aibr(dictionary.kjc(PdfNamedAction.b("", 13)));
		PdfName2 filter = filterObject as PdfName2;
		if (filter == null)
			throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 13));
		if (filter.aeem() != PdfNamedAction.b("", 13))
			throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 13) + filter.aeem());
		// The raw permission integer is kept for key derivation, and only the bits covered by 3903
		// are exposed as flags.
		permissionValue = dictionary.GetInteger(PdfNamedAction.b("", 13));
		permissions = (LanvoDex.Security.PdfPermissionsFlags)(permissionValue & 3903);
		keySize = (LanvoDex.Security.PdfEncryptionKeySize)dictionary.GetInteger(PdfNamedAction.b("", 13));
		dictionaryRevision = dictionary.GetInteger(PdfNamedAction.b("", 13));
		dictionaryVersion = dictionary.GetInteger(PdfNamedAction.b("", 13));
		// When the size value read is 4, it must equal a second integer entry or loading fails. A
		// value of 5 reads three extra strings for the 256-bit scheme.
		if (keySize == (LanvoDex.Security.PdfEncryptionKeySize)4 && (int)keySize != dictionary.GetInteger(PdfNamedAction.b("", 13)))
			throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 13));
		if (keySize == (LanvoDex.Security.PdfEncryptionKeySize)5)
		{
			userEncryptedKey = dictionary.GetString(PdfNamedAction.b("", 13)).mqu();
			ownerEncryptedKey = dictionary.GetString(PdfNamedAction.b("", 13)).mqu();
			permsValue = dictionary.GetString(PdfNamedAction.b("", 13)).mqu();
		}
		// U and O are read only when not already set. Revision 5 dictionaries store 48-byte
		// values; all others store 32-byte values.
		if (userValue == null)
		{
			if (dictionaryRevision != 5)
			{
				userValue = ReadFixedLengthString(dictionary, PdfNamedAction.b("", 13), 32);
			}
			else
			{
				userValue = ReadFixedLengthString(dictionary, PdfNamedAction.b("", 13), 48);
			}
		}
		if (ownerValue == null)
		{
			if (dictionaryRevision != 5)
			{
				ownerValue = ReadFixedLengthString(dictionary, PdfNamedAction.b("", 13), 32);
			}
			else
			{
				ownerValue = ReadFixedLengthString(dictionary, PdfNamedAction.b("", 13), 48);
			}
		}
		int length;
		// A stored length wins. Without one, the length is inferred from the size already read;
		// for example, Key128Bit gives 128.
		if (dictionary.HasKey(PdfNamedAction.b("", 13)))
			length = dictionary.GetInteger(PdfNamedAction.b("", 13));
		else if (keySize == LanvoDex.Security.PdfEncryptionKeySize.Key40Bit)
			length = 40;
		else if (keySize == LanvoDex.Security.PdfEncryptionKeySize.Key128Bit)
			length = 128;
		else
			length = 256;
		// 128 bits with an integer below 4 means RC4. A value of exactly 4 requires a crypt filter
		// sub-dictionary whose method name selects RC4 or AES, and any missing piece throws.
		if (length == 128 && dictionary.GetInteger(PdfNamedAction.b("", 13)) < 4)
		{
			keySize = LanvoDex.Security.PdfEncryptionKeySize.Key128Bit;
			algorithm = LanvoDex.Security.PdfEncryptionAlgorithm.RC4;
		}
		else if (length == 128 && dictionary.GetInteger(PdfNamedAction.b("", 13)) == 4)
		{
			keySize = LanvoDex.Security.PdfEncryptionKeySize.Key128Bit;
			PdfDictionary cryptFilters = dictionary.kjc(PdfNamedAction.b("", 13)) as PdfDictionary;
			if (cryptFilters == null)
				throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 13));
			PdfDictionary standardFilter = cryptFilters.kjc(PdfNamedAction.b("", 13)) as PdfDictionary;
			if (standardFilter == null)
				throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 13));
			PdfName2 method = standardFilter.kja(new PdfName2(PdfNamedAction.b("", 13))) as PdfName2;
			if (method == null)
				throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 13));
			if (method.aeem() != PdfNamedAction.b("", 13))
				algorithm = LanvoDex.Security.PdfEncryptionAlgorithm.AES;
			else
				algorithm = LanvoDex.Security.PdfEncryptionAlgorithm.RC4;
		}
		else if (length != 40)
		{
			// Any length other than 128 or 40 is treated as 256-bit. The check below then rejects
			// values such as 64, because 64 is not 256.
			keySize = LanvoDex.Security.PdfEncryptionKeySize.Key256Bit;
		}
		else
		{
			keySize = LanvoDex.Security.PdfEncryptionKeySize.Key40Bit;
		}
		if (length != 0)
		{
			if (keySize == LanvoDex.Security.PdfEncryptionKeySize.Key40Bit && length != 40)
				throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 13));
			if (keySize == LanvoDex.Security.PdfEncryptionKeySize.Key128Bit && length != 128)
				throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 13));
			if (keySize == LanvoDex.Security.PdfEncryptionKeySize.Key256Bit && length != 256)
				throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 13));
		}
		// Marking the keys computed stops EnsureKeys from replacing the loaded O and U with
		// freshly generated values.
		keysComputed = true;
		isDirty = false;
	}

	/// <summary>
	/// Longer strings are cut to the requested length; for example, 40 bytes with length 32 keeps
	/// the first 32. Missing or shorter strings throw.
	/// </summary>
	private static byte[] ReadFixedLengthString(PdfDictionary dictionary, string key, int length)
	{
		var value = dictionary.GetString(key);
		byte[] data = value != null ? value.mqu() : null;
		if (data == null || data.Length < length)
			throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 13));
		byte[] result = new byte[length];
		Array.Copy(data, 0, result, 0, length);
		return result;
	}

	internal bool TryOpenWithPassword(string password, PdfString fileId)
	{
		if (password == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		if (fileId == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		bool result = false;
		// The current ID is saved because key derivation hashes documentId; it is restored only
		// when neither password works.
		byte[] savedId = documentId;
		documentId = fileId.mqu().Clone() as byte[];
		// The user check runs first. The owner check recovers the user password from O and then
		// repeats the user check.
		if (AuthenticateUser(password))
		{
			userPassword = password;
			result = true;
		}
		else if (AuthenticateOwner(password))
		{
			ownerPassword = password;
			result = true;
		}
		else
		{
			// A failed attempt clears the key left behind by the checks, so no key derived from a
			// wrong password stays set.
			encryptionKey = null;
			result = false;
		}
		if (!result)
			documentId = savedId;
		return result;
	}

	internal byte[] ComputeObjectKey(long objectNumber, byte[] data, bool encrypt)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		// 256-bit documents use fileKey for every object, with no per-object derivation.
		if (GetKeySize() == LanvoDex.Security.PdfEncryptionKeySize.Key256Bit)
		{
			if (encrypt)
				return AesEncryptWithFileKey(data);
			return AesDecryptWithFileKey(data);
		}
		// The MD5 schemes need the document key to exist before it can be extended per object.
		EnsureKeys();
		// The generation is fixed at 0 here, so only the object number varies the per-object key.
		int generation = 0;
		int keyLength = 0;
		byte[] key = null;
		// Keys other than 5 bytes go through the shared MD5 instance: the key, the object and
		// generation bytes, and AesSalt for AES. The 16-byte digest becomes the RC4 or AES key.
		if (GetObjectKey().Length != Rc4KeyLength40)
		{
			key = new byte[ObjectKeyExtraLength];
			GetMd5Hasher().Initialize();
			int index = -1;
			// Only the low three bytes of the object number are used, least significant first; for
			// example, object 0x012345 contributes 45 23 01.
			key[++index] = (byte)objectNumber;
			key[++index] = (byte)(objectNumber >> 8);
			key[++index] = (byte)(objectNumber >> 16);
			key[++index] = (byte)generation;
			key[++index] = (byte)(generation >> 8);
			GetMd5Hasher().TransformBlock(GetObjectKey(), 0, GetObjectKey().Length, GetObjectKey(), 0);
			GetMd5Hasher().TransformBlock(key, 0, key.Length, key, 0);
			if (GetAlgorithm() == LanvoDex.Security.PdfEncryptionAlgorithm.AES)
				GetMd5Hasher().TransformBlock(AesSalt, 0, AesSalt.Length, AesSalt, 0);
			GetMd5Hasher().TransformFinalBlock(key, 0, 0);
			key = GetMd5Hasher().Hash;
			keyLength = key.Length;
		}
		else
		{
			// 40-bit path: 5 key bytes plus 5 object bytes form a 10-byte input. HashObjectKey
			// returns the full 16-byte MD5, and keyLength clips it to 10 below.
			key = new byte[GetObjectKey().Length + ObjectKeyExtraLength];
			int count = GetObjectKey().Length;
			for (int i = 0; i < count; i++)
				key[i] = GetObjectKey()[i];
			int index = GetObjectKey().Length - 1;
			key[++index] = (byte)objectNumber;
			key[++index] = (byte)(objectNumber >> 8);
			key[++index] = (byte)(objectNumber >> 16);
			key[++index] = (byte)generation;
			key[++index] = (byte)(generation >> 8);
			keyLength = key.Length;
			key = HashObjectKey(key);
		}
		// On the MD5 path both values are 16, so the whole digest is used.
		keyLength = Math.Min(keyLength, key.Length);
		// RC4 uses the same routine both ways because it XORs data with a keystream; AES picks its
		// direction from encrypt.
		if (GetAlgorithm() != LanvoDex.Security.PdfEncryptionAlgorithm.AES)
			return Rc4Transform(data, key, keyLength);
		if (encrypt)
			return AesEncrypt(data, key);
		return AesDecrypt(data, key);
	}

	internal void WriteToDictionary(PdfDictionary dictionary)
	{
		// Writing O and U calls EnsureKeys through the getters, so any pending password or
		// permission changes are applied here.
		dictionary.SetName(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
		dictionary.SetInteger(PdfNamedAction.b("", 16), permissionValue);
		dictionary.SetValue(PdfNamedAction.b("", 16), new PdfString(GetOwnerKey()));
		dictionary.SetValue(PdfNamedAction.b("", 16), new PdfString(GetUserKey()));
		// Bit length from the key bytes: 5 gives 40, 16 gives 128 and 32 gives 256.
		dictionary.SetInteger(PdfNamedAction.b("", 16), GetKeyByteLength() * 8);
		// AES or 256-bit output also gets the crypt filter names and the filter dictionary;
		// 256-bit output adds the wrapped keys and the perms block that EnsureKeys computed.
		if (algorithm == LanvoDex.Security.PdfEncryptionAlgorithm.AES || GetKeySize() == LanvoDex.Security.PdfEncryptionKeySize.Key256Bit)
		{
			// Loaded revision and version values are written back unchanged; only a handler
			// without them derives the numbers from the key-size enum.
			if (dictionaryRevision > 0)
				dictionary.SetInteger(PdfNamedAction.b("", 16), dictionaryRevision);
			else
				dictionary.SetInteger(PdfNamedAction.b("", 16), (int)keySize + 2);
			if (dictionaryVersion > 0)
				dictionary.SetInteger(PdfNamedAction.b("", 16), dictionaryVersion);
			else
				dictionary.SetInteger(PdfNamedAction.b("", 16), (int)keySize + 2);
			dictionary.SetName(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
			dictionary.SetName(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
			dictionary.SetValue(PdfNamedAction.b("", 16), new PdfDictionary(CreateCryptFilterDictionary()));
			if (GetKeySize() == LanvoDex.Security.PdfEncryptionKeySize.Key256Bit)
			{
				dictionary.SetValue(PdfNamedAction.b("", 16), new PdfString(userEncryptedKey));
				dictionary.SetValue(PdfNamedAction.b("", 16), new PdfString(ownerEncryptedKey));
				dictionary.SetValue(PdfNamedAction.b("", 16), new PdfString(permsValue));
			}
		}
		else
		{
			if (dictionaryRevision > 0)
				dictionary.SetInteger(PdfNamedAction.b("", 16), dictionaryRevision);
			else
				dictionary.SetInteger(PdfNamedAction.b("", 16), (int)keySize + 1);
			if (dictionaryVersion > 0)
				dictionary.SetInteger(PdfNamedAction.b("", 16), dictionaryVersion);
			else
				dictionary.SetInteger(PdfNamedAction.b("", 16), (int)keySize);
		}
		dictionary.IsDirect(false);
	}

	private byte[] PadPassword(string password)
	{
		if (password == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		byte[] bytes = GetTextEncoding().GetBytes(password);
		return PadBytes(bytes);
	}
	
	private byte[] PadBytes(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		// Worked example: a 5-byte password keeps its 5 bytes and takes the first 27 padding
		// bytes. A 40-byte input is cut to 32, and no padding is added.
		byte[] array = new byte[PaddedPasswordLength];
		int length = data.Length;
		if (length > 0)
			Array.Copy(data, 0, array, 0, Math.Min(length, PaddedPasswordLength));
		if (length < PaddedPasswordLength)
			Array.Copy(GetPaddingString(), 0, array, length, PaddedPasswordLength - length);
		return array;
	}
	
	/// <summary>
	/// 使用RC4算法进行数据的加密
	/// </summary>
	private byte[] Rc4Transform(byte[] data, byte[] key)
	{
		return Rc4Transform(data, key, key.Length);
	}
	
	/// <summary>
	/// 根据密钥进行RC4加密
	/// </summary>
	private byte[] Rc4Transform(byte[] data, byte[] key, int length)
	{
		byte[] result = new byte[data.Length];
		// The key schedule is rebuilt on every call, so consecutive calls never continue one
		// keystream.
		InitializeRc4(key, length);
		// The parameter is reused as the data length once the schedule has consumed the key
		// length.
		length = data.Length;
		int a = 0;
		int b = 0;
		for (int j = 0; j < length; j++)
		{
			a = (a + 1) % Rc4StateLength;
            b = (b + GetRc4State()[a]) % Rc4StateLength;
			//交换数组s的值
			byte sw = GetRc4State()[a];
			GetRc4State()[a] = GetRc4State()[b];
			GetRc4State()[b] = sw;
			//计算数组s的索引
            int c = (GetRc4State()[a] + GetRc4State()[b]) % Rc4StateLength;
            byte crypt = GetRc4State()[c];
			result[j] = (byte)((data[j]) ^ crypt);
		}
		return result;
	}
	
	private byte[] AesEncrypt(byte[] data, byte[] key)
	{
        MemoryStream str = new MemoryStream();
        byte[] encryptData = null;
        // A fresh random 16-byte IV is given to the cipher on each call.
        byte[] iv = CreateRandomIv();
        AesCbcCipher cipher = new AesCbcCipher(key, iv, true);
        // The output holds the bulk-transformed blocks followed by whatever the final block call
        // produces.
        int outputLen = cipher.GetOutputSize(data.Length);
        encryptData = new byte[outputLen];
        cipher.TransformBlocks(data, 0, data.Length,
         encryptData, 0);
        str.Write(encryptData, 0, encryptData.Length);
        outputLen = cipher.GetFinalOutputSize();
        encryptData = new byte[outputLen];
        cipher.TransformFinalBlock(encryptData);
        str.Write(encryptData, 0, encryptData.Length);
        str.Close();
        return str.ToArray();
	}
	
	/// <summary>
	/// 对数据解密
	/// </summary>
	private byte[] AesDecrypt(byte[] data, byte[] key)
	{
        MemoryStream stream = new MemoryStream();
        byte[] decryptBytes = new byte[IvLength];

        // 拷贝初始向量(InitializationVector IV)
        int size = data.Length;
        int inOutS = 0;
        // The first 16 input bytes are taken as the IV. Shorter input leaves the copy incomplete
        // and returns an empty array; for example, 10 bytes of data yield 0 bytes.
        int olen = Math.Min(decryptBytes.Length - inOutS, size);
        System.Array.Copy(data, 0, decryptBytes, inOutS, olen);
        size -= olen;
        inOutS += olen;
        if (inOutS == decryptBytes.Length)
        {
            AesCbcCipher cipher = new AesCbcCipher(key, decryptBytes, false);
            int outputLen = cipher.GetOutputSize(size);
            // A negative size from the cipher is clamped to 0 so the buffer allocation cannot
            // fail.
            if (outputLen < 0)
                outputLen = 0;
            byte[] decryptData = new byte[outputLen];
            cipher.TransformBlocks(data, inOutS, size, decryptData, 0);
            stream.Write(decryptData, 0, decryptData.Length);

            outputLen = cipher.GetFinalOutputSize();
            decryptData = new byte[outputLen];
            size = cipher.TransformFinalBlock(decryptData);
            // TransformFinalBlock reports how many bytes it produced, and only that many are kept.
            if (decryptData.Length == size)
            {
                stream.Write(decryptData, 0, decryptData.Length);
            }
            else
            {
                byte[] finalData = new byte[size];
                System.Array.Copy(decryptData, 0, finalData, 0, size);
                stream.Write(finalData, 0, finalData.Length);
            }
        }

        stream.Close();
        return stream.ToArray();
	}
	
	private byte[] AesEncryptWithFileKey(byte[] data)
	{
		return AesEncrypt(data, fileKey);
	}
	
	private byte[] AesDecryptWithFileKey(byte[] data)
	{
		return AesDecrypt(data, fileKey);
	}
	
	/// <summary>
	/// 生成随机16个byte的数组
	/// </summary>
	private byte[] CreateRandomIv()
	{
		byte[] data = new byte[IvLength];
		random.GetBytes(data);
		return data;
	}
	
	/// <summary>
	/// RC4 key scheduling. s repeats the first keyLength key bytes across 256 slots; for example, a
	/// 10-byte key fills s with key[0..9] 25 times and then key[0..5].
	/// </summary>
	private void InitializeRc4(byte[] key, int keyLength)
	{
		byte[] s = new byte[Rc4StateLength];
		for (int j = 0; j < Rc4StateLength; j++)
		{
			s[j] = key[j % keyLength];
            GetRc4State()[j] = (byte)j;
		}
		int a = 0;
		for (int j = 0; j < Rc4StateLength; j++)
		{
			// j walks the state while a follows the running sum of state and key bytes modulo 256,
			// and each step swaps the two entries.
			a = (a + GetRc4State()[j] + s[j]) % Rc4StateLength;
			//交换数组s的值
            byte sw = GetRc4State()[j];
            GetRc4State()[j] = GetRc4State()[a];
            GetRc4State()[a] = sw;
		}
	}
	
	protected internal int GetKeyByteLength()
	{
		// Maps the key-size enum to bytes: 40-bit to 5, 128-bit to 16 and anything else to 32.
		if (GetKeySize() == LanvoDex.Security.PdfEncryptionKeySize.Key40Bit)
			return Rc4KeyLength40;
		if (GetKeySize() == LanvoDex.Security.PdfEncryptionKeySize.Key128Bit)
			return KeyLength128;
		return KeyLength256;
	}

	private byte[] ComputeOwnerValue()
	{
		string pFSWD;
		// Falls back to the user password when no owner password is set.
		if (GetOwnerPassword() != null)
			pFSWD = GetOwnerPassword();
		else
			pFSWD = GetUserPassword();
		// The RC4 key comes from MD5 of the padded owner password, and the padded user password is
		// the data that gets encrypted.
		byte[] key = ComputeOwnerKeyHash(pFSWD);
		byte[] userValue = PadPassword(GetUserPassword());
		byte[] data = Rc4Transform(userValue, key, key.Length);
		// Revisions above 2 run 19 more RC4 passes, each with the key XORed with the pass number 1
		// through 19.
		if (GetRevision() > 2)
		{
			for (byte i = 1; i < Rc4IterationCount; i++)
			{
				byte[] xorKey = XorKey(key, i);
				data = Rc4Transform(data, xorKey, xorKey.Length);
			}
		}
		return data;
	}
	
	private byte[] ComputeOwnerValue256()
	{
		// Produces 48 bytes: SHA-256 of the NFKC-normalized UTF-8 owner password plus the
		// validation salt and the 48-byte U, then the validation salt and the key salt. userValue
		// must therefore be set first, as EnsureKeys does.
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		ownerSalts = new byte[16];
		random.GetBytes(ownerSalts);
		byte[] test = Encoding.UTF8.GetBytes(ownerPassword.Normalize(NormalizationForm.FormKC));
		Array.Copy(ownerSalts, 0, validationSalt, 0, 8);// Array.Copy(byte[] sourceArray, int sourceIndex, byte[] destinationArray, int destinationIndex, int length)
		Array.Copy(ownerSalts, 8, keySalt, 0, 8);
		byte[] finalKeySource = new byte[test.Length + validationSalt.Length + userValue.Length];
        Array.Copy(test, 0, finalKeySource, 0, test.Length);
		Array.Copy(validationSalt, 0, finalKeySource, test.Length, validationSalt.Length);
		Array.Copy(userValue, 0, finalKeySource, test.Length + validationSalt.Length, userValue.Length);
		byte[] hash = GetSha256Hasher().ComputeHash(finalKeySource);
		byte[] finalValue = new byte[hash.Length + validationSalt.Length + keySalt.Length];
		Array.Copy(hash, 0, finalValue, 0, hash.Length);
		Array.Copy(validationSalt, 0, finalValue, hash.Length, validationSalt.Length);
		Array.Copy(keySalt, 0, finalValue, hash.Length + validationSalt.Length, keySalt.Length);
		return finalValue;
	}
	
	private byte[] ComputeOwnerEncryptedKey()
	{
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		// Wraps fileKey with AES-256 in CBC mode, with a zero IV and no padding, keyed by SHA-256
		// of the password, the key salt and U. ownerSalts from ComputeOwnerValue256 must already
		// exist.
		string aswd = ownerPassword;
		Array.Copy(ownerSalts, 0, validationSalt, 0, 8);
		Array.Copy(ownerSalts, 8, keySalt, 0, 8);
		byte[] passwordArray = Encoding.UTF8.GetBytes(aswd);
		//combine string and salt into one array
		byte[] combinedArray = new byte[passwordArray.Length + validationSalt.Length + userValue.Length];
		Array.Copy(passwordArray, 0, combinedArray, 0, passwordArray.Length);
		// The key salt, not the validation salt, goes into the hash input; both are 8 bytes, so
		// the validation-salt length sizes the slot.
		Array.Copy(keySalt, 0, combinedArray, passwordArray.Length, validationSalt.Length);
		Array.Copy(userValue, 0, combinedArray, passwordArray.Length + validationSalt.Length, userValue.Length);
		//create SHA256 object
		byte[] hashArray = GetSha256Hasher().ComputeHash(combinedArray);
		//encrypt the file key using AES 256
		Rijndael AsymmetricProviderCSP = Rijndael.Create();
		AsymmetricProviderCSP.Mode = CipherMode.CBC;
		AsymmetricProviderCSP.KeySize = 256;
		AsymmetricProviderCSP.Key = hashArray;
		AsymmetricProviderCSP.IV = new byte[16];
		AsymmetricProviderCSP.Padding = PaddingMode.None;
		MemoryStream AsymmetricProviderMS = new MemoryStream();
		byte[] outputBytes;
		using (CryptoStream CryptoStrm = new CryptoStream(AsymmetricProviderMS, AsymmetricProviderCSP.CreateEncryptor(), CryptoStreamMode.Write))
		{
			CryptoStrm.Write(fileKey, 0, fileKey.Length);
			outputBytes = AsymmetricProviderMS.ToArray();
		}
            return outputBytes;
	}
	
	private byte[] ComputeOwnerKeyHash(string ast)
	{
        byte[] array1;
        byte[] okey;
		// Pads the password and hashes it with MD5; for revisions above 2, the 16-byte digest is
		// re-hashed 50 more times.
		byte[] array2 = PadPassword(ast);
		MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
        hasher.ComputeHash(array2);
		if (GetRevision() > 2)
		{
			for (int i = 0; i < Md5IterationCount; i++)
			{
                array1 = hasher.Hash;
                hasher.ComputeHash(array1);
			}
		}

        // Only the first GetKeyByteLength bytes of the digest are kept: 5 for 40-bit keys and 16
        // for 128-bit keys.
        okey = new byte[this.GetKeyByteLength()];
			Array.Copy(hasher.Hash, okey, okey.Length);
			hasher.Clear();
			return okey;
	}
	
	private void DecryptFileKey256(string value)
	{
		byte[] bytKeyHashArray = null;
		byte[] DecKey = null;
		// Owner salts take precedence: if ownerSalts is set, by ComputeOwnerValue256 or
		// AuthenticateOwner256, the owner path runs even during a user check.
		if (ownerSalts != null)
		{
			byte[] byValidationKeySalt = new byte[8];
			byte[] byKeySalt = new byte[8];
			byte[] ValidationPasswordArray = Encoding.UTF8.GetBytes(value);
			byte[] userKey = new byte[48];
			Array.Copy(userValue, 0, userKey, 0, 48);
			Array.Copy(ownerSalts, 0, byValidationKeySalt, 0, 8); Array.Copy(ownerSalts, 8, byKeySalt, 0, 8);
			byte[] byValidationCombinedArray = new byte[ValidationPasswordArray.Length + byValidationKeySalt.Length + userKey.Length];
			Array.Copy(ValidationPasswordArray, 0, byValidationCombinedArray, 0, ValidationPasswordArray.Length); Array.Copy(byKeySalt, 0, byValidationCombinedArray, ValidationPasswordArray.Length, byKeySalt.Length);
			Array.Copy(userKey, 0, byValidationCombinedArray, ValidationPasswordArray.Length + byValidationKeySalt.Length, userKey.Length);
			bytKeyHashArray = GetSha256Hasher().ComputeHash(byValidationCombinedArray);
			DecKey = ownerEncryptedKey;
		}
		else if (userSalts != null)
		{
			// The user path hashes only the password and the key salt.
			byte[] byValidationKeySalt = new byte[8];
			byte[] byKeySalt = new byte[8];
			byte[] ValidationPasswordArray = Encoding.UTF8.GetBytes(value);
			Array.Copy(userSalts, 0, byValidationKeySalt, 0, 8); Array.Copy(userSalts, 8, byKeySalt, 0, 8);
			byte[] byValidationCombinedArray = new byte[ValidationPasswordArray.Length + byKeySalt.Length]; 
			Array.Copy(ValidationPasswordArray, 0, byValidationCombinedArray, 0, ValidationPasswordArray.Length); Array.Copy(byKeySalt, 0, byValidationCombinedArray, ValidationPasswordArray.Length, byKeySalt.Length);
			bytKeyHashArray = GetSha256Hasher().ComputeHash(byValidationCombinedArray);
			DecKey = userEncryptedKey;
		}
		//use AES to create crypt object
		Rijndael KeyDecryptionProvider = Rijndael.Create();
		KeyDecryptionProvider.Mode = CipherMode.CBC;
		KeyDecryptionProvider.KeySize = 256;
		KeyDecryptionProvider.Key = bytKeyHashArray;
		KeyDecryptionProvider.IV = new byte[16];
		KeyDecryptionProvider.Padding = PaddingMode.None;
		MemoryStream KeyDecryptionMS = new MemoryStream();
		using (CryptoStream KeyDecryptor = new CryptoStream(KeyDecryptionMS, KeyDecryptionProvider.CreateDecryptor(), CryptoStreamMode.Write))
        {
            KeyDecryptor.Write(DecKey, 0, DecKey.Length);
            fileKey = KeyDecryptionMS.ToArray();
        }
	}

	/// <summary>
	/// XORs every key byte with one value; for example, key bytes 10 20 with value 3 give 13 23
	/// (hex).
	/// </summary>
	private byte[] XorKey(byte[] key, byte value)
	{
		if (key == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		byte[] result = new byte[key.Length];
		for (int i = 0; i < key.Length; i++)
			result[i] = (byte)(key[i] ^ value);
		return result;
	}
	
	private byte[] ComputeEncryptionKey(string asw, byte[] yasd)
	{
        if (asw == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        if (yasd == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        // MD5 input order: the 32-byte padded password, the owner value, four permission bytes
        // least significant first, the document ID, and four 0xFF bytes when the revision is above
        // 2 and isActive is off.
        List<byte> extendedPassword = new List<byte>();
        byte[] password = PadPassword(asw);
        extendedPassword.AddRange(password);
		extendedPassword.AddRange(yasd);
		byte[] sh = new byte[4];
		// Example: permissionValue 196 contributes C4 00 00 00, and -3900 contributes C4 F0 FF FF.
		sh[0] = (byte)(permissionValue);
		sh[1] = (byte)(permissionValue >> 8);
		sh[2] = (byte)(permissionValue >> 16);
		sh[3] = (byte)(permissionValue >> 24);
        extendedPassword.AddRange(sh);
		extendedPassword.AddRange(GetCounterBlock());
		if (GetRevision() > 2 && !GetIsActive())
		{
			extendedPassword.Add(PermsFillByte);
			extendedPassword.Add(PermsFillByte);
			extendedPassword.Add(PermsFillByte);
			extendedPassword.Add(PermsFillByte);
		}
		byte[] toHash = extendedPassword.ToArray();
		// The shared MD5 instance only signals availability here; the hashing itself uses a fresh
		// provider, so the instance ComputeObjectKey uses is not touched.
		if (GetMd5Hasher() == null)
			throw new NotSupportedException(PdfNamedAction.b("", 8));
		MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
		hasher.ComputeHash(toHash);
		if (GetRevision() > 2)
		{
			for (int i = 0; i < Md5IterationCount; i++)
			{
				byte[] hash = hasher.Hash;
				hasher.ComputeHash(hash);
			}
		}
		// The result is stored as encryptionKey as well as returned, so a successful user-password
		// check leaves it set.
		SetObjectKey(new byte[this.GetKeyByteLength()]);
		Array.Copy(hasher.Hash, GetObjectKey(), GetObjectKey().Length);
		return GetObjectKey();
	}
	
	private void GenerateFileKey()
	{
        // Every regeneration draws a new random 32-byte file key, so the wrapped keys and the
        // perms block must be recomputed afterwards, as EnsureKeys does.
        fileKey = new byte[KeyLength256];
		random.GetBytes(fileKey);
	}
	
	private byte[] ComputeUserValue()
	{
		byte[] uUserKey = null;
		// Revision 2 uses the single RC4 pass; every other revision uses the iterated form.
		if(GetRevision() != 2)
			uUserKey = ComputeUserValueRev3();
		else
			uUserKey = ComputeUserValueRev2();
		return uUserKey;
	}
	
	private byte[] ComputeUserValue256()
	{
		// Produces 48 bytes: SHA-256 of the UTF-8 user password plus the validation salt, then the
		// validation salt and the key salt. New random salts are drawn on every call.
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		userSalts = new byte[16];
		random.GetBytes(userSalts);
		byte[] test = Encoding.UTF8.GetBytes(userPassword);
		Array.Copy(userSalts, 0, validationSalt, 0, 8);
		Array.Copy(userSalts, 8, keySalt, 0, 8);
		byte[] finalKeySource = new byte[test.Length + validationSalt.Length]; Array.Copy(test, 0, finalKeySource, 0, test.Length);
		Array.Copy(validationSalt, 0, finalKeySource, test.Length, validationSalt.Length);
		byte[] hash = GetSha256Hasher().ComputeHash(finalKeySource);
		byte[] finalValue = new byte[hash.Length + validationSalt.Length + keySalt.Length]; Array.Copy(hash, 0, finalValue, 0, hash.Length); 
		Array.Copy(validationSalt, 0, finalValue, hash.Length, validationSalt.Length);
		Array.Copy(keySalt, 0, finalValue, hash.Length + validationSalt.Length, keySalt.Length);
		return finalValue;
	}
	
	private byte[] ComputeUserEncryptedKey()
	{	
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		// Wraps fileKey with AES-256 in CBC mode, with a zero IV and no padding, under SHA-256 of
		// the user password and the key salt. ComputeUserValue256 must already have set userSalts.
		string ow = userPassword;
		byte[] test = Encoding.UTF8.GetBytes(ow);
		Array.Copy(userSalts, 0, validationSalt, 0, 8);
		Array.Copy(userSalts, 8, keySalt, 0, 8);
		byte[] finalKeySource = new byte[test.Length + keySalt.Length];
		Array.Copy(test, 0, finalKeySource, 0, test.Length);
		Array.Copy(keySalt, 0, finalKeySource, test.Length, keySalt.Length);
		byte[] hash = GetSha256Hasher().ComputeHash(finalKeySource);
		Rijndael AsymmetricProviderCSP = Rijndael.Create();
		AsymmetricProviderCSP.Mode = CipherMode.CBC;
		AsymmetricProviderCSP.KeySize = 256;
		AsymmetricProviderCSP.Key = hash;
		AsymmetricProviderCSP.IV = new byte[16];
		AsymmetricProviderCSP.Padding = PaddingMode.None;
		MemoryStream AsymmetricProviderMS = new MemoryStream();
		byte[] outputBytes;
		using(CryptoStream CryptoStrm = new CryptoStream(AsymmetricProviderMS, AsymmetricProviderCSP.CreateEncryptor(), CryptoStreamMode.Write))
		{
			CryptoStrm.Write(fileKey, 0, fileKey.Length);
			outputBytes = AsymmetricProviderMS.ToArray();
		}
		return outputBytes;
	}
	
	private byte[] ComputePermsValue()
	{
		// Builds a 16-byte block: the permission value least significant byte first, four 0xFF
		// bytes, then eight fixed characters. The block is encrypted with the file key in ECB
		// mode.
		byte[] perms = new byte[16];
		byte[] permsb = new byte[]{(byte)permissionValue, (byte)(permissionValue >> 8), (byte)(permissionValue >> 16), (byte)(permissionValue >> 24)};
		Array.Copy(permsb, 0, perms, 0, permsb.Length);
		int offset=permsb.Length;
		perms[offset++] = PermsFillByte;
		perms[offset++] = PermsFillByte;
		perms[offset++] = PermsFillByte;
		perms[offset++] = PermsFillByte;
		perms[offset++] = (byte)'F';
		perms[offset++] = (byte)'a';
		perms[offset++] = (byte)'d';
		perms[offset++] = (byte)'b';
		perms[offset++] = (byte)'b';
		perms[offset++] = (byte)'b';
		perms[offset++] = (byte)'b';
		perms[offset++] = (byte)'b';
		Rijndael AsymmetricProviderCSP = Rijndael.Create();
		AsymmetricProviderCSP.Mode = CipherMode.ECB;
		AsymmetricProviderCSP.KeySize = 256;
		AsymmetricProviderCSP.Key = fileKey;
		AsymmetricProviderCSP.IV = new byte[16];
		AsymmetricProviderCSP.Padding = PaddingMode.None;
		MemoryStream AsymmetricProviderMS = new MemoryStream();
		byte[] outputBytes;
		try
		{
			CryptoStream CryptoStrm = new CryptoStream(AsymmetricProviderMS, AsymmetricProviderCSP.CreateEncryptor(), CryptoStreamMode.Write);
			CryptoStrm.Write(perms, 0, perms.Length);
			outputBytes = AsymmetricProviderMS.ToArray();
		}
		finally
		{
			AsymmetricProviderMS.Dispose();
		}
		return outputBytes;
	}
	
	private byte[] ComputeUserValueRev2()
	{
		// Revision 2 U is RC4 of the padded empty password under the document key: 32 bytes, which
		// AuthenticateUser compares in full.
		if (GetObjectKey() == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		byte[] sr=PadPassword(string.Empty);
        byte[] weakKey = Rc4Transform(sr, GetObjectKey());
		return weakKey;
	}
	
	private byte[] ComputeUserValueRev3()
	{
		if(GetObjectKey() == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
        List<byte> extendedPassword = new List<byte>();
		// MD5 over the padded empty password plus the document ID gives a 16-byte block, which 20
		// RC4 passes encrypt with XOR values 0 to 19.
		extendedPassword.AddRange(PadPassword(string.Empty));
		extendedPassword.AddRange(GetCounterBlock());
		byte[] toHash = extendedPassword.ToArray();
        MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
		byte[] hash = hasher.ComputeHash(toHash);
		byte[] inputEK = new byte[16];
		Array.Copy(hash, 0, inputEK, 0, inputEK.Length);
		byte[] userKey = Rc4Transform(inputEK, GetObjectKey());
		for(byte i = 1; i < Rc4IterationCount; i++)
		{
			byte[] keyDecryptionSequence = XorKey(GetObjectKey(), i);
            userKey = Rc4Transform(userKey, keyDecryptionSequence, keyDecryptionSequence.Length);
		}
		// Padded back to 32 bytes; AuthenticateUser compares only the first 16.
		return PadBytes(userKey);
	}
	
	/// <summary>
	/// Returns at once while the keys are current; otherwise it rebuilds every stored value for the
	/// active scheme.
	/// </summary>
	private void EnsureKeys()
	{
		if (keysComputed)
			return;
		if(GetKeySize() != LanvoDex.Security.PdfEncryptionKeySize.Key256Bit)
		{
			if(GetMd5Hasher() == null)
				throw new NotSupportedException(PdfNamedAction.b("", 17));
            // Order matters: the document key hashes the owner value, and the user value is
            // encrypted with that key.
            ownerValue = ComputeOwnerValue();
            encryptionKey = ComputeEncryptionKey(GetUserPassword(), ownerValue);
            userValue = ComputeUserValue();
		}
		else
		{
			// 256-bit order: U comes first because the owner hash includes it. The file key comes
			// next, because both wrapped keys and the perms block encrypt it or with it.
			userValue = ComputeUserValue256();
			ownerValue = ComputeOwnerValue256();
			GenerateFileKey();
			userEncryptedKey = ComputeUserEncryptedKey();
			ownerEncryptedKey = ComputeOwnerEncryptedKey();
			permsValue = ComputePermsValue();
		}
		keysComputed = true;
	}
	
	/// <summary>
	/// Inputs longer than 16 bytes get a digest cut to min(key bytes + 5, 16). Shorter inputs, such
	/// as the 10-byte 40-bit case, return all 16 digest bytes.
	/// </summary>
	private byte[] HashObjectKey(byte[] input)
	{
		if (input == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		int length = input.Length;
		byte[] passwordHash = GetMd5Hasher().ComputeHash(input);
		byte[] CoutByte = passwordHash;
		if (length > KeyLength128)
		{
			int iBufferSize = Math.Min(GetKeyByteLength() + ObjectKeyExtraLength, KeyLength128);
			CoutByte = new byte[iBufferSize];
			Array.Copy(passwordHash, 0, CoutByte, 0, iBufferSize);
		}
		return CoutByte;
	}
	
	internal bool CheckOwnerPassword(string asd)
	{
		return AuthenticateOwner(asd);
	}
	
	internal bool CheckUserPassword(string asd)
	{
		return AuthenticateUser(asd);
	}
	
	private bool AuthenticateUser(string aswd)
	{
		// 256-bit keys use the SHA-256 check. Otherwise the key is derived from the candidate
		// password and the stored O, and U is rebuilt and compared; a missing O is first generated
		// by EnsureKeys.
		if(keySize == LanvoDex.Security.PdfEncryptionKeySize.Key256Bit)
		{
			return AuthenticateUser256(aswd);
		}
		if (ownerValue == null)
		{
			EnsureKeys();
		}
		encryptionKey = ComputeEncryptionKey(aswd, ownerValue);
		byte[] u2 = ComputeUserValue();
		bool state;
		// Revision 2 compares all bytes and later revisions only the first 16, while both still
		// require equal lengths.
		if(GetRevision() == 2)
		{
			state = ArraysEqual(u2, userValue);
		}
		else
		{
			state = ArraysEqual(u2, userValue, 16);
		}
		return state;
	}
	
	private bool AuthenticateUser256(string aswd)
	{
		byte[] hashArray, validationSalt, KeySalt; bool state=false;
		// U layout: a 32-byte hash, then 16 salt bytes; the second copy overwrites userSalts with
		// bytes 32 to 47 of U.
		validationSalt = new byte[8]; KeySalt = new byte[8]; hashArray = new byte[32]; userSalts = new byte[16];
		byte[] userPassword = Encoding.UTF8.GetBytes(aswd);
		Array.Copy(userValue, 0, hashArray, 0, hashArray.Length);
		Array.Copy(userValue, 0, userSalts, 0, 16);
		Array.Copy(userValue, 32, userSalts, 0, 16);
		Array.Copy(userSalts, 0, validationSalt, 0, validationSalt.Length);
		Array.Copy(userSalts, validationSalt.Length, KeySalt, 0, KeySalt.Length);
		byte[] test = new byte[userPassword.Length + validationSalt.Length]; Array.Copy(userPassword, 0, test, 0, userPassword.Length);
		Array.Copy(validationSalt, 0, test, userPassword.Length, validationSalt.Length);
		byte[] hash = GetSha256Hasher().ComputeHash(test);
		// Byte-by-byte comparison that stops at the first mismatch.
		if(hash.Length == hashArray.Length)
		{
			int i = 0;
			while (i < hash.Length && hash[i] == hashArray[i])
				i++;
			if (i == hash.Length)
				state = true;
		}
		// The file key is unwrapped whether or not the hash matched, using whichever salts
		// DecryptFileKey256 selects.
		DecryptFileKey256(aswd);				
		return state;
	}
	
	private bool AuthenticateOwner(string aswd)
	{
		if (keySize == LanvoDex.Security.PdfEncryptionKeySize.Key256Bit)
		{
			return AuthenticateOwner256(aswd);
		}
		// Owner check: the RC4 key is derived from the candidate owner password and used to
		// decrypt O, which recovers the padded user password.
		encryptionKey = ComputeOwnerKeyHash(aswd);
		if (ownerValue == null)
		{
			EnsureKeys();
		}
		byte[] data = ownerValue;
		if (GetRevision() == 2)
		{
			data = Rc4Transform(data, encryptionKey);
		}
		else if (GetRevision() > 2)
		{
			data = ownerValue;
			// Reverses ComputeOwnerValue: the XOR values run from 19 down to 0, undoing the last
			// encryption pass first.
			for (int i = 0; i < Rc4IterationCount; i++)
			{
				byte[] key = XorKey(encryptionKey, (byte)(Rc4IterationCount - i - 1));
				data = Rc4Transform(data, key);
			}
		}
		// Cleared because AuthenticateUser below derives the document key from the recovered
		// password.
		encryptionKey = null;
		string recovered = ExtractPassword(data);
		if (!AuthenticateUser(recovered))
		{
			return false;
		}
		// On success both passwords are known and stored.
		userPassword = recovered;
		ownerPassword = aswd;
		return true;
	}

	private bool AuthenticateOwner256(string aswd)
	{
		byte[] hashArray, validationSalt, KeySalt; bool state=false;
		// The first 32 bytes of O are the stored hash and bytes 32 to 47 are the salts. The
		// candidate is hashed with the validation salt and the 48-byte U.
		validationSalt = new byte[8]; KeySalt = new byte[8]; hashArray = new byte[32]; ownerSalts = new byte[16];
		byte[] userKey = new byte[48];
		Array.Copy(userValue,0,userKey,0,48);
		byte[] userPassword = Encoding.UTF8.GetBytes(aswd);
		Array.Copy(ownerValue, 0, hashArray, 0, hashArray.Length);
		Array.Copy(ownerValue, 32, ownerSalts, 0, 16);
		Array.Copy(ownerSalts, 0, validationSalt, 0, validationSalt.Length);
		Array.Copy(ownerSalts, validationSalt.Length, KeySalt, 0, KeySalt.Length);
		byte[] test1 = new byte[userPassword.Length + validationSalt.Length + userKey.Length]; Array.Copy(userPassword, 0, test1, 0, userPassword.Length);
		Array.Copy(validationSalt, 0, test1, userPassword.Length, validationSalt.Length);
		Array.Copy(userKey, 0, test1, userPassword.Length + validationSalt.Length, userKey.Length);
		byte[] hash = GetSha256Hasher().ComputeHash(test1);
		if(hash.Length == hashArray.Length)
		{
			int i = 0;
			while (i < hash.Length && hash[i] == hashArray[i])
				i++;
			if (i == hash.Length)
				state = true;
		}
		// Called regardless of the result; the ownerSalts set above make DecryptFileKey256 take
		// the owner path.
		DecryptFileKey256(aswd);		
		return state;
	}

	internal PdfArray CreateIdArray()
	{
		// Both entries of the ID array are the same PdfString, built from the current document ID.
		PdfArray identity = new PdfArray();
		PdfString indentity = new PdfString(GetCounterBlock());
		identity.Add(indentity);
		identity.Add(indentity);
		return identity;
	}

	private string ExtractPassword(byte[] arps)
	{
		// Cuts the decrypted bytes at the first place where two consecutive bytes equal the first
		// two padding bytes; without such a pair, all bytes are kept.
		int len = arps.Length;
		for(int b = 0; b < len; b++)
		{
			if(arps[b] == paddingString[0] && b < len - 1 && arps[b+1] == paddingString[1])
			{
				len = b;
				break;
			}
		}
		return PdfString.mqt(arps, len);
	}

	//验证方式
	private bool ArraysEqual(byte[] arps, byte[] array)
	{
		// Two null arrays count as equal; exactly one null counts as unequal.
		if (arps != null && array != null)
		{ //判断是否相等
            if (arps.Length == array.Length)
            {
                for (int j = 0; j < arps.Length; j++)
                {
                    if (arps[j] != array[j])
                        return false;
                }
                return true;
            }
            else 
                return false;
		}
		else
		{ //判断是否为空
            if (arps == array)
                return true;
			else
				return false;
		}
	}

	private bool ArraysEqual(byte[] arps, byte[] array, int iLen)
	{
        if (arps != null && array != null)
        {
            // Throws when either array is shorter than iLen. Arrays of different lengths are
            // unequal even if their first iLen bytes match.
            if (arps.Length < iLen || array.Length < iLen)
            {
                System.ArgumentException Exc = new System.ArgumentException(PdfNamedAction.b("", 8));
                throw Exc;
            }
            if (arps.Length != array.Length)
                return false;
            for (int j = 0; j < iLen; j++)
            {
                if (arps[j] != array[j])
                    return false;
            }
            return true;
        }
        else
            if (arps == array)
                return true;
            else
                return false;
	}

	private PdfDictionary CreateCryptFilterDictionary()
	{
		// Builds an inner filter dictionary with a method name chosen by key size, a second name,
		// and a length of 128 or 32. It is nested in the returned dictionary under a single name.
		PdfDictionary EDict = new PdfDictionary();
		PdfDictionary stmEncryptDic = new PdfDictionary();
		if (!stmEncryptDic.ContainsKey2(new PdfName2(PdfNamedAction.b("", 5))))
		{
			if (GetKeySize() != LanvoDex.Security.PdfEncryptionKeySize.Key256Bit)
				stmEncryptDic.kjb(new PdfName2(PdfNamedAction.b("", 5)), new PdfName2(PdfNamedAction.b("", 5)));
			else
				stmEncryptDic.kjb(new PdfName2(PdfNamedAction.b("", 5)), new PdfName2(PdfNamedAction.b("", 5)));
		}
		if (!stmEncryptDic.ContainsKey2(new PdfName2(PdfNamedAction.b("", 5))))
		{
			stmEncryptDic.kjb(new PdfName2(PdfNamedAction.b("", 5)), new PdfName2(PdfNamedAction.b("", 5)));
		}
		if (!stmEncryptDic.ContainsKey2(new PdfName2(PdfNamedAction.b("", 5))))
		{
			if (GetKeySize() != LanvoDex.Security.PdfEncryptionKeySize.Key256Bit)
				stmEncryptDic.kjb(new PdfName2(PdfNamedAction.b("", 5)), new PdfNumber(128));
			else
				stmEncryptDic.kjb(new PdfName2(PdfNamedAction.b("", 5)), new PdfNumber(32));
		}
		if (!EDict.ContainsKey2(new PdfName2(PdfNamedAction.b("", 5))))
		{
			EDict.kjb(new PdfName2(PdfNamedAction.b("", 5)), stmEncryptDic);
		}
		return EDict;
	}

}
