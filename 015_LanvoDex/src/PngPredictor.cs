/*
 * Applies PNG-style row prediction (filter types None, Sub, Up, Average and Paeth) to raw byte
 * arrays. DecodeWithFilterType and DecodeRows both go through ProcessRows, which cuts the input
 * into fixed-length rows and hands each one to a cached FilterRowMethod delegate that writes into
 * a single preallocated output array. With encode set, each row gains one leading filter-type
 * byte; otherwise each row loses that byte, which DecodeRow reads to choose the per-row routine.
 * DecodeImage is a separate path: it walks records made of a filter byte plus a packed row, undoes
 * each filter in place against the previous row, and joins the rows together.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class PngPredictor
{
    /// <summary>
    /// Delegates built once in the static constructor and reused by every call to
    /// DecodeWithFilterType and DecodeRows.
    /// </summary>
    private static PngPredictor.FilterRowMethod subEncoder;
    private static PngPredictor.FilterRowMethod upEncoder;
    private static PngPredictor.FilterRowMethod averageEncoder;
    private static PngPredictor.FilterRowMethod paethEncoder;
    private static PngPredictor.FilterRowMethod rowDecoder;

    static PngPredictor()
    {
        subEncoder = new PngPredictor.FilterRowMethod(EncodeSubRow);
        upEncoder = new PngPredictor.FilterRowMethod(EncodeUpRow);
        averageEncoder = new PngPredictor.FilterRowMethod(EncodeAverageRow);
        paethEncoder = new PngPredictor.FilterRowMethod(EncodePaethRow);
        rowDecoder = new PngPredictor.FilterRowMethod(DecodeRow);
    }

    /// <summary>
    /// Runs the row routine for the chosen type over rows of colors bytes, with encode set, so each
    /// output row is colors + 1 bytes and starts with its type byte.
    /// </summary>
    public static byte[] DecodeWithFilterType(
      byte[] data,
      int colors,
      PngPredictor.Type type)
    {
        // Null data throws ArgumentNullException, and a colors value of zero or less throws
        // ArgumentException, before any row is touched.
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        if (colors <= 0)
            throw new ArgumentException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
        switch (type)
        {
            case PngPredictor.Type.None:
                // Returns the input array itself, not a copy, so later changes to the result also
                // change data.
                return data;
            case PngPredictor.Type.Sub:
                PngPredictor.FilterRowMethod tDelegate1 = PngPredictor.subEncoder;
                return PngPredictor.ProcessRows(data, colors, tDelegate1, true);
            case PngPredictor.Type.Up:
                PngPredictor.FilterRowMethod tDelegate2 = PngPredictor.upEncoder;
                return PngPredictor.ProcessRows(data, colors, tDelegate2, true);
            case PngPredictor.Type.Average:
                PngPredictor.FilterRowMethod tDelegate3 = PngPredictor.averageEncoder;
                return PngPredictor.ProcessRows(data, colors, tDelegate3, true);
            case PngPredictor.Type.Paeth:
                PngPredictor.FilterRowMethod tDelegate4 = PngPredictor.paethEncoder;
                return PngPredictor.ProcessRows(data, colors, tDelegate4, true);
            default:
                // Any value outside the five enum members is rejected, and its name is added to
                // the exception message.
                throw new ArgumentException(PdfNamedAction.b("", 4) + type.ToString(), PdfNamedAction.b("", 4));
        }
    }

    /// <summary>
    /// Each stored row is one type byte followed by colors data bytes, so the row length handed on
    /// is colors + 1; for example, colors 3 and 8 bytes of data give 2 rows and 6 output bytes.
    /// </summary>
    public static byte[] DecodeRows(byte[] data, int colors)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        if (colors <= 0)
            throw new ArgumentException(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        return PngPredictor.ProcessRows(data, colors + 1, PngPredictor.rowDecoder, false);
    }

    /// <summary>
    /// Undoes per-row filters on packed image data, using each previous row as the up neighbour,
    /// and returns all reconstructed rows joined together.
    /// </summary>
    public static byte[] DecodeImage(
      byte[] data,
      int colors,
      int columns,
      int bitsPerComponent)
    {
        List<byte> bytes = new List<byte>();
        byte[] first = (byte[])null;
        byte[] second = (byte[])null;
        int offset = 0;
        // Bits per row, rounded up to whole bytes; for example, 3 columns, 3 colors and 8 bits
        // give 72 bits, which is 9 bytes, so each record takes 10 bytes.
        int length1 = columns * colors * bitsPerComponent;
        int length2 = (int)Math.Ceiling((double)length1 / 8.0);
        // Stops when the rest cannot hold a full record, so trailing bytes shorter than one are
        // dropped.
        while (data.Length - offset >= length2 + 1)
        {
            int num = (int)data[offset++] & (int)byte.MaxValue;
            // A new array is needed on each pass because second still refers to the previous row.
            first = new byte[length2];
            Array.Copy((Array)data, offset, (Array)first, 0, first.Length);
            offset += first.Length;
            // Filter bytes above 4 have no case, so their rows are kept unchanged.
            switch (num)
            {
                case 0:
                    break;
                case 1:
                    PngPredictor.ReconstructSubFilter(first, colors, bitsPerComponent);
                    break;
                case 2:
                    PngPredictor.AddBytesInPlace(first, second);
                    break;
                case 3:
                    PngPredictor.ReconstructAverageFilter(first, second, colors, bitsPerComponent);
                    break;
                case 4:
                    PngPredictor.ReconstructPaethFilter(first, second, colors, bitsPerComponent);
                    break;
            }
            bytes.AddRange((IEnumerable<byte>)first);
            // The row just rebuilt becomes the up neighbour for the next record; it is null for
            // the first row, where the helpers treat up as zero.
            second = first;
        }
        return bytes.ToArray();
    }

    /// <summary>
    /// The left neighbour lies ceil(iPixelByte * iDpiWidth / 8) bytes back; for example, 3 colors
    /// at 8 bits gives 3, and 1 color at 1 bit gives 1. Bytes are rebuilt left to right, so each
    /// left value has already been rebuilt, and sums wrap modulo 256.
    /// </summary>
    internal static void ReconstructSubFilter(byte[] arrSrc, int iDpiWidth, int iPixelByte)
    {
        int index2;
        for (int index1 = 0; index1 < arrSrc.Length; ++index1)
        {
            index2 = index1 - (int)Math.Ceiling((double)(iPixelByte * iDpiWidth) / 8.0);
            if (index2 < 0)
                continue;
            byte[] numArray = arrSrc;
            int index3 = index1;
            numArray[index3] = (byte)((uint)numArray[index3] + (uint)arrSrc[index2]);
        }
    }

    /// <summary>
    /// Adds the byte above to each byte in place (Up filter). With no previous row the data is left
    /// unchanged, and arrOld must be at least as long as arrSrc.
    /// </summary>
    internal static void AddBytesInPlace(byte[] arrSrc, byte[] arrOld)
    {
        if (arrOld == null)
            return;
        for (int index = 0; index < arrSrc.Length; ++index)
            arrSrc[index] += arrOld[index];
    }

    /// <summary>
    /// Adds floor((left + up) / 2) to each byte, taking zero for any missing neighbour. For
    /// example, left 200 and up 101 give 150, and a stored 120 becomes 270, which wraps to 14.
    /// </summary>
    internal static void ReconstructAverageFilter(byte[] arrSrc, byte[] arrOld, int iDpiWidth, int iPixelByte)
    {
        int index1 = (int)Math.Ceiling((double)(iPixelByte * iDpiWidth) / 8.0);
        int index2 = 0;
        while (index2 < arrSrc.Length)
        {
            int num1 = 0;
            int num2 = 0;
            int index3 = index2 - index1;
            if (arrOld != null)
                num2 = (int)arrOld[index2] & (int)byte.MaxValue;
            if (index3 >= 0)
                num1 = (int)arrSrc[index3] & (int)byte.MaxValue;
            byte[] numArray2 = arrSrc;
            int index5 = index2;
            int val2 = (int)((uint)numArray2[index5] + (uint)Math.Floor((double)(num1 + num2) / 2.0));
            numArray2[index5] = (byte)val2;
            ++index2;
        }
    }

    /// <summary>
    /// Adds the Paeth prediction to each byte. The upper-left neighbour is zero when there is no
    /// previous row or no byte to the left.
    /// </summary>
    internal static void ReconstructPaethFilter(byte[] arrNew, byte[] arrOld, int iDpiWidth, int iPixelByte)
    {
        int index1 = (int)Math.Ceiling((double)(iPixelByte * iDpiWidth) / 8.0);
        int index2 = 0;
        while (index2 < arrNew.Length)
        {
            int num1 = 0;
            int num2 = 0;
            int num3 = 0;
            int index3 = index2 - index1;
            if (index3 >= 0)
                num1 = (int)arrNew[index3] & (int)byte.MaxValue;
            if (arrOld != null)
            {
                num3 = (int)arrOld[index2] & (int)byte.MaxValue;
                if (index3 >= 0)
                    num2 = (int)arrOld[index3] & (int)byte.MaxValue;
            }
            byte[] numArray = arrNew;
            int index4 = index2;
            // The argument order is left, up, upper-left, which matches PaethPredictorInt's a, b
            // and c.
            int val = (int)((uint)numArray[index4] + (uint)(byte)PngPredictor.PaethPredictorInt(num1, num3, num2));
            numArray[index4] = (byte)val;
            ++index2;
        }
    }

    /// <summary>
    /// Estimates p = a + b - c and returns whichever input is closest to p, with ties going to a,
    /// then b. For example, a 10, b 20 and c 15 give p 15 and distances 5, 5 and 0, so c is
    /// returned.
    /// </summary>
    internal static int PaethPredictorInt(int val_A, int val_B, int val_C)
    {
        int num1 = val_A + val_B - val_C;
        int num2 = Math.Abs(num1 - val_A);
        int num3 = Math.Abs(num1 - val_B);
        int num4 = Math.Abs(num1 - val_C);
        if (num2 <= num3 && num2 <= num4)
            return val_A;
        return num3 <= num4 ? val_B : val_C;
    }

    /// <summary>
    /// The row count is data.Length / rowLength, and any partial trailing row is ignored. Each
    /// output slot is rowLength + 1 bytes when encoding and rowLength - 1 when decoding; for
    /// example, 10 bytes in rows of 4 while encoding give 2 rows and 10 output bytes.
    /// </summary>
    private static byte[] ProcessRows(byte[] data, int rowLength, PngPredictor.FilterRowMethod rowMethod, bool encode)
    {
        long num1 = 0;
        long num2 = (long)data.Length / (long)rowLength;
        long num3 = num2 * (long)(rowLength - (encode ? -1 : 1));
        byte[] numArray = new byte[num3];
        int index = 0;
        for (; num1 + (long)rowLength <= (long)data.Length; num1 += (long)rowLength)
        {
            rowMethod(data, num1, rowLength, numArray, (long)index, rowLength - (encode ? -1 : 1));
            index += rowLength - (encode ? -1 : 1);
        }
        return numArray;
    }

    /// <summary>
    /// Writes the Paeth type byte, then each source byte minus its prediction, wrapping modulo 256.
    /// The up and upper-left neighbours are read from the source row one rowLength earlier.
    /// </summary>
    private static void EncodePaethRow(
      byte[] source,
      long sourceIndex,
      int rowLength,
      byte[] target,
      long targetIndex,
      int targetLength)
    {
        long upIndex = sourceIndex - (long)rowLength;
        target[targetIndex] = (byte)PngPredictor.Type.Paeth;
        ++targetIndex;
        for (int index = 0; index < rowLength; ++index)
        {
            byte left = index > 0 ? source[sourceIndex - 1L] : (byte)0;
            byte up = upIndex < 0L ? (byte)0 : source[upIndex];
            byte upperLeft = upIndex < 1L ? (byte)0 : source[upIndex - 1L];
            target[targetIndex] = (byte)((uint)source[sourceIndex] - (uint)PngPredictor.PaethPredictor(left, up, upperLeft));
            ++targetIndex;
            ++sourceIndex;
            ++upIndex;
        }
    }

    /// <summary>
    /// The first byte of each row chooses the routine, which then starts one byte later; an unknown
    /// type byte throws ArgumentException.
    /// </summary>
    private static void DecodeRow(
      byte[] source,
      long sourceIndex,
      int rowLength,
      byte[] target,
      long targetIndex,
      int targetLength)
    {
        PngPredictor.Type type = (PngPredictor.Type)source[sourceIndex];
        switch (type)
        {
            case PngPredictor.Type.None:
                PngPredictor.CopyRow(source, sourceIndex + 1L, rowLength, target, targetIndex, targetLength);
                break;
            case PngPredictor.Type.Sub:
                PngPredictor.DecodeSubRow(source, sourceIndex + 1L, rowLength, target, targetIndex, targetLength);
                break;
            case PngPredictor.Type.Up:
                PngPredictor.DecodeUpRow(source, sourceIndex + 1L, rowLength, target, targetIndex, targetLength);
                break;
            case PngPredictor.Type.Average:
                PngPredictor.DecodeAverageRow(source, sourceIndex + 1L, rowLength, target, targetIndex, targetLength);
                break;
            case PngPredictor.Type.Paeth:
                PngPredictor.DecodePaethRow(source, sourceIndex + 1L, rowLength, target, targetIndex, targetLength);
                break;
            default:
                throw new ArgumentException(PdfNamedAction.b("", 6) + source[sourceIndex].ToString(), PdfNamedAction.b("", 6));
        }
    }

    private static void CopyRow(
      byte[] source,
      long sourceIndex,
      int rowLength,
      byte[] target,
      long targetIndex,
      int targetLength)
    {
        // Starting at 1 copies rowLength - 1 bytes, which leaves out the type byte counted in
        // rowLength.
        for (int index = 1; index < rowLength; ++index)
        {
            target[targetIndex] = source[sourceIndex];
            ++targetIndex;
            ++sourceIndex;
        }
    }

    /// <summary>
    /// Adds the Paeth prediction to each stored byte, reading its neighbours from target, which
    /// holds output that has already been decoded.
    /// </summary>
    private static void DecodePaethRow(
      byte[] source,
      long sourceIndex,
      int rowLength,
      byte[] target,
      long targetIndex,
      int targetLength)
    {
        long upIndex = sourceIndex - (long)rowLength;
        for (int index = 0; index < rowLength; ++index)
        {
            byte left = index > 0 ? target[sourceIndex - 1L] : (byte)0;
            byte up = upIndex < 0L ? (byte)0 : target[upIndex];
            byte upperLeft = upIndex < 1L ? (byte)0 : target[upIndex - 1L];
            target[targetIndex] = (byte)((uint)source[sourceIndex] + (uint)PngPredictor.PaethPredictor(left, up, upperLeft));
            ++targetIndex;
            ++sourceIndex;
            ++upIndex;
        }
    }

    /// <summary>
    /// Same choice as PaethPredictorInt, but on bytes; the sums are done as int, so a negative
    /// estimate works. For example, 100, 50 and 200 give p -50 and distances 150, 100 and 250, so
    /// 50 is returned.
    /// </summary>
    private static byte PaethPredictor(byte A_0, byte A_1, byte A_2)
    {
        int num1 = (int)A_0 + (int)A_1 - (int)A_2;
        int num2 = Math.Abs(num1 - (int)A_0);
        int num3 = Math.Abs(num1 - (int)A_1);
        int num4 = Math.Abs(num1 - (int)A_2);
        if (num2 <= num3 && num2 <= num4)
            return A_0;
        return num3 <= num4 ? A_1 : A_2;
    }

    /// <summary>
    /// The values match the filter-type byte that starts each stored row.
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
    /// Handles one row, reading from source at sourceIndex and writing into target at targetIndex;
    /// rowLength is the size of the input row.
    /// </summary>
    private delegate void FilterRowMethod(byte[] source, long sourceIndex, int rowLength, byte[] target, long targetIndex, int targetLength);
}
