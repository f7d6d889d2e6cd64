/*
 * Holds the fields of a font's 'hhea' table. Read seeks to the position from base.ᜨ(), reads the
 * fields in a fixed order, passes over four 16-bit values without keeping them, and then calls
 * base.Read. Write, when ᜤ() is true, serialises the same fields in the same order into a memory
 * stream and turns that into bytes, length and checksum; otherwise it defers to the base class.
 */
using System.IO;

internal class HorizontalHeaderTable : FontTable
{
	public const string Tag = "hhea";

	public const string TagCopy = "hhea";

	private float version;

	private ushort numberOfHMetrics;

	private ushort advanceWidthMax;

	private short minLeftSideBearing;

	private short ascender;

	private short descender;

	private short lineGap;

	private short metricDataFormat;

	private short minRightSideBearing;

	private short xMaxExtent;

	private short caretSlopeRise;

	private short caretSlopeRun;

	private short caretOffset;

	public HorizontalHeaderTable(spr᷎ font)
		: base(font)
	{
		// A table built for a font starts at version 1.0; every other field stays at its default
		// of zero until it is read or set.
		version = 1f;
	}

	/// <summary>
	/// This constructor reads nothing; fields are filled only when Read runs.
	/// </summary>
	public HorizontalHeaderTable(sprᮣ source, uint checkSum, uint offset, uint length)
		: base(source, checkSum, offset, length)
	{
	}

	public ushort GetAdvanceWidthMax()
	{
		return numberOfHMetrics;
	}

	public void SetAdvanceWidthMax(ushort value)
	{
		numberOfHMetrics = value;
	}

	public ushort GetNumberOfHMetrics()
	{
		return advanceWidthMax;
	}

	public short GetAscender()
	{
		return ascender;
	}

	public void SetAscender(short value)
	{
		ascender = value;
	}

	public short GetDescender()
	{
		return descender;
	}

	public void SetDescender(short value)
	{
		descender = value;
	}

	public short GetLineGap()
	{
		return lineGap;
	}

	internal override void Read(sprᾫ reader)
	{
		// Seeking first means Read does not depend on where the previous read left the reader.
		reader.SeekTo((long)base.ᜨ());
		version = reader.ReadFixed();
		ascender = reader.ReadShort();
		descender = reader.ReadShort();
		lineGap = reader.ReadShort();
		advanceWidthMax = reader.ReadUShort();
		minLeftSideBearing = reader.ReadShort();
		minRightSideBearing = reader.ReadShort();
		xMaxExtent = reader.ReadShort();
		caretSlopeRise = reader.ReadInt16();
		caretSlopeRun = reader.ReadInt16();
		caretOffset = reader.ReadInt16();
		// These four values are read only to move the stream forward; Write puts zeros in their
		// place.
		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();
		metricDataFormat = reader.ReadInt16();
		numberOfHMetrics = reader.ReadUInt16BigEndian();
		// base.Read runs only after all fields have been read.
		base.Read(reader);
	}

	internal override void Write(out byte[] data, out uint length, out uint checkSum)
	{
		// ᜤ() chooses between rebuilding the table from its fields and writing it through the base
		// class.
		if (ᜤ())
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (sprẠ writer = new sprẠ(stream, true))
				{
					// These three fields are overwritten with fixed values before serialising, so
					// whatever Read loaded for them is not written out.
					minLeftSideBearing = 10;
					minRightSideBearing = -100;
					xMaxExtent = 100;
					writer.WriteFixedPoint32(version);
					writer.WriteShort(ascender);
					writer.WriteShort(descender);
					writer.WriteShort(lineGap);
					writer.WriteUShort(advanceWidthMax);
					writer.WriteShort(minLeftSideBearing);
					writer.WriteShort(minRightSideBearing);
					writer.WriteShort(xMaxExtent);
					writer.WriteInt16(caretSlopeRise);
					writer.WriteInt16(caretSlopeRun);
					writer.WriteInt16(caretOffset);
					writer.WriteInt16(0);
					writer.WriteInt16(0);
					writer.WriteInt16(0);
					writer.WriteInt16(0);
					writer.WriteInt16(metricDataFormat);
					writer.WriteUInt16(numberOfHMetrics);
					// ᜀ gets both the writer and its stream and produces the output data, length
					// and checksum.
					ᜀ(writer, stream, out data, out length, out checkSum);
				}
			}
		}
		else
		{
			base.Write(out data, out length, out checkSum);
		}
	}
}
