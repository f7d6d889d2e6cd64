/*
 * Applies and undoes PNG-style per-row byte filters (None, Sub, Up, Average, Paeth) on raw byte
 * buffers. DecodeFilterType and SkipFilterByte choose a row delegate and pass it to ProcessRows,
 * which cuts the input into fixed-length rows and has the delegate write each row into one
 * preallocated output array. UnpackScanlines takes a separate path: it reads rows that each start
 * with a filter byte and rebuilds them in place, using the previous rebuilt row as the "above"
 * source. The delegates live in static fields that the static constructor creates once and all
 * calls share.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// Provides methods used to decode data from streams that are PNG-compliant.
/// </summary>
internal partial class PngUnfilter
{
    /// <summary>
    /// Declared but not read by any member here.
    /// </summary>
    private const byte DefaultFilterType = 0;
    private static RowFilterHandler subEncoder;
    private static RowFilterHandler upEncoder;
    private static RowFilterHandler averageEncoder;
    private static RowFilterHandler paethEncoder;
    private static RowFilterHandler rowDecoder;

    /// <summary>
    /// Builds each row delegate once, so every call reuses the same handler instances instead of
    /// allocating new ones.
    /// </summary>
    static PngUnfilter()
    {
        subEncoder = new RowFilterHandler(jbl);
        upEncoder = new RowFilterHandler(jbm);
        averageEncoder = new RowFilterHandler(jbn);
        paethEncoder = new RowFilterHandler(PaethEncodeRow);
        rowDecoder = new RowFilterHandler(DecodeRow);
    }

    /// <summary>
    /// Defines delegate.
    /// </summary>
    private delegate void RowFilterHandler(byte[] data, long inIndex, int inLength, byte[] result, long resIndex, int resLength);

    /// <summary>
    /// Defines algorithms employed for PNG decoding.
    /// </summary>
    internal enum Type
    {
        None = 0,
        Sub = 1,
        Up = 2,
        Average = 3,
        Paeth = 4,
    }

    /// <summary>
    /// Filters data using specific algorithm.
    /// </summary>
    /// <param name="data"> The data which is utilized.</param>
    /// <param name="length">The value defines data length.</param>
    /// <param name="type"> The desired algorithm.</param>
    /// <returns>Processed data.</returns>
    public static byte[] DecodeFilterType(byte[] data, int length, Type type)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }

        if (length <= 0)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1),
            LanvoDex.Actions.PdfNamedAction.b("", 1));
        }

        RowFilterHandler filter;

        switch (type)
        {
            case Type.None:
                return data;
            case Type.Sub:
                filter = subEncoder;
                break;
            case Type.Up:
                filter = upEncoder;
                break;
            case Type.Average:
                filter = averageEncoder;
                break;
            case Type.Paeth:
                filter = paethEncoder;
                break;
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1) + type.ToString(), LanvoDex.Actions.PdfNamedAction.b("", 1));
        }

        // The true flag makes ProcessRows size each output row as length + 1.
        return ProcessRows(data, length, filter, true);
    }

    /// <summary>
    /// Picks and uses the algorithm specific for data, based on the filter.
    /// </summary>
    /// <param name="data">The data which is processed.</param>
    /// <param name="length">The data length.</param>
    /// <returns>Processed data according to the filter.</returns>
    public static byte[] SkipFilterByte(byte[] data, int length)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        if (length <= 0)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 2),
            LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        // Each input row holds a leading filter byte, so the row length is length + 1, and
        // ProcessRows then shrinks each output row back to length. For example, with 10 bytes and
        // length 4, this gives 2 rows of 5 bytes in and 8 bytes out.
        return ProcessRows(data, length + 1, rowDecoder, false);
    }

    /// <summary>
    /// Picks and uses the algorithm specific for data, based on the filter, to the whole image.
    /// </summary>
    /// <param name="data">The data which is processed.</param>
    /// <param name="colors">The number of color components per pixel.</param>
    /// <param name="columns">The number of pixels in a row.</param>
    /// <param name="bitsPerComponent">Bits per color component.</param>
    /// <returns>Processed image data.</returns>
    public static byte[] UnpackScanlines(byte[] data,
    int colors,
    int columns,
    int bitsPerComponent)
    {
        List<byte> result = new List<byte>();
        byte[] row = null;
        byte[] previousRow = null;
        int index = 0;
        // Row width in bytes is rounded up from the bit count. For example, 10 columns × 3 colors
        // × 8 bits = 240 bits gives 30 bytes, while 10 columns × 1 color × 1 bit = 10 bits gives 2
        // bytes.
        int rowLength = columns * colors * bitsPerComponent;
        rowLength = (int)Math.Ceiling(rowLength / 8.0);

        // A row is processed only when its filter byte plus its full width remain, so shorter
        // trailing bytes are dropped.
        while (data.Length - index >= rowLength + 1)
        {
            int filter = data[index++] & 0xFF;
            row = new byte[rowLength];
            Array.Copy(data, index, row, 0, row.Length);
            index += row.Length;

            // Filter values outside 0–4 have no case, so such rows are kept exactly as stored.
            switch (filter)
            {
                case 0:
                    break;
                case 1:
                    ReconstructSubRow(row, colors, bitsPerComponent);
                    break;
                case 2:
                    AddRowInPlace(row, previousRow);
                    break;
                case 3:
                    ReconstructAverageRow(row, previousRow, colors, bitsPerComponent);
                    break;
                case 4:
                    ReconstructPaethPixels(row, previousRow, colors, bitsPerComponent);
                    break;
            }

            result.AddRange(row);
            // The next row's Up, Average and Paeth steps read this row after it has been rebuilt,
            // so rows must be handled in order.
            previousRow = row;
        }

        return result.ToArray();
    }

    internal static void ReconstructSubRow(byte[] row, int colors, int bitsPerComponent)
    {
        // The distance to the byte on the left is one whole pixel, never less than one byte. For
        // example, 8 bits × 3 colors gives 3, and 1 bit × 1 color gives ceil(0.125) = 1.
        int bytesPerPixel = (int)Math.Ceiling(bitsPerComponent * colors / 8.0);

        // The loop goes left to right and writes in place, so each addition uses left bytes that
        // are already rebuilt. Byte addition wraps modulo 256.
        for (int i = 0; i < row.Length; i++)
        {
            int leftIndex = i - bytesPerPixel;

            if (leftIndex >= 0)
            {
                row[i] += row[leftIndex];
            }
        }
    }

    internal static void AddRowInPlace(byte[] row, byte[] previousRow)
    {
        // For the first row there is no row above, so it is left unchanged, which matches adding
        // zeros.
        if (previousRow == null)
        {
            return;
        }

        for (int i = 0; i < row.Length; i++)
        {
            row[i] += previousRow[i];
        }
    }

    internal static void ReconstructAverageRow(byte[] row, byte[] previousRow, int colors, int bitsPerComponent)
    {
        int bytesPerPixel = (int)Math.Ceiling(bitsPerComponent * colors / 8.0);

        for (int i = 0; i < row.Length; i++)
        {
            // Missing neighbours count as zero. This covers bytes in the first pixel and every
            // byte of the first row.
            int left = 0;
            int above = 0;
            int leftIndex = i - bytesPerPixel;

            if (leftIndex >= 0)
            {
                left = row[leftIndex] & 0xFF;
            }

            if (previousRow != null)
            {
                above = previousRow[i] & 0xFF;
            }

            // The sum is taken in int before halving, so it cannot overflow. For example, left 200
            // and above 101 give 301 / 2 = 150.5, floored to 150, and the byte addition then
            // wraps.
            row[i] += (byte)Math.Floor((decimal)(left + above) / 2m);
        }
    }

    internal static void ReconstructPaethPixels(byte[] row, byte[] previousRow, int colors, int bitsPerComponent)
    {
        int bytesPerPixel = (int)Math.Ceiling(bitsPerComponent * colors / 8.0);

        for (int i = 0; i < row.Length; i++)
        {
            int left = 0;
            int above = 0;
            int upperLeft = 0;
            int leftIndex = i - bytesPerPixel;

            if (leftIndex >= 0)
            {
                left = row[leftIndex] & 0xFF;
            }

            if (previousRow != null)
            {
                above = previousRow[i] & 0xFF;
            }

            // The upper-left byte is read only when leftIndex is above zero and a previous row
            // exists; otherwise it stays zero.
            if (leftIndex > 0 && previousRow != null)
            {
                upperLeft = previousRow[leftIndex] & 0xFF;
            }

            row[i] += (byte)PaethPredictor(left, above, upperLeft);
        }
    }

    /// <summary>
    /// Predicts from the neighbour closest to left + above − upperLeft. Ties go to left first, then
    /// above. For example, left 10, above 20 and upperLeft 15 give an estimate of 15 and distances
    /// 5, 5 and 0, so 15 is returned.
    /// </summary>
    internal static int PaethPredictor(int left, int above, int upperLeft)
    {
        int estimate = left + above - upperLeft;
        int distanceLeft = Math.Abs(estimate - left);
        int distanceAbove = Math.Abs(estimate - above);
        int distanceUpperLeft = Math.Abs(estimate - upperLeft);

        if (distanceLeft <= distanceAbove && distanceLeft <= distanceUpperLeft)
        {
            return left;
        }

        if (distanceAbove <= distanceUpperLeft)
        {
            return above;
        }

        return upperLeft;
    }

    /// <summary>
    /// The encode flag decides the output row size: rowLength + 1 when encoding and rowLength − 1
    /// when decoding. The row count comes from integer division, so a partial last row is neither
    /// counted nor processed.
    /// </summary>
    private static byte[] ProcessRows(byte[] data, int rowLength, RowFilterHandler filter, bool encode)
    {
        long inIndex = 0;
        long dataLength = data.Length;
        long rowCount = dataLength / rowLength;
        int resultRowLength = encode ? rowLength + 1 : rowLength - 1;
        long resultLength = rowCount * resultRowLength;
        byte[] result = new byte[resultLength];
        int resIndex = 0;

        // The loop ends before the partial last row, which matches the array size computed from
        // rowCount.
        while (inIndex + rowLength <= dataLength)
        {
            filter(data, inIndex, rowLength, result, resIndex, resultRowLength);
            resIndex += resultRowLength;
            inIndex += rowLength;
        }

        return result;
    }

    private static void PaethEncodeRow(byte[] data, long inIndex, int inLength, byte[] result, long resIndex, int resLength)
    {
        // Points at the same column in the previous input row. On the first row it is negative, so
        // the "above" and "upper-left" values fall back to zero.
        long prevIndex = inIndex - inLength;
        // Writes a one-byte row tag before the inLength filtered bytes, which fills the extra
        // output byte reserved by ProcessRows.
        result[resIndex] = 3;
        resIndex++;

        for (int i = 0; i < inLength; i++)
        {
            byte left = i > 0 ? data[inIndex - 1] : (byte)0;
            byte above = prevIndex >= 0 ? data[prevIndex] : (byte)0;
            byte upperLeft = prevIndex >= 1 ? data[prevIndex - 1] : (byte)0;
            // Stores the difference from the Paeth prediction. The byte cast wraps the result
            // modulo 256.
            result[resIndex] = (byte)(data[inIndex] - PredictPaethByte(left, above, upperLeft));
            resIndex++;
            inIndex++;
            prevIndex++;
        }
    }

    private static void DecodeRow(byte[] data, long inIndex, int inLength, byte[] result, long resIndex, int resLength)
    {
        // The row's first byte selects the filter. Each handler is then given inIndex + 1 so that
        // it starts after that byte.
        Type type = (Type)data[inIndex];

        switch (type)
        {
            case Type.None:
                CopyRow(data, inIndex + 1, inLength, result, resIndex, resLength);
                return;
            case Type.Sub:
                jbr(data, inIndex + 1, inLength, result, resIndex, resLength);
                return;
            case Type.Up:
                jbs(data, inIndex + 1, inLength, result, resIndex, resLength);
                return;
            case Type.Average:
                jbk(data, inIndex + 1, inLength, result, resIndex, resLength);
                return;
            case Type.Paeth:
                PaethDecodeRow(data, inIndex + 1, inLength, result, resIndex, resLength);
                return;
            default:
                // Any filter byte outside 0–4 throws, so one bad row aborts the whole decode.
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6) + data[inIndex].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
    }

    private static void CopyRow(byte[] data, long inIndex, int inLength, byte[] result, long resIndex, int resLength)
    {
        // Starts at 1 because inLength counts the filter byte, so exactly inLength − 1 data bytes
        // are copied.
        for (int i = 1; i < inLength; i++)
        {
            result[resIndex] = data[inIndex];
            resIndex++;
            inIndex++;
        }
    }

    private static void PaethDecodeRow(byte[] data, long inIndex, int inLength, byte[] result, long resIndex, int resLength)
    {
        // Sets the column offset into the previous row before the loop. Like the encoder, it
        // yields zero neighbours for the first row.
        long prevIndex = inIndex - inLength;

        for (int i = 0; i < inLength; i++)
        {
            byte left = i > 0 ? result[inIndex - 1] : (byte)0;
            byte above = prevIndex >= 0 ? result[prevIndex] : (byte)0;
            byte upperLeft = prevIndex >= 1 ? result[prevIndex - 1] : (byte)0;
            // Adds the prediction back to the stored difference, which reverses the subtraction in
            // PaethEncodeRow modulo 256.
            result[resIndex] = (byte)(data[inIndex] + PredictPaethByte(left, above, upperLeft));
            resIndex++;
            inIndex++;
            prevIndex++;
        }
    }

    /// <summary>
    /// Uses the same selection and tie order as PaethPredictor but takes and returns bytes. The
    /// estimate is computed in int, so it may fall below 0 or above 255 without wrapping.
    /// </summary>
    private static byte PredictPaethByte(byte left, byte above, byte upperLeft)
    {
        int estimate = left + above - upperLeft;
        int distanceLeft = Math.Abs(estimate - left);
        int distanceAbove = Math.Abs(estimate - above);
        int distanceUpperLeft = Math.Abs(estimate - upperLeft);

        if (distanceLeft <= distanceAbove && distanceLeft <= distanceUpperLeft)
        {
            return left;
        }

        if (distanceAbove <= distanceUpperLeft)
        {
            return above;
        }

        return upperLeft;
    }
}
