/*
 * Resamples an integer array into a fresh 256-byte lookup table on every GetTable or
 * IByteTable.GetBytes call, keeping only each sampled value's low byte.
 */
using System;

class ArrayByteTable : IByteTable
{
    public ArrayByteTable(int[] values)
    {
        Values = values;
        count = values.Length;
    }
    
    public virtual byte[] GetTable()
    {
        Build();
        return Table;
    }
    
    byte[] IByteTable.GetBytes()
    {
        return GetTable();
    }
    
    private void Build()
    {
        const int tableSize = 256;
        Table = new byte[tableSize];
        for (int i = 0; i < tableSize; i++)
        {
            // With 4 values, i=64 gives floor(256/255.0)=1; only i=255 reaches count, which the
            // next check clamps to 3.
            int index = (int)Math.Floor(i * count / 255.0f);
            if (index == count)
            {
                index = count - 1;
            }
            Table[i] = (byte)(Values[index] & byte.MaxValue);
        }
    }
    
    private int count;
    public byte[] Table;
    public int[] Values;
}
