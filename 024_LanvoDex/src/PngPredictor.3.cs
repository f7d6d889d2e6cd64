/*
 * Reverses, and for some types applies, PNG-style row prediction filters (None, Sub, Up, Average,
 * Paeth) over rows of bytes. ReadScanlines walks rows that each start with a filter byte, undoes
 * that filter in place against the previous decoded row, and appends the result.
 * DecodeWithFilterType and DecodeAdaptive instead pick one of the delegates cached in static
 * fields and hand it to ProcessRows. ProcessRows cuts the input into fixed-length rows and calls
 * the delegate once per row. The output row is one byte longer than the input row when encoding
 * and one byte shorter when decoding.
 */
using System;

using System.Collections.Generic;




internal partial class PngPredictor

{

    private const byte NoFilter = 0;



    /// <summary>
    /// Delegate instances are built once in the static constructor, so every ProcessRows call
    /// reuses the same object instead of allocating one per call.
    /// </summary>
    private static FilterRowDelegate SubEncoder;

    private static FilterRowDelegate UpEncoder;

    private static FilterRowDelegate AverageEncoder;

    private static FilterRowDelegate PaethEncoder;

    private static FilterRowDelegate AdaptiveDecoder;



    static PngPredictor()

    {

        SubEncoder = new FilterRowDelegate(EncodeSub);

        UpEncoder = new FilterRowDelegate(EncodeUp);

        AverageEncoder = new FilterRowDelegate(EncodeAverage);

        PaethEncoder = new FilterRowDelegate(EncodePaeth);

        AdaptiveDecoder = new FilterRowDelegate(DecodeRow);

    }



    /// <summary>
    /// Type.None returns the same array instance. Other types run ProcessRows with encode set, so
    /// each output row is columns+1 bytes, the type byte first. For example, columns 4 and 10 data
    /// bytes give 2 rows and 10 output bytes; the 2 leftover bytes are dropped.
    /// </summary>
    public static byte[] DecodeWithFilterType(byte[] data, int columns, Type type)

    {

        if (data == null)

            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));

        // A zero row length would make ProcessRows divide by zero.
        if (columns <= 0)

            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 14), LanvoDex.Actions.PdfNamedAction.b("", 14));

        FilterRowDelegate predictor = null;

        switch (type)

        {

            case Type.None:

                return data;

            case Type.Sub:

                predictor = SubEncoder;

                break;

            case Type.Up:

                predictor = UpEncoder;

                break;

            case Type.Average:

                predictor = AverageEncoder;

                break;

            case Type.Paeth:

                predictor = PaethEncoder;

                break;

            default:

                // Reached for integer values cast to Type that match no member.
                throw new ArgumentException(

                    LanvoDex.Actions.PdfNamedAction.b("", 14) + type, LanvoDex.Actions.PdfNamedAction.b("", 14));

        }

        return ProcessRows(data, columns, predictor, true);

    }



    /// <summary>
    /// Each input row is columns+1 bytes, and its first byte names that row's filter. For example,
    /// columns 3 and 9 bytes give rows of 4, 2 rows and 6 output bytes; the trailing byte is
    /// ignored.
    /// </summary>
    public static byte[] DecodeAdaptive(byte[] data, int columns)

    {

        if (data == null)

            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));

        if (columns <= 0)

            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8), LanvoDex.Actions.PdfNamedAction.b("", 8));

        return ProcessRows(data, columns + 1, AdaptiveDecoder, false);

    }



    /// <summary>
    /// Row length is rounded up from bits to whole bytes. For example, 5 columns of 3 colors at 8
    /// bits give 15 bytes, and 10 columns of 1 color at 1 bit give 10 bits, which rounds up to 2
    /// bytes.
    /// </summary>
    public static byte[] ReadScanlines(byte[] data, int colors, int columns, int bitsPerComponent)

    {

        List<byte> stream = new List<byte>();

        byte[] row = null;

        byte[] previousRow = null;

        int position = 0;

        int rowLength = columns * colors * bitsPerComponent;

        rowLength = (int)Math.Ceiling(rowLength / 8.0);

        // A row is read only when its filter byte and all its data bytes are present. Trailing
        // partial input is discarded, and empty input returns an empty array.
        while (data.Length - position >= rowLength + 1)

        {

            int filter = data[position++] & 255;

            row = new byte[rowLength];

            Array.Copy(data, position, row, 0, row.Length);

            position += row.Length;

            // Filter 0 and any unknown filter value leave the row unchanged, because there is no
            // default case.
            switch (filter)

            {

                case 1:

                    UndoSubFilter(row, colors, bitsPerComponent);

                    break;

                case 2:

                    UndoUpFilter(row, previousRow);

                    break;

                case 3:

                    UndoAverageFilter(row, previousRow, colors, bitsPerComponent);

                    break;

                case 4:

                    UndoPaethFilter(row, previousRow, colors, bitsPerComponent);

                    break;

            }

            stream.AddRange(row);

            // The decoded row, not the raw one, becomes the reference, so Up, Average and Paeth
            // predict from reconstructed bytes. The first row sees null, which is treated as
            // zeros.
            previousRow = row;

        }

        return stream.ToArray();

    }



    internal static void UndoSubFilter(byte[] row, int colors, int bitsPerComponent)

    {

        // Bytes per pixel, rounded up to at least one for sub-byte pixels. For example, 16 bits
        // and 3 colors give 6. Going left to right matters because row[left] is already decoded;
        // byte addition wraps modulo 256.
        int bpp = (int)Math.Ceiling(bitsPerComponent * colors / 8.0);

        for (int i = 0; i < row.Length; ++i)

        {

            int left = i - bpp;

            if (left >= 0)

                row[i] += row[left];

        }

    }



    internal static void UndoUpFilter(byte[] row, byte[] previousRow)

    {

        // With no previous row the Up prediction is zero, so the row stays as it is.
        if (previousRow == null)

            return;

        for (int index = 0; index < row.Length; ++index)

        {

            row[index] += previousRow[index];

        }

    }



    internal static void UndoAverageFilter(byte[] row, byte[] previousRow, int colors, int bitsPerComponent)

    {

        int left = 0;

        int up = 0;

        var bpp = (int)Math.Ceiling(bitsPerComponent * colors / 8.0);

        for (int i = 0; i < row.Length; ++i)

        {

            left = 0;

            up = 0;

            int leftIndex = i - bpp;

            if (leftIndex >= 0)

                left = row[leftIndex] & 255;

            if (previousRow != null)

                up = previousRow[i] & 255;

            // Floor of the mean of two non-negative values. For example, left 200 and up 101 give
            // 301/2 = 150.5, which becomes 150.
            row[i] += (byte)Math.Floor((decimal)(left + up) / new decimal(2));

        }

    }



    internal static void UndoPaethFilter(byte[] row, byte[] previousRow, int colors, int bitsPerComponent)

    {

        int left = 0;

        int up = 0;

        int upLeft = 0;

        var bpp = (int)Math.Ceiling(bitsPerComponent * colors / 8.0);

        for (int i = 0; i < row.Length; ++i)

        {

            left = 0;

            up = 0;

            upLeft = 0;

            int leftIndex = i - bpp;

            if (leftIndex >= 0)

                left = row[leftIndex] & 255;

            if (previousRow != null)

                up = previousRow[i] & 255;

            // The up-left neighbor counts only when both a left byte and a previous row exist;
            // otherwise it is zero.
            if (leftIndex >= 0 && previousRow != null)

                upLeft = previousRow[leftIndex] & 255;

            row[i] += (byte)PaethPredictor(left, up, upLeft);

        }

    }



    /// <summary>
    /// Picks the neighbor closest to left+up-upLeft, with ties going to left, then up. For example,
    /// left 10, up 20 and upLeft 15 give p=15, pa=5, pb=5 and pc=0, so the result is 15.
    /// </summary>
    internal static int PaethPredictor(int left, int up, int upLeft)

    {

        var p = left + up - upLeft;

        var pa = Math.Abs(p - left);

        var pb = Math.Abs(p - up);

        var pc = Math.Abs(p - upLeft);

        if (pa <= pb && pa <= pc)

            return left;

        if (pb <= pc)

            return up;

        return upLeft;

    }



    private static byte[] ProcessRows(byte[] data, int rowLength, FilterRowDelegate filter, bool encode)

    {

        long sourceIndex = 0;

        long length = data.Length;

        // Integer division drops any trailing partial row from both the loop and the output size.
        long rowCount = length / rowLength;

        // An encoded row gains a leading filter-type byte, and a decoded row loses it.
        int outputRowLength = encode ? rowLength + 1 : rowLength - 1;

        byte[] output = new byte[rowCount * outputRowLength];

        int outputIndex = 0;

        while (sourceIndex + rowLength <= length)

        {

            filter(data, sourceIndex, rowLength, output, outputIndex, outputRowLength);

            outputIndex += outputRowLength;

            sourceIndex += rowLength;

        }

        return output;

    }



    /// <summary>
    /// Writes the Paeth type byte, then one residual per byte: the data minus a prediction from the
    /// previous byte in the row and the same column of the row before (sourceIndex minus length).
    /// Subtraction wraps.
    /// </summary>
    private static void EncodePaeth(byte[] data, long sourceIndex, int length, byte[] output, long outputIndex, int outputLength)

    {

        long upIndex = sourceIndex - length;

        output[outputIndex] = (byte)Type.Paeth;

        outputIndex++;

        for (int c = 0; c < length; ++c)

        {

            byte left = c > 0 ? data[sourceIndex - 1] : (byte)0;

            byte up = upIndex < 0L ? (byte)0 : data[upIndex];

            byte upLeft = upIndex < 1L ? (byte)0 : data[upIndex - 1];

            output[outputIndex] = (byte)(data[sourceIndex] - PaethPredictor(left, up, upLeft));

            ++outputIndex;

            ++sourceIndex;

            ++upIndex;

        }

    }



    /// <summary>
    /// The row's first byte selects the helper. Helpers start one byte later but still receive the
    /// full length, type byte included.
    /// </summary>
    private static void DecodeRow(byte[] data, long sourceIndex, int length, byte[] output, long outputIndex, int outputLength)

    {

        Type type = (Type)data[sourceIndex];

        switch (type)

        {

            case Type.None:

                CopyRow(data, sourceIndex + 1, length, output, outputIndex, outputLength);

                return;

            case Type.Sub:

                DecodeSubRow(data, sourceIndex + 1, length, output, outputIndex, outputLength);

                return;

            case Type.Up:

                DecodeUpRow(data, sourceIndex + 1, length, output, outputIndex, outputLength);

                return;

            case Type.Average:

                DecodeAverageRow(data, sourceIndex + 1, length, output, outputIndex, outputLength);

                return;

            case Type.Paeth:

                DecodePaethRow(data, sourceIndex + 1, length, output, outputIndex, outputLength);

                return;

            default:

                // An unknown type byte aborts the whole decode, not just this row.
                throw new ArgumentException(

                    LanvoDex.Actions.PdfNamedAction.b("", 11) + data[sourceIndex],

                    LanvoDex.Actions.PdfNamedAction.b("", 11));

        }

    }



    private static void CopyRow(byte[] data, long sourceIndex, int length, byte[] output, long outputIndex, int outputLength)

    {

        // Starting at 1 copies length-1 bytes, which matches an output row without the type byte.
        for (int c = 1; c < length; ++c)

        {

            output[outputIndex] = data[sourceIndex];

            ++outputIndex;

            ++sourceIndex;

        }

    }



    /// <summary>
    /// Adds the Paeth prediction to each stored residual. Neighbors come from output rather than
    /// data, so predictions use bytes already reconstructed.
    /// </summary>
    private static void DecodePaethRow(byte[] data, long sourceIndex, int length, byte[] output, long outputIndex, int outputLength)

    {

        long upIndex = sourceIndex - length;

        for (int c = 0; c < length; ++c)

        {

            byte left = c > 0 ? output[sourceIndex - 1] : (byte)0;

            byte up = upIndex < 0L ? (byte)0 : output[upIndex];

            byte upLeft = upIndex < 1L ? (byte)0 : output[upIndex - 1];

            output[outputIndex] = (byte)(data[sourceIndex] + PaethPredictor(left, up, upLeft));

            ++outputIndex;

            ++sourceIndex;

            ++upIndex;

        }

    }



    /// <summary>
    /// Arguments of type byte bind to this overload. p is computed as an int, so it can be negative
    /// or above 255 before the distances are compared.
    /// </summary>
    private static byte PaethPredictor(byte left, byte up, byte upLeft)

    {

        int p = left + up - upLeft;

        var pa = Math.Abs(p - left);

        var pb = Math.Abs(p - up);

        var pc = Math.Abs(p - upLeft);

        if (pa <= pb && pa <= pc)

            return left;

        if (pb <= pc)

            return up;

        return upLeft;

    }



    /// <summary>
    /// Positions are long and row lengths are int; outputLength is passed along to each handler.
    /// </summary>
    private delegate void FilterRowDelegate(byte[] data, long sourceIndex, int length, byte[] output, long outputIndex, int outputLength);



    /// <summary>
    /// The numeric values match the filter-type byte at the start of each row; ReadScanlines tests
    /// the same numbers as literals.
    /// </summary>
    internal enum Type

    {

        None = 0,

        Sub = 1,

        Up = 2,

        Average = 3,

        Paeth = 4

    }

}
