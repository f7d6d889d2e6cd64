/*
 * Implements password-based PDF security: it builds, stores and checks the owner and user entries,
 * derives file keys, and encrypts or decrypts per-object data with RC4 or AES. Settings arrive
 * either through the property setters, which mark the handler modified and clear keysComputed, or
 * through LoadFromDictionary, which takes entries from a stored dictionary and marks keys as
 * computed. ComputeKeys fills in missing entries on demand, using an MD5 and RC4 path for 40- and
 * 128-bit keys and a SHA-256 and AES path with random salts for 256-bit keys. TryLoadIdentity
 * checks a password against loaded entries and leaves the file key in place, and ComputeObjectKey
 * mixes that key with an object number before transforming data. WriteToDictionary writes the
 * entries back, and the RC4 state array and MD5 instance are shared across calls on one instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Security;

internal partial class EncryptionHandler
{
	/// <summary>
	/// File key length in bytes for 40-bit keys, and the UserHash length ComputeObjectKey checks to
	/// choose how it builds a per-object key.
	/// </summary>
	private const int Key40Length = 5;

	/// <summary>
	/// Three bytes of object number plus two bytes of generation, appended after the file key to
	/// form a per-object key.
	/// </summary>
	private const int ObjectKeySuffixLength = 5;

	private const int Key128Length = 16;

	private const int Key256Length = 32;

	private const int Revision2 = 2;

	private const int Revision3 = 3;

	private const int Rc4StateLength = 256;

	private const int IvLength = 16;

	private const int PaddedPasswordLength = 32;

	/// <summary>
	/// Number of extra MD5 rounds applied to the key hash when the revision is above 2.
	/// </summary>
	private const int Md5Iterations = 50;

	/// <summary>
	/// Count of RC4 passes at revision 3: one with the plain key, then 19 with the key XORed by 1
	/// through 19.
	/// </summary>
	private const int Rc4Iterations = 20;

	/// <summary>
	/// Four of these bytes join the key hash input when the revision is above 2 and IsMd5Enabled is
	/// false.
	/// </summary>
	private const byte FillByte = 255;

	/// <summary>
	/// Each 16-byte salt is split into an 8-byte validation salt followed by an 8-byte key salt.
	/// </summary>
	internal const byte SaltLength = 8;

	/// <summary>
	/// -3904 is the complement of 0xF3F, so OR-ing it sets bits 6 and 7 and every bit from 12
	/// upward.
	/// </summary>
	private const int PermissionsSetBits = -3904;

	/// <summary>
	/// Clears the two lowest bits of the permission value.
	/// </summary>
	private const int PermissionsClearBits = -4;

	/// <summary>
	/// Keeps only the low 12 bits of the permission value when the revision is above 2.
	/// </summary>
	private const int PermissionsRevision3Mask = 4095;

	private string ownerPassword = string.Empty;

	private string userPassword = string.Empty;

	private PdfEncryptionKeySize keySize = PdfEncryptionKeySize.Key128Bit;

	private PdfEncryptionAlgorithm algorithm = PdfEncryptionAlgorithm.RC4;

	private RandomNumberGenerator random = RandomNumberGenerator.Create();

	private bool encryptMetadata = true;

	/// <summary>
	/// Lets ComputeKeys return early. Setters that change passwords, key size or permissions clear
	/// it, and ComputeKeys and LoadFromDictionary set it.
	/// </summary>
	private bool keysComputed;

	/// <summary>
	/// Stays null if the constructor cannot create it. The password setters and ComputeKeys then
	/// throw NotSupportedException.
	/// </summary>
	private MD5CryptoServiceProvider md5;

	/// <summary>
	/// 256-byte permutation that InitializeRc4 resets at the start of every Rc4 call, so each call
	/// starts from a fresh schedule.
	/// </summary>
	private byte[] rc4State;

	/// <summary>
	/// Either created by CreateDocumentId or set by a successful TryLoadIdentity. Both the file key
	/// hash and the revision 3 user entry depend on it.
	/// </summary>
	private byte[] documentId;

	/// <summary>
	/// 32 bytes on the MD5 path. In 256-bit mode it is 48 bytes: a 32-byte hash followed by the
	/// 16-byte salt.
	/// </summary>
	private byte[] ownerEntry;

	private byte[] userEntry;

	/// <summary>
	/// File key for the MD5 path, also exposed as UserHash, with GetKeyLength bytes.
	/// TryLoadIdentity clears it when no password matches.
	/// </summary>
	private byte[] fileKey;

	private PdfPermissionsFlags permissions;

	private int revision;

	private bool modified;

	private static byte[] passwordPadding;

	private static object paddingLock;

	private bool encryptionEnabled;

	/// <summary>
	/// The signed 32-bit permission value that is written to the dictionary and hashed into the
	/// keys. The Permissions setter derives it, and LoadFromDictionary reads it.
	/// </summary>
	private int permissionValue;

	/// <summary>
	/// Appended to the MD5 input for per-object keys when Algorithm is AES.
	/// </summary>
	private static readonly byte[] aesSalt;

	/// <summary>
	/// fileKey256 encrypted under a key derived from the user password. ownerEncryptedKey holds the
	/// same file key encrypted under a key derived from the owner password.
	/// </summary>
	private byte[] userEncryptedKey;

	private byte[] ownerEncryptedKey;

	/// <summary>
	/// One AES block holding the permission value, encrypted with fileKey256.
	/// </summary>
	private byte[] permsEntry;

	/// <summary>
	/// 32-byte file key for 256-bit mode. It is random when keys are computed, and
	/// ComputeFileKey256 decrypts it from a stored entry when a password is checked.
	/// </summary>
	private byte[] fileKey256;

	private byte[] userSalt;

	private byte[] ownerSalt;

	private SHA256Managed sha256;

	/// <summary>
	/// Version and revision as read by LoadFromDictionary. WriteToDictionary reuses them when they
	/// are positive, and otherwise derives both from keySize.
	/// </summary>
	private int storedVersion;

	private int storedRevision;

	static EncryptionHandler()
	{
		paddingLock = new object();
		aesSalt = new byte[] { 0x00, 0x00, 0x00, 0x00 };
	}

	/// <summary>
	/// Assigns the static PasswordPadding, which every instance shares. The Permissions assignment
	/// runs its setter, so a new handler starts with modified set and a computed permissionValue.
	/// If MD5 creation fails, the exception is swallowed and md5 stays null.
	/// </summary>
	internal EncryptionHandler()
	{
		PasswordPadding = StandardPasswordPad;
		Rc4State = new byte[Rc4StateLength];
		EncryptionEnabled = true;
		Permissions = PdfPermissionsFlags.Default;
		try
		{
			md5 = new MD5CryptoServiceProvider();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Gets the document ID array holding the ID twice.
	/// </summary>
	public PdfArray EncryptionDictionary
	{
		// Both array items are the same PdfString instance, wrapping the bytes from
		// CreateDocumentId.
		get
		{
			PdfString id = new PdfString(CreateDocumentId);
			PdfArray array = new PdfArray();
			array.Add(id);
			array.Add(id);
			return array;
		}
	}

	public string FilterName
	{
		get
		{
			return SecurityHandlers.Standard.ToString();
		}
	}

	public PdfEncryptionKeySize KeySize
	{
		get
		{
			return keySize;
		}
		set
		{
			// Only a real change invalidates the keys. Assigning the current value leaves modified
			// and keysComputed as they were.
			if (keySize != value)
			{
				keySize = value;
				modified = true;
				keysComputed = false;
			}
		}
	}

	public PdfEncryptionAlgorithm Algorithm
	{
		get
		{
			return algorithm;
		}
		set
		{
			// Unlike KeySize, this leaves keysComputed and modified alone. ComputeObjectKey reads
			// Algorithm on every call, and the 40/128-bit entries do not depend on it.
			algorithm = value;
		}
	}

	internal PdfPermissionsFlags Permissions
	{
		get
		{
			return permissions;
		}
		set
		{
			modified = true;
			permissions = value;
			// With a flags value of 4: (4 | 0xFFFFF0C0) & 0xFFFFFFFC gives 0xFFFFF0C4, which is
			// -3900. When the revision is above 2, the mask below turns that into 0xC4, which is
			// 196.
			permissionValue = ((int)permissions | PermissionsSetBits) & PermissionsClearBits;
			if (GetRevision > Revision2)
			{
				permissionValue &= PermissionsRevision3Mask;
			}
			keysComputed = false;
		}
	}

	/// <summary>
	/// A nonzero revision field wins. Otherwise 40-bit keys give revision 2, and every other key
	/// size, 256-bit included, gives revision 3.
	/// </summary>
	public int GetRevision
	{
		get
		{
			if (revision != 0)
			{
				return revision;
			}
			if (KeySize == PdfEncryptionKeySize.Key40Bit)
			{
				return Revision2;
			}
			return Revision3;
		}
	}

	internal string OwnerPassword
	{
		get
		{
			return ownerPassword;
		}
		set
		{
			// Both checks run before any state changes, so a null value or a missing MD5 leaves
			// the password untouched. An equal value does not invalidate the keys.
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecryptString("", 19));
			}
			if (Md5 == null)
			{
				throw new NotSupportedException(PdfNamedAction.DecryptString("", 19));
			}
			if (ownerPassword != value)
			{
				modified = true;
				ownerPassword = value;
				keysComputed = false;
			}
		}
	}

	internal string UserPassword
	{
		get
		{
			return userPassword;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecryptString("", 13));
			}
			if (Md5 == null)
			{
				throw new NotSupportedException(PdfNamedAction.DecryptString("", 13));
			}
			if (userPassword != value)
			{
				modified = true;
				userPassword = value;
				keysComputed = false;
			}
		}
	}

	/// <summary>
	/// On first use, with no ID loaded, it builds 16 bytes holding the values 0 through 15. Later
	/// calls return the same array.
	/// </summary>
	protected byte[] CreateDocumentId
	{
		get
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
	}

	protected byte[] Rc4State
	{
		get
		{
			return rc4State;
		}
		set
		{
			if (rc4State != value)
			{
				rc4State = value;
			}
		}
	}

	protected MD5CryptoServiceProvider Md5
	{
		get
		{
			return md5;
		}
	}

	/// <summary>
	/// Created on first use. If creation throws, the exception is swallowed and this returns null.
	/// </summary>
	protected SHA256Managed Sha256
	{
		get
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
	}

	/// <summary>
	/// Password bytes on the MD5 path depend on the platform's default code page. The 256-bit path
	/// encodes passwords as UTF-8 instead.
	/// </summary>
	protected Encoding TextEncoding
	{
		get
		{
			return Encoding.Default;
		}
	}

	protected byte[] UserHash
	{
		get
		{
			return fileKey;
		}
		set
		{
			if (fileKey != value)
			{
				fileKey = value;
			}
		}
	}

	/// <summary>
	/// True only when the enabled flag is set and some security exists: nonzero permissions, or a
	/// non-empty user or owner password.
	/// </summary>
	internal bool EncryptionEnabled
	{
		get
		{
			PdfPermissionsFlags flags = Permissions;
			bool hasSecurity = flags != 0 || userPassword.Length > 0 || ownerPassword.Length > 0;
			if (!encryptionEnabled)
			{
				return false;
			}
			return hasSecurity;
		}
		set
		{
			encryptionEnabled = value;
		}
	}

	/// <summary>
	/// Computes keys if needed, then returns userEntry. WriteToDictionary stores it through this
	/// getter.
	/// </summary>
	internal byte[] OwnerHash
	{
		get
		{
			ComputeKeys();
			return userEntry;
		}
	}

	/// <summary>
	/// Computes keys if needed, then returns ownerEntry.
	/// </summary>
	internal byte[] EncryptionKey
	{
		get
		{
			ComputeKeys();
			return ownerEntry;
		}
	}

	internal bool IsModified
	{
		get
		{
			return modified;
		}
	}

	/// <summary>
	/// Backs encryptMetadata. When it is false and the revision is above 2, ComputeEncryptionKey
	/// appends four FillBytes to the key hash input.
	/// </summary>
	internal bool IsMd5Enabled
	{
		get
		{
			return encryptMetadata;
		}
		set
		{
			encryptMetadata = value;
		}
	}

	/// <summary>
	/// Static, so one assignment changes the padding every instance uses in PadBytes and
	/// ExtractPassword.
	/// </summary>
	protected static byte[] PasswordPadding
	{
		get
		{
			return passwordPadding;
		}
		set
		{
			lock (paddingLock)
			{
				if (passwordPadding != value)
				{
					passwordPadding = value;
				}
			}
		}
	}

	/// <summary>
	/// MemberwiseClone copies every field by reference, including md5, random and the 256-bit
	/// arrays. The code below gives the clone its own copies of the ID, RC4 state, file key and the
	/// two entries. documentId, rc4State, ownerEntry and userEntry must be non-null, because Clone
	/// is called on them directly. The Permissions setter sets modified and clears keysComputed, so
	/// both are copied back at the end.
	/// </summary>
	internal EncryptionHandler Clone6()
	{
		EncryptionHandler clone = MemberwiseClone() as EncryptionHandler;
		clone.KeySize = keySize;
		clone.UserPassword = UserPassword;
		clone.OwnerPassword = OwnerPassword;
		clone.Permissions = Permissions;
		clone.documentId = documentId.Clone() as byte[];
		clone.rc4State = rc4State.Clone() as byte[];
		clone.revision = revision;
		if (fileKey != null)
		{
			clone.fileKey = fileKey.Clone() as byte[];
		}
		clone.rc4State = rc4State.Clone() as byte[];
		clone.ownerEntry = ownerEntry.Clone() as byte[];
		clone.userEntry = userEntry.Clone() as byte[];
		clone.keysComputed = keysComputed;
		clone.modified = modified;
		return clone;
	}

	/// <summary>
	/// Reads the security settings from an encryption dictionary.
	/// </summary>
	internal void LoadFromDictionary(PdfDictionary dictionary)
	{
		if (dictionary == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 2));
		}
		// The filter entry is dereferenced first, so an indirect reference resolves to its target
		// before the name comparison.
		PdfObject filterObject = PdfDocumentWriter2.Dereference(dictionary.GetItem(PdfNamedAction.DecryptString("", 2)));
		PdfName filter = filterObject as PdfName;
		if (filter.GetValue() != PdfNamedAction.DecryptString("", 2))
		{
			throw new PdfDocumentException(PdfNamedAction.DecryptString("", 2) + filter.GetValue());
		}
		permissionValue = dictionary.GetInt(PdfNamedAction.DecryptString("", 2));
		// 3903 is 0xF3F, which keeps bits 0 to 5 and 8 to 11. A stored -3900 (0xFFFFF0C4) and a
		// stored 196 (0xC4) both yield 4.
		permissions = (PdfPermissionsFlags)(permissionValue & 3903);
		keySize = (PdfEncryptionKeySize)dictionary.GetInt(PdfNamedAction.DecryptString("", 2));
		storedVersion = dictionary.GetInt(PdfNamedAction.DecryptString("", 2));
		storedRevision = dictionary.GetInt(PdfNamedAction.DecryptString("", 2));
		// When the key size read is Version4, a second integer entry must equal the same value, or
		// loading stops with an exception.
		if (keySize == PdfEncryptionKeySize.Version4 && (int)keySize != dictionary.GetInt(PdfNamedAction.DecryptString("", 2)))
		{
			throw new PdfDocumentException(PdfNamedAction.DecryptString("", 2));
		}
		// Only the Version5 layout carries the two encrypted file keys and the permissions block.
		if (keySize == PdfEncryptionKeySize.Version5)
		{
			userEncryptedKey = dictionary.GetString(PdfNamedAction.DecryptString("", 2)).GetBytes();
			ownerEncryptedKey = dictionary.GetString(PdfNamedAction.DecryptString("", 2)).GetBytes();
			permsEntry = dictionary.GetString(PdfNamedAction.DecryptString("", 2)).GetBytes();
		}
		userEntry = dictionary.GetString(PdfNamedAction.DecryptString("", 2)).GetBytes();
		ownerEntry = dictionary.GetString(PdfNamedAction.DecryptString("", 2)).GetBytes();

		// Key length is in bits. An explicit entry takes precedence. Otherwise the default is 40
		// for 40-bit, 128 for 128-bit, and 256 for every other key size.
		int keyLength;
		if (dictionary.ContainsKey(PdfNamedAction.DecryptString("", 2)))
		{
			keyLength = dictionary.GetInt(PdfNamedAction.DecryptString("", 2));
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

		// keySize and algorithm are chosen again from the bit length. At 128 bits, an integer
		// entry below 4 means RC4. At exactly 4, the method named in the nested filter decides. A
		// bit length of 40 gives 40-bit, and any other length gives 256-bit.
		if (keyLength == 128 && dictionary.GetInt(PdfNamedAction.DecryptString("", 2)) < 4)
		{
			keySize = PdfEncryptionKeySize.Key128Bit;
			algorithm = PdfEncryptionAlgorithm.RC4;
		}
		else if (keyLength == 128 && dictionary.GetInt(PdfNamedAction.DecryptString("", 2)) == 4)
		{
			keySize = PdfEncryptionKeySize.Key128Bit;
			PdfDictionary cryptFilters = dictionary.GetItem(PdfNamedAction.DecryptString("", 2)) as PdfDictionary;
			PdfDictionary standardFilter = cryptFilters.GetItem(PdfNamedAction.DecryptString("", 2)) as PdfDictionary;
			PdfName method = standardFilter.GetItem(new PdfName(PdfNamedAction.DecryptString("", 2))) as PdfName;
			// A method name that differs from the compared name selects AES, and a matching one
			// selects RC4.
			if (method.GetValue() != PdfNamedAction.DecryptString("", 2))
			{
				algorithm = PdfEncryptionAlgorithm.AES;
			}
			else
			{
				algorithm = PdfEncryptionAlgorithm.RC4;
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

		// A length of 0 skips these checks. As an example, 192 falls into the 256-bit branch above
		// and then throws here, because it is not 256.
		if (keyLength != 0)
		{
			if (keySize == PdfEncryptionKeySize.Key40Bit && keyLength != 40)
			{
				throw new PdfDocumentException(PdfNamedAction.DecryptString("", 2));
			}
			if (keySize == PdfEncryptionKeySize.Key128Bit && keyLength != 128)
			{
				throw new PdfDocumentException(PdfNamedAction.DecryptString("", 2));
			}
			if (keySize == PdfEncryptionKeySize.Key256Bit && keyLength != 256)
			{
				throw new PdfDocumentException(PdfNamedAction.DecryptString("", 2));
			}
		}
		// Marking keys as computed stops ComputeKeys from replacing the loaded entries with
		// freshly generated ones.
		keysComputed = true;
		modified = false;
	}

	/// <summary>
	/// Tries the password against the user and the owner entries.
	/// </summary>
	internal bool TryLoadIdentity(string password, PdfString documentIdString)
	{
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 13));
		}
		if (documentIdString == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 13));
		}
		// The supplied ID is installed before testing, because key derivation hashes documentId.
		// The user password is tried first. The owner check recovers the user password from
		// ownerEntry and validates it through the user check, which also sets both password
		// fields. On failure the file key is dropped and the earlier ID is restored.
		bool success = false;
		byte[] previousId = documentId;
		documentId = documentIdString.GetBytes().Clone() as byte[];
		if (CheckUserPassword(password))
		{
			userPassword = password;
			success = true;
		}
		else if (CheckOwnerPassword(password))
		{
			ownerPassword = password;
			success = true;
		}
		else
		{
			fileKey = null;
			success = false;
		}
		if (!success)
		{
			documentId = previousId;
		}
		return success;
	}

	/// <summary>
	/// Encrypts or decrypts the data of an object.
	/// </summary>
	internal byte[] ComputeObjectKey(long objectNumber, byte[] data, bool encrypt)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 3));
		}
		// 256-bit data uses fileKey256 directly, with no per-object key and no call to
		// ComputeKeys, so a password check or a key computation must already have set it.
		if (KeySize == PdfEncryptionKeySize.Key256Bit)
		{
			if (!encrypt)
			{
				return DecryptAes256(data);
			}
			return EncryptAes256(data);
		}
		ComputeKeys();
		// Generation is fixed at 0, so its two bytes in the per-object key are always zero.
		int generation = 0;
		int keyLength = 0;
		byte[] objectKey = null;
		// For object number 0x012345, the 5 key bytes are followed by 45 23 01 00 00, giving 10
		// bytes. HashObjectKey returns the full 16-byte MD5 hash, and keyLength 10 limits RC4 to
		// its first 10 bytes.
		if (UserHash.Length == Key40Length)
		{
			objectKey = new byte[UserHash.Length + ObjectKeySuffixLength];
			for (int i = 0; i < UserHash.Length; i++)
			{
				objectKey[i] = UserHash[i];
			}
			int index = UserHash.Length - 1;
			objectKey[++index] = (byte)objectNumber;
			objectKey[++index] = (byte)(objectNumber >> 8);
			objectKey[++index] = (byte)(objectNumber >> 16);
			objectKey[++index] = (byte)generation;
			objectKey[++index] = (byte)(generation >> 8);
			keyLength = objectKey.Length;
			objectKey = HashObjectKey(objectKey);
		}
		else
		{
			objectKey = new byte[ObjectKeySuffixLength];
			// Resets the shared MD5 instance before streaming the file key, the five suffix bytes
			// and, for AES, the salt into one hash. The empty final block completes the hash, and
			// its 16 bytes become the key.
			Md5.Initialize();
			int index = -1;
			objectKey[++index] = (byte)objectNumber;
			objectKey[++index] = (byte)(objectNumber >> 8);
			objectKey[++index] = (byte)(objectNumber >> 16);
			objectKey[++index] = (byte)generation;
			objectKey[++index] = (byte)(generation >> 8);
			Md5.TransformBlock(UserHash, 0, UserHash.Length, UserHash, 0);
			Md5.TransformBlock(objectKey, 0, objectKey.Length, objectKey, 0);
			if (Algorithm == PdfEncryptionAlgorithm.AES)
			{
				Md5.TransformBlock(aesSalt, 0, aesSalt.Length, aesSalt, 0);
			}
			Md5.TransformFinalBlock(objectKey, 0, 0);
			objectKey = Md5.Hash;
			keyLength = objectKey.Length;
		}
		// Caps the RC4 key length at the bytes actually available in objectKey.
		keyLength = Math.Min(keyLength, objectKey.Length);
		if (Algorithm != PdfEncryptionAlgorithm.AES)
		{
			return Rc4(data, objectKey, keyLength);
		}
		if (!encrypt)
		{
			return DecryptAes(data, objectKey);
		}
		return EncryptAes(data, objectKey);
	}

	/// <summary>
	/// Writes the security settings into an encryption dictionary.
	/// </summary>
	internal void WriteToDictionary(PdfDictionary dictionary)
	{
		// Key entries go through OwnerHash and EncryptionKey, which compute keys first, so a
		// handler with changed settings writes fresh entries.
		dictionary.SetName(PdfNamedAction.DecryptString("", 1), PdfNamedAction.DecryptString("", 1));
		dictionary.SetNumber(PdfNamedAction.DecryptString("", 1), permissionValue);
		dictionary.SetItem(PdfNamedAction.DecryptString("", 1), new PdfString(OwnerHash));
		dictionary.SetItem(PdfNamedAction.DecryptString("", 1), new PdfString(EncryptionKey));
		// Bytes times 8: 40, 128 or 256 bits.
		dictionary.SetNumber(PdfNamedAction.DecryptString("", 1), GetKeyLength() * 8);
		if (algorithm == PdfEncryptionAlgorithm.AES || KeySize == PdfEncryptionKeySize.Key256Bit)
		{
			// When no stored values exist, the AES and 256-bit branch writes version and revision
			// as the keySize enum value plus 2. The RC4 branch below uses plus 1 for version and
			// the enum value itself for revision.
			if (storedVersion > 0)
			{
				dictionary.SetNumber(PdfNamedAction.DecryptString("", 1), storedVersion);
			}
			else
			{
				dictionary.SetNumber(PdfNamedAction.DecryptString("", 1), (int)keySize + 2);
			}
			if (storedRevision > 0)
			{
				dictionary.SetNumber(PdfNamedAction.DecryptString("", 1), storedRevision);
			}
			else
			{
				dictionary.SetNumber(PdfNamedAction.DecryptString("", 1), (int)keySize + 2);
			}
			dictionary.SetName(PdfNamedAction.DecryptString("", 1), PdfNamedAction.DecryptString("", 1));
			dictionary.SetName(PdfNamedAction.DecryptString("", 1), PdfNamedAction.DecryptString("", 1));
			dictionary.SetItem(PdfNamedAction.DecryptString("", 1), new PdfDictionary(BuildCryptFilters()));
			if (KeySize == PdfEncryptionKeySize.Key256Bit)
			{
				dictionary.SetItem(PdfNamedAction.DecryptString("", 1), new PdfString(userEncryptedKey));
				dictionary.SetItem(PdfNamedAction.DecryptString("", 1), new PdfString(ownerEncryptedKey));
				dictionary.SetItem(PdfNamedAction.DecryptString("", 1), new PdfString(permsEntry));
			}
		}
		else
		{
			if (storedVersion > 0)
			{
				dictionary.SetNumber(PdfNamedAction.DecryptString("", 1), storedVersion);
			}
			else
			{
				dictionary.SetNumber(PdfNamedAction.DecryptString("", 1), (int)keySize + 1);
			}
			if (storedRevision > 0)
			{
				dictionary.SetNumber(PdfNamedAction.DecryptString("", 1), storedRevision);
			}
			else
			{
				dictionary.SetNumber(PdfNamedAction.DecryptString("", 1), (int)keySize);
			}
		}
		dictionary.SetEncrypted(false);
	}

	/// <summary>
	/// Gets the key length in bytes.
	/// </summary>
	protected internal int GetKeyLength()
	{
		// Sizes in bytes. Any key size other than 40- and 128-bit, including the Version4 and
		// Version5 values, gives 32.
		if (KeySize == PdfEncryptionKeySize.Key40Bit)
		{
			return Key40Length;
		}
		if (KeySize == PdfEncryptionKeySize.Key128Bit)
		{
			return Key128Length;
		}
		return Key256Length;
	}

	/// <summary>
	/// Encodes the password with TextEncoding, then pads or truncates it to 32 bytes.
	/// </summary>
	private byte[] PadPassword(string password)
	{
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 3));
		}
		byte[] bytes = TextEncoding.GetBytes(password);
		return PadBytes(bytes);
	}

	/// <summary>
	/// For a 3-byte input, the result is those 3 bytes followed by the first 29 bytes of
	/// PasswordPadding. An empty input gives the first 32 padding bytes. Inputs longer than 32
	/// bytes are cut to 32.
	/// </summary>
	private byte[] PadBytes(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 14));
		}
		byte[] result = new byte[PaddedPasswordLength];
		int length = data.Length;
		if (length > 0)
		{
			Array.Copy(data, 0, result, 0, Math.Min(length, PaddedPasswordLength));
		}
		if (length < PaddedPasswordLength)
		{
			Array.Copy(PasswordPadding, 0, result, length, PaddedPasswordLength - length);
		}
		return result;
	}

	private byte[] Rc4(byte[] data, byte[] key)
	{
		return Rc4(data, key, key.Length);
	}

	/// <summary>
	/// Only the first keyLength bytes of key seed the schedule. The parameter is then reused as the
	/// count of data bytes, so the output is exactly as long as the input. Because the keystream is
	/// XORed in, the same call both encrypts and decrypts.
	/// </summary>
	private byte[] Rc4(byte[] data, byte[] key, int keyLength)
	{
		byte[] result = new byte[data.Length];
		InitializeRc4(key, keyLength);
		keyLength = data.Length;
		int x = 0;
		int y = 0;
		for (int i = 0; i < keyLength; i++)
		{
			x = (x + 1) % Rc4StateLength;
			y = (y + Rc4State[x]) % Rc4StateLength;
			byte temp = Rc4State[x];
			Rc4State[x] = Rc4State[y];
			Rc4State[y] = temp;
			int index = (Rc4State[x] + Rc4State[y]) % Rc4StateLength;
			byte keyByte = Rc4State[index];
			result[i] = (byte)(data[i] ^ keyByte);
		}
		return result;
	}

	/// <summary>
	/// A fresh random IV is drawn for every call. The output is whatever ProcessBytes produces
	/// followed by whatever Finish produces.
	/// </summary>
	private byte[] EncryptAes(byte[] data, byte[] key)
	{
		MemoryStream stream = new MemoryStream();
		byte[] buffer = null;
		byte[] iv = CreateIv();
		AesCipherMode cipher = new AesCipherMode(key, iv, true);
		int size = cipher.GetOutputSize(data.Length);
		buffer = new byte[size];
		cipher.ProcessBytes(data, 0, data.Length, buffer, 0);
		stream.Write(buffer, 0, buffer.Length);
		size = cipher.GetUpdateSize();
		buffer = new byte[size];
		cipher.Finish(buffer);
		stream.Write(buffer, 0, buffer.Length);
		stream.Close();
		return stream.ToArray();
	}

	/// <summary>
	/// The first 16 bytes of data are taken as the IV. Input shorter than 16 bytes never builds a
	/// cipher and yields an empty array. Finish returns the number of bytes it actually produced,
	/// and only that prefix of its buffer is kept.
	/// </summary>
	private byte[] DecryptAes(byte[] data, byte[] key)
	{
		MemoryStream stream = new MemoryStream();
		byte[] iv = new byte[IvLength];
		int remaining = data.Length;
		int offset = 0;
		int count = Math.Min(iv.Length - offset, remaining);
		Array.Copy(data, 0, iv, offset, count);
		remaining -= count;
		offset += count;
		if (offset == iv.Length)
		{
			AesCipherMode cipher = new AesCipherMode(key, iv, false);
			int size = cipher.GetOutputSize(remaining);
			if (size < 0)
			{
				size = 0;
			}
			byte[] buffer = new byte[size];
			cipher.ProcessBytes(data, offset, remaining, buffer, 0);
			stream.Write(buffer, 0, buffer.Length);
			size = cipher.GetUpdateSize();
			buffer = new byte[size];
			remaining = cipher.Finish(buffer);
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
		return EncryptAes(data, fileKey256);
	}

	private byte[] DecryptAes256(byte[] data)
	{
		return DecryptAes(data, fileKey256);
	}

	private byte[] CreateIv()
	{
		byte[] iv = new byte[IvLength];
		random.GetBytes(iv);
		return iv;
	}

	/// <summary>
	/// The key is repeated cyclically to fill 256 bytes, so with keyLength 10, keyStream[i] is
	/// key[i % 10]. keyLength must be between 1 and key.Length.
	/// </summary>
	private void InitializeRc4(byte[] key, int keyLength)
	{
		byte[] keyStream = new byte[Rc4StateLength];
		for (int i = 0; i < Rc4StateLength; i++)
		{
			keyStream[i] = key[i % keyLength];
			Rc4State[i] = (byte)i;
		}
		int j = 0;
		for (int i = 0; i < Rc4StateLength; i++)
		{
			j = (j + Rc4State[i] + keyStream[i]) % Rc4StateLength;
			byte temp = Rc4State[i];
			Rc4State[i] = Rc4State[j];
			Rc4State[j] = temp;
		}
	}

	/// <summary>
	/// Computes the owner entry from the owner and the user password.
	/// </summary>
	private byte[] ComputeOwnerEntry()
	{
		// An empty owner password falls back to the user password, so the owner key can always be
		// derived.
		string password;
		if (OwnerPassword == null || OwnerPassword.Length == 0)
		{
			password = UserPassword;
		}
		else
		{
			password = OwnerPassword;
		}
		byte[] ownerKey = CreateOwnerKey(password);
		byte[] paddedUser = PadPassword(UserPassword);
		// At revision 3 and above, 19 more passes follow. Each uses the owner key XORed with 1
		// through 19 in turn. CheckOwnerPassword undoes them in the reverse order.
		byte[] result = Rc4(paddedUser, ownerKey, ownerKey.Length);
		if (GetRevision > Revision2)
		{
			for (byte i = 1; i < Rc4Iterations; i++)
			{
				byte[] xorKey = XorKey(ownerKey, i);
				result = Rc4(result, xorKey, xorKey.Length);
			}
		}
		return result;
	}

	/// <summary>
	/// Needs userEntry to be built first, because the hash covers it. The result is 48 bytes:
	/// SHA-256 of the NFKC-normalized UTF-8 password, the validation salt and userEntry, followed
	/// by both 8-byte halves of a new random 16-byte ownerSalt.
	/// </summary>
	private byte[] CreateOwnerEntry256()
	{
		byte[] validationSalt = new byte[SaltLength];
		byte[] keySalt = new byte[SaltLength];
		ownerSalt = new byte[16];
		random.GetBytes(ownerSalt);
		byte[] passwordBytes = Encoding.UTF8.GetBytes(ownerPassword.Normalize(NormalizationForm.FormKC));
		Array.Copy(ownerSalt, 0, validationSalt, 0, SaltLength);
		Array.Copy(ownerSalt, SaltLength, keySalt, 0, SaltLength);
		byte[] input = new byte[passwordBytes.Length + validationSalt.Length + userEntry.Length];
		Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
		Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);
		Array.Copy(userEntry, 0, input, passwordBytes.Length + validationSalt.Length, userEntry.Length);
		byte[] hash = Sha256.ComputeHash(input);
		byte[] result = new byte[hash.Length + validationSalt.Length + keySalt.Length];
		Array.Copy(hash, 0, result, 0, hash.Length);
		Array.Copy(validationSalt, 0, result, hash.Length, validationSalt.Length);
		Array.Copy(keySalt, 0, result, hash.Length + validationSalt.Length, keySalt.Length);
		return result;
	}

	/// <summary>
	/// Hashes the password, the owner key salt and userEntry into a 32-byte AES key. It then
	/// encrypts the 32-byte fileKey256 in CBC mode with a zero IV and no padding, which gives
	/// exactly two 16-byte blocks.
	/// </summary>
	private byte[] CreateOwnerEncryptedKey()
	{
		byte[] validationSalt = new byte[SaltLength];
		byte[] keySalt = new byte[SaltLength];
		byte[] passwordBytes = Encoding.UTF8.GetBytes(ownerPassword);
		Array.Copy(ownerSalt, 0, validationSalt, 0, SaltLength);
		Array.Copy(ownerSalt, SaltLength, keySalt, 0, SaltLength);
		byte[] input = new byte[passwordBytes.Length + validationSalt.Length + userEntry.Length];
		Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
		Array.Copy(keySalt, 0, input, passwordBytes.Length, validationSalt.Length);
		Array.Copy(userEntry, 0, input, passwordBytes.Length + validationSalt.Length, userEntry.Length);
		byte[] hash = Sha256.ComputeHash(input);
		Rijndael rijndael = Rijndael.Create();
		rijndael.Mode = CipherMode.CBC;
		rijndael.KeySize = 256;
		rijndael.Key = hash;
		rijndael.IV = new byte[16];
		rijndael.Padding = PaddingMode.None;
		MemoryStream stream = new MemoryStream();
		CryptoStream cryptoStream = new CryptoStream(stream, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
		cryptoStream.Write(fileKey256, 0, fileKey256.Length);
		cryptoStream.Close();
		stream.Close();
		return stream.ToArray();
	}

	/// <summary>
	/// Starts with MD5 of the padded password, then runs 50 more rounds over the whole hash when
	/// the revision is above 2, and keeps GetKeyLength bytes. Those are 5 or 16 bytes, which fit
	/// the 16-byte hash, so this is only for 40- and 128-bit keys.
	/// </summary>
	private byte[] CreateOwnerKey(string password)
	{
		byte[] padded = PadPassword(password);
		MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
		hasher.ComputeHash(padded);
		if (GetRevision > Revision2)
		{
			for (int i = 0; i < Md5Iterations; i++)
			{
				byte[] previous = hasher.Hash;
				hasher.ComputeHash(previous);
			}
		}
		byte[] result = new byte[GetKeyLength()];
		Array.Copy(hasher.Hash, result, result.Length);
		hasher.Clear();
		return result;
	}

	/// <summary>
	/// Decrypts the 256 bit file key with the key derived from the password.
	/// </summary>
	private void ComputeFileKey256(string password)
	{
		// If ownerSalt is set, the owner path wins. It hashes the password, the owner key salt and
		// the first 48 bytes of userEntry, then decrypts ownerEncryptedKey. Otherwise it hashes
		// the password with the user key salt and decrypts userEncryptedKey. One of the two salts
		// must already be set by a password check.
		byte[] hash = null;
		byte[] encryptedKey = null;
		if (ownerSalt != null)
		{
			byte[] validationSalt = new byte[SaltLength];
			byte[] keySalt = new byte[SaltLength];
			byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
			byte[] userData = new byte[48];
			Array.Copy(userEntry, 0, userData, 0, 48);
			Array.Copy(ownerSalt, 0, validationSalt, 0, SaltLength);
			Array.Copy(ownerSalt, SaltLength, keySalt, 0, SaltLength);
			byte[] input = new byte[passwordBytes.Length + validationSalt.Length + userData.Length];
			Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			Array.Copy(keySalt, 0, input, passwordBytes.Length, keySalt.Length);
			Array.Copy(userData, 0, input, passwordBytes.Length + validationSalt.Length, userData.Length);
			hash = Sha256.ComputeHash(input);
			encryptedKey = ownerEncryptedKey;
		}
		else if (userSalt != null)
		{
			byte[] validationSalt = new byte[SaltLength];
			byte[] keySalt = new byte[SaltLength];
			byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
			Array.Copy(userSalt, 0, validationSalt, 0, SaltLength);
			Array.Copy(userSalt, SaltLength, keySalt, 0, SaltLength);
			byte[] input = new byte[passwordBytes.Length + keySalt.Length];
			Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			Array.Copy(keySalt, 0, input, passwordBytes.Length, keySalt.Length);
			hash = Sha256.ComputeHash(input);
			encryptedKey = userEncryptedKey;
		}
		Rijndael rijndael = Rijndael.Create();
		rijndael.Mode = CipherMode.CBC;
		rijndael.KeySize = 256;
		rijndael.Key = hash;
		rijndael.IV = new byte[16];
		rijndael.Padding = PaddingMode.None;
		MemoryStream stream = new MemoryStream();
		CryptoStream cryptoStream = new CryptoStream(stream, rijndael.CreateDecryptor(), CryptoStreamMode.Write);
		cryptoStream.Write(encryptedKey, 0, encryptedKey.Length);
		cryptoStream.Close();
		stream.Close();
		fileKey256 = stream.ToArray();
	}

	/// <summary>
	/// XORs every byte with the same value. Key {0x10, 0x20} with value 3 gives {0x13, 0x23}.
	/// </summary>
	private byte[] XorKey(byte[] key, byte value)
	{
		if (key == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 4));
		}
		byte[] result = new byte[key.Length];
		int length = key.Length;
		for (int i = 0; i < length; i++)
		{
			result[i] = (byte)(key[i] ^ value);
		}
		return result;
	}

	/// <summary>
	/// Computes the encryption key from the password and the owner entry.
	/// </summary>
	private byte[] ComputeEncryptionKey(string password, byte[] ownerData)
	{
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));
		}
		if (ownerData == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));
		}
		// Builds the hash input in this order: the padded password, then ownerData, then
		// permissionValue in little-endian order, then the document ID, then the optional fill
		// bytes. A value of -3900 contributes the bytes C4 F0 FF FF.
		byte[] padded = PadPassword(password);
		List<byte> buffer = new List<byte>();
		buffer.AddRange(padded);
		buffer.AddRange(ownerData);
		byte[] permissionBytes = new byte[]
		{
			(byte)permissionValue,
			(byte)(permissionValue >> 8),
			(byte)(permissionValue >> 16),
			(byte)(permissionValue >> 24)
		};
		buffer.AddRange(permissionBytes);
		buffer.AddRange(CreateDocumentId);
		if (GetRevision > Revision2 && !IsMd5Enabled)
		{
			buffer.Add(FillByte);
			buffer.Add(FillByte);
			buffer.Add(FillByte);
			buffer.Add(FillByte);
		}
		byte[] input = buffer.ToArray();
		// The shared Md5 only serves as an availability check. Hashing uses a separate instance,
		// so the shared one is not disturbed.
		if (Md5 == null)
		{
			throw new NotSupportedException(PdfNamedAction.DecryptString("", 8));
		}
		MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
		hasher.ComputeHash(input);
		if (GetRevision > Revision2)
		{
			for (int i = 0; i < Md5Iterations; i++)
			{
				byte[] previous = hasher.Hash;
				hasher.ComputeHash(previous);
			}
		}
		// Stores the truncated hash as the file key as a side effect, so the user entry
		// computations that follow can read it through UserHash.
		UserHash = new byte[GetKeyLength()];
		Array.Copy(hasher.Hash, UserHash, UserHash.Length);
		return UserHash;
	}

	private void GenerateFileKey256()
	{
		fileKey256 = new byte[32];
		random.GetBytes(fileKey256);
	}

	/// <summary>
	/// Revision 2 uses the single RC4 pass. Every other revision, 256-bit included, uses the
	/// revision 3 form.
	/// </summary>
	private byte[] ComputeUserEntry()
	{
		byte[] result = null;
		if (GetRevision == Revision2)
		{
			result = ComputeUserEntryRevision2();
		}
		else
		{
			result = ComputeUserEntryRevision3();
		}
		return result;
	}

	/// <summary>
	/// Draws a new random 16-byte userSalt. The 48-byte result is SHA-256 of the UTF-8 password and
	/// the validation salt, followed by both salt halves.
	/// </summary>
	private byte[] CreateUserEntry256()
	{
		byte[] validationSalt = new byte[SaltLength];
		byte[] keySalt = new byte[SaltLength];
		userSalt = new byte[16];
		random.GetBytes(userSalt);
		byte[] passwordBytes = Encoding.UTF8.GetBytes(userPassword);
		Array.Copy(userSalt, 0, validationSalt, 0, SaltLength);
		Array.Copy(userSalt, SaltLength, keySalt, 0, SaltLength);
		byte[] input = new byte[passwordBytes.Length + validationSalt.Length];
		Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
		Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);
		byte[] hash = Sha256.ComputeHash(input);
		byte[] result = new byte[hash.Length + validationSalt.Length + keySalt.Length];
		Array.Copy(hash, 0, result, 0, hash.Length);
		Array.Copy(validationSalt, 0, result, hash.Length, validationSalt.Length);
		Array.Copy(keySalt, 0, result, hash.Length + validationSalt.Length, keySalt.Length);
		return result;
	}

	/// <summary>
	/// The AES key is SHA-256 of the password and the user key salt. The 32-byte fileKey256 is
	/// encrypted in CBC mode with a zero IV and no padding, so it comes out as two blocks.
	/// </summary>
	private byte[] CreateUserEncryptedKey()
	{
		byte[] validationSalt = new byte[SaltLength];
		byte[] keySalt = new byte[SaltLength];
		byte[] passwordBytes = Encoding.UTF8.GetBytes(userPassword);
		Array.Copy(userSalt, 0, validationSalt, 0, SaltLength);
		Array.Copy(userSalt, SaltLength, keySalt, 0, SaltLength);
		byte[] input = new byte[passwordBytes.Length + keySalt.Length];
		Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
		Array.Copy(keySalt, 0, input, passwordBytes.Length, keySalt.Length);
		byte[] hash = Sha256.ComputeHash(input);
		Rijndael rijndael = Rijndael.Create();
		rijndael.Mode = CipherMode.CBC;
		rijndael.KeySize = 256;
		rijndael.Key = hash;
		rijndael.IV = new byte[16];
		rijndael.Padding = PaddingMode.None;
		MemoryStream stream = new MemoryStream();
		CryptoStream cryptoStream = new CryptoStream(stream, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
		cryptoStream.Write(fileKey256, 0, fileKey256.Length);
		cryptoStream.Close();
		stream.Close();
		return stream.ToArray();
	}

	/// <summary>
	/// Creates the encrypted permissions entry.
	/// </summary>
	private byte[] CreatePermsEntry()
	{
		// The block holds the 4 permission bytes, then four 0xFF bytes, then eight fixed bytes,
		// for one 16-byte AES block. It is encrypted in ECB mode under fileKey256, so 16 bytes go
		// in and 16 come out.
		byte[] block = new byte[16];
		byte[] permissionBytes = new byte[]
		{
			(byte)permissionValue,
			(byte)(permissionValue >> 8),
			(byte)(permissionValue >> 16),
			(byte)(permissionValue >> 24)
		};
		Array.Copy(permissionBytes, 0, block, 0, permissionBytes.Length);
		int index = permissionBytes.Length;
		block[index++] = 255;
		block[index++] = 255;
		block[index++] = 255;
		block[index++] = 255;
		block[index++] = 70;
		block[index++] = 97;
		block[index++] = 100;
		block[index++] = 98;
		block[index++] = 98;
		block[index++] = 98;
		block[index++] = 98;
		block[index++] = 98;
		Rijndael rijndael = Rijndael.Create();
		rijndael.Mode = CipherMode.ECB;
		rijndael.KeySize = 256;
		rijndael.Key = fileKey256;
		rijndael.IV = new byte[16];
		rijndael.Padding = PaddingMode.None;
		MemoryStream stream = new MemoryStream();
		CryptoStream cryptoStream = new CryptoStream(stream, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
		cryptoStream.Write(block, 0, block.Length);
		cryptoStream.Close();
		stream.Close();
		return stream.ToArray();
	}

	/// <summary>
	/// Needs the file key from ComputeEncryptionKey. It RC4-encrypts the padding bytes, which are
	/// the padded empty password, into a 32-byte entry.
	/// </summary>
	private byte[] ComputeUserEntryRevision2()
	{
		if (UserHash == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 17));
		}
		byte[] padded = PadPassword(string.Empty);
		byte[] result = Rc4(padded, UserHash);
		return result;
	}

	/// <summary>
	/// Takes MD5 of the padding and the document ID, encrypts those 16 bytes with the file key, and
	/// then makes 19 more passes with the key XORed by 1 through 19. PadBytes then fills out 32
	/// bytes with padding, and CheckUserPassword compares only the first 16.
	/// </summary>
	private byte[] ComputeUserEntryRevision3()
	{
		if (UserHash == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));
		}
		List<byte> buffer = new List<byte>();
		byte[] padded = PadPassword(string.Empty);
		buffer.AddRange(padded);
		buffer.AddRange(CreateDocumentId);
		byte[] input = buffer.ToArray();
		MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
		byte[] hash = hasher.ComputeHash(input);
		byte[] digest = new byte[16];
		Array.Copy(hash, 0, digest, 0, digest.Length);
		byte[] result = Rc4(digest, UserHash);
		byte[] xorKey = UserHash;
		for (byte i = 1; i < Rc4Iterations; i++)
		{
			xorKey = XorKey(UserHash, i);
			result = Rc4(result, xorKey, xorKey.Length);
		}
		return PadBytes(result);
	}

	/// <summary>
	/// Computes the owner and user entries and the keys once.
	/// </summary>
	private void ComputeKeys()
	{
		// Each 256-bit recomputation draws new salts and a new random file key, so entries change
		// every time the keys are invalidated.
		if (keysComputed)
		{
			return;
		}
		if (KeySize == PdfEncryptionKeySize.Key256Bit)
		{
			// Order matters. The owner entry hashes userEntry, the file key must exist before both
			// encrypted copies are made, and the perms block uses that key.
			userEntry = CreateUserEntry256();
			ownerEntry = CreateOwnerEntry256();
			GenerateFileKey256();
			userEncryptedKey = CreateUserEncryptedKey();
			ownerEncryptedKey = CreateOwnerEncryptedKey();
			permsEntry = CreatePermsEntry();
		}
		else
		{
			if (Md5 == null)
			{
				throw new NotSupportedException(PdfNamedAction.DecryptString("", 18));
			}
			// The owner entry comes first because the file key hash includes it. The user entry
			// comes last because it is encrypted with that file key.
			ownerEntry = ComputeOwnerEntry();
			fileKey = ComputeEncryptionKey(UserPassword, ownerEntry);
			userEntry = ComputeUserEntry();
		}
		keysComputed = true;
	}

	/// <summary>
	/// Returns the whole 16-byte MD5 hash for inputs of 16 bytes or fewer, which includes the
	/// 10-byte 40-bit object key. Longer inputs get a copy of at most 16 bytes.
	/// </summary>
	private byte[] HashObjectKey(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 17));
		}
		int length = data.Length;
		byte[] hash = Md5.ComputeHash(data);
		byte[] result = hash;
		if (length > 16)
		{
			int size = Math.Min(GetKeyLength() + ObjectKeySuffixLength, 16);
			result = new byte[size];
			Array.Copy(hash, 0, result, 0, size);
		}
		return result;
	}

	/// <summary>
	/// Derives a file key from the candidate and the loaded ownerEntry, then rebuilds the user
	/// entry and compares. Revision 2 compares whole arrays. Later revisions compare only the first
	/// 16 bytes, because the rest is padding, and still require equal total lengths. fileKey is
	/// left holding the candidate's key either way.
	/// </summary>
	private bool CheckUserPassword(string password)
	{
		if (keySize == PdfEncryptionKeySize.Key256Bit)
		{
			return CheckUserPassword256(password);
		}
		fileKey = ComputeEncryptionKey(password, ownerEntry);
		byte[] computed = ComputeUserEntry();
		if (GetRevision == Revision2)
		{
			return ArraysEqual(computed, userEntry);
		}
		if (userEntry == null || userEntry.Length < 16)
		{
			return false;
		}
		return ArraysEqual(computed, userEntry, 16);
	}

	/// <summary>
	/// userEntry holds a 32-byte hash at bytes 0 to 31 and the salt at bytes 32 to 47. The
	/// candidate matches when SHA-256 of the password and the validation salt equals the stored
	/// hash. userSalt and fileKey256 are recomputed whether or not it matches.
	/// </summary>
	private bool CheckUserPassword256(string password)
	{
		if (userEntry == null || userEntry.Length < 48 || userEncryptedKey == null)
		{
			return false;
		}
		byte[] validationSalt = new byte[SaltLength];
		byte[] keySalt = new byte[SaltLength];
		byte[] expected = new byte[32];
		userSalt = new byte[16];
		byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
		Array.Copy(userEntry, 0, expected, 0, expected.Length);
		Array.Copy(userEntry, 32, userSalt, 0, 16);
		Array.Copy(userSalt, 0, validationSalt, 0, validationSalt.Length);
		Array.Copy(userSalt, validationSalt.Length, keySalt, 0, keySalt.Length);
		byte[] input = new byte[passwordBytes.Length + validationSalt.Length];
		Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
		Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);
		byte[] hash = Sha256.ComputeHash(input);
		bool matches = false;
		if (hash.Length == expected.Length)
		{
			int i = 0;
			while (i < hash.Length && hash[i] == expected[i])
			{
				i++;
			}
			if (i == hash.Length)
			{
				matches = true;
			}
		}
		ComputeFileKey256(password);
		return matches;
	}

	private bool CheckOwnerPassword(string password)
	{
		if (keySize == PdfEncryptionKeySize.Key256Bit)
		{
			return CheckOwnerPassword256(password);
		}
		// The owner key sits briefly in fileKey so the RC4 calls below can use it. It is cleared
		// before the user check derives the real file key.
		fileKey = CreateOwnerKey(password);
		byte[] data = ownerEntry;
		if (GetRevision == Revision2)
		{
			data = Rc4(data, fileKey);
		}
		else if (GetRevision > Revision2)
		{
			data = ownerEntry;
			// Reverses ComputeOwnerEntry's passes: i = 0 uses XOR value 19, and i = 19 uses 0. The
			// result is the padded user password.
			for (int i = 0; i < Rc4Iterations; i++)
			{
				byte[] xorKey = XorKey(fileKey, (byte)(Rc4Iterations - i - 1));
				data = Rc4(data, xorKey);
			}
		}
		fileKey = null;
		// The recovered user password is only accepted once it passes the normal user check. Only
		// then are both password fields recorded.
		string userCandidate = ExtractPassword(data);
		if (!CheckUserPassword(userCandidate))
		{
			return false;
		}
		userPassword = userCandidate;
		ownerPassword = password;
		return true;
	}

	/// <summary>
	/// The candidate matches when SHA-256 of the password, the owner validation salt and the first
	/// 48 bytes of userEntry equals ownerEntry's first 32 bytes. Setting ownerSalt here makes
	/// ComputeFileKey256 take its owner path.
	/// </summary>
	private bool CheckOwnerPassword256(string password)
	{
		if (userEntry == null || userEntry.Length < 48 || ownerEntry == null || ownerEntry.Length < 48 || ownerEncryptedKey == null)
		{
			return false;
		}
		byte[] validationSalt = new byte[SaltLength];
		byte[] keySalt = new byte[SaltLength];
		byte[] expected = new byte[32];
		ownerSalt = new byte[16];
		byte[] userData = new byte[48];
		Array.Copy(userEntry, 0, userData, 0, 48);
		byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
		Array.Copy(ownerEntry, 0, expected, 0, expected.Length);
		Array.Copy(ownerEntry, 32, ownerSalt, 0, 16);
		Array.Copy(ownerSalt, 0, validationSalt, 0, validationSalt.Length);
		Array.Copy(ownerSalt, validationSalt.Length, keySalt, 0, keySalt.Length);
		byte[] input = new byte[passwordBytes.Length + validationSalt.Length + userData.Length];
		Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
		Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);
		Array.Copy(userData, 0, input, passwordBytes.Length + validationSalt.Length, userData.Length);
		byte[] hash = Sha256.ComputeHash(input);
		bool matches = false;
		if (hash.Length == expected.Length)
		{
			int i = 0;
			while (i < hash.Length && hash[i] == expected[i])
			{
				i++;
			}
			if (i == hash.Length)
			{
				matches = true;
			}
		}
		ComputeFileKey256(password);
		return matches;
	}

	/// <summary>
	/// Cuts the padding off a padded password.
	/// </summary>
	private string ExtractPassword(byte[] padded)
	{
		// The password ends at the first position where two consecutive bytes equal the first two
		// padding bytes. A 3-byte password followed by padding gives length 3. An input that is
		// entirely padding gives 0, and if the pair never appears the whole array is used.
		int length = padded.Length;
		for (int i = 0; i < length; i++)
		{
			if (padded[i] == passwordPadding[0] && i < length - 1 && padded[i + 1] == passwordPadding[1])
			{
				length = i;
				break;
			}
		}
		return PdfString.CreateString(padded, length);
	}

	/// <summary>
	/// Two null arrays count as equal, and a single null does not. Otherwise the arrays must match
	/// in length and in every byte.
	/// </summary>
	private bool ArraysEqual(byte[] source, byte[] destination)
	{
		if (source == null || destination == null)
		{
			return source == destination;
		}
		if (source.Length != destination.Length)
		{
			return false;
		}
		for (int i = 0; i < source.Length; i++)
		{
			if (source[i] != destination[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Throws if either array is shorter than length. It also requires equal total lengths before
	/// comparing the first length bytes.
	/// </summary>
	private bool ArraysEqual(byte[] source, byte[] destination, int length)
	{
		if (source == null || destination == null)
		{
			return source == destination;
		}
		if (source.Length < length)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 10));
		}
		if (destination.Length < length)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 10));
		}
		if (source.Length != destination.Length)
		{
			return false;
		}
		for (int i = 0; i < length; i++)
		{
			if (source[i] != destination[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Builds the crypt filter dictionary.
	/// </summary>
	private PdfDictionary BuildCryptFilters()
	{
		// The inner dictionary starts empty, so each guard only skips a SetItem if an earlier one
		// in this method used the same name. The chosen values depend on KeySize: one name differs
		// between 256-bit and other sizes, and the number entry is 128 for other sizes and 32 for
		// 256-bit.
		PdfDictionary filters = new PdfDictionary();
		PdfDictionary standardFilter = new PdfDictionary();
		if (!standardFilter.ContainsKey(new PdfName(PdfNamedAction.DecryptString("", 11))))
		{
			if (KeySize != PdfEncryptionKeySize.Key256Bit)
			{
				standardFilter.SetItem(new PdfName(PdfNamedAction.DecryptString("", 11)), new PdfName(PdfNamedAction.DecryptString("", 11)));
			}
			else
			{
				standardFilter.SetItem(new PdfName(PdfNamedAction.DecryptString("", 11)), new PdfName(PdfNamedAction.DecryptString("", 11)));
			}
		}
		if (!standardFilter.ContainsKey(new PdfName(PdfNamedAction.DecryptString("", 11))))
		{
			standardFilter.SetItem(new PdfName(PdfNamedAction.DecryptString("", 11)), new PdfName(PdfNamedAction.DecryptString("", 11)));
		}
		if (!standardFilter.ContainsKey(new PdfName(PdfNamedAction.DecryptString("", 11))))
		{
			if (KeySize != PdfEncryptionKeySize.Key256Bit)
			{
				standardFilter.SetItem(new PdfName(PdfNamedAction.DecryptString("", 11)), new PdfNumber(128));
			}
			else
			{
				standardFilter.SetItem(new PdfName(PdfNamedAction.DecryptString("", 11)), new PdfNumber(32));
			}
		}
		if (!filters.ContainsKey(new PdfName(PdfNamedAction.DecryptString("", 11))))
		{
			filters.SetItem(new PdfName(PdfNamedAction.DecryptString("", 11)), standardFilter);
		}
		return filters;
	}
}
