/*
 * Applies and reverses PNG-style row filtering on byte buffers, where each filtered row starts
 * with a filter-type byte. ApplyFilter and ReverseFilter choose a RowFilter delegate and pass it
 * to TransformRows, which walks the input in fixed-size rows and writes each result row into one
 * output array. FilterImage works row by row instead: it computes the row size from image geometry
 * and undoes each filter in place, using the previously rebuilt row as the row above. The static
 * constructor must bind the delegate fields before any of these entry points can use them.
 */
using System;
using System.Collections.Generic;

internal partial class PngPredictor
{
	private const byte NONE = 0;

	/// <summary>
	/// The delegate fields are assigned once by the static constructor and shared by every call.
	/// </summary>
	private static PngPredictor.RowFilter SUB;

	private static PngPredictor.RowFilter UP;

	private static PngPredictor.RowFilter AVERAGE;

	private static PngPredictor.RowFilter PAETH;

	private static PngPredictor.RowFilter SUBTRACT_FILTERED;

	/// <summary>
	/// Treats predictor as the unfiltered row length in bytes, so each output row is one byte
	/// longer to hold the filter type. Type.None returns the same array instance rather than a
	/// filtered copy.
	/// </summary>
	public static byte[] ApplyFilter(byte[] pixels, int predictor, PngPredictor.Type type)
	{
		PngPredictor.RowFilter func = null;
		if (pixels == null)
		{
			throw new ArgumentNullException("Bytes must not be null.");
		}
		if (predictor <= 0)
		{
			throw new ArgumentException("Row length must be greater than 0.", "predictor");
		}
		switch (type)
		{
			case PngPredictor.Type.None:
				return pixels;
			case PngPredictor.Type.Sub:
				func = PngPredictor.SUB;
				break;
			case PngPredictor.Type.UpFilter:
				func = PngPredictor.UP;
				break;
			case PngPredictor.Type.Average:
				func = PngPredictor.AVERAGE;
				break;
			case PngPredictor.Type.Paeth:
				func = PngPredictor.PAETH;
				break;
			default:
				throw new ArgumentException("Invalid decoding strategy: " + type, "type");
		}
		return TransformRows(pixels, predictor, func, true);
	}

	/// <summary>
	/// Each input row is predictor + 1 bytes: a type byte plus predictor data bytes. DecodeRow
	/// reads that type byte for every row, so rows may use different filters.
	/// </summary>
	public static byte[] ReverseFilter(byte[] pixels, int predictor)
	{
		if (pixels == null)
		{
			throw new ArgumentNullException("Bytes must not be null.");
		}
		if (predictor <= 0)
		{
			throw new ArgumentException("Row length must be greater than 0.", "predictor");
		}
		return TransformRows(pixels, predictor + 1, PngPredictor.SUBTRACT_FILTERED, false);
	}

	/// <summary>
	/// Row size is ceil(columns * colors * bitsPerComponent / 8); for example, 10 columns of 3
	/// colors at 8 bits give 30 data bytes, and 31 with the type byte. Trailing bytes shorter than
	/// a full row are dropped. Unknown type bytes leave the row unchanged.
	/// </summary>
	public static byte[] FilterImage(byte[] encodedBytes, int colors, int columns, int bitsPerComponent)
	{
		List<byte> list = new List<byte>();
		byte[] array = null;
		byte[] array2 = null;
		int num = 0;
		PngPredictor.Type type = 0;
		int value = columns * colors * bitsPerComponent;
		value = (int)Math.Ceiling(value / 8.0);
		while (encodedBytes.Length - num >= value + 1)
		{
			type = (PngPredictor.Type)(encodedBytes[num++] & 255);
			array = new byte[value];
			Array.Copy(encodedBytes, num, array, 0, array.Length);
			num += array.Length;
			switch (type)
			{
				case PngPredictor.Type.None:
					break;
				case PngPredictor.Type.Sub:
					ReconstructSub(array, colors, bitsPerComponent);
					break;
				case PngPredictor.Type.UpFilter:
					ReconstructUp(array, array2);
					break;
				case PngPredictor.Type.Average:
					ReconstructAverage(array, array2, colors, bitsPerComponent);
					break;
				case PngPredictor.Type.Paeth:
					ReconstructPaethRows(array, array2, colors, bitsPerComponent);
					break;
			}
			list.AddRange(array);
			// The rebuilt row becomes the row above for the next iteration; it is null for the
			// first row.
			array2 = array;
		}
		return list.ToArray();
	}

	/// <summary>
	/// Bytes within one pixel width of the row start have no left neighbour and stay as they are.
	/// Adding bytes wraps modulo 256.
	/// </summary>
	internal static void ReconstructSub(byte[] curr, int colors, int bitsPerComponent)
	{
		int bytesPerPixel = (int)Math.Ceiling(bitsPerComponent * colors / 8.0);
		int num;
		for (int i = 0; i < curr.Length; i++)
		{
			num = i - bytesPerPixel;
			if (num < 0)
			{
				continue;
			}
			curr[i] += curr[num];
		}
	}

	/// <summary>
	/// With no prior row, the row above counts as all zeros, so the row is left unchanged.
	/// </summary>
	internal static void ReconstructUp(byte[] curr, byte[] prior)
	{
		if (prior == null)
		{
			return;
		}
		int i = 0;
		while (i < curr.Length)
		{
			curr[i] += prior[i];
			i++;
		}
	}

	internal static void ReconstructAverage(byte[] curr, byte[] prior, int colors, int bitsPerComponent)
	{
		int bytesPerPixel = (int)Math.Ceiling(bitsPerComponent * colors / 8.0);
		int num;
		int num2;
		int left;
		for (int i = 0; i < curr.Length; i++)
		{
			num = 0;
			num2 = 0;
			left = i - bytesPerPixel;
			if (left >= 0)
			{
				num = curr[left] & 255;
			}
			if (prior != null)
			{
				num2 = prior[i] & 255;
			}
			// The average rounds down, so left 5 and above 8 add 6.
			curr[i] += (byte)Math.Floor((num + num2) / new decimal(2));
		}
	}

	internal static void ReconstructPaethRows(byte[] curr, byte[] prior, int colors, int bitsPerComponent)
	{
		int bytesPerPixel = (int)Math.Ceiling(bitsPerComponent * colors / 8.0);
		int a;
		int b;
		int c;
		int back;
		for (int i = 0; i < curr.Length; i++)
		{
			a = 0;
			b = 0;
			c = 0;
			back = i - bytesPerPixel;
			if (back >= 0)
			{
				a = curr[back] & 255;
			}
			if (prior != null)
			{
				b = prior[i] & 255;
			}
			if (back >= 0 && prior != null)
			{
				c = prior[back] & 255;
			}
			curr[i] += (byte)PaethPredictor(a, b, c);
		}
	}

	/// <summary>
	/// The predictor estimates p = a + b - c and returns whichever neighbour is nearest to p. Ties
	/// go to a first, then b. For a=10, b=20, c=15, p is 15 and c wins with distance 0.
	/// </summary>
	internal static int PaethPredictor(int a, int b, int c)
	{
		int num = a + b - c;
		int num2 = Math.Abs(num - a);
		int num3 = Math.Abs(num - b);
		int num4 = Math.Abs(num - c);
		if (num2 <= num3 && num2 <= num4)
		{
			return a;
		}
		if (num3 <= num4)
		{
			return b;
		}
		return c;
	}

	/// <summary>
	/// When filtering, the output row is one byte longer than the input row; when reversing, it is
	/// one byte shorter. Output size is that row size times the number of whole input rows, so a
	/// partial last row is ignored.
	/// </summary>
	private static byte[] TransformRows(byte[] pixels, int _bytesPerPixel, PngPredictor.RowFilter func, bool isPredictor)
	{
		int i, num;
		i = _bytesPerPixel;
		if (isPredictor)
		{
			num = -1;
		}
		else
		{
			num = 1;
		}
		int num2 = i - num;
		long num3 = 0L;
		long num4 = pixels.Length;
		long num5 = num4 / _bytesPerPixel;
		long num7 = num2 * num5;
		byte[] array = new byte[num7];
		int num8 = 0;
		while (num3 + _bytesPerPixel <= num4)
		{
			func(pixels, num3, _bytesPerPixel, array, num8, num2);
			num8 += num2;
			num3 += _bytesPerPixel;
		}
		return array;
	}

	/// <summary>
	/// Writes a type byte of 3 and then each byte minus the Paeth prediction. The above and
	/// upper-left bytes are read one stride back in the source.
	/// </summary>
	private static void EncodePaeth(byte[] pixels, long p1, int bytesPerPixel, byte[] encodedBytes, long rowIndex, int bytesCount)
	{
		long num2 = p1 - bytesPerPixel;
		encodedBytes[rowIndex] = 3;
		rowIndex += 1L;
		int num = 0;
		while (num < bytesPerPixel)
		{
			byte left = (num > 0) ? pixels[p1 - 1L] : ((byte)0);
			byte up = (num2 < 0L) ? ((byte)0) : pixels[num2];
			byte upLeft = (num2 < 1L) ? ((byte)0) : pixels[num2 - 1L];
			encodedBytes[rowIndex] = (byte)(pixels[p1] - PngPredictor.PaethPredictor(left, up, upLeft));
			rowIndex += 1L;
			p1 += 1L;
			num2 += 1L;
			num++;
		}
	}

	/// <summary>
	/// Dispatches on the row's first byte and passes the position just after it. Any value outside
	/// 0 to 4 throws.
	/// </summary>
	private static void DecodeRow(byte[] pixels, long start, int bytesPerPixel, byte[] decodedBytes, long rowIndex, int bytesCount)
	{
		switch ((PngPredictor.Type)pixels[start])
		{
			case PngPredictor.Type.None:
				PngPredictor.DecodeNone(pixels, start + 1L, bytesPerPixel, decodedBytes, rowIndex, bytesCount);
				return;
			case PngPredictor.Type.Sub:
				PngPredictor.DecodeSub(pixels, start + 1L, bytesPerPixel, decodedBytes, rowIndex, bytesCount);
				return;
			case PngPredictor.Type.UpFilter:
				PngPredictor.DecodeUp(pixels, start + 1L, bytesPerPixel, decodedBytes, rowIndex, bytesCount);
				return;
			case PngPredictor.Type.Average:
				PngPredictor.DecodeAverage(pixels, start + 1L, bytesPerPixel, decodedBytes, rowIndex, bytesCount);
				return;
			case PngPredictor.Type.Paeth:
				PngPredictor.DecodePaeth(pixels, start + 1L, bytesPerPixel, decodedBytes, rowIndex, bytesCount);
				return;
			default:
				throw new ArgumentException("Invalid filter: " + pixels[start], "pixels");
		}
	}

	private static void DecodeNone(byte[] pixels, long p1, int bytesPerPixel, byte[] decodedBytes, long rowIndex, int bytesCount)
	{
		// The stride passed in includes the type byte, so only stride - 1 data bytes are copied.
		int num = 1;
		while (num < bytesPerPixel)
		{
			decodedBytes[rowIndex++] = pixels[p1++];
			num++;
		}
	}

	private static void DecodePaeth(byte[] pixels, long p1, int bytesPerPixel, byte[] decodedBytes, long rowIndex, int bytesCount)
	{
		int num = 0;
		long num2 = p1 - bytesPerPixel;
		while (num < bytesPerPixel)
		{
			byte left = (num > 0) ? decodedBytes[p1 - 1L] : ((byte)0);
			byte up = (num2 < 0L) ? ((byte)0) : decodedBytes[num2];
			byte upLeft = (num2 < 1L) ? ((byte)0) : decodedBytes[num2 - 1L];
			decodedBytes[rowIndex] = (byte)(pixels[p1] + PngPredictor.PaethPredictor(left, up, upLeft));
			rowIndex += 1L;
			p1 += 1L;
			num2 += 1L;
			num++;
		}
	}

	/// <summary>
	/// This is the byte overload of the Paeth choice: it compares unsigned values and returns the
	/// chosen neighbour byte itself.
	/// </summary>
	private static byte PaethPredictor(byte left, byte up, byte upLeft)
	{
		int num = left & 255;
		int num2 = up & 255;
		int num3 = upLeft & 255;
		int num4 = num + num2 - num3;
		int num5 = Math.Abs(num4 - num);
		int num6 = Math.Abs(num4 - num2);
		int num7 = Math.Abs(num4 - num3);
		if (num5 <= num6 && num5 <= num7)
		{
			return left;
		}
		if (num6 <= num7)
		{
			return up;
		}
		return upLeft;
	}

	/// <summary>
	/// The values match the filter-type bytes stored at the start of each PNG row.
	/// </summary>
	internal enum Type : int
	{
		None = 0,
		Sub = 1,
		UpFilter = 2,
		Average = 3,
		Paeth = 4
	}

	static PngPredictor()
	{
		SUB = new RowFilter(PngPredictor.EncodeSub);
		UP = new RowFilter(PngPredictor.EncodeUp);
		AVERAGE = new RowFilter(PngPredictor.EncodeAverage);
		PAETH = new RowFilter(PngPredictor.EncodePaeth);
		SUBTRACT_FILTERED = new RowFilter(PngPredictor.DecodeRow);
	}

	/// <summary>
	/// Arguments are: the source buffer, the row start, the input stride, the destination buffer,
	/// the write position, and the output row length.
	/// </summary>
	private delegate void RowFilter(byte[] source, long sourceOffset, int sourceLength, byte[] destination, long destinationOffset, int destinationLength);
}
