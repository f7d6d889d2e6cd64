using System;
using System.IO;

/// <summary>
/// Holds the salt, the encrypted verifier and the verifier hash of the CAPI Encryption.
/// </summary>
[CLSCompliant(false)]
internal class EncryptionInfo
{
    byte[] m_salt;
    byte[] m_verify = new byte[16];
    private int m_verifyHashSize;
    private byte[] m_verifyHash;
    private IntegerCodec m_codec = new IntegerCodec();

    internal byte[] Salt
    {
        get
        {
            return m_salt;
        }
        set
        {
            m_salt = value;
        }
    }

    internal byte[] EncryptedVerifier
    {
        get
        {
            return m_verify;
        }
        set
        {
            m_verifyHash = value;
        }
    }

    internal int VerifierHashSize
    {
        get
        {
            return m_verifyHashSize;
        }
        set
        {
            m_verifyHashSize = value;
        }
    }

    internal byte[] VerifierHash
    {
        get
        {
            return m_verifyHash;
        }
        set
        {
            m_verify = value;
        }
    }

    internal EncryptionInfo()
    {
    }
    internal EncryptionInfo(Stream inStream)
    {
        Load(inStream);
    }

    /// <summary>
    /// Loads the encryption information.
    /// </summary>
    /// <param name="inStream">The input stream what stores the encryption information.</param>
    internal void Load(Stream inStream)
    {
        Deserialize(inStream, false);
    }
    internal void Deserialize(Stream inStream, bool isWord97)
    {
        if (inStream == null)
        {
            throw new ArgumentNullException("inStream");
        }
        if (isWord97)
        {
            m_salt = new byte[16];
            inStream.Read(m_salt, 0, 16);
            inStream.Read(m_verify, 0, 16);
            m_verifyHash = new byte[16];
            inStream.Read(m_verifyHash, 0, 16);
            return;
        }
        byte[] data = new byte[4];
        int length = CheckLength(inStream, m_codec.ReadInt32(inStream, data));
        m_salt = new byte[length];
        inStream.Read(m_salt, 0, length);
        inStream.Read(m_verify, 0, m_verify.Length);
        m_verifyHashSize = CheckLength(inStream, m_codec.ReadInt32(inStream, data));
        m_verifyHash = new byte[m_verifyHashSize];
        inStream.Read(m_verifyHash, 0, m_verifyHashSize);
    }
    private static int CheckLength(Stream inStream, int length)
    {
        if (length < 0 || (inStream.CanSeek && length > inStream.Length - inStream.Position))
        {
            throw new InvalidDataException("Invalid encryption information length.");
        }
        return length;
    }
    /// <summary>
    /// Saves the encryption information to the stream.
    /// </summary>
    /// <param name="outStream">The out stream.</param>
    internal void Save(Stream outStream)
    {
        int length = m_salt.Length;
        m_codec.WriteInt32(outStream, length);
        outStream.Write(m_salt, 0, length);
        outStream.Write(m_verify, 0, m_verify.Length);
        m_codec.WriteInt32(outStream, m_verifyHashSize);
        length = m_verifyHash.Length;
        outStream.Write(m_verifyHash, 0, length);
    }
}
