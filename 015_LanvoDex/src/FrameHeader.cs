/*
 * Reads a fixed 22-byte header of a uint, six shorts, a uint and a short, then checks it: the XOR
 * of every 16-bit word before the checksum must equal the checksum, or Read throws. Bounds and
 * HasArea derive a rectangle from left, top, right and bottom, and Id exposes the inch field.
 */
using System;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;

internal class FrameHeader
{
	private short bottom;
	private short checksum;
	private short handle;
	private short inch;
	private uint key;
	private short left;
	private uint reserved;
	private short right;
	private short top;

	public FrameHeader()
	{
	}

	/// <summary>
	/// True only when both the width and the height are strictly positive.
	/// </summary>
	internal bool HasArea
	{
		get
		{
			if (right - left > 0)
			{
				return bottom - top > 0;
			}
			return false;
		}
	}

	internal RectangleF Bounds
	{
		get { return new RectangleF((float)left, (float)top, (float)(right - left), (float)(bottom - top)); }
	}

	internal int Id
	{
		get { return inch; }
	}

	internal void Read(BinaryReader reader)
	{
		key = reader.ReadUInt32();
		handle = reader.ReadInt16();
		left = reader.ReadInt16();
		top = reader.ReadInt16();
		right = reader.ReadInt16();
		bottom = reader.ReadInt16();
		inch = reader.ReadInt16();
		reserved = reader.ReadUInt32();
		checksum = reader.ReadInt16();
		VerifyChecksum();
	}

	private void VerifyChecksum()
	{
		// Each uint is split into its low and high halves so that every 16-bit word of the header
		// except the checksum is XORed in.
		short value = 0;
		value ^= (short)(key & 65535u);
		value ^= (short)((key & 4294901760u) >> 16);
		value ^= handle;
		value ^= left;
		value ^= top;
		value ^= right;
		value ^= bottom;
		value ^= inch;
		value ^= (short)(reserved & 65535u);
		value ^= (short)((reserved & 4294901760u) >> 16);
		if (value != checksum)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 14));
		}
	}
}
