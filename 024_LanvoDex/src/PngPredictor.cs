/*
 * Applies PNG-style row prediction filters to byte buffers. DecodeImage walks data laid out as a
 * filter tag byte followed by one row, undoes the filter in place against the previous row and
 * concatenates the rows. DecodeRow and DecodeRowChain instead go through ProcessRows, which cuts
 * the input into fixed-length rows and hands each to a FilterDelegate. Those delegates live in
 * static fields that the static constructor fills, so they are set before any public method runs.
 */
using System;
using System.Collections.Generic;

internal partial class PngPredictor
{
	/// <summary>
	/// The values 0 to 4 match the tag bytes that DecodePredictedRow casts straight to this enum.
	/// </summary>
	internal enum Type
	{
		None,
		Sub,
		Up,
		Average,
		Paeth
	}
	/// <summary>
	/// Per-row worker that reads rowLength bytes from input at inputOffset and writes into output
	/// at outputOffset; outputRowLength is the slot size ProcessRows reserved for that row.
	/// </summary>
	private delegate void FilterDelegate(byte[] input, long inputOffset, int rowLength, byte[] output, long outputOffset, int outputRowLength);
	private const byte NoneFilter = 0;
	private static PngPredictor.FilterDelegate subEncoder;
	private static PngPredictor.FilterDelegate upEncoder;
	private static PngPredictor.FilterDelegate averageEncoder;
	private static PngPredictor.FilterDelegate paethEncoder;
	private static PngPredictor.FilterDelegate rowDecoder;
	/// <summary>
	/// For None the same array is returned, not a copy. For other types it calls ProcessRows with
	/// encode true. For example, 10 input bytes with rowLength 4 make 2 rows and a 10-byte output
	/// (2 rows of 5), and the trailing 2 input bytes are dropped.
	/// </summary>
	public static byte[] DecodeRow(byte[] input, int rowLength, PngPredictor.Type type)
	{
		if (input == null)
		{
			throw new ArgumentNullException("input");
		}
		if (rowLength <= 0)
		{
			throw new ArgumentException("not positive: ", "input");
		}
		PngPredictor.FilterDelegate filter = null;
		switch (type)
		{
		case Type.None:
			return input;
		case Type.Sub:
			filter = PngPredictor.subEncoder;
			break;
		case Type.Up:
			filter = PngPredictor.upEncoder;
			break;
		case Type.Average:
			filter = PngPredictor.averageEncoder;
			break;
		case Type.Paeth:
			filter = PngPredictor.paethEncoder;
			break;
		default:
			throw new ArgumentException("not supported type: " + type.ToString(), "type");
		}
		return PngPredictor.ProcessRows(input, rowLength, filter, true);
	}
	public static byte[] DecodeRowChain(byte[] input, int rowLength)
	{
		if (input == null)
		{
			throw new ArgumentNullException("input");
		}
		if (rowLength <= 0)
		{
			throw new ArgumentException("not positive: ", "input");
		}
		// Each stored row is read as one tag byte plus rowLength data bytes. For example,
		// rowLength 3 and 8 input bytes make rows of 4, giving 2 rows and 6 output bytes.
		return PngPredictor.ProcessRows(input, rowLength + 1, PngPredictor.rowDecoder, false);
	}
	public static byte[] DecodeImage(byte[] data, int colors, int columns, int bitsPerComponent)
	{
		List<byte> list = new List<byte>();
		byte[] row = null;
		byte[] previousRow = null;
		int position = 0;
		// The size is computed in bits and then rounded up to bytes: 5 columns, 3 colors and 1 bit
		// give 15 bits, which is 2 bytes.
		int rowSize = columns * colors * bitsPerComponent;
		rowSize = (int)Math.Ceiling((double)rowSize / 8.0);
		// A row is processed only if its tag byte and all rowSize bytes remain, so a partial
		// trailing row is ignored.
		while (data.Length - position >= rowSize + 1)
		{
			int filterType = (int)data[position++];
			// A fresh array per row keeps previousRow holding the already unfiltered prior row.
			row = new byte[rowSize];
			Array.Copy(data, position, row, 0, row.Length);
			position += row.Length;
			switch (filterType)
			{
			case 0:
				break;
			case 1:
				PngPredictor.AccumulateBytes(row, colors, bitsPerComponent);
				break;
			case 2:
				PngPredictor.AddBytes(row, previousRow);
				break;
			case 3:
				PngPredictor.UnfilterAverage(row, previousRow, colors, bitsPerComponent);
				break;
			case 4:
				PngPredictor.UnfilterPaeth(row, previousRow, colors, bitsPerComponent);
				break;
			// An unknown tag leaves the row bytes unchanged.
			default:
				break;
			}
			list.AddRange(row);
			previousRow = row;
		}
		return list.ToArray();
	}
	internal static void AccumulateBytes(byte[] row, int colors, int bitsPerComponent)
	{
		// Bytes per pixel is rounded up, so 8-bit RGB gives 3, and depths below 8 bits step whole
		// bytes.
		int bytesPerPixel = (int)Math.Ceiling((double)bitsPerComponent * (double)colors / 8.0);
		int index = 0;
		while (index < row.Length)
		{
			int leftIndex = index - bytesPerPixel;
			if (leftIndex >= 0)
			{
				// Runs left to right, so row[leftIndex] is already restored; the byte sum wraps
				// modulo 256 in the default unchecked context.
				row[index] += row[leftIndex];
			}
			index++;
		}
	}
	internal static void AddBytes(byte[] row, byte[] previousRow)
	{
		// On the first row there is nothing above, so the row is left as is.
		if (previousRow == null)
		{
			return;
		}
		int index = 0;
		while (index < row.Length)
		{
			row[index] += previousRow[index];
			index++;
		}
	}
	internal static void UnfilterAverage(byte[] row, byte[] previousRow, int colors, int bitsPerComponent)
	{
		int bytesPerPixel = (int)Math.Ceiling((double)bitsPerComponent * (double)colors / 8.0);
		int index = 0;
		while (index < row.Length)
		{
			int left = 0;
			int up = 0;
			int leftIndex = index - bytesPerPixel;
			if (leftIndex >= 0)
			{
				left = (int)row[leftIndex];
			}
			if (previousRow != null)
			{
				up = (int)previousRow[index];
			}
			// Halves left plus up and rounds down: 255 + 254 gives 254.5, which becomes 254.
			row[index] += (byte)Math.Floor((decimal)(left + up) / new decimal(2));
			index++;
		}
	}
	internal static void UnfilterPaeth(byte[] row, byte[] previousRow, int colors, int bitsPerComponent)
	{
		int bytesPerPixel = (int)Math.Ceiling((double)bitsPerComponent * (double)colors / 8.0);
		int index = 0;
		while (index < row.Length)
		{
			int left = 0;
			int up = 0;
			int upLeft = 0;
			int leftIndex = index - bytesPerPixel;
			if (leftIndex >= 0)
			{
				left = (int)row[leftIndex];
			}
			if (previousRow != null)
			{
				up = (int)previousRow[index];
			}
			// Up-left exists only when there is both a left neighbour and a previous row, and is
			// otherwise 0.
			if (leftIndex >= 0 && previousRow != null)
			{
				upLeft = (int)previousRow[leftIndex];
			}
			row[index] += (byte)PngPredictor.PaethPredictorInt(left, up, upLeft);
			index++;
		}
	}
	/// <summary>
	/// Returns whichever of left, up or upLeft lies nearest to left + up - upLeft, with ties going
	/// to left, then up. For example, 10, 20 and 15 give an estimate of 15 and distances 5, 5 and
	/// 0, so upLeft wins.
	/// </summary>
	internal static int PaethPredictorInt(int left, int up, int upLeft)
	{
		int estimate = left + up - upLeft;
		int leftDistance = Math.Abs(estimate - left);
		int upDistance = Math.Abs(estimate - up);
		int upLeftDistance = Math.Abs(estimate - upLeft);
		if (leftDistance <= upDistance && leftDistance <= upLeftDistance)
		{
			return left;
		}
		if (upDistance <= upLeftDistance)
		{
			return up;
		}
		return upLeft;
	}
	private static byte[] ProcessRows(byte[] input, int rowLength, PngPredictor.FilterDelegate filter, bool encode)
	{
		long inputOffset = 0L;
		long inputLength = (long)input.Length;
		// Integer division, so rowCount counts only whole rows.
		long rowCount = inputLength / (long)rowLength;
		int sizeChange;
		if (encode)
		{
			sizeChange = -1;
		}
		else
		{
			sizeChange = 1;
		}
		// With encode true each output row is one byte longer than the input row; with encode
		// false it is one byte shorter.
		int outputRowLength = rowLength - sizeChange;
		byte[] output = new byte[rowCount * (long)outputRowLength];
		int outputOffset = 0;
		// The second test stops before a partial trailing row.
		while (inputOffset < inputLength && inputOffset + (long)rowLength <= inputLength)
		{
			filter(input, inputOffset, rowLength, output, (long)outputOffset, outputRowLength);
			outputOffset += outputRowLength;
			inputOffset += (long)rowLength;
		}
		return output;
	}
	private static void EncodePaeth(byte[] input, long inputOffset, int rowLength, byte[] output, long outputOffset, int outputRowLength)
	{
		// upIndex is the same column one row earlier in input; it is negative for the first row,
		// which then predicts from zeros.
		long upIndex = inputOffset - (long)rowLength;
		byte left = 0;
		byte up = 0;
		byte upLeft = 0;
		// Writes the Paeth tag first, so the output row takes rowLength + 1 bytes.
		output[outputOffset] = 4;
		outputOffset += 1L;
		for (int i = 0; i < rowLength; i++)
		{
			if (i <= 0)
			{
				left = 0;
			}
			else
			{
				// inputOffset advances each step, so this is the previous byte of the same row.
				left = input[inputOffset - 1L];
			}
			if (upIndex < 0L)
			{
				up = 0;
			}
			else
			{
				up = input[upIndex];
			}
			// Up-left needs upIndex of at least 1.
			if (upIndex < 1L)
			{
				upLeft = 0;
			}
			else
			{
				upLeft = input[upIndex - 1L];
			}
			// Stores the difference from the prediction; the cast wraps it modulo 256.
			output[outputOffset] = (byte)((int)input[inputOffset] - (int)PngPredictor.PaethPredictor(left, up, upLeft));
			outputOffset += 1L;
			inputOffset += 1L;
			upIndex += 1L;
		}
	}
	private static void DecodePredictedRow(byte[] input, long inputOffset, int rowLength, byte[] output, long outputOffset, int outputRowLength)
	{
		// The leading tag byte picks the filter, and any value outside 0 to 4 reaches the default
		// case and throws.
		PngPredictor.Type type = (PngPredictor.Type)input[inputOffset];
		switch (type)
		{
		case Type.None:
			PngPredictor.DecodeNone(input, inputOffset + 1L, rowLength, output, outputOffset, outputRowLength);
			return;
		case Type.Sub:
			PngPredictor.DecodeSub(input, inputOffset + 1L, rowLength, output, outputOffset, outputRowLength);
			return;
		case Type.Up:
			PngPredictor.DecodeUp(input, inputOffset + 1L, rowLength, output, outputOffset, outputRowLength);
			return;
		case Type.Average:
			PngPredictor.DecodeAverage(input, inputOffset + 1L, rowLength, output, outputOffset, outputRowLength);
			return;
		case Type.Paeth:
			PngPredictor.DecodePaeth(input, inputOffset + 1L, rowLength, output, outputOffset, outputRowLength);
			return;
		default:
			throw new ArgumentException("not expected: " + input[inputOffset].ToString(), "input");
		}
	}
	private static void DecodeNone(byte[] input, long inputOffset, int rowLength, byte[] output, long outputOffset, int outputRowLength)
	{
		// Here rowLength includes the tag byte, so counting from 1 copies exactly the data bytes.
		for (int i = 1; i < rowLength; i++)
		{
			output[outputOffset] = input[inputOffset];
			outputOffset += 1L;
			inputOffset += 1L;
		}
	}
	private static void DecodePaeth(byte[] input, long inputOffset, int rowLength, byte[] output, long outputOffset, int outputRowLength)
	{
		// Neighbours are read from output, where earlier bytes have already been rebuilt, at
		// positions derived from the input offsets.
		long upIndex = inputOffset - (long)rowLength;
		byte left = 0;
		byte up = 0;
		byte upLeft = 0;
		for (int i = 0; i < rowLength; i++)
		{
			if (i <= 0)
			{
				left = 0;
			}
			else
			{
				left = output[inputOffset - 1L];
			}
			if (upIndex < 0L)
			{
				up = 0;
			}
			else
			{
				up = output[upIndex];
			}
			if (upIndex < 1L)
			{
				upLeft = 0;
			}
			else
			{
				upLeft = output[upIndex - 1L];
			}
			output[outputOffset] = (byte)((int)input[inputOffset] + (int)PngPredictor.PaethPredictor(left, up, upLeft));
			outputOffset += 1L;
			inputOffset += 1L;
			upIndex += 1L;
		}
	}
	/// <summary>
	/// The same choice as PaethPredictorInt, done on bytes.
	/// </summary>
	private static byte PaethPredictor(byte left, byte up, byte upLeft)
	{
		int estimate = (int)left + (int)up - (int)upLeft;
		int leftDistance = Math.Abs(estimate - (int)left);
		int upDistance = Math.Abs(estimate - (int)up);
		int upLeftDistance = Math.Abs(estimate - (int)upLeft);
		if (leftDistance <= upDistance && leftDistance <= upLeftDistance)
		{
			return left;
		}
		if (upDistance <= upLeftDistance)
		{
			return up;
		}
		return upLeft;
	}
	/// <summary>
	/// Runs once before the first use of the type, so every delegate field is set before
	/// ProcessRows calls it.
	/// </summary>
	static PngPredictor()
	{
		PngPredictor.subEncoder = new PngPredictor.FilterDelegate(PngPredictor.EncodeSub);
		PngPredictor.upEncoder = new PngPredictor.FilterDelegate(PngPredictor.EncodeUp);
		PngPredictor.averageEncoder = new PngPredictor.FilterDelegate(PngPredictor.EncodeAverage);
		PngPredictor.paethEncoder = new PngPredictor.FilterDelegate(PngPredictor.EncodePaeth);
		PngPredictor.rowDecoder = new PngPredictor.FilterDelegate(PngPredictor.DecodePredictedRow);
	}
}
