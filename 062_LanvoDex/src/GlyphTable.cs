/*
 * Decodes a glyph outline in stages: a contour count and four header values, the sorted contour
 * end indices, a length-prefixed payload, run-length packed per-point flags, then X and Y deltas
 * whose encoding each flag selects. The deltas are summed into running coordinates and stored as
 * one ShapeBounds per point, with on-curve and end-of-contour marks. ComputeBounds folds the
 * points into the header fields. Write emits the header, end indices, payload and points, with
 * every coordinate in two-byte form.
 */
using System;

internal class GlyphTable : GlyphRecord 
{
	private const byte OnCurvePoint = 1;
	private const byte XShortVector = 2;
	private const byte YShortVector = 4;
	private const byte RepeatFlag = 8;
	private const byte XIsSameOrPositive = 16;
	private const byte YIsSameOrPositive = 32;
	public byte[] Payload;
	public ShapeBounds[] Glyphs;
	public static GlyphTable Read(BigEndianReader2 A_0)
	{
		GlyphTable glyphTable = new GlyphTable();
		glyphTable.Kind = A_0.ReadInt16();
		if (glyphTable.Kind < 0)
		{
			throw new InvalidOperationException();
		}
		glyphTable.Offset = A_0.ReadInt16();
		glyphTable.Length = A_0.ReadInt16();
		glyphTable.Flags = A_0.ReadInt16();
		glyphTable.Extra = A_0.ReadInt16();
		if (glyphTable.IsEmpty())
		{
			return glyphTable;
		}
		IntArrayList endPoints = new IntArrayList(glyphTable.Kind);
		for (int i = 0; i < glyphTable.Kind; i++)
		{
			endPoints.Add(A_0.ReadUInt16());
		}
		endPoints.Sort();
		// The largest end index plus one gives the point count; e.g. ends 3 and 9 give 10 points.
		int num = 1 + endPoints[glyphTable.Kind - 1];
		int len = A_0.ReadUInt16();
		glyphTable.Payload = A_0.ReadByteArray(len);
		byte[] array = new byte[num];
		for (int j = 0; j < array.Length; j++)
		{
			byte b = (byte)A_0.ReadByteValue();
			array[j] = b;
			// A repeat flag is followed by a count of extra copies; with 10 points, j at 7 and a
			// count of 3, only 2 slots remain, so reading fails.
			if (BitZalnenor.HasAnyBit(array[j], (byte)8))
			{
				int count = A_0.ReadByteValue();
				if (count > array.Length - 1 - j)
				{
					throw new InvalidOperationException();
				}
				for (int k = 0; k < count; k++)
				{
					array[++j] = b;
				}
			}
		}
		int[] array2 = new int[num];
		for (int l = 0; l < array2.Length; l++)
		{
			array2[l] = ReadCoordinate(A_0, BitZalnenor.HasAnyBit(array[l], (byte)2), BitZalnenor.HasAnyBit(array[l], (byte)16));
		}
		int[] array3 = new int[num];
		for (int m = 0; m < array3.Length; m++)
		{
			array3[m] = ReadCoordinate(A_0, BitZalnenor.HasAnyBit(array[m], (byte)4), BitZalnenor.HasAnyBit(array[m], (byte)32));
		}
		glyphTable.Glyphs = new ShapeBounds[num];
		short sh = 0;
		short w = 0;
		for (int k2 = 0; k2 < num; k2++)
		{
			// Running sums wrap at 16 bits; deltas 10 and -3 give coordinates 10 and 7.
			sh = (short)(sh + array2[k2]);
			w = (short)(w + array3[k2]);
			ShapeBounds shapeBounds = new ShapeBounds(array2[k2], array3[k2], sh, w, BitZalnenor.HasAnyBit(array[k2], (byte)1), endPoints.Contains(k2));
			glyphTable.Glyphs[k2] = shapeBounds;
		}
		return glyphTable;
	}
	private static short ReadCoordinate(BigEndianReader2 A_0, bool A_1, bool A_2)
	{
		// A one-byte value is negative unless the sign bit is set; without the short flag, a set
		// same bit means zero and consumes no bytes.
		if (A_1)
		{
			return (short)(A_0.ReadByteValue() * (A_2 ? 1 : -1));
		}
		return A_2 ? (short)0 : A_0.ReadInt16();
	}
	public void ComputeBounds()
	{
		if (Glyphs.Length == 0)
		{
			return;
		}
		// Offset and base.Length become the minima, and Flags and Extra the maxima, of the points'
		// Width and Height.
		Offset = (short)Glyphs[0].Width;
		base.Flags = (short)Glyphs[0].Width;
		base.Length = (short)Glyphs[0].Height;
		base.Extra = (short)Glyphs[0].Height;
		for (int i = 1; i < Glyphs.Length; i++)
		{
			ShapeBounds shapeBounds = Glyphs[i];
			Offset = Math.Min(Offset, (short)shapeBounds.Width);
			base.Flags = Math.Max(base.Flags, (short)shapeBounds.Width);
			base.Length = Math.Min(base.Length, (short)shapeBounds.Height);
			base.Extra = Math.Max(base.Extra, (short)shapeBounds.Height);
		}
	}
	public override void Write(BigEndianWriter3 A_0)
	{
		if (IsEmpty())
		{
			return;
		}
		base.Write(A_0);
		WriteEndPoints(A_0);
		WritePayload(A_0);
		WritePoints(A_0);
	}
	private void WriteEndPoints(BigEndianWriter3 A_0)
	{
		for (int i = 0; i < Glyphs.Length; i++)
		{
			// End indices are the positions of points marked as stroked, in ascending order.
			if (Glyphs[i].IsStroked)
			{
				A_0.WriteUInt16(i);
			}
		}
	}
	private void WritePayload(BigEndianWriter3 A_0)
	{
		A_0.WriteUInt16(Payload.Length);
		A_0.WriteBytes(Payload, 0, Payload.Length);
	}
	private void WritePoints(BigEndianWriter3 A_0)
	{
		byte[] array = BuildFlags();
		WriteFlags(A_0, array);
		WriteXCoordinates(A_0, array);
		WriteYCoordinates(A_0, array);
	}
	private byte[] BuildFlags()
	{
		byte[] array = new byte[Glyphs.Length];
		for (int i = 0; i < Glyphs.Length; i++)
		{
			// Only the on-curve bit is ever set, so no flag repeats and no short form is chosen,
			// matching one flag per point and the two-byte X and Y values written next.
			byte b = 0;
			if (Glyphs[i].IsFilled)
			{
				b++;
			}
			array[i] = b;
		}
		return array;
	}
	private void WriteFlags(BigEndianWriter3 A_0, byte[] A_1)
	{
		A_0.WriteBytes(A_1, 0, A_1.Length);
	}
	private void WriteXCoordinates(BigEndianWriter3 A_0, byte[] A_1)
	{
		for (int i = 0; i < Glyphs.Length; i++)
		{
			A_0.WriteInt16(Glyphs[i].X);
		}
	}
	private void WriteYCoordinates(BigEndianWriter3 A_0, byte[] A_1)
	{
		for (int i = 0; i < Glyphs.Length; i++)
		{
			A_0.WriteInt16(Glyphs[i].Y);
		}
	}
}
