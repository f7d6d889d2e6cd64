/*
 * Reads a fixed 22-byte glyph bounds record through BinaryReader in little-endian order and
 * rejects it unless a 16-bit XOR checksum matches. The edges are then exposed as a RectangleF and
 * as an emptiness test.
 */
using System;
using System.IO;
using System.Drawing;
using LanvoDex.Actions;

internal class GlyphBounds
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

	internal bool IsNonEmpty
	{
		// Width and height must both be strictly positive, so zero or inverted edges count as
		// empty.
		get { return right - left > 0 && bottom - top > 0; }
	}

	internal RectangleF Bounds
	{
		get { return new RectangleF((float)left, (float)top, (float)(right - left), (float)(bottom - top)); }
	}

	internal int MaxDepth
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
		// XORs every 16-bit word of the first 20 bytes, splitting each uint into its low and high
		// halves; a mismatch throws InvalidOperationException.
		short sum = 0;
		sum ^= (short)(key & 0xFFFFu);
		sum ^= (short)((key & 0xFFFF0000u) >> 16);
		sum ^= handle;
		sum ^= left;
		sum ^= top;
		sum ^= right;
		sum ^= bottom;
		sum ^= inch;
		sum ^= (short)(reserved & 0xFFFFu);
		sum ^= (short)((reserved & 0xFFFF0000u) >> 16);
		if (sum != checksum)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 12));
		}
	}
}
