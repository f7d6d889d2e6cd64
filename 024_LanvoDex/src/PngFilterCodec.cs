/*
 * Implements PNG-style per-row filtering of byte buffers, where each filtered row starts with a
 * filter-type byte (0 None, 1 Sub, 2 Up, 3 Average, 4 Paeth). ExtractScanlines rebuilds rows in
 * place, using a pixel stride derived from colors and bits per component, and uses each rebuilt
 * row as the row above for the next one. UnfilterScanline and UnfilterPasses instead go through
 * ProcessRows, which walks fixed-size input rows and calls one RowFilterDelegate per row. The
 * delegates are bound once in the static constructor, and both Paeth paths use the same
 * nearest-neighbour predictor.
 */
using System;
using System.Collections.Generic;


internal partial class PngFilterCodec
{
    /// <summary>
    /// The numeric values equal the filter-type bytes defined by the PNG standard, which
    /// ExtractScanlines also matches as literals 0 to 4.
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
    /// Processes one row: reads rowLength bytes of source from sourceOffset and writes
    /// outputRowLength bytes of destination from destinationOffset. ProcessRows advances both
    /// offsets between calls.
    /// </summary>
    private delegate void RowFilterDelegate(byte[] source, long sourceOffset, int rowLength, byte[] destination, long destinationOffset, int outputRowLength);

    private const byte NoFilter = 0;
    private static RowFilterDelegate subFilter;
    private static RowFilterDelegate upFilter;
    private static RowFilterDelegate averageFilter;
    private static RowFilterDelegate paethFilter;
    private static RowFilterDelegate rowUnfilter;

    /// <summary>
    /// Type.None returns the caller's own array rather than a copy. Any other value selects a
    /// delegate, and an undefined enum value throws. Passing true to ProcessRows makes each output
    /// row one byte longer than rowLength.
    /// </summary>
    public static byte[] UnfilterScanline(byte[] data, int rowLength, Type filterType)
    {
        RowFilterDelegate filter = null;
        Type selectedType = default(Type);
        int key = 3;

        if (data == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(spr45.kmk, key));
        if (rowLength <= 0)
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(spr45.kmk, key), LanvoDex.Actions.PdfNamedAction.b(spr45.kmk, key));

        selectedType = filterType;
        switch (filterType)
        {
            case Type.None:
                return data;
            case Type.Sub:
                filter = subFilter;
                break;
            case Type.Up:
                filter = upFilter;
                break;
            case Type.Average:
                filter = averageFilter;
                break;
            case Type.Paeth:
                filter = paethFilter;
                break;
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(spr45.kmk, key) + selectedType.ToString(), LanvoDex.Actions.PdfNamedAction.b(spr45.kmk, key));
        }

        // The delegates used here are set by the static constructor, which runs before this first
        // static access.
        return ProcessRows(data, rowLength, filter, true);
    }

    /// <summary>
    /// rowLength counts data bytes only, so each input row spans rowLength + 1 bytes including its
    /// leading type byte. For example, rowLength 3 reads 4-byte rows and writes 3-byte rows.
    /// </summary>
    public static byte[] UnfilterPasses(byte[] data, int rowLength)
    {
        if (data == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(spr45.kmk, 8));

        if (rowLength <= 0)
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(spr45.kmk, 8), LanvoDex.Actions.PdfNamedAction.b(spr45.kmk, 8));

        return ProcessRows(data, rowLength + 1, rowUnfilter, false);
    }

    public static byte[] ExtractScanlines(byte[] data, int colors, int width, int bitsPerComponent)
    {
        int filterByte = default(int);
        List<byte> output = new List<byte>();
        byte[] currentRow = null;
        byte[] previousRow = null;
        int position = 0;
        // Bits per row are rounded up to whole bytes. For example, width 10, colors 3 and 8 bits
        // give 240 bits, or 30 bytes, so each stored row takes 31 bytes with its tag.
        int rowSize = width * colors * bitsPerComponent;
        rowSize = (int)System.Math.Ceiling((double)rowSize / 8.0);

        // Stops once fewer than a full tagged row remains, so trailing partial data is dropped
        // rather than raising an error.
        while (data.Length - position >= rowSize + 1)
        {
            int rowFilter = (data[position++] & 0xff);

            currentRow = new byte[rowSize];
            System.Array.Copy(data, position, currentRow, 0, currentRow.Length);
            position += currentRow.Length;

            filterByte = rowFilter;
            switch (filterByte)
            {
                case 0:
                    {
                        output.AddRange(currentRow);
                        // previousRow always refers to the row after reconstruction. On the first
                        // row it is still null, which the helpers treat as an all-zero row above.
                        previousRow = currentRow;
                        break;
                    }
                case 1:
                    {
                        AddRowAbove(currentRow, colors, bitsPerComponent);
                        output.AddRange(currentRow);
                        previousRow = currentRow;
                        break;
                    }
                case 2:
                    {
                        AddBytes(currentRow, previousRow);
                        output.AddRange(currentRow);
                        previousRow = currentRow;
                        break;
                    }
                case 3:
                    {
                        UnfilterAverageRows(currentRow, previousRow, colors, bitsPerComponent);
                        output.AddRange(currentRow);
                        previousRow = currentRow;
                        break;
                    }
                case 4:
                    {
                        UnfilterPaethRows(currentRow, previousRow, colors, bitsPerComponent);
                        output.AddRange(currentRow);
                        previousRow = currentRow;
                        break;
                    }
                // An unrecognised filter byte passes the row through unchanged instead of failing.
                default:
                    {
                        output.AddRange(currentRow);
                        previousRow = currentRow;
                        break;
                    }
            }
        }

        return output.ToArray();
    }

    /// <summary>
    /// Adds the byte one pixel stride to the left, working left to right, so each addition uses an
    /// already-rebuilt value. The first stride of bytes has no left neighbour and is left as is.
    /// Sums are truncated to a byte.
    /// </summary>
    internal static void AddRowAbove(byte[] row, int colors, int bitsPerComponent)
    {
        // Stride in whole bytes, never below 1 for positive inputs. For example, 3 colors at 8
        // bits give 3, and 1 color at 1 bit gives ceil(1/8) = 1.
        int bytesPerPixel = (int)System.Math.Ceiling((double)(bitsPerComponent * colors) / 8.0);
        int index = 0;
        for (; index < row.Length; index++)
        {
            int leftIndex = index - bytesPerPixel;
            if (leftIndex >= 0)
            {
                row[index] += row[leftIndex];
            }
        }
    }

    /// <summary>
    /// Adds the byte directly above. With a null previousRow the row is unchanged. A non-null
    /// previousRow must be at least as long as row.
    /// </summary>
    internal static void AddBytes(byte[] row, byte[] previousRow)
    {
        int index = 0;
        for (; index < row.Length; index++)
        {
            if (previousRow != null)
            {
                row[index] += previousRow[index];
            }
        }
    }

    /// <summary>
    /// Adds the floor of the mean of the left and upper bytes. For example, left 200 and up 101
    /// give 150. Missing neighbours count as 0, and the sum is truncated to a byte.
    /// </summary>
    internal static void UnfilterAverageRows(byte[] row, byte[] previousRow, int colors, int bitsPerComponent)
    {
        int bytesPerPixel = (int)System.Math.Ceiling((double)(bitsPerComponent * colors) / 8.0);

        for (int index = 0; index < row.Length; index++)
        {
            int left = 0;
            int up = 0;
            int leftIndex = index - bytesPerPixel;
            if (leftIndex >= 0)
            {
                left = (row[leftIndex] & 0xFF);
            }

            if (previousRow != null)
            {
                up = (previousRow[index] & 0xFF);
            }

            row[index] += (byte)(System.Math.Floor((decimal)(left + up) / 2));
        }
    }

    /// <summary>
    /// upLeft is only read when a left neighbour exists, so the first stride of bytes predicts from
    /// up alone with left and upLeft taken as 0.
    /// </summary>
    internal static void UnfilterPaethRows(byte[] row, byte[] previousRow, int colors, int bitsPerComponent)
    {
        int bytesPerPixel = (int)System.Math.Ceiling((double)(bitsPerComponent * colors) / 8.0);

        for (int index = 0; index < row.Length; index++)
        {
            int left = 0;
            int up = 0;
            int upLeft = 0;
            int leftIndex = index - bytesPerPixel;
            if (leftIndex >= 0)
            {
                left = (row[leftIndex] & 0xFF);
                if (previousRow != null)
                {
                    upLeft = (previousRow[leftIndex] & 0xFF);
                }
            }

            if (previousRow != null)
            {
                up = (previousRow[index] & 0xFF);
            }

            row[index] += (byte)PaethPredictor(left, up, upLeft);
        }
    }

    /// <summary>
    /// Estimates left + up - upLeft and returns whichever input lies closest to it, with ties going
    /// to left, then up, then upLeft. For example, left 10, up 20 and upLeft 15 give estimate 15
    /// and distances 5, 5 and 0, so 15 is returned.
    /// </summary>
    internal static int PaethPredictor(int left, int up, int upLeft)
    {
        int estimate = left + up - upLeft;

        int leftDistance = Math.Abs(estimate - left);
        int upDistance = Math.Abs(estimate - up);
        int upLeftDistance = Math.Abs(estimate - upLeft);

        if (leftDistance <= upDistance && leftDistance <= upLeftDistance)
        {
            return left;
        }
        else if (upDistance <= upLeftDistance)
        {
            return up;
        }
        else
        {
            return upLeft;
        }
    }

    private static byte[] ProcessRows(byte[] data, int rowLength, RowFilterDelegate filter, bool encode)
    {
        int outputRowLength = default(int);
        byte[] result = default(byte[]);
        int outputOffset = default(int);

        // The integer division drops a trailing partial row. For example, 9 bytes with rowLength 4
        // give 2 rows, and the last byte is ignored.
        long inputOffset = 0, inputLength = data.Length, rowCount = inputLength / rowLength;

        int baseLength, adjustment;
        long resultLength;
        baseLength = rowLength;
        if (encode)
        {
            adjustment = -1;
        }
        else
        {
            adjustment = 1;
        }

        // Encoding adds one output byte per row for the tag, and decoding removes it. For example,
        // rowLength 4 when decoding gives 3-byte output rows.
        outputRowLength = baseLength - adjustment;
        resultLength = rowCount * outputRowLength;

        long size = resultLength;
        result = new byte[size];

        outputOffset = 0;

        // Uses the same bound as rowCount, so the loop never writes beyond the rowCount *
        // outputRowLength bytes allocated.
        while (inputOffset + rowLength <= inputLength)
        {
            filter(data, inputOffset, rowLength, result, outputOffset, outputRowLength);
            outputOffset += outputRowLength;
            inputOffset += rowLength;
        }

        return result;
    }

    private static void FilterPaeth(byte[] source, long sourceOffset, int rowLength, byte[] destination, long destinationOffset, int outputRowLength)
    {
        // Points at the same column in the preceding input row. On the first row it is negative,
        // so up and upLeft stay 0.
        long upIndex = sourceOffset - rowLength;

        destination[destinationOffset] = (byte)Type.Average;
        destinationOffset++;

        for (int index = 0; index < rowLength; index++)
        {
            byte left = 0, up = 0, upLeft = 0;

            if (index > 0)
            {
                left = (source[sourceOffset - 1]);
            }

            if (upIndex >= 0)
            {
                up = (source[upIndex]);
            }

            if (upIndex >= 1)
            {
                upLeft = (source[upIndex - 1]);
            }
            // Stores the difference from the predictor, truncated to a byte. Because all three
            // neighbours are bytes here, the byte overload of PaethPredictor is chosen.
            destination[destinationOffset] = (byte)(source[sourceOffset] - PaethPredictor(left, up, upLeft));
            destinationOffset++;
            sourceOffset++;
            upIndex++;
        }
    }

    /// <summary>
    /// rowLength includes the leading type byte, which is read here and skipped by passing
    /// sourceOffset + 1 to the handler. A byte outside 0 to 4 throws.
    /// </summary>
    private static void UnfilterRow(byte[] source, long sourceOffset, int rowLength, byte[] destination, long destinationOffset, int outputRowLength)
    {
        Type rowType = (Type)source[sourceOffset];

        switch (rowType)
        {
            case Type.None:
                UnfilterNone(source, sourceOffset + 1, rowLength, destination, destinationOffset, outputRowLength);
                return;
            case Type.Sub:
                kkv(source, sourceOffset + 1, rowLength, destination, destinationOffset, outputRowLength);
                return;
            case Type.Up:
                kkw(source, sourceOffset + 1, rowLength, destination, destinationOffset, outputRowLength);
                return;
            case Type.Average:
                kko(source, sourceOffset + 1, rowLength, destination, destinationOffset, outputRowLength);
                return;
            case Type.Paeth:
                UnfilterPaeth(source, sourceOffset + 1, rowLength, destination, destinationOffset, outputRowLength);
                return;
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(spr45.kmk, 12) + Convert.ToString(source[sourceOffset]), LanvoDex.Actions.PdfNamedAction.b(spr45.kmk, 12));
        }
    }

    private static void UnfilterNone(byte[] source, long sourceOffset, int rowLength, byte[] destination, long destinationOffset, int outputRowLength)
    {
        // Starts at 1 because rowLength counts the tag byte, so exactly rowLength - 1 data bytes
        // are copied.
        int index = 1;
        for (; index < rowLength; index++)
        {
            destination[destinationOffset] = source[sourceOffset];
            destinationOffset++;
            sourceOffset++;
        }
    }

    private static void UnfilterPaeth(byte[] source, long sourceOffset, int rowLength, byte[] destination, long destinationOffset, int outputRowLength)
    {

        long upIndex = sourceOffset - rowLength;

        for (int index = 0; index < rowLength; index++)
        {
            byte left = 0, up = 0, upLeft = 0;

            if (index > 0)
            {
                left = (destination[sourceOffset - 1]);
            }

            if (upIndex >= 0)
            {
                up = (destination[upIndex]);
            }

            if (upIndex >= 1)
            {
                upLeft = (destination[upIndex - 1]);
            }

            // Adds the predictor to the stored difference, truncating the sum to a byte.
            destination[destinationOffset] = (byte)(source[sourceOffset] + PaethPredictor(left, up, upLeft));
            destinationOffset++;
            sourceOffset++;
            upIndex++;
        }
    }

    /// <summary>
    /// Same selection rule as the int overload. The result is always one of its three inputs, so it
    /// fits in a byte without clamping.
    /// </summary>
    private static byte PaethPredictor(byte left, byte up, byte upLeft)
    {
        int estimate = left + up - upLeft;

        int leftDistance = Math.Abs(estimate - left);
        int upDistance = Math.Abs(estimate - up);
        int upLeftDistance = Math.Abs(estimate - upLeft);

        if (leftDistance <= upDistance && leftDistance <= upLeftDistance)
        {
            return left;
        }
        else if (upDistance <= upLeftDistance)
        {
            return up;
        }
        else
        {
            return upLeft;
        }
    }

    /// <summary>
    /// Binds each RowFilterDelegate once, and every public entry point reads these fields
    /// afterwards.
    /// </summary>
    static PngFilterCodec()
    {
        subFilter = new RowFilterDelegate(kkp);
        upFilter = new RowFilterDelegate(kkq);
        averageFilter = new RowFilterDelegate(kkr);
        paethFilter = new RowFilterDelegate(FilterPaeth);
        rowUnfilter = new RowFilterDelegate(UnfilterRow);
    }
}
