using System; 
using System.Diagnostics.CodeAnalysis; 
using System.Linq; 
using System.Runtime.InteropServices; 
internal class Hashing
{
    /// <summary>
    /// Gets the guid of the specified data.
    /// </summary>
    /// <param name="data">The data array.</param>
    /// <returns>The guid associated with the data.</returns>
    public static Guid ToGuid(byte[] data)
    {
        return ToGuid(data, 0, data.Length);
    }

    /// <summary>
    /// Gets the guid of the specified data.
    /// </summary>
    /// <param name="data">The data array.</param>
    /// <param name="offset">The starting position within 'data'.</param>
    /// <param name="count">The number of bytes to read from 'data'.</param>
    /// <returns>The guid associated with the data.</returns>
    public static Guid ToGuid(byte[] data, int offset, int count)
    {
        ByteDigest md5 = new ByteDigest();
        return new Guid(md5.ComputeHash(data, offset, count));
    }
    #region Methods

    public static int ComputeHash(string strText)
    {
        int hash1 = 352654597;
        int hash2 = hash1;

        int position = 0;
        int length = strText.Length;

        while (length > 0)
        {
            int c1 = strText[position];
            int c2 = length > 1 ? strText[position + 1] : 0;
            int c3 = length > 2 ? strText[position + 2] : 0;
            int c4 = length > 3 ? strText[position + 3] : 0;

            uint stringHash = (uint)InteropStringHash(c2, c1);
            hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ (int)stringHash;
            if (length <= 2)
            {
                break;
            }
            hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ (int)InteropStringHash(c4, c3);

            position += 4;
            length -= 4;
        }

        return hash1 + (hash2 * 1566083941);
    }

    private static uint InteropStringHash(int hiWord, int loWord)
    {
        return (uint)((hiWord << 16) + loWord);
    }
    #endregion
}
