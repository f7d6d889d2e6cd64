/*
 * Reverses row predictors on bytes pulled from an InflateStream and hands out the decoded data one
 * byte at a time. The buffer holds one row plus bytesPerPixel leading zero bytes. Each refill
 * decodes the next row in place over the previous one, so unread slots still hold the "up" values
 * while already-decoded slots to the left give the "left" values. Values of 10 or more read a
 * per-row PNG filter type byte. Predictor 2 runs a TIFF-style horizontal accumulation after the
 * copy.
 */
using System;

internal class PredictorBuffer
{
    public const int EndOfStream = -1;
    public const int WordSize = 0x20;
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

    public PredictorBuffer(InflateStream source, int predictor, int columns, int colors, int bitsPerComponent)
    {
        this.source = source;
        this.predictor = predictor;
        this.columns = columns;
        this.colors = colors;
        this.bitsPerComponent = bitsPerComponent;
        if (columns < 1)
        {
            throw new ArgumentOutOfRangeException("columns");
        }
        if (colors < 1)
        {
            throw new ArgumentOutOfRangeException("colors");
        }
        if (bitsPerComponent < 1 || bitsPerComponent > 16)
        {
            throw new ArgumentOutOfRangeException("bitsPerComponent");
        }
        checked
        {
            samplesPerRow = this.columns*this.colors;
            // Bytes are rounded up: 3 colours at 8 bits give (24+7)>>3 = 3. With 10 columns that
            // makes bufferLength 30+3 = 33. The checked block throws OverflowException on huge
            // dimensions.
            bytesPerPixel = (int) (((long) this.colors*this.bitsPerComponent + 7) >> 3);
            bufferLength = (int) ((((long) samplesPerRow*this.bitsPerComponent + 7) >> 3) + bytesPerPixel);
        }
        buffer = new byte[bufferLength];
        for (int index = 0; index < bufferLength; index++)
        {
            buffer[index] = 0;
        }
        // Starting at the end forces the first PeekByte or ReadByte to call FillBuffer.
        position = bufferLength;
    }

    public int PeekByte()
    {
        if (position >= bufferLength && !FillBuffer())
        {
            return EndOfStream;
        }
        return buffer[position];
    }

    public int ReadByte()
    {
        if (position >= bufferLength && !FillBuffer())
        {
            return EndOfStream;
        }
        return buffer[position++];
    }

    private bool FillBuffer()
    {
        // history is a sliding window over the previous row's bytes. After each shift,
        // history[bytesPerPixel] holds the old value at pos-bytesPerPixel, which is the up-left
        // byte.
        byte[] history = new byte[Math.Max(bytesPerPixel, colors) + 1];
        int filter;
        if (predictor < 10)
        {
            // Below 10, cases 11-14 cannot match, so the switch copies bytes unchanged.
            filter = predictor;
        }
        else
        {
            filter = source.ReadWindowByte();
            if (filter == -1)
            {
                return false;
            }
            // PNG filter types 0-4 map to 10-14, where 10 falls to the default raw copy.
            filter += 10;
        }

        for (int index = 0; index < bytesPerPixel + 1; index++)
        {
            history[index] = 0;
        }

        for (int pos = bytesPerPixel; pos < bufferLength; pos++)
        {
            for (int index = bytesPerPixel; index > 0; index--)
            {
                history[index] = history[index - 1];
            }
            // The previous row's byte is captured here before it is overwritten.
            history[0] = buffer[pos];

            int value = source.ReadWindowByte();
            if (value == -1)
            {
                // If the source ends mid-row, the partial row is kept and its tail still holds the
                // old row's bytes. An end before any byte means end of stream.
                if (pos > bytesPerPixel)
                {
                    break;
                }
                return false;
            }

            switch (filter)
            {
                case 11:
                    // Sub adds the left byte, which has already been decoded in this row, and the
                    // leading zeros act as left of the first pixel. The sum wraps: 250+10 gives 4.
                    buffer[pos] = (byte) (buffer[pos - bytesPerPixel] + value);
                    break;

                case 12:
                    // Up works because buffer[pos] still holds the previous row's value.
                    buffer[pos] = (byte) (buffer[pos] + value);
                    break;

                case 13:
                    // The average is taken in int before adding, so the sum of the two bytes
                    // cannot wrap.
                    buffer[pos] = (byte) (((buffer[pos - bytesPerPixel] + buffer[pos]) >> 1) + value);
                    break;

                case 14:
                {
                    int left = buffer[pos - bytesPerPixel];
                    int up = buffer[pos];
                    int upLeft = history[bytesPerPixel];
                    int estimate = left + up - upLeft;
                    int distanceLeft = Math.Abs(estimate - left);
                    int distanceUp = Math.Abs(estimate - up);
                    int distanceUpLeft = Math.Abs(estimate - upLeft);
                    // Ties prefer left, then up, then up-left. For left=10, up=20, upLeft=15 the
                    // estimate is 15, the distances are 5, 5 and 0, and upLeft wins.
                    if (distanceLeft <= distanceUp && distanceLeft <= distanceUpLeft)
                    {
                        buffer[pos] = (byte) (left + value);
                    }
                    else if (distanceUp <= distanceUpLeft)
                    {
                        buffer[pos] = (byte) (up + value);
                    }
                    else
                    {
                        buffer[pos] = (byte) (upLeft + value);
                    }
                    break;
                }

                default:
                    buffer[pos] = (byte) value;
                    break;
            }
        }

        if (predictor == 2)
        {
            if (bitsPerComponent == 1)
            {
                ulong bits = buffer[bytesPerPixel - 1];
                for (int pos = bytesPerPixel; pos < bufferLength; pos += 8)
                {
                    bits = (bits << 8) | buffer[pos];
                    buffer[pos] = (byte) (buffer[pos] ^ (bits >> colors));
                }
            }
            else if (bitsPerComponent == 8)
            {
                for (int pos = bytesPerPixel; pos < bufferLength; pos++)
                {
                    // This keeps a running sum per component from left to right. For the first
                    // pixel, the value colors bytes back is a leading zero. With one colour,
                    // deltas 5, 3, 255 become 5, 8, 7.
                    buffer[pos] += buffer[pos - colors];
                }
            }
            else
            {
                // history is reused here as each component's running sum, so it is reset to zero
                // for every row.
                for (int index = 0; index < colors + 1; index++)
                {
                    history[index] = 0;
                }
                // The mask keeps sums within the sample width: 4 bits give 0xF.
                ulong mask = (ulong) ((1 << bitsPerComponent) - 1);
                ulong outputBits = 0L;
                ulong inputBits = 0L;
                int inputCount = 0;
                int outputCount = 0;
                int readPos = bytesPerPixel;
                int writePos = bytesPerPixel;
                for (int column = 0; column < columns; column++)
                {
                    for (int component = 0; component < colors; component++)
                    {
                        if (inputCount < bitsPerComponent)
                        {
                            inputBits = (inputBits << 8) | (ulong) (buffer[readPos++] & 0xff);
                            inputCount += 8;
                        }
                        // The top unconsumed bitsPerComponent bits are added to that component's
                        // sum, wrapping within the mask.
                        history[component] = (byte) ((history[component] + (inputBits >> (inputCount - bitsPerComponent))) & mask);
                        inputCount -= bitsPerComponent;
                        outputBits = (outputBits << bitsPerComponent) | history[component];
                        outputCount += bitsPerComponent;
                        if (outputCount >= 8)
                        {
                            // Output consumes bits at the same rate as input, so writePos never
                            // passes readPos and the rewrite in place is safe.
                            buffer[writePos++] = (byte) (outputBits >> (outputCount - 8));
                            outputCount -= 8;
                        }
                    }
                }
                if (outputCount > 0)
                {
                    // The leftover output bits go into the high end of the final byte. The low
                    // bits are filled from the low bits of the last input byte.
                    buffer[writePos] = (byte) ((long) (outputBits << (8 - outputCount)) + ((long) inputBits & ((1 << (8 - outputCount)) - 1)));
                }
            }
        }

        // Reads resume after the leading zero bytes, at the first decoded byte of the row.
        position = bytesPerPixel;
        return true;
    }
}
