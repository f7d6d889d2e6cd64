/*
 * Groups page geometry with a DPI fallback, a three-index face record, a codec for runs of push
 * opcodes, and a base class for segments that write their own bytes. PageMetrics keeps an origin,
 * a pixel size and a DPI for each axis, and gets its scaled sizes from UnitConverter. DataCodec
 * reads push opcodes from a FontDataReader2 into an int array, and writes short arrays back
 * through a FontDataWriter as word pushes. Subclasses of Segment2 supply WriteContent, and ToBytes
 * runs it into a memory stream.
 */
using System;
using System.Drawing;
using System.IO;

internal class PageMetrics
{
	private readonly int pixelHeight;

	private readonly double dpiX;

	private readonly bool usesDefaultDpi;

	private readonly int originX;

	private readonly int originY;

	private readonly double dpiY;

	private readonly int pixelWidth;

	private PageMetrics(int A_0, int A_1, int A_2, int A_3, double A_4, double A_5)
	{
		originX = A_0;
		originY = A_1;
		pixelWidth = A_2;
		pixelHeight = A_3;
		dpiX = A_4;
		dpiY = A_5;
		// When either DPI is zero, both axes fall back to 96 and the flag is set. For example,
		// dpiX 300 with dpiY 0 gives 96 for both axes, so no later division or scaling uses a zero
		// DPI.
		if (A_4 != 0 && A_5 != 0)
		{
			return;
		}
		usesDefaultDpi = true;
		dpiX = 96.0;
		dpiY = 96.0;
	}

	public int OriginX()
	{
		return originX;
	}

	public int OriginY()
	{
		return originY;
	}

	public int Right()
	{
		return OriginX() + PixelWidth();
	}

	public int Bottom()
	{
		return OriginY() + PixelHeight();
	}

	public int PixelWidth()
	{
		return pixelWidth;
	}

	public int PixelHeight()
	{
		return pixelHeight;
	}

	public double DpiX()
	{
		return dpiX;
	}

	public double DpiY()
	{
		return dpiY;
	}

	public bool UsesDefaultDpi()
	{
		return usesDefaultDpi;
	}

	public double WidthInches()
	{
		return UnitConverter.ScaleToPoints(pixelWidth, dpiX);
	}

	public double HeightInches()
	{
		return UnitConverter.ScaleToPoints(pixelHeight, dpiY);
	}

	public int WidthInchesRounded()
	{
		return UnitConverter.PointsToEmuRounded(WidthInches());
	}

	public int HeightInchesRounded()
	{
		return UnitConverter.PointsToEmuRounded(HeightInches());
	}

	public int ScaledWidth()
	{
		return UnitConverter.ToTwipsRounded(PixelWidth(), DpiX());
	}

	public int ScaledHeight()
	{
		return UnitConverter.ToTwipsRounded(PixelHeight(), DpiY());
	}

	public Size ToSize()
	{
		return new Size(pixelWidth, pixelHeight);
	}

	public SizeF ToSizeF()
	{
		return new SizeF(pixelWidth, pixelHeight);
	}

	public static PageMetrics Empty()
	{
		return new PageMetrics(0, 0, 0, 0, 0.0, 0.0);
	}

	public static PageMetrics Create(int A_0, int A_1, double A_2, double A_3)
	{
		return new PageMetrics(0, 0, A_0, A_1, A_2, A_3);
	}

	/// <summary>
	/// The arguments are left, top, right and bottom edges, and the size is their difference. Left
	/// 10 and right 110 give a width of 100.
	/// </summary>
	public static PageMetrics CreateFromBounds(int A_0, int A_1, int A_2, int A_3, double A_4, double A_5)
	{
		int num = A_2 - A_0;
		int num2 = A_3 - A_1;
		return new PageMetrics(A_0, A_1, num, num2, A_4, A_5);
	}

	public static PageMetrics CreateScaledFromBounds(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
	{
		int num = A_2 - A_0;
		int num2 = A_3 - A_1;
		// The DPI for each axis is the pixel extent divided by the extent converted from EMU to
		// inches. An extent of zero gives a DPI of 0, and the constructor then replaces it with
		// the 96 default.
		double num3 = ((A_4 == 0) ? 0.0 : ((double)num / UnitConverter.EmuToInches(A_4)));
		double num4 = ((A_5 == 0) ? 0.0 : ((double)num2 / UnitConverter.EmuToInches(A_5)));
		return new PageMetrics(A_0, A_1, num, num2, num3, num4);
	}
}

internal struct FaceIndices
{
	public readonly short Index1;

	public readonly short Index0;

	public readonly short Index2;

	public FaceIndices(short A_0, short A_1, short A_2)
	{
		Index0 = A_0;
		Index1 = A_1;
		Index2 = A_2;
	}

	public FaceIndices(int A_0, int A_1, int A_2)
		: this((short)A_0, (short)A_1, (short)A_2)
	{
	}

	/// <summary>
	/// Faces are stored flat, three shorts each, so face 2 reads the elements at 6, 7 and 8.
	/// </summary>
	public static FaceIndices ReadFace(short[] A_0, int A_1)
	{
		int num = A_1 * 3;
		return new FaceIndices(A_0[num], A_0[num + 1], A_0[num + 2]);
	}
}

internal class DataCodec
{
	private const short NpushB = 64;

	private const short NpushW = 65;

	private const short PushBFirst = 176;

	private const short PushBLast = 183;

	private const short PushWFirst = 184;

	private const short PushWLast = 191;

	/// <summary>
	/// The opcode values match the TrueType push instructions. NPUSHB and NPUSHW read their count
	/// from the next byte. For PUSHB and PUSHW the count is in the opcode itself, so 178 gives 178
	/// - 176 + 1 = 3 bytes.
	/// </summary>
	internal static int[] Decode(FontDataReader2 A_0)
	{
		IntList2 intList = new IntList2();
		while (true)
		{
			short num = A_0.ReadByte();
			bool readWords;
			int count;
			if (num == NpushB)
			{
				readWords = false;
				count = A_0.ReadByte();
			}
			else if (num == NpushW)
			{
				readWords = true;
				count = A_0.ReadByte();
			}
			else if (num >= PushBFirst && num <= PushBLast)
			{
				readWords = false;
				count = num - PushBFirst + 1;
			}
			else if (num >= PushWFirst && num <= PushWLast)
			{
				readWords = true;
				count = num - PushWFirst + 1;
			}
			else
			{
				// The first opcode that is not a push is put back by stepping the position back
				// one byte, so the caller reads it next.
				A_0.GetStream().Position--;
				break;
			}
			for (int i = 0; i < count; i++)
			{
				intList.Add(readWords ? A_0.ReadInt16() : A_0.ReadByte());
			}
		}
		return intList.ToArray();
	}

	public static void Encode(FontDataWriter A_0, short[] A_1)
	{
		int num = 0;
		while (num < A_1.Length)
		{
			// Each NPUSHW count fits in one byte, so the values go out in chunks of at most 255.
			// For 300 values that is 255 and then 45. An empty array writes nothing.
			int num2 = Math.Min(255, A_1.Length - num);
			WriteWordPushHeader(A_0, num2);
			for (int i = 0; i < num2; i++)
			{
				A_0.WriteInt16(A_1[num++]);
			}
		}
	}

	private static void WriteWordPushHeader(FontDataWriter A_0, int A_1)
	{
		A_0.WriteByte((byte)65);
		A_0.WriteByte((byte)A_1);
	}
}

internal abstract class Segment2
{
	private readonly HostContext payload;

	private readonly int length;

	private readonly int index;

	public abstract void WriteContent(FontDataWriter A_0);

	protected Segment2(int A_0, int A_1, HostContext A_2)
	{
		index = A_0;
		length = A_1;
		payload = A_2;
	}

	public int Length2()
	{
		return length;
	}

	public int Index2()
	{
		return index;
	}

	public HostContext Payload2()
	{
		return payload;
	}

	/// <summary>
	/// The subclass writes into a new memory stream, and ToBytes returns that stream's contents.
	/// </summary>
	public byte[] ToBytes()
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			FontDataWriter output = new FontDataWriter(memoryStream);
			WriteContent(output);
			return memoryStream.ToArray();
		}
	}
}
