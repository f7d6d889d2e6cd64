using System.Collections;

internal partial class KerningTable
{
	private const int Horizontal = 1;

	private const int Minimum = 2;

	private const int CrossStream = 4;

	private readonly Hashtable pairs;

	public KerningTable(Hashtable pairs)
	{
		this.pairs = pairs;
	}

	public KerningTable()
		: this(new Hashtable())
	{
	}

	public Hashtable Pairs()
	{
		return pairs;
	}

#if LANVODEX_062_UNNAMED_DECLS // Load(reader, TableCursor): no compiled file calls it; TableCursor is held nowhere (the readers use Read, 062)
	/// <summary>
	/// Skips the version, then walks each subtable and always seeks to start+length afterwards, so
	/// skipped or partly read subtables leave the stream aligned.
	/// </summary>
	public static KerningTable Load(BigEndianReader2 reader, TableCursor entry)
	{
		reader.Seek((long)entry.Current);
		reader.ReadUInt16();
		int tableCount = reader.ReadUInt16();
		Hashtable hashtable = new Hashtable();
		for (int i = 0; i < tableCount; i++)
		{
			long start = reader.BaseStream.Position;
			reader.ReadUInt16();
			int length = reader.ReadUInt16();
			int coverage = reader.ReadUInt16();
			bool horizontal = HasFlag(coverage, Horizontal);
			bool minimum = HasFlag(coverage, Minimum);
			bool crossStream = HasFlag(coverage, CrossStream);
			// The format sits in the high byte of coverage; only format 0, horizontal,
			// non-minimum, non-cross-stream subtables contribute pairs.
			int format = (coverage & 0xFF00) >> 8;
			if (format == 0 && horizontal && !minimum && !crossStream)
			{
				ReadPairs(reader, hashtable);
			}
			reader.BaseStream.Position = start + length;
		}
		return new KerningTable(hashtable);
	}
#endif

	public static bool HasFlag(int value, int flag)
	{
		return (value & flag) != 0;
	}

	private static void ReadPairs(BigEndianReader2 reader, Hashtable target)
	{
		// The three words after the count are skipped; only pairs are used.
		int pairCount = reader.ReadUInt16();
		reader.ReadUInt16();
		reader.ReadUInt16();
		reader.ReadUInt16();
		for (int i = 0; i < pairCount; i++)
		{
			int left = reader.ReadUInt16();
			int right = reader.ReadUInt16();
			int value = reader.ReadInt16();
			// A duplicate pair overwrites the earlier value, so the last one read wins.
			target[new CodePair(left, right)] = value;
		}
	}
}
