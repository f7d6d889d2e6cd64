/*
 * Builds a subset of a TrueType 'glyf' table and its matching 'loca' offsets from a source font
 * read through a ChunkReader, and can also read glyph outlines into GlyphOutline objects.
 * BuildSubset runs ReadLoca, then WriteGlyphs, then WriteLoca in that order, because WriteGlyphs
 * needs the source offsets and WriteLoca needs the offsets WriteGlyphs records. WriteGlyphs copies
 * simple glyphs byte for byte, rewrites the component indices of composite glyphs, and adds any
 * component glyph missing from the id map. CollectGlyphs and ReadGlyph walk composite glyphs
 * recursively, sharing one ElementGroup transform and the glyphsInProgress table across the
 * recursion.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;

internal partial class GlyphSubsetter
{
	#region Fields
	/// <summary>
	/// Passed to LocaTable both when the source 'loca' is parsed and when the new one is created,
	/// so the output keeps the source's offset width.
	/// </summary>
	private readonly bool isShortLocaFormat;
	private readonly ChunkReader reader;
	/// <summary>
	/// The three streams stay null until BuildSubset has run WriteGlyphs and WriteLoca.
	/// </summary>
	private MemoryStream glyphStream;
	private MemoryStream locaStream;
	private MemoryStream tableStream;
	private GlyphSet glyphSet;
	/// <summary>
	/// Holds the glyph indices on the current ReadGlyph recursion path, so a composite glyph that
	/// refers back to itself stops instead of recursing without end.
	/// </summary>
	private readonly Hashtable glyphsInProgress = new Hashtable();
	#endregion

	#region Ctors

	/// <summary>
	/// Initializes a new instance of GlyphSubsetter class with the specified parameters.
	/// </summary>
	/// <param name="reader">The font's file reader.</param>
	/// <param name="shortIndexLocFormat">The 'loca' location format.</param>
	internal GlyphSubsetter(ChunkReader reader, bool shortIndexLocFormat)
	{
		this.reader = reader;
		this.isShortLocaFormat = shortIndexLocFormat;
	}
	/// <summary>
	/// Initializes a new instance of GlyphSubsetter class with the specified parameters.
	/// </summary>
	/// <param name="reader">The font's file reader.</param>
	/// <param name="shortIndexLocFormat">The 'loca' location format.</param>
	/// <param name="glyphs">The glyph set.</param>
	internal GlyphSubsetter(ChunkReader reader, bool shortIndexLocFormat, GlyphSet glyphs)
	{
		this.reader = reader;
		this.isShortLocaFormat = shortIndexLocFormat;
		this.glyphSet = glyphs;
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets the generated 'loca' table.
	/// </summary>
	internal MemoryStream TableStream
	{
		get
		{
			return tableStream;
		}
	}
	/// <summary>
	/// Gets the subsetted 'glyf' table.
	/// </summary>
	internal MemoryStream GlyphStream
	{
		get
		{
			return glyphStream;
		}
	}
	/// <summary>
	/// Gets the data written for each glyph of the glyph set.
	/// </summary>
	internal MemoryStream LocaStream
	{
		get
		{
			return locaStream;
		}
	}

	#endregion

	internal int BuildSubset(TableRecord3 locaRecord, TableRecord3 glyfRecord, GlyphSet glyphs, GlyphIdMap glyphIds)
	{
		ReadLoca(locaRecord);
		WriteGlyphs(glyfRecord, glyphs, glyphIds);
		WriteLoca();
		return apwq.agya().asxe() - 1;
	}

	/// <summary>
	/// Returns outlines keyed by position in the inverted id map, so key i holds the glyph whose
	/// old index is stored at position i.
	/// </summary>
	internal Hashtable CollectGlyphs(TableRecord3 locaRecord, TableRecord3 glyfRecord, GlyphIdMap glyphIds, int outlineParameter)
	{
		ReadLoca(locaRecord);
		Hashtable dictionary = new Hashtable();
		GlyphIdMap table = InvertMap(glyphIds);
		int i = 0;
		for (; i < table.alav(); i++)
		{
			GlyphOutline glyph = new GlyphOutline(outlineParameter);
			int key = (int)table.alay(i);
			ReadGlyph(key, glyfRecord, glyph, null);
			dictionary[i] = glyph;
		}
		return dictionary;
	}

	#region private functions

	/// <summary>
	/// Reads the outline of one glyph.
	/// </summary>
	/// <param name="index">The glyph index.</param>
	/// <param name="glyfRecord">The 'glyf' table record.</param>
	/// <param name="glyph">The outline that receives the points.</param>
	/// <param name="transform">The transformation of the parent composite glyph.</param>
	private void ReadGlyph(int index, TableRecord3 glyfRecord, GlyphOutline glyph, ElementGroup transform)
	{
		// A glyph already on the path is skipped, and its entry is removed in the finally block,
		// so the same glyph can still be read again as a sibling component.
		if (glyphsInProgress.ContainsKey(index))
		{
			return;
		}
		glyphsInProgress.Add(index, index);
		try
		{
			// Equal consecutive offsets mean the glyph has no outline data, so nothing is read.
			if (apwr.agya().asxj(index + 1) == apwr.agya().asxj(index))
			{
				return;
			}
			reader.aayk().Position = glyfRecord.aksc + apwr.agya().asxj(index);
			short num = reader.aayo();
			// Steps back over the contour count so the simple or composite reader can read it
			// again with the header.
			reader.aayk().Position -= 2L;
			if (ElementGroup.akol(transform, null))
			{
				transform = new ElementGroup();
			}
			// A negative contour count marks a composite glyph.
			if (num >= 0)
			{
				ReadSimpleGlyph(glyph, transform);
			}
			else
			{
				ReadCompositeGlyph(glyph, glyfRecord, transform);
			}
		}
		finally
		{
			glyphsInProgress.Remove(index);
		}
	}

	/// <summary>
	/// Reads the components of a composite glyph.
	/// </summary>
	private void ReadCompositeGlyph(GlyphOutline glyph, TableRecord3 glyfRecord, ElementGroup transform)
	{
		// Number of contours and bounding box.
		reader.aayo();
		reader.aayo();
		reader.aayo();
		reader.aayo();
		reader.aayo();
		GlyphFlags flags;
		do
		{
			flags = (GlyphFlags)reader.aayp();
			int glyphIndex = reader.aayp();
			short argX;
			short argY;
			if ((flags & GlyphFlags.Arg1And2AreWords) != 0)
			{
				argX = reader.aayo();
				argY = reader.aayo();
			}
			else
			{
				// One-byte arguments are read as signed bytes, so a stored 0xFF becomes -1.
				argX = unchecked((sbyte)reader.aays());
				argY = unchecked((sbyte)reader.aays());
			}
			if ((flags & GlyphFlags.ArgsAreXYValues) != 0)
			{
				// The component offset is added to the shared transform before recursion and taken
				// off again afterwards, so it only affects this component's subtree.
				transform.akoj(argX, argY);
			}
			if ((flags & GlyphFlags.WeHaveAScale) != 0)
			{
				// Scale values are read only to advance the stream; they are not applied to the
				// outline.
				ReadF2Dot14();
			}
			else if ((flags & GlyphFlags.WeHaveAnXAndYScale) != 0)
			{
				ReadF2Dot14();
				ReadF2Dot14();
			}
			else if ((flags & GlyphFlags.WeHaveATwoByTwo) != 0)
			{
				ReadF2Dot14();
				ReadF2Dot14();
				ReadF2Dot14();
				ReadF2Dot14();
			}
			// The recursive ReadGlyph moves the stream, so the position is saved and restored
			// before reading the next component record.
			long position = reader.aayk().Position;
			ReadGlyph(glyphIndex, glyfRecord, glyph, transform);
			reader.aayk().Position = position;
			if ((flags & GlyphFlags.ArgsAreXYValues) != 0)
			{
				transform.akoj(-argX, -argY);
			}
		}
		while ((flags & GlyphFlags.MoreComponents) != 0);
		// Composite instructions are skipped, not interpreted.
		if ((flags & GlyphFlags.WeHaveInstructions) != 0)
		{
			int instructionLength = reader.aayp();
			reader.aayq(instructionLength);
		}
	}

	/// <summary>
	/// Reads the points of a simple glyph.
	/// </summary>
	private void ReadSimpleGlyph(GlyphOutline glyph, ElementGroup transform)
	{
		int numberOfContours = reader.aayo();
		reader.aayo();
		reader.aayo();
		reader.aayo();
		reader.aayo();
		int[] endPoints = new int[numberOfContours];
		for (int i = 0; i < numberOfContours; i++)
		{
			endPoints[i] = reader.aayp();
		}
		int pointCount = 0;
		for (int i = 0; i < endPoints.Length; i++)
		{
			// Each end point raises the count to that index plus one; end points 3 and 7 give 4,
			// then 8 points.
			pointCount = 1 + (pointCount < endPoints[i] ? endPoints[i] : pointCount);
		}
		int instructionLength = reader.aayp();
		reader.aayq(instructionLength);
		byte[] flags = new byte[pointCount];
		for (int i = 0; i < pointCount; i++)
		{
			byte flag = (byte)reader.aays();
			flags[i] = flag;
			bool[] bits = BitFlags.aawb(flags[i]);
			if (bits[3])
			{
				int repeatCount = reader.aays();
				// The second condition keeps a repeat count from filling past the last point.
				for (int j = 0; j < repeatCount && i + 1 < pointCount; j++)
				{
					i++;
					flags[i] = flag;
				}
			}
		}
		int[] xCoordinates = new int[pointCount];
		for (int i = 0; i < pointCount; i++)
		{
			bool[] bits = BitFlags.aawb(flags[i]);
			if (bits[1])
			{
				// bits[1] selects a one-byte value whose sign comes from bits[4]; otherwise
				// bits[4] set leaves the default zero and a clear bit reads a short.
				xCoordinates[i] = reader.aays() * (bits[4] ? 1 : -1);
			}
			else
			{
				xCoordinates[i] = bits[4] ? xCoordinates[i] : reader.aayo();
			}
		}
		int[] yCoordinates = new int[pointCount];
		for (int i = 0; i < pointCount; i++)
		{
			bool[] bits = BitFlags.aawb(flags[i]);
			if (bits[2])
			{
				yCoordinates[i] = reader.aays() * (bits[5] ? 1 : -1);
			}
			else
			{
				yCoordinates[i] = bits[5] ? yCoordinates[i] : reader.aayo();
			}
		}
		if (pointCount > 0 && ElementGroup.akoj(transform, null))
		{
			// Only the first point is passed through the transform, and the result is truncated to
			// int.
			PointF point = new PointF(xCoordinates[0], yCoordinates[0]);
			point = transform.akoj(point);
			xCoordinates[0] = (int)point.X;
			yCoordinates[0] = (int)point.Y;
		}
		int contour = 0;
		for (int i = 0; i < pointCount; i++)
		{
			bool[] bits = BitFlags.aawb(flags[i]);
			// A point is a contour end when it matches the next unreached end point index.
			bool isEndPoint = contour < endPoints.Length && endPoints[contour] == i;
			if (isEndPoint)
			{
				contour++;
			}
			glyph.rdz().rdu(xCoordinates[i], yCoordinates[i], bits[0], isEndPoint, i == 0);
		}
	}

	/// <summary>
	/// Reads a 2.14 fixed point number.
	/// </summary>
	private float ReadF2Dot14()
	{
		short value = reader.aayo();
		// Example: 0x6000 (24576) gives integer 1 and fraction 8192/16384, so 1.5; 0xC000 gives -1
		// and 0, so -1.0.
		int integer = value >> 14;
		float fraction = (value & 16383) / 16384f;
		return integer + fraction;
	}

	/// <summary>
	/// Reads the source 'loca' table.
	/// </summary>
	private void ReadLoca(TableRecord3 locaRecord)
	{
		reader.aayk().Position = locaRecord.aksc;
		apwr = LocaTable.agxz(reader, locaRecord.aksb, isShortLocaFormat);
	}

	/// <summary>
	/// Writes the generated 'loca' table.
	/// </summary>
	private void WriteLoca()
	{
		tableStream = new MemoryStream();
		FontWriter2 writer = new FontWriter2(tableStream);
		apwq.__nef2d127de37b942baad06145(writer);
	}

	/// <summary>
	/// Copies the subsetted glyphs into the new 'glyf' table.
	/// </summary>
	private void WriteGlyphs(TableRecord3 glyfRecord, GlyphSet glyphs, GlyphIdMap glyphIds)
	{
		GlyphIdMap newToOld = InvertMap(glyphIds);
		apwq = new LocaTable(isShortLocaFormat);
		glyphStream = new MemoryStream();
		FontWriter2 glyphWriter = new FontWriter2(glyphStream);
		locaStream = new MemoryStream();
		FontWriter2 dataWriter = new FontWriter2(locaStream);
		// The loop bound is evaluated again on every pass, after missing components may have been
		// appended to newToOld below.
		for (int i = 0; i < newToOld.alav(); i++)
		{
			// Each new glyph's loca entry is the glyph stream position before the glyph is
			// written; the entry after the loop closes the last glyph.
			apwq.agya().asxh((int)glyphWriter.aayf().Position);
			int oldIndex = (int)newToOld.alay(i);
			reader.aayk().Position = glyfRecord.aksc + apwr.agya().asxj(oldIndex);
			int length = apwr.agya().asxj(oldIndex + 1) - apwr.agya().asxj(oldIndex);
			if (length > 0)
			{
				short numberOfContours = reader.aayo();
				if (numberOfContours >= 0)
				{
					reader.aayk().Position -= 2L;
					byte[] glyphBytes = reader.aayq(length);
					glyphWriter.aayg(glyphBytes, 0, glyphBytes.Length);
				}
				else
				{
					// The contour count was already consumed, so it is written back before the
					// 8-byte bounding box is copied.
					glyphWriter.aayh(numberOfContours);
					byte[] boundingBox = reader.aayq(8);
					glyphWriter.aayg(boundingBox, 0, boundingBox.Length);
					GlyphFlags flags;
					do
					{
						flags = (GlyphFlags)reader.aayp();
						glyphWriter.aayh((int)flags);
						int componentIndex = reader.aayp();
						object mapped = glyphIds.alax(componentIndex);
						int newIndex;
						if (mapped != null)
						{
							newIndex = (int)mapped;
						}
						else
						{
							// A component not yet in the map gets the index after the last one in
							// newToOld; if that is 9, it becomes 10 and is added to both maps.
							int lastIndex = newToOld.albb(newToOld.alav() - 1);
							newIndex = lastIndex + 1;
							glyphIds.alat(componentIndex, newIndex);
							newToOld.alat(newIndex, componentIndex);
						}
						// Flags and glyph index are written separately, so only the remaining
						// argument and scale bytes are copied here.
						byte[] args = reader.aayq(GetComponentArgsSize(flags));
						glyphWriter.aayh(newIndex);
						glyphWriter.aayg(args, 0, args.Length);
					}
					while ((flags & GlyphFlags.MoreComponents) != 0);
					if ((flags & GlyphFlags.WeHaveInstructions) != 0)
					{
						int instructionLength = reader.aayp();
						byte[] instructions = reader.aayq(instructionLength);
						glyphWriter.aayh(instructionLength);
						glyphWriter.aayg(instructions, 0, instructions.Length);
					}
				}
				if (BitFlags.aawb(glyphWriter.aayf().Position))
				{
					glyphWriter.aayg((byte)0);
				}
			}
			// Glyph data is written for every new glyph, including ones whose outline length is
			// zero.
			GlyphData2 glyphData = glyphs.ohm(oldIndex);
			glyphData.amqj(dataWriter);
		}
		apwq.agya().asxh((int)glyphWriter.aayf().Position);
	}

	/// <summary>
	/// Gets the size of the arguments and the transformation of a component.
	/// </summary>
	private static int GetComponentArgsSize(GlyphFlags flags)
	{
		// Example: word arguments with a single scale give 4 + 2 = 6 bytes.
		int size = (flags & GlyphFlags.Arg1And2AreWords) != 0 ? 4 : 2;
		if ((flags & GlyphFlags.WeHaveAScale) != 0)
		{
			size += 2;
		}
		else if ((flags & GlyphFlags.WeHaveAnXAndYScale) != 0)
		{
			size += 4;
		}
		else if ((flags & GlyphFlags.WeHaveATwoByTwo) != 0)
		{
			size += 8;
		}
		return size;
	}

	/// <summary>
	/// Swaps the keys and the values of the map.
	/// </summary>
	private static GlyphIdMap InvertMap(GlyphIdMap map)
	{
		GlyphIdMap inverted = new GlyphIdMap();
		for (int i = 0; i < map.alav(); i++)
		{
			int key = map.albb(i);
			int value = (int)map.alay(i);
			inverted.alat(value, key);
		}
		return inverted;
	}

	#endregion

	[Flags]
	private enum GlyphFlags : int
	{
		Arg1And2AreWords = 1,
		ArgsAreXYValues = 2,
		RoundXYToGrid = 4,
		WeHaveAScale = 8,
		MoreComponents = 32,
		WeHaveAnXAndYScale = 64,
		WeHaveATwoByTwo = 128,
		WeHaveInstructions = 256,
		UseMyMetrics = 512,
	}
}
