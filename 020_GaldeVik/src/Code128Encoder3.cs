/*
 * Turns input text into bar patterns for several barcode variants, and draws the lines or frame
 * around the bars. Code128Encoder3 sorts the cleaned input into one of three modes, reshapes the
 * text for that mode (padding, prefix, check digit), hands it to the base Code 128 encoder with a
 * fixed character set, and stores a display string. PatternEncoder pads digits to an even count,
 * optionally appends a check digit, and interleaves the patterns of each digit pair between two
 * wrapper strings. BarcodeDrawer extends it with a fixed-length pad, a suffix in the display text,
 * and the drawn lines or frame. The last two classes write a rendered stream to a file and map
 * narrow/wide element letters to digit codes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

internal class Code128Encoder3 : Code128Encoder
{
    /// <summary>
    /// Cleaned input values that DetectMode sends to Extended mode; filled once in the constructor
    /// and only read afterwards.
    /// </summary>
    private readonly StringList reservedCodes;

    internal Code128Encoder3(BarcodeControl A_0)
        : base(A_0)
    {
        // The same key is passed to DecodeString for all seven reserved entries.
        int Between_Adjusted_And_Restricted_Letter_Set_Values = 6;
        reservedCodes = new StringList();
        reservedCodes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x008f\x005f", Between_Adjusted_And_Restricted_Letter_Set_Values));
        reservedCodes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x007f", Between_Adjusted_And_Restricted_Letter_Set_Values));
        reservedCodes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x005f", Between_Adjusted_And_Restricted_Letter_Set_Values));
        reservedCodes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x001a\x0004\x0018", Between_Adjusted_And_Restricted_Letter_Set_Values));
        reservedCodes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x001a\x0004\x0013", Between_Adjusted_And_Restricted_Letter_Set_Values));
        reservedCodes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x000b", Between_Adjusted_And_Restricted_Letter_Set_Values));
        reservedCodes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0009", Between_Adjusted_And_Restricted_Letter_Set_Values));
    }

    /// <summary>
    /// Checks the cleaned input in a fixed order: an exact match with a reserved code wins first,
    /// then a length of 8 or 9 gives Compact, and anything else gives Standard. For example, an
    /// eight-character value that is not reserved gives Compact, and a ten-character value gives
    /// Standard. Only this length test uses the cleaned text; EncodeWithMode receives the raw
    /// input.
    /// </summary>
    private EncodingMode DetectMode(string A_0)
    {
        string text = CharValidator.RemoveInvalidChars(A_0);
        if (reservedCodes.Contains(text))
        {
            return EncodingMode.Extended;
        }
        if (text.Length == 8 || text.Length == 9)
        {
            return EncodingMode.Compact;
        }
        return EncodingMode.Standard;
    }

    /// <summary>
    /// Builds the text handed to the base encoder. The three mode tests are separate ifs, so each
    /// defined mode runs exactly one branch, and a value outside the enum returns the empty string.
    /// </summary>
    internal string EncodeWithMode(string A_0, EncodingMode A_1)
    {
        int key = 0;
        string text = "";
        if (A_1 == EncodingMode.Standard)
        {
            text = EncodingTables.StripAndPad(A_0, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 18);
            // When the padded text lacks the expected start, a two-character prefix is added and
            // the last two characters are dropped, so the length stays what StripAndPad produced.
            if (!text.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0006", key)))
            {
                text = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x001e\x0017", key) + text;
                text = text.Remove(text.Length - 2, 2);
            }
        }
        if (A_1 == EncodingMode.Compact)
        {
            // Takes the first character, upper-cased, that is not 'R' and passes
            // IsAsciiLetterOrFlag, after one character has been removed from the input; if none
            // qualifies, a fixed fallback is used.
            string letter = "";
            string cleaned = A_0.Replace(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0014", key), "");
            for (int i = 0; i < cleaned.Length; i++)
            {
                char c = char.ToUpper(cleaned[i]);
                if (c != 'R' && CharValidator.IsAsciiLetterOrFlag(c, true))
                {
                    letter = c.ToString();
                    break;
                }
            }
            if (letter == "")
            {
                letter = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key);
            }
            // The check digit is computed on the eight-character padded text alone, before the
            // prefix, letter and suffix are attached.
            text = EncodingTables.StripAndPad(A_0, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0005", key), 8);
            EncodedSegment segment = new CheckDigitCalculator().Calculate(Source.Symbology, text);
            // A check digit is recorded and appended only when the calculator returns a segment
            // with non-null text; otherwise the text goes on without one.
            if (segment != null)
            {
                string checkDigit = segment.GetText();
                if (checkDigit != null)
                {
                    SetCheckDigit(checkDigit);
                    text += checkDigit;
                }
            }
            text = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x001e\x0017", key) + letter + text;
            text += GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0011\x0010", key);
        }
        if (A_1 == EncodingMode.Extended)
        {
            text = EncodingTables.StripAndPad(A_0, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 4);
        }
        return text;
    }

    /// <summary>
    /// Picks the mode, builds its text, and encodes it with set C only, or with set B only in
    /// Compact mode. It then stores a display string shaped for that mode and returns the encoded
    /// result.
    /// </summary>
    internal override string Decode(string A_0)
    {
        int key = 14;
        EncodingMode mode = DetectMode(A_0);
        GaldeVik.Code128SetMode setMode = GaldeVik.Code128SetMode.OnlyC;
        if (mode == EncodingMode.Compact)
        {
            setMode = GaldeVik.Code128SetMode.OnlyB;
        }
        string text = EncodeWithMode(A_0, mode);
        // The base prefix selects the base class overload that takes a set mode, not this class's
        // EncodeWithMode.
        string result = base.EncodeWithMode(text, setMode);
        if (mode == EncodingMode.Standard)
        {
            string display = text;
            // Each Insert works on the string already lengthened by the earlier inserts, so later
            // offsets count the added characters and the order of these calls matters.
            display = display.Insert(2, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
            display = display.Insert(5, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
            display = display.Insert(12, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
            SetDisplayText(display);
        }
        else if (mode == EncodingMode.Compact)
        {
            string display = text;
            display = display.Insert(2, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0002\x0001", key));
            display = display.Insert(6, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0016", key));
            display = display.Insert(10, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
            display = display.Insert(14, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
            SetDisplayText(display);
        }
        else
        {
            // Extended mode shows the padded text unchanged.
            SetDisplayText(text);
        }
        return result;
    }

    /// <summary>
    /// The result type of DetectMode; it picks the branch in EncodeWithMode and in Decode.
    /// </summary>
    internal enum EncodingMode
    {
        Standard = 0,
        Compact = 1,
        Extended = 2
    }
}

internal class PatternEncoder : EncoderBase
{
    private const string StartGuard = "1010";

    private const string StopGuard = "201";

    /// <summary>
    /// One pattern per digit 0 to 9. InterleavePair reads both entries up to the length of the tens
    /// entry, so each entry must be at least that long.
    /// </summary>
    private string[] DigitPatterns;

    internal PatternEncoder(BarcodeControl A_0)
        : base(A_0)
    {
        int _Set_C_Starting__n17_Numbers_ = 17;
        DigitPatterns = new string[10]
        {
            GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x001e\x000b", _Set_C_Starting__n17_Numbers_),
            GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0005\x0008", _Set_C_Starting__n17_Numbers_),
            GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x000c\x0005", _Set_C_Starting__n17_Numbers_),
            GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0008\x0000", _Set_C_Starting__n17_Numbers_),
            GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("!", _Set_C_Starting__n17_Numbers_),
            GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0012\x001b", _Set_C_Starting__n17_Numbers_),
            GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0013\x001a", _Set_C_Starting__n17_Numbers_),
            GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0002\x000d", _Set_C_Starting__n17_Numbers_),
            GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0007\x0004", _Set_C_Starting__n17_Numbers_),
            GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0019\x0008", _Set_C_Starting__n17_Numbers_)
        };
    }

    /// <summary>
    /// Overridable hook that keeps only the characters found in StartPattern; BarcodeDrawer
    /// replaces it with fixed-length padding.
    /// </summary>
    internal virtual string Pad(string A_0)
    {
        return EncodingTables.KeepCharsIn(A_0, EncodingTables.StartPattern);
    }

    internal override string Decode(string A_0)
    {
        int key = 14;
        string text = Pad(A_0);
        // The display text is set before any leading zero or check digit is added; it is set again
        // below through Combine.
        SetDisplayText(text);
        bool flag = Source.Symbology == (CodeValue)4194304L;
        bool flag2 = Source.Symbology == (CodeValue)2097152L;
        bool flag3 = Source.Symbology == (CodeValue)134217728L;
        // A check digit is used when Theme is Enable, or when it is Auto and the symbology is one
        // of two values; a third symbology value turns it off in every case.
        bool withCheckDigit = Theme == TokenKind.Enable || ((flag2 || flag3) && Theme == TokenKind.Auto);
        if (flag)
        {
            withCheckDigit = false;
        }
        // Digits are encoded in pairs, so the final length must be even. With a check digit the
        // text must be odd before the digit is added; without one it must be even. Example: "1234"
        // with a check digit becomes "01234" plus the digit, six characters; "123" without one
        // becomes "0123".
        bool isOdd = text.Length % 2 == 1;
        if (withCheckDigit ? !isOdd : isOdd)
        {
            text = "0" + text;
        }
        if (withCheckDigit)
        {
            EncodedSegment segment = new CheckDigitCalculator().Calculate(Source.Symbology, text);
            if (segment != null)
            {
                string checkDigit = segment.GetText();
                if (checkDigit != null)
                {
                    SetCheckDigit(checkDigit);
                    text += checkDigit;
                }
            }
        }
        SetDisplayText(Combine(DisplayValue, Suffix));
        string result = "";
        // Each pair of characters is read as a number from 0 to 99; for example '4' and '7' give
        // 10*4+7 = 47.
        for (int i = 0; i < text.Length; i += 2)
        {
            char high = text[i];
            char low = text[i + 1];
            string pattern = InterleavePair(10 * (high - '0') + low - '0');
            result += EncodingTables.EncodePattern(pattern);
        }
        // The encoded pairs are wrapped between a fixed leading string and a fixed trailing
        // string.
        result = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key) + result;
        result += GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x001d\x001c", key);
        return result;
    }

    /// <summary>
    /// The base version ignores the suffix; BarcodeDrawer appends it.
    /// </summary>
    internal virtual string Combine(string A_0, string A_1)
    {
        return A_0;
    }

    /// <summary>
    /// Alternates characters from the tens-digit pattern and the units-digit pattern, tens first.
    /// For 47 it produces p4[0] p7[0] p4[1] p7[1] and so on, twice as long as the tens pattern.
    /// </summary>
    private string InterleavePair(int A_0)
    {
        string text = "";
        string value = DigitPatterns[A_0 / 10];
        string text2 = DigitPatterns[A_0 % 10];
        for (int i = 0; i < value.Length; i++)
        {
            text = text + value[i] + text2[i];
        }
        return text;
    }
}

internal class BarcodeDrawer : PatternEncoder
{
    internal BarcodeDrawer(BarcodeControl A_0)
        : base(A_0)
    {
    }

    internal override void Draw(Graphics A_0)
    {
        // When Frame is 0, the start moves down by the total height minus the bar height, so the
        // lines line up with the bars at the bottom of the layout.
        float num = Layout.Top();
        if (Source.Frame == 0)
        {
            num += Layout.TotalSize().Height - Layout.BarHeight;
        }
        Pen pen;
        // Two full-width lines of bearer thickness are drawn at the top and bottom of the bar
        // area, and the method returns early. Lines are stroked about their centre, so each is
        // offset by half its width; with num 10 and a bearer width of 4, the top line sits at y =
        // 10+2-1 = 11.
        if (Source.Symbol == BarcodeLineType.HorizontalBars)
        {
            pen = new Pen(Source.BorderColor, Layout.BearerWidth());
            A_0.DrawLine(pen, 0f, (int)(num + Layout.BearerWidth() / 2 - 1f), Layout.Width, (int)(num + Layout.BearerWidth() / 2 - 1f));
            A_0.DrawLine(pen, 0f, (int)(num + Layout.BarHeight - Layout.BearerWidth() / 2 + 1f), Layout.Width, (int)(num + Layout.BarHeight - Layout.BearerWidth() / 2 + 1f));
            pen.Dispose();
            return;
        }
        // The frame is inset by half the pen width on every side, with the same one-pixel vertical
        // adjustment as the lines. Any other Symbol value draws nothing.
        if (Source.Symbol == BarcodeLineType.Frame)
        {
            pen = new Pen(Source.BorderColor, Layout.BearerWidth());
            A_0.DrawRectangle(pen, Layout.BearerWidth() / 2, (int)(num + Layout.BearerWidth() / 2 - 1f), Layout.Width - Layout.BearerWidth(), Layout.BarHeight - Layout.BearerWidth() + 2);
            pen.Dispose();
        }
    }

    /// <summary>
    /// Adds the suffix to the display text that PatternEncoder.Decode sets.
    /// </summary>
    internal override string Combine(string A_0, string A_1)
    {
        return A_0 + A_1;
    }

    /// <summary>
    /// Pads or trims to a fixed 13 characters before the parity and check digit steps in Decode.
    /// </summary>
    internal override string Pad(string A_0)
    {
        return EncodingTables.StripAndPad(A_0, EncodingTables.StartPattern, 13);
    }
}

internal class ImageFileWriter : IRenderOptions
{
    /// <summary>
    /// The Graphics is disposed before the stream bytes are copied, so the caller must not draw
    /// with it after this call. The last argument's ToString() is the file path, and File.Create
    /// replaces any existing file.
    /// </summary>
    public void SaveToFile(Graphics A_0, MemoryStream A_1, object A_2)
    {
        A_0.Dispose();
        byte[] array = A_1.ToArray();
        FileStream fileStream = File.Create(A_2.ToString());
        try
        {
            fileStream.Write(array, 0, array.Length);
        }
        finally
        {
            if (fileStream != null)
            {
                ((IDisposable)fileStream).Dispose();
            }
        }
    }
}

internal class BarPatternConverter
{
    internal const char CharOne = '1';

    internal const char CharZero = '0';

    internal const char CharDot = '.';

    internal const char CharTwo = '2';

    internal const char CharStar = '*';

    internal const char CharThree = '3';

    internal const char CharNewLine = '\n';

    internal const char CharS = 'S';

    internal const char CharM = 'M';

    internal const char CharF = 'F';

    internal const char CharA = 'A';

    internal const char CharT = 'T';

    internal const char CharD = 'D';

    /// <summary>
    /// Reads the input as alternating bar and space elements, starting with a bar. On bars 'n'
    /// gives '1' and 'w' gives '2'; on spaces 'n' gives '0' and 'w' gives '*'. For example "nwnw"
    /// gives "1*1*" and "wn" gives "20". Any other character throws, and empty input returns an
    /// empty string.
    /// </summary>
    internal static string ToBarDigits(string A_0)
    {
        int key = 7;
        StringBuilder stringBuilder = new StringBuilder();
        bool flag = true;
        for (int i = 0; i < A_0.Length; i++)
        {
            char c = A_0[i];
            if (flag)
            {
                if (c == 'n')
                {
                    stringBuilder.Append('1');
                }
                else if (c == 'w')
                {
                    stringBuilder.Append('2');
                }
                else
                {
                    throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0007\x0005\x0006\x0004\x0004\x0004\x0004\x0007\x0006\x0007\x0006\x0003\x0004\x0004\x0004\x0005\x0006\x0004\x0006\x0007\x0004\x0006\x0005\x0003\x0006\x0004\x0007\x0007\x0004\x0003\x0004", key));
                }
            }
            else if (c == 'n')
            {
                stringBuilder.Append('0');
            }
            else if (c == 'w')
            {
                stringBuilder.Append('*');
            }
            else
            {
                throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\x0007\x0005\x0006\x0004\x0004\x0004\x0004\x0007\x0006\x0007\x0006\x0003\x0004\x0004\x0004\x0005\x0006\x0004\x0006\x0007\x0004\x0006\x0005\x0003\x0006\x0004\x0007\x0007\x0004\x0003\x0004", key));
            }
            // Switches between bar and space after every character, whichever letter was read.
            flag = !flag;
        }
        return stringBuilder.ToString();
    }
}
