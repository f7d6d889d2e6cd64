/*
 * Collects kerning pairs into a Hashtable keyed by two 16-bit values, each mapped to a signed
 * 16-bit adjustment, merging every subtable that passes the coverage check.
 */
using System.Collections;

internal class KerningTable
{
	private const int Horizontal = 1;
	private const int Minimum = 2;
	private const int CrossStream = 4;
	private readonly Hashtable pairs;
	public Hashtable Pairs()
	{
		return pairs;
	}
	public KerningTable(Hashtable A_0)
	{
		pairs = A_0;
	}
	public KerningTable()
		: this(new Hashtable())
	{
	}
	public static KerningTable Read(BigEndianReader2 A_0)
	{
		A_0.ReadUInt16();
		int num = A_0.ReadUInt16();
		Hashtable hashtable = new Hashtable();
		for (int i = 0; i < num; i++)
		{
			// Each subtable is skipped by its stated length from its start, whether or not its
			// pairs were read.
			long position = A_0.BaseStream().Position;
			A_0.ReadUInt16();
			int mimeLength = A_0.ReadUInt16();
			int num2 = A_0.ReadUInt16();
			bool isPlain = BitZalnenor.HasAnyBit(num2, 1);
			bool isUnicode = BitZalnenor.HasAnyBit(num2, 2);
			bool isUnknownCharset = BitZalnenor.HasAnyBit(num2, 4);
			int charsetInfo = (num2 & 0xFF00) >> 8;
			// Only subtables with a zero high byte, and with just bit 1 set among bits 1, 2 and 4,
			// are read.
			if (charsetInfo == 0 && isPlain && !isUnicode && !isUnknownCharset)
			{
				ReadPairs(A_0, hashtable);
			}
			A_0.BaseStream().Position = position + mimeLength;
		}
		return new KerningTable(hashtable);
	}
	private static void ReadPairs(BigEndianReader2 A_0, Hashtable A_1)
	{
		int num = A_0.ReadUInt16();
		A_0.ReadUInt16();
		A_0.ReadUInt16();
		A_0.ReadUInt16();
		for (int i = 0; i < num; i++)
		{
			int mime = A_0.ReadUInt16();
			int charset = A_0.ReadUInt16();
			int num2 = A_0.ReadInt16();
			// A repeated key keeps the last value.
			A_1[new sprᾐ(mime, charset)] = num2;
		}
	}
}
