/*
 * Builds a 256-entry byte table by sampling an int array at evenly spaced positions and keeping
 * each sample's low eight bits. GetTable rebuilds the table on every call.
 */
using System;

internal class ByteLookupTable : FunctionBase
{
    private int sourceLength;

    public byte[] Table;

    public int[] Source;

    public ByteLookupTable(int[] source)
    {
        Source = source;
        sourceLength = source.Length;
    }

    public virtual byte[] GetTable() {
        BuildTable();
        return Table;
    }

    private void BuildTable()
    {
        int index;
        Table = new byte[256];
        for (int i = 0; i <= 255; i++) {
            // Maps i from 0..255 onto 0..length. With length 4, i = 128 gives floor(2.008) = 2.
            // Only i = 255 reaches the length itself, and the check below moves it to the last
            // index.
            index = (int) Math.Floor((double) (i * sourceLength / 255f));
            if (index == sourceLength) {
                index = sourceLength - 1;
            }
            Table[i] = (byte) (Source[index] & 255);
        }
    }
}
