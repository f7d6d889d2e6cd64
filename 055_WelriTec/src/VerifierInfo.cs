/*
 * Holds a salt, an encrypted verifier and the verifier's encrypted hash, and reads or writes them
 * in one of two layouts. The length-prefixed layout, used by the Stream constructor, Load and
 * Save, stores an Int32 salt length, the salt, a 16-byte encrypted verifier, an Int32 hash size
 * and then the hash. The fixed layout, read by ReadFromStream(stream, true), is three 16-byte
 * fields and has no Save counterpart.
 */
using System;
using System.IO;
using WelriTec.Documents.Converters.Encryption;

[CLSCompliant(false)]
internal class VerifierInfo
{
    #region Fields
    private byte[] salt = null;
    /// <summary>
    /// The 16-byte array is filled in place by both read layouts unless the setter has replaced it,
    /// in which case the read uses the new array's length.
    /// </summary>
    private byte[] encryptedVerifier = new byte[16];
    private byte[] encryptedVerifierHash = null;
    /// <summary>
    /// Only the length-prefixed read or the setter changes this value, and the fixed layout leaves
    /// it as it was. Save writes it as the count ahead of encryptedVerifierHash, so the two must
    /// agree for a Save and Load round trip.
    /// </summary>
    private int verifierHashSize;

    private BinaryCodec codec = new BinaryCodec();
    #endregion

    #region Properties
    /// <summary>
    /// Gets Salt
    /// </summary>
    internal byte[] Salt
    {
        get
        {
            return salt;
        }
        set
        {
            salt = value;
        }
    }

    /// <summary>
    /// Gets EncryptedVerifier
    /// </summary>
    internal byte[] EncryptedVerifier
    {
        get
        {
            return encryptedVerifier;
        }
        set
        {
            encryptedVerifier = value;
        }
    }

    /// <summary>
    /// Gets EncryptedVerifierHash
    /// </summary>
    internal byte[] EncryptedVerifierHash
    {
        get
        {
            return encryptedVerifierHash;
        }
        set
        {
            encryptedVerifierHash = value;
        }
    }

    /// <summary>
    /// Gets VerifierHashSize
    /// </summary>
    internal int VerifierHashSize
    {
        get
        {
            return verifierHashSize;
        }
        set
        {
            verifierHashSize = value;
        }
    }
    #endregion

    internal VerifierInfo()
    {
    }

    /// <summary>
    /// Create a new VerifierInfo from a stream.
    /// </summary>
    /// <param name="stream">the source stream.</param>
    internal VerifierInfo(Stream stream)
    {
        Load(stream);
    }

    /// <summary>
    /// Load VerifierInfo from a stream.
    /// </summary>
    /// <param name="stream">the source stream.</param>
    internal void Load(Stream stream)
    {
        this.ReadFromStream(stream, false);
    }

    /// <summary>
    /// Load VerifierInfo from a stream.
    /// </summary>
    /// <param name="stream">the source stream.</param>
    /// <param name="fixedSize">true to read fixed 16-byte fields.</param>
    internal void ReadFromStream(Stream stream, bool fixedSize)
    {
        if (stream == null)
            throw new ArgumentNullException(UtilsMethods.StreamErrMsg);

        if (fixedSize == false)
        {
            byte[] lengthBuf = new byte[sizeof(int)];
            // Each length is checked before the array is allocated, so a negative or oversized
            // value raises InvalidDataException instead of a large or failing allocation.
            int saltLength = this.codec.ReadInt32(stream, lengthBuf);
            CheckLength(stream, saltLength);
            salt = new byte[saltLength];
            stream.Read(salt, 0, saltLength);
            stream.Read(encryptedVerifier, 0, encryptedVerifier.Length);
            verifierHashSize = this.codec.ReadInt32(stream, lengthBuf);
            CheckLength(stream, verifierHashSize);
            encryptedVerifierHash = new byte[verifierHashSize];
            stream.Read(encryptedVerifierHash, 0, verifierHashSize);
        }
        else
        {
            salt = new byte[16];
            stream.Read(salt, 0, 16);
            stream.Read(encryptedVerifier, 0, 16);
            encryptedVerifierHash = new byte[16];
            stream.Read(encryptedVerifierHash, 0, 16);
        }
    }

    private static void CheckLength(Stream stream, int length)
    {
        // On a non-seekable stream only negative lengths are caught; a seekable 100-byte stream at
        // position 4 accepts lengths up to 96.
        if (length < 0 || (stream.CanSeek && length > stream.Length - stream.Position))
            throw new InvalidDataException("Invalid field length in verifier info.");
    }

    /// <summary>
    /// Writes VerifierInfo to a stream.
    /// </summary>
    /// <param name="stream">the destination stream.</param>
    internal void Save(Stream stream)
    {
        // Requires Salt and EncryptedVerifierHash to be set; both stay null after the
        // parameterless constructor.
        int length = salt.Length;
        this.codec.WriteInt32(stream, length);
        stream.Write(salt, 0, length);
        stream.Write(encryptedVerifier, 0, encryptedVerifier.Length);
        this.codec.WriteInt32(stream, verifierHashSize);
        length = encryptedVerifierHash.Length;
        stream.Write(encryptedVerifierHash, 0, length);
    }
}
