/// <summary>
/// Implements password-based PDF standard security: it derives hashes and keys from owner and user
/// passwords, checks a supplied password against stored hashes, and encrypts or decrypts object
/// data. For 40-bit and 128-bit keys it builds MD5-derived keys and applies RC4 or AES per object;
/// for 256-bit keys it uses salted SHA-256 hashes and a random 32-byte file key wrapped with AES.
/// Setters mark the handler modified and clear isInitialized, and Initialize rebuilds hashes and
/// keys lazily when OwnerHash, UserHash or ComputeObjectKey next need them.
/// ReadEncryptionDictionary loads stored hashes and marks the handler initialized, TryApplyPassword
/// then rebuilds the key from a candidate password, and WriteEncryptionDictionary emits the current
/// settings. RC4 state lives in the instance's OwnerKey array and incremental MD5 state in the md5
/// instance, so each call overwrites that working state.
/// </summary>
internal class StandardEncryptionHandler {
	/// <summary>40 bit encryption key size.</summary>
	private const int Key40BitSize = 5;

	/// <summary>RC4 encryption key size.</summary>
	private const int Rc4KeySize = 5;

	/// <summary>The size of encryption key, used by AES-128 encryption algorithm.</summary>
	private const int Aes128KeySize = 16;

	/// <summary>The size of encryption key, used by AES-256 encryption algorithm.</summary>
	private const int Aes256KeySize = 32;

	/// <summary>Code of standard security handler.</summary>
	private const int StandardHandlerCode = 2;

	/// <summary>Code of AES algorithm.</summary>
	private const int AesAlgorithmCode = 3;

	/// <summary>Size of the RC4 state table.</summary>
	private const int Rc4StateSize = 256;

	/// <summary>Size of the salt used by AES-256 algorithm.</summary>
	private const int SaltSize = 16;

	/// <summary>Size of the SHA-256 hash.</summary>
	private const int HashSize = 32;

	/// <summary>Number of MD5 iterations used for revisions above 2.</summary>
	private const int Md5Iterations = 50;

	/// <summary>Number of RC4 iterations used for revisions above 2.</summary>
	private const int Rc4Iterations = 20;

	/// <summary>Value used for padding bytes.</summary>
	private const byte PaddingByte = 255;

	/// <summary>Number of bits in a byte.</summary>
	internal const byte BitsPerByte = 8;

	/// <summary>Permissions that allow need to be 1, and permissions that disallow need to be 0.</summary>
	private const int RequiredPermissionBits = -3904;

	/// <summary>The first 2 bits of security level need to be 0.</summary>
	private const int ReservedLowBitsMask = -4;

	/// <summary>The last 12 bits of security level.</summary>
	private const int PermissionBitsMask = 4095;

	/// <summary>True if has been initialized.</summary>
	private bool isInitialized;

	/// <summary>The MD5 cryptographic service provider.</summary>
	private System.Security.Cryptography.MD5CryptoServiceProvider md5;

	/// <summary>The RC4 state table.</summary>
	private byte[] ownerKey;

	/// <summary>The document identifier.</summary>
	private byte[] documentId;

	/// <summary>The user hash value.</summary>
	private byte[] userHash;

	/// <summary>The owner hash value.</summary>
	private byte[] ownerHash;

	/// <summary>The encryption key.</summary>
	private byte[] encryptionKey;

	/// <summary>The permissions flags.</summary>
	private LanvoDex.Security.PdfPermissionsFlags permissions;

	/// <summary>Explicit security revision.</summary>
	private int revision;

	/// <summary>True if settings have been changed.</summary>
	private bool modified;

	/// <summary>Bytes used to pad passwords.</summary>
	private static byte[] sharedKey;

	/// <summary>Object locker.</summary>
	private static object syncRoot;

	/// <summary>True if metadata should be encrypted.</summary>
	private bool encryptMetadata;

	/// <summary>The security level.</summary>
	private int permissionValue;

	/// <summary>Salt to be used to make unique object key.</summary>
	private static readonly byte[] objectKeySalt;

	/// <summary>The file key encrypted with the owner password.</summary>
	private byte[] ownerEncryptedKey;

	/// <summary>The file key encrypted with the user password.</summary>
	private byte[] userEncryptedKey;

	/// <summary>The encrypted permissions block.</summary>
	private byte[] encryptedPermissions;

	/// <summary>The random file encryption key.</summary>
	private byte[] fileKey;

	/// <summary>The salt used with the owner password.</summary>
	private byte[] ownerSalt;

	/// <summary>The salt used with the user password.</summary>
	private byte[] userSalt;

	/// <summary>Revision read from the encryption dictionary.</summary>
	private int storedRevision;

	/// <summary>Version read from the encryption dictionary.</summary>
	private int storedVersion;

	/// <summary>Gets the file identifiers array.</summary>
	public PdfArray FileIdentifiers {
		// Both entries are the same string object built from PaddingBlock, so reading this
		// property creates the default 0..15 identifier if no document id has been set yet.
		get {
			PdfFontEncoding identifier = new PdfFontEncoding(PaddingBlock);
			PdfArray identifiers = new PdfArray();
			identifiers.Add(identifier);
			identifiers.Add(identifier);
			return identifiers;
		}
	}

	/// <summary>Gets implemented security handler name.</summary>
	public string FilterName {
		get {
			return LanvoDex.Security.SecurityHandlers.Standard.ToString();
		}
	}

	/// <summary>Gets or sets encryption key size.</summary>
	public LanvoDex.Security.PdfEncryptionKeySize KeySize {
		get {
			return keySize;
		}
		set {
			// Assigning the same size does nothing; a different size forces Initialize to rebuild
			// hashes and keys and can change Revision, but permissionValue is not recomputed here.
			if (keySize != value) {
				keySize = value;
				modified = true;
				isInitialized = false;
			}
		}
	}

	/// <summary>Gets or sets encryption algorithm.</summary>
	public LanvoDex.Security.PdfEncryptionAlgorithm Algorithm {
		get {
			return algorithm;
		}
		set {
			// Unlike the other setters, this neither marks the handler modified nor clears
			// isInitialized; ComputeObjectKey and WriteEncryptionDictionary read the new value on
			// their next call.
			algorithm = value;
		}
	}

	/// <summary>Gets or sets permissions flags.</summary>
	internal LanvoDex.Security.PdfPermissionsFlags Permissions {
		get {
			return permissions;
		}
		set {
			// Forces the required bits on and the two low bits off. Example with permissions 0 at
			// the default 128-bit size: 0 | -3904 = -3904 (0xFFFFF0C0), & -4 leaves it unchanged,
			// and since Revision is 3 the & 4095 mask gives 192. The mask depends on Revision at
			// this moment, so set KeySize before Permissions.
			modified = true;
			permissions = value;
			permissionValue = (((int)permissions) | RequiredPermissionBits) & ReservedLowBitsMask;
			if (Revision > 2)
				permissionValue &= PermissionBitsMask;
			isInitialized = false;
		}
	}

	/// <summary>Gets security revision.</summary>
	public int Revision {
		get {
			// A nonzero revision field wins; otherwise 40-bit keys give revision 2 and every other
			// size gives 3.
			if (revision != 0)
				return revision;
			if (KeySize == LanvoDex.Security.PdfEncryptionKeySize.Key40Bit)
				return 2;
			return 3;
		}
	}

	/// <summary>Gets or sets user password.</summary>
	internal string UserPassword {
		get {
			return userPassword;
		}
		set {
			// Null is rejected, and password changes fail with NotSupportedException when the
			// constructor could not create the MD5 provider. Only a different value marks the
			// handler modified and clears isInitialized.
			if (value == null)
				throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
			if (Md5Provider == null)
				throw new System.NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 3));
			if (userPassword != value) {
				modified = true;
				userPassword = value;
				isInitialized = false;
			}
		}
	}

	/// <summary>Gets or sets owner password.</summary>
	internal string OwnerPassword {
		get {
			return ownerPassword;
		}
		set {
			// Same rules as UserPassword: null rejected, MD5 provider required, and only a changed
			// value triggers recomputation.
			if (value == null)
				throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
			if (Md5Provider == null)
				throw new System.NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 2));
			if (ownerPassword != value) {
				modified = true;
				ownerPassword = value;
				isInitialized = false;
			}
		}
	}

	/// <summary>Gets the document identifier, creating a default one when absent.</summary>
	protected byte[] PaddingBlock {
		get {
			// Created lazily as bytes 0 through 15; TryApplyPassword replaces it with the file
			// identifier, and both key derivation and the revision-3 owner hash feed it into MD5,
			// so FileIdentifiers and the keys use the same bytes.
			if (documentId == null) {
				documentId = new byte[16];
				for (byte i = 0; i < 16; i++)
					documentId[i] = i;
			}
			return documentId;
		}
	}

	/// <summary>Gets or sets the RC4 state table.</summary>
	protected byte[] OwnerKey {
		get {
			return ownerKey;
		}
		set {
			// Stores the reference, not a copy; InitializeRc4State and Rc4Transform rewrite this
			// array in place and index it up to 255, so it must hold at least 256 bytes.
			if (ownerKey != value)
				ownerKey = value;
		}
	}

	/// <summary>Gets MD5 provider.</summary>
	protected System.Security.Cryptography.MD5CryptoServiceProvider Md5Provider {
		get {
			return md5;
		}
	}

	/// <summary>Gets instance of encoding used.</summary>
	protected System.Text.Encoding TextEncoding {
		get {
			// Encoding.Default is platform-dependent, so PadPassword can yield different bytes for
			// non-ASCII passwords on different systems; the AES-256 methods encode with UTF-8
			// instead.
			return System.Text.Encoding.Default;
		}
	}

	/// <summary>Gets or sets encryption key that's used for encrypting objects.</summary>
	protected byte[] EncryptionKey {
		get {
			return encryptionKey;
		}
		set {
			if (encryptionKey != value)
				encryptionKey = value;
		}
	}

	/// <summary>Gets a value indicating whether a password is required.</summary>
	internal bool RequiresPassword {
		get {
			// Any nonzero permission flag or nonempty password counts, but the result is reported
			// only while encryptMetadata is true; with metadata encryption off this always returns
			// false. Example: owner password "x" with encryptMetadata false gives false.
			bool required = Permissions != 0 || ownerPassword.Length > 0 || userPassword.Length > 0;
			if (encryptMetadata)
				return required;
			return false;
		}
	}

	/// <summary>Sets metadata to be encrypted or not.</summary>
	internal bool EncryptMetadata {
		set {
			// Write-only; RequiresPassword is the only reader of this flag.
			encryptMetadata = value;
		}
	}

	/// <summary>Gets the owner hash value.</summary>
	internal byte[] OwnerHash {
		get {
			// Reading the hash runs Initialize, so after a settings change this computes new
			// MD5-based values or, for 256-bit keys, new random salts and a new file key.
			Initialize();
			return ownerHash;
		}
	}

	/// <summary>Gets the user hash value.</summary>
	internal byte[] UserHash {
		get {
			// Like OwnerHash this runs Initialize first, which fills both hashes together.
			Initialize();
			return userHash;
		}
	}

	/// <summary>Gets a value that specifies whether settings been changed or not.</summary>
	internal bool IsModified {
		get {
			// Set by any password, size or permission change; only ReadEncryptionDictionary clears
			// it, and CloneHandler copies it.
			return modified;
		}
	}

	/// <summary>Gets or sets a value indicating whether encryption is enabled.</summary>
	internal bool EncryptionEnabled {
		get {
			// Only ComputeEncryptionKey reads this: when false and Revision is above 2, four 0xFF
			// bytes extend the MD5 input, giving a different key.
			return encryptionEnabled;
		}
		set {
			encryptionEnabled = value;
		}
	}

	/// <summary>Gets or sets the bytes used to pad passwords.</summary>
	protected static byte[] SharedKey {
		get {
			return sharedKey;
		}
		set {
			// The field is static, so a value set here is the padding used by every handler, and
			// each constructor call replaces it.
			lock (syncRoot) {
				if (sharedKey != value)
					sharedKey = value;
			}
		}
	}

	/// <summary>Initialization of the <see cref="StandardEncryptionHandler" /> class.</summary>
	static StandardEncryptionHandler() {
		// The lock object must exist before any constructor assigns SharedKey.
		syncRoot = new object();
		// This salt is fed into the per-object MD5 only when Algorithm is AES.
		objectKeySalt = new byte[] { 0x00, 0x00, 0x00, 0x00 };
	}

	#region Fields

	/// <summary>User password.</summary>
	private string userPassword = string.Empty;

	/// <summary>Owner password.</summary>
	private string ownerPassword = string.Empty;

	/// <summary>Used key size.</summary>
	private LanvoDex.Security.PdfEncryptionKeySize keySize = LanvoDex.Security.PdfEncryptionKeySize.Key128Bit;

	/// <summary>Specifies encryption algorithm to be used.</summary>
	private LanvoDex.Security.PdfEncryptionAlgorithm algorithm = LanvoDex.Security.PdfEncryptionAlgorithm.RC4;

	/// <summary>A random digit generator.</summary>
	private System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();

	/// <summary>SHA256Managed cryptographic service provider.</summary>
	private System.Security.Cryptography.SHA256Managed sha256 = new System.Security.Cryptography.SHA256Managed();

	/// <summary>Value indicating whether encryption is enabled.</summary>
	private bool encryptionEnabled = true;
	#endregion

	#region Constructors

	/// <summary>Initializes a new instance of the <see cref="StandardEncryptionHandler" /> class.</summary>
	internal StandardEncryptionHandler() {
		// Field initializers have already run, so keySize is Key128Bit and the Permissions setter
		// below masks with revision 3. SharedKey is static, so this assignment affects all
		// handlers.
		SharedKey = new byte[0];
		// The 256-byte RC4 state table that every RC4 call on this instance rewrites.
		OwnerKey = new byte[256];
		EncryptMetadata = true;
		// The setter marks the handler modified, so a new handler reports IsModified true until
		// ReadEncryptionDictionary runs.
		Permissions = LanvoDex.Security.PdfPermissionsFlags.Default;
		// If creating the provider throws, the exception is swallowed and md5 stays null; password
		// setters and Initialize for non-256-bit sizes then throw NotSupportedException.
		try {
			md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		}
		catch {
		}
	}
	#endregion

	#region Internals
	internal StandardEncryptionHandler CloneHandler() {
		// MemberwiseClone shares every array with the original, so the arrays below are cloned
		// separately; fileKey, the salts and the 256-bit wrapped keys stay shared. The Permissions
		// setter always sets modified and clears isInitialized, so the last two assignments
		// restore the original flags. documentId, ownerKey, userHash and ownerHash are cloned
		// without null checks, so the hashes and identifier must exist before cloning.
		StandardEncryptionHandler clone = MemberwiseClone() as StandardEncryptionHandler;
		clone.KeySize = keySize;
		clone.OwnerPassword = OwnerPassword;
		clone.UserPassword = UserPassword;
		clone.Permissions = Permissions;
		clone.documentId = documentId.Clone() as byte[];
		clone.ownerKey = ownerKey.Clone() as byte[];
		clone.revision = revision;
		if (encryptionKey != null)
			clone.encryptionKey = encryptionKey.Clone() as byte[];
		clone.ownerKey = ownerKey.Clone() as byte[];
		clone.userHash = userHash.Clone() as byte[];
		clone.ownerHash = ownerHash.Clone() as byte[];
		clone.isInitialized = isInitialized;
		clone.modified = modified;
		return clone;
	}

	/// <summary>Loads settings from the provided encryption dictionary.</summary>
	internal void ReadEncryptionDictionary(PdfDictionary dictionary) {
		int keyLength = 0;
		if (dictionary == null)
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));

		// The filter entry must be a name equal to the expected handler name; otherwise
		// PdfDocumentException is thrown with the found name appended.
		IPdfPrimitive filterObject = PdfObjectConverter.vnw(dictionary.fvb(LanvoDex.Actions.PdfNamedAction.b("", 6)));
		PdfName filter = filterObject as PdfName;
		if (filter.svf() != LanvoDex.Actions.PdfNamedAction.b("", 6))
			throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 6) + filter.svf());

		// The raw integer is kept in permissionValue for key derivation and writing, while
		// permissions keeps only the bits in 3903 (0xF3F).
		permissionValue = dictionary.fvq(LanvoDex.Actions.PdfNamedAction.b("", 6));
		permissions = (LanvoDex.Security.PdfPermissionsFlags)(permissionValue & 3903);
		// keySize briefly holds the raw integer cast to the enum and is normalized from keyLength
		// below; storedRevision and storedVersion are kept so WriteEncryptionDictionary writes
		// them back.
		keySize = (LanvoDex.Security.PdfEncryptionKeySize)dictionary.fvq(LanvoDex.Actions.PdfNamedAction.b("", 6));
		storedRevision = dictionary.fvq(LanvoDex.Actions.PdfNamedAction.b("", 6));
		storedVersion = dictionary.fvq(LanvoDex.Actions.PdfNamedAction.b("", 6));

		// When the raw size value is 4 it must equal a second integer entry, otherwise loading
		// fails.
		if ((int)keySize == 4 && (int)keySize != dictionary.fvq(LanvoDex.Actions.PdfNamedAction.b("", 6)))
			throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));

		// A raw value of 5 carries three extra byte strings: the owner- and user-wrapped file keys
		// and the encrypted permissions block used by the 256-bit path.
		if ((int)keySize == 5) {
			ownerEncryptedKey = dictionary.fvp(LanvoDex.Actions.PdfNamedAction.b("", 6)).hru();
			userEncryptedKey = dictionary.fvp(LanvoDex.Actions.PdfNamedAction.b("", 6)).hru();
			encryptedPermissions = dictionary.fvp(LanvoDex.Actions.PdfNamedAction.b("", 6)).hru();
		}

		// These stored hashes are what the password checks compare against; Initialize will not
		// replace them because isInitialized is set at the end.
		ownerHash = dictionary.fvp(LanvoDex.Actions.PdfNamedAction.b("", 6)).hru();
		userHash = dictionary.fvp(LanvoDex.Actions.PdfNamedAction.b("", 6)).hru();

		// An explicit length entry wins; otherwise the length follows the raw size value: 40 for
		// Key40Bit, 128 for Key128Bit and 256 for anything else.
		if (dictionary.fvm(LanvoDex.Actions.PdfNamedAction.b("", 6)))
			keyLength = dictionary.fvq(LanvoDex.Actions.PdfNamedAction.b("", 6));
		else if (keySize == LanvoDex.Security.PdfEncryptionKeySize.Key40Bit)
			keyLength = 40;
		else if (keySize == LanvoDex.Security.PdfEncryptionKeySize.Key128Bit)
			keyLength = 128;
		else
			keyLength = 256;

		// A 128-bit length with an integer below 4 selects RC4; exactly 4 reads the nested crypt
		// filter and picks AES unless its method name equals the compared name. The 40-bit and
		// 256-bit branches leave algorithm unchanged, and any other length, or 128 with the
		// integer above 4, lands in the 256-bit branch.
		if (keyLength == 128 && dictionary.fvq(LanvoDex.Actions.PdfNamedAction.b("", 6)) < 4) {
			keySize = LanvoDex.Security.PdfEncryptionKeySize.Key128Bit;
			algorithm = LanvoDex.Security.PdfEncryptionAlgorithm.RC4;
		} else if (keyLength == 128 && dictionary.fvq(LanvoDex.Actions.PdfNamedAction.b("", 6)) == 4) {
			keySize = LanvoDex.Security.PdfEncryptionKeySize.Key128Bit;
			PdfDictionary cryptFilters = dictionary.fvb(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfDictionary;
			PdfDictionary standardFilter = cryptFilters.fvb(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfDictionary;
			PdfName method = standardFilter.fva(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 6))) as PdfName;
			if (method.svf() != LanvoDex.Actions.PdfNamedAction.b("", 6))
				algorithm = LanvoDex.Security.PdfEncryptionAlgorithm.AES;
			else
				algorithm = LanvoDex.Security.PdfEncryptionAlgorithm.RC4;
		} else if (keyLength == 40) {
			keySize = LanvoDex.Security.PdfEncryptionKeySize.Key40Bit;
		} else {
			keySize = LanvoDex.Security.PdfEncryptionKeySize.Key256Bit;
		}

		// Example: a stored length of 64 becomes Key256Bit and then fails here because 64 is not
		// 256; a stored length of 0 also becomes Key256Bit but skips this validation.
		if (keyLength != 0) {
			if (keySize == LanvoDex.Security.PdfEncryptionKeySize.Key40Bit && keyLength != 40)
				throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
			if (keySize == LanvoDex.Security.PdfEncryptionKeySize.Key128Bit && keyLength != 128)
				throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
			if (keySize == LanvoDex.Security.PdfEncryptionKeySize.Key256Bit && keyLength != 256)
				throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}

		// Marking initialized keeps Initialize from replacing the loaded hashes; modified is false
		// so that reading alone is not a change.
		isInitialized = true;
		modified = false;
	}

	/// <summary>Checks the password against the stored hashes and keeps it on success.</summary>
	internal bool TryApplyPassword(string password, PdfFontEncoding fileId) {
		if (password == null)
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		if (fileId == null)
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));

		bool result = false;
		// documentId is swapped for the file identifier because key derivation and the revision-3
		// owner hash hash it; it is kept on success and restored on failure.
		byte[] previousId = documentId;
		documentId = fileId.hru().Clone() as byte[];
		// Owner is tried first; CheckUserPassword recovers and verifies the owner password itself,
		// so a user match also sets ownerPassword. Both paths assign backing fields directly,
		// leaving modified and isInitialized untouched.
		if (CheckOwnerPassword(password)) {
			ownerPassword = password;
			result = true;
		} else if (CheckUserPassword(password)) {
			userPassword = password;
			result = true;
		} else {
			// The failed checks leave a key derived from the wrong password in encryptionKey; it
			// is cleared here.
			encryptionKey = null;
			result = false;
		}
		if (!result)
			documentId = previousId;
		return result;
	}

	/// <summary>Encrypts or decrypts the data of the object with the given number.</summary>
	internal byte[] ComputeObjectKey(long objectNumber, byte[] data, bool encrypt) {
		if (data == null)
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));

		// 256-bit keys skip Initialize and per-object derivation: every object uses fileKey, which
		// exists only after Initialize has run (for example through OwnerHash) or a password check
		// has unwrapped it.
		if (KeySize == LanvoDex.Security.PdfEncryptionKeySize.Key256Bit) {
			if (encrypt)
				return AesEncryptWithFileKey(data);
			return AesDecryptWithFileKey(data);
		}

		Initialize();
		// Generation is fixed at 0, so only the object number varies, and only its low 24 bits are
		// used. Example: object 0x012345 contributes bytes 45 23 01.
		int generation = 0;
		int keyLength = 0;
		byte[] objectKey = null;
		// 40-bit key: 5 key bytes + 3 object bytes + 2 generation bytes = 10 bytes, hashed by
		// HashObjectKey into a 16-byte MD5 digest; keyLength stays 10, so RC4 uses the first 10
		// digest bytes.
		if (EncryptionKey.Length == 5) {
			objectKey = new byte[EncryptionKey.Length + 5];
			int count = EncryptionKey.Length;
			for (int i = 0; i < count; i++)
				objectKey[i] = EncryptionKey[i];
			int index = EncryptionKey.Length - 1;
			objectKey[++index] = (byte)objectNumber;
			objectKey[++index] = (byte)(objectNumber >> 8);
			objectKey[++index] = (byte)(objectNumber >> 16);
			objectKey[++index] = (byte)generation;
			objectKey[++index] = (byte)(generation >> 8);
			keyLength = objectKey.Length;
			objectKey = HashObjectKey(objectKey);
		} else {
			// Other sizes stream the key, the 5 object bytes and, for AES, the salt into the md5
			// instance after resetting it; the empty final block closes the hash. Example: a
			// 16-byte key hashes 21 bytes, or 25 with the AES salt, and the full 16-byte digest is
			// the key.
			objectKey = new byte[5];
			Md5Provider.Initialize();
			int index = -1;
			objectKey[++index] = (byte)objectNumber;
			objectKey[++index] = (byte)(objectNumber >> 8);
			objectKey[++index] = (byte)(objectNumber >> 16);
			objectKey[++index] = (byte)generation;
			objectKey[++index] = (byte)(generation >> 8);
			Md5Provider.TransformBlock(EncryptionKey, 0, EncryptionKey.Length, EncryptionKey, 0);
			Md5Provider.TransformBlock(objectKey, 0, objectKey.Length, objectKey, 0);
			if (Algorithm == LanvoDex.Security.PdfEncryptionAlgorithm.AES)
				Md5Provider.TransformBlock(objectKeySalt, 0, objectKeySalt.Length, objectKeySalt, 0);
			Md5Provider.TransformFinalBlock(objectKey, 0, 0);
			objectKey = Md5Provider.Hash;
			keyLength = objectKey.Length;
		}

		// Limits RC4 to the intended key bytes; any algorithm other than AES goes to RC4, and for
		// AES the encrypt flag picks the direction.
		keyLength = System.Math.Min(keyLength, objectKey.Length);
		if (Algorithm != LanvoDex.Security.PdfEncryptionAlgorithm.AES)
			return Rc4Transform(data, objectKey, keyLength);
		if (encrypt)
			return AesEncrypt(data, objectKey);
		return AesDecrypt(data, objectKey);
	}

	/// <summary>Writes the encryption settings into the dictionary.</summary>
	internal void WriteEncryptionDictionary(PdfDictionary dictionary) {
		dictionary.fva(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
		// permissionValue is written as the Permissions setter or ReadEncryptionDictionary left
		// it, not recomputed.
		dictionary.fva(LanvoDex.Actions.PdfNamedAction.b("", 18), permissionValue);
		// Reading OwnerHash and UserHash runs Initialize, so the written hashes match the current
		// passwords; for 256-bit keys a settings change also creates new salts and a new file key
		// here.
		dictionary.fvj(LanvoDex.Actions.PdfNamedAction.b("", 18), new PdfFontEncoding(OwnerHash));
		dictionary.fvj(LanvoDex.Actions.PdfNamedAction.b("", 18), new PdfFontEncoding(UserHash));
		// Bits are bytes times 8: 5, 16 or 32 bytes give 40, 128 or 256.
		dictionary.fva(LanvoDex.Actions.PdfNamedAction.b("", 18), GetKeyByteCount() * BitsPerByte);

		// AES or 256-bit output also writes crypt filter entries; positive stored revision and
		// version are written back, otherwise both default to the numeric keySize plus 2.
		if (algorithm == LanvoDex.Security.PdfEncryptionAlgorithm.AES || KeySize == LanvoDex.Security.PdfEncryptionKeySize.Key256Bit) {
			if (storedRevision > 0)
				dictionary.fva(LanvoDex.Actions.PdfNamedAction.b("", 18), storedRevision);
			else
				dictionary.fva(LanvoDex.Actions.PdfNamedAction.b("", 18), (int)keySize + 2);

			if (storedVersion > 0)
				dictionary.fva(LanvoDex.Actions.PdfNamedAction.b("", 18), storedVersion);
			else
				dictionary.fva(LanvoDex.Actions.PdfNamedAction.b("", 18), (int)keySize + 2);

			dictionary.fva(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
			dictionary.fva(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
			dictionary.fvj(LanvoDex.Actions.PdfNamedAction.b("", 18), new PdfDictionary(CreateCryptFilters()));

			// Only 256-bit keys add the wrapped file keys and the permissions block, which come
			// from Initialize (run by the hash reads above) or from ReadEncryptionDictionary.
			if (KeySize == LanvoDex.Security.PdfEncryptionKeySize.Key256Bit) {
				dictionary.fvj(LanvoDex.Actions.PdfNamedAction.b("", 18), new PdfFontEncoding(ownerEncryptedKey));
				dictionary.fvj(LanvoDex.Actions.PdfNamedAction.b("", 18), new PdfFontEncoding(userEncryptedKey));
				dictionary.fvj(LanvoDex.Actions.PdfNamedAction.b("", 18), new PdfFontEncoding(encryptedPermissions));
			}
		} else {
			// RC4 defaults: revision is the numeric keySize plus 1 and version is the numeric
			// keySize itself.
			if (storedRevision > 0)
				dictionary.fva(LanvoDex.Actions.PdfNamedAction.b("", 18), storedRevision);
			else
				dictionary.fva(LanvoDex.Actions.PdfNamedAction.b("", 18), (int)keySize + 1);

			if (storedVersion > 0)
				dictionary.fva(LanvoDex.Actions.PdfNamedAction.b("", 18), storedVersion);
			else
				dictionary.fva(LanvoDex.Actions.PdfNamedAction.b("", 18), (int)keySize);
		}

		dictionary.fvf(false);
	}

	/// <summary>Gets the number of bytes in the encryption key.</summary>
	protected internal int GetKeyByteCount() {
		// 40-bit gives 5 bytes, 128-bit gives 16, and any other size 32; used to cut derived keys
		// and to write the key length.
		if (KeySize == LanvoDex.Security.PdfEncryptionKeySize.Key40Bit)
			return 5;
		if (KeySize == LanvoDex.Security.PdfEncryptionKeySize.Key128Bit)
			return 16;
		return 32;
	}

	/// <summary>Converts the password to bytes and pads it to 32 bytes.</summary>
	private byte[] PadPassword(string password) {
		if (password == null)
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		// The encoded bytes are then padded, or cut, to exactly 32 by PadBytes.
		byte[] bytes = TextEncoding.GetBytes(password);
		return PadBytes(bytes);
	}

	/// <summary>Pads the data to 32 bytes with the shared padding bytes.</summary>
	private byte[] PadBytes(byte[] data) {
		if (data == null)
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		// Example: a 3-byte password keeps its 3 bytes and takes the first 29 SharedKey bytes; a
		// 40-byte input is cut to its first 32 with nothing appended; empty input is all
		// SharedKey. SharedKey must hold at least 32 - length bytes for the second copy.
		byte[] result = new byte[32];
		int length = data.Length;
		if (length > 0)
			System.Array.Copy(data, 0, result, 0, System.Math.Min(length, 32));
		if (length < 32)
			System.Array.Copy(SharedKey, 0, result, length, 32 - length);
		return result;
	}

	/// <summary>Encrypts the data with RC4 using the whole key.</summary>
	private byte[] Rc4Encrypt(byte[] data, byte[] key) {
		// Uses every byte of the key, unlike ComputeObjectKey, which passes a shorter length.
		return Rc4Transform(data, key, key.Length);
	}

	/// <summary>Transforms the data with RC4.</summary>
	private byte[] Rc4Transform(byte[] data, byte[] key, int keyLength) {
		// InitializeRc4State runs the key schedule into OwnerKey, then each output byte is the
		// data byte XOR the next keystream byte. Encrypting and decrypting are the same operation,
		// which CheckUserPassword relies on to undo ComputeUserHash. OwnerKey is overwritten on
		// every call.
		byte[] result = new byte[data.Length];
		InitializeRc4State(key, keyLength);
		int length = data.Length;
		int x = 0;
		int y = 0;
		for (int index = 0; index < length; index++) {
			x = (x + 1) % 256;
			y = (y + OwnerKey[x]) % 256;
			byte temp = OwnerKey[x];
			OwnerKey[x] = OwnerKey[y];
			OwnerKey[y] = temp;
			int position = (OwnerKey[x] + OwnerKey[y]) % 256;
			result[index] = (byte)(data[index] ^ OwnerKey[position]);
		}
		return result;
	}

	/// <summary>Encrypts the data with AES.</summary>
	private byte[] AesEncrypt(byte[] data, byte[] key) {
		// A fresh random IV is created per call; the result is the transformer output for the data
		// followed by its final block.
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		byte[] buffer = null;
		byte[] iv = CreateInitializationVector();
		CryptoTransformer transformer = new CryptoTransformer(key, iv, true);
		int size = transformer.achc(data.Length);
		buffer = new byte[size];
		transformer.achc(data, 0, data.Length, buffer, 0);
		stream.Write(buffer, 0, buffer.Length);
		size = transformer.achc();
		buffer = new byte[size];
		transformer.achd(buffer);
		stream.Write(buffer, 0, buffer.Length);
		stream.Close();
		return stream.ToArray();
	}

	/// <summary>Decrypts the data with AES; the first 16 bytes are the initialization vector.</summary>
	private byte[] AesDecrypt(byte[] data, byte[] key) {
		// The first 16 bytes are taken as the IV; input shorter than 16 bytes yields an empty
		// array. Example: 10 bytes of input copy 10 IV bytes, offset 10 is not 16, and nothing is
		// decrypted.
		byte[] buffer = null;
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		byte[] iv = new byte[16];
		int remaining = data.Length;
		int offset = 0;
		int count = System.Math.Min(iv.Length - offset, remaining);
		System.Array.Copy(data, 0, iv, offset, count);
		remaining -= count;
		offset += count;

		if (offset == iv.Length) {
			CryptoTransformer transformer = new CryptoTransformer(key, iv, false);
			int size = transformer.achc(remaining);
			buffer = new byte[size];
			transformer.achc(data, offset, remaining, buffer, 0);
			stream.Write(buffer, 0, buffer.Length);
			size = transformer.achc();
			buffer = new byte[size];
			// The count returned for the final block decides how many of its bytes are kept, so
			// only that many are written.
			remaining = transformer.achd(buffer);
			if (buffer.Length == remaining) {
				stream.Write(buffer, 0, buffer.Length);
			} else {
				byte[] tail = new byte[remaining];
				System.Array.Copy(buffer, 0, tail, 0, remaining);
				stream.Write(tail, 0, tail.Length);
			}
		}

		stream.Close();
		return stream.ToArray();
	}

	/// <summary>Encrypts the data with AES using the file key.</summary>
	private byte[] AesEncryptWithFileKey(byte[] data) {
		// fileKey must already be set by Initialize or DecryptFileKey; it is the 32-byte AES-256
		// key.
		return AesEncrypt(data, fileKey);
	}

	/// <summary>Decrypts the data with AES using the file key.</summary>
	private byte[] AesDecryptWithFileKey(byte[] data) {
		return AesDecrypt(data, fileKey);
	}

	/// <summary>Creates a random initialization vector.</summary>
	private byte[] CreateInitializationVector() {
		// One AES block of bytes from the cryptographic random generator.
		byte[] iv = new byte[16];
		random.GetBytes(iv);
		return iv;
	}

	/// <summary>Initializes the RC4 state table with the key.</summary>
	private void InitializeRc4State(byte[] key, int keyLength) {
		// The key's first keyLength bytes repeat to fill 256 positions, the table starts as
		// 0..255, then each position i swaps with j = (j + S[i] + K[i]) mod 256. keyLength must be
		// between 1 and key.Length. Example: keyLength 10 repeats bytes 0..9 twenty-five times
		// plus six more.
		byte[] keyStream = new byte[256];
		for (int i = 0; i < 256; i++) {
			keyStream[i] = key[i % keyLength];
			OwnerKey[i] = (byte)i;
		}
		int j = 0;
		for (int i = 0; i < 256; i++) {
			j = (j + OwnerKey[i] + keyStream[i]) % 256;
			byte temp = OwnerKey[i];
			OwnerKey[i] = OwnerKey[j];
			OwnerKey[j] = temp;
		}
	}

	/// <summary>Computes the user hash value for RC4 encryption.</summary>
	private byte[] ComputeUserHash() {
		// An empty user password falls back to the owner password. Example: user "" and owner
		// "abc" derive the key from "abc".
		string password;
		if (UserPassword == null || UserPassword.Length == 0)
			password = OwnerPassword;
		else
			password = UserPassword;

		// The padded owner password is RC4-encrypted under the chosen password's key; above
		// revision 2 it is re-encrypted 19 more times with the key XORed with 1 through 19.
		// CheckUserPassword reverses these passes to recover the owner password.
		byte[] key = ComputePasswordKey(password);
		byte[] paddedOwner = PadPassword(OwnerPassword);
		byte[] result = Rc4Transform(paddedOwner, key, key.Length);
		if (Revision > 2) {
			for (byte i = 1; i < 20; i++) {
				byte[] iterationKey = XorBytes(key, i);
				result = Rc4Transform(result, iterationKey, iterationKey.Length);
			}
		}
		return result;
	}

	/// <summary>Creates the user hash value for AES-256 encryption.</summary>
	private byte[] CreateUserHashAes256() {
		// The 16 random salt bytes split into 8 validation bytes and 8 key bytes. The hash covers
		// the NFKC-normalized UTF-8 password, the validation salt and all of ownerHash, so
		// ownerHash must be created first. Result: 32-byte hash + 8 + 8 = 48 bytes.
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		userSalt = new byte[16];
		random.GetBytes(userSalt);
		byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(userPassword.Normalize(System.Text.NormalizationForm.FormKC));
		System.Array.Copy(userSalt, 0, validationSalt, 0, 8);
		System.Array.Copy(userSalt, 8, keySalt, 0, 8);
		byte[] input = new byte[passwordBytes.Length + validationSalt.Length + ownerHash.Length];
		System.Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
		System.Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);
		System.Array.Copy(ownerHash, 0, input, passwordBytes.Length + validationSalt.Length, ownerHash.Length);
		byte[] hash = sha256.ComputeHash(input);
		byte[] result = new byte[hash.Length + validationSalt.Length + keySalt.Length];
		System.Array.Copy(hash, 0, result, 0, hash.Length);
		System.Array.Copy(validationSalt, 0, result, hash.Length, validationSalt.Length);
		System.Array.Copy(keySalt, 0, result, hash.Length + validationSalt.Length, keySalt.Length);
		return result;
	}

	/// <summary>Encrypts the file key with the key derived from the user password.</summary>
	private byte[] CreateUserEncryptedKey() {
		// The wrapping key is SHA-256 over the UTF-8 password, the key salt and ownerHash. AES-256
		// CBC with a zero IV and no padding turns the 32-byte fileKey into exactly two 16-byte
		// blocks, so userSalt and fileKey must be set first.
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(userPassword);
		System.Array.Copy(userSalt, 0, validationSalt, 0, 8);
		System.Array.Copy(userSalt, 8, keySalt, 0, 8);
		byte[] input = new byte[passwordBytes.Length + validationSalt.Length + ownerHash.Length];
		System.Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
		System.Array.Copy(keySalt, 0, input, passwordBytes.Length, validationSalt.Length);
		System.Array.Copy(ownerHash, 0, input, passwordBytes.Length + validationSalt.Length, ownerHash.Length);
		byte[] hash = sha256.ComputeHash(input);
		System.Security.Cryptography.Rijndael cipher = System.Security.Cryptography.Rijndael.Create();
		cipher.Mode = System.Security.Cryptography.CipherMode.CBC;
		cipher.KeySize = 256;
		cipher.Key = hash;
		cipher.IV = new byte[16];
		cipher.Padding = System.Security.Cryptography.PaddingMode.None;
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(stream, cipher.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
		cryptoStream.Write(fileKey, 0, fileKey.Length);
		cryptoStream.Close();
		stream.Close();
		return stream.ToArray();
	}

	/// <summary>Derives an RC4 key from the password.</summary>
	private byte[] ComputePasswordKey(string password) {
		// MD5 of the 32-byte padded password, rehashed 50 more times above revision 2 (each round
		// hashes the previous 16-byte digest), then cut to GetKeyByteCount bytes.
		byte[] padded = PadPassword(password);
		System.Security.Cryptography.MD5CryptoServiceProvider hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();
		hasher.ComputeHash(padded);
		if (Revision > 2) {
			for (int i = 0; i < 50; i++) {
				byte[] hash = hasher.Hash;
				hasher.ComputeHash(hash);
			}
		}
		byte[] key = new byte[GetKeyByteCount()];
		System.Array.Copy(hasher.Hash, key, key.Length);
		hasher.Clear();
		return key;
	}

	/// <summary>Decrypts the file key with the key derived from the password.</summary>
	private void DecryptFileKey(string password) {
		// With userSalt set, the hash covers password, key salt and the first 48 bytes of
		// ownerHash and unwraps userEncryptedKey; otherwise, with ownerSalt set, it covers
		// password and key salt only and unwraps ownerEncryptedKey. userSalt takes priority when
		// both are set.
		byte[] hash = null;
		byte[] encryptedKey = null;
		if (userSalt != null) {
			byte[] validationSalt = new byte[8];
			byte[] keySalt = new byte[8];
			byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(password);
			byte[] hashPrefix = new byte[48];
			System.Array.Copy(ownerHash, 0, hashPrefix, 0, 48);
			System.Array.Copy(userSalt, 0, validationSalt, 0, 8);
			System.Array.Copy(userSalt, 8, keySalt, 0, 8);
			byte[] input = new byte[passwordBytes.Length + validationSalt.Length + hashPrefix.Length];
			System.Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			System.Array.Copy(keySalt, 0, input, passwordBytes.Length, keySalt.Length);
			System.Array.Copy(hashPrefix, 0, input, passwordBytes.Length + validationSalt.Length, hashPrefix.Length);
			hash = sha256.ComputeHash(input);
			encryptedKey = userEncryptedKey;
		} else if (ownerSalt != null) {
			byte[] validationSalt = new byte[8];
			byte[] keySalt = new byte[8];
			byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(password);
			System.Array.Copy(ownerSalt, 0, validationSalt, 0, 8);
			System.Array.Copy(ownerSalt, 8, keySalt, 0, 8);
			byte[] input = new byte[passwordBytes.Length + keySalt.Length];
			System.Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			System.Array.Copy(keySalt, 0, input, passwordBytes.Length, keySalt.Length);
			hash = sha256.ComputeHash(input);
			encryptedKey = ownerEncryptedKey;
		}

		// Same AES-256 CBC, zero-IV, no-padding setup as the wrapping methods but with a
		// decryptor; the output replaces fileKey whether or not the password matched.
		System.Security.Cryptography.Rijndael cipher = System.Security.Cryptography.Rijndael.Create();
		cipher.Mode = System.Security.Cryptography.CipherMode.CBC;
		cipher.KeySize = 256;
		cipher.Key = hash;
		cipher.IV = new byte[16];
		cipher.Padding = System.Security.Cryptography.PaddingMode.None;
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(stream, cipher.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
		cryptoStream.Write(encryptedKey, 0, encryptedKey.Length);
		cryptoStream.Close();
		stream.Close();
		fileKey = stream.ToArray();
	}

	/// <summary>Returns a copy of the data with every byte combined with the value by XOR.</summary>
	private byte[] XorBytes(byte[] data, byte value) {
		if (data == null)
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
		// Example: bytes 01 02 XOR 3 give 02 01; the input array is left unchanged.
		byte[] result = new byte[data.Length];
		int length = data.Length;
		for (int i = 0; i < length; i++)
			result[i] = (byte)(data[i] ^ value);
		return result;
	}

	/// <summary>Computes the encryption key from the password and the hash value.</summary>
	private byte[] ComputeEncryptionKey(string password, byte[] hashValue) {
		if (password == null)
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		if (hashValue == null)
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));

		// MD5 input: padded password (32 bytes), the given hash, permissionValue as 4
		// little-endian bytes, then the document id; with a 32-byte hash and default id that is 84
		// bytes. Example: permissionValue 192 adds C0 00 00 00.
		byte[] padded = PadPassword(password);
		System.Collections.Generic.List<byte> buffer = new System.Collections.Generic.List<byte>();
		buffer.AddRange(padded);
		buffer.AddRange(hashValue);
		byte[] permissionBytes = new byte[] { (byte)permissionValue, (byte)(permissionValue >> 8), (byte)(permissionValue >> 16), (byte)(permissionValue >> 24) };
		buffer.AddRange(permissionBytes);
		buffer.AddRange(PaddingBlock);
		if (Revision > 2 && !EncryptionEnabled) {
			buffer.Add((byte)255);
			buffer.Add((byte)255);
			buffer.Add((byte)255);
			buffer.Add((byte)255);
		}

		byte[] input = buffer.ToArray();
		if (Md5Provider == null)
			throw new System.NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 7));

		// Hashed and rehashed as in ComputePasswordKey, then cut to the key size; the result is
		// both stored in EncryptionKey and returned.
		System.Security.Cryptography.MD5CryptoServiceProvider hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();
		hasher.ComputeHash(input);
		if (Revision > 2) {
			for (int i = 0; i < 50; i++) {
				byte[] hash = hasher.Hash;
				hasher.ComputeHash(hash);
			}
		}

		EncryptionKey = new byte[GetKeyByteCount()];
		System.Array.Copy(hasher.Hash, EncryptionKey, EncryptionKey.Length);
		return EncryptionKey;
	}

	/// <summary>Creates a new random file key.</summary>
	private void GenerateFileKey() {
		// A new random 32-byte key; with 256-bit keys it encrypts every object directly.
		fileKey = new byte[32];
		random.GetBytes(fileKey);
	}

	/// <summary>Computes the owner hash value for the current revision.</summary>
	private byte[] ComputeOwnerHash() {
		byte[] result = null;
		// Only revision 2 uses the single-pass form; every other revision, including 4 and above,
		// uses the revision-3 routine.
		if (Revision != 2)
			result = ComputeOwnerHashRevision3();
		else
			result = ComputeOwnerHashRevision2();
		return result;
	}

	/// <summary>Creates the owner hash value for AES-256 encryption.</summary>
	private byte[] CreateOwnerHashAes256() {
		// Owner variant: random 16-byte ownerSalt split as for the user hash, but SHA-256 covers
		// only the UTF-8 password and the validation salt. Result is 48 bytes, and the user hash
		// then hashes it.
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		ownerSalt = new byte[16];
		random.GetBytes(ownerSalt);
		byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(ownerPassword);
		System.Array.Copy(ownerSalt, 0, validationSalt, 0, 8);
		System.Array.Copy(ownerSalt, 8, keySalt, 0, 8);
		byte[] input = new byte[passwordBytes.Length + validationSalt.Length];
		System.Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
		System.Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);
		byte[] hash = sha256.ComputeHash(input);
		byte[] result = new byte[hash.Length + validationSalt.Length + keySalt.Length];
		System.Array.Copy(hash, 0, result, 0, hash.Length);
		System.Array.Copy(validationSalt, 0, result, hash.Length, validationSalt.Length);
		System.Array.Copy(keySalt, 0, result, hash.Length + validationSalt.Length, keySalt.Length);
		return result;
	}

	/// <summary>Encrypts the file key with the key derived from the owner password.</summary>
	private byte[] CreateOwnerEncryptedKey() {
		// Wrapping key is SHA-256 of password plus key salt; fileKey is wrapped into two AES
		// blocks as in CreateUserEncryptedKey. ownerSalt and fileKey must already be set, as
		// Initialize arranges.
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(ownerPassword);
		System.Array.Copy(ownerSalt, 0, validationSalt, 0, 8);
		System.Array.Copy(ownerSalt, 8, keySalt, 0, 8);
		byte[] input = new byte[passwordBytes.Length + keySalt.Length];
		System.Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
		System.Array.Copy(keySalt, 0, input, passwordBytes.Length, keySalt.Length);
		byte[] hash = sha256.ComputeHash(input);
		System.Security.Cryptography.Rijndael cipher = System.Security.Cryptography.Rijndael.Create();
		cipher.Mode = System.Security.Cryptography.CipherMode.CBC;
		cipher.KeySize = 256;
		cipher.Key = hash;
		cipher.IV = new byte[16];
		cipher.Padding = System.Security.Cryptography.PaddingMode.None;
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(stream, cipher.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
		cryptoStream.Write(fileKey, 0, fileKey.Length);
		cryptoStream.Close();
		stream.Close();
		return stream.ToArray();
	}

	/// <summary>Creates the encrypted permissions block.</summary>
	private byte[] CreateEncryptedPermissions() {
		// The 16-byte block holds permissionValue as 4 little-endian bytes, four 0xFF bytes, then
		// 8 fixed bytes; it is encrypted as one AES-256 ECB block under fileKey without padding,
		// so exactly 16 bytes come out.
		byte[] block = new byte[16];
		byte[] permissionBytes = new byte[] { (byte)permissionValue, (byte)(permissionValue >> 8), (byte)(permissionValue >> 16), (byte)(permissionValue >> 24) };
		System.Array.Copy(permissionBytes, 0, block, 0, permissionBytes.Length);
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
		System.Security.Cryptography.Rijndael cipher = System.Security.Cryptography.Rijndael.Create();
		cipher.Mode = System.Security.Cryptography.CipherMode.ECB;
		cipher.KeySize = 256;
		cipher.Key = fileKey;
		cipher.IV = new byte[16];
		cipher.Padding = System.Security.Cryptography.PaddingMode.None;
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(stream, cipher.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
		cryptoStream.Write(block, 0, block.Length);
		cryptoStream.Close();
		stream.Close();
		return stream.ToArray();
	}

	/// <summary>Computes the owner hash value for revision 2.</summary>
	private byte[] ComputeOwnerHashRevision2() {
		// Revision 2: the padded empty string, 32 SharedKey bytes, RC4-encrypted with the full
		// EncryptionKey, giving 32 bytes.
		if (EncryptionKey == null)
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
		byte[] padded = PadPassword(string.Empty);
		byte[] result = Rc4Encrypt(padded, EncryptionKey);
		return result;
	}

	/// <summary>Computes the owner hash value for revision 3 and later.</summary>
	private byte[] ComputeOwnerHashRevision3() {
		if (EncryptionKey == null)
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));

		System.Collections.Generic.List<byte> buffer = new System.Collections.Generic.List<byte>();
		// MD5 of the padded empty string plus the document id (48 bytes), RC4 once with the key
		// and 19 more times with key XOR 1..19; PadBytes then appends 16 SharedKey bytes, so only
		// the first 16 bytes depend on the key, matching the 16-byte comparison in
		// CheckOwnerPassword.
		byte[] padded = PadPassword(string.Empty);
		buffer.AddRange(padded);
		buffer.AddRange(PaddingBlock);
		byte[] input = buffer.ToArray();
		System.Security.Cryptography.MD5CryptoServiceProvider hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hash = hasher.ComputeHash(input);
		byte[] digest = new byte[16];
		System.Array.Copy(hash, 0, digest, 0, digest.Length);
		byte[] result = Rc4Encrypt(digest, EncryptionKey);
		for (byte i = 1; i < 20; i++) {
			byte[] key = XorBytes(EncryptionKey, i);
			result = Rc4Transform(result, key, key.Length);
		}
		return PadBytes(result);
	}

	/// <summary>Computes the hash values and keys if not done yet.</summary>
	private void Initialize() {
		// Returns at once after a build or a load; every setter that changes passwords, size or
		// permissions clears the flag.
		if (isInitialized)
			return;

		if (KeySize == LanvoDex.Security.PdfEncryptionKeySize.Key256Bit) {
			// Order matters: the owner hash must exist before the user hash, which hashes it, and
			// fileKey before the wrapped keys and permissions block. Each run draws new salts and
			// a new file key.
			ownerHash = CreateOwnerHashAes256();
			userHash = CreateUserHashAes256();
			GenerateFileKey();
			ownerEncryptedKey = CreateOwnerEncryptedKey();
			userEncryptedKey = CreateUserEncryptedKey();
			encryptedPermissions = CreateEncryptedPermissions();
		} else {
			if (Md5Provider == null)
				throw new System.NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 19));
			// User hash first, then the key from the owner password and that hash, then the owner
			// hash, which RC4-encrypts with that new key.
			userHash = ComputeUserHash();
			encryptionKey = ComputeEncryptionKey(OwnerPassword, userHash);
			ownerHash = ComputeOwnerHash();
		}

		isInitialized = true;
	}

	/// <summary>Hashes the object key data with MD5 and truncates it when needed.</summary>
	private byte[] HashObjectKey(byte[] data) {
		// Inputs over 16 bytes are cut to min(key bytes + 5, 16); ComputeObjectKey passes 10
		// bytes, so it receives the full 16-byte digest.
		if (data == null)
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
		int length = data.Length;
		byte[] hash = Md5Provider.ComputeHash(data);
		byte[] result = hash;
		if (length > 16) {
			int size = System.Math.Min(GetKeyByteCount() + 5, 16);
			result = new byte[size];
			System.Array.Copy(hash, 0, result, 0, size);
		}
		return result;
	}

	/// <summary>Checks the password against the owner hash value.</summary>
	private bool CheckOwnerPassword(string password) {
		// Derives a key from the candidate and the stored user hash, rebuilds the owner hash and
		// compares all bytes at revision 2, only the first 16 above it. encryptionKey keeps the
		// candidate's key whether or not it matched.
		if (keySize == LanvoDex.Security.PdfEncryptionKeySize.Key256Bit)
			return CheckOwnerPasswordAes256(password);

		encryptionKey = ComputeEncryptionKey(password, userHash);
		byte[] computed = ComputeOwnerHash();
		if (Revision == 2)
			return ArraysEqual(computed, ownerHash);
		return ArraysEqual(computed, ownerHash, 16);
	}

	/// <summary>Checks the password against the owner hash value for AES-256 encryption.</summary>
	private bool CheckOwnerPasswordAes256(string password) {
		// Stored ownerHash splits into bytes 0..31 as hash and 32..47 as salt (8 validation + 8
		// key), so it must be at least 48 bytes. SHA-256 of the UTF-8 password plus validation
		// salt is then compared byte by byte.
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		byte[] storedHash = new byte[32];
		ownerSalt = new byte[16];
		byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(password);
		System.Array.Copy(ownerHash, 0, storedHash, 0, storedHash.Length);
		System.Array.Copy(ownerHash, 32, ownerSalt, 0, 16);
		System.Array.Copy(ownerSalt, 0, validationSalt, 0, validationSalt.Length);
		System.Array.Copy(ownerSalt, validationSalt.Length, keySalt, 0, keySalt.Length);
		byte[] input = new byte[passwordBytes.Length + validationSalt.Length];
		System.Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
		System.Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);
		byte[] hash = sha256.ComputeHash(input);
		bool result = false;
		if (hash.Length == storedHash.Length) {
			int index = 0;
			while (index < hash.Length && hash[index] == storedHash[index])
				index++;
			if (index == hash.Length)
				result = true;
		}
		// Runs regardless of the comparison, so every attempt replaces fileKey; the path it takes
		// depends on whether userSalt is already set.
		DecryptFileKey(password);
		return result;
	}

	/// <summary>Checks the password against the user hash value.</summary>
	private bool CheckUserPassword(string password) {
		if (keySize == LanvoDex.Security.PdfEncryptionKeySize.Key256Bit)
			return CheckUserPasswordAes256(password);

		// Key from the candidate, then RC4 passes undo ComputeUserHash: revision 2 decrypts once,
		// higher revisions use the key XORed with 19 down to 0, the last being the plain key. The
		// result is the padded owner password.
		encryptionKey = ComputePasswordKey(password);
		byte[] data = userHash;
		if (Revision == 2) {
			data = Rc4Encrypt(data, encryptionKey);
		} else if (Revision > 2) {
			data = userHash;
			for (int i = 0; i < 20; i++) {
				byte[] key = XorBytes(encryptionKey, (byte)(20 - i - 1));
				data = Rc4Encrypt(data, key);
			}
		}

		// The padding is cut off and the recovered text must pass the owner check, which leaves
		// encryptionKey set from it; success stores both passwords without marking the handler
		// modified.
		encryptionKey = null;
		string candidate = ExtractPassword(data);
		if (!CheckOwnerPassword(candidate))
			return false;
		ownerPassword = candidate;
		userPassword = password;
		return true;
	}

	/// <summary>Checks the password against the user hash value for AES-256 encryption.</summary>
	private bool CheckUserPasswordAes256(string password) {
		byte[] validationSalt = new byte[8];
		byte[] keySalt = new byte[8];
		byte[] storedHash = new byte[32];
		// Same layout as the owner variant but read from userHash, and SHA-256 also covers the
		// first 48 bytes of ownerHash; filling userSalt here makes the following DecryptFileKey
		// take the user path.
		userSalt = new byte[16];
		byte[] hashPrefix = new byte[48];
		System.Array.Copy(ownerHash, 0, hashPrefix, 0, 48);
		byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(password);
		System.Array.Copy(userHash, 0, storedHash, 0, storedHash.Length);
		System.Array.Copy(userHash, 32, userSalt, 0, 16);
		System.Array.Copy(userSalt, 0, validationSalt, 0, validationSalt.Length);
		System.Array.Copy(userSalt, validationSalt.Length, keySalt, 0, keySalt.Length);
		byte[] input = new byte[passwordBytes.Length + validationSalt.Length + hashPrefix.Length];
		System.Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
		System.Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);
		System.Array.Copy(hashPrefix, 0, input, passwordBytes.Length + validationSalt.Length, hashPrefix.Length);
		byte[] hash = sha256.ComputeHash(input);
		bool result = false;
		if (hash.Length == storedHash.Length) {
			int index = 0;
			while (index < hash.Length && hash[index] == storedHash[index])
				index++;
			if (index == hash.Length)
				result = true;
		}
		DecryptFileKey(password);
		return result;
	}

	/// <summary>Extracts the password text that precedes the padding bytes.</summary>
	private string ExtractPassword(byte[] data) {
		// Cuts at the first place where two consecutive bytes equal the first two SharedKey bytes;
		// with no such pair the whole array is kept. Example: a pair starting at index 3 passes
		// length 3 to PdfFontEncoding.hrt. sharedKey must hold at least two bytes.
		int length = data.Length;
		for (int i = 0; i < length; i++) {
			if (data[i] == sharedKey[0] && i < length - 1 && data[i + 1] == sharedKey[1]) {
				length = i;
				break;
			}
		}
		return PdfFontEncoding.hrt(data, length);
	}

	/// <summary>Compares two byte arrays.</summary>
	private bool ArraysEqual(byte[] first, byte[] second) {
		// Null equals only null, different lengths are unequal, otherwise the first differing byte
		// ends the scan.
		bool result = true;
		if (first == null || second == null) {
			result = first == second;
		} else if (first.Length != second.Length) {
			result = false;
		} else {
			int length = first.Length;
			for (int i = 0; i < length; i++) {
				if (first[i] != second[i]) {
					result = false;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>Compares the first bytes of two byte arrays of equal length.</summary>
	private bool ArraysEqual(byte[] first, byte[] second, int count) {
		// Both arrays must hold at least count bytes or ArgumentException is thrown; different
		// lengths are unequal even if the first count bytes agree. Example: two 32-byte arrays
		// matching only in bytes 0..15 are equal for count 16.
		if (first == null || second == null)
			return first == second;
		if (first.Length < count || second.Length < count)
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 11));
		if (first.Length != second.Length)
			return false;
		for (int i = 0; i < count; i++) {
			if (first[i] != second[i])
				return false;
		}
		return true;
	}

	/// <summary>Creates the crypt filters dictionary.</summary>
	private PdfDictionary CreateCryptFilters() {
		// Each entry is added only when the fvj check on the fresh dictionary fails; the method
		// entry picks one of two names by key size, the length entry is 32 for 256-bit keys and
		// 128 otherwise, and the filled filter is stored in the outer dictionary under one name.
		PdfDictionary filters = new PdfDictionary();
		PdfDictionary standardFilter = new PdfDictionary();

		if (!standardFilter.fvj(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 1)))) {
			if (KeySize == LanvoDex.Security.PdfEncryptionKeySize.Key256Bit)
				standardFilter.fva(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 1)), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 1)));
			else
				standardFilter.fva(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 1)), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 1)));
		}

		if (!standardFilter.fvj(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 1))))
			standardFilter.fva(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 1)), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 1)));

		if (!standardFilter.fvj(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 1)))) {
			if (KeySize == LanvoDex.Security.PdfEncryptionKeySize.Key256Bit)
				standardFilter.fva(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 1)), new PdfInteger(32));
			else
				standardFilter.fva(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 1)), new PdfInteger(128));
		}

		if (!filters.fvj(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 1))))
			filters.fva(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 1)), standardFilter);

		return filters;
	}
	#endregion
}
