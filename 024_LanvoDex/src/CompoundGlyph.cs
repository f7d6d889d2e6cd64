/*
 * Reads and writes one glyph record in the TrueType simple-glyph layout over a big-endian stream.
 * ReadGlyph takes a five-value header, sorted end-point indices, instruction bytes, run-length
 * flags, then all x deltas and all y deltas, summing them into one GlyphComponent2 per point.
 * ComputeBounds folds component values into the header fields, and WriteTo emits the parts in the
 * same order the reader expects.
 */
using System;

internal class CompoundGlyph : Record2
{
	private const byte OnCurvePoint = 1;

	private const byte XShortVector = 2;

	private const byte YShortVector = 4;

	private const byte RepeatFlag = 8;

	private const byte XSameOrPositive = 16;

	private const byte YSameOrPositive = 32;

	public byte[] data;

	public GlyphComponent2[] components;

	public static CompoundGlyph ReadGlyph(BigEndianReader reader)
	{
		CompoundGlyph glyph = new CompoundGlyph();
		glyph.Tag = reader.ReadInt16();
		// Negative values are rejected here, because the same value is used below as the end-point
		// count.
		if (glyph.Tag >= 0)
		{
			glyph.Index = reader.ReadInt16();
			glyph.Count = reader.ReadInt16();
			glyph.Level = reader.ReadInt16();
			glyph.Flags = reader.ReadInt16();
		}
		else
		{
			throw new InvalidOperationException();
		}
		// In this case only the header is read, so data and components stay null.
		if (glyph.HasNoTag())
		{
			return glyph;
		}
		IntList2 endPoints = new IntList2((int)glyph.Tag);
		for (int i = 0; i < (int)glyph.Tag; i++)
		{
			endPoints.Add((int)reader.ReadUInt16());
		}
		endPoints.Sort();
		// The point count comes from the last end point after sorting: if atqq yields 9 there, 10
		// points follow.
		int pointCount = 1 + endPoints.atqq((int)(glyph.Tag - 1));
		int count = reader.ReadUInt16();
		glyph.data = reader.ReadBytes(count);
		byte[] flags = new byte[pointCount];
		for (int index = 0; index < pointCount; index++)
		{
			byte b = (byte)reader.ReadByte();
			flags[index] = b;
			if (FlagHelper.abrn(b, 8))
			{
				int repeat = reader.ReadByte();
				// A repeat may not run past the array: with 5 points at index 3, at most 1 repeat
				// is allowed. The inner loop advances index itself, so the copied slots are not
				// read again.
				if (repeat > pointCount - 1 - index)
				{
					throw new InvalidOperationException();
				}
				for (int j = 0; j < repeat; j++)
				{
					flags[++index] = b;
				}
			}
		}
		int[] xDeltas = new int[pointCount];
		for (int index = 0; index < pointCount; index++)
		{
			xDeltas[index] = (int)ReadCoordinate(reader, FlagHelper.abrn(flags[index], 2), FlagHelper.abrn(flags[index], 16));
		}
		int[] yDeltas = new int[pointCount];
		for (int index = 0; index < pointCount; index++)
		{
			yDeltas[index] = (int)ReadCoordinate(reader, FlagHelper.abrn(flags[index], 4), FlagHelper.abrn(flags[index], 32));
		}
		glyph.components = new GlyphComponent2[pointCount];
		int x = 0;
		int y = 0;
		for (int index = 0; index < pointCount; index++)
		{
			// Positions are running sums of the deltas, e.g. x deltas 10 then -3 give positions 10
			// and 7.
			x += xDeltas[index];
			y += yDeltas[index];
			GlyphComponent2 component = new GlyphComponent2(xDeltas[index], yDeltas[index], (short)x, (short)y, FlagHelper.abrn(flags[index], 1), endPoints.Contains(index));
			glyph.components[index] = component;
		}
		return glyph;
	}

	private static short ReadCoordinate(BigEndianReader reader, bool isShort, bool isSameOrPositive)
	{
		// A short value is one unsigned byte whose sign comes from the second flag, so byte 5
		// without that flag gives -5. A long value with that flag set gives a delta of 0.
		if (isShort)
		{
			return (short)(reader.ReadByte() * (isSameOrPositive ? 1 : -1));
		}
		if (isSameOrPositive)
		{
			return 0;
		}
		return reader.ReadInt16();
	}

	public void ComputeBounds()
	{
		if (components.Length == 0)
		{
			return;
		}
		// The first component seeds each range, and the loop keeps minima in Index and Count and
		// maxima in Level and Flags.
		Index = (short)components[0].wvg();
		Level = (short)components[0].wvg();
		Count = (short)components[0].wvh();
		Flags = (short)components[0].wvh();
		for (int i = 1; i < components.Length; i++)
		{
			Index = Math.Min(Index, (short)components[i].wvg());
			Level = Math.Max(Level, (short)components[i].wvg());
			Count = Math.Min(Count, (short)components[i].wvh());
			Flags = Math.Max(Flags, (short)components[i].wvh());
		}
	}

	public override void WriteTo(BigEndianWriter writer)
	{
		if (!HasNoTag())
		{
			base.Write(writer);
			this.WriteEndPoints(writer);
			this.WriteInstructions(writer);
			this.WriteFlagsAndCoordinates(writer);
		}
	}

	private void WriteEndPoints(BigEndianWriter writer)
	{
		for (int i = 0; i < components.Length; i++)
		{
			if (components[i].wvj())
			{
				writer.WriteUInt16(i);
			}
		}
	}

	private void WriteInstructions(BigEndianWriter writer)
	{
		writer.WriteUInt16(data.Length);
		writer.WriteBytes(data, 0, data.Length);
	}

	private void WriteFlagsAndCoordinates(BigEndianWriter writer)
	{
		byte[] flags = this.BuildFlags();
		WriteFlags(writer, flags);
		WriteXCoordinates(writer, flags);
		this.WriteYCoordinates(writer, flags);
	}

	private byte[] BuildFlags()
	{
		byte b = 0;
		byte[] array = new byte[components.Length];
		// Only bit 1 can be set, from wvi, so no flag repeats and every coordinate reads back as a
		// full 16-bit value, matching the two coordinate writers.
		for (int i = 0; i < components.Length; i++)
		{
			b = 0;
			if (components[i].wvi())
			{
				b += 1;
			}
			array[i] = b;
		}
		return array;
	}

	private void WriteFlags(BigEndianWriter writer, byte[] flags)
	{
		writer.WriteBytes(flags, 0, flags.Length);
	}

	private void WriteXCoordinates(BigEndianWriter writer, byte[] flags)
	{
		for (int i = 0; i < components.Length; i++)
		{
			writer.WriteInt16(components[i].wve());
		}
	}

	private void WriteYCoordinates(BigEndianWriter writer, byte[] flags)
	{
		for (int i = 0; i < components.Length; i++)
		{
			writer.WriteInt16(components[i].wvf());
		}
	}
}
