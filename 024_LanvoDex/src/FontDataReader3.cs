/*
 * Decodes 16-bit values from a stream into integer arrays, strings, drawing points, sizes,
 * rectangles and colours, built on BinaryReader's little-endian primitives. Each method consumes
 * exactly the bytes it decodes, so callers must invoke them in the same order the data was
 * written. Several readers take their fields in a fixed swapped or reversed order, as noted at
 * each method.
 */
using System.Text;
using System.Drawing;
using System.IO;

internal class FontDataReader3 : BinaryReader
{
	internal FontDataReader3(System.IO.Stream stream)
		: base(stream)
	{
	}

	/// <summary>
	/// The count is an unsigned 16-bit prefix, so 0 to 65535 values follow, each sign-extended into
	/// an int.
	/// </summary>
	internal int[] ReadInt16ArrayWithCount()
	{
		ushort num = base.ReadUInt16();
		return ReadInt16Array((int)num);
	}

	internal int[] ReadInt16Array(int count)
	{
		int[] array = new int[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = base.ReadInt16();
		}
		return array;
	}

	internal int[] ReadInt16Sequence(int count)
	{
		int[] array = new int[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = base.ReadInt16();
		}
		return array;
	}

	internal string ReadString(int length, Encoding encoding)
	{
		byte[] bytes = base.ReadBytes(length);
		return encoding.GetString(bytes);
	}

	internal PointF ReadPointF()
	{
		// The first value read becomes Y and the second X, the opposite of ReadPointFArray, which
		// reads X first.
		short y = base.ReadInt16();
		short num = base.ReadInt16();
		return new PointF((float)num, (float)y);
	}

	internal Point ReadPoint()
	{
		short y = base.ReadInt16();
		short num = base.ReadInt16();
		return new Point((int)num, (int)y);
	}

	internal SizeF ReadSizeF()
	{
		// The first value read becomes the height and the second the width.
		short width = base.ReadInt16();
		short height = base.ReadInt16();
		return new SizeF((float)height, (float)width);
	}

	internal RectangleF ReadRectangleLTRB()
	{
		int[] array = this.ReadInt16Array(4);
		return RectangleF.FromLTRB((float)array[0], (float)array[1], (float)array[2], (float)array[3]);
	}

	internal RectangleF ReadRectangleReversed()
	{
		int[] array = this.ReadInt16Array(4);
		// Values are taken in reverse, so the fourth value read is the left edge and the first is
		// the bottom.
		return RectangleF.FromLTRB((float)array[3], (float)array[2], (float)array[1], (float)array[0]);
	}

	internal RectangleF ReadRectangleFromSizes()
	{
		int[] array = this.ReadInt16Array(4);
		// The fourth and third values are X and Y, and the second and first are width and height.
		return new RectangleF((float)array[3], (float)array[2], (float)array[1], (float)array[0]);
	}

	internal ColorValue2 ReadRgbColor()
	{
		int red = base.ReadByte();
		int green = base.ReadByte();
		int blue = base.ReadByte();
		// The fourth byte is read and discarded, so each colour uses four bytes and the stream
		// stays aligned to the next record.
		base.ReadByte();
		return new ColorValue2(red, green, blue);
	}

	internal PointF[] ReadPointFArrayWithCount()
	{
		ushort num = base.ReadUInt16();
		return this.ReadPointFArray((int)num);
	}

	internal PointF[] ReadPointFArray(int count)
	{
		PointF[] array = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			int x = (int)base.ReadInt16();
			int y = (int)base.ReadInt16();
			array[i] = new PointF((float)x, (float)y);
		}
		return array;
	}

	internal PointF[][] ReadPointFArrays()
	{
		// The layout is an array count, then one point count per array, then all the points in
		// order; for example, a count of 2 with lengths 3 and 1 reads 2 + 4 + 16 bytes.
		ushort num = base.ReadUInt16();
		PointF[][] array = new PointF[(int)num][];
		int[] array2 = this.ReadInt16Array((int)num);
		for (int i = 0; i < (int)num; i++)
		{
			array[i] = this.ReadPointFArray(array2[i]);
		}
		return array;
	}

	internal IntRectangle ReadIntRectangle()
	{
		int x = ReadInt16();
		int y = ReadInt16();
		int width = ReadInt16();
		int height = ReadInt16();
		return new IntRectangle(x, y, width, height);
	}
}
