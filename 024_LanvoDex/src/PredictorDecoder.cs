// <summary>
// Reverses PNG and TIFF predictors on data read from a byte source,
// one decoded row at a time.
// </summary>
class PredictorDecoder
{
    public const int EndOfData = -1;
    public const int DefaultOffset = 32;
    private ByteSource dataSource;
    private int predictor;
    private int columns;
    private int colors;
    private int bitsPerComponent;
    private int samplesPerRow;
    private int bytesPerPixel;
    private int bufferLength;
    private byte[] decodedData;
    /// <summary>
    /// Index of the next byte to hand out. It equals bufferLength once the current row is used up,
    /// so the next read decodes another row.
    /// </summary>
    private int currPos;

    public PredictorDecoder(ByteSource source, int predictor, int columns, int colors, int bitsPerComponent)
    {
        dataSource = source;
        this.predictor = predictor;
        this.columns = columns;
        this.colors = colors;
        this.bitsPerComponent = bitsPerComponent;
        samplesPerRow = columns * colors;
        bytesPerPixel = (colors * bitsPerComponent + 7) >> 3;
        // One row of packed samples plus a leading pixel of zero bytes that stands left of the
        // first pixel. For example, 4 columns of 3 colors at 8 bits give 12 + 3 = 15, and 10
        // one-bit samples give 2 + 1 = 3.
        bufferLength = ((samplesPerRow * bitsPerComponent + 7) >> 3) + bytesPerPixel;
        decodedData = new byte[bufferLength];

        // clear memory
        for (int i = 0; i < decodedData.Length; i++)
            decodedData[i] = 0;

        // nothing has been read yet
        currPos = bufferLength;
    }

    /// <summary>
    /// Returns the next decoded byte without consuming it. A new row is decoded first when the
    /// buffer is spent, and EndOfData is returned when no row can be decoded.
    /// </summary>
    public int PeekByte()
    {
        if (currPos < bufferLength || decodeNextRow())
            return decodedData[currPos];
        return EndOfData;
    }

    public int ReadByte()
    {
        if (currPos < bufferLength || decodeNextRow())
            return decodedData[currPos++];
        return EndOfData;
    }

    #region ==== private methods ====

    // decode the next row into the buffer, behind the leading pixel of zeros
    private bool decodeNextRow()
    {
        // Serves two uses: first as a window over the previous row's last bytesPerPixel + 1 bytes
        // for paeth, later as one running sum per color for TIFF differencing; hence the larger
        // size plus one.
        byte[] history = new byte[System.Math.Max(bytesPerPixel, colors) + 1];
        int rowPredictor;

        if (predictor < 10)
        {
            // Below 10 the default case copies the row raw, and only predictor 2 is reversed
            // afterwards.
            rowPredictor = predictor;
        }
        else
        {
            // PNG rows start with their own predictor type
            if ((rowPredictor = dataSource.alry()) == -1)
                return false;
            // Maps PNG filter bytes 0 to 4 onto cases 10 to 14; 10 and any unknown value fall to
            // the default case.
            rowPredictor += 10;
        }

        for (int i = 0; i < bytesPerPixel + 1; i++)
            history[i] = 0;

        // decodedData still holds the previous row here, so decodedData[pos] is the byte above and
        // decodedData[pos - bytesPerPixel] is the already decoded byte to the left, which is zero
        // for the first pixel.
        for (int pos = bytesPerPixel; pos < bufferLength; pos++)
        {
            // keep the previous row's bytes of the last pixel
            for (int k = bytesPerPixel; k > 0; k--)
                history[k] = history[k - 1];
            // After the shift, history[bytesPerPixel] is the previous row's byte at pos -
            // bytesPerPixel, the upper-left neighbour.
            history[0] = decodedData[pos];

            int value = dataSource.alry();
            // If input ends after part of the row, the row is kept, with its remaining bytes left
            // over from the previous row; if it ends before any byte, there is no row.
            if (value == -1)
            {
                if (pos > bytesPerPixel)
                    break;
                return false;
            }

            switch (rowPredictor)
            {
                case 11: // sub
                    // Sums wrap modulo 256 through the byte cast.
                    decodedData[pos] = (byte)(decodedData[pos - bytesPerPixel] + value);
                    break;
                case 12: // up
                    decodedData[pos] = (byte)(decodedData[pos] + value);
                    break;
                case 13: // average
                    decodedData[pos] = (byte)(((decodedData[pos - bytesPerPixel] + decodedData[pos]) >> 1) + value);
                    break;
                case 14: // paeth
                    {
                        int left = decodedData[pos - bytesPerPixel];
                        int up = decodedData[pos];
                        int upperLeft = history[bytesPerPixel];
                        // Paeth picks the neighbour closest to left + up - upperLeft, preferring
                        // left, then up, on ties. For example, left 10, up 20 and upper-left 5
                        // give estimate 25 and distances 15, 5 and 20, so up is used.
                        int estimate = left + up - upperLeft;

                        int distLeft = estimate - left;
                        if (distLeft < 0)
                            distLeft = -distLeft;
                        int distUp = estimate - up;
                        if (distUp < 0)
                            distUp = -distUp;
                        int distUpperLeft = estimate - upperLeft;
                        if (distUpperLeft < 0)
                            distUpperLeft = -distUpperLeft;

                        if (distLeft <= distUp && distLeft <= distUpperLeft)
                            decodedData[pos] = (byte)(left + value);
                        else if (distUp <= distUpperLeft)
                            decodedData[pos] = (byte)(up + value);
                        else
                            decodedData[pos] = (byte)(upperLeft + value);
                    }
                    break;
                default: // none
                    decodedData[pos] = (byte)value;
                    break;
            }
        }

        if (predictor == 2)
        {
            // TIFF horizontal differencing
            if (bitsPerComponent == 1)
            {
                ulong bits = decodedData[bytesPerPixel - 1];
                for (int pos = bytesPerPixel; pos < bufferLength; pos += 8)
                {
                    bits = bits << 8 | decodedData[pos];
                    decodedData[pos] = (byte)(decodedData[pos] ^ bits >> colors);
                }
            }
            else if (bitsPerComponent == 8)
            {
                // Each byte adds the already restored byte one pixel earlier, so samples become
                // running sums per color; the first pixel adds the zero lead pixel.
                for (int pos = bytesPerPixel; pos < bufferLength; pos++)
                    decodedData[pos] += decodedData[pos - colors];
            }
            else
            {
                // Samples are unpacked, summed per color in history, masked to bitsPerComponent
                // bits and packed back in place. At 4 bits, sums 3 and 14 give 17, masked to 1.
                for (int k = 0; k < colors + 1; k++)
                    history[k] = 0;

                ulong mask = (ulong)((1 << bitsPerComponent) - 1);
                ulong output = 0;
                ulong input = 0;
                int inBits = 0;
                int outBits = 0;
                int readPos = bytesPerPixel;
                int writePos = bytesPerPixel;

                for (int col = 0; col < columns; col++)
                {
                    for (int k = 0; k < colors; k++)
                    {
                        if (inBits < bitsPerComponent)
                        {
                            input = input << 8 | (ulong)(decodedData[readPos++] & 255);
                            inBits += 8;
                        }
                        history[k] = (byte)(history[k] + (input >> inBits - bitsPerComponent) & mask);
                        inBits -= bitsPerComponent;
                        output = output << bitsPerComponent | history[k];
                        outBits += bitsPerComponent;
                        if (outBits >= 8)
                        {
                            decodedData[writePos++] = (byte)(output >> outBits - 8);
                            outBits -= 8;
                        }
                    }
                }

                if (outBits > 0)
                    decodedData[writePos++] = (byte)((long)(output << 8 - outBits) + ((long)input & (1 << 8 - outBits) - 1));
            }
        }

        // Reading resumes after the zero lead pixel, which stays zero because no branch writes
        // below bytesPerPixel.
        currPos = bytesPerPixel;
        return true;
    }

    #endregion
}
