/*
 * Writes PDF standard-security encryption: it turns option flags and passwords into a permissions
 * value, owner and user entries and a document key, then encrypts strings and streams with RC4
 * keyed by MD5 digests. ComputeEncryptionKeys must run first, since it sets encryptionKey,
 * ownerKey and userKey from the passwords and the document id returned by Document.vwz(). Before
 * each object is encrypted, InitializeDocumentHash derives objectKey from encryptionKey and
 * element.hzd(). The Encrypt and Get…Bytes methods then re-key the shared cipherState from
 * objectKey on every call. CheckUserPassword recomputes the entries from a candidate password and
 * compares them with the stored user entry.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LanvoDex.General;
using LanvoDex.General.Paper.Drawing.Rendering.Entities;
using LanvoDex.General.Paper.Drawing.Rendering.Internal;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity;

internal class StandardSecurityHandler : ContentElement
{
	/// <summary>
	/// Source of the passwords and permission flags; the password getters and setters read and
	/// write it directly, so ComputeEncryptionKeys changes the caller's options object.
	/// </summary>
	private PdfSecurityOptions securityOptions;
    internal EncryptionDocument Document;
	private static byte[] passwordPadding = new byte[] { };
	private byte[] encryptionKey;
	private byte[] objectKey;
	private int objectKeyLength;
	internal int Permissions;
	/// <summary>
	/// One MD5 instance shared by every key step; each step calls Initialize before and after use
	/// so digests never mix.
	/// </summary>
	private MD5 md5 = new MD5CryptoServiceProvider();

	/// <summary>
	/// RC4 permutation shared by all cipher calls; every SetCipherKey rebuilds it, so any
	/// encryption must be preceded by a key setup.
	/// </summary>
	private byte[] cipherState = new byte[256];
	private byte[] ownerKey = new byte[32];
	private byte[] userKey = new byte[32];
	internal StandardSecurityHandler(EncryptionDocument document, PdfSecurityOptions options)
		: base(document.vwy())
	{
		Document = document;
		document.vwn(this);
		securityOptions = options;
	}

	internal string GetUserPassword()
	{
		return securityOptions.UserPassword;
	}
	internal void SetUserPassword(string value)
	{
		securityOptions.UserPassword = value;
	}
	internal string GetOwnerPassword()
	{
		return securityOptions.OwnerPassword;
	}
	internal void SetOwnerPassword(string value)
	{
		securityOptions.OwnerPassword = value;
	}
	private PdfUserAccessPermission AccessPermissions
	{
		// Builds the flag set by OR-ing one flag per enabled option, so unset options add nothing
		// and an all-false options object gives None.
		get
        {
            PdfUserAccessPermission flags = PdfUserAccessPermission.None;

            if (this.securityOptions.PrintPermission)
            {
                flags |= PdfUserAccessPermission.PermitPrint;
            }

            if (this.securityOptions.ModifyDocumentPermission)
            {
                flags |= PdfUserAccessPermission.PermitModifyDocument;
            }

            if (this.securityOptions.AssembleDocumentPermission)
            {
                flags |= PdfUserAccessPermission.PermitAssembleDocument;
            }

            if (this.securityOptions.FillFormsPermission)
            {
                flags |= PdfUserAccessPermission.PermitFormsFill;
            }

            if (this.securityOptions.FullQualityPrintPermission)
            {
                flags |= PdfUserAccessPermission.PermitFullQualityPrint;
            }

            if (this.securityOptions.AnnotationsPermission)
            {
                flags |= PdfUserAccessPermission.PermitAnnotations;
            }

            if (this.securityOptions.ExtractContentPermission)
            {
                flags |= PdfUserAccessPermission.PermitExtractContent;
            }

            // Both the current and the obsolete extract option set the same PermitExtractContent
            // flag, so either one enables it.
            if (this.securityOptions.ExtractContentPermissionObsolete)
            {
                flags |= PdfUserAccessPermission.PermitExtractContent;
            }

            return flags;
        }
	}

	/// <summary>
	/// Registers this handler as an object and writes its dictionary, emitting the stored ownerKey,
	/// userKey and Permissions values, so ComputeEncryptionKeys must already have run.
	/// </summary>
	public override void WriteEncryptionEntries(PdfObjectWriter writer)
    {
        writer.RegisterObject(this);
        writer.WriteEndLine();
        writer.WriteNameValue(PdfDictionaryProperties.Filter, PdfDictionaryProperties.Standard);
        writer.WriteNameValue(PdfDictionaryProperties.V, "1");
        writer.WriteText(PdfDictionaryProperties.Length);
        writer.WriteByteValues(this.ownerKey);
        writer.WriteText(PdfDictionaryProperties.O);
        writer.WriteText(PdfDictionaryProperties.U);
        writer.WriteByteValues(this.userKey);
        writer.WriteText(PdfDictionaryProperties.P);
        writer.WriteIntValue(PdfDictionaryProperties.P, this.Permissions);
        writer.WriteNameValue(PdfDictionaryProperties.R, "2");
        writer.WriteNameValue(PdfDictionaryProperties.StringFilter, PdfDictionaryProperties.Identity);
        writer.WriteLineEnd();
        writer.WriteEndMarker();
    }
	/// <summary>
	/// Encrypts the whole array in place and returns that same array; null or empty input is
	/// returned untouched without re-keying.
	/// </summary>
	internal byte[] EncryptData(byte[] data)
	{
		if (data != null && data.Length != 0)
		{
			this.PrepareObjectCipher();
			this.Crypt(data);
		}
		return data;
	}
	internal byte[] EncryptRange(byte[] data, int offset, int count)
	{
		if (data != null && data.Length != 0)
		{
			this.PrepareObjectCipher();
			this.Crypt(data, offset, count);
		}
		return data;
	}
	/// <summary>
	/// GetBuffer exposes the stream's backing array, which can be longer than the data, so only the
	/// first Length bytes are encrypted in place; a stream whose buffer is not exposable makes
	/// GetBuffer throw.
	/// </summary>
	internal void EncryptStream(MemoryStream stream)
	{
		if (stream != null && stream.Length != 0L)
		{
			this.PrepareObjectCipher();
			byte[] buffer = stream.GetBuffer();
			this.Crypt(buffer, 0, (int)stream.Length);
		}
	}

	/// <summary>
	/// Prefixes the encoded text with the bytes 254 and 255 and encrypts prefix and text together;
	/// empty text gives a two-byte prefix that is returned unencrypted.
	/// </summary>
	internal byte[] GetBigEndianUnicodeBytes(string text)
    {
        byte[] bytes = Encoding.BigEndianUnicode.GetBytes(text);
        byte[] array = bytes;
        byte[] array2 = new byte[2 + array.Length];
        Array.Copy(array, 0, array2, 2, array.Length);
        array2[0] = 254;
        array2[1] = 255;
        if (array != null && array.Length != 0)
        {
            this.PrepareObjectCipher();
            this.Crypt(array2, 0, array2.Length);
        }
        return array2;
    }
	internal byte[] GetUtf8Bytes(string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        byte[] array = bytes;
        byte[] array2 = new byte[2 + array.Length];
        Array.Copy(array, 0, array2, 2, array.Length);
        array2[0] = 254;
        array2[1] = 255;
        if (array != null && array.Length != 0)
        {
            this.PrepareObjectCipher();
            this.Crypt(array2, 0, array2.Length);
        }
        return array2;
    }
	/// <summary>
	/// Empty text yields an empty array that is returned without encryption.
	/// </summary>
	internal byte[] GetAsciiBytes(string text)
    {
        byte[] array = Encoding.ASCII.GetBytes(text);
        if (array != null && array.Length != 0)
        {
            this.PrepareObjectCipher();
            this.Crypt(array, 0, array.Length);
        }
        return array;
    }
	/// <summary>
	/// With no user password, the empty string is used; with no owner password, the user password
	/// is reused, so both entries can always be derived.
	/// </summary>
	public void ComputeEncryptionKeys()
    {
        this.Permissions = (int)this.AccessPermissions;
        bool flag = true;
        if (this.GetUserPassword() == null || this.GetUserPassword().Length == 0)
        {
            this.SetUserPassword("");
        }
        if (this.GetOwnerPassword() == null || this.GetOwnerPassword().Length == 0)
        {
            this.SetOwnerPassword(this.GetUserPassword());
        }
        // flag is always true here, so the first constant is OR-ed in; the AND with -4 then clears
        // the two lowest bits.
        this.Permissions |= flag ? -3904 : -64;
        this.Permissions &= -4;
        byte[] userPad = this.PadPassword(this.GetUserPassword());
        byte[] ownerPad = this.PadPassword(this.GetOwnerPassword());
        this.md5.Initialize();
        this.ownerKey = this.ComputeOwnerKey(userPad, ownerPad, flag);
        // The permissions hashed into the key must equal the value written later, so Permissions
        // is final before this call.
        byte[] documentId = this.Document.vwz();
        this.ComputeUserKey(documentId, this.GetUserPassword(), this.ownerKey, this.Permissions, flag);
    }
	/// <summary>
	/// Returns 1 when the password matches via the user path, 2 via the owner path and 0 otherwise;
	/// a null password is treated as empty. Only the first 16 bytes are compared, because flag is
	/// always true. These calls overwrite encryptionKey, ownerKey and userKey with values derived
	/// from the candidate password.
	/// </summary>
	public int CheckUserPassword(string password, byte[] documentId)
    {
        byte[] array = (byte[])this.ownerKey.Clone();
        byte[] array2 = (byte[])this.userKey.Clone();
        int permissions = this.Permissions;
        bool flag = true;
        if (password == null)
        {
            password = "";
        }
        int length = flag ? 16 : 32;
        this.ComputeUserKey(documentId, password, array, permissions, flag);
        if (this.CompareKeys(array2, length))
        {
            return 1;
        }
        this.ComputeKeysFromOwnerPassword(documentId, password, array, permissions, flag);
        if (this.CompareKeys(array2, length))
        {
            return 2;
        }
        // After a failed owner attempt, the user path runs once more, leaving the key state
        // derived from the candidate as a user password before the final comparison.
        this.ComputeUserKey(documentId, password, array, permissions, flag);
        if (this.CompareKeys(array2, length))
        {
            return 1;
        }
        return 0;
    }
    private void ComputeKeysFromOwnerPassword(byte[] documentId, string password, byte[] owner, int permissions, bool strongKey)
    {
        byte[] key = this.ComputeOwnerKey(owner, this.PadPassword(password), strongKey);
        this.ComputeEncryptionKey(documentId, key, owner, permissions, strongKey);
        this.ComputeUserKeyEntry(documentId);
    }
	/// <summary>
	/// Strong mode hashes the padded password 51 times in total, copies 32 bytes of source and runs
	/// 20 RC4 passes over them, keyed by the 16-byte hash XOR-ed with the pass number 0 to 19; weak
	/// mode makes one pass with the first 5 hash bytes.
	/// </summary>
	private byte[] ComputeOwnerKey(byte[] source, byte[] password, bool strongKey)
    {
        byte[] result = new byte[32];
        byte[] array = this.md5.ComputeHash(password);
        if (strongKey)
        {
            byte[] array2 = new byte[16];
            for (int k = 0; k < 50; k++)
            {
                array = this.md5.ComputeHash(array);
            }
            Array.Copy(source, 0, result, 0, 32);
            for (int i = 0; i < 20; i++)
            {
                for (int j = 0; j < array2.Length; j++)
                {
                    array2[j] = (byte)(array[j] ^ i);
                }
                this.SetCipherKey(array2);
                this.Crypt(result);
            }
        }
        else
        {
            this.SetCipherKey(array, 0, 5);
            this.Crypt(source, result);
        }
        return result;
    }
	/// <summary>
	/// Derives the per-object key as the MD5 of encryptionKey, the three low bytes of element.hzd()
	/// and two zero bytes. Its usable length is the key length plus 5, capped at 16: a 5-byte key
	/// gives 10, a 16-byte key gives 16.
	/// </summary>
	internal void InitializeDocumentHash(ContentElement element)
    {
        byte[] array = new byte[5];
        this.md5.Initialize();
        array[0] = (byte)element.hzd();
        array[1] = (byte)(element.hzd() >> 8);
        array[2] = (byte)(element.hzd() >> 16);
        array[3] = 0;
        array[4] = 0;
        this.md5.TransformBlock(this.encryptionKey, 0, this.encryptionKey.Length, this.encryptionKey, 0);
        this.md5.TransformFinalBlock(array, 0, array.Length);
        this.objectKey = this.md5.Hash;
        this.md5.Initialize();
        this.objectKeyLength = this.encryptionKey.Length + 5;
        if (this.objectKeyLength > 16)
        {
            this.objectKeyLength = 16;
        }
    }
	private void ComputeUserKey(byte[] documentId, string password, byte[] owner, int permissions, bool strongKey)
    {
        byte[] key = this.PadPassword(password);
        this.ComputeEncryptionKey(documentId, key, owner, permissions, strongKey);
        this.ComputeUserKeyEntry(documentId);
    }
	/// <summary>
	/// Hashes the padded password, owner entry, the four permission bytes (low byte first) and the
	/// document id; the 16-byte variant rehashes the digest 50 more times before its first bytes
	/// become the key.
	/// </summary>
	private void ComputeEncryptionKey(byte[] documentId, byte[] password, byte[] owner, int permissions, bool strongKey)
    {
        this.encryptionKey = new byte[strongKey ? 16 : 5];
        this.md5.Initialize();
        this.md5.TransformBlock(password, 0, password.Length, password, 0);
        this.md5.TransformBlock(owner, 0, owner.Length, owner, 0);
        byte[] array = new byte[]
			{
				(byte)permissions,
				(byte)(permissions >> 8),
				(byte)(permissions >> 16),
				(byte)(permissions >> 24)
			};
        this.md5.TransformBlock(array, 0, 4, array, 0);
        this.md5.TransformBlock(documentId, 0, documentId.Length, documentId, 0);
        // A zero-length final block only closes the digest so Hash can be read.
        this.md5.TransformFinalBlock(array, 0, 0);
        byte[] array2 = this.md5.Hash;
        this.md5.Initialize();
        if (this.encryptionKey.Length == 16)
        {
            for (int i = 0; i < 50; i++)
            {
                array2 = this.md5.ComputeHash(array2);
                this.md5.Initialize();
            }
        }
        Array.Copy(array2, 0, this.encryptionKey, 0, this.encryptionKey.Length);
        // Keeps a reference to the given owner array, not a copy, so later changes to that array
        // show in ownerKey.
        this.ownerKey = owner;
    }
	/// <summary>
	/// Weak keys RC4-encrypt passwordPadding into userKey. Strong keys hash passwordPadding and the
	/// document id, keep those 16 bytes, zero bytes 16 to 31, then apply 20 RC4 passes keyed by
	/// encryptionKey XOR the pass number.
	/// </summary>
	private void ComputeUserKeyEntry(byte[] documentId)
    {
        if (this.encryptionKey.Length != 16)
        {
            this.SetCipherKey(this.encryptionKey);
            this.Crypt(passwordPadding, this.userKey);
            return;
        }
        this.md5.TransformBlock(passwordPadding, 0, passwordPadding.Length, passwordPadding, 0);
        this.md5.TransformFinalBlock(documentId, 0, documentId.Length);
        byte[] array = this.md5.Hash;
        this.md5.Initialize();
        Array.Copy(array, 0, this.userKey, 0, 16);
        for (int k = 16; k < 32; k++)
        {
            this.userKey[k] = 0;
        }
        for (int i = 0; i < 20; i++)
        {
            for (int j = 0; j < this.encryptionKey.Length; j++)
            {
                // The digest array is reused as the key buffer; its bytes were already copied into
                // userKey above.
                array[j] = (byte)(this.encryptionKey[j] ^ i);
            }
            this.SetCipherKey(array, 0, this.encryptionKey.Length);
            this.Crypt(this.userKey, 0, 16);
        }
    }

    /// <summary>
    /// Returns a fresh 32-byte block: the password's ASCII bytes, cut at 32 (a 40-character
    /// password keeps its first 32), with the rest filled from passwordPadding; null uses padding
    /// only.
    /// </summary>
    private byte[] PadPassword(string password)
    {
        byte[] array = new byte[32];
        if (password != null)
        {
            int num = password.Length;
            Array.Copy(Encoding.ASCII.GetBytes(password), 0, array, 0, Math.Min(num, 32));
            if (num < 32)
            {
                Array.Copy(passwordPadding, 0, array, num, 32 - num);
            }
        }
        else
        {
            Array.Copy(passwordPadding, 0, array, 0, 32);
        }
        return array;
    }
	/// <summary>
	/// Re-keys the cipher with the first objectKeyLength bytes of objectKey, so
	/// InitializeDocumentHash must have run for the current object.
	/// </summary>
	private void PrepareObjectCipher()
    {
        this.SetCipherKey(this.objectKey, 0, this.objectKeyLength);
    }
	private void SetCipherKey(byte[] key)
    {
        this.SetCipherKey(key, 0, key.Length);
    }
	/// <summary>
	/// RC4 key schedule: resets the permutation to identity, then swaps each entry with a position
	/// driven by the key bytes, cycling through length key bytes from offset.
	/// </summary>
	private void SetCipherKey(byte[] key, int offset, int length)
    {
        int index = 0;
        int num = 0;
        for (int i = 0; i < 256; i++)
        {
            this.cipherState[i] = (byte)i;
        }
        for (int j = 0; j < 256; j++)
        {
            num = key[index + offset] + this.cipherState[j] + num & 255;
            byte b = this.cipherState[j];
            this.cipherState[j] = this.cipherState[num];
            this.cipherState[num] = b;
            index = (index + 1) % length;
        }
    }
	private void Crypt(byte[] data)
    {
        this.Crypt(data, 0, data.Length, data);
    }
	private void Crypt(byte[] data, int offset, int count)
    {
        this.Crypt(data, offset, count, data);
    }
	private void Crypt(byte[] data, byte[] output)
    {
        this.Crypt(data, 0, data.Length, output);
    }
	/// <summary>
	/// RC4 keystream: XORs each byte from offset up to offset plus count, for example offset 2 and
	/// count 3 covers indexes 2 to 4. The counters start at zero on every call while cipherState
	/// stays permuted, so callers re-key before each independent encryption. data and output may be
	/// the same array.
	/// </summary>
	private void Crypt(byte[] data, int offset, int count, byte[] output)
    {
        count += offset;
        int i = 0;
        int num = 0;
        for (int j = offset; j < count; j++)
        {
            i = i + 1 & 255;
            num = (int)this.cipherState[i] + num & 255;
            byte b = this.cipherState[i];
            this.cipherState[i] = this.cipherState[num];
            this.cipherState[num] = b;
            output[j] = (byte)(data[j] ^ this.cipherState[(int)(this.cipherState[i] + this.cipherState[num] & 255)]);
        }
    }
	/// <summary>
	/// Compares the first length bytes of the freshly computed userKey with the given saved copy,
	/// stopping at the first difference.
	/// </summary>
	private bool CompareKeys(byte[] key, int length)
    {
        for (int i = 0; i < length; i++)
        {
            if (this.userKey[i] != key[i])
            {
                return false;
            }
        }
        return true;
    }
}
