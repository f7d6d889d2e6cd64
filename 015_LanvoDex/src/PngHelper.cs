/*
 * Reconstructs, and in one case applies, PNG-style row filters on raw byte arrays. Public Unfilter
 * and UnfilterImage choose a FilterMethod delegate and pass it to a private loop, which walks
 * fixed-size input rows and writes each into a newly sized output array. UnfilterInterlaced works
 * differently: it reads a filter-type byte before each scanline, decodes that row in place with
 * the Unfilter* helpers, and gives each rebuilt row to the next one as its row above. The static
 * constructor binds the delegate fields once, before any member runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

internal partial class PngHelper
{
    /// <summary>
    /// Same numeric value as Type.None.
    /// </summary>
    private const byte NoFilter = 0;

    private static FilterMethod SubFilter;
    private static FilterMethod UpFilter;
    private static FilterMethod AverageFilter;
    private static FilterMethod PaethFilter;
    private static FilterMethod RowUnfilter;

    static PngHelper()
    {
        SubFilter = new FilterMethod(FilterSub);
        UpFilter = new FilterMethod(FilterUp);
        AverageFilter = new FilterMethod(FilterAverage);
        PaethFilter = new FilterMethod(FilterPaeth);
        RowUnfilter = new FilterMethod(UnfilterRow);
    }

    /// <summary>
    /// UnfilterRow casts a row's leading byte straight to this enum, so the members must keep the
    /// numeric order 0 to 4.
    /// </summary>
    internal enum Type
    {
        None,
        Sub,
        Up,
        Average,
        Paeth
    }

    /// <summary>
    /// Per-row worker: reads one row of rowSize bytes at input_offset and writes outputRowLength
    /// bytes at output_offset.
    /// </summary>
    private delegate void FilterMethod(byte[] input, long input_offset, int rowSize, byte[] output, long output_offset, int outputRowLength);

    public static byte[] Unfilter(byte[] data, int bytesPerPixel, Type filter)
    {
        if (data == null)
        {
            throw new ArgumentNullException("The data to be processed cannot be null");
        }
        if (bytesPerPixel <= 0)
        {
            throw new ArgumentException("", "bytesPerPixel is invalid");
        }
        switch (filter)
        {
            case Type.None:
                // No copy is made; the caller gets back the same array.
                return data;
            case Type.Sub:
                // Here the row size equals bytesPerPixel and filtering is true, so each output row
                // is one byte longer than its input row.
                return Unfilter(data, bytesPerPixel, SubFilter, true);
            case Type.Up:
                return Unfilter(data, bytesPerPixel, UpFilter, true);
            case Type.Average:
                return Unfilter(data, bytesPerPixel, AverageFilter, true);
            case Type.Paeth:
                return Unfilter(data, bytesPerPixel, PaethFilter, true);
            default:
                throw new ArgumentException("Invalid filter type: " + filter, "");
        }
    }

    public static byte[] UnfilterImage(byte[] data, int bytesPerPixel)
    {
        if (data == null)
        {
            throw new ArgumentNullException("The data to be processed cannot be null");
        }
        if (bytesPerPixel <= 0)
        {
            throw new ArgumentException("", "bytesPerPixel is invalid");
        }
        // Each input row is one filter-type byte plus bytesPerPixel data bytes, and filtering
        // false drops that byte from the output. For example, bytesPerPixel 4 gives rowSize 5 and
        // 4 output bytes per row.
        return Unfilter(data, bytesPerPixel + 1, RowUnfilter, false);
    }

    public static byte[] UnfilterInterlaced(byte[] data, int bitsPerComponent, int width, int components)
    {
        int div = 0;
        List<Byte> unfiltered = new List<byte>();
        byte[] inprecedingrow = null;
        byte[] inrow = null;
        int bytesPerRow = 0;
        int length = 0;
        // Bits per scanline rounded up to whole bytes: width 3, 8 bits, 3 components gives 72
        // bits, so 9 bytes; width 3, 1 bit, 1 component gives 3 bits, so 1 byte.
        bytesPerRow = width * bitsPerComponent * components;
        bytesPerRow = (int)Math.Ceiling(bytesPerRow / 8d);
        // Each scanline needs its type byte plus bytesPerRow bytes. A shorter tail is dropped, and
        // so is an empty array.
        while (data.Length - length >= bytesPerRow + 1)
        {
            div = data[length++] & 0xFF;
            inrow = new byte[bytesPerRow];
            Array.Copy(data, length, inrow, 0, inrow.Length);
            length += inrow.Length;
            // Type values above 4 fall through, so the row is appended unchanged.
            switch (div)
            {
                case 0:
                    break;
                case 1:
                    UnfilterSub(inrow, bitsPerComponent, components);
                    break;
                case 2:
                    UnfilterUp(inrow, inprecedingrow);
                    break;
                case 3:
                    UnfilterAverage(inrow, inprecedingrow, bitsPerComponent, components);
                    break;
                case 4:
                    UnfilterPaeth(inrow, inprecedingrow, bitsPerComponent, components);
                    break;
            }
            unfiltered.AddRange(inrow);
            // The next row is decoded against this row after reconstruction, not against its
            // filtered bytes.
            inprecedingrow = inrow;
        }
        return unfiltered.ToArray();
    }

    internal static void UnfilterSub(byte[] rowIn, int bitsPerComponent, int components)
    {
        int bytesPerPixel = 0;
        int left = 0;
        // Rounds up to at least one byte. With 3 components of 8 bits, a row [10,20,30,5,5,5]
        // becomes [10,20,30,15,25,35].
        bytesPerPixel = (int)Math.Ceiling(components * bitsPerComponent / 8d);
        // Left to right order matters because each byte adds a neighbour that has already been
        // rebuilt. Byte addition wraps modulo 256.
        for (int i = 0; i < rowIn.Length; i++)
        {
            left = i - bytesPerPixel;
            if (left >= 0)
            {
                rowIn[i] += rowIn[left];
            }
        }
    }

    internal static void UnfilterUp(byte[] rowIn, byte[] rowPrevious)
    {
        // The first scanline has no row above, and Up adds zero there.
        if (rowPrevious == null)
        {
            return;
        }
        for (int i = 0; i < rowIn.Length; i++)
        {
            rowIn[i] += rowPrevious[i];
        }
    }

    internal static void UnfilterAverage(byte[] rowIn, byte[] rowPrevious, int bitsPerComponent, int components)
    {
        int up = 0;
        int left = 0;
        int leftIndex = 0;
        int bytesPerPixel = 0;
        bytesPerPixel = (int)Math.Ceiling(components * bitsPerComponent / 8d);
        for (int column = 0; column < rowIn.Length; column++)
        {
            left = 0;
            up = 0;
            leftIndex = column - bytesPerPixel;
            if (leftIndex >= 0)
            {
                left = rowIn[leftIndex] & 0xFF;
            }
            if (rowPrevious != null)
            {
                up = rowPrevious[column] & 0xFF;
            }
            // Missing neighbours count as 0. With left 200 and up 101, floor(301/2) = 150 is
            // added, wrapping modulo 256.
            rowIn[column] += (byte)(Math.Floor((decimal)(left + up) / 2));
        }
    }

    internal static void UnfilterPaeth(byte[] rowIn, byte[] rowPrevious, int bitsPerComponent, int components)
    {
        int up = 0;
        int upperLeft = 0;
        int left = 0;
        int leftIndex = 0;
        int bytesPerPixel = 0;
        bytesPerPixel = (int)Math.Ceiling(components * bitsPerComponent / 8d);
        for (int column = 0; column < rowIn.Length; column++)
        {
            left = 0;
            up = 0;
            upperLeft = 0;
            leftIndex = column - bytesPerPixel;
            if (leftIndex >= 0)
            {
                left = rowIn[leftIndex] & 0xFF;
            }
            if (rowPrevious != null)
            {
                up = rowPrevious[column] & 0xFF;
                // Upper-left exists only when both the row above and a left neighbour exist;
                // otherwise it stays 0.
                if (leftIndex >= 0)
                {
                    upperLeft = rowPrevious[leftIndex] & 0xFF;
                }
            }
            rowIn[column] += (byte)PaethPredictor(left, up, upperLeft);
        }
    }

    /// <summary>
    /// Picks whichever of left (a), up (b) and upper-left (c) is closest to a+b-c, breaking ties in
    /// the order a, b, c. For a=50, b=60, c=40: p=70, distances 20, 10, 30, so 60 is returned.
    /// </summary>
    internal static int PaethPredictor(int a, int b, int c)
    {
        int p = a + b - c;
        int pa = 0;
        int pb = 0;
        int pc = 0;
        pa = Math.Abs(p - a);
        pb = Math.Abs(p - b);
        pc = Math.Abs(p - c);
        if (pa <= pb && pa <= pc)
        {
            return a;
        }
        if (pb <= pc)
        {
            return b;
        }
        return c;
    }

    private static byte[] Unfilter(byte[] data, int rowSize, FilterMethod filter, bool filtering)
    {
        long input = 0L;
        long length = 0L;
        long row_count = 0L;
        int row_length = 0;
        byte[] output = null;
        int output_offset = 0;
        length = data.Length;
        // Integer division: 10 bytes with rowSize 4 give 2 rows, and the loop below never touches
        // the last 2 bytes.
        row_count = length / rowSize;
        // When filtering, each row gains one leading type byte; otherwise the input's type byte is
        // dropped.
        row_length = filtering ? rowSize + 1 : rowSize - 1;
        output = new byte[row_count * row_length];
        output_offset = 0;
        while (input + rowSize <= length)
        {
            filter(data, input, rowSize, output, output_offset, row_length);
            output_offset += row_length;
            input += rowSize;
        }
        return output;
    }

    private static void FilterPaeth(byte[] input, long input_offset, int rowSize, byte[] output, long output_offset, int outputRowLength)
    {
        byte upper_left = 0;
        byte left = 0;
        byte up = 0;
        long upperOffset = 0;
        upperOffset = input_offset - rowSize;
        // Each output row begins with this fixed tag byte, which fills the extra slot that
        // filtering mode adds.
        output[output_offset] = 3;
        ++output_offset;
        for (int i = 0; i < rowSize; i++)
        {
            // Neighbours come from the unfiltered input. Up is the same position one rowSize
            // earlier, and missing neighbours are 0.
            left = i > 0 ? input[input_offset - 1L] : (byte)0;
            up = upperOffset >= 0L ? input[upperOffset] : (byte)0;
            upper_left = upperOffset >= 1L ? input[upperOffset - 1L] : (byte)0;
            // Subtraction wraps modulo 256, the reverse of the addition used when reconstructing.
            output[output_offset] = (byte)(input[input_offset] - PaethPredictor(left, up, upper_left));
            ++output_offset;
            ++input_offset;
            ++upperOffset;
        }
    }

    private static void UnfilterRow(byte[] input, long input_offset, int rowSize, byte[] output, long output_offset, int outputRowLength)
    {
        // The first byte of each row selects the filter, and the data starts one byte after it.
        Type filter = (Type)input[input_offset];
        switch (filter)
        {
            case Type.None:
                UnfilterNoneRow(input, input_offset + 1L, rowSize, output, output_offset, outputRowLength);
                return;
            case Type.Sub:
                UnfilterSubRow(input, input_offset + 1L, rowSize, output, output_offset, outputRowLength);
                return;
            case Type.Up:
                UnfilterUpRow(input, input_offset + 1L, rowSize, output, output_offset, outputRowLength);
                return;
            case Type.Average:
                UnfilterAverageRow(input, input_offset + 1L, rowSize, output, output_offset, outputRowLength);
                return;
            case Type.Paeth:
                UnfilterPaethRow(input, input_offset + 1L, rowSize, output, output_offset, outputRowLength);
                return;
            default:
                throw new ArgumentException("Invalid filter type: " + input[input_offset], "");
        }
    }

    private static void UnfilterNoneRow(byte[] input, long input_offset, int rowSize, byte[] output, long output_offset, int outputRowLength)
    {
        // Starting at 1 copies rowSize - 1 bytes, since rowSize includes the type byte.
        for (int i = 1; i < rowSize; i++)
        {
            output[output_offset] = input[input_offset];
            ++output_offset;
            ++input_offset;
        }
    }

    private static void UnfilterPaethRow(byte[] input, long input_offset, int rowSize, byte[] output, long output_offset, int outputRowLength)
    {
        byte upper_left = 0;
        byte left = 0;
        byte up = 0;
        long upperOffset = 0;
        upperOffset = input_offset - rowSize;
        for (int i = 0; i < rowSize; i++)
        {
            // Neighbours are read from the output buffer, which holds bytes that have already been
            // reconstructed; any neighbour out of range counts as 0.
            left = i > 0 ? output[input_offset - 1L] : (byte)0;
            up = upperOffset >= 0L ? output[upperOffset] : (byte)0;
            upper_left = upperOffset >= 1L ? output[upperOffset - 1L] : (byte)0;
            output[output_offset] = (byte)(input[input_offset] + PaethPredictor(left, up, upper_left));
            ++output_offset;
            ++input_offset;
            ++upperOffset;
        }
    }

    /// <summary>
    /// Byte arguments from FilterPaeth bind to this overload. The sums are computed as int, so
    /// a+b-c cannot wrap before the distances are compared.
    /// </summary>
    private static byte PaethPredictor(byte a, byte b, byte c)
    {
        int p = 0;
        int pa = 0;
        int pb = 0;
        int pc = 0;
        p = a + b - c;
        pa = Math.Abs(p - a);
        pb = Math.Abs(p - b);
        pc = Math.Abs(p - c);
        if (pa <= pb && pa <= pc)
        {
            return a;
        }
        if (pb <= pc)
        {
            return b;
        }
        return c;
    }
}
