/// <summary>
/// Undoes row prediction on a byte stream. Each Fill reads one row from source and reverses a
/// PNG-style filter: for predictor 10 and up, the row's first byte picks the filter, and for
/// predictor 2 it then undoes a horizontal difference. buffer keeps the decoded row so the next row
/// can use it as the row above. Its first bytesPerPixel bytes stay zero, so the first pixel's left
/// neighbour reads as zero. Peek and Read hand out bytes from position and call Fill once the row
/// is used up.
/// </summary>
internal class PredictorDecoder
{
	public const int EndOfData = -1;

	public const int WordBits = 32;

	private ByteSource source;

	private int predictor;

	private int columns;

	private int colors;

	private int bitsPerComponent;

	private int samplesPerRow;

	private int bytesPerPixel;

	private int bufferLength;

	private byte[] buffer;

	private int position;

	public PredictorDecoder(ByteSource source, int predictor, int columns, int colors, int bitsPerComponent)
	{
		this.source = source;
		this.predictor = predictor;
		this.columns = columns;
		this.colors = colors;
		this.bitsPerComponent = bitsPerComponent;
		checked
		{
			samplesPerRow = this.columns * this.colors;
			// Rounds bits per pixel up to whole bytes, e.g. 3 colors at 8 bits gives 3 and 1 color
			// at 4 bits gives 1; this is the byte distance to the left neighbour.
			bytesPerPixel = (this.colors * this.bitsPerComponent + 7) >> 3;
			// Row bytes plus the zero prefix; e.g. 10 columns, 3 colors, 8 bits: 30 + 3 = 33.
			bufferLength = ((samplesPerRow * this.bitsPerComponent + 7) >> 3) + bytesPerPixel;
		}
		buffer = new byte[bufferLength];
		int index = 0;
		while (true)
		{
			if (index >= bufferLength)
			{
				break;
			}
			buffer[index] = 0;
			index++;
		}
		// Starting at the end makes the first Peek or Read call Fill, and the zeroed buffer acts
		// as the row above the first row.
		position = bufferLength;
	}

	public int Peek()
	{
		if (position >= bufferLength && !Fill())
		{
			return EndOfData;
		}
		return buffer[position];
	}

	public int Read()
	{
		if (position >= bufferLength && !Fill())
		{
			return EndOfData;
		}
		return buffer[position++];
	}

	private bool Fill()
	{
		byte[] history = new byte[System.Math.Max(bytesPerPixel, colors) + 1];
		int filter;
		if (predictor < 10)
		{
			filter = predictor;
		}
		else
		{
			filter = source.Read();
			if (filter == -1)
			{
				return false;
			}
			// Filter bytes 0 to 4 become 10 to 14 to match the case labels; 10 falls to default
			// and copies the byte.
			filter += 10;
		}
		int index;
		for (index = 0; index < bytesPerPixel + 1; index++)
		{
			history[index] = 0;
		}
		index = bytesPerPixel;
		while (index < bufferLength)
		{
			// Shifting keeps recent bytes of the previous row, so history[bytesPerPixel] still
			// holds the up-left byte after buffer[index - bytesPerPixel] has been overwritten with
			// the current row.
			for (int shift = bytesPerPixel; shift > 0; shift--)
			{
				history[shift] = history[shift - 1];
			}
			history[0] = buffer[index];
			int value = source.Read();
			if (value == -1)
			{
				// A row cut short after its first data byte is still returned, with its tail left
				// from the previous row; a row with no data byte ends the stream.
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
				// The + binds before >>, so this adds the average (left + up) >> 1.
				buffer[index] = (byte)((buffer[index - bytesPerPixel] + buffer[index] >> 1) + value);
				break;
			case 14:
			{
				int left = buffer[index - bytesPerPixel];
				int up = buffer[index];
				int upLeft = history[bytesPerPixel];
				// Example: left 10, up 20, upLeft 15 gives estimate 15 and distances 5, 5, 0, so
				// upLeft is chosen; ties prefer left, then up.
				int estimate = left + up - upLeft;
				int distanceLeft = estimate - left;
				if (distanceLeft < 0)
				{
					distanceLeft = -distanceLeft;
				}
				int distanceUp = estimate - up;
				if (distanceUp < 0)
				{
					distanceUp = -distanceUp;
				}
				int distanceUpLeft = estimate - upLeft;
				if (distanceUpLeft < 0)
				{
					distanceUpLeft = -distanceUpLeft;
				}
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
		if (predictor == 2)
		{
			if (bitsPerComponent == 1)
			{
				ulong bits = buffer[bytesPerPixel - 1];
				for (index = bytesPerPixel; index < bufferLength; index += 8)
				{
					bits = bits << 8 | buffer[index];
					buffer[index] = (byte)(buffer[index] ^ bits >> colors);
				}
			}
			else if (bitsPerComponent == 8)
			{
				for (index = bytesPerPixel; index < bufferLength; index++)
				{
					// At 8 bits, colors equals bytesPerPixel, so each byte adds the same component
					// of the pixel to its left, and the first pixel adds the zero prefix.
					buffer[index] += buffer[index - colors];
				}
			}
			else
			{
				for (index = 0; index < colors + 1; index++)
				{
					history[index] = 0;
				}
				ulong mask = (ulong)((1 << bitsPerComponent) - 1);
				ulong output = 0uL;
				ulong input = 0uL;
				int inputBits = 0;
				int outputBits = 0;
				int readIndex = bytesPerPixel;
				int writeIndex = bytesPerPixel;
				for (index = 0; index < columns; index++)
				{
					for (int component = 0; component < colors; component++)
					{
						if (inputBits < bitsPerComponent)
						{
							input = input << 8 | (ulong)(buffer[readIndex++] & 255);
							inputBits += 8;
						}
						// Each sample is added to the running sum for its color and masked to
						// bitsPerComponent, then repacked in place; writing never passes reading
						// because both advance by the same bit count.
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
		// Reading resumes after the zero prefix.
		position = bytesPerPixel;
		return true;
	}
}
