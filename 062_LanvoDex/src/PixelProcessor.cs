using System.IO;

/// <summary>
/// Encodes one-bit image rows with CCITT Group 4 (ITU-T T.6) two-dimensional coding. Its caller, 062 PdfBitmap
/// (WriteRawImageData), writes a one-bit TIFF frame's rows (width pixels, rows padded to whole bytes) through
/// Process and then describes the stream as a fax image (SetDecodeParameters: K -1, Columns, Rows, BlackIs1 true),
/// so a 1 bit is coded as a black pixel and the decoded samples equal the rows given. The encoded data ends with
/// the end-of-facsimile-block (two EOL codes) and is padded to a whole byte. Held by no folder (015's PdfBitmap
/// calls the same step MonochromeConverter.Convert, which no copy of that class holds).
/// </summary>
internal class PixelProcessor
{
    private MemoryStream output;
    private int bitBuffer;
    private int bitCount;

    internal byte[] Process(byte[] data, int width, int height)
    {
        output = new MemoryStream();
        bitBuffer = 0;
        bitCount = 0;
        int stride = (width + 7) / 8;
        int reference = -1;
        for (int row = 0; row < height; row++)
        {
            EncodeRow(data, row * stride, reference, width);
            reference = row * stride;
        }
        WriteBits(1, 12);
        WriteBits(1, 12);
        if (bitCount > 0)
        {
            output.WriteByte((byte)(bitBuffer << (8 - bitCount)));
            bitCount = 0;
        }
        return output.ToArray();
    }

    private void EncodeRow(byte[] data, int line, int reference, int width)
    {
        int a0 = -1;
        int color = 0;
        while (a0 < width)
        {
            int a1 = NextChange(data, line, width, a0 + 1, color);
            int b1 = width;
            for (int i = a0 + 1; i < width; i++)
            {
                int pixel = Pixel(data, reference, i);
                int previous = i == 0 ? 0 : Pixel(data, reference, i - 1);
                if (pixel != previous && pixel != color)
                {
                    b1 = i;
                    break;
                }
            }
            int b2 = b1 < width ? NextChange(data, reference, width, b1 + 1, 1 - color) : width;
            if (b2 < a1)
            {
                // Pass mode.
                WriteBits(1, 4);
                a0 = b2;
            }
            else if (a1 - b1 >= -3 && a1 - b1 <= 3)
            {
                WriteVertical(a1 - b1);
                a0 = a1;
                color = 1 - color;
            }
            else
            {
                int a2 = a1 < width ? NextChange(data, line, width, a1 + 1, 1 - color) : width;
                WriteBits(1, 3);
                WriteRun(a1 - (a0 < 0 ? 0 : a0), color);
                WriteRun(a2 - a1, 1 - color);
                a0 = a2;
            }
        }
    }

    // The first position at or after start whose pixel is not of the given colour (width when there is none).
    private static int NextChange(byte[] data, int line, int width, int start, int color)
    {
        for (int i = start; i < width; i++)
        {
            if (Pixel(data, line, i) != color)
            {
                return i;
            }
        }
        return width;
    }

    // A line offset of -1 is the imaginary white line above the first row.
    private static int Pixel(byte[] data, int line, int x)
    {
        if (line < 0)
        {
            return 0;
        }
        return (data[line + (x >> 3)] >> (7 - (x & 7))) & 1;
    }

    private void WriteVertical(int offset)
    {
        switch (offset)
        {
            case 0: WriteBits(1, 1); break;
            case 1: WriteBits(3, 3); break;
            case 2: WriteBits(3, 6); break;
            case 3: WriteBits(3, 7); break;
            case -1: WriteBits(2, 3); break;
            case -2: WriteBits(2, 6); break;
            default: WriteBits(2, 7); break;
        }
    }

    private void WriteRun(int run, int color)
    {
        while (run >= 2560)
        {
            WriteCode(ExtendedMakeupCodes[12]);
            run -= 2560;
        }
        if (run >= 64)
        {
            int makeup = run / 64;
            if (makeup <= 27)
            {
                WriteCode(color == 0 ? WhiteMakeupCodes[makeup - 1] : BlackMakeupCodes[makeup - 1]);
            }
            else
            {
                WriteCode(ExtendedMakeupCodes[makeup - 28]);
            }
            run %= 64;
        }
        WriteCode(color == 0 ? WhiteTerminatingCodes[run] : BlackTerminatingCodes[run]);
    }

    private void WriteCode(string code)
    {
        for (int i = 0; i < code.Length; i++)
        {
            WriteBits(code[i] == '1' ? 1 : 0, 1);
        }
    }

    private void WriteBits(int value, int count)
    {
        for (int i = count - 1; i >= 0; i--)
        {
            bitBuffer = (bitBuffer << 1) | ((value >> i) & 1);
            bitCount++;
            if (bitCount == 8)
            {
                output.WriteByte((byte)bitBuffer);
                bitBuffer = 0;
                bitCount = 0;
            }
        }
    }

    // ITU-T T.4 run-length codes: terminating codes for runs 0-63, make-up codes for 64-1728 by steps of 64,
    // and the make-up codes 1792-2560 both colours share.
    private static readonly string[] WhiteTerminatingCodes = new string[]
    {
        "00110101", "000111", "0111", "1000", "1011", "1100", "1110", "1111",
        "10011", "10100", "00111", "01000", "001000", "000011", "110100", "110101",
        "101010", "101011", "0100111", "0001100", "0001000", "0010111", "0000011", "0000100",
        "0101000", "0101011", "0010011", "0100100", "0011000", "00000010", "00000011", "00011010",
        "00011011", "00010010", "00010011", "00010100", "00010101", "00010110", "00010111", "00101000",
        "00101001", "00101010", "00101011", "00101100", "00101101", "00000100", "00000101", "00001010",
        "00001011", "01010010", "01010011", "01010100", "01010101", "00100100", "00100101", "01011000",
        "01011001", "01011010", "01011011", "01001010", "01001011", "00110010", "00110011", "00110100"
    };

    private static readonly string[] BlackTerminatingCodes = new string[]
    {
        "0000110111", "010", "11", "10", "011", "0011", "0010", "00011",
        "000101", "000100", "0000100", "0000101", "0000111", "00000100", "00000111", "000011000",
        "0000010111", "0000011000", "0000001000", "00001100111", "00001101000", "00001101100", "00000110111", "00000101000",
        "00000010111", "00000011000", "000011001010", "000011001011", "000011001100", "000011001101", "000001101000", "000001101001",
        "000001101010", "000001101011", "000011010010", "000011010011", "000011010100", "000011010101", "000011010110", "000011010111",
        "000001101100", "000001101101", "000011011010", "000011011011", "000001010100", "000001010101", "000001010110", "000001010111",
        "000001100100", "000001100101", "000001010010", "000001010011", "000000100100", "000000110111", "000000111000", "000000100111",
        "000000101000", "000001011000", "000001011001", "000000101011", "000000101100", "000001011010", "000001100110", "000001100111"
    };

    private static readonly string[] WhiteMakeupCodes = new string[]
    {
        "11011", "10010", "010111", "0110111", "00110110", "00110111", "01100100", "01100101",
        "01101000", "01100111", "011001100", "011001101", "011010010", "011010011", "011010100", "011010101",
        "011010110", "011010111", "011011000", "011011001", "011011010", "011011011", "010011000", "010011001",
        "010011010", "011000", "010011011"
    };

    private static readonly string[] BlackMakeupCodes = new string[]
    {
        "0000001111", "000011001000", "000011001001", "000001011011", "000000110011", "000000110100", "000000110101", "0000001101100",
        "0000001101101", "0000001001010", "0000001001011", "0000001001100", "0000001001101", "0000001110010", "0000001110011", "0000001110100",
        "0000001110101", "0000001110110", "0000001110111", "0000001010010", "0000001010011", "0000001010100", "0000001010101", "0000001011010",
        "0000001011011", "0000001100100", "0000001100101"
    };

    private static readonly string[] ExtendedMakeupCodes = new string[]
    {
        "00000001000", "00000001100", "00000001101", "000000010010", "000000010011", "000000010100", "000000010101",
        "000000010110", "000000010111", "000000011100", "000000011101", "000000011110", "000000011111"
    };
}
