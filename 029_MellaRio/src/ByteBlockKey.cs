/*
 * Lets byte arrays act as keys compared by content: the constructor stores the array and computes
 * its hash once, GetHashCode returns that cached value, and Equals passes both arrays to
 * BiffRecordRaw.CompareArrays.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Wraps a byte array so that arrays with equal contents compare equal
/// </summary>
class ByteBlockKey
{
    #region Fields
    private byte[] m_data;
    private int m_iHash;
    #endregion

    #region Constructors
    private ByteBlockKey()
    {
    }

    public ByteBlockKey(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        m_data = data;
        ComputeHash();
    }
    #endregion

    #region Methods
    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;

        byte[] other = null;
        // Either another key or a bare byte array can match; any other object type returns false.
        if (obj is ByteBlockKey)
            other = ((ByteBlockKey)obj).m_data;
        else if (obj is byte[])
            other = (byte[])obj;

        if (other == null)
            return false;

        return BiffRecordRaw.CompareArrays(m_data, other);
    }

    public override int GetHashCode()
    {
        return m_iHash;
    }

    private void ComputeHash()
    {
        // Only whole 4-byte groups are ORed into the hash, so a 6-byte array uses bytes 0 to 3 and
        // an array under 4 bytes hashes to 0.
        int count = m_data.Length / 4;
        m_iHash = 0;
        for (int i = 0, offset = 0; i < count; i++, offset += 4)
        {
            m_iHash |= BitConverter.ToInt32(m_data, offset);
        }
    }
    #endregion
}
