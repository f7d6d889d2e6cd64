/*
 * Reads a binary metafile header and converts its frame rectangle into device units. ReadHeader
 * keeps the bounds, the frame, and the device and millimetre sizes. The resolution getters derive
 * units per millimetre from those two size pairs.
 */
using System.Drawing;
using System.IO;

internal class MetafileHeader2
{
	private Rectangle bounds = Rectangle.Empty;

	private Rectangle frame = Rectangle.Empty;

	private int millimetersHeight;

	private int deviceHeight;

	private int millimetersWidth;

	private int deviceWidth;

	internal Rectangle GetBounds()
	{
		return bounds;
	}

	internal Rectangle GetFrame()
	{
		return frame;
	}

	internal RectangleF GetScaledFrame()
	{
		return new RectangleF((float)ToDevice(frame.X, HorizontalResolution()), (float)ToDevice(frame.Y, VerticalResolution()), (float)ToDevice(frame.Width, HorizontalResolution()), (float)ToDevice(frame.Height, VerticalResolution()));
	}

	private double HorizontalResolution()
	{
		// A zero millimetre field makes this double division give Infinity or NaN rather than
		// throw.
		return (double)deviceWidth / (double)millimetersWidth;
	}

	private double VerticalResolution()
	{
		return (double)deviceHeight / (double)millimetersHeight;
	}

	internal float WidthMillimeters()
	{
		// This is the resolution times 25.4, which is device units per inch rather than a length.
		return (float)(HorizontalResolution() * 25.4);
	}

	internal float HeightMillimeters()
	{
		return (float)(VerticalResolution() * 25.4);
	}

	internal SizeF DeviceSize()
	{
		return new SizeF(deviceWidth, deviceHeight);
	}

	internal void ReadHeader(BinaryReader reader)
	{
		reader.ReadUInt32();
		uint headerSize = reader.ReadUInt32();
		bounds = Rectangle.FromLTRB(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
		frame = Rectangle.FromLTRB(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
		reader.ReadUInt32();
		reader.ReadUInt32();
		reader.ReadUInt32();
		reader.ReadUInt32();
		reader.ReadUInt16();
		reader.ReadUInt16();
		reader.ReadUInt32();
		reader.ReadUInt32();
		reader.ReadUInt32();
		deviceWidth = reader.ReadInt32();
		deviceHeight = reader.ReadInt32();
		millimetersWidth = reader.ReadInt32();
		millimetersHeight = reader.ReadInt32();
		// The header size is used as an absolute position, so the header must start at offset 0.
		// Any bytes between the last field read and that size are skipped.
		reader.BaseStream.Position = headerSize;
	}

	private int ToDevice(double value, double factor)
	{
		// Values are divided by 100 before scaling; for example, a frame width of 21000 at 4 units
		// per millimetre gives 840.
		return MathUtil.RoundToInt(value / 100.0 * factor);
	}
}
