/*
 * Decodes rows of predictor-encoded image data pulled byte by byte from a CcittFaxStream, and
 * hands them out through Peek and ReadByte. Each row is decoded into a buffer that still holds the
 * previous row, so PNG-style filters can read the byte above. A TIFF-style horizontal pass runs
 * afterwards when predictor is 2. Reading past the end of a row decodes the next one, and -1 means
 * no further row could be decoded.
 */
using System;

internal class ImageRowDecoder
{
	public const int EndOfStream = -1;
	public const int DefaultCapacity = 32;

	private CcittFaxStream stream;

	private int predictor;

	private int columns;

	private int colors;

	private int bitsPerComponent;

	private int valuesPerRow;

	private int bytesPerPixel;

	private int bufferLength;

	private byte[] buffer;

	private int position;

	public ImageRowDecoder(CcittFaxStream stream, int predictor, int columns, int colors, int bitsPerComponent)
	{
		this.stream = stream;
		this.predictor = predictor;
		this.columns = columns;
		this.colors = colors;
		this.bitsPerComponent = bitsPerComponent;
		valuesPerRow = this.columns * this.colors;
		// Whole bytes per pixel, rounded up; colors 3 at bitsPerComponent 8 gives 3.
		bytesPerPixel = (this.colors * this.bitsPerComponent + 7) >> 3;
		// Packed row size plus bytesPerPixel leading bytes that stay zero and act as the left
		// neighbour of the first pixel; 3 columns of 3 colors at 8 bits gives 9 + 3 = 12.
		bufferLength = ((valuesPerRow * this.bitsPerComponent + 7) >> 3) + bytesPerPixel;
		buffer = new byte[bufferLength];
		for (int i = 0; i < bufferLength; i++)
		{
			buffer[i] = 0;
		}
		// Starting at the end makes the first Peek or ReadByte decode a row.
		position = bufferLength;
	}

	public int Peek()
	{
		// Decodes when needed but leaves position unmoved.
		if (position >= bufferLength && !DecodeRow())
		{
			return -1;
		}
		return buffer[position];
	}

	public int ReadByte()
	{
		if (position >= bufferLength && !DecodeRow())
		{
			return -1;
		}
		return buffer[position++];
	}

	private bool DecodeRow()
	{
		byte[] history = new byte[Math.Max(bytesPerPixel, colors) + 1];
		int filter;
		// At 10 and above each row starts with a filter byte that is offset by 10, so byte 1
		// becomes case 11 (Sub) and byte 4 becomes 14 (Paeth); byte 0 and unknown values fall to
		// the raw default.
		if (predictor < 10)
		{
			filter = predictor;
		}
		else
		{
			filter = stream.ReadByte();
			if (filter == EndOfStream)
			{
				return false;
			}
			filter += 10;
		}
		for (int i = 0; i < bytesPerPixel + 1; i++)
		{
			history[i] = 0;
		}
		int index = bytesPerPixel;
		while (index < bufferLength)
		{
			// Sliding history by one keeps history[bytesPerPixel] as the byte above, one pixel
			// back, which is the up-left value for Paeth.
			for (int i = bytesPerPixel; i > 0; i--)
			{
				history[i] = history[i - 1];
			}
			// Before it is overwritten, buffer[index] still holds the previous row's byte.
			history[0] = buffer[index];
			int value = stream.ReadByte();
			if (value == EndOfStream)
			{
				// If the stream ends mid-row, the partial row is kept and later bytes stay from
				// the previous row; if it ends before any byte, no row is reported.
				if (index > bytesPerPixel)
				{
					break;
				}
				return false;
			}
			switch (filter)
			{
			case 11:
				buffer[index] = (byte)(buffer[index - bytesPerPixel] + value);
				break;
			case 12:
				buffer[index] = (byte)(buffer[index] + value);
				break;
			case 13:
				buffer[index] = (byte)(((buffer[index - bytesPerPixel] + buffer[index]) >> 1) + value);
				break;
			case 14:
				{
					int left = buffer[index - bytesPerPixel];
					int up = buffer[index];
					int upLeft = history[bytesPerPixel];
					// Paeth takes whichever neighbour is closest to left + up - upLeft, with ties
					// going to left and then to up.
					int estimate = left + up - upLeft;
					int distanceLeft = Math.Abs(estimate - left);
					int distanceUp = Math.Abs(estimate - up);
					int distanceUpLeft = Math.Abs(estimate - upLeft);
					if (distanceLeft <= distanceUp && distanceLeft <= distanceUpLeft)
					{
						buffer[index] = (byte)(left + value);
					}
					else if (distanceUp <= distanceUpLeft)
					{
						buffer[index] = (byte)(up + value);
					}
					else
					{
						buffer[index] = (byte)(upLeft + value);
					}
					break;
				}
			default:
				buffer[index] = (byte)value;
				break;
			}
			index++;
		}
		// Predictor 2 undoes horizontal differencing after the raw bytes are in place.
		if (predictor == 2)
		{
			if (bitsPerComponent == 1)
			{
				ulong bits = buffer[bytesPerPixel - 1];
				for (int i = bytesPerPixel; i < bufferLength; i += 8)
				{
					bits = bits << 8 | buffer[i];
					buffer[i] = (byte)(buffer[i] ^ bits >> colors);
				}
			}
			else if (bitsPerComponent == 8)
			{
				for (int i = bytesPerPixel; i < bufferLength; i++)
				{
					// At 8 bits, colors equals bytesPerPixel, so this adds the same component of
					// the pixel to the left.
					buffer[i] += buffer[i - colors];
				}
			}
			else
			{
				// Other depths unpack each component, keep a running sum per component masked to
				// bitsPerComponent bits, and repack the sums in place.
				for (int i = 0; i < colors + 1; i++)
				{
					history[i] = 0;
				}
				ulong mask = (ulong)((1 << bitsPerComponent) - 1);
				ulong output = 0;
				ulong input = 0;
				int inputBits = 0;
				int outputBits = 0;
				int readIndex = bytesPerPixel;
				int writeIndex = bytesPerPixel;
				for (int column = 0; column < columns; column++)
				{
					for (int component = 0; component < colors; component++)
					{
						if (inputBits < bitsPerComponent)
						{
							input = input << 8 | (ulong)(buffer[readIndex++] & 255);
							inputBits += 8;
						}
						history[component] = (byte)(history[component] + (input >> inputBits - bitsPerComponent) & mask);
						inputBits -= bitsPerComponent;
						output = output << bitsPerComponent | history[component];
						outputBits += bitsPerComponent;
						if (outputBits >= 8)
						{
							buffer[writeIndex++] = (byte)(output >> outputBits - 8);
							outputBits -= 8;
						}
					}
				}
				// Leftover output bits are shifted to the high end and padded with the unread low
				// bits of input.
				if (outputBits > 0)
				{
					buffer[writeIndex++] = (byte)((long)(output << 8 - outputBits) + ((long)input & (1 << 8 - outputBits) - 1));
				}
			}
		}
		position = bytesPerPixel;
		return true;
	}
}
