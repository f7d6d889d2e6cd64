/*
 * Turns a digit string into a bar/space pattern and draws its caption under the bars. Decode fits
 * the input to eleven digits and wraps six left and five right digit patterns in end and guard
 * patterns. It may then add one more digit pattern from the check digit calculator. DrawCaption
 * splits DisplayValue into matching groups, blanks those areas with the background brush and
 * writes each group over them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BarcodeWriter : EncoderBase
{
    internal BarcodeWriter(BarcodeControl A_0) : base(A_0)
    {
    }

    internal override string Decode(string A_0)
    {
        int length = 11;
        string pattern = "";
        // The result of StripAndPad is forced to exactly eleven characters: "12345" becomes
        // "12345000000", and a longer string is cut after eleven.
        string data = EncodingTables.StripAndPad(A_0, EncodingTables.StartPattern, length);
        if (data.Length > length)
        {
            data = data.Substring(0, length);
        }
        else
        {
            while (data.Length < length)
            {
                data = data + '0';
            }
        }

        ProcessMainDigits(data);
        pattern += EncodingTables.EndPattern;
        for (int i = 0; i < 6; i++)
        {
            // Subtracting '0' turns each character into a table index, so every position must hold
            // a digit from 0 to 9.
            pattern += EncodingTables.OddDigitPatterns[data[i] - '0'];
        }
        pattern += EncodingTables.GuardPattern;
        for (int i = 6; i < length; i++)
        {
            pattern += EncodingTables.ThirdDigitPatterns[data[i] - '0'];
        }

        if (Theme == TokenKind.Strict && CheckDigitCalculator.HasInvalidLength(Source.Symbology))
        {
            throw new BarcodeEncodingException(string.Format("Invalid data length for EAN8 Supplemnt:{0}", Source.Symbology));
        }

        // Only Default and Extended add the extra digit pattern, and they skip it if the
        // calculator returns no segment or no digits.
        if (Theme == TokenKind.Default || Theme == TokenKind.Extended)
        {
            EncodedSegment segment = new CheckDigitCalculator().Calculate(Source.Symbology, data);
            if (segment != null)
            {
                string digits = segment.GetDigits();
                if (digits != null)
                {
                    ProcessSupplement(digits);
                    pattern += EncodingTables.ThirdDigitPatterns[digits[0] - '0'];
                }
            }
        }

        pattern += EncodingTables.EndPattern;
        return pattern;
    }

    internal override float DrawCaption(Graphics A_0, PointF A_1, SizeF A_2, int A_3, Brush A_4, Brush A_5, DerivedFieldDescriptor A_6, StringFormat A_7)
    {
        // DisplayValue needs at least eleven characters: one leading digit, then two groups of
        // five.
        string s = DisplayValue.Substring(0, 1);
        string text = DisplayValue.Substring(1, 5);
        string text2 = DisplayValue.Substring(6, 5);
        string text3 = Suffix;
        SizeF ef = A_0.MeasureString("9", this.Source.Font);
        float a = ef.Height;
        float x = 0f;
        // Centers one digit glyph in a 35-module group. With module width 2 and glyph width 10, x
        // = (70 - 10) / 2 = 30.
        if (A_6.ModuleWidth() * 35 > ef.Width)
        {
            x = (A_6.ModuleWidth() * 35 - ef.Width) / 2f;
        }

        A_0.DrawString(s, this.Source.Font, A_4, ((-ef.Width - 4f) / 5f) - 2f, (A_3 - ef.Height) + 2f);

        int inflate = 0;
        // Under anti-aliasing, the rectangles grow by one pixel so they also cover shaded bar
        // edges.
        if (A_0.SmoothingMode == SmoothingMode.AntiAlias || A_0.SmoothingMode == SmoothingMode.HighQuality)
        {
            inflate = 1;
        }

        float textTop = A_3 - ef.Height + 2f;
        float left = A_6.ModuleWidth() * 10;
        float right = A_6.ModuleWidth() * 50;
        float groupWidth = A_6.ModuleWidth() * 35;
        float fullWidth = A_6.ModuleWidth() * 95;

        RectangleF rect = new RectangleF(left, textTop, groupWidth + inflate, ef.Height - 2f);
        A_0.FillRectangle(A_5, rect);
        rect = new RectangleF(right - inflate, textTop, groupWidth, ef.Height - 2f);
        A_0.FillRectangle(A_5, rect);
        rect = new RectangleF(0f - inflate, A_3 - ef.Height / 2f, fullWidth + 2 * inflate, ef.Height / 2f + inflate);
        A_0.FillRectangle(A_5, rect);

        A_0.DrawString(text, this.Source.Font, A_4, left + x, textTop);
        A_0.DrawString(text2, this.Source.Font, A_4, right + x, textTop);
        A_0.DrawString(text3, this.Source.Font, A_4, A_6.ModuleWidth() * 95 + 2, textTop);
        // The height of "9" is returned as the caption height.
        return a;
    }
}
