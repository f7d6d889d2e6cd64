using System;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Key that compares and hashes the contents of a byte array.
/// </summary>
internal class ByteArrayKey
{
    #region Fields
    private byte[] m_data;
    private int m_hashCode;
    #endregion

    #region Constructors
    private ByteArrayKey()
    {
    }

    /// <summary>
    /// Initializes a new instance of the ByteArrayKey class.
    /// </summary>
    /// <param name="data">Bytes of the key.</param>
    public ByteArrayKey(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException("data");

        m_data = data;
        CalculateHashCode();
    }
    #endregion

    #region Methods
    /// <summary>
    /// Compares the key with another key or a byte array.
    /// </summary>
    /// <param name="obj">Object to compare with.</param>
    /// <returns>True if the contents are equal.</returns>
    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;

        byte[] other = null;
        if (obj is ByteArrayKey)
            other = ((ByteArrayKey)obj).m_data;
        else if (obj is byte[])
            other = (byte[])obj;

        if (other == null)
            return false;

        return BiffRecordRaw.CompareArrays(m_data, other);
    }

    /// <summary>
    /// Returns the hash code of the key.
    /// </summary>
    /// <returns>Hash code.</returns>
    public override int GetHashCode()
    {
        return m_hashCode;
    }

    private void CalculateHashCode()
    {
        int length = m_data.Length;
        int count = length / 4;
        m_hashCode = 0;

        for (int i = 0, offset = 0; i < count; i++, offset += 4)
        {
            m_hashCode |= BitConverter.ToInt32(m_data, offset);
        }
    }
    #endregion
}
