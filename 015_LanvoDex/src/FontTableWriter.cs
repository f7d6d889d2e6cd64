/*
 * Builds the bytes of a TrueType-style character-to-glyph mapping table in a memory stream,
 * written big-endian. The output is a header with two subtable records, then a format 6 trimmed
 * mapping, then a format 4 segment mapping. Build must run the steps in its order, because
 * BuildGlyphIndexMap sets the fields and the second offset that the later writers emit. The stream
 * is a field that is never reset, so a second Build call would append a second copy after the
 * first.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;

internal class FontTableWriter
{
	internal MemoryStream Build()
	{
		this.platformIds = new int[]
		{
			1,
			3
		};
		this.encodingIds = new int[]
		{
			0,
			1
		};
		// 20 is the size of the header that WriteSegmentTables writes: 2+2 bytes, plus two records
		// of 2+2+4 bytes. BuildGlyphIndexMap recomputes the second entry.
		this.offsets = new int[]
		{
			20,
			131102
		};
		this.BuildGlyphIndexMap();
		this.WriteSegmentTables();
		this.WriteGlyphIndexes();
		this.WriteGlyphMappings();
		return this.stream;
	}

	internal void WriteSegmentTables()
	{
		this.WriteShort(0);
		this.WriteShort(2);
		// Each record pairs platformIds[i] with encodingIds[i] and offsets[i].
		for (int i = 0; i < 2; i++)
		{
			this.WriteShort((short)this.platformIds[i]);
			this.WriteShort((short)this.encodingIds[i]);
			this.WriteInt(this.offsets[i]);
		}
	}

	internal void WriteGlyphIndexes()
	{
		// Fields in order: format 6, byte length, language 0, first code, entry count, then one
		// glyph index per code.
		this.WriteShort(6);
		this.WriteShort((short)this.tableLength);
		this.WriteShort(0);
		this.WriteShort((short)this.firstCode);
		this.WriteShort((short)this.entryCount);
		for (int i = 0; i < this.glyphIndexes.Length; i++)
		{
			this.WriteShort((short)this.glyphIndexes[i]);
		}
	}

	/// <summary>
	/// Maps codes 0..65534 to themselves and maps 65535 to glyph 1, which gives 65536 entries.
	/// tableLength = 65536*2+10 = 131082, and offsets[1] = 20+131082 = 131102.
	/// </summary>
	internal void BuildGlyphIndexMap()
	{
		Dictionary<double, double> dictionary = new Dictionary<double, double>();
		for (int i = 0; i < 65535; i++)
		{
			dictionary.Add((double)i, (double)i);
		}
		dictionary.Add(65535.0, 1.0);
		this.firstCode = 0;
		this.entryCount = dictionary.Count;
		this.glyphIndexes = new int[this.firstCode + this.entryCount];
		for (int j = 0; j < this.glyphIndexes.Length; j++)
		{
			this.glyphIndexes[j] = (int)dictionary[(double)j];
		}
		this.tableLength = (this.entryCount - this.firstCode) * 2 + 10;
		this.offsets[1] = this.offsets[0] + this.tableLength;
	}

	internal void WriteGlyphMappings()
	{
		// Run on the map that BuildGlyphIndexMap produces, the distinct deltas (code minus glyph,
		// for nonzero glyphs) are 0 for codes 1..65534 and 65534 for code 65535. Each delta covers
		// one contiguous run here, so the count of deltas is also the count of segments (2).
		int num = 1;
		List<int> deltas = new List<int>();
		for (int i = 0; i < this.glyphIndexes.Length; i++)
		{
			if (this.glyphIndexes[i] != 0)
			{
				int delta = i - this.glyphIndexes[i];
				if (!deltas.Contains(delta))
				{
					deltas.Add(delta);
				}
			}
		}
		int count = deltas.Count;
		int segCountX2 = count * 2;
		// num becomes the largest power of two not above count. With count 2, num goes 1, 2, 4,
		// then halves to 2, so searchRange=4, entrySelector=1 and rangeShift=0.
		while (num <= count)
		{
			num *= 2;
		}
		num /= 2;
		int searchRange = 2 * num;
		int entrySelector = (int)Math.Log((double)(searchRange / 2), 2.0);
		int rangeShift = 2 * count - searchRange;
		int[] endCodes = new int[count];
		int[] startCodes = new int[count];
		int[] idDeltas = new int[count];
		int[] rangeOffsets = new int[count];
		int segment = -1;
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		// Code 0 maps to glyph 0 with delta 0, so it joins the first segment, which then runs from
		// 0 to 65534.
		for (int j = 0; j < this.glyphIndexes.Length; j++)
		{
			int delta = j - this.glyphIndexes[j];
			if (deltas.Contains(delta))
			{
				dictionary.Add(j, delta);
			}
		}
		int currentDelta = -1;
		foreach (KeyValuePair<int, int> keyValuePair in dictionary)
		{
			try
			{
				// A new segment starts whenever the delta changes between consecutive keys; each
				// key extends the current segment's end.
				if (currentDelta != keyValuePair.Value)
				{
					segment++;
					startCodes[segment] = keyValuePair.Key;
					currentDelta = keyValuePair.Value;
				}
				endCodes[segment] = keyValuePair.Key;
			}
			catch
			{
			}
		}
		for (int k = 0; k < deltas.Count; k++)
		{
			// 65536 minus delta, when truncated to 16 bits, gives 0 for delta 0 and 2 for delta
			// 65534. Under mod-65536 glyph arithmetic, 65535+2 maps to glyph 1.
			idDeltas[k] = 65536 - deltas[k];
		}
		// The last segment is forced to cover exactly code 65535.
		startCodes[count - 1] = 65535;
		endCodes[count - 1] = 65535;
		this.WriteShort(4);
		// Length = 14 bytes of header fields + 2 pad bytes + 4 arrays of count shorts; with count
		// 2 that is 32.
		this.WriteShort((short)(16 + 8 * count));
		this.WriteShort(0);
		this.WriteShort((short)segCountX2);
		this.WriteShort((short)searchRange);
		this.WriteShort((short)entrySelector);
		this.WriteShort((short)rangeShift);
		for (int l = 0; l < count; l++)
		{
			this.WriteShort((short)endCodes[l]);
		}
		// A zero pad word must sit between the end codes and the start codes.
		this.WriteShort(0);
		for (int m = 0; m < count; m++)
		{
			this.WriteShort((short)startCodes[m]);
		}
		for (int n = 0; n < count; n++)
		{
			this.WriteShort((short)idDeltas[n]);
		}
		for (int num2 = 0; num2 < count; num2++)
		{
			this.WriteShort((short)rangeOffsets[num2]);
		}
	}

	/// <summary>
	/// High byte first, so the output is big-endian.
	/// </summary>
	private void WriteShort(short value)
	{
		byte[] array = new byte[2];
		array[1] = (byte)value;
		array[0] = (byte)(value >> 8);
		this.stream.Write(array, 0, 2);
	}

	private void WriteInt(int value)
	{
		byte[] array = new byte[4];
		array[3] = (byte)value;
		array[2] = (byte)(value >> 8);
		array[1] = (byte)(value >> 16);
		array[0] = (byte)(value >> 24);
		this.stream.Write(array, 0, 4);
	}

	public void WriteBytes(byte[] data)
	{
		this.stream.Write(data, 0, data.Length);
	}

	private MemoryStream stream = new MemoryStream();

	private int[] glyphIndexes;

	private int[] platformIds;

	private int[] encodingIds;

	private int[] offsets;

	private int firstCode;

	private int entryCount;

	private int tableLength;
}
