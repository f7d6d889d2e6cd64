/*
 * Extends BinaryReader to decode EMF-style records as little-endian integers, floats, points,
 * rectangles, colours, matrices and arrays. Each "Counted" method reads an Int32 prefix and passes
 * it to the matching fixed-count reader. Every array reader first calls CheckCount. On a seekable
 * stream, a count that would need more bytes than remain throws EndOfStreamException before the
 * array is allocated. All methods advance the same stream position, so callers must invoke them in
 * the record's field order. ReleaseResources disposes both the reader and its stream.
 */
using System.IO;

internal class EmfPlusStreamReader : BinaryReader
{
	internal EmfPlusStreamReader(Stream stream)
		: base(stream)
	{
	}

	//
	// Сводка:
	//     Release resources of object
	public void ReleaseResources()
	{
		Dispose(true);
		if (base.BaseStream != null)
		{
			base.BaseStream.Dispose();
		}
	}

	//
	// Сводка:
	//     Read array of integer
	internal int[] ReadCountedInt32Array()
	{
		int count = ReadInt32();
		return ReadInt32Array(count);
	}

	//
	// Сводка:
	//     Read array of integer
	internal int[] ReadInt32Array(int count)
	{
		// A zero count yields an empty array. A negative count passes CheckCount and then fails at
		// the allocation with OverflowException.
		CheckCount(count, 4);
		int[] values = new int[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = ReadInt32();
		}
		return values;
	}

	//
	// Сводка:
	//     Read array of integer
	internal int[] ReadInt16Array(int count)
	{
		// Element size 2 matches 16-bit values; each is sign-extended to int, so 0xFFFF becomes
		// -1.
		CheckCount(count, 2);
		int[] values = new int[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = ReadInt16();
		}
		return values;
	}

	internal float[] ReadCountedSingleArray()
	{
		int count = ReadInt32();
		return ReadSingleArray(count);
	}

	internal float[] ReadSingleArray(int count)
	{
		CheckCount(count, 4);
		float[] values = new float[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = base.ReadSingle();
		}
		return values;
	}

	//
	// Сводка:
	//     Read string in Unicode
	internal string ReadUnicodeString(int length)
	{
		CheckCount(length, 2);
		// Length counts UTF-16 code units, so length 5 reads 10 bytes.
		byte[] bytes = base.ReadBytes(length * 2);
		return System.Text.Encoding.Unicode.GetString(bytes);
	}

	//
	// Сводка:
	//     Read point
	internal System.Drawing.PointF ReadPointFFromInt32s()
	{
		// Coordinates are stored as 32-bit integers and widened to float.
		int x = ReadInt32();
		int y = ReadInt32();
		return new System.Drawing.PointF(x, y);
	}

	//
	// Сводка:
	//     Read point
	internal System.Drawing.PointF ReadPointF()
	{
		float x = ReadSingle();
		float y = ReadSingle();
		return new System.Drawing.PointF(x, y);
	}

	//
	// Сводка:
	//     Read size
	internal System.Drawing.SizeF ReadSizeF()
	{
		int width = ReadInt32();
		int height = ReadInt32();
		return new System.Drawing.SizeF(width, height);
	}

	//
	// Сводка:
	//     Read rectangle
	internal System.Drawing.RectangleF ReadRectangleFromLtrb()
	{
		int left = ReadInt32();
		int top = ReadInt32();
		int right = ReadInt32();
		int bottom = ReadInt32();
		// Corners may be stored reversed, so Min/Max normalise them; e.g. left 10, right 2 gives X
		// 2, width 8.
		return System.Drawing.RectangleF.FromLTRB(System.Math.Min(left, right), System.Math.Min(top, bottom), System.Math.Max(left, right), System.Math.Max(top, bottom));
	}

	//
	// Сводка:
	//     Read rectangle
	public System.Drawing.RectangleF ReadRectangleF()
	{
		// C# evaluates arguments left to right, so X, Y, Width and Height are read in stream
		// order.
		return new System.Drawing.RectangleF(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
	}

	//
	// Сводка:
	//     Read color
	internal ColorValue2 ReadRgbColor()
	{
		byte r = base.ReadByte();
		byte g = base.ReadByte();
		byte b = base.ReadByte();
		// The fourth byte of the 4-byte slot is consumed and discarded so the next field starts
		// aligned.
		ReadByte();
		return new ColorValue2(r, g, b);
	}

	//
	// Сводка:
	//     Read color
	internal ColorValue2 ReadArgbColor()
	{
		// Stored as B, G, R, A, which is a little-endian ARGB value read byte by byte.
		byte b = base.ReadByte();
		byte g = base.ReadByte();
		byte r = base.ReadByte();
		byte a = base.ReadByte();
		return new ColorValue2(a, r, g, b);
	}

	//
	// Сводка:
	//     Read array of points
	internal System.Drawing.PointF[] ReadPointFArray(int count)
	{
		// Eight bytes per point, two floats each.
		CheckCount(count, 8);
		System.Drawing.PointF[] points = new System.Drawing.PointF[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = ReadPointF();
		}
		return points;
	}

	//
	// Сводка:
	//     Read array of points
	internal System.Drawing.PointF[] ReadCountedPointFArray()
	{
		int count = ReadInt32();
		// Despite the name, this reads integer-pair points, not float points.
		return ReadPointFArrayOfInt32s(count);
	}

	//
	// Сводка:
	//     Read array of points
	internal System.Drawing.PointF[] ReadPointFArrayOfInt32s(int count)
	{
		CheckCount(count, 8);
		System.Drawing.PointF[] points = new System.Drawing.PointF[count];
		for (int i = 0; i < count; i++)
		{
			int x = ReadInt32();
			int y = ReadInt32();
			points[i] = new System.Drawing.PointF(x, y);
		}
		return points;
	}

	//
	// Сводка:
	//     Read array of points
	internal System.Drawing.PointF[] ReadCountedPointFArrayOfInt16s()
	{
		int count = ReadInt32();
		return ReadPointFArrayOfInt16s(count);
	}

	//
	// Сводка:
	//     Read array of points
	internal System.Drawing.PointF[] ReadPointFArrayOfInt16s(int count)
	{
		// Four bytes per point, two Int16 values each.
		CheckCount(count, 4);
		System.Drawing.PointF[] points = new System.Drawing.PointF[count];
		for (int i = 0; i < count; i++)
		{
			int x = ReadInt16();
			int y = ReadInt16();
			points[i] = new System.Drawing.PointF(x, y);
		}
		return points;
	}

	//
	// Сводка:
	//     Read array of polygons
	internal System.Drawing.PointF[][] ReadPointFArrays()
	{
		// Layout: polygon count, one skipped Int32, per-polygon point counts, then all points.
		// E.g. count 2 with counts [3, 4] reads 7 points, 56 bytes.
		int count = ReadInt32();
		ReadInt32();
		CheckCount(count, 4);
		System.Drawing.PointF[][] polygons = new System.Drawing.PointF[count][];
		int[] pointCounts = ReadInt32Array(count);
		for (int i = 0; i < count; i++)
		{
			// Each inner call re-checks its own point count against the remaining bytes.
			polygons[i] = ReadPointFArrayOfInt32s(pointCounts[i]);
		}
		return polygons;
	}

	//
	// Сводка:
	//     Read array of polygons
	internal System.Drawing.PointF[][] ReadCountedPointFArrays()
	{
		int count = ReadInt32();
		ReadInt32();
		CheckCount(count, 4);
		System.Drawing.PointF[][] polygons = new System.Drawing.PointF[count][];
		int[] pointCounts = ReadInt32Array(count);
		for (int i = 0; i < count; i++)
		{
			// Same layout as ReadPointFArrays but with 16-bit coordinates.
			polygons[i] = ReadPointFArrayOfInt16s(pointCounts[i]);
		}
		return polygons;
	}

	//
	// Сводка:
	//     Read transformation matrix
	internal TransformMatrix3 ReadMatrix()
	{
		float m11 = ReadSingle();
		float m12 = ReadSingle();
		float m21 = ReadSingle();
		float m22 = ReadSingle();
		float dx = ReadSingle();
		float dy = ReadSingle();
		return new TransformMatrix3(m11, m12, m21, m22, dx, dy);
	}

	//
	// Сводка:
	//     Read array of point types
	internal LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType[] ReadPolyPointTypes(int count)
	{
		CheckCount(count, 1);
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType[] types = new LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType[count];
		for (int i = 0; i < count; i++)
		{
			// The byte is cast without validation, so unknown values survive as numeric enum
			// values.
			types[i] = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType)base.ReadByte();
		}
		return types;
	}

	//
	// Сводка:
	//     Read rectangle
	internal IntRectangle ReadRectangle()
	{
		// The four values are passed in stream order with no normalisation, unlike
		// ReadRectangleFromLtrb.
		int first = ReadInt32();
		int second = ReadInt32();
		int third = ReadInt32();
		int fourth = ReadInt32();
		return new IntRectangle(first, second, third, fourth);
	}

	private void CheckCount(int count, int elementSize)
	{
		Stream stream = base.BaseStream;
		// Only positive counts on seekable streams are checked. The multiplication is done in long
		// so that large counts cannot overflow int. Elsewhere, the element reads fail themselves
		// on short data.
		if (count > 0 && stream != null && stream.CanSeek && (long)count * elementSize > stream.Length - stream.Position)
		{
			throw new EndOfStreamException();
		}
	}
}
