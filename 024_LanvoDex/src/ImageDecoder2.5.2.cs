/*
 * Helpers of ImageDecoder2 that turn raw image bytes and PDF text into drawable values.
 * DecodeBitmap loads a System.Drawing bitmap, copies its locked bytes into a buffer and unpacks
 * fixed-width samples from a bit buffer into a PixelCanvas, either as gray or as an alpha mask.
 * ConvertComponentsToColor maps the component bytes at a sample index to a Color through the color
 * space's ToRGB. ParsePdfObjects splits plain text into PDF names, strings and numbers.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.InteropServices;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;

internal partial class ImageDecoder2
{
	internal PixelCanvas DecodeBitmap(System.IO.Stream stream, bool asAlphaMask)
	{
		int bitBuffer = 0;
		int bitCount = 0;
		int x = 0;
		byte value = 0;
		Bitmap bitmap = Image.FromStream(stream) as Bitmap;
		int width = (int)Width();
		int height = (int)Opacity();
		Rectangle rect = new Rectangle(0, 0, width, height);
		BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
		IntPtr scan = bitmapData.Scan0;
		byte[] pixels = new byte[width * height];
		// A negative stride counts only its absolute value, one row; otherwise the locked length
		// is stride times height.
		long lockedLength = (bitmapData.Stride >= 0) ? ((long)bitmapData.Stride * bitmapData.Height) : (-(long)bitmapData.Stride);
		// Copying at most the smaller length keeps Marshal.Copy within both the array and the
		// locked region; e.g. 100x50 with stride 400 gives min(5000, 20000) = 5000 bytes.
		int copyLength = (int)Math.Min(pixels.Length, lockedLength);
		Marshal.Copy(scan, pixels, 0, copyLength);
		bitmap.UnlockBits(bitmapData);
		// The instance's component count is used as the sample width in bits.
		int sampleBits = ComponentCount();
		PixelCanvas canvas = new PixelCanvas(width, height);
		try
		{
			for (int y = 0; y < height; y++)
			{
				// Each row starts with an empty bit buffer, so no bits carry over from the
				// previous row.
				bitBuffer = 0;
				bitCount = 0;
				x = 0;
				while (x < width)
				{
					// Refill when fewer bits are buffered than one sample needs: shift left a byte
					// and append a gray byte weighted 0.299/0.587/0.114 from three pixel bytes.
					if (bitCount < sampleBits)
					{
						bitBuffer <<= 8;
						byte gray = (byte)(0.299 * (double)(int)pixels[bitCount++] + 0.587 * (double)(int)pixels[bitCount++] + 0.114 * (double)(int)pixels[bitCount++]);
						bitBuffer |= gray;
						bitCount += 8;
					}
					// The sample is taken from the bits above position bitCount - sampleBits, and
					// the XOR clears them, so the next sample comes from the lower bits left over.
					value = (byte)(bitBuffer >> bitCount - sampleBits);
					bitBuffer ^= value << bitCount - sampleBits;
					bitCount -= sampleBits;
					// In mask mode the sample goes into alpha over white; otherwise it fills all
					// three channels at full alpha.
					Color color = ((!asAlphaMask) ? Color.FromArgb(255, value, value, value) : Color.FromArgb(value, 255, 255, 255));
					canvas.xqb(x, y, color.R, color.G, color.B, byte.MaxValue);
					x++;
				}
			}
		}
		catch (Exception)
		{
		}
		return canvas;
	}

	/// <summary>
	/// Recurses into the dictionary stored under each OS entry, stopping at a null dictionary or
	/// one without OS.
	/// </summary>
	private string ResolveNameEntry(PdfDictionary dictionary, bool nested)
	{
		string result = string.Empty;
		while (dictionary != null)
		{
			if (!dictionary.ContainsName("OS"))
			{
				break;
			}
			return ResolveNameEntry((PdfDictionary)dictionary.bsm("OS"), nested: true);
		}
		return result;
	}

	/// <summary>
	/// Gives opaque colors for Gray, RGB and CMYK types, opaque black for any other type (channels
	/// stay 0), and a default all-zero Color for a null colorSpace.
	/// </summary>
	private static Color ConvertComponentsToColor(byte[] data, PDFColorSpace colorSpace, int index)
	{
		float[] rgb = new float[3];
		float last = 0f;
		float middle = 0f;
		float first = 0f;
		if (colorSpace != null)
		{
			int componentCount = 0;
			switch (colorSpace.ColorSpace)
			{
			case ColorSpaceType.Gray:
				rgb = colorSpace.ToRGB(new float[1]
				{
					data[index]
				});
				// Raw byte values go to ToRGB and the results are cast straight to bytes, filling
				// the Color in reverse order, index 2 first.
				last = rgb[2];
				middle = rgb[1];
				first = rgb[0];
				return Color.FromArgb(255, (byte)last, (byte)middle, (byte)first);
			case ColorSpaceType.RGB:
				rgb = colorSpace.ToRGB(new float[3]
				{
					data[index * 3],
					data[index * 3 + 1],
					data[index * 3 + 2]
				});
				last = rgb[2];
				middle = rgb[1];
				first = rgb[0];
				return Color.FromArgb(255, (byte)last, (byte)middle, (byte)first);
			case ColorSpaceType.CMYK:
				componentCount = 4;
				if (colorSpace is AlternateColorSpace)
				{
					PDFFunction function = ((AlternateColorSpace)colorSpace).Function;
					// Domain holds a min/max pair per input, so half its length is the input
					// count; index is rescaled from four components, e.g. 3 inputs at index 8
					// gives 8*3/4 = 6.
					componentCount = function.Domain.Length / 2;
					index = index * componentCount / 4;
				}
				break;
			default:
				return Color.FromArgb(255, (byte)last, (byte)middle, (byte)first);
			}
			float[] components;
			if (componentCount == 3)
			{
				// An out-of-range index falls back to the last three bytes; the fourth component
				// is fixed at 1.
				if (index * 3 < data.Length && index * 3 + 2 < data.Length)
				{
					components = new float[4]
					{
						data[index * 3],
						data[index * 3 + 1],
						data[index * 3 + 2],
						1f
					};
				}
				else
				{
					components = new float[4]
					{
						data[data.Length - 3],
						data[data.Length - 2],
						data[data.Length - 1],
						1f
					};
				}
				// Scaling to 0..1 happens only if some byte exceeds 1, so a triple made only of 0s
				// and 1s is passed unchanged.
				if (components[0] > 1f || components[1] > 1f || components[2] > 1f)
				{
					components[0] /= 255f;
					components[1] /= 255f;
					components[2] /= 255f;
				}
			}
			else if (index * 4 < data.Length && index * 4 + 3 < data.Length)
			{
				// Any count other than 3 reads four bytes per index, with the last four bytes as
				// fallback, each divided by 255.
				components = new float[4]
				{
					data[index * 4],
					data[index * 4 + 1],
					data[index * 4 + 2],
					data[index * 4 + 3]
				};
				components[0] /= 255f;
				components[1] /= 255f;
				components[2] /= 255f;
				components[3] /= 255f;
			}
			else
			{
				components = new float[4]
				{
					data[data.Length - 4],
					data[data.Length - 3],
					data[data.Length - 2],
					data[data.Length - 1]
				};
				components[0] /= 255f;
				components[1] /= 255f;
				components[2] /= 255f;
				components[3] /= 255f;
			}
			rgb = colorSpace.ToRGB(components);
			// Here the ToRGB output is scaled from 0..1 to bytes, unlike in the Gray and RGB
			// branches.
			last = rgb[2] * 255f;
			middle = rgb[1] * 255f;
			first = rgb[0] * 255f;
			return Color.FromArgb(255, (byte)last, (byte)middle, (byte)first);
		}
		return new Color();
	}

	private PdfArray ParsePdfObjects(string text)
	{
		PdfArray result = new PdfArray();
		// Splitting on spaces and newlines only means a parenthesized string containing a space is
		// broken into separate tokens; a token that matches no rule, such as one starting with '-'
		// or '.', is dropped.
		string[] tokens = text.Split(new char[2]
		{
			' ',
			'\n'
		});
		foreach (string token in tokens)
		{
			if (token == "")
			{
				continue;
			}
			if (token.StartsWith("/"))
			{
				result.Add(new PdfName(token.Substring(1)));
				continue;
			}
			if (token.StartsWith("(") && token.EndsWith(")"))
			{
				result.Add(new PdfString(token.Substring(1, token.Length - 2)));
				continue;
			}
			if (char.IsNumber(token[0]))
			{
				// Parsing with the invariant culture makes '.' the decimal mark whatever the
				// machine's locale.
				result.Add(new PdfNumber(float.Parse(token, CultureInfo.InvariantCulture)));
				continue;
			}
			if (token.StartsWith("<") && token.EndsWith(">"))
			{
				string hex = token.Substring(1, token.Length - 2);
				string decoded = "";
				int position = 0;
				// Digits are read in pairs and a trailing odd digit is ignored: <41425> yields the
				// chars 0x41 and 0x42 ("AB") and drops the final 5.
				while (position <= hex.Length - 2)
				{
					string pair = hex.Substring(position, 2);
					decoded += (char)long.Parse(pair, NumberStyles.HexNumber);
					position += 2;
				}
				result.Add(new PdfString(decoded));
			}
		}
		return result;
	}
}
