/*
 * Parses and re-serializes a glyph outline that uses the flag layout of a TrueType simple glyph.
 * Read takes the header shorts, end-point indices, a length-prefixed instruction block, run-length
 * flags, then all x deltas and then all y deltas, and builds GlyphSegment entries holding each
 * delta and its running position. Write emits the same sections in order, with rebuilt flags.
 */
using System;
using System.Linq;

internal class GlyphTable2 : GlyphBase
{
	private const byte OnCurve = 1;

	private const byte XShortVector = 2;

	private const byte YShortVector = 4;

	private const byte Repeat = 8;

	private const byte XSameOrPositive = 16;

	private const byte YSameOrPositive = 32;

	public byte[] RawData;

	public GlyphSegment[] Segments;

	public static GlyphTable2 Read(BinaryValueReader A_0)
	{
		GlyphTable2 glyph = new GlyphTable2();
		// A negative first short is rejected, and its value sets how many end-point entries
		// follow.
		glyph.gno = A_0.ReadShort();
		if (glyph.gno < 0)
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ららぇされこ", 8));
		}
		glyph.gnp = A_0.ReadShort();
		glyph.ᜄ = A_0.ReadShort();
		glyph.ᜁ = A_0.ReadShort();
		glyph.ᜃ = A_0.ReadShort();
		// When ᜂ() is true, reading stops after the header and RawData and Segments stay null.
		if (glyph.ᜂ())
		{
			return glyph;
		}
		BitReader2 endPoints = new BitReader2((int)glyph.gno);
		for (int c = 0; c < glyph.gno; c++)
		{
			endPoints.ᜂ((int)A_0.ReadUnsignedShort());
		}
		endPoints.ᜉ();
		int pointCount = 1 + endPoints.ᜅ(glyph.gno - 1);
		int instructionLength = A_0.ReadUnsignedShort();
		glyph.RawData = A_0.ReadBytes(instructionLength);
		byte[] flags = new byte[pointCount];
		for (int g = 0; g < pointCount; g++)
		{
			byte flag = (byte)A_0.ReadByte();
			flags[g] = flag;
			// A count byte follows a repeat flag, and that many further entries copy the flag, so
			// flag 9 with count 3 fills four entries. Advancing g here makes the outer loop skip
			// them, and the bound stops copies past pointCount.
			if (BitMath.ᜀ(flags[g], Repeat))
			{
				int repeatCount = A_0.ReadByte();
				for (int l = 0; l < repeatCount && g + 1 < pointCount; l++)
				{
					flags[++g] = flag;
				}
			}
		}
		// Every x delta comes before any y delta, so these passes cannot be merged.
		int[] xDeltas = new int[pointCount];
		for (int n = 0; n < pointCount; n++)
		{
			xDeltas[n] = ReadCoordinate(A_0, BitMath.ᜀ(flags[n], XShortVector), BitMath.ᜀ(flags[n], XSameOrPositive));
		}
		int[] yDeltas = new int[pointCount];
		for (int p = 0; p < pointCount; p++)
		{
			yDeltas[p] = ReadCoordinate(A_0, BitMath.ᜀ(flags[p], YShortVector), BitMath.ᜀ(flags[p], YSameOrPositive));
		}
		glyph.Segments = new GlyphSegment[pointCount];
		short x = 0;
		short y = 0;
		// Positions are running sums cast to short, so deltas 10 and -3 give 10 and 7, and an
		// overflowing total wraps.
		for (int t = 0; t < pointCount; t++)
		{
			x = (short)(x + xDeltas[t]);
			y = (short)(y + yDeltas[t]);
			GlyphSegment segment = new GlyphSegment(xDeltas[t], yDeltas[t], x, y, BitMath.ᜀ(flags[t], OnCurve), endPoints.ᜄ(t));
			glyph.Segments[t] = segment;
		}
		return glyph;
	}

	/// <summary>
	/// With A_1 set, one unsigned byte is read and negated unless A_2 is set, so 5 becomes -5.
	/// Without A_1, a set A_2 gives zero and reads nothing.
	/// </summary>
	private static short ReadCoordinate(BinaryValueReader A_0, bool A_1, bool A_2)
	{
		if (A_1)
		{
			return (short)(A_0.ReadByte() * (A_2 ? 1 : -1));
		}
		if (A_2)
		{
			return 0;
		}
		return A_0.ReadShort();
	}

	public void ComputeBounds()
	{
		// An empty glyph keeps its stored bounds.
		if (this.Segments.Length == 0)
		{
			return;
		}
		gnp = (short)this.Segments[0].ᜅ();
		base.ᜁ = (short)this.Segments[0].ᜅ();
		base.ᜄ = (short)this.Segments[0].ᜄ();
		base.ᜃ = (short)this.Segments[0].ᜄ();
		for (int i = 1; i < this.Segments.Length; i++)
		{
			gnp = Math.Min(gnp, (short)this.Segments[i].ᜅ());
			base.ᜁ = Math.Max(base.ᜁ, (short)this.Segments[i].ᜅ());
			base.ᜄ = Math.Min(base.ᜄ, (short)this.Segments[i].ᜄ());
			base.ᜃ = Math.Max(base.ᜃ, (short)this.Segments[i].ᜄ());
		}
	}

	public override void Write(BinaryOutput A_0)
	{
		if (this.ᜂ())
		{
			return;
		}
		base.Write(A_0);
		this.WriteEndPoints(A_0);
		this.WriteInstructions(A_0);
		this.WriteCoordinates(A_0);
	}

	private void WriteEndPoints(BinaryOutput A_0)
	{
		// An index is written for each segment where ᜂ() is true.
		for (int i = 0; i < this.Segments.Length; i++)
		{
			if (this.Segments[i].ᜂ())
			{
				A_0.ᜁ(i);
			}
		}
	}

	private void WriteInstructions(BinaryOutput A_0)
	{
		A_0.ᜁ(this.RawData.Length);
		A_0.ᜀ(this.RawData, 0, this.RawData.Length);
	}

	private void WriteCoordinates(BinaryOutput A_0)
	{
		byte[] array = this.BuildFlags();
		this.WriteFlags(A_0, array);
		this.WriteXCoordinates(A_0, array);
		this.WriteYCoordinates(A_0, array);
	}

	private byte[] BuildFlags()
	{
		// Only bit value 1 can be set, so Read would take every coordinate as 16-bit and find no
		// repeat counts.
		byte[] result = new byte[this.Segments.Length];
		for (int i = 0; i < this.Segments.Length; i++)
		{
			byte flag = 0;
			if (this.Segments[i].ᜀ())
			{
				flag++;
			}
			result[i] = flag;
		}
		return result;
	}

	private void WriteFlags(BinaryOutput A_0, byte[] A_1)
	{
		A_0.ᜀ(A_1, 0, A_1.Length);
	}

	private void WriteXCoordinates(BinaryOutput A_0, byte[] A_1)
	{
		for (int num = 0; num < this.Segments.Length; num++)
		{
			A_0.ᜃ(this.Segments[num].ᜃ());
		}
	}

	private void WriteYCoordinates(BinaryOutput A_0, byte[] A_1)
	{
		int num = 0;
		while (num < this.Segments.Length)
		{
			A_0.ᜃ(this.Segments[num].ᜁ());
			num++;
		}
	}
}
