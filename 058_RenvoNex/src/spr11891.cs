/// <summary>
/// The CSS property name table DocumentWriter2.LookupCode reads (uby: uca() = first entry index per name hash, the hash
/// NameTable.FinishHash gives CssParser; ucc()[i] = entry i with its name uck and hash ucj; 0 = unknown property). No copy
/// holds the table and no file lists the property names with their numbers, so (assumed, the plainest form
/// the caller allows) it holds no names: every lookup gives 0, an unknown property. Fill uby with the real names and
/// numbers when they turn up; no number is invented here.
/// </summary>
internal static class spr11891
{
	internal static readonly PropertyNames uby = new PropertyNames();

	internal sealed class PropertyNames
	{
		private readonly short[] hashIndex = new short[NameTable.HashSize];

		private readonly Entry[] entries = new Entry[] { new Entry() };

		internal short[] uca()
		{
			return hashIndex;
		}

		internal Entry[] ucc()
		{
			return entries;
		}
	}

	internal struct Entry
	{
		internal string uck;

		internal short ucj;
	}
}
