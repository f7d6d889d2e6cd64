/*
 * Turns up to six digits into a bar/space pattern string and draws the caption under the bars.
 * Decode forces the input to six digits and prepends '0'. ExpandToUpcA builds a longer form from
 * them, and the check digit is computed from that form. That check digit picks a parity string,
 * and each parity letter picks an odd or even pattern for one digit. DrawCaption paints background
 * boxes over the bar area and writes a prefix, the first six display characters and the suffix at
 * offsets scaled by descriptor.ᜐ().
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BarcodeEncoder2 : EncoderBase
{
    internal BarcodeEncoder2(BarcodeControl control)
        : base(control)
    {
    }

    internal override string Decode(string data)
    {
        string parity = "";
        string result = "";
        int length = 6;
        // StripAndPad's result is then forced to exactly six characters: extra ones are cut and
        // short input gets trailing '0's, so "12345678" becomes "123456" and "123" becomes
        // "123000".
        string digits = EncodingTables.StripAndPad(data, EncodingTables.StartPattern, 6);
        if (digits.Length > length)
        {
            digits = digits.Substring(0, length);
        }
        else
        {
            while (digits.Length < length)
            {
                digits = digits + '0';
            }
        }

        // ᜇ runs before the '0' is prepended, so it gets only the six data characters.
        this.ᜇ(digits);
        // With the leading '0', the string is seven characters long, which is the only length
        // ExpandToUpcA accepts, and it puts the data digits at indexes 1 to 6.
        digits = "0" + digits;
        string expanded = this.ExpandToUpcA(digits);
        char checkDigit = '\0';

        // Under theme ᜂ, encoding is refused outright for any symbology the calculator's ᜀ flags.
        if (this.Theme == TokenKind.ᜂ && CheckDigitCalculator.ᜀ(this.Source.Symbology))
        {
            throw new BarcodeEncodingException(string.Format(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 9), this.Source.Symbology));
        }

        if (this.Theme == TokenKind.ᜀ || this.Theme == TokenKind.ᜁ)
        {
            // The check digit is computed from the expanded string, not the six raw digits. The
            // first character of the segment's text is kept and also passed to ᜆ, and if nothing
            // comes back the encoding fails.
            EncodedSegment segment = new CheckDigitCalculator().ᜁ(this.Source.Symbology, expanded);
            if (segment != null)
            {
                string checkText = segment.ᜀ();
                if (checkText != null)
                {
                    this.ᜆ(checkText);
                    checkDigit = checkText[0];
                }
            }
            if (checkDigit == '\0')
            {
                throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 9));
            }
        }

        // Each check digit from '0' to '9' selects its own parity string. Character i-1 of that
        // string decides the pattern set for data digit i.
        switch (checkDigit)
        {
            case '0':
                parity = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 9);
                break;
            case '1':
                parity = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 9);
                break;
            case '2':
                parity = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 9);
                break;
            case '3':
                parity = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 9);
                break;
            case '4':
                parity = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 9);
                break;
            case '5':
                parity = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 9);
                break;
            case '6':
                parity = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 9);
                break;
            case '7':
                parity = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 9);
                break;
            case '8':
                parity = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 9);
                break;
            case '9':
                parity = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 9);
                break;
        }

        result += EncodingTables.EndPattern;
        // Subtracting 48 turns an ASCII digit into a table index from 0 to 9. A parity letter
        // other than 'A' or 'B' adds nothing for that digit.
        for (int i = 1; i < 7; i++)
        {
            if (parity[i - 1] == 'A')
            {
                result += EncodingTables.OddDigitPatterns[digits[i] - 48];
            }
            else if (parity[i - 1] == 'B')
            {
                result += EncodingTables.EvenDigitPatterns[digits[i] - 48];
            }
        }

        result = result + EncodingTables.GuardPattern + '1';
        return result;
    }

    internal override float DrawCaption(Graphics graphics, PointF location, SizeF size, int height, Brush textBrush, Brush backBrush, DerivedFieldDescriptor descriptor, StringFormat format)
    {
        float captionHeight = 0f;
        string prefix = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 10);
        string suffix = this.Suffix;
        // DisplayValue must hold at least six characters, or Substring throws.
        string text = this.DisplayValue.Substring(0, 6);
        SizeF textSize = graphics.MeasureString(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 10), this.Source.Font);
        captionHeight = textSize.Height;
        // The prefix is placed left of the origin, at x = (-width - 5) / 6 - 2.
        graphics.DrawString(prefix, this.Source.Font, textBrush, (-textSize.Width - 5f) / 6f - 2f, height - textSize.Height + 2f);

        float offset;
        // The six characters are centred in a band 42 units wide. If ᜐ() returns 2, the band is 84
        // wide, and text 60 wide gets offset (84 - 60) / 2 = 12.
        if (descriptor.ᜐ() * 42 > textSize.Width)
        {
            offset = (descriptor.ᜐ() * 42 - textSize.Width) / 2f;
        }
        else
        {
            offset = 0f;
        }

        int inflate;
        // Under antialiased or high-quality smoothing, the fills grow by one unit so they also
        // cover the blended pixels along the bar edges.
        if (graphics.SmoothingMode == SmoothingMode.AntiAlias || graphics.SmoothingMode == SmoothingMode.HighQuality)
        {
            inflate = 1;
        }
        else
        {
            inflate = 0;
        }

        float leftX = descriptor.ᜐ() * 3;
        float leftY = height - textSize.Height + 2f;
        float leftWidth = descriptor.ᜐ() * 42;
        float leftHeight = textSize.Height - 2f;
        float bottomX = 0f;
        float bottomY = height - textSize.Height / 2f;
        float bottomWidth = descriptor.ᜐ() * 51;
        float bottomHeight = textSize.Height / 2f;
        // The first box clears the text band from x = 3·ᜐ(), and the second clears the lower half
        // of the caption across the full 51·ᜐ() width.
        RectangleF rectangle = new RectangleF(leftX, leftY, leftWidth + inflate, leftHeight);
        graphics.FillRectangle(backBrush, rectangle);
        rectangle = new RectangleF(bottomX - inflate, bottomY, bottomWidth + 2 * inflate, bottomHeight + inflate);
        graphics.FillRectangle(backBrush, rectangle);
        graphics.DrawString(text, this.Source.Font, textBrush, descriptor.ᜐ() * 3 + offset, height - textSize.Height + 2f);
        graphics.DrawString(suffix, this.Source.Font, textBrush, (descriptor.ᜐ() * 51 + 2), height - textSize.Height + 2f);
        return captionHeight;
    }

    private string ExpandToUpcA(string digits)
    {
        string result = "";
        // An empty result means the digits cannot be expanded: the input doesn't start with '0',
        // isn't seven long, or breaks the rule for last digit '3'.
        if (digits[0] != '0')
        {
            return "";
        }
        if (digits.Length != 7)
        {
            return "";
        }

        char last = digits[6];
        // The last digit decides where the inserted string goes. For "0123450", the result is
        // "0120" followed by the inserted string and "345". For "0123455", it is "012345" followed
        // by the inserted string and "5".
        switch (last)
        {
            case '0':
            case '1':
            case '2':
                return result + digits[0] + digits[1] + digits[2] + digits[6] + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 13) + digits[3] + digits[4] + digits[5];
            case '3':
                // When the last digit is '3', a fourth digit of 0, 1 or 2 is rejected.
                if (digits[3] == '0' || digits[3] == '1' || digits[3] == '2')
                {
                    return "";
                }
                return result + digits[0] + digits[1] + digits[2] + digits[3] + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 13) + digits[4] + digits[5];
            case '4':
                return result + digits[0] + digits[1] + digits[2] + digits[3] + digits[4] + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 13) + digits[5];
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
                return result + digits[0] + digits[1] + digits[2] + digits[3] + digits[4] + digits[5] + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 13) + digits[6];
            default:
                return result;
        }
    }
}
