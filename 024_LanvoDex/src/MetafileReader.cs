/*
 * Extends a binary reader with helpers that decode metafile fields such as points, sizes,
 * rectangles, colors, matrices and counted arrays. Array readers take an explicit count or first
 * read a 32-bit count prefix. Each then calls a shared availability check before allocating. Group
 * readers chain these: group count, a skipped value, a per-group count table, then each group's
 * points.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MetafileReader : System.IO.BinaryReader
{
	internal MetafileReader(System.IO.Stream stream)
		: base(stream)
	{
	}

	/// <summary>
	/// Disposes the reader, then disposes the base stream if the property still returns one.
	/// </summary>
	public void ReleaseResources()
	{
		base.Dispose(true);
		if (base.BaseStream != null)
		{
			base.BaseStream.Dispose();
		}
	}

	internal int[] ReadInt32ArrayPrefixed()
	{
		int count = base.ReadInt32();
		return ReadInt32Array(count);
	}

	/// <summary>
	/// On seekable streams, throws EndOfStreamException before allocation when the count would run
	/// past the end; the long product avoids overflow. Example: count 10, size 8 needs 80 bytes, so
	/// 50 remaining throws. Zero counts and non-seekable streams skip the check.
	/// </summary>
	private void EnsureAvailable(int count, int elementSize)
	{
		Stream stream = base.BaseStream;
		if (count > 0 && stream != null && stream.CanSeek && (long)count * elementSize > stream.Length - stream.Position)
		{
			throw new EndOfStreamException();
		}
	}

	internal int[] ReadInt32Array(int count)
	{
		EnsureAvailable(count, 4);
		int[] array = new int[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = base.ReadInt32();
		}
		return array;
	}

	internal int[] ReadInt16Array(int count)
	{
		EnsureAvailable(count, 2);
		int[] array = new int[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = base.ReadInt16();
		}
		return array;
	}

	internal float[] ReadSingleArrayPrefixed()
	{
		int count = base.ReadInt32();
		return ReadSingleArray(count);
	}

	internal float[] ReadSingleArray(int count)
	{
		EnsureAvailable(count, 4);
		float[] array = new float[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = base.ReadSingle();
		}
		return array;
	}

	/// <summary>
	/// Reads length UTF-16 characters at two bytes each, cut on a seekable stream to what remains.
	/// Example: length 5 with 6 bytes left reads 6 bytes, giving three characters instead of an
	/// exception.
	/// </summary>
	internal string ReadUnicodeString(int length)
	{
		int byteCount = length * 2;
		Stream stream = base.BaseStream;
		if (byteCount > 0 && stream != null && stream.CanSeek)
		{
			byteCount = (int)Math.Min((long)byteCount, Math.Max(0L, stream.Length - stream.Position));
		}
		byte[] bytes = base.ReadBytes(byteCount);
		return Encoding.Unicode.GetString(bytes);
	}

	internal PointF ReadIntPoint()
	{
		int num = base.ReadInt32();
		int num2 = base.ReadInt32();
		return new PointF(num, num2);
	}

	internal PointF ReadPointF()
	{
		float x = base.ReadSingle();
		float y = base.ReadSingle();
		return new PointF(x, y);
	}

	/// <summary>
	/// Width and height are stored as 32-bit integers, not floats.
	/// </summary>
	internal SizeF ReadSizeF()
	{
		int num = base.ReadInt32();
		int num2 = base.ReadInt32();
		return new SizeF(num, num2);
	}

	/// <summary>
	/// Reads left, top, right, bottom and orders each pair so swapped corners still give a
	/// non-negative size; 10,0,2,5 becomes 2,0 to 10,5.
	/// </summary>
	internal RectangleF ReadRectangleFromCorners()
	{
		int num = ReadInt32();
		int num2 = ReadInt32();
		int num3 = ReadInt32();
		int num4 = ReadInt32();
		return RectangleF.FromLTRB(Math.Min(num, num3), Math.Min(num2, num4), Math.Max(num, num3), Math.Max(num2, num4));
	}

	public RectangleF ReadRectangleF()
	{
		return new RectangleF(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
	}

	/// <summary>
	/// Bytes arrive red, green, blue; the fourth is read only to stay aligned.
	/// </summary>
	internal ArgbColor ReadRgbColor()
	{
		int red = base.ReadByte();
		int green = base.ReadByte();
		int blue = base.ReadByte();
		base.ReadByte();
		return new ArgbColor(red, green, blue);
	}

	/// <summary>
	/// Byte order is blue, green, red, alpha.
	/// </summary>
	internal ArgbColor ReadArgbColor()
	{
		int blue = base.ReadByte();
		int green = base.ReadByte();
		int red = base.ReadByte();
		int alpha = base.ReadByte();
		return new ArgbColor(alpha, red, green, blue);
	}

	internal PointF[] ReadPointFArray(int count)
	{
		EnsureAvailable(count, 8);
		PointF[] array = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = ReadPointF();
		}
		return array;
	}

	internal PointF[] ReadIntPointArrayPrefixed()
	{
		int count = base.ReadInt32();
		return ReadIntPointArray(count);
	}

	/// <summary>
	/// Each point is two 32-bit integers, hence eight bytes in the check.
	/// </summary>
	internal PointF[] ReadIntPointArray(int count)
	{
		EnsureAvailable(count, 8);
		PointF[] array = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			int x = base.ReadInt32();
			int y = base.ReadInt32();
			array[i] = new PointF(x, y);
		}
		return array;
	}

	internal PointF[] ReadShortPointArrayPrefixed()
	{
		int count = base.ReadInt32();
		return ReadShortPointArray(count);
	}

	/// <summary>
	/// Each point is two 16-bit integers, four bytes, widened to float.
	/// </summary>
	internal PointF[] ReadShortPointArray(int count)
	{
		EnsureAvailable(count, 4);
		PointF[] array = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			int x = base.ReadInt16();
			int y = base.ReadInt16();
			array[i] = new PointF(x, y);
		}
		return array;
	}

	/// <summary>
	/// The four-bytes-per-group check covers only the count table; each group's points are checked
	/// again inside ReadIntPointArray.
	/// </summary>
	internal PointF[][] ReadPointArrayGroups()
	{
		int num = base.ReadInt32();
		base.ReadInt32();
		EnsureAvailable(num, 4);
		PointF[][] array = new PointF[num][];
		int[] array2 = ReadInt32Array(num);
		for (int i = 0; i < num; i++)
		{
			array[i] = ReadIntPointArray(array2[i]);
		}
		return array;
	}

	internal PointF[][] ReadShortPointArrayGroups()
	{
		int num = base.ReadInt32();
		base.ReadInt32();
		EnsureAvailable(num, 4);
		PointF[][] array = new PointF[num][];
		int[] array2 = ReadInt32Array(num);
		for (int i = 0; i < num; i++)
		{
			array[i] = ReadShortPointArray(array2[i]);
		}
		return array;
	}

	internal TransformMatrix2 ReadMatrix()
	{
		float componentX = ReadSingle();
		float componentY = ReadSingle();
		float componentX2 = ReadSingle();
		float componentY2 = ReadSingle();
		float componentX3 = ReadSingle();
		float componentY3 = ReadSingle();
		return new TransformMatrix2(componentX, componentY, componentX2, componentY2, componentX3, componentY3);
	}

	/// <summary>
	/// Each byte is cast straight to the enum, keeping any value as is.
	/// </summary>
	internal LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType[] ReadPolyPointTypes(int count)
	{
		EnsureAvailable(count, 1);
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType[] array = new LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType)base.ReadByte();
		}
		return array;
	}

	/// <summary>
	/// Unlike ReadRectangleFromCorners, the four integers are passed on without reordering.
	/// </summary>
	internal PageBounds ReadRect()
	{
		int left = ReadInt32();
		int top = ReadInt32();
		int right = ReadInt32();
		int bottom = ReadInt32();
		return new PageBounds(left, top, right, bottom);
	}
}
