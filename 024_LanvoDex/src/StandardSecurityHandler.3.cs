/*
 * Encrypts a document's strings and streams with RC4 using keys derived from user and owner
 * passwords through MD5, and writes the encryption dictionary that records the derived hashes and
 * permission bits. ComputeEncryptionKeys runs first: it builds the permission word, the owner hash
 * and the file key, which Encrypt stores in documentIdentifier. ComputeDocumentHash then derives a
 * per-object key from that file key and the object number. Each Encrypt or Encode call then
 * re-seeds the RC4 state from that key through PrepareKey. One MD5 instance and one RC4 state
 * array are shared by every step, so calls must not interleave.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity;

internal class StandardSecurityHandler : ContentElement
{
  #region Member_Variables

  /// <summary>
  /// File key, 16 bytes in 128-bit mode or 5 otherwise, written by Encrypt and read by
  /// ComputeUserEntry and ComputeDocumentHash.
  /// </summary>
  private byte[] documentIdentifier;
  /// <summary>
  /// RC4 permutation filled by InitializeKey and advanced by Crypt; every method that encrypts
  /// overwrites it.
  /// </summary>
  private byte[] rc4State = new byte[256];
  private byte[] ownerPasswordHash = new byte[32];
  private byte[] userPasswordHash = new byte[32];
  /// <summary>
  /// 32-byte table that fills short passwords in PadPassword and is hashed or encrypted when
  /// building the user entry.
  /// </summary>
  private static byte[] paddingString = new byte[]{
                                0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
                                0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A,
                              };
  /// <summary>
  /// Shared MD5 instance; each use ends with Initialize so the next caller starts from a clean
  /// hash.
  /// </summary>
  private MD5 encryptor = new MD5CryptoServiceProvider();
  private PdfSecurityOptions algorithm;
  internal Context Document;
  private byte[] encryptionKey;
  int m_hashLength;
  internal int Permissions;

  #endregion

  #region Constructors

  internal StandardSecurityHandler(Context document, PdfSecurityOptions options)
      :
  base(document.Catalog)
  {
    this.Document = document;
    document.Security = this;
    this.algorithm = options;
  }

  #endregion

  #region Properties

  internal string GetUserPassword()
  {
    return this.algorithm.UserPassword;
  }

  internal void SetUserPassword(string value)
  {
    this.algorithm.UserPassword = value;
  }

  internal string GetOwnerPassword()
  {
    return this.algorithm.OwnerPassword;
  }

  internal void SetOwnerPassword(string value)
  {
    this.algorithm.OwnerPassword = value;
  }

  /// <summary>
  /// Collects the option flags into one bit set; both extract-content options map to the same flag.
  /// </summary>
  PdfUserAccessPermission PermissionsChelper
  {
    get
    {
      PdfUserAccessPermission permission = PdfUserAccessPermission.None;
      if (this.algorithm.PrintPermission) permission |= PdfUserAccessPermission.PermitPrint;
      if (this.algorithm.FullQualityPrintPermission) permission |= PdfUserAccessPermission.PermitFullQualityPrint;
      if (this.algorithm.ModifyDocumentPermission) permission |= PdfUserAccessPermission.PermitModifyDocument;
      if (this.algorithm.AssembleDocumentPermission) permission |= PdfUserAccessPermission.PermitAssembleDocument;
      if (this.algorithm.FillFormsPermission) permission |= PdfUserAccessPermission.PermitFormsFill;
      if (this.algorithm.AnnotationsPermission) permission |= PdfUserAccessPermission.PermitAnnotations;
      if (this.algorithm.ExtractContentPermissionObsolete) permission |= PdfUserAccessPermission.PermitExtractContent;
      if (this.algorithm.ExtractContentPermission) permission |= PdfUserAccessPermission.PermitExtractContent;
      return permission;
    }
  }

  #endregion

  #region Overrides

  /// <summary>
  /// Writes the O and U entries as the 32-byte hashes from ComputeEncryptionKeys, so that method
  /// must run before this one.
  /// </summary>
  public override void WriteEncryptionDictionary(XrefTableWriter writer)
  {
    writer.RecordOffset(this);
    writer.BeginDictionary();
    writer.WriteEntry("Filter", "Standard");
    writer.WriteEntry("", "");
    writer.WriteKeyword("O");
    writer.WriteString(this.ownerPasswordHash);
    writer.WriteKeyword("");
    writer.WriteKeyword("U");
    writer.WriteString(this.userPasswordHash);
    writer.WriteKeyword("");
    writer.WriteInteger("P", this.Permissions);
    writer.WriteEntry("V", "1");
    writer.WriteEntry("R", "2");
    writer.EndDictionary();
    writer.WriteHeader();
  }

  #endregion

  #region Implementation

  /// <summary>
  /// Encrypts in place and returns the same array; null or empty input comes back unchanged, with
  /// no key setup.
  /// </summary>
  internal byte[] EncryptData(byte[] data)
  {
    if (data == null || data.Length == 0) return data;
    PrepareKey();
    Crypt(data);
    return data;
  }

  internal byte[] EncryptRange(byte[] data, int offset, int length)
  {
    if (data == null || data.Length == 0) return data;
    PrepareKey();
    Crypt(data, offset, length);
    return data;
  }

  /// <summary>
  /// Encrypts the stream's underlying buffer in place, limited to its first Length bytes so unused
  /// capacity is left alone.
  /// </summary>
  internal void EncryptStream(MemoryStream data)
  {
    if (data == null || data.Length == 0) return;
    PrepareKey();
    Crypt(data.GetBuffer(), 0, (int)data.Length);
  }

  /// <summary>
  /// Prefixes the FE FF marker and encrypts marker and text together; an empty string returns only
  /// the two unencrypted marker bytes.
  /// </summary>
  internal byte[] EncodeUnicode(string source)
  {
    byte[] bytes = Encoding.BigEndianUnicode.GetBytes(source);
    byte[] result = new byte[bytes.Length + 2];
    Array.Copy(bytes, 0, result, 2, bytes.Length);
    result[0] = 0xFE;
    result[1] = 0xFF;
    if (bytes.Length == 0)
      return result;

    PrepareKey();
    Crypt(result, 0, result.Length);
    return result;
  }

  internal byte[] EncodeUtf8(string source)
  {
    byte[] bytes = Encoding.UTF8.GetBytes(source);
    byte[] result = new byte[bytes.Length + 2];
    Array.Copy(bytes, 0, result, 2, bytes.Length);
    result[0] = 0xFE;
    result[1] = 0xFF;
    if (bytes.Length == 0)
      return result;

    PrepareKey();
    Crypt(result, 0, result.Length);
    return result;
  }

  internal byte[] EncodeAscii(string source)
  {
    byte[] bytes = Encoding.ASCII.GetBytes(source);
    if (bytes == null || bytes.Length == 0)
      return bytes;
    PrepareKey();
    Crypt(bytes, 0, bytes.Length);
    return bytes;
  }

  /// <summary>
  /// The mask sets bits 6, 7 and 12 to 31, and the next step clears bits 0 and 1. With no
  /// permission flags the value becomes 0xFFFFF0C0, which is -3904 as an int.
  /// </summary>
  public void ComputeEncryptionKeys()
  {
    this.Permissions = (int)this.PermissionsChelper;
    bool is128Bit = true;
    // An empty user password is padded entirely from the table, and an owner password that is
    // missing falls back to the user password.
    if (GetUserPassword() == null || GetUserPassword().Length == 0)
      SetUserPassword("");
    if (GetOwnerPassword() == null || GetOwnerPassword().Length == 0)
      SetOwnerPassword(GetUserPassword());
    this.Permissions |= is128Bit ? unchecked((int)0xFFFFF0C0) : unchecked((int)0xFFFFFFC0);
    Permissions &= ~(int)3;
    byte[] userPasswordBytes = PadPassword(GetUserPassword());
    byte[] ownerPasswordBytes = PadPassword(GetOwnerPassword());
    encryptor.Initialize();
    this.ownerPasswordHash = ComputeOwnerHash(userPasswordBytes, ownerPasswordBytes, is128Bit);

    byte[] key = this.Document.DocumentKey;
    // Besides setting userPasswordHash, this call fixes documentIdentifier, which
    // ComputeDocumentHash needs later.
    ComputeUserHash(key, GetUserPassword(), ownerPasswordHash, Permissions, is128Bit);
  }

  /// <summary>
  /// Returns 1 for a user password match, 2 for an owner password match and 0 otherwise. The clones
  /// keep the stored hashes, because each ComputeUserHash call overwrites ownerPasswordHash,
  /// userPasswordHash and documentIdentifier. Since revision is fixed at 3, only the first 16 bytes
  /// are compared.
  /// </summary>
  public int VerifyPassword(string password, byte[] documentKey)
  {
    byte[] ownerHash = (byte[])ownerPasswordHash.Clone();
    byte[] userHash = (byte[])userPasswordHash.Clone();
    int permissions = Permissions;
    int revision = 3;
    if (password == null)
      password = "";

    bool is128Bit = revision == 3;
    int length = is128Bit ? 16 : 32;

    ComputeUserHash(documentKey, password, ownerHash, permissions, is128Bit);
    if (IsMatch(userHash, length))
    {
      return 1;
    }

    ComputeUserHashFromOwner(documentKey, password, ownerHash, permissions, is128Bit);
    if (IsMatch(userHash, length))
    {
      return 2;
    }

    ComputeUserHash(documentKey, password, ownerHash, permissions, is128Bit);
    if (IsMatch(userHash, length))
    {
      return 1;
    }
    return 0;
  }

  /// <summary>
  /// Runs the owner-hash transform on the stored owner hash with the candidate password and uses
  /// the result as the padded user password for the user-entry check.
  /// </summary>
  private void ComputeUserHashFromOwner(byte[] documentKey, string ownerPassword, byte[] ownerHash, int permissions, bool e128)
  {
    byte[] userKey = ComputeOwnerHash(ownerHash, PadPassword(ownerPassword), e128);
    Encrypt(documentKey, userKey, ownerHash, permissions, e128);
    ComputeUserEntry(documentKey);
  }

  /// <summary>
  /// Without 128-bit mode, the first 5 MD5 bytes key a single RC4 pass over the padded user
  /// password. In 128-bit mode the digest is rehashed 50 times, and 20 RC4 passes follow, pass i
  /// keyed by the first 16 digest bytes XOR i.
  /// </summary>
  private byte[] ComputeOwnerHash(byte[] userPassword, byte[] ownerKey, bool e128)
  {
    byte[] baseKey = new byte[32];
    byte[] hash = encryptor.ComputeHash(ownerKey);

    if (!e128)
    {
      InitializeKey(hash, 0, 5);
      Crypt(userPassword, baseKey);
      return baseKey;
    }

    byte[] eKey = new byte[16];
    for (int k = 0; k < 50; k++)
    {
      hash = encryptor.ComputeHash(hash);
    }

    Array.Copy(userPassword, 0, baseKey, 0, 32);
    for (int i = 0; i < 20; i++)
    {
      for (int h = 0; h < eKey.Length; h++)
      {
        eKey[h] = (byte)(hash[h] ^ i);
      }
      InitializeKey(eKey);
      Crypt(baseKey);
    }
    return baseKey;
  }

  /// <summary>
  /// Per-object key is MD5 of the file key plus the object number's low three bytes and two zero
  /// bytes. The key length is the file key length plus 5, capped at 16. For example, 16 gives 21
  /// and is capped to 16, while 5 gives 10.
  /// </summary>
  internal void ComputeDocumentHash(ContentElement element)
  {
    byte[] input = new byte[5];
    encryptor.Initialize();

    input[0] = (byte)element.ObjectNumber;
    input[1] = (byte)(element.ObjectNumber >> 8);
    input[2] = (byte)(element.ObjectNumber >> 16);
    input[3] = (byte)0;
    input[4] = (byte)0;

    encryptor.TransformBlock(documentIdentifier, 0, documentIdentifier.Length, documentIdentifier, 0);
    encryptor.TransformFinalBlock(input, 0, input.Length);
    encryptionKey = encryptor.Hash;
    encryptor.Initialize();
    m_hashLength = documentIdentifier.Length + 5;
    if (m_hashLength > 16)
      m_hashLength = 16;
  }

  private void ComputeUserHash(byte[] documentKey, string userPassword, byte[] ownerHashPassword, int permissions, bool e128)
  {
    Encrypt(documentKey, PadPassword(userPassword), ownerHashPassword, permissions, e128);
    ComputeUserEntry(documentKey);
  }

  /// <summary>
  /// Hashes padded password, owner hash, the permissions as 4 little-endian bytes, and the document
  /// key, in that order. For -3904 the permission bytes are C0 F0 FF FF. The empty final block only
  /// closes the digest.
  /// </summary>
  private void Encrypt(byte[] block, byte[] key, byte[] ownerHashPassword, int permissions, bool e128)
  {
    // Stores the caller's array itself, which is why VerifyPassword passes a clone.
    ownerPasswordHash = ownerHashPassword;
    documentIdentifier = new byte[e128 ? 16 : 5];
    encryptor.Initialize();
    encryptor.TransformBlock(key, 0, key.Length, key, 0);
    encryptor.TransformBlock(ownerHashPassword, 0, ownerHashPassword.Length, ownerHashPassword, 0);

    byte[] input = new byte[4];
    input[0] = (byte)(permissions);
    input[1] = (byte)(permissions >> 8);
    input[2] = (byte)(permissions >> 16);
    input[3] = (byte)(permissions >> 24);

    encryptor.TransformBlock(input, 0, 4, input, 0);
    encryptor.TransformBlock(block, 0, block.Length, block, 0);

    encryptor.TransformFinalBlock(input, 0, 0);
    byte[] hash = encryptor.Hash;
    encryptor.Initialize();
    // In 128-bit mode the digest is rehashed 50 more times before being cut to the key length.
    if (documentIdentifier.Length == 16)
    {
      int i = 0;
      while (i < 50)
      {
        hash = encryptor.ComputeHash(hash);
        encryptor.Initialize();
        i++;
      }
    }
    System.Array.Copy(hash, 0, documentIdentifier, 0, documentIdentifier.Length);
  }

  /// <summary>
  /// Relies on the shared MD5 being freshly initialized, which Encrypt leaves it.
  /// </summary>
  private void ComputeUserEntry(byte[] documentKey)
  {
    // In 5-byte mode the user entry is the padding table RC4-encrypted under the file key.
    if (documentIdentifier.Length != 16)
    {
      InitializeKey(documentIdentifier);
      Crypt(paddingString, userPasswordHash);
      return;
    }

    encryptor.TransformBlock(paddingString, 0, paddingString.Length, paddingString, 0);
    encryptor.TransformFinalBlock(documentKey, 0, documentKey.Length);
    byte[] hash = encryptor.Hash;
    encryptor.Initialize();
    Array.Copy(hash, 0, userPasswordHash, 0, 16);
    // Only the first 16 bytes carry hash data; bytes 16 to 31 are zeroed so the 32-byte entry is
    // fixed.
    for (int i = 16; i < 32; i++)
    {
      userPasswordHash[i] = 0;
    }

    // Twenty RC4 passes over those 16 bytes, pass j keyed by the file key XOR j.
    for (int j = 0; j < 20; j++)
    {
      for (int k = 0; k < documentIdentifier.Length; k++)
      {
        hash[k] = (byte)(documentIdentifier[k] ^ j);
      }
      InitializeKey(hash, 0, documentIdentifier.Length);
      Crypt(userPasswordHash, 0, 16);
    }
  }

  /// <summary>
  /// Pads to exactly 32 bytes. "abc" fills positions 0 to 2 and takes table bytes 0 to 28 for
  /// positions 3 to 31, while longer passwords are cut at 32. ASCII encoding gives one byte per
  /// char, so Length matches the byte count.
  /// </summary>
  byte[] PadPassword(string password)
  {
    byte[] userKeyPass = new byte[32];
    if (password == null)
    {
      Array.Copy(paddingString, 0, userKeyPass, 0, 32);
      return userKeyPass;
    }

    int userPasswordSize = password.Length;
    Array.Copy(Encoding.ASCII.GetBytes(password), 0, userKeyPass, 0, Math.Min(userPasswordSize, 32));
    if (userPasswordSize < 32)
    {
      Array.Copy(paddingString, 0, userKeyPass, userPasswordSize, 32 - userPasswordSize);
    }
    return userKeyPass;
  }

  private void PrepareKey()
  {
    InitializeKey(encryptionKey, 0, m_hashLength);
  }

  /// <summary>
  /// RC4 key schedule; the key index wraps modulo length, so a zero length throws
  /// DivideByZeroException.
  /// </summary>
  private void InitializeKey(byte[] key)
  {
    InitializeKey(key, 0, key.Length);
  }

  private void InitializeKey(byte[] key, int offset, int length)
  {
    int keyIndex = 0, j = 0;
    for (int t = 0; t < 256; t++)
    {
      rc4State[t] = (byte)t;
    }
    for (int i = 0; i < 256; i++)
    {
      j = key[keyIndex + offset] + rc4State[i] + j & 255;
      byte v = rc4State[i];
      rc4State[i] = rc4State[j];
      rc4State[j] = v;
      keyIndex = (keyIndex + 1) % length;
    }
  }

  private void Crypt(byte[] data)
  {
    Crypt(data, 0, data.Length, data);
  }

  private void Crypt(byte[] data, int offset, int length)
  {
    Crypt(data, offset, length, data);
  }

  private void Crypt(byte[] source, byte[] destination)
  {
    Crypt(source, 0, source.Length, destination);
  }

  /// <summary>
  /// x and y restart at zero on each call while the permutation carries over, so each public entry
  /// point re-seeds the state first to begin a fresh keystream.
  /// </summary>
  private void Crypt(byte[] source, int offset, int length, byte[] destination)
  {
    length += offset;
    int x = 0, y = 0;
    for (int i = offset; i < length; i++)
    {
      x = x + 1 & 255;
      y = rc4State[x] + y & 255;
      byte v = rc4State[x];
      rc4State[x] = rc4State[y];
      rc4State[y] = v;
      destination[i] = (byte)(source[i] ^ rc4State[rc4State[x] + rc4State[y] & 255]);
    }
  }

  /// <summary>
  /// Compares the recomputed userPasswordHash with the saved copy over the first length bytes.
  /// </summary>
  private bool IsMatch(byte[] data, int length)
  {
    for (int i = 0; i < length; i++)
    {
      if (userPasswordHash[i] != data[i])
      {
        return false;
      }
    }
    return true;
  }

  #endregion
}
