/*
 * Builds Guids from the hash that GuidHasher computes over a byte range. Also computes an int hash
 * of a string by keeping two running values, each fed from different characters, and combining
 * them at the end.
 */
using System;

class GuidFactory
{
    public GuidFactory()
    {
    }

    public static Guid FromBytes(byte[] nameSource)
    {
        return FromBytesRange(nameSource, 0, nameSource.Length);
    }

    public static Guid FromBytesRange(byte[] nameSource, int index, int count)
    {
        GuidHasher alg = new GuidHasher();
        // The Guid constructor throws unless the computed hash is exactly 16 bytes.
        return new Guid(alg.ComputeHash(nameSource, index, count));
    }

    public static int HashString(string data)
    {
        int hash1 = 352654597;
        int hash2 = hash1;
        int index = 0;
        int length = data.Length;
        // Each pass takes up to four characters. The first two are packed into m, with the second
        // in the high 16 bits, and feed hash1; the next two go into k and feed hash2.
        while (length > 0)
        {
            int i = data[index];
            int j = 0;
            int k = 0;
            if (length > 1)
            {
                j = data[index + 1];
            }
            int m = (j << 16) + i;
            int i2 = 0;
            int i3 = 0;
            if (length > 2)
            {
                i2 = data[index + 2];
                if (length > 3)
                {
                    i3 = data[index + 3];
                }
            }
            k = (i3 << 16) + i2;
            hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ m;
            // With two or fewer characters left, only hash1 changes. A three-character string
            // still updates hash2, with k holding the third character.
            if (length <= 2)
            {
                break;
            }
            hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ k;
            index += 4;
            length -= 4;
        }
        // A null string throws at data.Length, and an empty string combines the two seed values
        // unchanged.
        return hash1 + hash2 * 1566083941;
    }
}
