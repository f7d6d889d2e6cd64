/*
 * Undoes row prediction on bytes pulled from an InflateStream, one row at a time. Predictor values
 * of 10 or more read a per-row filter type byte and apply Sub, Up, Average or Paeth; predictor 2
 * applies horizontal differencing after the row is read. The buffer holds bytesPerPixel zero bytes
 * followed by one row, so the first pixel sees zero left neighbours, and the previous row stays in
 * place as the up row. ReadNextByte peeks and ReadPredictedByte consumes; both decode a new row
 * when the current one is used up.
 */
using System;

internal class PredictorFilter
{
	public const int EndOfData = -1;

	public const int DefaultBufferSize = 32;

	private InflateStream source;

	private int predictor;

	private int columns;

	private int colors;

	private int bitsPerComponent;

	private int samplesPerRow;

	private int bytesPerPixel;

	private int bufferLength;

	private byte[] buffer;

	private int position;

	public PredictorFilter(InflateStream source, int predictor, int columns, int colors, int bitsPerComponent)
	{
		this.source = source;
		this.predictor = predictor;
		this.columns = columns;
		this.colors = colors;
		this.bitsPerComponent = bitsPerComponent;
		if (columns <= 0)
		{
			throw new ArgumentOutOfRangeException("columns");
		}
		if (colors <= 0)
		{
			throw new ArgumentOutOfRangeException("colors");
		}
		if (bitsPerComponent <= 0)
		{
			throw new ArgumentOutOfRangeException("bitsPerComponent");
		}
		checked
		{
			samplesPerRow = this.columns * this.colors;
			// Counts round up to whole bytes: 4 columns, 3 colors and 8 bits give bytesPerPixel 3
			// and bufferLength 12 + 3 = 15.
			bytesPerPixel = this.colors * this.bitsPerComponent + 7 >> 3;
			bufferLength = (samplesPerRow * this.bitsPerComponent + 7 >> 3) + bytesPerPixel;
		}
		buffer = new byte[bufferLength];
		for (int i = 0; i < bufferLength; i++)
		{
			buffer[i] = 0;
		}
		// Starting at the end makes the first read decode a row.
		position = bufferLength;
	}

	public int ReadNextByte()
	{
		if (position < bufferLength || DecodeRow())
		{
			return buffer[position];
		}
		return EndOfData;
	}

	public int ReadPredictedByte()
	{
		if (position < bufferLength || DecodeRow())
		{
			return buffer[position++];
		}
		return EndOfData;
	}

	private bool DecodeRow()
	{
		// Shift register of up-row bytes: after each shift, history[bytesPerPixel] is the up byte
		// bytesPerPixel positions back, which Paeth uses as upLeft.
		byte[] history = new byte[Math.Max(bytesPerPixel, colors) + 1];
		int filterType;
		if (predictor < 10)
		{
			filterType = predictor;
		}
		else
		{
			filterType = source.ReadBufferedByte();
			if (filterType == -1)
			{
				return false;
			}
			// Maps the filter byte 0..4 to cases 10..14.
			filterType += 10;
		}

		for (int i = 0; i < bytesPerPixel + 1; i++)
		{
			history[i] = 0;
		}

		int index = bytesPerPixel;
		while (index < bufferLength)
		{
			for (int shift = bytesPerPixel; shift > 0; shift--)
			{
				history[shift] = history[shift - 1];
			}
			history[0] = buffer[index];

			int value = source.ReadBufferedByte();
			if (value == -1)
			{
				// End of input before any byte of the row ends the data. After a partial row, the
				// unread tail keeps the previous row's bytes.
				if (index <= bytesPerPixel)
				{
					return false;
				}
				break;
			}

			switch (filterType)
			{
				// The byte casts wrap modulo 256, matching the encoder's byte arithmetic.
				case 11:
					buffer[index] = (byte)(buffer[index - bytesPerPixel] + value);
					break;
				case 12:
					buffer[index] = (byte)(buffer[index] + value);
					break;
				case 13:
					// Average example: left 10 and up 21 give 15, plus the stored value.
					buffer[index] = (byte)((buffer[index - bytesPerPixel] + buffer[index] >> 1) + value);
					break;
				case 14:
				{
					int left = buffer[index - bytesPerPixel];
					int up = buffer[index];
					int upLeft = history[bytesPerPixel];
					// Example: left 10, up 20, upLeft 15 give estimate 15 and distances 5, 5, 0,
					// so upLeft is chosen. On ties, left is preferred over up.
					int estimate = left + up - upLeft;
					int distanceLeft = Math.Abs(estimate - left);
					int distanceUp = Math.Abs(estimate - up);
					int distanceUpLeft = Math.Abs(estimate - upLeft);
					if (distanceLeft > distanceUp || distanceLeft > distanceUpLeft)
					{
						if (distanceUp > distanceUpLeft)
						{
							buffer[index] = (byte)(upLeft + value);
						}
						else
						{
							buffer[index] = (byte)(up + value);
						}
					}
					else
					{
						buffer[index] = (byte)(left + value);
					}
					break;
				}
				default:
					buffer[index] = (byte)value;
					break;
			}
			index++;
		}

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
				// Each byte adds the byte one pixel to its left; the first pixel adds the zero
				// padding. With one color, 5 and 3 become 5 and 8.
				for (int i = bytesPerPixel; i < bufferLength; i++)
				{
					buffer[i] += buffer[i - colors];
				}
			}
			else
			{
				// Other depths unpack each component, keep a running sum per color in history
				// masked to bitsPerComponent bits, and pack the sums back in place.
				for (int i = 0; i < colors + 1; i++)
				{
					history[i] = 0;
				}
				ulong mask = (ulong)((1 << bitsPerComponent) - 1);
				ulong output = 0UL;
				ulong input = 0UL;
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
				if (outputBits > 0)
				{
					buffer[writeIndex++] = (byte)((long)(output << 8 - outputBits) + ((long)input & (1 << 8 - outputBits) - 1));
				}
			}
		}

		// Reading resumes past the leading padding.
		position = bytesPerPixel;
		return true;
	}
}
