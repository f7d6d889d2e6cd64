/*
 * Turns a stream of packed nibble pixel data into a 4-bit indexed Bitmap: DecodeImage reads the
 * whole stream and copies it row by row into the locked bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

internal class NibbleImageDecoder
{
		private Stream stream;

		private int width;

		private int height;

		public NibbleImageDecoder(Stream A_0, int A_1, int A_2)
		{
			width = A_1;
			stream = A_0;
			height = A_2;
		}

		private Color GetPixelColor(byte[] data, int x, int y)
		{
			int red;
			int green;
			int blue;
			int num = y * width + x;
			if (num % 2 != 0)
			{
				// Pixels take 12 bits, so pixel n starts at byte n*3/2: pixel 1 begins in the low
				// nibble of byte 1.
				num = num * 3 / 2;
				// Each nibble v becomes v*16+15, mapping 0 to 15 and 15 to 255.
				red = (data[num] & 0xF) * 16 + 15;
				green = (data[num + 1] >> 4) * 16 + 15;
				blue = (data[num + 1] & 0xF) * 16 + 15;
			}
			else
			{
				num = num * 3 / 2;
				red = (data[num] >> 4) * 16 + 15;
				green = (data[num] & 0xF) * 16 + 15;
				blue = (data[num + 1] >> 4) * 16 + 15;
			}
			return Color.FromArgb(red, green, blue);
		}

		public Image DecodeImage()
		{
			byte[] array = new byte[stream.Length];
			stream.Read(array, 0, array.Length);
			Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format4bppIndexed);
			BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, bitmap.PixelFormat);
			// Two pixels per byte, so width 5 copies 3 bytes; rows advance by Stride because
			// bitmap rows may be padded.
			int n = (width + 1) / 2;
			int offset = 0;
			IntPtr scan = bitmapData.Scan0;
			long address = scan.ToInt64();
			for (int row = 0; row < height; row++)
			{
				Marshal.Copy(array, offset, new IntPtr(address), n);
				offset += n;
				address += bitmapData.Stride;
			}
			bitmap.UnlockBits(bitmapData);
			return bitmap;
		}
}
