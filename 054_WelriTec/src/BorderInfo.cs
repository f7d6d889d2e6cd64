/*
 * Holds a border's width, colour and style, parsed from a space-separated text value, and converts
 * them to a BorderFormat2. ParseBorder fills a given instance or creates one. ToBorderFormat
 * copies the fields across, scaling the width and capping the separate width argument.
 */
using System.Drawing;
using WelriTec.Documents;

internal class BorderInfo
{
    private double width;

    private Color color = Color.Empty;

    private BorderStyle style;

    internal static BorderInfo ParseBorder(BorderInfo border, string value)
    {
        if (border == null)
        {
            border = new BorderInfo();
        }
        // The literal nil means no border: the style is set to None and nothing else in the value
        // is read.
        if (value == "nil")
        {
            border.Style = BorderStyle.None;
            return border;
        }
        string[] parts = value.Split(new char[]
        {
            ' '
        });
        // Tokens are classified in order. One starting with t is a colour, and one with a unit
        // suffix is a width in inches. Any other token sets the style, but only while the style is
        // still None, so the first non-None style parsed wins.
        for (int i = 0; i < parts.Length; i++)
        {
            string text = parts[i].Trim();
            if (text.StartsWith("t") || text == "t")
            {
                border.Color = DocumentFormatHelper.ParseHexColor(text);
            }
            else if (DocumentFormatHelper.HasUnitSuffix(text))
            {
                border.Width = DocumentFormatHelper.ParseMeasurementToInches(text);
            }
            else if (border.Style == BorderStyle.None)
            {
                border.Style = DocEnumConverter2.zws(text);
            }
        }
        return border;
    }

    internal static BorderFormat2 ToBorderFormat(BorderInfo border, double width, int index)
    {
        BorderFormat2 format = new BorderFormat2();
        if (border != null)
        {
            format.acwa(border.Style);
            format.acwg(border.Color);
            // Runs after the style and colour are set, because the scaled value is derived from
            // acvz(), which is read back from the new format.
            format.acwa(DocumentFormatHelper.ScaleBorderWidth(format.acvz(), border.Width));
        }
        // The width argument is capped at 31.0 before ahdb converts it: 40.0 becomes 31.0, while
        // 12.5 passes unchanged.
        format.acwm(AngleMath.ahdb((width > 31.0) ? 31.0 : width));
        return format;
    }

    internal static BorderFormat2 ToBorderFormat(BorderInfo border)
    {
        // Passes a width of 0.0, so the capped value handed to ahdb is zero.
        return BorderInfo.ToBorderFormat(border, 0.0, 0);
    }

    internal double Width
    {
        get
        {
            return this.width;
        }
        set
        {
            this.width = value;
        }
    }

    internal BorderStyle Style
    {
        get
        {
            return this.style;
        }
        set
        {
            this.style = value;
        }
    }

    internal Color Color
    {
        get
        {
            return this.color;
        }
        set
        {
            this.color = value;
        }
    }
}
