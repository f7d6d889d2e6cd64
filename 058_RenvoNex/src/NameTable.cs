// plainest working form: the original per-tag data is in no folder; ids are ContentType2's.
/// <summary>
/// The HTML name table: tag and attribute names by name index (ContentType2), with the hash the readers look names up by
/// (DocumentWriter2.LookupTypeCode: HashIndex[hash] is the first index of the hash, Entries[index].Name/Hash; CssParser
/// builds the hash with CombineHash/FinishHash; BufferedReader the same) and the tag id a tag name opens (Tokenizer:
/// Entries[name].TagId, an index of Grammar.Table). Built at run time from ContentType2's named members, lowercased
/// (HttpEquiv -> "http-equiv"); the ValueNN members have no name and no entry. Index 6 is the unknown name
/// (DocumentWriter2 returns (ContentType2)6 for a name not in the table). The hash is this file's own (no copy holds
/// one): h = h * 33 + lowercase(c), then modulo 1021; it gives the 44 names distinct values, so each chain is one entry.
/// </summary>
internal static class NameTable
{
	internal const int HashSize = 1021;
	internal const ContentType2 Unknown = (ContentType2)6;

	internal struct NameEntry
	{
		internal string Name;
		internal short Hash;
		internal byte TagId;
		/// <summary>The part meta PartReaderBase.GetPartMeta hands out; no caller reads it, so it stays 0.</summary>
		internal ErrorCode3 Meta;
	}

	internal static readonly NameEntry[] Entries;
	internal static readonly byte[] HashIndex;

	static NameTable()
	{
		Entries = new NameEntry[256];
		HashIndex = new byte[HashSize];
		for (int i = 0; i < Entries.Length; i++)
		{
			Entries[i].Hash = -1;
			Entries[i].TagId = Grammar.UnknownTag;
		}
		foreach (ContentType2 id in (ContentType2[])System.Enum.GetValues(typeof(ContentType2)))
		{
			string member = id.ToString();
			if (member.StartsWith("Value", System.StringComparison.Ordinal))
			{
				continue;
			}
			string name = id == ContentType2.HttpEquiv ? "http-equiv" : member.ToLowerInvariant();
			int hash = 0;
			for (int i = 0; i < name.Length; i++)
			{
				hash = CombineHash(hash, name[i]);
			}
			short finished = FinishHash(hash);
			Entries[(byte)id].Name = name;
			Entries[(byte)id].Hash = finished;
			Entries[(byte)id].TagId = Grammar.TagIdOf(id);
			if (HashIndex[finished] == 0)
			{
				HashIndex[finished] = (byte)id;
			}
		}
	}

	internal static int CombineHash(int hash, char c)
	{
		return unchecked(hash * 33 + CharClassifier.ToAsciiLower(c));
	}

	internal static short FinishHash(int hash)
	{
		return (short)((hash & 0x7FFFFFFF) % HashSize);
	}

	/// <summary>The name index of a tag or attribute name (ASCII case-insensitive); Unknown when the table lacks it.</summary>
	internal static ContentType2 Lookup(string name)
	{
		int hash = 0;
		for (int i = 0; i < name.Length; i++)
		{
			hash = CombineHash(hash, name[i]);
		}
		int index = HashIndex[FinishHash(hash)];
		if (index > 0 && string.Equals(Entries[index].Name, name, System.StringComparison.OrdinalIgnoreCase))
		{
			return (ContentType2)index;
		}
		return Unknown;
	}
}
