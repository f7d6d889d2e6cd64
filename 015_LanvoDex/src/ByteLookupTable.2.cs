/*
 * Turns an int array into a 256-entry byte table, rebuilding the table on every GetTable call.
 */
using System;

class ByteLookupTable : sprᭋ
{
    private int count = 0;

    public byte[] Table = null;
    public int[] Values = null;
    public ByteLookupTable(int[] values)
    {
        Values = values;
        count = Values.Length;
    }
    public virtual byte[] GetTable()
    {
        BuildTable();
        return Table;
    }
    byte[] sprᭋ.ᜀ()
    {
        return GetTable();
    }
    private void BuildTable()
    {
        Table = new byte[256];
        for (int i = 0; i <= byte.MaxValue; i++)
        {
            // This scales i to a slot. For example, count 4 and i 128 give floor(512/255f) = 2,
            // and i 255 gives 4, which the next check clamps to 3.
            int index = (int)Math.Floor(i * count / (float)byte.MaxValue);
            if (index == count)
                index = count - 1;
            // The mask keeps only the low 8 bits of the chosen value.
            Table[i] = (byte)(Values[index] & byte.MaxValue);
        }
    }
}
