/*
 * Copies text box shape settings from XML attributes and inline style pairs onto a TextBox's
 * Format, turning measurement strings into numbers along the way. ReadTextBoxShape reads separate
 * attributes from the reader's current element and passes each one to a small parser.
 * ApplyStyleProperty sends one name/value pair through a keyword table that is built on first use
 * and shared, then sets the matching Format property; pairs it does not recognize are kept as raw
 * strings. ParseLineWidth and ParseToTwips follow the same pattern: strip a known unit suffix,
 * parse the number with the invariant culture, and convert it through the shared UnitConverter
 * instance. Malformed numeric text makes float.Parse or int.Parse throw, and the exception passes
 * to the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// Each attribute is handled on its own: an absent or empty attribute leaves the matching
    /// Format property as it was, so values set earlier on the same TextBox survive. GetAttribute
    /// only reads the current element and does not move the reader.
    /// </summary>
    private void ReadTextBoxShape(XmlReader reader, TextBox textBox)
    {
        string attribute = reader.GetAttribute(BookmarkStart.b("126189", 0));
        if (!string.IsNullOrEmpty(attribute))
        {
            textBox.Format.ShapeTypeId = ParseCount(attribute);
        }

        attribute = reader.GetAttribute(BookmarkStart.b("28095", 0));
        if (!string.IsNullOrEmpty(attribute))
        {
            textBox.Format.LineColor = ParseColor(attribute);
        }

        attribute = reader.GetAttribute(BookmarkStart.b("28094", 0));
        if (!string.IsNullOrEmpty(attribute))
        {
            textBox.Format.LineWidth = ParseLineWidth(attribute);
        }

        attribute = reader.GetAttribute(BookmarkStart.b("28121", 0));
        // When this attribute holds one particular value, FillColor is cleared to Color.Empty and
        // the else branch is skipped, so the attribute that feeds FillEfects is not read at all
        // for that element.
        if (!string.IsNullOrEmpty(attribute) && attribute == BookmarkStart.b("11374", 0))
        {
            textBox.Format.FillColor = Color.Empty;
        }
        else
        {
            // A present value sets both FillEfects.Color and FillEfects.Type; when it is absent,
            // neither changes.
            attribute = reader.GetAttribute(BookmarkStart.b("56644", 0));
            if (!string.IsNullOrEmpty(attribute))
            {
                textBox.Format.FillEfects.Color = ParseColor(attribute);
                textBox.Format.FillEfects.Type = BackgroundType.Color;
            }
        }

        attribute = reader.GetAttribute(BookmarkStart.b("56650", 0));
        if (!string.IsNullOrEmpty(attribute))
        {
            // NoLine becomes true for any of the three compared values and false for any other
            // non-empty value.
            textBox.Format.NoLine = attribute == BookmarkStart.b("28151", 0) || attribute == BookmarkStart.b("28234", 0) || attribute == BookmarkStart.b("26630", 0);
        }

        // The attribute is looked up under a namespace taken from namespaceUris. IsAllowInCell is
        // false for any of the three compared values and true for any other non-empty value.
        attribute = reader.GetAttribute(BookmarkStart.b("56645", 0), namespaceUris[BookmarkStart.b("126192", 0)]);
        if (!string.IsNullOrEmpty(attribute))
        {
            textBox.Format.IsAllowInCell = !(attribute == BookmarkStart.b("28203", 0) || attribute == BookmarkStart.b("28040", 0) || attribute == BookmarkStart.b("28046", 0));
        }

        attribute = reader.GetAttribute(BookmarkStart.b("11376", 0));
        if (!string.IsNullOrEmpty(attribute))
        {
            textBox.Format.WrapPolygon = ParsePairs(attribute);
        }

        attribute = reader.GetAttribute(BookmarkStart.b("11375", 0));
        if (!string.IsNullOrEmpty(attribute))
        {
            textBox.Format.Adjustment = ParseIntList(attribute);
        }

        // The same key is used both as the local name and as the namespaceUris key. AllowOverlap
        // follows the same negated three-value test as IsAllowInCell, but the first compared value
        // is different.
        attribute = reader.GetAttribute(BookmarkStart.b("126192", 0), namespaceUris[BookmarkStart.b("126192", 0)]);
        if (!string.IsNullOrEmpty(attribute))
        {
            textBox.Format.AllowOverlap = !(attribute == BookmarkStart.b("28206", 0) || attribute == BookmarkStart.b("28040", 0) || attribute == BookmarkStart.b("28046", 0));
        }
    }

    /// <summary>
    /// Returns a width in points. The first suffix case returns the parsed number unchanged. The
    /// next four convert from millimeters, pixels, inches and centimeters through UnitConverter.
    /// Text with none of the five suffixes is divided by 12700, so 25400 gives 2.
    /// </summary>
    private float ParseLineWidth(string value)
    {
        float number;
        if (value.EndsWith(BookmarkStart.b("28300", 2)))
        {
            // The invariant culture with NumberStyles.Float accepts only '.' as the decimal
            // separator, so a number written as 1,5 makes float.Parse throw a FormatException.
            value = value.Replace(BookmarkStart.b("28300", 2), string.Empty);
            return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        if (value.EndsWith(BookmarkStart.b("28306", 2)))
        {
            value = value.Replace(BookmarkStart.b("28306", 2), string.Empty);
            number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetSharedInstance().ConvertUnits(number, PrintUnits.Millimeter, PrintUnits.Point);
        }
        if (value.EndsWith(BookmarkStart.b("28312", 2)))
        {
            value = value.Replace(BookmarkStart.b("28312", 2), string.Empty);
            number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetSharedInstance().ConvertUnits(number, PrintUnits.Pixel, PrintUnits.Point);
        }
        if (value.EndsWith(BookmarkStart.b("28318", 2)))
        {
            value = value.Replace(BookmarkStart.b("28318", 2), string.Empty);
            number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetSharedInstance().ConvertUnits(number, PrintUnits.Inch, PrintUnits.Point);
        }
        if (value.EndsWith(BookmarkStart.b("28324", 2)))
        {
            value = value.Replace(BookmarkStart.b("28324", 2), string.Empty);
            number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetSharedInstance().ConvertUnits(number, PrintUnits.Centimeter, PrintUnits.Point);
        }
        number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        return number / 12700f;
    }

    /// <summary>
    /// Converts a measurement to twentieths of a point. Each suffix branch first gets points,
    /// directly for the first suffix and through UnitConverter for the others. It then multiplies
    /// by 20 and truncates to int, so 1.5 in the first suffix case gives 30.
    /// </summary>
    private int ParseToTwips(string value)
    {
        float number;
        if (value.EndsWith(BookmarkStart.b("28330", 3)))
        {
            value = value.Replace(BookmarkStart.b("28330", 3), string.Empty);
            return (int)(float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) * 20f);
        }
        if (value.EndsWith(BookmarkStart.b("28336", 3)))
        {
            value = value.Replace(BookmarkStart.b("28336", 3), string.Empty);
            number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (int)((float)UnitConverter.GetSharedInstance().ConvertUnits(number, PrintUnits.Millimeter, PrintUnits.Point) * 20f);
        }
        if (value.EndsWith(BookmarkStart.b("28342", 3)))
        {
            value = value.Replace(BookmarkStart.b("28342", 3), string.Empty);
            number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (int)((float)UnitConverter.GetSharedInstance().ConvertUnits(number, PrintUnits.Pixel, PrintUnits.Point) * 20f);
        }
        if (value.EndsWith(BookmarkStart.b("28348", 3)))
        {
            value = value.Replace(BookmarkStart.b("28348", 3), string.Empty);
            number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (int)((float)UnitConverter.GetSharedInstance().ConvertUnits(number, PrintUnits.Inch, PrintUnits.Point) * 20f);
        }
        if (value.EndsWith(BookmarkStart.b("28354", 3)))
        {
            value = value.Replace(BookmarkStart.b("28354", 3), string.Empty);
            number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (int)((float)UnitConverter.GetSharedInstance().ConvertUnits(number, PrintUnits.Centimeter, PrintUnits.Point) * 20f);
        }
        // Unsuffixed text is parsed and truncated toward zero with no scaling, so 12.9 gives 12.
        return (int)float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Maps one style name/value pair onto a Format property and returns once it has been applied.
    /// A null name, or a name missing from the table, falls through to the last line. That line
    /// keeps the pair as one string in DocxStyleProps instead of dropping it.
    /// </summary>
    private void ApplyStyleProperty(TextBox textBox, string name, string value)
    {
        if (name != null)
        {
            // The table is stored in the static KeywordTables.TokenTable073, so it is built on the
            // first call and reused by later calls and by every reader instance. Its indexes 0 to
            // 21 must stay in step with the switch cases below.
            if (KeywordTables.TokenTable073 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(22);
                table.Add(BookmarkStart.b("28184", 0), 0);
                table.Add(BookmarkStart.b("28141", 0), 1);
                table.Add(BookmarkStart.b("28210", 0), 2);
                table.Add(BookmarkStart.b("28360", 0), 3);
                table.Add(BookmarkStart.b("28366", 0), 4);
                table.Add(BookmarkStart.b("28372", 0), 5);
                table.Add(BookmarkStart.b("28378", 0), 6);
                table.Add(BookmarkStart.b("28384", 0), 7);
                table.Add(BookmarkStart.b("28390", 0), 8);
                table.Add(BookmarkStart.b("28396", 0), 9);
                table.Add(BookmarkStart.b("28402", 0), 10);
                table.Add(BookmarkStart.b("28408", 0), 11);
                table.Add(BookmarkStart.b("28414", 0), 12);
                table.Add(BookmarkStart.b("28420", 0), 13);
                table.Add(BookmarkStart.b("28426", 0), 14);
                table.Add(BookmarkStart.b("28432", 0), 15);
                table.Add(BookmarkStart.b("28438", 0), 16);
                table.Add(BookmarkStart.b("28444", 0), 17);
                table.Add(BookmarkStart.b("28450", 0), 18);
                table.Add(BookmarkStart.b("28456", 0), 19);
                table.Add(BookmarkStart.b("28462", 0), 20);
                table.Add(BookmarkStart.b("28468", 0), 21);
                KeywordTables.TokenTable073 = table;
            }

            int index;
            if (KeywordTables.TokenTable073.TryGetValue(name, out index))
            {
                switch (index)
                {
                    case 0:
                        textBox.Format.HorizontalPosition = ParseMeasure(value);
                        return;
                    case 1:
                        textBox.Format.VerticalPosition = ParseMeasure(value);
                        return;
                    case 2:
                        textBox.Format.Width = ParseMeasure(value);
                        return;
                    case 3:
                        textBox.Format.Height = ParseMeasure(value);
                        return;
                    case 4:
                        // int.Parse throws on text such as 2.5. An order of zero or less puts the
                        // shape behind text: -3 gives IsBelowText true and the Behind style. Any
                        // positive order gives InFrontOfText.
                        int order = int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
                        textBox.Format.OrderIndex = (long)order;
                        textBox.Format.IsBelowText = order <= 0;
                        if (!textBox.Format.IsBelowText)
                        {
                            textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
                        }
                        else
                        {
                            textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
                        }
                        return;
                    case 5:
                        textBox.Format.HorizontalAlignment = ParseHorizontalAlignment(value);
                        return;
                    case 6:
                        textBox.Format.VerticalAlignment = ParseVerticalAlignment(value);
                        return;
                    case 7:
                        textBox.Format.VerticalOrigin = ParseVerticalOrigin(value);
                        return;
                    case 8:
                        textBox.Format.HorizontalOrigin = ParseHorizontalOrigin(value);
                        return;
                    case 9:
                        // Each of the four percent properties takes a tenth of the parsed measure,
                        // so a measure of 500 becomes 50.
                        textBox.Format.LeftPercent = ParseMeasure(value) / 10f;
                        return;
                    case 10:
                        textBox.Format.TopPercent = ParseMeasure(value) / 10f;
                        return;
                    case 11:
                        textBox.Format.WidthPercent = ParseMeasure(value) / 10f;
                        return;
                    case 12:
                        textBox.Format.HeightPercent = ParseMeasure(value) / 10f;
                        return;
                    case 13:
                        // The width relation reuses the horizontal origin parser, and the height
                        // relation reuses the vertical one.
                        textBox.Format.RelationWidth = ParseHorizontalOrigin(value);
                        return;
                    case 14:
                        textBox.Format.RelationHeight = ParseVerticalOrigin(value);
                        return;
                    case 15:
                        textBox.Format.TextAnchor = ParseTextAnchor(value);
                        return;
                    case 16:
                        // Math.Round rounds halves to even by default, so 2.5 gives 2. A negative
                        // result is then shifted by one full turn, so -90 becomes 270. Because 360
                        // is added only once, -450 still ends up at -90.
                        int rotation = (int)Math.Round((double)ParseMeasure(value));
                        if (rotation >= 0)
                        {
                            textBox.Format.Rotation = (float)rotation;
                        }
                        else
                        {
                            textBox.Format.Rotation = (float)(360 + rotation);
                        }
                        return;
                    case 17:
                        textBox.Format.WrapDistanceLeft = ParseMeasure(value);
                        return;
                    case 18:
                        textBox.Format.WrapDistanceRight = ParseMeasure(value);
                        return;
                    case 19:
                        textBox.Format.WrapDistanceTop = ParseMeasure(value);
                        return;
                    case 20:
                        textBox.Format.WrapDistanceBottom = ParseMeasure(value);
                        return;
                    case 21:
                        textBox.Format.TextBoxWrapMode = ParseWrapMode(value);
                        return;
                }
            }
        }
        // Reached only for a null or unrecognized name. string.Concat treats a null name as empty,
        // so the stored string then starts with the separator.
        textBox.Format.DocxStyleProps.Add(string.Concat(name, BookmarkStart.b("28044", 0), value));
    }

    private TextBoxWrapMode ParseWrapMode(string value)
    {
        // Only an exact, case-sensitive match of one value gives None; null and every other string
        // give Square.
        if (value != null && value == BookmarkStart.b("28474", 14))
        {
            return TextBoxWrapMode.None;
        }
        return TextBoxWrapMode.Square;
    }

    private ShapeVerticalAlignment ParseTextAnchor(string value)
    {
        // Three exact, case-sensitive values map to Center, Top and Bottom; null or any other
        // value gives None.
        if (value != null)
        {
            if (value == BookmarkStart.b("28480", 0))
            {
                return ShapeVerticalAlignment.Center;
            }
            if (value == BookmarkStart.b("28486", 0))
            {
                return ShapeVerticalAlignment.Top;
            }
            if (value == BookmarkStart.b("28492", 0))
            {
                return ShapeVerticalAlignment.Bottom;
            }
        }
        return ShapeVerticalAlignment.None;
    }

    private string[] SplitPair(string value)
    {
        // Removes every occurrence of one substring, then splits on ':'. A null value throws here
        // from Replace.
        value = value.Replace(BookmarkStart.b("28498", 13), string.Empty);
        string[] parts = value.Split(new char[] { ':' });
        // Returns the parts only when exactly one colon remains. 'a:b' gives {"a", "b"}, while
        // 'a:b:c' or a value with no colon gives null, so callers must check for null.
        if (parts.Length == 2)
        {
            return parts;
        }
        return null;
    }
}
