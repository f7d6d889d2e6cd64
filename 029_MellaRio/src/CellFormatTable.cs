/*
 * Reads a count of (Row, Column) pairs followed by extra short values, then resolves any index:
 * explicit pairs first, then the last pair's Row combined with an extra value, then the last Row
 * with zero. The constructor needs A_2 >= A_1, since a negative array size throws.
 */
using System.Drawing.Printing;
using System.Windows.Forms;

internal class CellFormatTable
{
	internal ValuePair[] Entries;

	internal short[] Indices;

	internal CellFormatTable(EndianReader A_0, int A_1, int A_2)
	{
		Entries = new ValuePair[A_1];
		for (int i = 0; i < Entries.Length; i++)
		{
			Entries[i].Row = A_0.ReadUShort();
			Entries[i].Column = A_0.ReadShort();
		}
		Indices = new short[A_2 - A_1];
		for (int j = 0; j < Indices.Length; j++)
		{
			Indices[j] = A_0.ReadShort();
		}
	}

	internal ValuePair GetEntry(int A_0)
	{
		ValuePair result = default(ValuePair);
		if (A_0 < Entries.Length)
		{
			return Entries[A_0];
		}
		// With 3 entries and 2 extra values, index 3 uses Indices[0], index 4 uses Indices[1], and
		// index 5 or higher gives (last Row, 0).
		result = Entries[Entries.Length - 1];
		if (A_0 - Entries.Length >= Indices.Length)
		{
			return new ValuePair(Entries[Entries.Length - 1].Row, 0);
		}
		short num = Indices[A_0 - Entries.Length];
		return new ValuePair(result.Row, num);
	}
}
