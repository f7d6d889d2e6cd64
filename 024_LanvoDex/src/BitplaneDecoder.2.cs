/// <summary>
/// Reverses per-row prediction on a byte stream from ByteSource2 and hands the restored bytes out
/// one at a time. PeekByte and ReadByte share line and position: when position reaches rowBytes,
/// ReadNextLine decodes the next row in place over the previous one. A predictor of 10 or more
/// reads a PNG-style filter type (None, Sub, Up, Average, Paeth) before each row. Predictor 2
/// afterwards undoes TIFF horizontal differencing. Invalid constructor arguments make every read
/// return EndMarker.
/// </summary>
internal class BitplaneDecoder
{
    /// <summary>
    /// Returned by PeekByte and ReadByte once no further row can be decoded.
    /// </summary>
    public const int EndMarker = -1;
    /// <summary>
    /// Also sizes upLeft in ReadNextLine: 2 * 32 + 1 = 65 bytes covers pixelBytes + 1 at 32
    /// components of 16 bits.
    /// </summary>
    public const int MaxComponents = 32;
    private ByteSource2 source;
    private int predictor;
    private int width;
    private int components;
    private int bitsPerComponent;
    private int valuesPerRow;
    /// <summary>
    /// Bytes per whole pixel, rounded up (3 components of 8 bits give 3). It is also the width of
    /// the zero padding at the front of line, so the first pixel's left neighbour reads as zero.
    /// </summary>
    private int pixelBytes;
    private int rowBytes;
    /// <summary>
    /// Holds the last decoded row; while the next row is being decoded, each not yet overwritten
    /// byte serves as the "up" value.
    /// </summary>
    private byte[] line;
    /// <summary>
    /// Next byte to hand out; a value equal to rowBytes means the row is used up.
    /// </summary>
    private int position;
    private bool valid;
    public BitplaneDecoder(ByteSource2 source, int predictor, int width, int components, int bitsPerComponent)
    {
        this.source = source;
        this.predictor = predictor;
        this.width = width;
        this.components = components;
        this.bitsPerComponent = bitsPerComponent;
        // The size check uses long arithmetic so that width * components * bits cannot overflow
        // before the comparison.
        valid = width >= 0
            && components > 0 && components <= MaxComponents
            && bitsPerComponent > 0 && bitsPerComponent <= 16
            && (((long)width * components * bitsPerComponent + 7) >> 3) + ((components * bitsPerComponent + 7) >> 3) <= int.MaxValue;
        // With rowBytes 0, position 0 already counts as exhausted, and ReadNextLine returns false,
        // so reads yield EndMarker.
        if (!valid)
        {
            valuesPerRow = 0;
            pixelBytes = 0;
            rowBytes = 0;
            line = new byte[0];
            position = 0;
            return;
        }
        valuesPerRow = this.width * this.components;
        pixelBytes = this.components * this.bitsPerComponent + 7 >> 3;
        rowBytes = (valuesPerRow * this.bitsPerComponent + 7 >> 3) + pixelBytes;
        line = new byte[rowBytes];
        // Zeroing gives the first row an all-zero previous row and zero padding.
        int index = 0;
        while (true)
        {
            if (index >= rowBytes)
            {
                break;
            }
            line[index] = 0;
            index++;
        }
        // Forces the first read to decode a row.
        position = rowBytes;
    }
    public int PeekByte()
    {
        if (position >= rowBytes)
        {
            if (!ReadNextLine())
            {
                return EndMarker;
            }
        }
        return line[position];
    }
    public int ReadByte()
    {
        if (position >= rowBytes)
        {
            if (!ReadNextLine())
            {
                return EndMarker;
            }
        }
        return line[position++];
    }
    /// <summary>
    /// Returns false when the source has no data for a new row.
    /// </summary>
    private bool ReadNextLine()
    {
        if (!valid)
        {
            return false;
        }
        // Used as a shift register of previous-row bytes. After each shift, upLeft[pixelBytes]
        // holds the old byte one pixel to the left, i.e. the upper-left value.
        byte[] upLeft = new byte[MaxComponents * 2 + 1];
        int currentPredictor;
        if (predictor < 10)
        {
            currentPredictor = predictor;
        }
        else
        {
            // Filter types 0 to 4 map onto cases 10 to 14; any other type falls to the raw copy.
            int type = source.egx();
            if (type == -1)
            {
                return false;
            }
            currentPredictor = type + 10;
        }

        for (int i = 0; i < pixelBytes + 1; i++)
        {
            upLeft[i] = 0;
        }

        for (int i = pixelBytes; i < rowBytes; i++)
        {
            for (int j = pixelBytes; j > 0; j--)
            {
                upLeft[j] = upLeft[j - 1];
            }
            upLeft[0] = line[i];
            int value = source.egx();
            // If input ends mid-row after at least one byte, the partial row is kept and its tail
            // retains the previous row's bytes.
            if (value == -1)
            {
                if (i > pixelBytes)
                {
                    break;
                }
                return false;
            }
            switch (currentPredictor)
            {
                case 11:
                    // The byte cast wraps modulo 256: left 200 plus value 100 gives 44.
                    line[i] = (byte)(line[i - pixelBytes] + value);
                    break;
                case 12:
                    line[i] = (byte)(line[i] + value);
                    break;
                case 13:
                    // Floor of the average: left 5, up 8 gives 6 before adding value.
                    line[i] = (byte)(((line[i - pixelBytes] + line[i]) >> 1) + value);
                    break;
                case 14:
                    {
                        int left = line[i - pixelBytes];
                        int up = line[i];
                        int upperLeft = upLeft[pixelBytes];
                        // Example: left 10, up 20, upper-left 15 give estimate 15 and distances 5,
                        // 5, 0, so upper-left wins. Ties prefer left, then up.
                        int estimate = left + up - upperLeft;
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
                        int distanceUpperLeft = estimate - upperLeft;
                        if (distanceUpperLeft < 0)
                        {
                            distanceUpperLeft = -distanceUpperLeft;
                        }
                        if (distanceLeft <= distanceUp && distanceLeft <= distanceUpperLeft)
                        {
                            line[i] = (byte)(left + value);
                        }
                        else if (distanceUp <= distanceUpperLeft)
                        {
                            line[i] = (byte)(up + value);
                        }
                        else
                        {
                            line[i] = (byte)(upperLeft + value);
                        }
                        break;
                    }
                case 10:
                default:
                    line[i] = (byte)value;
                    break;
            }
        }

        // With predictor 2, the switch above did a raw copy; the differencing is undone here.
        if (predictor == 2)
        {
            if (bitsPerComponent == 1)
            {
                ulong bits = line[pixelBytes - 1];
                for (int i = pixelBytes; i < rowBytes; i += 8)
                {
                    bits = bits << 8 | line[i];
                    line[i] = (byte)(line[i] ^ bits >> components);
                }
            }
            else if (bitsPerComponent == 8)
            {
                // Each byte adds the same component one pixel earlier; the zero padding covers the
                // first pixel.
                for (int i = pixelBytes; i < rowBytes; i++)
                {
                    line[i] += line[i - components];
                }
            }
            else
            {
                // upLeft is reused as per-component running sums.
                for (int i = 0; i < components + 1; i++)
                {
                    upLeft[i] = 0;
                }
                // Keeps sums within the sample width; 4 bits give mask 15, so 9 + 10 wraps to 3.
                ulong mask = (ulong)((1 << bitsPerComponent) - 1);
                ulong inBuffer = 0;
                ulong outBuffer = 0;
                int inBits = 0;
                int outBits = 0;
                int readIndex = pixelBytes;
                int writeIndex = pixelBytes;
                for (int x = 0; x < width; x++)
                {
                    for (int k = 0; k < components; k++)
                    {
                        if (inBits < bitsPerComponent)
                        {
                            inBuffer = inBuffer << 8 | (ulong)(line[readIndex++] & 255);
                            inBits += 8;
                        }
                        // Takes the next unread bitsPerComponent bits from inBuffer and adds them
                        // to the component's running sum.
                        upLeft[k] = (byte)((upLeft[k] + (inBuffer >> inBits - bitsPerComponent)) & mask);
                        inBits -= bitsPerComponent;
                        // Restored samples are repacked; since they take the same bit count as
                        // they are read, writes never pass reads.
                        outBuffer = outBuffer << bitsPerComponent | upLeft[k];
                        outBits += bitsPerComponent;
                        if (outBits >= 8)
                        {
                            line[writeIndex++] = (byte)(outBuffer >> outBits - 8);
                            outBits -= 8;
                        }
                    }
                }
                if (outBits > 0)
                {
                    line[writeIndex++] = (byte)((long)(outBuffer << 8 - outBits) + ((long)inBuffer & (1 << 8 - outBits) - 1));
                }
            }
        }

        // Skips the padding so callers only see row data.
        position = pixelBytes;
        return true;
    }
}
