/// <summary>
/// The PNG row filters Sub, Up and Average that PngPredictor's row transform names (its static constructor's
/// encoders for ApplyFilter, DecodeRow's decoders for ReverseFilter); held by no copy of the class (015/024 lack
/// them too). Same arguments as EncodePaeth/DecodeNone beside them: the row starts at sourceOffset and has
/// rowLength bytes (one byte a sample, as EncodePaeth's left neighbour is the byte before); an encoded row is its
/// filter-type byte and rowLength bytes, a decoded row bytesCount bytes, the row above bytesCount bytes back.
/// </summary>
internal partial class PngPredictor
{
	// 024's name (Pdf3DStreamObject; the 015/024 copies of this class call it DecodeImage) of FilterImage.
	internal static byte[] DecodeImage(byte[] data, int colors, int columns, int bitsPerComponent)
	{
		return FilterImage(data, colors, columns, bitsPerComponent);
	}

	private static void EncodeSub(byte[] pixels, long p1, int rowLength, byte[] encodedBytes, long rowIndex, int bytesCount)
	{
		encodedBytes[rowIndex++] = (byte)PngPredictor.Type.Sub;
		for (int i = 0; i < rowLength; i++)
		{
			int left = (i > 0) ? pixels[p1 + i - 1] : 0;
			encodedBytes[rowIndex++] = (byte)(pixels[p1 + i] - left);
		}
	}

	private static void EncodeUp(byte[] pixels, long p1, int rowLength, byte[] encodedBytes, long rowIndex, int bytesCount)
	{
		encodedBytes[rowIndex++] = (byte)PngPredictor.Type.UpFilter;
		for (int i = 0; i < rowLength; i++)
		{
			long above = p1 + i - rowLength;
			int up = (above >= 0L) ? pixels[above] : 0;
			encodedBytes[rowIndex++] = (byte)(pixels[p1 + i] - up);
		}
	}

	private static void EncodeAverage(byte[] pixels, long p1, int rowLength, byte[] encodedBytes, long rowIndex, int bytesCount)
	{
		encodedBytes[rowIndex++] = (byte)PngPredictor.Type.Average;
		for (int i = 0; i < rowLength; i++)
		{
			int left = (i > 0) ? pixels[p1 + i - 1] : 0;
			long above = p1 + i - rowLength;
			int up = (above >= 0L) ? pixels[above] : 0;
			encodedBytes[rowIndex++] = (byte)(pixels[p1 + i] - ((left + up) >> 1));
		}
	}

	private static void DecodeSub(byte[] pixels, long p1, int rowLength, byte[] decodedBytes, long rowIndex, int bytesCount)
	{
		for (int i = 0; i < bytesCount; i++)
		{
			int left = (i > 0) ? decodedBytes[rowIndex + i - 1] : 0;
			decodedBytes[rowIndex + i] = (byte)(pixels[p1 + i] + left);
		}
	}

	private static void DecodeUp(byte[] pixels, long p1, int rowLength, byte[] decodedBytes, long rowIndex, int bytesCount)
	{
		for (int i = 0; i < bytesCount; i++)
		{
			long above = rowIndex + i - bytesCount;
			int up = (above >= 0L) ? decodedBytes[above] : 0;
			decodedBytes[rowIndex + i] = (byte)(pixels[p1 + i] + up);
		}
	}

	private static void DecodeAverage(byte[] pixels, long p1, int rowLength, byte[] decodedBytes, long rowIndex, int bytesCount)
	{
		for (int i = 0; i < bytesCount; i++)
		{
			int left = (i > 0) ? decodedBytes[rowIndex + i - 1] : 0;
			long above = rowIndex + i - bytesCount;
			int up = (above >= 0L) ? decodedBytes[above] : 0;
			decodedBytes[rowIndex + i] = (byte)(pixels[p1 + i] + ((left + up) >> 1));
		}
	}
}
