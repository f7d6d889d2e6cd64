/*
 * Turns a text box's XML attributes and style properties into settings on its Format.
 * ReadTextBoxAttributes takes optional attributes from the reader's current element and turns each
 * one present into a number, colour, length or flag. ApplyStyleProperty does the same for one
 * name/value pair, and keeps any pair it doesn't recognise as raw text. The length helpers convert
 * values with a pt, mm, px, in or cm suffix through PrintUnitConvertor, either to points or to
 * twentieths of a point as an int. All number parsing uses the invariant culture, and a malformed
 * number throws instead of being skipped.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Each attribute is read on its own. An absent or empty attribute leaves the matching Format
    /// property unchanged, so values set earlier survive. Only GetAttribute is called, so the
    /// reader's position does not move.
    /// </summary>
    private void ReadTextBoxAttributes(XmlReader A_0, TextBox A_1)
    {
        string str = A_0.GetAttribute("");
        if (!string.IsNullOrEmpty(str))
        {
            A_1.Format.ShapeTypeId = ParseInt(str);
        }

        str = A_0.GetAttribute("");
        if (!string.IsNullOrEmpty(str))
        {
            A_1.Format.LineColor = ParseColor(str);
        }

        str = A_0.GetAttribute("");
        if (!string.IsNullOrEmpty(str))
        {
            A_1.Format.LineWidth = ParseLengthToPoints(str);
        }

        str = A_0.GetAttribute("");
        if (!string.IsNullOrEmpty(str) && (str == ""))
        {
            A_1.Format.FillColor = Color.Empty;
        }
        else
        {
            // This branch runs only when the first fill check fails. A parsed colour also sets the
            // fill type to Color, so the fill uses that colour.
            str = A_0.GetAttribute("");
            if (!string.IsNullOrEmpty(str))
            {
                A_1.Format.FillEfects.Color = ParseColor(str);
                A_1.Format.FillEfects.Type = BackgroundType.Color;
            }
        }

        str = A_0.GetAttribute("");
        if (!string.IsNullOrEmpty(str))
        {
            // The flag is inverted: "f", "false" or "0" set NoLine to true, and any other
            // non-empty value, such as "t", sets it to false.
            A_1.Format.NoLine = (str == "f") || (str == "false") || (str == "0");
        }

        // The attribute is looked up in the namespace stored under "xmlns" in attributeNames. "f",
        // "false" or "0" turn IsAllowInCell off, and any other value turns it on.
        str = A_0.GetAttribute("", this.attributeNames["xmlns"]);
        if (!string.IsNullOrEmpty(str))
        {
            A_1.Format.IsAllowInCell = !((str == "f") || (str == "false") || (str == "0"));
        }

        str = A_0.GetAttribute("");
        if (!string.IsNullOrEmpty(str))
        {
            A_1.Format.WrapPolygon = ParseWrapPolygon(str);
        }

        str = A_0.GetAttribute("");
        if (!string.IsNullOrEmpty(str))
        {
            A_1.Format.Adjustment = ParseAdjustments(str);
        }

        str = A_0.GetAttribute("", this.attributeNames["xmlns"]);
        if (!string.IsNullOrEmpty(str))
        {
            A_1.Format.AllowOverlap = !((str == "f") || (str == "false") || (str == "0"));
        }
    }

    /// <summary>
    /// Suffixes are tested in the order pt, mm, px, in, cm. Replace removes every occurrence of the
    /// unit text, not only the trailing one. A malformed number makes float.Parse throw
    /// FormatException.
    /// </summary>
    private float ParseLengthToPoints(string A_0)
    {
        float value;
        if (A_0.EndsWith("pt"))
        {
            A_0 = A_0.Replace("pt", string.Empty);
            // Points need no conversion: "10.5pt" returns 10.5.
            return float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        if (A_0.EndsWith("mm"))
        {
            A_0 = A_0.Replace("mm", string.Empty);
            value = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (float) PrintUnitConvertor.GetInstance().Convert((double) value, PrintUnits.Millimeter, PrintUnits.Point);
        }
        if (A_0.EndsWith("px"))
        {
            A_0 = A_0.Replace("px", string.Empty);
            value = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (float) PrintUnitConvertor.GetInstance().Convert((double) value, PrintUnits.Pixel, PrintUnits.Point);
        }
        if (A_0.EndsWith("in"))
        {
            A_0 = A_0.Replace("in", string.Empty);
            value = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (float) PrintUnitConvertor.GetInstance().Convert((double) value, PrintUnits.Inch, PrintUnits.Point);
        }
        if (A_0.EndsWith("cm"))
        {
            A_0 = A_0.Replace("cm", string.Empty);
            value = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (float) PrintUnitConvertor.GetInstance().Convert((double) value, PrintUnits.Centimeter, PrintUnits.Point);
        }
        // A number with no recognised suffix is divided by 12700, so "25400" gives 2 and "6350"
        // gives 0.5.
        value = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
        return (float) (value / 12700f);
    }

    /// <summary>
    /// Suffixes are handled as in ParseLengthToPoints, but the result in points is multiplied by 20
    /// and cast to int, which truncates toward zero.
    /// </summary>
    private int ParseLengthToTwips(string A_0)
    {
        float value;
        if (A_0.EndsWith("pt"))
        {
            A_0 = A_0.Replace("pt", string.Empty);
            // "12pt" gives 240, while "0.03pt" gives 0.6, which truncates to 0.
            return (int) (float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture) * 20f);
        }
        if (A_0.EndsWith("mm"))
        {
            A_0 = A_0.Replace("mm", string.Empty);
            value = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (int) ((float) PrintUnitConvertor.GetInstance().Convert((double) value, PrintUnits.Millimeter, PrintUnits.Point) * 20f);
        }
        if (A_0.EndsWith("px"))
        {
            A_0 = A_0.Replace("px", string.Empty);
            value = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (int) ((float) PrintUnitConvertor.GetInstance().Convert((double) value, PrintUnits.Pixel, PrintUnits.Point) * 20f);
        }
        if (A_0.EndsWith("in"))
        {
            A_0 = A_0.Replace("in", string.Empty);
            value = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (int) ((float) PrintUnitConvertor.GetInstance().Convert((double) value, PrintUnits.Inch, PrintUnits.Point) * 20f);
        }
        if (A_0.EndsWith("cm"))
        {
            A_0 = A_0.Replace("cm", string.Empty);
            value = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (int) ((float) PrintUnitConvertor.GetInstance().Convert((double) value, PrintUnits.Centimeter, PrintUnits.Point) * 20f);
        }
        // A bare number is not divided by 12700 as in ParseLengthToPoints; it is only truncated,
        // so "1440" gives 1440 and "-7.9" gives -7.
        return (int) float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Each style name is matched exactly and case-sensitively to one Format property. Every
    /// handled case returns early, so only unmatched names reach the fallback at the end.
    /// </summary>
    private void ApplyStyleProperty(TextBox A_0, string A_1, string A_2)
    {
        switch (A_1)
        {
            case "margin":
                A_0.Format.HorizontalPosition = ParseLength2(A_2);
                return;
            case "page":
                A_0.Format.VerticalPosition = ParseLength2(A_2);
                return;
            case "column":
                A_0.Format.Width = ParseLength2(A_2);
                return;
            case "character":
                A_0.Format.Height = ParseLength2(A_2);
                return;
            case "leftMargin":
                // int.Parse rejects decimals, so "2.5" throws. The raw number is kept as
                // OrderIndex. Zero or a negative number puts the box behind text: "0" gives Behind
                // and "3" gives InFrontOfText.
                int num3 = int.Parse(A_2, NumberStyles.Integer, CultureInfo.InvariantCulture);
                A_0.Format.OrderIndex = (long) num3;
                A_0.Format.IsBelowText = num3 <= 0;
                if (A_0.Format.IsBelowText)
                {
                    A_0.Format.TextWrappingStyle = TextWrappingStyle.Behind;
                }
                else
                {
                    A_0.Format.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                }
                return;
            case "rightMargin":
                A_0.Format.HorizontalAlignment = ParseHorizontalAlignment(A_2);
                return;
            case "insideMargin":
                A_0.Format.VerticalAlignment = ParseVerticalAlignment(A_2);
                return;
            case "outsideMargin":
                A_0.Format.VerticalOrigin = ParseVerticalOrigin(A_2);
                return;
            case "topMargin":
                A_0.Format.HorizontalOrigin = ParseHorizontalOrigin(A_2);
                return;
            case "bottomMargin":
                // Each percent field gets the ParseLength2 result divided by ten, so a result of
                // 1000 stores 100.
                A_0.Format.LeftPercent = ParseLength2(A_2) / 10f;
                return;
            case "line":
                A_0.Format.TopPercent = ParseLength2(A_2) / 10f;
                return;
            case "maryginMaym":
                A_0.Format.WidthPercent = ParseLength2(A_2) / 10f;
                return;
            case "paragraph":
                A_0.Format.HeightPercent = ParseLength2(A_2) / 10f;
                return;
            case "topAndBottomMargins":
                A_0.Format.RelationWidth = ParseHorizontalOrigin(A_2);
                return;
            case "leftAndRightMargins":
                A_0.Format.RelationHeight = ParseVerticalOrigin(A_2);
                return;
            case "insideAndOutsideMargins":
                A_0.Format.TextAnchor = ParseTextAnchor(A_2);
                return;
            case "topOrBottomMargins":
                // Math.Round uses banker's rounding by default, so 2.5 becomes 2. Negatives get
                // 360 added only once: -90 gives 270 but -450 gives -90. Values above 360 are kept
                // as they are.
                int num = (int) Math.Round((double) ParseLength2(A_2));
                if (num >= 0)
                {
                    A_0.Format.Rotation = (float) num;
                }
                else
                {
                    A_0.Format.Rotation = (float) (360 + num);
                }
                return;
            case "innerOrOuterMargins":
                A_0.Format.WrapDistanceLeft = ParseLength2(A_2);
                return;
            case "bottomOrTopMargins":
                A_0.Format.WrapDistanceRight = ParseLength2(A_2);
                return;
            case "outerOrInnerMargins":
                A_0.Format.WrapDistanceTop = ParseLength2(A_2);
                return;
            case "paddingRelative":
                A_0.Format.WrapDistanceBottom = ParseLength2(A_2);
                return;
            case "line_height":
                A_0.Format.TextBoxWrapMode = ParseWrapMode(A_2);
                return;
        }
        // An unrecognised name is kept as "name:value" text, so the name "foo" with the value
        // "bar" adds "foo:bar" instead of being dropped.
        A_0.Format.DocxStyleProps.Add(A_1 + ":" + A_2);
    }

    /// <summary>
    /// Only the exact text "none" gives None. Every other value, including "None", gives Square.
    /// </summary>
    private TextBoxWrapMode ParseWrapMode(string A_0)
    {
        if (A_0 == "none")
        {
            return TextBoxWrapMode.None;
        }
        return TextBoxWrapMode.Square;
    }

    /// <summary>
    /// The match is case-sensitive, and any value not listed gives ShapeVerticalAlignment.None.
    /// </summary>
    private ShapeVerticalAlignment ParseTextAnchor(string A_0)
    {
        if (A_0 == "center")
        {
            return ShapeVerticalAlignment.Center;
        }
        if (A_0 == "top")
        {
            return ShapeVerticalAlignment.Top;
        }
        if (A_0 == "bottom")
        {
            return ShapeVerticalAlignment.Bottom;
        }
        return ShapeVerticalAlignment.None;
    }

    /// <summary>
    /// The text is split on ':' and the parts are returned only when there are exactly two. "a:b"
    /// gives ["a","b"] and "a:" gives ["a",""], while "a" or "a:b:c" give null, so callers must
    /// check for null.
    /// </summary>
    private string[] SplitColonPair(string A_0)
    {
        A_0 = A_0.Replace("", string.Empty);
        char[] chArray = new char[1];
        chArray[0] = ':';
        char[] separator = chArray;
        string[] strArray = A_0.Split(separator);
        if (strArray.Length == 2)
        {
            return strArray;
        }
        return null;
    }
}
