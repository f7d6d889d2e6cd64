/*
 * Subsets and reads a TrueType-style glyf and loca table pair through one shared reader whose
 * stream position each step sets explicitly. WriteSubset loads the source loca offsets, then
 * copies every kept glyph into a new glyf stream while recording new offsets and renumbering
 * composite component ids, and finally serializes the new loca table into OutputStream.
 * LoadGlyphOutlines also loads the source offsets, then walks each kept glyph and follows
 * composite components recursively, adding their points to one GlyphOutline per entry. Both paths
 * need ReadLoca to run before any glyph is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

using LanvoDex.General;
using LanvoDex.General.Paper.Svg.Io;



/// <summary>
/// https://www.microsoft.com/typography/otspec/glyf.htm
/// </summary>
sealed partial class GlyphSubsetter
{
	/// <summary>
	/// Selects the loca offset format, both for reading the source table and for building the
	/// subset table.
	/// </summary>
	readonly bool longFormat;
	readonly TableReader reader;

	/// <summary>
	/// These streams stay null until WriteSubset runs: CopyGlyphs fills the glyf and loca streams,
	/// and WriteLoca fills the output stream.
	/// </summary>
	MemoryStream glyfStream;
	MemoryStream locaStream;
	MemoryStream outputStream;

	GlyphTable glyphTable;

	/// <summary>
	/// Holds the ids of composite glyphs that ReadGlyph is expanding right now. A component that
	/// points back to one of them is skipped, which stops cyclic composites from recursing without
	/// end.
	/// </summary>
	readonly List<int> openCompositeGlyphs = new List<int>();

	internal GlyphSubsetter( TableReader reader, bool longFormat )
	{
		this.reader = reader;
		this.longFormat = longFormat;
	}

	internal GlyphSubsetter( TableReader reader, bool longFormat, GlyphTable glyphTable )
	{
		this.reader = reader;
		this.longFormat = longFormat;
		this.glyphTable = glyphTable;
	}

	internal MemoryStream OutputStream()
	{

		return outputStream;
	}

	internal MemoryStream GlyfStream()
	{

		return glyfStream;
	}

	internal MemoryStream LocaStream()
	{

		return locaStream;
	}

	/// <summary>
	/// The order is required: CopyGlyphs reads the source offsets set by ReadLoca, and WriteLoca
	/// writes the table that CopyGlyphs builds. The subset table holds one offset per glyph plus a
	/// closing offset, so for example 3 glyphs give 4 offsets and the method returns 3.
	/// </summary>
	internal int WriteSubset( ResourceEntry2 locaEntry, ResourceEntry2 glyfEntry, GlyphTable glyphs, GlyphIndexMap glyphMap )
	{
		this.ReadLoca(locaEntry);

		this.CopyGlyphs(glyfEntry, glyphs, glyphMap);

		this.WriteLoca();

		return subsetLoca.GetOffsets().GetCount()-1;
	}

	internal Hashtable LoadGlyphOutlines( ResourceEntry2 locaEntry, ResourceEntry2 glyfEntry, GlyphIndexMap glyphMap, int outlineParameter )
	{
		this.ReadLoca(locaEntry);

		Hashtable outlines = new Hashtable();
		// Each position i of the inverted map yields an old glyph id, and that glyph's outline is
		// stored under key i.
		GlyphIndexMap newToOld = Invert(glyphMap);

		for (int i = 0; i < newToOld.GetCount(); i++)
		{
			GlyphOutline outline = new GlyphOutline(outlineParameter);
			int glyphId = (int)newToOld.GetValueAt(i);

			// A null matrix makes ReadGlyph start with a new TransformMatrix for each top-level
			// glyph.
			this.ReadGlyph(glyphId, glyfEntry, outline, null);
			outlines[i]= outline;
		}

		return outlines;
	}

	void ReadGlyph( int glyphId, ResourceEntry2 glyfEntry, GlyphOutline outline, TransformMatrix matrix )
	{
		if (openCompositeGlyphs.Contains(glyphId))
		{
			return;
		}

		// Equal consecutive offsets mean the glyph has no data, so nothing is added to the
		// outline.
		if (sourceLoca.GetOffsets().GetOffset(glyphId + 1) == sourceLoca.GetOffsets().GetOffset(glyphId))
		{
			return;
		}

		reader.GetStream().Position = glyfEntry.Offset+sourceLoca.GetOffsets().GetOffset(glyphId);
		// Reading the contour count here is only a look-ahead; the stream is stepped back 2 bytes
		// so that both glyph readers start at the header.
		short contourCount = reader.ReadInt16();
		reader.GetStream().Position -= 2;

		if (matrix == null)
		{
			matrix = new TransformMatrix();
		}

		// A negative contour count marks a composite glyph. The finally block removes the id even
		// if reading throws, so a later, non-cyclic reference to the same glyph is still read.
		if (contourCount < 0)
		{
			openCompositeGlyphs.Add(glyphId);
			try
			{
				ReadCompositeGlyph(outline, glyfEntry, matrix);
			}
			finally
			{
				openCompositeGlyphs.Remove(glyphId);
			}
		}
		else
		{
			ReadSimpleGlyph(outline, matrix);
		}
	}

	void ReadCompositeGlyph( GlyphOutline outline, ResourceEntry2 glyfEntry, TransformMatrix matrix )
	{
		GlyphFlags flags;
		int glyphIndex;
		short argument1, argument2;
		long position;
		int instructionLength;

		// Skips the 10-byte glyph header: the contour count followed by four bound values.
		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();

		do
		{
			flags = (GlyphFlags)reader.ReadUInt16();
			glyphIndex = reader.ReadUInt16();

			if ((flags & GlyphFlags.Arg1And2AreWords) != 0)
			{
				argument1 = reader.ReadInt16();
				argument2 = reader.ReadInt16();
			}
			else
			{
				// The sbyte cast sign-extends the byte-sized arguments into the short variables.
				argument1 = unchecked((sbyte)reader.ReadSByte());
				argument2 = unchecked((sbyte)reader.ReadSByte());
			}

			// The offset is applied only while this component is read and is undone afterwards, so
			// one component's offset never carries into the next component.
			if ((flags & GlyphFlags.ArgsAreXYValues) != 0)
			{
				matrix.Translate(argument1, argument2);
			}

			// The scale entries are read here only so that the stream moves past them.
			if ((flags & GlyphFlags.WeHaveAScale) != 0)
			{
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

			// The recursive read seeks elsewhere in the glyf table, so the position is saved here
			// and restored afterwards to continue with the next component record.
			position = reader.GetStream().Position;

			ReadGlyph(glyphIndex, glyfEntry, outline, matrix);

			reader.GetStream().Position = position;

			if ((flags & GlyphFlags.ArgsAreXYValues) != 0)
			{
				matrix.Translate(-argument1, -argument2);
			}

		}
		while ((flags & GlyphFlags.MoreComponents) != 0);

		// Instructions follow the last component record and are skipped.
		if ((flags & GlyphFlags.WeHaveInstructions) != 0)
		{
			instructionLength = reader.ReadUInt16();
			reader.ReadBytes(instructionLength);
		}
	}

	void ReadSimpleGlyph( GlyphOutline outline, TransformMatrix matrix )
	{
		int pointCount, contour;
		byte[] flags;
		int flagIndex;
		byte flag;
		bool[] flagBits;

		int repeatCount, repeat;
		int[] xCoordinates;
		int xIndex;
		bool[] xBits;
		int yIndex;
		bool[] yBits;
		int endIndex, pointIndex;
		bool[] pointBits;
		bool isEndPoint;
		int contourCount;

		contourCount = reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();

		int[] endPoints = new int[contourCount];

		for (int i = 0; i < endPoints.Length; i++)
		{
			endPoints[i]= reader.ReadUInt16();
		}

		// The point count is one more than the largest end-point index. For example, end points
		// {3, 7} give 4 after the first contour and 8 after the second. No contours give 0.
		pointCount = 0;
		for (contour = 0; contour < endPoints.Length; contour++)
		{
			pointCount = 1+(pointCount < endPoints[contour] ? endPoints[contour] : pointCount);
		}

		int instructionLength = reader.ReadUInt16();
		reader.ReadBytes(instructionLength);

		flags = new byte[pointCount];
		flagIndex = 0;

		// When bit 3 is set, the next byte says how many extra copies of the flag follow; the loop
		// stops at pointCount so it never writes past the array. For example, a repeat count of 2
		// fills three entries.
		while (flagIndex < pointCount)
		{
			flag = (byte)reader.ReadSByte();
			flags[flagIndex]= flag;
			flagBits = FileHelper.GetBits(flags[flagIndex]);

			if (flagBits[3])
			{
				repeatCount = (byte)reader.ReadSByte();
				repeat = 0;

				while (repeat < repeatCount && flagIndex+1 < pointCount)
				{
					flagIndex++;
					flags[flagIndex]= flag;
					repeat++;
				}
			}

			flagIndex++;
		}

		xCoordinates = new int[pointCount];

		for (xIndex = 0; xIndex < pointCount; xIndex++)
		{
			xBits = FileHelper.GetBits(flags[xIndex]);

			// When bit 1 is set, one byte gives the magnitude and bit 4 the sign (set means
			// positive). Otherwise, a set bit 4 keeps the array's default of 0, and a clear bit 4
			// reads a signed 16-bit value.
			if (xBits[1])
			{
				xCoordinates[xIndex]= (byte)reader.ReadSByte() * (xBits[4] ? 1 : -1);
			}
			else
			{
				xCoordinates[xIndex]= xBits[4] ? xCoordinates[xIndex] : reader.ReadInt16();
			}
		}

		int[] yCoordinates = new int[pointCount];

		for (yIndex = 0; yIndex < pointCount; yIndex++)
		{
			yBits = FileHelper.GetBits(flags[yIndex]);

			// This uses the same scheme as x, with bit 2 as the byte flag and bit 5 as the sign or
			// keep flag.
			if (yBits[2])
			{
				yCoordinates[yIndex]= (byte)reader.ReadSByte() * (yBits[5] ? 1 : -1);
			}
			else
			{
				yCoordinates[yIndex]= yBits[5] ? yCoordinates[yIndex] : reader.ReadInt16();
			}
		}

		// Only point 0 is passed through the matrix, and the int casts truncate its result toward
		// zero.
		if (matrix != null && pointCount > 0)
		{
			System.Drawing.PointF firstPoint = new System.Drawing.PointF(xCoordinates[0], yCoordinates[0]);
			firstPoint = matrix.Transform(firstPoint);
			xCoordinates[0]= (int)firstPoint.X;
			yCoordinates[0]= (int)firstPoint.Y;
		}

		endIndex = 0;
		for (pointIndex = 0; pointIndex < pointCount; pointIndex++)
		{
			pointBits = FileHelper.GetBits(flags[pointIndex]);
			// endIndex moves forward each time a point index matches the next contour end, so each
			// end point is marked once.
			isEndPoint = endIndex < endPoints.Length && endPoints[endIndex] == pointIndex;

			if (isEndPoint)
			{
				endIndex++;
			}

			// Passes flag bit 0, the contour-end mark and whether this is the glyph's first point.
			outline.GetPath().AddPoint(xCoordinates[pointIndex], yCoordinates[pointIndex], pointBits[0], isEndPoint, pointIndex == 0);
		}
	}

	/// <summary>
	/// Arithmetic shift gives the signed top two bits and the low 14 bits are divided by 16384. For
	/// example, 0x7000 gives 1 + 0.75 = 1.75, and 0xC000 (-16384) gives -1 + 0 = -1.
	/// </summary>
	float ReadF2Dot14()
	{
		short value = reader.ReadInt16();
		int integerPart = value >> 14;

		float fraction = (value & 0x3fff) / 16384f;

		return integerPart + fraction;
	}

	/// <summary>
	/// Seeks to the loca table and sets the source offsets that ReadGlyph and CopyGlyphs rely on.
	/// </summary>
	void ReadLoca( ResourceEntry2 locaEntry)
	{
		reader.GetStream().Position = locaEntry.Offset;
		sourceLoca = LocaTable.Read(reader, locaEntry.Length, longFormat);
	}

	void WriteLoca()
	{
		outputStream = new MemoryStream();
		BigEndianWriter writer = new BigEndianWriter(outputStream);
		subsetLoca.Write(writer);
	}

	/// <summary>
	/// Each glyph's start offset is recorded before its bytes are written. A simple glyph is copied
	/// byte for byte; a composite glyph is rewritten with its component ids remapped to the new
	/// numbering.
	/// </summary>
	void CopyGlyphs( ResourceEntry2 glyfEntry, GlyphTable glyphs, GlyphIndexMap glyphMap )
	{
		GlyphIndexMap newToOld = Invert(glyphMap);
		subsetLoca = new LocaTable(longFormat);
		glyfStream = new MemoryStream();
		BigEndianWriter glyfWriter = new BigEndianWriter(glyfStream);
		locaStream = new MemoryStream();
		BigEndianWriter locaWriter = new BigEndianWriter(locaStream);

		int index = 0;

		while (index < newToOld.GetCount())
		{
			subsetLoca.GetOffsets().AddOffset((int)glyfWriter.GetStream().Position);

			int glyphId = (int)newToOld.GetValueAt(index);
			reader.GetStream().Position = glyfEntry.Offset+sourceLoca.GetOffsets().GetOffset(glyphId);
			int length = sourceLoca.GetOffsets().GetOffset(glyphId+1)-sourceLoca.GetOffsets().GetOffset(glyphId);

			if (length > 0)
			{
				short contourCount = reader.ReadInt16();

				if (contourCount >= 0)
				{
					reader.GetStream().Position -= 2;

					byte[] glyphData = reader.ReadBytes(length);
					glyfWriter.Write(glyphData, 0, glyphData.Length);
				}
				else
				{
					glyfWriter.WriteInt16(contourCount);

					byte[] bounds = reader.ReadBytes(8);
					glyfWriter.Write(bounds, 0, bounds.Length);

					GlyphFlags flags;

					do
					{
						flags = (GlyphFlags)reader.ReadUInt16();
						glyfWriter.WriteInt16((int)flags);

						int componentId = reader.ReadUInt16();
						object mappedId = glyphMap.Get(componentId);
						int newId;

						if (mappedId != null)
						{
							newId = (int)mappedId;
						}
						else
						{
							int lastId = newToOld.GetKeyAt(newToOld.GetCount()-1);
							newId = lastId+1;
							glyphMap.Add(componentId, newId);
							newToOld.Add(newId, componentId);
						}

						// The component's arguments and transform bytes are copied unchanged after
						// the new id.
						byte[] arguments = reader.ReadBytes(GetComponentArgsSize(flags));
						glyfWriter.WriteInt16(newId);
						glyfWriter.Write(arguments, 0, arguments.Length);
					}
					while ((flags & GlyphFlags.MoreComponents) != 0);

					if ((flags & GlyphFlags.WeHaveInstructions) != 0)
					{
						int instructionLength = reader.ReadUInt16();
						byte[] instructions = reader.ReadBytes(instructionLength);
						glyfWriter.WriteInt16(instructionLength);
						glyfWriter.Write(instructions, 0, instructions.Length);
					}
				}

				// Pads each glyph to an even length so that every recorded offset is even.
				if (FileHelper.IsOdd(glyfWriter.GetStream().Position))
				{
					glyfWriter.Write((byte)0);
				}
			}

			// Per-glyph data is looked up by the old glyph id and written to the loca stream.
			GlyphSink sink = glyphs.GetGlyph(glyphId);
			sink.WriteTo(locaWriter);

			index++;
		}

		// The closing offset marks the end of the last glyph.
		subsetLoca.GetOffsets().AddOffset((int)glyfWriter.GetStream().Position);
	}

	/// <summary>
	/// Returns the byte count of a component's arguments plus its transform entries. For example,
	/// word arguments with an x and y scale give 4 + 4 = 8.
	/// </summary>
	static int GetComponentArgsSize( GlyphFlags flags )
	{
		int size = 0;

		if ((flags & GlyphFlags.Arg1And2AreWords) != 0)
		{
			size += 4;
		}
		else
		{
			size += 2;
		}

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
	/// Builds a map with keys and values swapped, so that the old-to-new map becomes new-to-old.
	/// </summary>
	static GlyphIndexMap Invert( GlyphIndexMap map )
	{
		GlyphIndexMap inverted = new GlyphIndexMap();

		for (int i = 0; i < map.GetCount(); i++)
		{
			int key = map.GetKeyAt(i);
			int value = (int)map.GetValueAt(i);
			inverted.Add(value, key);
		}

		return inverted;
	}

	[Flags]
	private enum GlyphFlags : int 
	{
		Arg1And2AreWords = 0x0001, /// indicates that the arguments are words
		ArgsAreXYValues = 0x0002, /// indicates that the arguments are signed xy values; otherwise, they are unsigned point numbers 
		RoundXYToGrid = 0x0004, /// for the xy values if the above is true
		WeHaveAScale = 0x0008, /// Indicates that there is a simple scale for the component. Otherwise, scale = 1.0.
		MoreComponents = 0x0020, /// Indicates at least one more glyph after this one.
		WeHaveAnXAndYScale = 0x0040, /// x direction will use a different scale from the y direction.
		WeHaveATwoByTwo = 0x0080, /// Indicates that there is a 2 by 2 transformation that will be used to scale the component.
		WeHaveInstructions = 0x0100, /// Indicates that instructions for the component character are follow the last component. 
		UseMyMetrics = 0x0200,
	}
}
