/*
 * Extends BinaryReader with readers for the composite values a font parser needs: arrays of 16-bit
 * values, fixed-length strings, points, sizes, rectangles, colours and nested point lists. Each
 * value is built from sequential reads of the base stream, so every method advances the position
 * by exactly the bytes it consumes, and callers must call them in the order the data is laid out.
 */
using System.Drawing;
using System.IO;
using System.Text;

internal class FontDataReader : BinaryReader
{
	internal FontDataReader(Stream stream)
		: base(stream)
	{
	}

	/// <summary>
	/// Reads an unsigned 16-bit count, then that many signed 16-bit values, so a count of 3
	/// consumes 8 bytes in all.
	/// </summary>
	internal int[] ReadCountedShortArray()
	{
		ushort count = ReadUInt16();
		return ReadShortArray(count);
	}

	internal int[] ReadShortArray(int count)
	{
		int[] array = new int[count];
		for (int index = 0; index < count; index++)
		{
			array[index] = ReadInt16();
		}
		return array;
	}

	internal int[] ReadShortArrayAlt(int count)
	{
		int[] array = new int[count];
		for (int index = 0; index < count; index++)
		{
			array[index] = ReadInt16();
		}
		return array;
	}

	internal string ReadString(int length, Encoding encoding)
	{
		byte[] bytes = ReadBytes(length);
		return encoding.GetString(bytes);
	}

	/// <summary>
	/// The y coordinate is read before x here, as in ReadPoint, and ReadSizeF reads height before
	/// width; ReadPointFArray reads x first.
	/// </summary>
	internal PointF ReadPointF()
	{
		short y = ReadInt16();
		short x = ReadInt16();
		return new PointF(x, y);
	}

	internal Point ReadPoint()
	{
		short y = ReadInt16();
		short x = ReadInt16();
		return new Point(x, y);
	}

	internal SizeF ReadSizeF()
	{
		short height = ReadInt16();
		short width = ReadInt16();
		return new SizeF(width, height);
	}

	internal RectangleF ReadRectangleLtrb()
	{
		int[] array = ReadShortArray(4);
		return RectangleF.FromLTRB(array[0], array[1], array[2], array[3]);
	}

	internal RectangleF ReadRectangleLtrbReversed()
	{
		int[] array = ReadShortArray(4);
		return RectangleF.FromLTRB(array[3], array[2], array[1], array[0]);
	}

	internal RectangleF ReadRectangleXywh()
	{
		int[] array = ReadShortArray(4);
		return new RectangleF(array[3], array[2], array[1], array[0]);
	}

	/// <summary>
	/// Consumes four bytes but keeps only the first three as red, green and blue; the fourth is
	/// read and dropped so the next read starts after it.
	/// </summary>
	internal ArgbColor ReadRgbColor()
	{
		int red = ReadByte();
		int green = ReadByte();
		int blue = ReadByte();
		ReadByte();
		return new ArgbColor(red, green, blue);
	}

	internal PointF[] ReadCountedPointFArray()
	{
		ushort count = ReadUInt16();
		return ReadPointFArray(count);
	}

	internal PointF[] ReadPointFArray(int count)
	{
		PointF[] result = new PointF[count];
		for (int index = 0; index < count; index++)
		{
			int x = ReadInt16();
			int y = ReadInt16();
			result[index] = new PointF(x, y);
		}
		return result;
	}

	/// <summary>
	/// Reads one list count, then that many per-list point counts, then each list's points in turn;
	/// counts 2, then 3 and 1, read 3 points and then 1 point.
	/// </summary>
	internal PointF[][] ReadPointFArrayArray()
	{
		ushort count = ReadUInt16();
		PointF[][] result = new PointF[count][];
		int[] array = ReadShortArray(count);
		for (int index = 0; index < count; index++)
		{
			result[index] = ReadPointFArray(array[index]);
		}
		return result;
	}

	internal IntRect ReadInt16Rect()
	{
		int a = ReadInt16();
		int b = ReadInt16();
		int c = ReadInt16();
		int d = ReadInt16();
		return new IntRect(a, b, c, d);
	}
}
