/*
 * Subsets a TrueType-style glyph table using its offset index. AddGlyph reads the source offsets
 * and copies each mapped glyph into a fresh glyph stream, renumbering composite components as it
 * goes. It then writes the matching offset index to the header stream and one style record per
 * glyph to the aux stream. BuildComponentTable instead decodes outlines into PendingGlyph objects,
 * following composite components recursively. Both paths call ReadOffsets first, because every
 * glyph read depends on the offsets array and on the position of the shared reader.
 */
using System;
using System.Collections;
using System.IO;

internal class GlyphSubsetWriter
{
	/// <summary>
	/// Bit values of a composite component's flag word.
	/// </summary>
	[Flags]
	private enum GlyphFlags
	{
		ArgsAreWords = 1,
		ArgsAreXy = 2,
		RoundXyToGrid = 4,
		HasScale = 8,
		Reserved = 0x10,
		MoreComponents = 0x20,
		HasXyScale = 0x40,
		HasTwoByTwo = 0x80,
		HasInstructions = 0x100,
		UseMyMetrics = 0x200
	}

	private EndianReader reader;

	/// <summary>
	/// When true, offsets are stored as 16-bit halves: they are doubled on read and halved on
	/// write.
	/// </summary>
	private bool shortOffsets;

	private ColorPalette2 palette;

	/// <summary>
	/// Deduplicated copy of the caller's map, built by WriteGlyphs; composite components that are
	/// not yet mapped are appended to it.
	/// </summary>
	internal GlyphMap glyphMap;

	/// <summary>
	/// Byte offsets from the start of the glyph table; glyph i spans offsets[i] to offsets[i + 1].
	/// </summary>
	private int[] offsets;

	/// <summary>
	/// Start of each written glyph in glyphStream, followed by one end entry aligned to 4 bytes.
	/// </summary>
	private ArrayList outputOffsets;

	private MemoryStream headerStream;

	private MemoryStream glyphStream;

	private MemoryStream auxStream;

	/// <summary>
	/// Glyph indices on the current ReadGlyph recursion path, so a composite that refers back to
	/// itself is not followed again.
	/// </summary>
	private Hashtable activeGlyphs = new Hashtable();

	[System.Runtime.CompilerServices.SpecialName]
	internal MemoryStream HeaderStream()
	{
		return this.headerStream;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal MemoryStream GlyphStream()
	{
		return this.glyphStream;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal MemoryStream AuxStream()
	{
		return this.auxStream;
	}

	internal GlyphSubsetWriter(EndianReader reader, bool shortOffsets, ColorPalette2 palette)
	{
		this.reader = reader;
		this.shortOffsets = shortOffsets;
		this.palette = palette;
	}

	/// <summary>
	/// The result is the number of glyph entries written, because the last offset is only the end
	/// marker.
	/// </summary>
	internal int AddGlyph(FileHeader indexTable, FileHeader glyphTable, GlyphMap map)
	{
		this.ReadOffsets(indexTable);
		this.WriteGlyphs(glyphTable, map);
		this.WriteOffsets();
		return this.outputOffsets.Count - 1;
	}

	/// <summary>
	/// Keys are positions in the copied map. Each value holds the points of that glyph and, for
	/// composites, the points of its components. A glyph that cannot be read still gets an empty
	/// entry.
	/// </summary>
	internal Hashtable BuildComponentTable(FileHeader indexTable, FileHeader glyphTable, GlyphMap map, int mode)
	{
		this.ReadOffsets(indexTable);
		Hashtable hashtable = new Hashtable();
		GlyphMap copy = CopyMap(map);
		for (int i = 0; i < copy.wsv(); i++)
		{
			PendingGlyph glyph = new PendingGlyph(mode);
			int glyphIndex = (int)copy.wsv(i);
			this.ReadGlyph(glyphIndex, glyphTable, glyph);
			hashtable[i] = glyph;
		}
		return hashtable;
	}

	private void ReadGlyph(int glyphIndex, FileHeader glyphTable, PendingGlyph target)
	{
		// Out-of-range indices, indices already being read, and glyphs whose next offset equals
		// their own (no data) leave target unchanged. The last index has no next offset, so it
		// skips that check.
		if (glyphIndex < 0 || glyphIndex >= this.offsets.Length || this.activeGlyphs.ContainsKey(glyphIndex)
			|| (glyphIndex + 1 < this.offsets.Length && this.offsets[glyphIndex + 1] == this.offsets[glyphIndex]))
		{
			return;
		}
		this.activeGlyphs[glyphIndex] = true;
		try
		{
			this.reader.afjp().Position = (long)(glyphTable.Flags + this.offsets[glyphIndex]);
			// The contour count is peeked and the position rewound, so both readers start at the
			// glyph header; a negative count marks a composite.
			short contourCount = this.reader.afjs();
			this.reader.afjp().Position -= 2L;
			if (contourCount < 0)
			{
				this.ReadCompositeGlyph(target, glyphTable);
			}
			else
			{
				this.ReadSimpleGlyph(target);
			}
		}
		finally
		{
			this.activeGlyphs.Remove(glyphIndex);
		}
	}

	private void ReadCompositeGlyph(PendingGlyph target, FileHeader glyphTable)
	{
		// Skips the contour count and the four bounding-box values.
		this.reader.afjs();
		this.reader.afjs();
		this.reader.afjs();
		this.reader.afjs();
		this.reader.afjs();
		GlyphFlags flags;
		do
		{
			flags = (GlyphFlags)this.reader.afjt();
			int glyphIndex = this.reader.afjt();
			if ((flags & GlyphFlags.ArgsAreWords) != 0)
			{
				this.reader.afjt();
				this.reader.afjt();
			}
			else
			{
				this.reader.afju();
				this.reader.afju();
			}
			// Argument and transform values are consumed and discarded, so component points reach
			// target without any offset or transform.
			if ((flags & GlyphFlags.HasScale) != 0)
			{
				this.ReadF2Dot14();
			}
			else if ((flags & GlyphFlags.HasXyScale) != 0)
			{
				this.ReadF2Dot14();
				this.ReadF2Dot14();
			}
			else if ((flags & GlyphFlags.HasTwoByTwo) != 0)
			{
				this.ReadF2Dot14();
				this.ReadF2Dot14();
				this.ReadF2Dot14();
				this.ReadF2Dot14();
			}
			// The recursion moves the shared stream, so the position after this record is restored
			// before the next flag word is read.
			long position = this.reader.afjp().Position;
			this.ReadGlyph(glyphIndex, glyphTable, target);
			this.reader.afjp().Position = position;
		}
		while ((flags & GlyphFlags.MoreComponents) != 0);
		if ((flags & GlyphFlags.HasInstructions) != 0)
		{
			int length = this.reader.afjt();
			this.reader.afjp(length);
		}
	}

	private float ReadF2Dot14()
	{
		// The top two bits are the signed integer part and the low 14 bits the fraction: 16384
		// gives 1.0 and -16384 gives -1.0.
		short num = this.reader.afjs();
		int num2 = (int)(num >> 14);
		float num3 = (float)(num & 16383) / 16383f;
		return (float)num2 + num3;
	}

	private void ReadSimpleGlyph(PendingGlyph target)
	{
		// ReadGlyph rewound the position, so this rereads the contour count and then skips the
		// bounding box.
		int contourCount = this.reader.afjs();
		this.reader.afjs();
		this.reader.afjs();
		this.reader.afjs();
		this.reader.afjs();
		int[] endPoints = new int[contourCount];
		for (int i = 0; i < contourCount; i++)
		{
			endPoints[i] = this.reader.afjt();
		}
		int pointCount = 0;
		for (int i = 0; i < endPoints.Length; i++)
		{
			// Gives one more than the largest end point: end points 3 and 7 give 4 after the first
			// pass, then 8 points.
			pointCount = 1 + ((pointCount < endPoints[i]) ? endPoints[i] : pointCount);
		}
		int instructionLength = this.reader.afjt();
		this.reader.afjp(instructionLength);
		byte[] pointFlags = new byte[pointCount];
		int index = 0;
		// A flag with bits[3] set is followed by a repeat-count byte; the flag is copied to that
		// many following points, stopping at pointCount.
		while (index < pointCount)
		{
			byte flag = this.reader.afju();
			pointFlags[index] = flag;
			bool[] bits = FlagDecoder.qct(pointFlags[index]);
			if (bits[3])
			{
				int repeat = this.reader.afju();
				for (int j = 0; j < repeat && index + 1 < pointCount; j++)
				{
					index++;
					pointFlags[index] = flag;
				}
			}
			index++;
		}
		int[] xValues = new int[pointCount];
		for (int i = 0; i < pointCount; i++)
		{
			bool[] bits = FlagDecoder.qct(pointFlags[i]);
			if (bits[1])
			{
				// A one-byte value is signed by bits[4]. Otherwise bits[4] keeps the slot, which
				// is still zero, and a two-byte value is read only when bits[4] is clear. The
				// values stay per-point deltas; nothing here sums them.
				xValues[i] = this.reader.afju() * (bits[4] ? 1 : -1);
			}
			else
			{
				xValues[i] = bits[4] ? xValues[i] : this.reader.afjs();
			}
		}
		int[] yValues = new int[pointCount];
		for (int i = 0; i < pointCount; i++)
		{
			bool[] bits = FlagDecoder.qct(pointFlags[i]);
			if (bits[2])
			{
				yValues[i] = this.reader.afju() * (bits[5] ? 1 : -1);
			}
			else
			{
				yValues[i] = bits[5] ? yValues[i] : this.reader.afjs();
			}
		}
		int contour = 0;
		for (int i = 0; i < pointCount; i++)
		{
			bool[] bits = FlagDecoder.qct(pointFlags[i]);
			// End points are matched in order, so the contour counter advances only when the point
			// equals the current contour's end.
			bool isEndPoint = contour < endPoints.Length && endPoints[contour] == i;
			if (isEndPoint)
			{
				contour++;
			}
			target.affe().zvd(xValues[i], yValues[i], bits[0], isEndPoint);
		}
	}

	private static GlyphMap CopyMap(GlyphMap source)
	{
		GlyphMap copy = new GlyphMap();
		for (int i = 0; i < source.wsv(); i++)
		{
			int value = source.wsy(i);
			int key = (int)source.wsv(i);
			copy.wss(key, value);
		}
		return copy;
	}

	private void ReadOffsets(FileHeader indexTable)
	{
		// The header's Flags field is used as the table's file offset, and Count as its byte
		// length.
		this.reader.afjp().Position = (long)indexTable.Flags;
		if (!this.shortOffsets)
		{
			int count = indexTable.Count / 4;
			this.offsets = new int[count];
			for (int i = 0; i < count; i++)
			{
				this.offsets[i] = this.reader.afjq();
			}
		}
		else
		{
			// Short entries are halved offsets, so a stored 50 means byte 100.
			int count = indexTable.Count / 2;
			this.offsets = new int[count];
			for (int i = 0; i < count; i++)
			{
				this.offsets[i] = this.reader.afjt() * 2;
			}
		}
	}

	private void WriteOffsets()
	{
		this.headerStream = new MemoryStream();
		RecordWriter7 writer = new RecordWriter7(this.headerStream);
		if (!this.shortOffsets)
		{
			for (int i = 0; i < this.outputOffsets.Count; i++)
			{
				writer.afjn((int)this.outputOffsets[i]);
			}
		}
		else
		{
			for (int i = 0; i < this.outputOffsets.Count; i++)
			{
				writer.afjm((ushort)((int)this.outputOffsets[i] / 2));
			}
		}
		writer.afjn();
	}

	private void WriteGlyphs(FileHeader glyphTable, GlyphMap map)
	{
		// For each key, glyphMap keeps the first value it meets.
		this.glyphMap = new GlyphMap();
		for (int i = 0; i < map.wsv(); i++)
		{
			int value = map.wsy(i);
			int key = (int)map.wsv(i);
			if (!this.glyphMap.wsx(key))
			{
				this.glyphMap.wss(key, value);
			}
		}
		this.outputOffsets = new ArrayList();
		this.glyphStream = new MemoryStream();
		RecordWriter7 glyphWriter = new RecordWriter7(this.glyphStream);
		this.auxStream = new MemoryStream();
		RecordWriter7 auxWriter = new RecordWriter7(this.auxStream);
		for (int g = 0; g < this.glyphMap.wsv(); g++)
		{
			int glyphIndex = (int)this.glyphMap.wsv(g);
			// The last offset entry has no successor to give a length, so such indices are skipped
			// and get no output offset.
			if (glyphIndex >= this.offsets.Length - 1)
			{
				continue;
			}
			// The offset is recorded before the data, so a zero-length glyph yields two equal
			// consecutive offsets.
			this.outputOffsets.Add((int)glyphWriter.afjm().Position);
			this.reader.afjp().Position = (long)(glyphTable.Flags + this.offsets[glyphIndex]);
			int length = this.offsets[glyphIndex + 1] - this.offsets[glyphIndex];
			int remaining = length;
			short contourCount = this.reader.afjs();
			if (length > 0)
			{
				// A positive contour count is copied byte for byte; any other record is rewritten
				// component by component.
				if (contourCount > 0)
				{
					this.reader.afjp().Position -= 2L;
					byte[] data = this.reader.afjp(length);
					glyphWriter.afjm(data, 0, data.Length);
				}
				else
				{
					glyphWriter.afjm((int)contourCount);
					remaining -= 2;
					byte[] bounds = this.reader.afjp(8);
					glyphWriter.afjm(bounds, 0, bounds.Length);
					remaining -= bounds.Length;
					GlyphFlags flags;
					do
					{
						flags = (GlyphFlags)this.reader.afjt();
						glyphWriter.afjm((ushort)flags);
						remaining -= 2;
						int oldIndex = this.reader.afjt();
						object mapped = map.wsz(oldIndex);
						int newIndex;
						// An unmapped component gets one past the last value in glyphMap, for
						// example 42 after 41, and is added to both maps. The outer loop rereads
						// glyphMap's count on each pass, so it also processes the new entry.
						if (mapped == null)
						{
							int last = this.glyphMap.wsy(this.glyphMap.wsv() - 1);
							newIndex = last + 1;
							map.wss(oldIndex, newIndex);
							this.glyphMap.wss(newIndex, oldIndex);
						}
						else
						{
							newIndex = (int)mapped;
						}
						// The argument and transform bytes are copied unchanged after the new
						// index.
						byte[] arguments = this.reader.afjp(GetArgumentsSize(flags));
						glyphWriter.afjm((ushort)newIndex);
						remaining -= 2;
						glyphWriter.afjm(arguments, 0, arguments.Length);
						remaining -= arguments.Length;
					}
					while ((flags & GlyphFlags.MoreComponents) != 0);
					if ((flags & GlyphFlags.HasInstructions) != 0)
					{
						int instructionLength = this.reader.afjt();
						byte[] instructions = this.reader.afjp(instructionLength);
						glyphWriter.afjm((ushort)instructionLength);
						remaining -= 2;
						glyphWriter.afjm(instructions, 0, instructions.Length);
						remaining -= instructions.Length;
					}
					// Bytes left over in the source record, for example 4 of 40 when 36 were
					// consumed, are skipped and written as zeros, so the output length matches the
					// source.
					if (remaining > 0)
					{
						this.reader.afjp(remaining);
						glyphWriter.afjm(new byte[remaining], 0, remaining);
					}
				}
			}
			// Every glyph that gets an output offset, empty or not, also gets one style record in
			// the aux stream.
			CellStyle style = this.palette.amsh(glyphIndex);
			style.acpp(auxWriter);
		}
		glyphWriter.afjn();
		// The end offset is rounded up to a multiple of 4, for example 37 becomes 40, and the
		// stream is zero-padded by the 3 bytes that this needs.
		this.outputOffsets.Add(((int)glyphWriter.afjm().Position + 3) & -4);
		glyphWriter.afjm(new byte[4], 0, (((int)glyphWriter.afjm().Position + 3) & -4) - (int)glyphWriter.afjm().Position);
		auxWriter.afjn();
	}

	private static int GetArgumentsSize(GlyphFlags flags)
	{
		// Counts the bytes after the component index: two byte-sized or two word-sized arguments,
		// plus 2, 4 or 8 transform bytes. ArgsAreWords with HasXyScale gives 4 + 4 = 8.
		int size;
		if ((flags & GlyphFlags.ArgsAreWords) == 0)
		{
			size = 2;
		}
		else
		{
			size = 4;
		}
		if ((flags & GlyphFlags.HasScale) != 0)
		{
			size += 2;
		}
		else if ((flags & GlyphFlags.HasXyScale) != 0)
		{
			size += 4;
		}
		else if ((flags & GlyphFlags.HasTwoByTwo) != 0)
		{
			size += 8;
		}
		return size;
	}
}
