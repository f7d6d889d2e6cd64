/*
 * Encrypts and decrypts document data from a user and an owner password. The 40- and 128-bit sizes
 * use MD5-derived keys with RC4 or AES-128, and the 256-bit size uses SHA-256 and AES-256. To read
 * a document, the cross-table constructor runs ReadEncryptionDictionary, then TryAuthenticate
 * checks a password and leaves the file key set, and ComputeObjectKey then handles each object's
 * bytes. To write one, the password, key size and permission setters clear m_keysComputed; the
 * next read of OwnerKey or UserKey, or a call to ComputeObjectKey, rebuilds every entry through
 * ComputeKeys, and WriteEncryptionEntries stores them. The RC4 state, file key and identity bytes
 * are per-instance state that these steps share, while SharedKey is static and shared by all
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
/// Standard security handler: computes the document keys and encrypts or decrypts data.
/// </summary>
internal class IPdfEncryptor
{
	#region Constants

	/// <summary>
	/// Bytes added per object: the three low bytes of the object number and two bytes of
	/// generation. It also equals the 40-bit file key length, which ComputeObjectKey tests to
	/// choose its branch.
	/// </summary>
	private const int ObjectKeyExtension = 5;
	private const int Key40BitSize = 5;
	private const int Key128BitSize = 16;
	private const int Key256BitSize = 32;

	private const int StandardHandlerRevision2 = 2;
	private const int StandardHandlerRevision3 = 3;

	private const int Rc4BoxSize = 256;
	private const int AES_BLOCK_SIZE_128 = 16;
	private const int AES_BLOCK_SIZE_256 = 32;

	/// <summary>
	/// Number of extra MD5 rounds over the previous digest when Revision is above 2, in
	/// ComputePasswordKey and ComputeFileKey.
	/// </summary>
	private const int Md5CalculationHashLimit = 50;
	/// <summary>
	/// RC4 passes for the revision 3 entries: ComputeUserKey and ComputeOwnerKeyRevision3 run one
	/// pass with the plain key, then 19 with the key XORed by 1 to 19; CheckUserPassword undoes all
	/// 20.
	/// </summary>
	private const int Rc4KeyCalculationHashLimit = 20;

	private const byte PadBoundaryValue = 0xFF;
	internal const byte BitsPerByte = 8;

	/// <summary>
	/// As an unsigned bit pattern this is 0xFFFFF0C0, so OR-ing it into the flags forces bits 6, 7
	/// and 12 to 31 on.
	/// </summary>
	private const int StandardHandlerReservedDataMask = -3904;
	/// <summary>
	/// Clears the two lowest bits of the permission value.
	/// </summary>
	private const int PdfPermissionReservedBitsMask = unchecked((int)0xFFFFFFFC);
	/// <summary>
	/// For revisions above 2 only the low 12 bits are kept, which drops the high bits the reserved
	/// mask set.
	/// </summary>
	private const int PdfPermissionValidBitsMask = 0xFFF;

	#endregion

	#region Fields

	/// <summary>
	/// Exposed through Trailer; the cross-table constructor fills it from crossTable.PageTree and
	/// reads the encryption entries from it.
	/// </summary>
	private PdfDictionary m_dictionary;
	private PdfCrossTable m_crossTable;
	/// <summary>
	/// Set by ComputeKeys and ReadEncryptionDictionary; any setter that really changes a password,
	/// the key size or the permissions clears it so the next key access recomputes everything.
	/// </summary>
	private bool m_keysComputed;
	/// <summary>
	/// Stays null when the constructor cannot create the provider; the password setters,
	/// ComputeFileKey and ComputeKeys then throw NotSupportedException.
	/// </summary>
	private MD5CryptoServiceProvider m_md5;
	/// <summary>
	/// 256-byte RC4 permutation, rebuilt by InitializeRc4 at the start of every Rc4Encrypt call, so
	/// no keystream carries from one call to the next.
	/// </summary>
	private byte[] m_rc4State;
	private byte[] m_identity;
	/// <summary>
	/// The user and owner entries are 32 bytes for the MD5 sizes and 48 bytes (a 32-byte hash plus
	/// two 8-byte salts) for 256-bit.
	/// </summary>
	private byte[] m_userKey;
	private byte[] m_ownerKey;
	/// <summary>
	/// Per-document key for the MD5 sizes, KeyLengthBytes long; the password checks overwrite it
	/// with each candidate's derived key.
	/// </summary>
	private byte[] m_fileKey;
	private int m_revision;
	private bool m_modified;
	/// <summary>
	/// Static and shared by every instance: PadBytes takes its fill bytes from it and
	/// ExtractPassword looks for its first two bytes. Each constructor replaces it for all
	/// instances.
	/// </summary>
	private static byte[] s_sharedKey;
	private static object s_lock;
	private bool m_encryptMetadata;
	private bool m_authenticationChecked;
	/// <summary>
	/// Integer permission value that is written out and hashed little-endian into the file key and
	/// the 256-bit permissions block.
	/// </summary>
	private int m_permissionValue;
	private static readonly byte[] s_aesSalt;
	private byte[] m_ownerEncryptionKey;
	private byte[] m_userEncryptionKey;
	private byte[] m_permissionsKey;
	/// <summary>
	/// 32-byte AES-256 file key: random when writing (GenerateAesFileKey) and recovered by
	/// DecryptFileKey256 when reading.
	/// </summary>
	private byte[] m_aesFileKey;
	/// <summary>
	/// Owner and user salts are 16 bytes each: the first 8 are the validation salt and the last 8
	/// the key salt.
	/// </summary>
	private byte[] m_ownerSalt;
	private byte[] m_userSalt;
	private SHA256Managed m_sha256;
	/// <summary>
	/// Version and revision read from the dictionary; when positive, WriteEncryptionEntries writes
	/// them back unchanged instead of deriving them from the key size.
	/// </summary>
	private int m_version;
	private int m_storedRevision;

	private string m_userPassword = string.Empty;
	private string m_ownerPassword = string.Empty;

	private PdfEncryptionKeySize m_keySize = PdfEncryptionKeySize.Key128Bit;
	private PdfPermissionsFlags m_permissions = PdfPermissionsFlags.Default;

	private PdfEncryptionAlgorithm m_encryptionAlgorithm = PdfEncryptionAlgorithm.RC4;

	/// <summary>
	/// Single random source for AES IVs, 256-bit salts and the AES file key.
	/// </summary>
	private RandomNumberGenerator m_rand = RandomNumberGenerator.Create();
	/// <summary>
	/// When false and Revision is above 2, ComputeFileKey appends four 0xFF bytes before hashing,
	/// which changes the file key.
	/// </summary>
	private bool m_isCached = true;

	#endregion

	#region Properties

	internal PdfDictionary Trailer
	{
		get { return m_dictionary; }
		set { m_dictionary = value; }
	}

	/// <summary>
	/// Returns the catalog entry when it is an array, otherwise null. It needs m_crossTable, which
	/// only the cross-table constructor sets.
	/// </summary>
	public PdfArray ResolveArray
	{
		get
		{
			PdfDictionary catalog = m_crossTable.Catalog;
			IStatusHolder item = catalog.GetItem(PdfNamedAction.DecodeString("", 2));
			return item as PdfArray;
		}
	}

	public string HandlerName
	{
		get { return SecurityHandlers.Standard.ToString(); }
	}

	public PdfEncryptionKeySize EncryptionKeySize
	{
		get { return m_keySize; }
		// Only a real change marks the handler modified and forces recomputation.
		// m_permissionValue is not remasked here, so the Revision-dependent mask reflects the key
		// size in force when Permissions was last set.
		set
		{
			if (m_keySize != value)
			{
				m_keySize = value;
				m_modified = true;
				m_keysComputed = false;
			}
		}
	}

	public PdfEncryptionAlgorithm EncryptionAlgorithm
	{
		get { return m_encryptionAlgorithm; }
		set { m_encryptionAlgorithm = value; }
	}

	internal PdfPermissionsFlags Permissions
	{
		get { return m_permissions; }
		set
		{
			// Example: flags value 4 gives 4 | 0xFFFFF0C0 = 0xFFFFF0C4, and clearing the low bits
			// leaves it unchanged. At revision 3 the & 0xFFF gives 0x0C4 (196); at revision 2 it
			// stays 0xFFFFF0C4 (-3900).
			m_modified = true;
			m_permissions = value;
			m_permissionValue = ((int)m_permissions | StandardHandlerReservedDataMask) & PdfPermissionReservedBitsMask;
			if (Revision > StandardHandlerRevision2)
				m_permissionValue &= PdfPermissionValidBitsMask;
			m_keysComputed = false;
		}
	}

	public int Revision
	{
		// m_revision is never assigned except by Clone3, so this follows the key size: 40-bit
		// gives 2 and every other size gives 3.
		get
		{
			if (m_revision != 0)
				return m_revision;
			if (EncryptionKeySize == PdfEncryptionKeySize.Key40Bit)
				return StandardHandlerRevision2;
			return StandardHandlerRevision3;
		}
	}

	internal string UserPassword
	{
		get { return m_userPassword; }
		// Null is rejected, and without an MD5 provider no password can be set. Only a different
		// value marks the handler modified and invalidates the keys.
		set
		{
			if (value == null)
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", 12));
			if (Md5Provider == null)
				throw new NotSupportedException(PdfNamedAction.DecodeString("", 12));
			if (m_userPassword != value)
			{
				m_modified = true;
				m_userPassword = value;
				m_keysComputed = false;
			}
		}
	}

	internal string OwnerPassword
	{
		get { return m_ownerPassword; }
		set
		{
			if (value == null)
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", 11));
			if (Md5Provider == null)
				throw new NotSupportedException(PdfNamedAction.DecodeString("", 11));
			if (m_ownerPassword != value)
			{
				m_modified = true;
				m_ownerPassword = value;
				m_keysComputed = false;
			}
		}
	}

	protected byte[] IdentityBytes
	{
		get
		{
			// If no identity has been set, a 16-byte default holding the values 0 to 15 is created
			// once and kept.
			if (m_identity == null)
			{
				m_identity = new byte[16];
				for (byte i = 0; i < 16; i++)
					m_identity[i] = i;
			}
			return m_identity;
		}
	}

	protected byte[] RC4State
	{
		get { return m_rc4State; }
		set
		{
			if (m_rc4State != value)
				m_rc4State = value;
		}
	}

	protected MD5CryptoServiceProvider Md5Provider
	{
		get { return m_md5; }
	}

	protected SHA256Managed Sha256Provider
	{
		get
		{
			// Created on first use; if creation throws, the exception is swallowed and null is
			// returned, and later calls try again.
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
	}

	protected Encoding TextEncoding
	{
		// The MD5 sizes turn passwords into bytes with Encoding.Default, while every 256-bit path
		// uses UTF-8.
		get { return Encoding.Default; }
	}

	protected byte[] FileKey
	{
		get { return m_fileKey; }
		set
		{
			if (m_fileKey != value)
				m_fileKey = value;
		}
	}

	internal bool AuthenticationChecked
	{
		get { return m_authenticationChecked; }
		set { m_authenticationChecked = value; }
	}

	internal bool RequiresEncryption
	{
		get
		{
			// Encryption is needed when permissions differ from the default or either password is
			// non-empty, but turning off metadata encryption makes this false whatever the other
			// settings are.
			bool result = Permissions != PdfPermissionsFlags.Default
				|| m_ownerPassword.Length > 0
				|| m_userPassword.Length > 0;
			if (!m_encryptMetadata)
				return false;
			return result;
		}
	}

	internal bool EncryptMetadata
	{
		set { m_encryptMetadata = value; }
	}

	internal byte[] OwnerKey
	{
		// Reading either key entry first runs ComputeKeys, so it can generate new salts and keys
		// when m_keysComputed is false.
		get
		{
			ComputeKeys();
			return m_ownerKey;
		}
	}

	internal byte[] UserKey
	{
		get
		{
			ComputeKeys();
			return m_userKey;
		}
	}

	internal bool IsModified
	{
		get { return m_modified; }
	}

	internal bool IsCached
	{
		get { return m_isCached; }
		set { m_isCached = value; }
	}

	protected static byte[] SharedKey
	{
		get { return s_sharedKey; }
		set
		{
			// Writes are serialized on s_lock, but the getter reads without the lock.
			lock (s_lock)
			{
				if (s_sharedKey != value)
					s_sharedKey = value;
			}
		}
	}

	#endregion

	static IPdfEncryptor()
	{
		// Both fields are created once per type, before any constructor runs.
		s_lock = new object();
		s_aesSalt = new byte[] { 0x00, 0x00, 0x00, 0x00 };
	}

	internal IPdfEncryptor()
	{
		SharedKey = new byte[] { };
		RC4State = new byte[256];
		EncryptMetadata = true;
		// Goes through the setter, so m_permissionValue is computed for the default 128-bit size,
		// that is revision 3.
		Permissions = PdfPermissionsFlags.Default;
		try
		{
			m_md5 = new MD5CryptoServiceProvider();
		}
		catch
		{
		}
	}

	internal IPdfEncryptor(PdfCrossTable crossTable)
	{
		SharedKey = new byte[] { };
		RC4State = new byte[256];
		EncryptMetadata = true;
		Permissions = PdfPermissionsFlags.Default;
		try
		{
			m_md5 = new MD5CryptoServiceProvider();
		}
		catch
		{
		}

		m_crossTable = crossTable;
		// When the cross table returns no dictionary, the handler keeps its defaults and
		// AuthenticationChecked stays false.
		m_dictionary = crossTable.PageTree;
		if (m_dictionary == null)
			return;
		ReadEncryptionDictionary(m_dictionary);
		if (m_dictionary.HasName(PdfNamedAction.DecodeString("", 0)))
		{
			// An optional boolean entry overrides the default of encrypting metadata; it is read
			// after the main entries are parsed.
			EncryptMetadata = (m_dictionary.GetItem(PdfNamedAction.DecodeString("", 0)) as PdfBoolean).Value;
		}
		m_authenticationChecked = true;
	}

	#region Internals

	internal IPdfEncryptor Clone3()
	{
		// MemberwiseClone copies array references. The arrays cloned below get their own copies,
		// while arrays not re-cloned here, such as m_aesFileKey and the salts, stay shared with
		// the original.
		IPdfEncryptor clone = MemberwiseClone() as IPdfEncryptor;
		clone.EncryptionKeySize = m_keySize;
		clone.OwnerPassword = OwnerPassword;
		clone.UserPassword = UserPassword;
		// The Permissions setter clears m_keysComputed and sets m_modified, so both are copied
		// back from the original afterwards.
		clone.Permissions = Permissions;
		clone.m_identity = m_identity.Clone() as byte[];
		clone.m_rc4State = m_rc4State.Clone() as byte[];
		clone.m_revision = m_revision;
		if (m_fileKey != null)
			clone.m_fileKey = m_fileKey.Clone() as byte[];
		clone.m_userKey = m_userKey.Clone() as byte[];
		clone.m_ownerKey = m_ownerKey.Clone() as byte[];
		clone.m_keysComputed = m_keysComputed;
		clone.m_modified = m_modified;
		return clone;
	}

	internal void ReadEncryptionDictionary(PdfDictionary dictionary)
	{
		if (dictionary == null)
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));

		IStatusHolder filterItem = PdfCrossTable.UnwrapReference(dictionary.GetItem(PdfNamedAction.DecodeString("", 13)));
		PdfName filter = filterItem as PdfName;
		// The handler name must match the expected value; otherwise the exception message gets the
		// name that was found.
		if (filter.EncodedValue != PdfNamedAction.DecodeString("", 13))
			throw new PdfDocumentException(PdfNamedAction.DecodeString("", 13) + filter.EncodedValue);

		m_permissionValue = dictionary.GetInt(PdfNamedAction.DecodeString("", 13));
		// Only the permission bits in 0xF3F are kept as flags, while m_permissionValue keeps the
		// full integer for key derivation.
		m_permissions = (PdfPermissionsFlags)(m_permissionValue & 0xF3F);
		// The enum is cast straight from a stored integer, and the later branches correct it from
		// the key length.
		m_keySize = (PdfEncryptionKeySize)dictionary.GetInt(PdfNamedAction.DecodeString("", 13));
		m_version = dictionary.GetInt(PdfNamedAction.DecodeString("", 13));
		m_storedRevision = dictionary.GetInt(PdfNamedAction.DecodeString("", 13));

		// For the revision-4 size, another stored integer must equal the enum's numeric value or
		// the dictionary is rejected.
		if (m_keySize == PdfEncryptionKeySize.Key128BitRevision4
			&& (int)m_keySize != dictionary.GetInt(PdfNamedAction.DecodeString("", 13)))
			throw new PdfDocumentException(PdfNamedAction.DecodeString("", 13));

		if (m_keySize == PdfEncryptionKeySize.Key256BitRevision5)
		{
			m_ownerEncryptionKey = dictionary.GetString(PdfNamedAction.DecodeString("", 13)).GetCachedBytes();
			m_userEncryptionKey = dictionary.GetString(PdfNamedAction.DecodeString("", 13)).GetCachedBytes();
			m_permissionsKey = dictionary.GetString(PdfNamedAction.DecodeString("", 13)).GetCachedBytes();
		}

		// Existing entries are kept, which lets a cloned or reused handler keep keys it already
		// has. Read bytes are copied into a 32-byte buffer, or 48 bytes when the version is 5, so
		// they are truncated or zero-extended as needed.
		if (m_ownerKey == null)
		{
			int length = m_version != 5 ? 32 : 48;
			m_ownerKey = new byte[length];
			byte[] ownerBytes = dictionary.GetString(PdfNamedAction.DecodeString("", 13)).GetCachedBytes();
			Array.Copy(ownerBytes, 0, m_ownerKey, 0, Math.Min(length, ownerBytes.Length));
		}

		if (m_userKey == null)
		{
			int length = m_version != 5 ? 32 : 48;
			m_userKey = new byte[length];
			byte[] userBytes = dictionary.GetString(PdfNamedAction.DecodeString("", 13)).GetCachedBytes();
			Array.Copy(userBytes, 0, m_userKey, 0, Math.Min(length, userBytes.Length));
		}

		int keyLength;
		// An explicit length entry wins; otherwise 40 or 128 bits follow from the key size, and
		// any other size means 256.
		if (dictionary.HasName(PdfNamedAction.DecodeString("", 13)))
			keyLength = dictionary.GetInt(PdfNamedAction.DecodeString("", 13));
		else if (m_keySize == PdfEncryptionKeySize.Key40Bit)
			keyLength = 40;
		else if (m_keySize == PdfEncryptionKeySize.Key128Bit)
			keyLength = 128;
		else
			keyLength = 256;

		// A 128-bit length is RC4 below 4 in another integer entry. When that entry is exactly 4,
		// the method name in the nested filter dictionary picks AES or RC4.
		if (keyLength == 128 && dictionary.GetInt(PdfNamedAction.DecodeString("", 13)) < 4)
		{
			m_keySize = PdfEncryptionKeySize.Key128Bit;
			m_encryptionAlgorithm = PdfEncryptionAlgorithm.RC4;
		}
		else if (keyLength == 128 && dictionary.GetInt(PdfNamedAction.DecodeString("", 13)) == 4)
		{
			m_keySize = PdfEncryptionKeySize.Key128Bit;
			PdfDictionary filters = dictionary.GetItem(PdfNamedAction.DecodeString("", 13)) as PdfDictionary;
			PdfDictionary standardFilter = filters.GetItem(PdfNamedAction.DecodeString("", 13)) as PdfDictionary;
			PdfName method = standardFilter.GetItem(new PdfName(PdfNamedAction.DecodeString("", 13))) as PdfName;
			if (method.EncodedValue != PdfNamedAction.DecodeString("", 13))
				m_encryptionAlgorithm = PdfEncryptionAlgorithm.AES;
			else
				m_encryptionAlgorithm = PdfEncryptionAlgorithm.RC4;
		}
		else if (keyLength == 40)
		{
			m_keySize = PdfEncryptionKeySize.Key40Bit;
		}
		else
		{
			// Any length other than 40 or 128 lands here, so the check below rejects it unless it
			// is 256; for example, 64 becomes Key256Bit and then throws.
			m_keySize = PdfEncryptionKeySize.Key256Bit;
		}

		if (keyLength != 0)
		{
			if (m_keySize == PdfEncryptionKeySize.Key40Bit && keyLength != 40)
				throw new PdfDocumentException(PdfNamedAction.DecodeString("", 13));
			if (m_keySize == PdfEncryptionKeySize.Key128Bit && keyLength != 128)
				throw new PdfDocumentException(PdfNamedAction.DecodeString("", 13));
			if (m_keySize == PdfEncryptionKeySize.Key256Bit && keyLength != 256)
				throw new PdfDocumentException(PdfNamedAction.DecodeString("", 13));
		}

		// The keys read here must not be recomputed, so they are marked computed and the handler
		// marked unmodified.
		m_keysComputed = true;
		m_modified = false;
	}

	internal bool TryAuthenticate(string password, PdfString identity)
	{
		if (password == null)
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));
		if (identity == null)
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));

		// The document's identity replaces the current one for the checks. On failure the previous
		// identity comes back and the file key is cleared; on success the file key from the last
		// check stays for ComputeObjectKey.
		bool result = false;
		byte[] previousIdentity = m_identity;
		m_identity = identity.GetCachedBytes().Clone() as byte[];

		// The owner password is tried first, because CheckUserPassword itself ends by checking the
		// recovered owner password.
		if (CheckOwnerPassword(password))
		{
			m_ownerPassword = password;
			result = true;
		}
		else if (CheckUserPassword(password))
		{
			m_userPassword = password;
			result = true;
		}
		else
		{
			m_fileKey = null;
			result = false;
		}

		if (!result)
			m_identity = previousIdentity;
		return result;
	}

	internal byte[] ComputeObjectKey(long objectNumber, byte[] data, bool encrypt)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 1));

		// 256-bit data skips per-object keys and uses the AES file key directly.
		if (EncryptionKeySize == PdfEncryptionKeySize.Key256Bit)
		{
			if (encrypt)
				return EncryptAes256(data);
			return DecryptAes256(data);
		}

		ComputeKeys();
		// Generation is always 0, so its two key bytes are always zero.
		int generation = 0;
		int keyLength = 0;
		byte[] objectKey = null;

		// 40-bit branch. For object 7 the 10 key bytes are the 5 file key bytes followed by 07 00
		// 00 00 00. The 16-byte MD5 of them comes back, and keyLength limits RC4 to the first 10
		// bytes.
		if (FileKey.Length == ObjectKeyExtension)
		{
			objectKey = new byte[FileKey.Length + ObjectKeyExtension];
			int total = FileKey.Length;
			for (int count = 0; count < total; count++)
				objectKey[count] = FileKey[count];

			int pos = FileKey.Length - 1;
			objectKey[++pos] = (byte)objectNumber;
			objectKey[++pos] = (byte)(objectNumber >> 8);
			objectKey[++pos] = (byte)(objectNumber >> 16);
			objectKey[++pos] = (byte)generation;
			objectKey[++pos] = (byte)(generation >> 8);
			keyLength = objectKey.Length;
			objectKey = HashObjectKey(objectKey);
		}
		else
		{
			// Other sizes hash the file key and then the 5 object bytes in one incremental MD5,
			// adding s_aesSalt for AES. The full 16-byte digest becomes the key.
			objectKey = new byte[ObjectKeyExtension];
			Md5Provider.Initialize();

			int pos = -1;
			objectKey[++pos] = (byte)objectNumber;
			objectKey[++pos] = (byte)(objectNumber >> 8);
			objectKey[++pos] = (byte)(objectNumber >> 16);
			objectKey[++pos] = (byte)generation;
			objectKey[++pos] = (byte)(generation >> 8);

			Md5Provider.TransformBlock(FileKey, 0, FileKey.Length, FileKey, 0);
			Md5Provider.TransformBlock(objectKey, 0, objectKey.Length, objectKey, 0);
			if (EncryptionAlgorithm == PdfEncryptionAlgorithm.AES)
				Md5Provider.TransformBlock(s_aesSalt, 0, s_aesSalt.Length, s_aesSalt, 0);
			// Finalizing with an empty block completes the incremental hash so that Hash holds the
			// digest.
			Md5Provider.TransformFinalBlock(objectKey, 0, 0);
			objectKey = Md5Provider.Hash;
			keyLength = objectKey.Length;
		}

		// Keeps the RC4 key length within the key actually produced.
		keyLength = Math.Min(keyLength, objectKey.Length);

		// RC4 is symmetric, so encrypt and decrypt share one path; only AES distinguishes them.
		if (EncryptionAlgorithm != PdfEncryptionAlgorithm.AES)
			return Rc4Encrypt(data, objectKey, keyLength);
		if (encrypt)
			return AesEncrypt(data, objectKey);
		return AesDecrypt(data, objectKey);
	}

	internal void WriteEncryptionEntries(PdfDictionary dictionary)
	{
		dictionary.SetName(PdfNamedAction.DecodeString("", 14), PdfNamedAction.DecodeString("", 14));
		dictionary.SetInteger(PdfNamedAction.DecodeString("", 14), m_permissionValue);
		// Reading OwnerKey and UserKey runs ComputeKeys, so calling this after changing settings
		// writes fresh entries.
		dictionary.SetOrRemove(PdfNamedAction.DecodeString("", 14), new PdfString(OwnerKey));
		dictionary.SetOrRemove(PdfNamedAction.DecodeString("", 14), new PdfString(UserKey));
		// Bit length is KeyLengthBytes times 8: 40, 128 or 256.
		dictionary.SetInteger(PdfNamedAction.DecodeString("", 14), KeyLengthBytes() * BitsPerByte);

		if (m_encryptionAlgorithm == PdfEncryptionAlgorithm.AES || EncryptionKeySize == PdfEncryptionKeySize.Key256Bit)
		{
			// For AES or 256-bit the version and revision fall back to the key size's numeric
			// value plus 2, and the crypt filters and the three 256-bit entries are written too.
			if (m_version > 0)
				dictionary.SetInteger(PdfNamedAction.DecodeString("", 14), m_version);
			else
				dictionary.SetInteger(PdfNamedAction.DecodeString("", 14), (int)m_keySize + 2);

			if (m_storedRevision > 0)
				dictionary.SetInteger(PdfNamedAction.DecodeString("", 14), m_storedRevision);
			else
				dictionary.SetInteger(PdfNamedAction.DecodeString("", 14), (int)m_keySize + 2);

			dictionary.SetName(PdfNamedAction.DecodeString("", 14), PdfNamedAction.DecodeString("", 14));
			dictionary.SetName(PdfNamedAction.DecodeString("", 14), PdfNamedAction.DecodeString("", 14));
			dictionary.SetOrRemove(PdfNamedAction.DecodeString("", 14), new PdfDictionary(CreateCryptFilters()));

			if (EncryptionKeySize == PdfEncryptionKeySize.Key256Bit)
			{
				dictionary.SetOrRemove(PdfNamedAction.DecodeString("", 14), new PdfString(m_ownerEncryptionKey));
				dictionary.SetOrRemove(PdfNamedAction.DecodeString("", 14), new PdfString(m_userEncryptionKey));
				dictionary.SetOrRemove(PdfNamedAction.DecodeString("", 14), new PdfString(m_permissionsKey));
			}
		}
		else
		{
			// For RC4 the fallback version is the key size value plus 1 and the revision is the
			// key size value itself.
			if (m_version > 0)
				dictionary.SetInteger(PdfNamedAction.DecodeString("", 14), m_version);
			else
				dictionary.SetInteger(PdfNamedAction.DecodeString("", 14), (int)m_keySize + 1);

			if (m_storedRevision > 0)
				dictionary.SetInteger(PdfNamedAction.DecodeString("", 14), m_storedRevision);
			else
				dictionary.SetInteger(PdfNamedAction.DecodeString("", 14), (int)m_keySize);
		}

		dictionary.SetTracked(false);
	}

	internal bool TryAuthenticateUser(string password)
	{
		return CheckUserPassword(password);
	}

	internal bool TryAuthenticateOwner(string password)
	{
		return CheckOwnerPassword(password);
	}

	internal PdfArray CreateStringDictionary()
	{
		// The same identity string is added twice, so both array elements refer to one object.
		PdfArray array = new PdfArray();
		PdfString identity = new PdfString(IdentityBytes);
		array.Add(identity);
		array.Add(identity);
		return array;
	}

	protected internal int KeyLengthBytes()
	{
		// Any size other than 40 or 128 bits, including the revision-4 and revision-5 values,
		// gives 32 bytes.
		if (EncryptionKeySize == PdfEncryptionKeySize.Key40Bit)
			return Key40BitSize;
		if (EncryptionKeySize == PdfEncryptionKeySize.Key128Bit)
			return Key128BitSize;
		return Key256BitSize;
	}

	#endregion

	#region Private methods

	private byte[] PadPassword(string password)
	{
		if (password == null)
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));

		byte[] bytes = TextEncoding.GetBytes(password);
		return PadBytes(bytes);
	}

	/// <summary>
	/// Always returns exactly 32 bytes. Example: a 5-byte input keeps those 5 bytes and takes the
	/// other 27 from the start of SharedKey; a 40-byte input is cut to its first 32 bytes.
	/// </summary>
	private byte[] PadBytes(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 15));

		byte[] result = new byte[32];
		int length = data.Length;
		if (length > 0)
			Array.Copy(data, 0, result, 0, Math.Min(length, 32));
		if (length < 32)
			Array.Copy(SharedKey, 0, result, length, 32 - length);
		return result;
	}

	private byte[] Rc4Encrypt(byte[] data, byte[] key)
	{
		return Rc4Encrypt(data, key, key.Length);
	}

	/// <summary>
	/// Output has the same length as the input; each byte is XORed with the RC4 keystream produced
	/// from RC4State.
	/// </summary>
	private byte[] Rc4Encrypt(byte[] data, byte[] key, int keyLength)
	{
		byte[] result = new byte[data.Length];

		InitializeRc4(key, keyLength);
		int length = data.Length;
		int x = 0;
		int y = 0;

		for (int pos = 0; pos < length; pos++)
		{
			// x and y stay in 0..255, so the indexes into the 256-byte state stay in range.
			x = (x + 1) % Rc4BoxSize;
			y = (y + RC4State[x]) % Rc4BoxSize;

			byte swapValue = RC4State[x];
			RC4State[x] = RC4State[y];
			RC4State[y] = swapValue;

			int index = (RC4State[x] + RC4State[y]) % Rc4BoxSize;
			byte cipherByte = RC4State[index];

			result[pos] = (byte)(data[pos] ^ cipherByte);
		}

		return result;
	}

	private byte[] AesEncrypt(byte[] data, byte[] key)
	{
		// A new random IV is made for every call; the result is the Update output followed by the
		// DoFinal output, in that order.
		MemoryStream stream = new MemoryStream();
		byte[] buffer = null;
		byte[] iv = GenerateIV();
		CipherTransform cipher = new CipherTransform(key, iv, true);

		int size = cipher.GetUpdateOutputSize(data.Length);
		buffer = new byte[size];
		cipher.Update(data, 0, data.Length, buffer, 0);
		stream.Write(buffer, 0, buffer.Length);

		size = cipher.GetFinalOutputSize();
		buffer = new byte[size];
		cipher.DoFinal(buffer);
		stream.Write(buffer, 0, buffer.Length);

		stream.Close();
		return stream.ToArray();
	}

	private byte[] AesDecrypt(byte[] data, byte[] key)
	{
		// Expects the first 16 bytes of data to be the IV and decrypts the rest. Input shorter
		// than 16 bytes leaves offset below 16, so an empty array is returned.
		MemoryStream stream = new MemoryStream();
		byte[] iv = new byte[AES_BLOCK_SIZE_128];
		int remaining = data.Length;
		int offset = 0;

		int count = Math.Min(iv.Length - offset, remaining);
		Array.Copy(data, 0, iv, offset, count);
		remaining -= count;
		offset += count;

		if (offset == iv.Length)
		{
			CipherTransform cipher = new CipherTransform(key, iv, false);
			int size = cipher.GetUpdateOutputSize(remaining);
			// A negative size estimate is clamped so the buffer allocation does not throw.
			if (size < 0)
				size = 0;

			byte[] buffer = new byte[size];
			cipher.Update(data, offset, remaining, buffer, 0);
			stream.Write(buffer, 0, buffer.Length);

			size = cipher.GetFinalOutputSize();
			buffer = new byte[size];
			// DoFinal returns how many bytes it produced; when that is fewer than the buffer
			// holds, only those bytes are written.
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

	private byte[] EncryptAes256(byte[] data)
	{
		return AesEncrypt(data, m_aesFileKey);
	}

	private byte[] DecryptAes256(byte[] data)
	{
		return AesDecrypt(data, m_aesFileKey);
	}

	private byte[] GenerateIV()
	{
		byte[] result = new byte[AES_BLOCK_SIZE_128];
		m_rand.GetBytes(result);
		return result;
	}

	private void InitializeRc4(byte[] inputKey, int keyLength)
	{
		// Key scheduling: the key is repeated cyclically over 256 slots using only its first
		// keyLength bytes, so with keyLength 10 slot k gets inputKey[k % 10].
		byte[] tempKeyArray = new byte[Rc4BoxSize];

		for (int k = 0; k < Rc4BoxSize; k++)
		{
			tempKeyArray[k] = inputKey[k % keyLength];
			RC4State[k] = (byte)k;
		}

		int j = 0;
		for (int i = 0; i < Rc4BoxSize; i++)
		{
			j = (j + RC4State[i] + tempKeyArray[i]) % Rc4BoxSize;

			byte swapByte = RC4State[i];
			RC4State[i] = RC4State[j];
			RC4State[j] = swapByte;
		}
	}

	/// <summary>
	/// Builds a 32-byte entry: it derives an RC4 key from the user password (the owner password
	/// only when the user password is null) and encrypts the padded owner password with it.
	/// </summary>
	private byte[] ComputeUserKey()
	{
		string password = UserPassword != null ? UserPassword : OwnerPassword;
		byte[] key = ComputePasswordKey(password);
		byte[] padded = PadPassword(OwnerPassword);
		byte[] result = Rc4Encrypt(padded, key, key.Length);

		if (Revision > StandardHandlerRevision2)
		{
			// Above revision 2 the result goes through 19 more passes, each with the key XORed by
			// 1 to 19; CheckUserPassword reverses these passes.
			for (byte i = 1; i < Rc4KeyCalculationHashLimit; i++)
			{
				byte[] stepKey = XorBytes(key, i);
				result = Rc4Encrypt(result, stepKey, stepKey.Length);
			}
		}

		return result;
	}

	private byte[] ComputeUserKey256()
	{
		// A fresh random 16-byte salt is drawn on every call, so each recomputation gives a
		// different entry.
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		m_userSalt = new byte[16];
		m_rand.GetBytes(m_userSalt);

		byte[] password = Encoding.UTF8.GetBytes(m_userPassword.Normalize(NormalizationForm.FormKC));
		Array.Copy(m_userSalt, 0, validationSalt, 0, 8);
		Array.Copy(m_userSalt, 8, keySalt, 0, 8);

		// The hash covers the UTF-8 password, then the validation salt, then the whole m_ownerKey,
		// which is why ComputeKeys builds the owner entry first.
		byte[] input = new byte[password.Length + validationSalt.Length + m_ownerKey.Length];
		Array.Copy(password, 0, input, 0, password.Length);
		Array.Copy(validationSalt, 0, input, password.Length, validationSalt.Length);
		Array.Copy(m_ownerKey, 0, input, password.Length + validationSalt.Length, m_ownerKey.Length);

		byte[] hash = Sha256Provider.ComputeHash(input);
		// Result is 48 bytes: the 32-byte hash, the validation salt and the key salt, the layout
		// that CheckUserPassword256 splits apart.
		byte[] result = new byte[hash.Length + validationSalt.Length + keySalt.Length];
		Array.Copy(hash, 0, result, 0, hash.Length);
		Array.Copy(validationSalt, 0, result, hash.Length, validationSalt.Length);
		Array.Copy(keySalt, 0, result, hash.Length + validationSalt.Length, keySalt.Length);
		return result;
	}

	/// <summary>
	/// Hashes the password, the key salt and the owner entry into an intermediate key, then
	/// encrypts the 32-byte AES file key with AES-256 CBC without padding. It needs m_userSalt and
	/// m_aesFileKey from ComputeKeys.
	/// </summary>
	private byte[] ComputeUserEncryptionKey256()
	{
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		byte[] password = Encoding.UTF8.GetBytes(m_userPassword);
		Array.Copy(m_userSalt, 0, validationSalt, 0, 8);
		Array.Copy(m_userSalt, 8, keySalt, 0, 8);

		byte[] input = new byte[password.Length + validationSalt.Length + m_ownerKey.Length];
		Array.Copy(password, 0, input, 0, password.Length);
		Array.Copy(keySalt, 0, input, password.Length, validationSalt.Length);
		Array.Copy(m_ownerKey, 0, input, password.Length + validationSalt.Length, m_ownerKey.Length);
		byte[] hash = Sha256Provider.ComputeHash(input);

		Rijndael aes = Rijndael.Create();
		aes.Mode = CipherMode.CBC;
		aes.KeySize = 256;
		aes.Key = hash;
		aes.IV = new byte[16];
		aes.Padding = PaddingMode.None;

		byte[] result;
		using (MemoryStream stream = new MemoryStream())
		{
			CryptoStream crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write);
			crypto.Write(m_aesFileKey, 0, m_aesFileKey.Length);
			result = stream.ToArray();
		}
		return result;
	}

	/// <summary>
	/// MD5 of the padded password, rehashed 50 times above revision 2, then cut to KeyLengthBytes.
	/// </summary>
	private byte[] ComputePasswordKey(string password)
	{
		byte[] padded = PadPassword(password);
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		md5.ComputeHash(padded);

		if (Revision > StandardHandlerRevision2)
		{
			for (int i = 0; i < Md5CalculationHashLimit; i++)
			{
				byte[] hash = md5.Hash;
				md5.ComputeHash(hash);
			}
		}

		byte[] key = new byte[KeyLengthBytes()];
		Array.Copy(md5.Hash, key, key.Length);
		md5.Clear();
		return key;
	}

	/// <summary>
	/// Recovers m_aesFileKey. When m_userSalt is set it takes the user route (password, key salt
	/// and the first 48 owner bytes hashed, then m_userEncryptionKey decrypted); otherwise, when
	/// m_ownerSalt is set, it hashes the password and key salt and decrypts m_ownerEncryptionKey.
	/// </summary>
	private void DecryptFileKey256(string password)
	{
		byte[] hash = null;
		byte[] encrypted = null;

		if (m_userSalt != null)
		{
			byte[] validationSalt = new byte[8];
			byte[] keySalt = new byte[8];
			byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
			byte[] ownerKey = new byte[48];
			Array.Copy(m_ownerKey, 0, ownerKey, 0, 48);
			Array.Copy(m_userSalt, 0, validationSalt, 0, 8);
			Array.Copy(m_userSalt, 8, keySalt, 0, 8);

			byte[] input = new byte[passwordBytes.Length + validationSalt.Length + ownerKey.Length];
			Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			Array.Copy(keySalt, 0, input, passwordBytes.Length, keySalt.Length);
			Array.Copy(ownerKey, 0, input, passwordBytes.Length + validationSalt.Length, ownerKey.Length);
			hash = Sha256Provider.ComputeHash(input);
			encrypted = m_userEncryptionKey;
		}
		else if (m_ownerSalt != null)
		{
			byte[] validationSalt = new byte[8];
			byte[] keySalt = new byte[8];
			byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
			Array.Copy(m_ownerSalt, 0, validationSalt, 0, 8);
			Array.Copy(m_ownerSalt, 8, keySalt, 0, 8);

			byte[] input = new byte[passwordBytes.Length + keySalt.Length];
			Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			Array.Copy(keySalt, 0, input, passwordBytes.Length, keySalt.Length);
			hash = Sha256Provider.ComputeHash(input);
			encrypted = m_ownerEncryptionKey;
		}

		Rijndael aes = Rijndael.Create();
		aes.Mode = CipherMode.CBC;
		aes.KeySize = 256;
		aes.Key = hash;
		aes.IV = new byte[16];
		aes.Padding = PaddingMode.None;

		using (MemoryStream stream = new MemoryStream())
		{
			CryptoStream crypto = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Write);
			crypto.Write(encrypted, 0, encrypted.Length);
			m_aesFileKey = stream.ToArray();
		}
	}

	/// <summary>
	/// Returns a new array; the input is left unchanged. Example: {0x10, 0x22} with value 3 gives
	/// {0x13, 0x21}.
	/// </summary>
	private byte[] XorBytes(byte[] data, byte value)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 2));

		byte[] result = new byte[data.Length];
		int length = data.Length;
		for (int i = 0; i < length; i++)
			result[i] = (byte)(data[i] ^ value);
		return result;
	}

	/// <summary>
	/// Hashes, in this order, the padded password (32 bytes), the given key, the permission value
	/// and the identity bytes. With a 32-byte key and a 16-byte identity that is 84 bytes, or 88
	/// with the 0xFF bytes.
	/// </summary>
	private byte[] ComputeFileKey(string password, byte[] key)
	{
		if (password == null)
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 4));
		if (key == null)
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 4));

		byte[] padded = PadPassword(password);
		List<byte> buffer = new List<byte>();
		buffer.AddRange(padded);
		buffer.AddRange(key);
		// The permission value goes in little-endian; for example 196 gives C4 00 00 00 and -3900
		// gives C4 F0 FF FF.
		byte[] permissions = new byte[]
		{
			(byte)m_permissionValue,
			(byte)(m_permissionValue >> 8),
			(byte)(m_permissionValue >> 16),
			(byte)(m_permissionValue >> 24)
		};
		buffer.AddRange(permissions);
		buffer.AddRange(IdentityBytes);

		if (Revision > StandardHandlerRevision2 && !IsCached)
		{
			buffer.Add(PadBoundaryValue);
			buffer.Add(PadBoundaryValue);
			buffer.Add(PadBoundaryValue);
			buffer.Add(PadBoundaryValue);
		}

		byte[] data = buffer.ToArray();
		if (Md5Provider == null)
			throw new NotSupportedException(PdfNamedAction.DecodeString("", 4));

		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		md5.ComputeHash(data);
		if (Revision > StandardHandlerRevision2)
		{
			for (int i = 0; i < Md5CalculationHashLimit; i++)
			{
				byte[] hash = md5.Hash;
				md5.ComputeHash(hash);
			}
		}

		// The truncated digest is also stored in FileKey, so callers see it both as the return
		// value and in the field.
		FileKey = new byte[KeyLengthBytes()];
		Array.Copy(md5.Hash, FileKey, FileKey.Length);
		return FileKey;
	}

	private void GenerateAesFileKey()
	{
		// 32 random bytes; every key computation produces a new one, so 256-bit data written
		// before a recompute needs the earlier key.
		m_aesFileKey = new byte[AES_BLOCK_SIZE_256];
		m_rand.GetBytes(m_aesFileKey);
	}

	private byte[] ComputeOwnerKey()
	{
		byte[] result = null;
		if (Revision == StandardHandlerRevision2)
			result = ComputeOwnerKeyRevision2();
		else
			result = ComputeOwnerKeyRevision3();
		return result;
	}

	/// <summary>
	/// Draws a new owner salt and hashes the UTF-8 owner password with the validation salt only. It
	/// returns the same 48-byte hash-plus-salts layout that CheckOwnerPassword256 reads.
	/// </summary>
	private byte[] ComputeOwnerKey256()
	{
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		m_ownerSalt = new byte[16];
		m_rand.GetBytes(m_ownerSalt);

		byte[] password = Encoding.UTF8.GetBytes(m_ownerPassword);
		Array.Copy(m_ownerSalt, 0, validationSalt, 0, 8);
		Array.Copy(m_ownerSalt, 8, keySalt, 0, 8);

		byte[] input = new byte[password.Length + validationSalt.Length];
		Array.Copy(password, 0, input, 0, password.Length);
		Array.Copy(validationSalt, 0, input, password.Length, validationSalt.Length);

		byte[] hash = Sha256Provider.ComputeHash(input);
		byte[] result = new byte[hash.Length + validationSalt.Length + keySalt.Length];
		Array.Copy(hash, 0, result, 0, hash.Length);
		Array.Copy(validationSalt, 0, result, hash.Length, validationSalt.Length);
		Array.Copy(keySalt, 0, result, hash.Length + validationSalt.Length, keySalt.Length);
		return result;
	}

	/// <summary>
	/// The intermediate key is SHA-256 of the owner password and the key salt; it encrypts the AES
	/// file key with AES-256 CBC without padding.
	/// </summary>
	private byte[] ComputeOwnerEncryptionKey256()
	{
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		byte[] password = Encoding.UTF8.GetBytes(m_ownerPassword);
		Array.Copy(m_ownerSalt, 0, validationSalt, 0, 8);
		Array.Copy(m_ownerSalt, 8, keySalt, 0, 8);

		byte[] input = new byte[password.Length + keySalt.Length];
		Array.Copy(password, 0, input, 0, password.Length);
		Array.Copy(keySalt, 0, input, password.Length, keySalt.Length);
		byte[] hash = Sha256Provider.ComputeHash(input);

		Rijndael aes = Rijndael.Create();
		aes.Mode = CipherMode.CBC;
		aes.KeySize = 256;
		aes.Key = hash;
		aes.IV = new byte[16];
		aes.Padding = PaddingMode.None;

		byte[] result;
		using (MemoryStream stream = new MemoryStream())
		{
			CryptoStream crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write);
			crypto.Write(m_aesFileKey, 0, m_aesFileKey.Length);
			result = stream.ToArray();
		}
		return result;
	}

	private byte[] ComputePermissionsKey256()
	{
		// One 16-byte block: the 4 little-endian permission bytes, four 0xFF bytes, then eight
		// fixed bytes. It is encrypted as a single ECB block under the AES file key.
		byte[] block = new byte[16];
		byte[] permissions = new byte[]
		{
			(byte)m_permissionValue,
			(byte)(m_permissionValue >> 8),
			(byte)(m_permissionValue >> 16),
			(byte)(m_permissionValue >> 24)
		};
		Array.Copy(permissions, 0, block, 0, permissions.Length);

		int index = permissions.Length;
		block[index++] = PadBoundaryValue;
		block[index++] = PadBoundaryValue;
		block[index++] = PadBoundaryValue;
		block[index++] = PadBoundaryValue;
		block[index++] = (byte)'F';
		block[index++] = (byte)'a';
		block[index++] = (byte)'d';
		block[index++] = (byte)'b';
		block[index++] = (byte)'b';
		block[index++] = (byte)'b';
		block[index++] = (byte)'b';
		block[index++] = (byte)'b';

		Rijndael aes = Rijndael.Create();
		aes.Mode = CipherMode.ECB;
		aes.KeySize = 256;
		aes.Key = m_aesFileKey;
		aes.IV = new byte[16];
		aes.Padding = PaddingMode.None;

		byte[] result;
		using (MemoryStream stream = new MemoryStream())
		{
			CryptoStream crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write);
			crypto.Write(block, 0, block.Length);
			result = stream.ToArray();
		}
		return result;
	}

	private byte[] ComputeOwnerKeyRevision2()
	{
		if (FileKey == null)
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 5));

		// Revision 2 owner entry: the padded empty password RC4-encrypted under FileKey, 32 bytes
		// long; FileKey must already exist.
		byte[] padded = PadPassword(string.Empty);
		byte[] result = Rc4Encrypt(padded, FileKey);
		return result;
	}

	private byte[] ComputeOwnerKeyRevision3()
	{
		if (FileKey == null)
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 9));

		// The MD5 of the padded empty password and the identity bytes gives a 16-byte digest,
		// which is RC4-encrypted 20 times as in ComputeUserKey.
		List<byte> buffer = new List<byte>();
		byte[] padded = PadPassword(string.Empty);
		buffer.AddRange(padded);
		buffer.AddRange(IdentityBytes);
		byte[] data = buffer.ToArray();

		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(data);
		byte[] digest = new byte[16];
		Array.Copy(hash, 0, digest, 0, digest.Length);

		byte[] result = Rc4Encrypt(digest, FileKey);
		for (byte i = 1; i < Rc4KeyCalculationHashLimit; i++)
		{
			byte[] stepKey = XorBytes(FileKey, i);
			result = Rc4Encrypt(result, stepKey, stepKey.Length);
		}

		// The 16 meaningful bytes are padded to 32, so CheckOwnerPassword compares only the first
		// 16 above revision 2.
		return PadBytes(result);
	}

	private void ComputeKeys()
	{
		if (m_keysComputed)
			return;

		// For 256-bit the order is fixed: the owner entry first (the user entry hashes it), then
		// the random file key, then the values encrypted under it.
		if (EncryptionKeySize == PdfEncryptionKeySize.Key256Bit)
		{
			m_ownerKey = ComputeOwnerKey256();
			m_userKey = ComputeUserKey256();
			GenerateAesFileKey();
			m_ownerEncryptionKey = ComputeOwnerEncryptionKey256();
			m_userEncryptionKey = ComputeUserEncryptionKey256();
			m_permissionsKey = ComputePermissionsKey256();
		}
		else
		{
			if (Md5Provider == null)
				throw new NotSupportedException(PdfNamedAction.DecodeString("", 19));

			// For the MD5 sizes the user entry comes first, the file key is derived from the owner
			// password and that entry, and the owner entry needs the new FileKey.
			m_userKey = ComputeUserKey();
			m_fileKey = ComputeFileKey(OwnerPassword, m_userKey);
			m_ownerKey = ComputeOwnerKey();
		}

		m_keysComputed = true;
	}

	/// <summary>
	/// MD5 of the data; only input longer than 16 bytes is cut to KeyLengthBytes plus 5, at most
	/// 16. ComputeObjectKey passes 10 bytes, so it gets the full 16-byte digest back.
	/// </summary>
	private byte[] HashObjectKey(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 1));

		int length = data.Length;
		byte[] hash = Md5Provider.ComputeHash(data);
		byte[] result = hash;
		if (length > 16)
		{
			int size = Math.Min(KeyLengthBytes() + ObjectKeyExtension, 16);
			result = new byte[size];
			Array.Copy(hash, 0, result, 0, size);
		}
		return result;
	}

	private bool CheckOwnerPassword(string password)
	{
		if (m_keySize == PdfEncryptionKeySize.Key256Bit)
			return CheckOwnerPassword256(password);

		// Keys are computed only when no user entry exists, so values read from a dictionary are
		// kept.
		if (m_userKey == null)
			ComputeKeys();

		// This leaves m_fileKey set to the candidate's key even when the check fails.
		m_fileKey = ComputeFileKey(password, m_userKey);
		byte[] ownerKey = ComputeOwnerKey();

		bool result;
		// Above revision 2 only the first 16 bytes are compared, because the rest of the computed
		// entry is padding.
		if (Revision != StandardHandlerRevision2)
			result = CompareBytes(ownerKey, m_ownerKey, 16);
		else
			result = CompareBytes(ownerKey, m_ownerKey);
		return result;
	}

	private bool CheckOwnerPassword256(string password)
	{
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		byte[] expected = new byte[32];
		m_ownerSalt = new byte[16];
		byte[] passwordBytes = Encoding.UTF8.GetBytes(password);

		// Bytes 0 to 31 of the owner entry are the expected hash and bytes 32 to 47 the salt, so
		// the entry must hold at least 48 bytes, which reading gives when the version is 5.
		Array.Copy(m_ownerKey, 0, expected, 0, expected.Length);
		Array.Copy(m_ownerKey, 32, m_ownerSalt, 0, 16);
		Array.Copy(m_ownerSalt, 0, validationSalt, 0, validationSalt.Length);
		Array.Copy(m_ownerSalt, validationSalt.Length, keySalt, 0, keySalt.Length);

		byte[] input = new byte[passwordBytes.Length + validationSalt.Length];
		Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
		Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);

		byte[] hash = Sha256Provider.ComputeHash(input);
		bool result = false;
		if (hash.Length == expected.Length)
		{
			int i = 0;
			while (i < hash.Length && hash[i] == expected[i])
				i++;
			if (i == hash.Length)
				result = true;
		}

		// The file key is decrypted whatever the comparison gave, so m_aesFileKey is replaced on
		// every call.
		DecryptFileKey256(password);
		return result;
	}

	private bool CheckUserPassword(string password)
	{
		if (m_keySize == PdfEncryptionKeySize.Key256Bit)
			return CheckUserPassword256(password);

		// Derives a key from the candidate password to decrypt the stored entry back into a padded
		// owner password.
		m_fileKey = ComputePasswordKey(password);
		if (m_userKey == null)
			ComputeKeys();

		byte[] decrypted = m_userKey;
		if (Revision == StandardHandlerRevision2)
		{
			decrypted = Rc4Encrypt(decrypted, m_fileKey);
		}
		else if (Revision > StandardHandlerRevision2)
		{
			for (int i = 0; i < Rc4KeyCalculationHashLimit; i++)
			{
				// Reverses ComputeUserKey: i = 0 uses the key XORed by 19, down to i = 19 XORed by
				// 0, which equals the plain first pass.
				byte[] stepKey = XorBytes(m_fileKey, (byte)(Rc4KeyCalculationHashLimit - i - 1));
				decrypted = Rc4Encrypt(decrypted, stepKey);
			}
		}

		// Cleared so the owner check below derives a fresh file key from the recovered password.
		m_fileKey = null;
		// The recovered password is accepted only if it passes the owner check; on success both
		// passwords are stored.
		string ownerPassword = ExtractPassword(decrypted);
		if (!CheckOwnerPassword(ownerPassword))
			return false;

		m_ownerPassword = ownerPassword;
		m_userPassword = password;
		return true;
	}

	private bool CheckUserPassword256(string password)
	{
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		byte[] expected = new byte[32];
		m_userSalt = new byte[16];
		byte[] ownerKey = new byte[48];
		Array.Copy(m_ownerKey, 0, ownerKey, 0, 48);
		byte[] passwordBytes = Encoding.UTF8.GetBytes(password);

		// Bytes 0 to 31 of the user entry are the expected hash and bytes 32 to 47 the salt. The
		// hash also covers the first 48 bytes of the owner entry, so both entries need at least 48
		// bytes.
		Array.Copy(m_userKey, 0, expected, 0, expected.Length);
		Array.Copy(m_userKey, 32, m_userSalt, 0, 16);
		Array.Copy(m_userSalt, 0, validationSalt, 0, validationSalt.Length);
		Array.Copy(m_userSalt, validationSalt.Length, keySalt, 0, keySalt.Length);

		byte[] input = new byte[passwordBytes.Length + validationSalt.Length + ownerKey.Length];
		Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
		Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);
		Array.Copy(ownerKey, 0, input, passwordBytes.Length + validationSalt.Length, ownerKey.Length);

		byte[] hash = Sha256Provider.ComputeHash(input);
		bool result = false;
		if (hash.Length == expected.Length)
		{
			int i = 0;
			while (i < hash.Length && hash[i] == expected[i])
				i++;
			if (i == hash.Length)
				result = true;
		}

		DecryptFileKey256(password);
		return result;
	}

	private string ExtractPassword(byte[] data)
	{
		int length = data.Length;
		// Cuts the data where two bytes in a row equal the first two SharedKey bytes, that is
		// where padding starts. For example, a match at index 3 decodes only bytes 0 to 2; with no
		// match the whole array is decoded.
		for (int i = 0; i < length; i++)
		{
			if (data[i] == SharedKey[0] && i < length - 1 && data[i + 1] == SharedKey[1])
			{
				length = i;
				break;
			}
		}
		return PdfString.DecodeBytes(data, length);
	}

	private bool CompareBytes(byte[] first, byte[] second)
	{
		// Two nulls count as equal, one null as unequal; otherwise lengths and every byte must
		// match.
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
			int length = first.Length;
			for (int i = 0; i < length; i++)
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

	private bool CompareBytes(byte[] first, byte[] second, int count)
	{
		bool result = true;
		if (first == null || second == null)
			return first == second;

		// Either array shorter than count throws, and arrays of different lengths are unequal even
		// when their first count bytes match, for example 32 against 48 bytes.
		if (first.Length < count)
			throw new ArgumentException(PdfNamedAction.DecodeString("", 2));
		if (second.Length < count)
			throw new ArgumentException(PdfNamedAction.DecodeString("", 2));

		if (first.Length != second.Length)
			return false;

		for (int i = 0; i < count; i++)
		{
			if (first[i] != second[i])
			{
				result = false;
				break;
			}
		}
		return result;
	}

	private PdfDictionary CreateCryptFilters()
	{
		PdfDictionary filters = new PdfDictionary();
		PdfDictionary standardFilter = new PdfDictionary();

		// Builds one inner filter dictionary under a single key. Its method name depends on the
		// key size, and its length entry is 128 for the MD5 sizes and 32 for 256-bit.
		if (EncryptionKeySize != PdfEncryptionKeySize.Key256Bit)
			standardFilter.SetItem(new PdfName(PdfNamedAction.DecodeString("", 9)), new PdfName(PdfNamedAction.DecodeString("", 9)));
		else
			standardFilter.SetItem(new PdfName(PdfNamedAction.DecodeString("", 9)), new PdfName(PdfNamedAction.DecodeString("", 9)));

		standardFilter.SetItem(new PdfName(PdfNamedAction.DecodeString("", 9)), new PdfName(PdfNamedAction.DecodeString("", 9)));

		if (EncryptionKeySize != PdfEncryptionKeySize.Key256Bit)
			standardFilter.SetItem(new PdfName(PdfNamedAction.DecodeString("", 9)), new NumericPrimitive(128));
		else
			standardFilter.SetItem(new PdfName(PdfNamedAction.DecodeString("", 9)), new NumericPrimitive(32));

		filters.SetItem(new PdfName(PdfNamedAction.DecodeString("", 9)), standardFilter);
		return filters;
	}

	#endregion
}
