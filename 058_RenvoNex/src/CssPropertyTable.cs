/// <summary>
/// The CSS property name table DocumentWriter2.LookupCode reads (Instance: HashIndex() = first entry index per name hash, the hash
/// NameTable.FinishHash gives CssParser; Entries()[i] = entry i with its name Name and hash Hash; 0 = unknown property). No copy
/// holds the table and no file lists the property names with their numbers, so (assumed, the plainest form
/// the caller allows) it holds no names: every lookup gives 0, an unknown property. Fill Instance with the real names and
/// numbers when they turn up; no number is invented here.
/// </summary>
internal static class CssPropertyTable
{
	internal static readonly PropertyNames Instance = new PropertyNames();

	internal sealed class PropertyNames
	{
		private readonly short[] hashIndex = new short[NameTable.HashSize];

		private readonly Entry[] entries = new Entry[] { new Entry() };

		internal short[] HashIndex()
		{
			return hashIndex;
		}

		internal Entry[] Entries()
		{
			return entries;
		}
	}

	internal struct Entry
	{
		internal string Name;

		internal short Hash;
	}
}
