/*
 * Builds a kerning lookup from a table in the TrueType kern layout, mapping a KerningKey of left
 * and right values to a signed adjustment. Parse walks each subtable, reads pairs only from those
 * that qualify, and seeks past each one by its stated length.
 */
using System.Collections;

internal class ReferenceMap
{
	private const int Horizontal = 1;

	private const int Minimum = 2;

	private const int CrossStream = 4;

	private readonly Hashtable map;

	public Hashtable Map
	{
		get
		{
			return this.map;
		}
	}

	public ReferenceMap(Hashtable map)
	{
		this.map = map;
	}

	public ReferenceMap()
		: this(new Hashtable())
	{
	}

	public static ReferenceMap Parse(BigEndianReader reader)
	{
		reader.ReadUInt16();
		int tableCount = reader.ReadUInt16();
		Hashtable hashtable = new Hashtable();
		for (int i = 0; i < tableCount; i++)
		{
			long position = reader.get_BaseStream().Position;
			reader.ReadUInt16();
			int length = reader.ReadUInt16();
			int coverage = reader.ReadUInt16();
			bool horizontal = FlagHelper.abrm(coverage, 1);
			bool minimum = FlagHelper.abrm(coverage, 2);
			bool crossStream = FlagHelper.abrm(coverage, 4);
			// The format is the high byte of coverage, so 0x0100 gives format 1 and that
			// subtable's pairs are skipped.
			int format = (coverage & 65280) >> 8;
			if (format == 0 && horizontal && !minimum && !crossStream)
			{
				ReferenceMap.ReadPairs(reader, hashtable);
			}
			// Seeking from the recorded start skips unread fields and unsupported subtables alike.
			reader.get_BaseStream().Position = position + length;
		}
		return new ReferenceMap(hashtable);
	}

	private static void ReadPairs(BigEndianReader reader, Hashtable table)
	{
		int pairCount = reader.ReadUInt16();
		// Three 16-bit search fields are skipped. A repeated pair overwrites the earlier value.
		reader.ReadUInt16();
		reader.ReadUInt16();
		reader.ReadUInt16();
		for (int i = 0; i < pairCount; i++)
		{
			int left = reader.ReadUInt16();
			int right = reader.ReadUInt16();
			int value = reader.ReadInt16();
			KerningKey key = new KerningKey(left, right);
			table[key] = value;
		}
	}
}
