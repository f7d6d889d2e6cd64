/*
 * Implements RC4-based encryption with MD5-derived keys for a PDF document. SetupEncryption must
 * run first: it turns the permission options into a flags integer, derives the 32-byte owner and
 * user entries, and derives the document key from the first file id. SetDocumentId then derives a
 * per-object key from that document key. Encrypt, EncryptSegment, EncryptStream and the Get*Bytes
 * methods restart the cipher from that per-object key before each call. Write emits the owner
 * entry, user entry and flags, and ValidatePassword rebuilds the same values to test a password.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LanvoDex.Actions;

internal class PdfRc4SecurityHandler : PdfObject2
{
	private PdfSecurityOptions securityOptions;

	internal PdfDocument2 document;

	/// <summary>
	/// Filler of 32 bytes that is appended to passwords shorter than 32 bytes and hashed into the
	/// user entry; it is filled once by the static constructor.
	/// </summary>
	private static byte[] padding;

	/// <summary>
	/// Document key, set by ComputeEncryptionKey: 16 bytes when revision3 is true, otherwise 5
	/// bytes.
	/// </summary>
	private byte[] encryptionKey;

	private byte[] objectKey;

	/// <summary>
	/// Number of objectKey bytes the cipher uses: the document key length plus 5, capped at 16, so
	/// a 16-byte key gives 16 and a 5-byte key gives 10.
	/// </summary>
	private int objectKeyLength;

	internal int permissions;

	private MD5 md5 = new MD5CryptoServiceProvider();

	/// <summary>
	/// RC4 permutation shared by every cipher call, so each encrypt path reinitializes it before
	/// use.
	/// </summary>
	private byte[] cipherState = new byte[256];

	private byte[] ownerEntry = new byte[32];

	private byte[] userEntry = new byte[32];

	/// <summary>
	/// Registers this handler with the document through SetDocumentExtras before keeping the
	/// options.
	/// </summary>
	internal PdfRc4SecurityHandler(PdfDocument2 document, PdfSecurityOptions options)
		: base(document.GetContext())
	{
		this.document = document;
		document.SetDocumentExtras(this);
		securityOptions = options;
	}

	internal string UserPassword
	{
		get
		{
			return securityOptions.UserPassword;
		}
		set
		{
			securityOptions.UserPassword = value;
		}
	}

	internal string OwnerPassword
	{
		get
		{
			return securityOptions.OwnerPassword;
		}
		set
		{
			securityOptions.OwnerPassword = value;
		}
	}

	/// <summary>
	/// Both extract-content options map to the same PermitExtractContent flag, so setting either
	/// grants it.
	/// </summary>
	private PdfUserAccessPermission UserAccessPermissions
	{
		get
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
			if (securityOptions.ExtractContentPermission)
			{
				pdfUserAccessPermission |= PdfUserAccessPermission.PermitExtractContent;
			}
			if (securityOptions.ExtractContentPermissionObsolete)
			{
				pdfUserAccessPermission |= PdfUserAccessPermission.PermitExtractContent;
			}
			if (securityOptions.FillFormsPermission)
			{
				pdfUserAccessPermission |= PdfUserAccessPermission.PermitFormsFill;
			}
			if (securityOptions.FullQualityPrintPermission)
			{
				pdfUserAccessPermission |= PdfUserAccessPermission.PermitFullQualityPrint;
			}
			if (securityOptions.ModifyDocumentPermission)
			{
				pdfUserAccessPermission |= PdfUserAccessPermission.PermitModifyDocument;
			}
			if (securityOptions.PrintPermission)
			{
				pdfUserAccessPermission |= PdfUserAccessPermission.PermitPrint;
			}
			return pdfUserAccessPermission;
		}
	}

	/// <summary>
	/// Writes the owner and user entries as hex strings and the permission flags as an integer,
	/// with the key names and fixed values supplied by DecryptString.
	/// </summary>
	public override void Write(CrossReferenceWriter writer)
	{
		int num = 1;
		writer.RecordObjectOffset(this);
		writer.WriteDelimiter();
		writer.WriteKeyValue(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
		writer.WriteKeyValue(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
		writer.WriteRaw(PdfNamedAction.DecryptString("", num));
		writer.WriteHexBytes(ownerEntry);
		writer.WriteRaw(PdfNamedAction.DecryptString("", num));
		writer.WriteRaw(PdfNamedAction.DecryptString("", num));
		writer.WriteHexBytes(userEntry);
		writer.WriteRaw(PdfNamedAction.DecryptString("", num));
		writer.WriteInteger(PdfNamedAction.DecryptString("", num), permissions);
		writer.WriteKeyValue(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
		writer.WriteKeyValue(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
		writer.WriteSeparator();
		writer.WriteXrefHeader();
	}

	/// <summary>
	/// Encrypts in place with the per-object key, so SetDocumentId must have run; null or empty
	/// input is returned unchanged.
	/// </summary>
	internal byte[] Encrypt(byte[] data)
	{
		if (data == null || data.Length == 0)
		{
			return data;
		}
		ResetCipher();
		ApplyCipher(data);
		return data;
	}

	/// <summary>
	/// Only bytes from offset to offset+length change, and the restarted cipher encrypts each
	/// segment as if it were a fresh stream.
	/// </summary>
	internal byte[] EncryptSegment(byte[] data, int offset, int length)
	{
		if (data != null && data.Length != 0)
		{
			ResetCipher();
			ApplyCipher(data, offset, length);
			return data;
		}
		return data;
	}

	/// <summary>
	/// GetBuffer can be longer than the stream, so only the first Length bytes are encrypted, in
	/// place.
	/// </summary>
	internal void EncryptStream(MemoryStream stream)
	{
		if (stream != null && stream.Length != 0L)
		{
			ResetCipher();
			byte[] buffer = stream.GetBuffer();
			ApplyCipher(buffer, 0, (int)stream.Length);
		}
	}

	/// <summary>
	/// Prepends the bytes 254, 255 before encrypting; for "A" the text bytes are 00 41, giving a
	/// 4-byte array that is encrypted whole, while empty text returns the two marker bytes
	/// unencrypted.
	/// </summary>
	internal byte[] GetUnicodeBytes(string text)
	{
		byte[] bytes = Encoding.BigEndianUnicode.GetBytes(text);
		byte[] array = new byte[2 + bytes.Length];
		Array.Copy(bytes, 0, array, 2, bytes.Length);
		array[0] = 254;
		array[1] = byte.MaxValue;
		if (bytes != null && bytes.Length != 0)
		{
			ResetCipher();
			ApplyCipher(array, 0, array.Length);
		}
		return array;
	}

	/// <summary>
	/// Uses the same two-byte 254, 255 prefix, followed by the UTF-8 bytes, with the same rule that
	/// empty text stays unencrypted.
	/// </summary>
	internal byte[] GetUtf8Bytes(string text)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		byte[] array = new byte[2 + bytes.Length];
		Array.Copy(bytes, 0, array, 2, bytes.Length);
		array[0] = 254;
		array[1] = byte.MaxValue;
		if (bytes != null && bytes.Length != 0)
		{
			ResetCipher();
			ApplyCipher(array, 0, array.Length);
		}
		return array;
	}

	internal byte[] GetAsciiBytes(string text)
	{
		byte[] bytes = Encoding.ASCII.GetBytes(text);
		if (bytes != null && bytes.Length != 0)
		{
			ResetCipher();
			ApplyCipher(bytes, 0, bytes.Length);
		}
		return bytes;
	}

	public void SetupEncryption()
	{
		permissions = (int)UserAccessPermissions;
		// Fixed to true, so every key here is 16 bytes long and gets 50 extra MD5 rounds.
		bool revision3 = true;
		if (UserPassword == null || UserPassword.Length == 0)
		{
			UserPassword = "";
		}
		if (OwnerPassword == null || OwnerPassword.Length == 0)
		{
			// An empty owner password falls back to the user password, which may itself be empty.
			OwnerPassword = UserPassword;
		}
		// -3904 is 0xFFFFF0C0, so this sets bits 6, 7 and 12 through 31; the next line then clears
		// bits 0 and 1, leaving only bits 2 to 5 and 8 to 11 to reflect the options.
		permissions |= revision3 ? -3904 : -64;
		permissions &= -4;
		byte[] paddedUserPassword = PadPassword(UserPassword);
		byte[] paddedOwnerPassword = PadPassword(OwnerPassword);
		// Clears any partial MD5 state before the owner entry is hashed.
		md5.Initialize();
		ownerEntry = ComputeOwnerEntry(paddedUserPassword, paddedOwnerPassword, revision3);
		byte[] fileId = document.GetFirstFileId();
		ComputeKeysFromUserPassword(fileId, UserPassword, ownerEntry, permissions, revision3);
	}

	/// <summary>
	/// Returns 1 if the password matches as a user password, 2 as an owner password, else 0. It
	/// compares only the first 16 bytes of the recomputed user entry and overwrites the key and
	/// entries, so the handler keeps whichever key the last attempt derived.
	/// </summary>
	public int ValidatePassword(string password, byte[] fileId)
	{
		byte[] owner = (byte[])ownerEntry.Clone();
		byte[] user = (byte[])userEntry.Clone();
		int accessFlags = permissions;
		int revision = 3;
		if (password == null)
		{
			password = "";
		}
		bool revision3 = revision == 3;
		int length = revision3 ? 16 : 32;
		ComputeKeysFromUserPassword(fileId, password, owner, accessFlags, revision3);
		if (MatchesUserEntry(user, length))
		{
			return 1;
		}
		ComputeKeysFromOwnerPassword(fileId, password, owner, accessFlags, revision3);
		if (MatchesUserEntry(user, length))
		{
			return 2;
		}
		ComputeKeysFromUserPassword(fileId, password, owner, accessFlags, revision3);
		if (MatchesUserEntry(user, length))
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Every pass in ComputeOwnerEntry XORs a keystream, so running the same passes over the stored
	/// owner entry recovers the padded user password; that result then feeds the key derivation.
	/// </summary>
	private void ComputeKeysFromOwnerPassword(byte[] fileId, string password, byte[] owner, int accessFlags, bool revision3)
	{
		byte[] derived = ComputeOwnerEntry(owner, PadPassword(password), revision3);
		ComputeEncryptionKey(fileId, derived, owner, accessFlags, revision3);
		ComputeUserEntry(fileId);
	}

	/// <summary>
	/// Hashes the padded owner password, adding 50 extra MD5 rounds when revision3 is true. It then
	/// enciphers a copy of the padded user password 20 times, with pass i keyed by each hash byte
	/// XORed with i. Otherwise it makes a single pass with a 5-byte key; the input array is not
	/// modified.
	/// </summary>
	private byte[] ComputeOwnerEntry(byte[] paddedUserPassword, byte[] paddedOwnerPassword, bool revision3)
	{
		byte[] array = new byte[32];
		byte[] array2 = md5.ComputeHash(paddedOwnerPassword);
		if (!revision3)
		{
			InitializeCipher(array2, 0, 5);
			ApplyCipher(paddedUserPassword, array);
			return array;
		}
		byte[] array3 = new byte[16];
		for (int k = 0; k < 50; k++)
		{
			array2 = md5.ComputeHash(array2);
		}
		Array.Copy(paddedUserPassword, 0, array, 0, 32);
		for (int i = 0; i < 20; i++)
		{
			for (int j = 0; j < array3.Length; j++)
			{
				array3[j] = (byte)(array2[j] ^ i);
			}
			InitializeCipher(array3);
			ApplyCipher(array);
		}
		return array;
	}

	/// <summary>
	/// Derives the per-object key as MD5 of the document key followed by the three low bytes of
	/// ResourceId and two zeros; ResourceId 0x012345 gives 45 23 01 00 00.
	/// </summary>
	internal void SetDocumentId(PdfObject2 obj)
	{
		byte[] array = new byte[5];
		md5.Initialize();
		array[0] = (byte)obj.ResourceId;
		array[1] = (byte)(obj.ResourceId >> 8);
		array[2] = (byte)(obj.ResourceId >> 16);
		array[3] = 0;
		array[4] = 0;
		md5.TransformBlock(encryptionKey, 0, encryptionKey.Length, encryptionKey, 0);
		md5.TransformFinalBlock(array, 0, array.Length);
		objectKey = md5.Hash;
		md5.Initialize();
		objectKeyLength = encryptionKey.Length + 5;
		if (objectKeyLength > 16)
		{
			objectKeyLength = 16;
		}
	}

	private void ComputeKeysFromUserPassword(byte[] fileId, string password, byte[] owner, int accessFlags, bool revision3)
	{
		ComputeEncryptionKey(fileId, PadPassword(password), owner, accessFlags, revision3);
		ComputeUserEntry(fileId);
	}

	/// <summary>
	/// Hashes, in order, the padded password, the owner entry, the flags in little-endian order and
	/// the file id; flags -3904 become C0 F0 FF FF. This call also replaces ownerEntry.
	/// </summary>
	private void ComputeEncryptionKey(byte[] fileId, byte[] paddedPassword, byte[] owner, int accessFlags, bool revision3)
	{
		ownerEntry = owner;
		encryptionKey = new byte[revision3 ? 16 : 5];
		md5.Initialize();
		md5.TransformBlock(paddedPassword, 0, paddedPassword.Length, paddedPassword, 0);
		md5.TransformBlock(owner, 0, owner.Length, owner, 0);
		byte[] array = new byte[4];
		array[0] = (byte)accessFlags;
		array[1] = (byte)(accessFlags >> 8);
		array[2] = (byte)(accessFlags >> 16);
		array[3] = (byte)(accessFlags >> 24);
		md5.TransformBlock(array, 0, 4, array, 0);
		md5.TransformBlock(fileId, 0, fileId.Length, fileId, 0);
		// A zero-length final block completes the hash so that Hash becomes readable.
		md5.TransformFinalBlock(array, 0, 0);
		byte[] array2 = md5.Hash;
		md5.Initialize();
		if (encryptionKey.Length == 16)
		{
			for (int i = 0; i < 50; i++)
			{
				array2 = md5.ComputeHash(array2);
				md5.Initialize();
			}
		}
		Array.Copy(array2, 0, encryptionKey, 0, encryptionKey.Length);
	}

	/// <summary>
	/// Relies on md5 being freshly initialized, as ComputeEncryptionKey leaves it. For a 16-byte
	/// key it hashes the filler and the file id, zeroes bytes 16 to 31, then runs 20 cipher passes
	/// over the first 16 bytes using the key XORed with the pass index.
	/// </summary>
	private void ComputeUserEntry(byte[] fileId)
	{
		byte[] array = null;
		if (encryptionKey.Length == 16)
		{
			md5.TransformBlock(padding, 0, padding.Length, padding, 0);
			md5.TransformFinalBlock(fileId, 0, fileId.Length);
			array = md5.Hash;
			md5.Initialize();
			Array.Copy(array, 0, userEntry, 0, 16);
			for (int i = 16; i < 32; i++)
			{
				userEntry[i] = 0;
			}
			for (int j = 0; j < 20; j++)
			{
				byte[] array2 = new byte[encryptionKey.Length];
				for (int k = 0; k < encryptionKey.Length; k++)
				{
					array2[k] = (byte)(encryptionKey[k] ^ j);
				}
				InitializeCipher(array2, 0, encryptionKey.Length);
				ApplyCipher(userEntry, 0, 16);
			}
		}
		else
		{
			InitializeCipher(encryptionKey);
			ApplyCipher(padding, userEntry);
		}
	}

	/// <summary>
	/// Takes up to 32 ASCII bytes and fills the rest from the start of the filler, so "abc" becomes
	/// those 3 bytes followed by filler bytes 0 to 28; Encoding.ASCII turns non-ASCII characters
	/// into '?'.
	/// </summary>
	private byte[] PadPassword(string password)
	{
		byte[] array = new byte[32];
		if (password == null)
		{
			Array.Copy(padding, 0, array, 0, 32);
		}
		else
		{
			int num = password.Length;
			Array.Copy(Encoding.ASCII.GetBytes(password), 0, array, 0, Math.Min(num, 32));
			if (num < 32)
			{
				Array.Copy(padding, 0, array, num, 32 - num);
			}
		}
		return array;
	}

	private void ResetCipher()
	{
		InitializeCipher(objectKey, 0, objectKeyLength);
	}

	private void InitializeCipher(byte[] key)
	{
		InitializeCipher(key, 0, key.Length);
	}

	/// <summary>
	/// RC4 key schedule that cycles through the key bytes from offset to offset+length while
	/// permuting cipherState.
	/// </summary>
	private void InitializeCipher(byte[] key, int offset, int length)
	{
		for (int i = 0; i < 256; i++)
		{
			cipherState[i] = (byte)i;
		}
		int keyIndex = 0;
		int num = 0;
		for (int j = 0; j < 256; j++)
		{
			num = (key[keyIndex + offset] + cipherState[j] + num & 0xFF);
			byte b = cipherState[j];
			cipherState[j] = cipherState[num];
			cipherState[num] = b;
			keyIndex = (keyIndex + 1) % length;
		}
	}

	private void ApplyCipher(byte[] data)
	{
		ApplyCipher(data, 0, data.Length, data);
	}

	private void ApplyCipher(byte[] data, int offset, int length)
	{
		ApplyCipher(data, offset, length, data);
	}

	private void ApplyCipher(byte[] data, byte[] output)
	{
		ApplyCipher(data, 0, data.Length, output);
	}

	/// <summary>
	/// RC4 keystream generation: the counters restart at zero on each call while the permutation in
	/// cipherState carries over. Output may be the same array as data, giving in-place encryption.
	/// </summary>
	private void ApplyCipher(byte[] data, int offset, int length, byte[] output)
	{
		length += offset;
		int num = 0;
		int num2 = 0;
		for (int i = offset; i < length; i++)
		{
			num = (num + 1 & 0xFF);
			num2 = (cipherState[num] + num2 & 0xFF);
			byte b = cipherState[num];
			cipherState[num] = cipherState[num2];
			cipherState[num2] = b;
			output[i] = (byte)(data[i] ^ cipherState[cipherState[num] + cipherState[num2] & 0xFF]);
		}
	}

	/// <summary>
	/// Compares only the first length bytes of the computed user entry with the expected bytes.
	/// </summary>
	private bool MatchesUserEntry(byte[] expected, int length)
	{
		for (int i = 0; i < length; i++)
		{
			if (userEntry[i] != expected[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Fills the shared filler once, before any instance uses it.
	/// </summary>
	static PdfRc4SecurityHandler()
	{
		padding = new byte[32]
		{
			191, 78, 94, 78, 117, 138, 65, 100, 0, 78,
			86, 255, 250, 1, 8, 46, 46, 0, 182, 208,
			104, 62, 128, 47, 12, 169, 254, 100, 83, 105,
			122, 10
		};
	}
}
