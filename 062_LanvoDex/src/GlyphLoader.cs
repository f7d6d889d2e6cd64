/*
 * Reads TrueType glyph outline data through a big-endian reader in two ways. WriteGlyphs loads the
 * source location table and copies each glyph chosen by a glyph id map into a new glyph buffer.
 * While copying it renumbers composite component references, pulling in any component the map
 * lacks, and collects new offsets, which it writes to a separate stream; each glyph's
 * advance-width entry goes to a third stream. ReadGlyphComponents instead parses each chosen
 * glyph's contours into its own PathRasterizer, following composite components recursively with an
 * offset matrix. Both run LoadLocations first, because every glyph lookup indexes the loaded
 * offsets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

/// <summary>
/// Every read method moves the shared reader's position, so callers should not rely on that
/// position after a call.
/// </summary>
internal class GlyphLoader
{
	/// <summary>
	/// shortOffsets selects the offset format both for reading the source location table and for
	/// building the output one.
	/// </summary>
	internal GlyphLoader(BigEndianReader2 reader, bool shortOffsets)
	{
		this.reader = reader;
		this.shortOffsets = shortOffsets;
	}

	internal GlyphLoader(BigEndianReader2 reader, bool shortOffsets, AdvanceWidthTable widthTable)
	{
		this.reader = reader;
		this.shortOffsets = shortOffsets;
		this.widthTable = widthTable;
	}

	/// <summary>
	/// Holds the rebuilt location table after WriteGlyphs, and is null before it runs.
	/// </summary>
	internal MemoryStream CompositeStream()
	{
		return this.compositeStream;
	}

	/// <summary>
	/// Holds the copied glyph data after WriteGlyphs.
	/// </summary>
	internal MemoryStream OutputStream()
	{
		return this.outputStream;
	}

	/// <summary>
	/// Holds one advance-width entry per copied glyph, in output order.
	/// </summary>
	internal MemoryStream ComponentStream()
	{
		return this.componentStream;
	}

	/// <summary>
	/// The order matters: CopyGlyphs reads the loaded offsets, and WriteLocations serializes the
	/// offsets CopyGlyphs collected. The result is one less than the offset count because the last
	/// offset marks the end of the final glyph, so 3 glyphs give 4 offsets and return 3.
	/// </summary>
	internal int WriteGlyphs(TableRecord locaTable, TableRecord glyfTable, AdvanceWidthTable widths, GlyphIdMap glyphMap)
	{
		this.LoadLocations(locaTable);
		this.CopyGlyphs(glyfTable, widths, glyphMap);
		this.WriteLocations();
		return this.outputLocations.GetSamples().Count - 1;
	}

	/// <summary>
	/// The table is keyed by position in the inverted map, and each value is a rasterizer holding
	/// that source glyph's outline; options is passed to every rasterizer.
	/// </summary>
	internal Hashtable ReadGlyphComponents(TableRecord locaTable, TableRecord glyfTable, GlyphIdMap glyphMap, int options)
	{
		this.LoadLocations(locaTable);
		Hashtable hashtable = new Hashtable();
		GlyphIdMap inverted = GlyphLoader.Invert(glyphMap);
		for (int i = 0; i < inverted.Count; i++)
		{
			PathRasterizer rasterizer = new PathRasterizer(options);
			int glyphIndex = (int)inverted.GetValueAt(i);
			this.ReadGlyph(glyphIndex, glyfTable, rasterizer, null);
			hashtable[i] = rasterizer;
		}
		return hashtable;
	}

	private void ReadGlyph(int glyphIndex, TableRecord glyfTable, PathRasterizer rasterizer, TransformMatrix matrix)
	{
		// A glyph already on the current recursion path is skipped, so a composite that refers
		// back to itself cannot recurse without end; the finally block removes it again so sibling
		// components can reuse the same glyph.
		if (!this.glyphsInProgress.Add(glyphIndex))
		{
			return;
		}
		try
		{
			// Equal consecutive offsets mean an empty glyph with no outline to read.
			if (this.inputLocations.GetSamples()[glyphIndex + 1] == this.inputLocations.GetSamples()[glyphIndex])
			{
				return;
			}
			this.reader.BaseStream.Position = (long)glyfTable.Offset + (long)this.inputLocations.GetSamples()[glyphIndex];
			// Peeks at the contour count and steps back, so the simple and composite readers each
			// parse the full header themselves.
			short contourCount = this.reader.ReadInt16();
			this.reader.BaseStream.Position -= 2L;
			// Top-level glyphs start with a fresh matrix, while components reuse the caller's
			// matrix so offsets accumulate.
			if (!(matrix != null))
			{
				matrix = new TransformMatrix();
			}
			if (contourCount >= 0)
			{
				this.ReadSimpleGlyph(rasterizer, matrix);
			}
			else
			{
				this.ReadCompositeGlyph(rasterizer, glyfTable, matrix);
			}
		}
		finally
		{
			this.glyphsInProgress.Remove(glyphIndex);
		}
	}

	private void ReadCompositeGlyph(PathRasterizer rasterizer, TableRecord glyfTable, TransformMatrix matrix)
	{
		// Skips the contour count and the four bounding-box values.
		this.reader.ReadInt16();
		this.reader.ReadInt16();
		this.reader.ReadInt16();
		this.reader.ReadInt16();
		this.reader.ReadInt16();
		GlyphLoader.GlyphFlags glyphFlags;
		do
		{
			glyphFlags = (GlyphLoader.GlyphFlags)this.reader.ReadUInt16();
			int componentIndex = this.reader.ReadUInt16();
			short argument1;
			short argument2;
			// Arguments are either two signed 16-bit words or two signed bytes.
			if ((glyphFlags & GlyphLoader.GlyphFlags.Arg1And2AreWords) != 0)
			{
				argument1 = this.reader.ReadInt16();
				argument2 = this.reader.ReadInt16();
			}
			else
			{
				argument1 = unchecked((sbyte)this.reader.ReadByteValue());
				argument2 = unchecked((sbyte)this.reader.ReadByteValue());
			}
			// Reads past the F2Dot14 transform values; at most one of the three layouts applies,
			// matching GetArgumentsSize.
			if ((glyphFlags & GlyphLoader.GlyphFlags.WeHaveAScale) != 0)
			{
				this.ReadF2Dot14();
			}
			else if ((glyphFlags & GlyphLoader.GlyphFlags.WeHaveAnXAndYScale) != 0)
			{
				this.ReadF2Dot14();
				this.ReadF2Dot14();
			}
			else if ((glyphFlags & GlyphLoader.GlyphFlags.WeHaveATwoByTwo) != 0)
			{
				this.ReadF2Dot14();
				this.ReadF2Dot14();
				this.ReadF2Dot14();
				this.ReadF2Dot14();
			}
			// The offset is applied before recursing and undone afterwards, so each component sees
			// only its own offset plus its parents'.
			if ((glyphFlags & GlyphLoader.GlyphFlags.ArgsAreXYValues) != 0)
			{
				matrix.Translate((float)argument1, (float)argument2);
			}
			// The recursive call moves the reader to the component's data; restoring the position
			// resumes this component list.
			long position = this.reader.BaseStream.Position;
			this.ReadGlyph(componentIndex, glyfTable, rasterizer, matrix);
			this.reader.BaseStream.Position = position;
			if ((glyphFlags & GlyphLoader.GlyphFlags.ArgsAreXYValues) != 0)
			{
				matrix.Translate((float)-argument1, (float)-argument2);
			}
		}
		while ((glyphFlags & GlyphLoader.GlyphFlags.MoreComponents) != 0);
		// Instructions follow the last component and are skipped.
		if ((glyphFlags & GlyphLoader.GlyphFlags.WeHaveInstructions) != 0)
		{
			int instructionLength = this.reader.ReadUInt16();
			this.reader.ReadByteArray(instructionLength);
		}
	}

	private void ReadSimpleGlyph(PathRasterizer rasterizer, TransformMatrix matrix)
	{
		int contourCount = this.reader.ReadInt16();
		this.reader.ReadInt16();
		this.reader.ReadInt16();
		this.reader.ReadInt16();
		this.reader.ReadInt16();
		int[] endPoints = new int[contourCount];
		for (int i = 0; i < contourCount; i++)
		{
			endPoints[i] = this.reader.ReadUInt16();
		}
		int pointCount = 0;
		// The point count is one past the largest end-point index seen: end points 3 and 7 give 4,
		// then 8.
		for (int i = 0; i < endPoints.Length; i++)
		{
			pointCount = 1 + ((pointCount < endPoints[i]) ? endPoints[i] : pointCount);
		}
		int instructionLength = this.reader.ReadUInt16();
		this.reader.ReadByteArray(instructionLength);
		byte[] pointFlags = new byte[pointCount];
		// Flag bit 3 means the next byte repeats this flag; copying stops at pointCount, so an
		// oversized repeat count cannot write past the array.
		for (int i = 0; i < pointCount; i++)
		{
			byte flag = (byte)this.reader.ReadByteValue();
			pointFlags[i] = flag;
			bool[] bits = Utilities.ByteToBits(pointFlags[i]);
			if (bits[3])
			{
				int repeatCount = this.reader.ReadByteValue();
				for (int j = 0; j < repeatCount && i + 1 < pointCount; j++)
				{
					i++;
					pointFlags[i] = flag;
				}
			}
		}
		int[] xs = new int[pointCount];
		// Bit 1 reads one unsigned byte, made negative when bit 4 is clear; without bit 1, a set
		// bit 4 leaves the value 0 and a clear one reads a signed 16-bit value.
		for (int i = 0; i < pointCount; i++)
		{
			bool[] bits = Utilities.ByteToBits(pointFlags[i]);
			if (bits[1])
			{
				xs[i] = this.reader.ReadByteValue() * (bits[4] ? 1 : -1);
			}
			else
			{
				xs[i] = bits[4] ? xs[i] : this.reader.ReadInt16();
			}
		}
		int[] ys = new int[pointCount];
		// Same layout for y, using bits 2 and 5.
		for (int i = 0; i < pointCount; i++)
		{
			bool[] bits = Utilities.ByteToBits(pointFlags[i]);
			if (bits[2])
			{
				ys[i] = this.reader.ReadByteValue() * (bits[5] ? 1 : -1);
			}
			else
			{
				ys[i] = bits[5] ? ys[i] : this.reader.ReadInt16();
			}
		}
		// The matrix is applied to the first point and the result rounded to whole units.
		if (matrix != null && pointCount > 0)
		{
			PointF pointF = new PointF((float)xs[0], (float)ys[0]);
			pointF = matrix.Transform(pointF);
			xs[0] = (int)Math.Round((double)pointF.X);
			ys[0] = (int)Math.Round((double)pointF.Y);
		}
		int contour = 0;
		for (int i = 0; i < pointCount; i++)
		{
			bool[] bits = Utilities.ByteToBits(pointFlags[i]);
			// A point ends a contour when its index equals the next pending end point; bit 0 is
			// passed as the on-curve flag and i == 0 marks the first point.
			bool isEndPoint = contour < endPoints.Length && endPoints[contour] == i;
			if (isEndPoint)
			{
				contour++;
			}
			rasterizer.Segments.AddSegment(xs[i], ys[i], bits[0], isEndPoint, i == 0);
		}
	}

	private float ReadF2Dot14()
	{
		// 2.14 fixed point: the arithmetic shift gives the signed integer part and the low 14 bits
		// the fraction, so 0x7000 yields 1 + 0.75 = 1.75 and 0xC000 yields -1.
		short num = this.reader.ReadInt16();
		float num2 = (num >> 14);
		float num3 = (num & 16383) / 16384f;
		return num2 + num3;
	}

	private void LoadLocations(TableRecord locaTable)
	{
		// The offsets fill inputLocations, which every glyph lookup indexes, with shortOffsets
		// passed to choose the entry format.
		this.reader.BaseStream.Position = (long)((ulong)locaTable.Offset);
		this.inputLocations = SampleBuffer.Create(this.reader, locaTable.Length, this.shortOffsets);
	}

	private void WriteLocations()
	{
		// The rebuilt location table goes into compositeStream, replacing any earlier one.
		this.compositeStream = new MemoryStream();
		BigEndianWriter2 writer = new BigEndianWriter2(this.compositeStream);
		this.outputLocations.WriteContent(writer);
	}

	private void CopyGlyphs(TableRecord glyfTable, AdvanceWidthTable widths, GlyphIdMap glyphMap)
	{
		// glyphMap maps source ids to new ids, so the inverted map is walked by position from new
		// id to source id.
		GlyphIdMap inverted = GlyphLoader.Invert(glyphMap);
		this.outputLocations = new SampleBuffer(this.shortOffsets);
		this.outputStream = new MemoryStream();
		BigEndianWriter2 writer = new BigEndianWriter2(this.outputStream);
		this.componentStream = new MemoryStream();
		BigEndianWriter2 widthWriter = new BigEndianWriter2(this.componentStream);
		for (int i = 0; i < inverted.Count; i++)
		{
			// Each glyph's output offset is recorded before its data is written, so an empty glyph
			// ends up with zero length.
			this.outputLocations.GetSamples().Add((int)writer.Position());
			int glyphIndex = (int)inverted.GetValueAt(i);
			this.reader.BaseStream.Position = (long)glyfTable.Offset + (long)this.inputLocations.GetSamples()[glyphIndex];
			int length = this.inputLocations.GetSamples()[glyphIndex + 1] - this.inputLocations.GetSamples()[glyphIndex];
			if (length > 0)
			{
				short contourCount = this.reader.ReadInt16();
				// Simple glyphs are copied byte for byte.
				if (contourCount >= 0)
				{
					this.reader.BaseStream.Position -= 2L;
					byte[] data = this.reader.ReadByteArray(length);
					writer.WriteBytes(data, 0, data.Length);
				}
				else
				{
					// Composite glyphs are rewritten: the header is kept and each component's
					// index is replaced by its new id.
					writer.WriteInt16((int)contourCount);
					byte[] header = this.reader.ReadByteArray(8);
					writer.WriteBytes(header, 0, header.Length);
					GlyphLoader.GlyphFlags glyphFlags;
					do
					{
						glyphFlags = (GlyphLoader.GlyphFlags)this.reader.ReadUInt16();
						writer.WriteInt16((int)glyphFlags);
						int componentIndex = this.reader.ReadUInt16();
						object mapped = glyphMap[componentIndex];
						int newIndex;
						// A component missing from the map gets the id after the last one and is
						// added to both maps; because the loop re-reads inverted.Count, that
						// component is copied in a later iteration.
						if (mapped == null)
						{
							int lastIndex = inverted.GetKeyAt(inverted.Count - 1);
							newIndex = lastIndex + 1;
							glyphMap.Add(componentIndex, newIndex);
							inverted.Add(newIndex, componentIndex);
						}
						else
						{
							newIndex = (int)mapped;
						}
						// Argument and transform bytes are copied unchanged, so only their size is
						// needed.
						byte[] arguments = this.reader.ReadByteArray(GlyphLoader.GetArgumentsSize(glyphFlags));
						writer.WriteInt16(newIndex);
						writer.WriteBytes(arguments, 0, arguments.Length);
					}
					while ((glyphFlags & GlyphLoader.GlyphFlags.MoreComponents) != 0);
					if ((glyphFlags & GlyphLoader.GlyphFlags.WeHaveInstructions) != 0)
					{
						int instructionLength = this.reader.ReadUInt16();
						byte[] instructions = this.reader.ReadByteArray(instructionLength);
						writer.WriteInt16(instructionLength);
						writer.WriteBytes(instructions, 0, instructions.Length);
					}
				}
				// Pads with a zero byte so every glyph starts at an even offset.
				if (Utilities.IsOdd(writer.Position()))
				{
					writer.WriteByte(0);
				}
			}
			// Width entries are written for every glyph, empty ones included, keeping
			// componentStream aligned with the offsets.
			ShortPoint glyphInfo = widths.GetEntry(glyphIndex);
			glyphInfo.WriteTo(widthWriter);
		}
		// The closing offset marks the end of the last glyph.
		this.outputLocations.GetSamples().Add((int)writer.Position());
	}

	private static int GetArgumentsSize(GlyphLoader.GlyphFlags flags)
	{
		// Word arguments with a single scale give 4 + 2 = 6 bytes; byte arguments with a
		// two-by-two matrix give 2 + 8 = 10.
		int size = ((flags & GlyphLoader.GlyphFlags.Arg1And2AreWords) != 0) ? 4 : 2;
		if ((flags & GlyphLoader.GlyphFlags.WeHaveAScale) != 0)
		{
			size += 2;
		}
		else if ((flags & GlyphLoader.GlyphFlags.WeHaveAnXAndYScale) != 0)
		{
			size += 4;
		}
		else if ((flags & GlyphLoader.GlyphFlags.WeHaveATwoByTwo) != 0)
		{
			size += 8;
		}
		return size;
	}

	private static GlyphIdMap Invert(GlyphIdMap map)
	{
		GlyphIdMap inverted = new GlyphIdMap();
		int i = 0;
		while (i < map.Count)
		{
			int key = map.GetKeyAt(i);
			int value = (int)map.GetValueAt(i);
			inverted.Add(value, key);
			i++;
		}
		return inverted;
	}

	private readonly bool shortOffsets;

	private readonly BigEndianReader2 reader;

	private MemoryStream outputStream;

	private MemoryStream componentStream;

	private MemoryStream compositeStream;

	private SampleBuffer outputLocations;

	private SampleBuffer inputLocations;

	private AdvanceWidthTable widthTable;

	/// <summary>
	/// Glyph indexes currently being read by ReadGlyph, guarding composite recursion against
	/// cycles.
	/// </summary>
	private readonly HashSet<int> glyphsInProgress = new HashSet<int>();

	/// <summary>
	/// Bit values of a composite component's flag word; RoundXYToGrid and UseMyMetrics are copied
	/// through but not interpreted.
	/// </summary>
	[Flags]
	private enum GlyphFlags
	{
		Arg1And2AreWords = 1,
		ArgsAreXYValues = 2,
		RoundXYToGrid = 4,
		WeHaveAScale = 8,
		MoreComponents = 32,
		WeHaveAnXAndYScale = 64,
		WeHaveATwoByTwo = 128,
		WeHaveInstructions = 256,
		UseMyMetrics = 512
	}
}
