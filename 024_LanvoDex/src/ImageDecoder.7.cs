/*
 * Decodes image bytes or a bitmap through System.Drawing, converts every pixel to RGB through a
 * PDFColorSpace, and returns the stream that PixelCanvas.iap produces. ConvertPixels decodes an
 * encoded byte array, copies the locked scanlines into a managed buffer, may invert every byte,
 * and then walks the pixels by bytes per pixel. ConvertBitmapPixels does the same for a supplied
 * bitmap read as 32-bit ARGB. Both methods lock a rectangle sized by asfy() and asfo() but loop
 * over imageWidth and imageHeight. LoadImage decodes the stream from asfx() and returns null on
 * failure.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;

internal partial class ImageDecoder
{
		/// <summary>
		/// It is no need for specifing the alpha channels
		/// </summary>
		/// <param name="colorSpace">PDFColorSpace</param>
		/// <param name="imageWidth">width</param>
		/// <param name="imageHeight">height</param>
		/// <param name="data">Data</param>
		/// <returns>new Image</returns>
		private MemoryStream ConvertPixels(PDFColorSpace colorSpace, int imageWidth, int imageHeight, byte[] data)
		{
			// Scratch buffer reused for each pixel's red, green and blue bytes.
			byte[] aver = new byte[3];
			MemoryStream rawStream = new MemoryStream(data);
			Bitmap image = System.Drawing.Image.FromStream(rawStream) as Bitmap;
			// The image is locked in its own pixel format, so the buffer layout follows the
			// decoded format.
			BitmapData bmpData = image.LockBits(new System.Drawing.Rectangle(0, 0, (int)this.asfy(), (int)this.asfo()), ImageLockMode.ReadWrite,
			                                    image.PixelFormat);
			// Lock the whole image

			int height = (int)this.asfo();

			int stride = bmpData.Stride;
			System.IntPtr Scan0 = bmpData.Scan0;
			// Get the address of the first line.
			int pixelSize = System.Drawing.Image.GetPixelFormatSize(image.PixelFormat);
			// Integer division maps 1 bpp to 0, 8 bpp to 1 and 24 bpp to 3. Any other format
			// matches no case below and writes no pixels.
			int pixelByte = pixelSize / 8;
			int size = pixelByte * (int)this.asfy();
			int index;
			switch (pixelByte)
			{
				case 3:
					size = pixelByte * (int)this.asfy();
					break;

				// Example: asfy() of 10 at 1 bpp gives 10 / 8 = 1 with remainder 2, so size is 2
				// bytes.
				case 0:
					size = (int)this.asfy() * pixelSize / 8;
					if ((int)this.asfy() * pixelSize % 8 != 0)
					{
						size++;
					}
					break;

				case 1:
					size = image.Width;
					if (stride != size)
					{
						size = stride;
					}
					break;
			}
			// The buffer holds imageHeight rows, and copyLength is the smaller of that and the
			// locked rows, so the copy fits both.
			byte[] rgbValues = new byte[Math.Abs(stride) * imageHeight];
			int copyLength = Math.Min(rgbValues.Length, Math.Abs(stride) * bmpData.Height);
			Marshal.Copy(Scan0, rgbValues, 0, copyLength);
			// From here on only rgbValues is read, so the bitmap and its source stream can be
			// released.
			image.UnlockBits(bmpData);
			image.Dispose();
			rawStream.Dispose();
			PixelCanvas im = new PixelCanvas(imageWidth, imageHeight);

			// When the asep entry is a two-number array holding 1 then 0, each byte becomes 255
			// minus itself. Example: 0x30 becomes 0xCF.
			if (this.asep.ContainsKey2(PdfNamedAction.b("", 5))
			    && (this.asep.kiu(PdfNamedAction.b("", 5)) as PdfArray).apoi() == 2
			    && ((this.asep.kiu(PdfNamedAction.b("", 5)) as PdfArray).apoj()[0] as PdfNumber).aeds() == 1
			    && ((this.asep.kiu(PdfNamedAction.b("", 5)) as PdfArray).apoj()[1] as PdfNumber).aeds() == 0)
			{
				for (int patchI = 0; patchI < rgbValues.Length; ++patchI)
				{
					rgbValues[patchI] = (byte)(-(rgbValues[patchI] - 0xff));
				}
			}

			#region Pixel manipulation
			for (int h = 0; h < imageHeight; ++h)
			{
				for (int u = 0; u < imageWidth; ++u)
				{
					// The byte offset in the row is u*3 for 24 bpp, u/8 for 1 bpp and u for 8 bpp,
					// plus h times the row stride. Example: 24 bpp, u=5, h=2, stride 32 gives
					// 15+64=79.
					index = (pixelByte == 3 ? u * 3 : pixelByte == 0 ? u / 8 : u) + h * Math.Abs(stride);
					byte color = rgbValues[index];
					float[] rgb;
					switch (pixelByte)
					{
						case 0:
							// Each byte holds eight pixels, most significant bit first. Bits past
							// imageWidth are skipped, and u += 7 together with ++u moves on to the
							// next byte.
							for (int bit = 0; bit < 8; ++bit)
							{
								if (u + bit >= imageWidth)
								{
									continue;
								}
								// A set bit becomes 255 and a clear bit becomes 0, so the color
								// space receives 1 or 0.
								byte value = (byte)(((color >> (7 - bit)) & 1) * 255);
								rgb = colorSpace.ToRGB(new float[]{this.ScaleToUnit(value)});
								aver[0] = (byte)(rgb[0] * 255);
								aver[1] = (byte)(rgb[1] * 255);
								aver[2] = (byte)(rgb[2] * 255);
								im.iao(u + bit, h, aver[0], aver[1], aver[2], 255);
							}
							u += 7;
							break;

						case 1:
							rgb = colorSpace.ToRGB(new float[]{this.ScaleToUnit(color)});
							aver[0] = (byte)(rgb[0] * 255);
							aver[1] = (byte)(rgb[1] * 255);
							aver[2] = (byte)(rgb[2] * 255);
							im.iao(u, h, aver[0], aver[1], aver[2], 255);
							break;

						case 3:
							// GDI+ stores 24 bpp pixels as blue, green, red, so the bytes are
							// reordered to red, green, blue.
							rgb = colorSpace.ToRGB(new float[]{this.ScaleToUnit(rgbValues[index + 2]), this.ScaleToUnit(rgbValues[index + 1]), this.ScaleToUnit(color)});
							aver[0] = (byte)(rgb[0] * 255);
							aver[1] = (byte)(rgb[1] * 255);
							aver[2] = (byte)(rgb[2] * 255);
							im.iao(u, h, aver[0], aver[1], aver[2], 255);
							break;
					}
				} // end of u
			} // end of h
			#endregion

			return im.iap();
		}

        /// <summary>
		/// Conver to image form bitmap
		/// </summary>
		/// <param name="colorSpace">PDFColorSpace</param>
		/// <param name="imageWidth">width</param>
		/// <param name="imageHeight">height</param>
		/// <param name="bitmap">Data</param>
		/// <returns>new Image</returns>
		private MemoryStream ConvertBitmapPixels(PDFColorSpace colorSpace, int imageWidth, int imageHeight, Bitmap bitmap)
		{
			byte[] aver = new byte[3];
			Bitmap image = bitmap;
			// Locking as Format32bppArgb gives four bytes per pixel in blue, green, red, alpha
			// order. Alpha is not read.
			BitmapData bmpData = image.LockBits(new System.Drawing.Rectangle(0, 0, (int)this.asfy(), (int)this.asfo()), ImageLockMode.ReadWrite,
			                                    PixelFormat.Format32bppArgb);
			// Lock the whole image

			int height = (int)this.asfo();

			int stride = bmpData.Stride;
			IntPtr Scan0 = bmpData.Scan0;

			byte[] rgbValues = new byte[bmpData.Stride * (int)this.asfo()];
			Marshal.Copy(bmpData.Scan0, rgbValues, 0, rgbValues.Length);
			image.UnlockBits(bmpData);
		
			PixelCanvas im = new PixelCanvas(imageWidth, imageHeight);
			int index;
			#region Pixel manipulation
            for (int h = 0; h < imageHeight; ++h)
            {
                for (int u = 0; u < imageWidth; ++u)
                {
                	// If indexing or ToRGB throws, only that pixel's write is skipped and the loop
                	// continues.
                	try 
                	{
	                    index = h * stride + u * 4;
	                    float[] rgb = colorSpace.ToRGB(new float[]{this.ScaleToUnit(rgbValues[index + 2]), this.ScaleToUnit(rgbValues[index + 1]), this.ScaleToUnit(rgbValues[index])
	                                                       });
	                    aver[0] = (byte)(rgb[0] * 255);
	                    aver[1] = (byte)(rgb[1] * 255);
	                    aver[2] = (byte)(rgb[2] * 255);
	
	                    im.iao(u, h, aver[0], aver[1], aver[2], 255);
                	} 
		            catch (Exception)
		            {}
                }// end of u
            }// end of h

			#endregion

			return im.iap();
		}

        private float ScaleToUnit(byte value)
		{
			// Example: 128 / 255 gives about 0.502.
			float count = value / (float)255;
			return count;
		}

		public System.Drawing.Image LoadImage()
        {
            System.Drawing.Image img = null;

            try
            {
                // Any exception from asfx() or from decoding leaves img null, so callers must
                // check for null.
                img = System.Drawing.Image.FromStream(asfx());

            }
            catch (Exception)
            {
            }

            return img;
        }
}
