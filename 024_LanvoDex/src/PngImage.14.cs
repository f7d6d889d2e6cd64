/*
 * Parses a PNG stream when the object is built and turns its header, transparency, palette,
 * resolution and colour chunks into fields and PDF objects for the inherited PdfImage. The
 * constructor runs FillTables. FillTables checks the eight-byte signature, then loops over chunks:
 * it reads each length and four-letter type with the static helpers and branches on the type.
 * Pixel data chunks are appended to imageData unchanged. GetColorSpace reads the gamma,
 * chromaticity and ICC fields that earlier chunks set, so the palette colour space depends on
 * which of those chunks came before the palette. Dispose releases the inherited image and
 * imageData.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;

internal class PngImage : LanvoDex.Graphics.PdfImage, IDisposable
{
	/// <summary>
	/// The eight bytes a PNG starts with; FillTables compares them one at a time before reading any
	/// chunk.
	/// </summary>
	private static readonly int[] PngSignature;

	/// <summary>
	/// Indexed by the single byte of the rendering-intent chunk; an index outside 0 to 3 leaves
	/// intent at its empty default.
	/// </summary>
	private static string[] renderingIntents;

	private Stream inputStream;

	private MemoryStream imageData;

	private int colorType;

	private int bitDepth;

	/// <summary>
	/// A value of -1 in these three means no 16-bit transparent colour was recorded. They are set
	/// only at bit depth 16, because lower depths put a mask array on Stream instead.
	/// </summary>
	private int transparentRedGray;

	private int transparentGreen;

	private int transparentBlue;

	/// <summary>
	/// Alpha bytes for palette entries, at most 256, read only when colorType is 3.
	/// </summary>
	private byte[] transparency;

	private int width;

	private int height;

	private int compressionMethod;

	private int filterMethod;

	private int interlaceMethod;

	/// <summary>
	/// A value of 1 means no gamma was given. GetColorSpace then adds no gamma entries, and for
	/// gray images without chromaticities it returns a plain name.
	/// </summary>
	private float gamma;

	private bool hasChromaticities;

	private string intent;

	private float xWhite;

	private float yWhite;

	private float xRed;

	private float yRed;

	private float xGreen;

	private float yGreen;

	private float xBlue;

	private float yBlue;

	private int dpiX;

	private int dpiY;

	/// <summary>
	/// Ratio of horizontal to vertical resolution values, set only when the unit byte is not 1 and
	/// the vertical value is non-zero; 2 and 1 give 2.
	/// </summary>
	private float xyRatio;

	private IccProfileParser iccProfile;

	/// <summary>
	/// The palette bytes after flate encoding; the same bytes go into the indexed colour-space
	/// array.
	/// </summary>
	private byte[] paletteData;

	/// <summary>
	/// Parses the whole stream here, so format errors surface from the constructor as IOException,
	/// and the stream must support seeking because FillTables sets Position.
	/// </summary>
	public PngImage(Stream stream)
	{
		imageData = new MemoryStream();
		transparentRedGray = -1;
		transparentGreen = -1;
		transparentBlue = -1;
		gamma = 1f;
		intent = "";
		inputStream = stream;
		// Runs after the defaults above, since it only overwrites fields for the chunks it finds.
		FillTables();
	}

	static PngImage()
	{
		int key = 10;
		PngSignature = new int[8] { 137, 80, 78, 71, 13, 10, 26, 10 };
		renderingIntents = new string[4]
		{
			LanvoDex.Actions.PdfNamedAction.b("", key),
			LanvoDex.Actions.PdfNamedAction.b("", key),
			LanvoDex.Actions.PdfNamedAction.b("", key),
			LanvoDex.Actions.PdfNamedAction.b("", key)
		};
	}

	/// <summary>
	/// Returns the inherited image field as is; no code in this class assigns it.
	/// </summary>
	internal override Image GetImage()
	{
		return airg;
	}

	internal override void Save()
	{
	}

	internal override void Save(int quality)
	{
		// The quality value is ignored.
		Save();
	}

    public void Dispose()
    {
        if (airg != null)
        {
            airg.Dispose();
        }

        if (imageData != null)
        {
            // imageData is nulled after closing, so a repeated call does not close it again.
            imageData.Close();
            imageData = null;
        }
    }

    /// <summary>
    /// Gets an integer from the stream.
    /// </summary>
    /// <returns>the integer</returns>
    public static int ReadInt32(Stream stream)
	{
		// Big-endian, and C# evaluates the operands left to right, so the first byte read is the
		// most significant: 00 00 00 0D gives 13. At end of stream the -1 reads make the result
		// negative.
		return (stream.ReadByte() << 24) + (stream.ReadByte() << 16) + (stream.ReadByte() << 8) + stream.ReadByte();
	}

	/// <summary>
	/// Gets a word from the stream.
	/// </summary>
	/// <returns>the word</returns>
	public static int ReadInt16(Stream stream)
	{
		// Big-endian: 01 00 gives 256.
		return (stream.ReadByte() << 8) + stream.ReadByte();
	}

	/// <summary>
	/// Gets a four-character chunk type from the stream.
	/// </summary>
	/// <returns>the chunk type</returns>
	public static string GetString(Stream stream)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < 4; i++)
		{
			stringBuilder.Append((char)stream.ReadByte());
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Skips bytes on the stream
	/// </summary>
	public static void Skip(Stream stream, int count)
	{
		// Moves Position without reading the bytes, so the stream must be seekable.
		stream.Position += count;
	}

	/// <summary>
	/// Reads the requested number of bytes from the stream.
	/// </summary>
	private static void ReadFully(Stream stream, byte[] buffer, int offset, int count)
	{
		int key = 16;
		while (true)
		{
			if (count <= 0)
			{
				break;
			}
			// Read may return fewer bytes than requested, so the loop advances offset and keeps
			// asking until count is zero or a read returns nothing.
			int read = stream.Read(buffer, offset, count);
			if (read <= 0)
			{
				break;
			}
			count -= read;
			offset += read;
		}
		if (count > 0)
		{
			throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
		}
	}

	/// <summary>
	/// Checks that a chunk type consists of four ASCII letters.
	/// </summary>
	/// <returns>true if the chunk type is valid</returns>
	private static bool CheckChars(string chunkType)
	{
		if (chunkType.Length != 4)
		{
			return false;
		}
		for (int i = 0; i < chunkType.Length; i++)
		{
			char c = chunkType[i];
			// Only ASCII letters pass: "abcd" is accepted, and "ab1d" fails on the digit.
			if ((c < 'A' || c > 'Z') && (c < 'a' || c > 'z'))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Creates the color space from the ICC profile, gamma and chromaticity values.
	/// </summary>
	/// <returns>the color space</returns>
	private PdfObject GetColorSpace()
	{
		// An ICC profile takes priority over gamma and chromaticities, and only the colour bit
		// picks the name.
		if (iccProfile != null)
		{
			// Bit 2 is set for colour types 2, 3 and 6, so palette images take the colour branch
			// and types 0 and 4 take the gray one.
			if ((colorType & 2) != 0)
			{
				return new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 19));
			}
			return new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
		if (gamma == 1f && !hasChromaticities)
		{
			if ((colorType & 2) != 0)
			{
				return new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 19));
			}
			return new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
		PdfArray colorSpace = new PdfArray();
		PdfDictionary pdfDictionary = new PdfDictionary();
		// For gray images, gamma 1 gives a plain name. Otherwise the result is an array of a name
		// and a dictionary holding the gamma and a white point of 1,1,1.
		if ((colorType & 2) == 0)
		{
			if (gamma == 1f)
			{
				return new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 19));
			}
			colorSpace.Add(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 19)));
			pdfDictionary.Put(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 19)), new PdfNumber(gamma));
			pdfDictionary.Put(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 19)), new PdfArray(new int[] { 1, 1, 1 }));
			colorSpace.Add(pdfDictionary);
			return colorSpace;
		}
		// Default white point; it is replaced when chromaticities are known.
		PdfArray whitePoint = new PdfArray(new int[] { 1, 1, 1 });
		colorSpace.Add(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 19)));
		if (gamma != 1f)
		{
			PdfArray gammaArray = new PdfArray();
			PdfNumber gammaNumber = new PdfNumber(gamma);
			gammaArray.Add(gammaNumber);
			gammaArray.Add(gammaNumber);
			gammaArray.Add(gammaNumber);
			pdfDictionary.Put(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 19)), gammaArray);
		}
		if (hasChromaticities)
		{
			// Converts the chromaticities into XYZ columns scaled so that white has Y of 1. With
			// the primaries the rendering-intent chunk sets, the Y values come to about 0.2126,
			// 0.7152 and 0.0722, and the white point to about 0.9505, 1, 1.0890.
			float denominator = yWhite * ((xGreen - xBlue) * yRed - (xRed - xBlue) * yGreen + (xRed - xGreen) * yBlue);
			float redY = yRed * ((xGreen - xBlue) * yWhite - (xWhite - xBlue) * yGreen + (xWhite - xGreen) * yBlue) / denominator;
			float redX = redY * xRed / yRed;
			float redZ = redY * ((1f - xRed) / yRed - 1f);
			float greenY = -yGreen * ((xRed - xBlue) * yWhite - (xWhite - xBlue) * yRed + (xWhite - xRed) * yBlue) / denominator;
			float greenX = greenY * xGreen / yGreen;
			float greenZ = greenY * ((1f - xGreen) / yGreen - 1f);
			float blueY = yBlue * ((xRed - xGreen) * yWhite - (xWhite - xGreen) * yRed + (xWhite - xRed) * yGreen) / denominator;
			float blueX = blueY * xBlue / yBlue;
			float blueZ = blueY * ((1f - xBlue) / yBlue - 1f);
			float whiteX = redX + greenX + blueX;
			float whiteY = 1f;
			float whiteZ = redZ + greenZ + blueZ;
			PdfArray whitePointValues = new PdfArray();
			whitePointValues.Add(new PdfNumber(whiteX));
			whitePointValues.Add(new PdfNumber(whiteY));
			whitePointValues.Add(new PdfNumber(whiteZ));
			whitePoint = whitePointValues;
			PdfArray matrix = new PdfArray();
			matrix.Add(new PdfNumber(redX));
			matrix.Add(new PdfNumber(redY));
			matrix.Add(new PdfNumber(redZ));
			matrix.Add(new PdfNumber(greenX));
			matrix.Add(new PdfNumber(greenY));
			matrix.Add(new PdfNumber(greenZ));
			matrix.Add(new PdfNumber(blueX));
			matrix.Add(new PdfNumber(blueY));
			matrix.Add(new PdfNumber(blueZ));
			pdfDictionary.Put(LanvoDex.Actions.PdfNamedAction.b("", 19), matrix);
		}
		pdfDictionary.Put(LanvoDex.Actions.PdfNamedAction.b("", 19), whitePoint);
		colorSpace.Add(pdfDictionary);
		return colorSpace;
	}

	/// <summary>
	/// Reads the chunks of the PNG stream and stores the image data.
	/// </summary>
	private void FillTables()
	{
		int key = 16;
		// Resets to the start so the signature check does not depend on where the caller left the
		// stream.
		inputStream.Position = 0L;
		for (int i = 0; i < PngSignature.Length; i++)
		{
			if (PngSignature[i] != inputStream.ReadByte())
			{
				throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
			}
		}
		byte[] buffer = new byte[4096];
		while (true)
		{
			int length = ReadInt32(inputStream);
			string text = GetString(inputStream);
			// A negative length, such as the -1 reads at end of stream produce, stops parsing with
			// an IOException.
			if (length < 0 || !CheckChars(text))
			{
				throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
			}
			if (LanvoDex.Actions.PdfNamedAction.b("", key).Equals(text))
			{
				// Copies the chunk in pieces of up to 4096 bytes, so several data chunks join end
				// to end in imageData. If the stream ends early, parsing stops and keeps what was
				// copied.
				while (length != 0)
				{
					int read = inputStream.Read(buffer, 0, Math.Min(length, 4096));
					if (read <= 0)
					{
						return;
					}
					imageData.Write(buffer, 0, read);
					length -= read;
				}
			}
			else if (LanvoDex.Actions.PdfNamedAction.b("", key).Equals(text))
			{
				// The layout depends on colorType, which only the header chunk sets; before it is
				// read, colorType is 0.
				switch (colorType)
				{
				case 0:
					if (length >= 2)
					{
						length -= 2;
						int gray = ReadInt16(inputStream);
						if (bitDepth != 16)
						{
							// Below 16 bits the value becomes a [g g] range on Stream, which masks
							// exactly that gray level; at 16 bits it is kept in a field instead.
							Stream.Put(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfArray(new int[] { gray, gray }));
						}
						else
						{
							transparentRedGray = gray;
						}
					}
					break;
				case 2:
					if (length >= 6)
					{
						length -= 6;
						int red = ReadInt16(inputStream);
						int green = ReadInt16(inputStream);
						int blue = ReadInt16(inputStream);
						if (bitDepth != 16)
						{
							Stream.Put(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfArray(new int[] { red, red, green, green, blue, blue }));
						}
						else
						{
							transparentRedGray = red;
							transparentGreen = green;
							transparentBlue = blue;
						}
					}
					break;
				case 3:
					if (length > 0)
					{
						// Capped at 256 entries; the skip after the switch passes over any extra
						// bytes.
						int count = Math.Min(length, 256);
						transparency = new byte[count];
						for (int j = 0; j < count; j++)
						{
							transparency[j] = (byte)inputStream.ReadByte();
						}
						length -= count;
					}
					break;
				}
				// Skips whatever the case did not read, which is the whole chunk for colour types
				// the switch does not list.
				Skip(inputStream, length);
			}
			else if (LanvoDex.Actions.PdfNamedAction.b("", key).Equals(text))
			{
				// Reads the 13 header bytes in order: two 4-byte sizes, then five single bytes.
				width = ReadInt32(inputStream);
				height = ReadInt32(inputStream);
				bitDepth = inputStream.ReadByte();
				colorType = inputStream.ReadByte();
				compressionMethod = inputStream.ReadByte();
				filterMethod = inputStream.ReadByte();
				interlaceMethod = inputStream.ReadByte();
			}
			else if (LanvoDex.Actions.PdfNamedAction.b("", key).Equals(text))
			{
				if (colorType != 3)
				{
					Skip(inputStream, length);
				}
				else
				{
					PdfArray colorSpace = new PdfArray();
					colorSpace.Add(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
					// Uses only the gamma, chromaticity and ICC values seen before this chunk.
					colorSpace.Add(GetColorSpace());
					// Highest palette index: 768 bytes make 256 entries, which gives 255.
					colorSpace.Add(new PdfNumber(length / 3 - 1));
					PdfFlateEncoder encoder = new PdfFlateEncoder();
					while (length-- > 0)
					{
						encoder.Write(inputStream.ReadByte());
					}
					paletteData = encoder.ToArray();
					colorSpace.Add(new PdfString(paletteData));
					Stream.Put(LanvoDex.Actions.PdfNamedAction.b("", key), colorSpace);
				}
			}
			else if (LanvoDex.Actions.PdfNamedAction.b("", key).Equals(text))
			{
				int unitsX = ReadInt32(inputStream);
				int unitsY = ReadInt32(inputStream);
				int unit = inputStream.ReadByte();
				if (unit == 1)
				{
					// Unit 1 means pixels per metre: 3780 × 0.0254 is 96.01, and adding 0.5 before
					// truncation rounds it to 96.
					dpiX = (int)(unitsX * 0.0254f + 0.5f);
					dpiY = (int)(unitsY * 0.0254f + 0.5f);
				}
				else if (unitsY != 0)
				{
					xyRatio = (float)unitsX / (float)unitsY;
				}
			}
			else if (LanvoDex.Actions.PdfNamedAction.b("", key).Equals(text))
			{
				// Each value is stored as an integer times 100000: 31270 gives 0.3127.
				xWhite = ReadInt32(inputStream) / 100000f;
				yWhite = ReadInt32(inputStream) / 100000f;
				xRed = ReadInt32(inputStream) / 100000f;
				yRed = ReadInt32(inputStream) / 100000f;
				xGreen = ReadInt32(inputStream) / 100000f;
				yGreen = ReadInt32(inputStream) / 100000f;
				xBlue = ReadInt32(inputStream) / 100000f;
				yBlue = ReadInt32(inputStream) / 100000f;
				// Any value near zero leaves the flag false, which keeps GetColorSpace from
				// dividing by a zero y value.
				hasChromaticities = !(Math.Abs(xWhite) < 0.0001f) && !(Math.Abs(yWhite) < 0.0001f) && !(Math.Abs(xRed) < 0.0001f) && !(Math.Abs(yRed) < 0.0001f) && !(Math.Abs(xGreen) < 0.0001f) && !(Math.Abs(yGreen) < 0.0001f) && !(Math.Abs(xBlue) < 0.0001f) && !(Math.Abs(yBlue) < 0.0001f);
			}
			else if (LanvoDex.Actions.PdfNamedAction.b("", key).Equals(text))
			{
				int intentIndex = inputStream.ReadByte();
				if (intentIndex >= 0 && intentIndex < renderingIntents.Length)
				{
					intent = renderingIntents[intentIndex];
				}
				// Sets gamma 2.2 and fixed primaries whatever the intent byte is, overriding any
				// earlier gamma or chromaticity chunk.
				gamma = 2.2f;
				xWhite = 0.3127f;
				yWhite = 0.329f;
				xRed = 0.64f;
				yRed = 0.33f;
				xGreen = 0.3f;
				yGreen = 0.6f;
				xBlue = 0.15f;
				yBlue = 0.06f;
				hasChromaticities = true;
			}
			else if (LanvoDex.Actions.PdfNamedAction.b("", key).Equals(text))
			{
				// Stored as 100000 times the value: 45455 gives about 2.2. A zero value is
				// ignored, and default primaries are filled in only if none were set.
				int gammaValue = ReadInt32(inputStream);
				if (gammaValue != 0)
				{
					gamma = 100000f / gammaValue;
					if (!hasChromaticities)
					{
						xWhite = 0.3127f;
						yWhite = 0.329f;
						xRed = 0.64f;
						yRed = 0.33f;
						xGreen = 0.3f;
						yGreen = 0.6f;
						xBlue = 0.15f;
						yBlue = 0.06f;
						hasChromaticities = true;
					}
				}
			}
			else if (LanvoDex.Actions.PdfNamedAction.b("", key).Equals(text))
			{
				int nameByte;
				do
				{
					// Reads the name up to and including its zero terminator while counting down
					// length: a name "abc" in a 20-byte chunk leaves 16.
					length--;
					nameByte = inputStream.ReadByte();
				}
				while (nameByte > 0 && length > 0);
				if (nameByte < 0)
				{
					throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
				}
				// Skips the single byte after the name, which leaves 15 compressed bytes in that
				// example.
				inputStream.ReadByte();
				length--;
				// Rejects a remaining length the stream cannot supply before allocating the
				// buffer.
				if (length < 0 || length > inputStream.Length - inputStream.Position)
				{
					throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
				}
				byte[] compressed = new byte[length];
				int offset = 0;
				while (length > 0)
				{
					int read = inputStream.Read(compressed, offset, length);
					if (read <= 0)
					{
						throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
					}
					offset += read;
					length -= read;
				}
				PdfFlateDecoder decoder = new PdfFlateDecoder();
				byte[] profile = decoder.Inflate(compressed);
				compressed = null;
				try
				{
					// A profile the parser rejects is dropped, so GetColorSpace falls back to
					// gamma and chromaticities.
					iccProfile = IccProfileParser.Parse(profile);
				}
				catch
				{
					iccProfile = null;
				}
			}
			else if (LanvoDex.Actions.PdfNamedAction.b("", key).Equals(text))
			{
				// Parsing ends at this chunk; its trailing bytes and anything after them are not
				// read.
				return;
			}
			else
			{
				// Chunk types not handled above are passed over by their length.
				Skip(inputStream, length);
			}
			// Skips the 4-byte CRC that follows each chunk's data, without checking it.
			Skip(inputStream, 4);
		}
	}

	/// <summary>
	/// Gets the image width in pixels.
	/// </summary>
	/// <value>the image width in pixels</value>
	public override int Width => width;

	/// <summary>
	/// Gets the image height in pixels.
	/// </summary>
	/// <value>the image height in pixels</value>
	public override int Height => height;

	/// <summary>
	/// Gets the horizontal resolution of the image.
	/// </summary>
	/// <value>the horizontal resolution in dots per inch</value>
	public override float HorizontalResolution => dpiX;

	/// <summary>
	/// Gets the vertical resolution of the image.
	/// </summary>
	/// <value>the vertical resolution in dots per inch</value>
	public override float VerticalResolution => dpiY;
}
