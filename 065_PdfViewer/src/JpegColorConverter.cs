/// <summary>
/// Converts rows of interleaved color samples into one plane per component, changing color space
/// where needed. The constructor checks the source space in bvv against its component count in bvu
/// and the target space in bvy against bvx, then sets at most one conversion flag, which
/// ConvertRows dispatches on for each batch of rows. The three conversions that use luma and chroma
/// math read a shared fixed-point table. For them, InitializeTables must run after construction and
/// before ConvertRows; for the other cases it does nothing. Every conversion reads bvs columns per
/// row.
/// </summary>
internal class JpegColorConverter {
	/// <summary>
	/// Table entries are 16.16 fixed point, so a right shift by 16 yields the integer sample.
	/// </summary>
	private const int ScaleBits = 16;
	/// <summary>
	/// 128 &lt;&lt; 16, which centers Cb and Cr on 128 after the shift.
	/// </summary>
	private const int CbCrOffset = 8388608;
	/// <summary>
	/// Half of 1 &lt;&lt; 16, added before the shift so the result rounds to nearest.
	/// </summary>
	private const int OneHalf = 32768;
	private const int RYOffset = 0;
	private const int GYOffset = 256;
	private const int BYOffset = 512;
	private const int RCbOffset = 768;
	private const int GCbOffset = 1024;
	private const int BCbOffset = 1280;
	/// <summary>
	/// Shares the BCbOffset slot: both coefficients are 0.5, so one 256-entry slot serves both.
	/// </summary>
	private const int RCrOffset = 1280;
	private const int GCrOffset = 1536;
	private const int BCrOffset = 1792;
	/// <summary>
	/// Eight 256-entry slots, one for each distinct offset above.
	/// </summary>
	private const int TableSize = 2048;
	private DecoderContext context = null;
	/// <summary>
	/// Starts true, and only the three table-based conversions clear it, so InitializeTables skips
	/// building the table for every other case.
	/// </summary>
	private bool skipTables = false;
	private bool cmykToYcck = false;
	private bool grayscaleConvert = false;
	private bool nullConvert = false;
	private bool rgbToGray = false;
	private bool rgbToYcc = false;
	/// <summary>
	/// Built by BuildRgbYccTables and left null while skipTables is true.
	/// </summary>
	private int[] rgbYccTable = null;
	public JpegColorConverter(DecoderContext info)
	{
		context = info;
		skipTables = true;
		// The first pass validates the source: each known space needs its exact component count,
		// and an unknown space needs at least one component.
		switch (info.bvv)
		{
			case Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_GRAYSCALE:
			{
				if (info.bvu != 1)
				{
					((IErrorReporter)info).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_BAD_IN_COLORSPACE);
				}
				
				break;
			}
			
			case Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_RGB:
			case Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_YCbCr:
			{
				if (info.bvu != 3)
				{
					((IErrorReporter)info).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_BAD_IN_COLORSPACE);
				}
				
				break;
			}
			
			case Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_CMYK:
			case Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_YCCK:
			{
				if (info.bvu != 4)
				{
					((IErrorReporter)info).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_BAD_IN_COLORSPACE);
				}
				
				break;
			}
			
			default:
			{
				if (info.bvu < 1)
				{
					((IErrorReporter)info).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_BAD_IN_COLORSPACE);
				}
				
				break;
			}
		}

		// The flags are cleared before the second switch picks a conversion, so ConvertRows sees
		// at most one flag set.
		ResetConverters();
		// The second pass validates the target, then chooses the conversion from the source and
		// target pair.
		switch (info.bvy)
		{
			case Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_GRAYSCALE:
			{
				if (info.bvx != 1)
				{
					((IErrorReporter)info).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_BAD_J_COLORSPACE);
				}
				
				if (info.bvv == Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_GRAYSCALE)
				{
					grayscaleConvert = true;
				}
				else if (info.bvv == Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_RGB)
				{
					skipTables = false;
					rgbToGray = true;
				}
				else if (info.bvv == Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_YCbCr)
				{
					// For YCbCr input only the first component, Y, is kept, which is the same path
					// as plain grayscale.
					grayscaleConvert = true;
				}
				else
				{
					((IErrorReporter)info).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_CONVERSION_NOTIMPL);
				}
				
				break;
			}
			
			case Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_RGB:
			{
				if (info.bvx != 3)
				{
					((IErrorReporter)info).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_BAD_J_COLORSPACE);
				}
				
				if (info.bvv == Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_RGB)
				{
					nullConvert = true;
				}
				else
				{
					((IErrorReporter)info).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_CONVERSION_NOTIMPL);
				}
				
				break;
			}
			
			case Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_YCbCr:
			{
				if (info.bvx != 3)
				{
					((IErrorReporter)info).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_BAD_J_COLORSPACE);
				}
				
				if (info.bvv == Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_RGB)
				{
					skipTables = false;
					rgbToYcc = true;
				}
				else if (info.bvv == Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_YCbCr)
				{
					nullConvert = true;
				}
				else
				{
					((IErrorReporter)info).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_CONVERSION_NOTIMPL);
				}
				
				break;
			}
			
			case Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_CMYK:
			{
				if (info.bvx != 4)
				{
					((IErrorReporter)info).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_BAD_J_COLORSPACE);
				}
				
				if (info.bvv == Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_CMYK)
				{
					nullConvert = true;
				}
				else
				{
					((IErrorReporter)info).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_CONVERSION_NOTIMPL);
				}
				
				break;
			}
			case Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_YCCK:
			{
				if (info.bvx != 4)
				{
					((IErrorReporter)info).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_BAD_J_COLORSPACE);
				}
				
				if (info.bvv == Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_CMYK)
				{
					skipTables = false;
					cmykToYcck = true;
				}
				else if (info.bvv == Spire.PdfViewer.Decode.Jpeg.Classic.J_COLOR_SPACE.JCS_YCCK)
				{
					nullConvert = true;
				}
				else
				{
					((IErrorReporter)info).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_CONVERSION_NOTIMPL);
				}
				
				break;
			}
			
			default:
			{
				// Any other target passes through unchanged, and it is accepted only when its
				// space and component count match the source's.
				if (info.bvy != info.bvv || info.bvx != info.bvu)
				{
					((IErrorReporter)info).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_CONVERSION_NOTIMPL);
				}
				
				nullConvert = true;
				break;
			}
		}
	}

	public void InitializeTables()
	{
		// Returning here leaves rgbYccTable null, which is fine because the selected conversion
		// never reads it.
		if (skipTables)
		{
			return;
		}

		BuildRgbYccTables();
	}

	public void ConvertRows(byte[][] input_buf, int input_row, byte[][][] output_buf, int output_row, int num_rows)
	{
		// The flags are tested in a fixed order, but because the constructor sets at most one, the
		// order does not change which conversion runs.
		if (this.cmykToYcck)
		{
			this.CmykToYcck(input_buf, input_row, output_buf, output_row, num_rows);
		}
		else if (grayscaleConvert)
		{
			this.GrayscaleConvert(input_buf, input_row, output_buf, output_row, num_rows);
		}
		else if (rgbToGray)
		{
			this.RgbToGray(input_buf, input_row, output_buf, output_row, num_rows);
		}
		else if (rgbToYcc)
		{
			RgbToYcc(input_buf, input_row, output_buf, output_row, num_rows);
		}
		else if (nullConvert)
		{
			this.NullConvert(input_buf, input_row, output_buf, output_row, num_rows);
		}
		else
		{
			((IErrorReporter)context).ᜀ(Spire.PdfViewer.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_CONVERSION_NOTIMPL);
		}
	}

	private void RgbToYcc(byte[][] input_buf, int input_row, byte[][][] output_buf, int output_row, int num_rows)
	{
		// Input rows hold three bytes per pixel, interleaved. The output is indexed as
		// output_buf[component][row][col].
		int width = context.bvs;
		int r, g, b;

		for (int row = 0; row < num_rows; row++)
		{
			int inputIndex = 0;
			for (int col = 0; col < width; col++)
			{
				r = input_buf[input_row + row][inputIndex];
				g = input_buf[input_row + row][inputIndex + 1];
				b = input_buf[input_row + row][inputIndex + 2];
				inputIndex += 3;

				// Example: white (255,255,255) gives 19595*255 + 38470*255 + 7471*255 + 32768 =
				// 65536*255 + 32768, and shifting that by 16 yields 255.
				output_buf[0][output_row][col] = (byte)(rgbYccTable[r + RYOffset] + rgbYccTable[g + GYOffset] + rgbYccTable[b + BYOffset] >> ScaleBits);
				// For white, the R, G and B coefficients -11059, -21709 and 32768 cancel to zero,
				// leaving (8388608 + 32767) >> 16 = 128.
				output_buf[1][output_row][col] = (byte)(rgbYccTable[r + RCbOffset] + rgbYccTable[g + GCbOffset] + rgbYccTable[b + BCbOffset] >> ScaleBits);
				output_buf[2][output_row][col] = (byte)(rgbYccTable[r + RCrOffset] + rgbYccTable[g + GCrOffset] + rgbYccTable[b + BCrOffset] >> ScaleBits);
			}

			// input_row + row and output_row advance together, so each input row lands in the next
			// output row.
			output_row++;
		}
	}

	private void RgbToGray(byte[][] input_buf, int input_row, byte[][][] output_buf, int output_row, int num_rows)
	{
		int width = context.bvs;
		int r, g, b;

		for (int row = 0; row < num_rows; row++)
		{
			int inputIndex = 0;
			for (int col = 0; col < width; col++)
			{
				r = input_buf[input_row + row][inputIndex];
				g = input_buf[input_row + row][inputIndex + 1];
				b = input_buf[input_row + row][inputIndex + 2];
				inputIndex += 3;

				// Only the Y slots are read, so the gray value equals the Y that the RGB-to-YCbCr
				// path would produce.
				output_buf[0][output_row][col] = (byte)(rgbYccTable[r + RYOffset] + rgbYccTable[g + GYOffset] + rgbYccTable[b + BYOffset] >> ScaleBits);
			}

			output_row++;
		}
	}

	private void CmykToYcck(byte[][] input_buf, int input_row, byte[][][] output_buf, int output_row, int num_rows)
	{
		int width = context.bvs;
		int r, g, b;

		for (int row = 0; row < num_rows; row++)
		{
			int inputIndex = 0;
			for (int col = 0; col < width; col++)
			{
				// Inverting C, M and Y yields an RGB triple for the same math. For example,
				// C=M=Y=0 becomes 255,255,255, which gives Y=255 and Cb=Cr=128.
				r = 255 - input_buf[input_row + row][inputIndex];
				g = 255 - input_buf[input_row + row][inputIndex + 1];
				b = 255 - input_buf[input_row + row][inputIndex + 2];
				// K is copied unchanged into the fourth plane, and the input holds four bytes per
				// pixel.
				output_buf[3][output_row][col] = input_buf[input_row + row][inputIndex + 3];
				inputIndex += 4;

				output_buf[0][output_row][col] = (byte)(rgbYccTable[r + RYOffset] + rgbYccTable[g + GYOffset] + rgbYccTable[b + BYOffset] >> ScaleBits);
				output_buf[1][output_row][col] = (byte)(rgbYccTable[r + RCbOffset] + rgbYccTable[g + GCbOffset] + rgbYccTable[b + BCbOffset] >> ScaleBits);
				output_buf[2][output_row][col] = (byte)(rgbYccTable[r + RCrOffset] + rgbYccTable[g + GCrOffset] + rgbYccTable[b + BCrOffset] >> ScaleBits);
			}

			output_row++;
		}
	}

	private void GrayscaleConvert(byte[][] input_buf, int input_row, byte[][][] output_buf, int output_row, int num_rows)
	{
		int width = context.bvs;
		// Stepping by bvu picks the first component of each pixel: with bvu=3 the loop reads
		// indices 0, 3, 6 and so on.
		int stride = context.bvu;

		for (int row = 0; row < num_rows; row++)
		{
			int inputIndex = 0;
			for (int col = 0; col < width; col++)
			{
				output_buf[0][output_row][col] = input_buf[input_row + row][inputIndex];
				inputIndex += stride;
			}

			output_row++;
		}
	}

	private void NullConvert(byte[][] input_buf, int input_row, byte[][][] output_buf, int output_row, int num_rows)
	{
		// Splits interleaved pixels into planes. With bvx=3 and width 2, the input a0 b0 c0 a1 b1
		// c1 yields the planes a0 a1, b0 b1 and c0 c1.
		int numComponents = context.bvx;
		int width = context.bvs;

		for (int row = 0; row < num_rows; row++)
		{
			for (int component = 0; component < numComponents; component++)
			{
				int inputIndex = 0;
				for (int col = 0; col < width; col++)
				{
					output_buf[component][output_row][col] = input_buf[input_row + row][inputIndex + component];
					inputIndex += numComponents;
				}
			}

			output_row++;
		}
	}

	private void BuildRgbYccTables()
	{
		// Allocate and fill in the conversion tables.
		rgbYccTable = new int[JpegColorConverter.TableSize];
		// Each slot holds coefficient times sample for all 256 sample values, so each output
		// component costs three lookups and two additions.
		for (int i = 0; i <= 255; i++)
		{
			rgbYccTable[i] = Fix(0.299) * i;
			rgbYccTable[i + 256] = Fix(0.587) * i;
			// Adding OneHalf makes Y round to nearest. Because 19595 + 38470 + 7471 = 65536,
			// full-scale input maps to exactly 255.
			rgbYccTable[i + 512] = Fix(0.114) * i + 32768;
			// Negative coefficients are stored already negated, so every conversion sum uses plain
			// addition.
			rgbYccTable[i + 768] = -Fix(0.16874) * i;
			rgbYccTable[i + 1024] = -Fix(0.33126) * i;

			// We also add in CENTERJSAMPLE << SCALEBITS and round up by OneHalf so that
			// only a right shift is necessary to get the desired value
			rgbYccTable[i + 1280] = Fix(0.5) * i + 8388608 + 32768 - 1;
			// Together with the shared 0.5 slot, these give 32768 - 27439 - 5329 = 0 for equal R,
			// G and B, so gray pixels get Cr = 128.
			rgbYccTable[i + 1536] = -Fix(0.41869) * i;
			rgbYccTable[i + 1792] = -Fix(0.08131) * i;
		}
	}

	private void ResetConverters()
	{
		// By default, no colorspace conversion is needed
		this.cmykToYcck = false; grayscaleConvert = false;
		nullConvert = false; rgbToGray = false;
		rgbToYcc = false;
	}

	private static int Fix(double value)
	{
		// Scales the value to 16.16 fixed point with rounding: Fix(0.299) = (int)(19595.264 + 0.5)
		// = 19595.
		return (int)(value * 65536.0d + 0.5d);
	}
}
