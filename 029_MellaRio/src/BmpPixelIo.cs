/*
 * Moves raw pixel rows between a Bitmap and a byte array through an in-memory BMP, flipping the
 * file's bottom-up rows so the array starts at the top row.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class BmpPixelIo
{
	internal static void ExtractPixelData(Bitmap bitmap, out byte[] pixels, out int stride)
	{
		MemoryStream memoryStream;
		BinaryReader binaryReader;
		int fileSize;
		int dataOffset;
		int row;
		memoryStream = new MemoryStream();
		bitmap.Save(memoryStream, ImageFormat.Bmp);
		memoryStream.Position = 0L;
		binaryReader = new BinaryReader(memoryStream);
		binaryReader.ReadBytes(2);
		fileSize = binaryReader.ReadInt32();
		binaryReader.ReadBytes(4);
		dataOffset = binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt16();
		binaryReader.ReadInt16();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		memoryStream.Position = dataOffset;
		pixels = new byte[fileSize - dataOffset];
		// Stride is the pixel area divided by height, so it keeps row padding; a 10 by 3 image at
		// 4 bytes per pixel gives 120 bytes, stride 40.
		stride = pixels.Length / bitmap.Height;
		// The file's first row is the bottom one, so it lands at offset 80 in that example.
		row = bitmap.Height - 1;
		while (row >= 0)
		{
			memoryStream.Read(pixels, row * stride, stride);
			row--;
		}
		memoryStream.Close();
		memoryStream = null;
	}

	internal static Bitmap BuildBitmapFromPixels(Bitmap template, byte[] pixels)
	{
		MemoryStream memoryStream;
		BinaryReader binaryReader;
		int dataOffset;
		int stride;
		int row;
		Bitmap result;
		memoryStream = new MemoryStream();
		template.Save(memoryStream, ImageFormat.Bmp);
		memoryStream.Position = 0L;
		binaryReader = new BinaryReader(memoryStream);
		binaryReader.ReadBytes(2);
		binaryReader.ReadInt32();
		binaryReader.ReadBytes(4);
		dataOffset = binaryReader.ReadInt32();
		// Rows overwrite the template's pixel area with the header unchanged, so the array must
		// match the template's size and format.
		stride = pixels.Length / template.Height;
		memoryStream.Position = dataOffset;
		row = template.Height - 1;
		while (row >= 0)
		{
			memoryStream.Write(pixels, row * stride, stride);
			row--;
		}
		memoryStream.Position = 0L;
		result = new Bitmap(memoryStream);
		return result;
	}
}
