/*
 * Reads textbox formatting from the attributes of the XML element the reader is currently on and
 * stores it on a TextBox's Format object. ReadShapeStyle splits a semicolon-separated style
 * attribute into property pairs for ApplyTextBoxStyle, then passes the same reader to
 * ReadTextBoxFormat for the remaining attributes. ReadInternalMargin and ReadLineFormat fill in
 * margins, dashing and line style. All of these rely on Parse helpers that map attribute text to
 * enum members, or convert lengths with unit suffixes to points or twips. None of the shown
 * methods advances the reader, so every read applies to the same current element.
 */
using System;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Parses the textbox internal margin.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="tbox">The textbox.</param>
    private void ReadInternalMargin(XmlReader reader, TextBox tbox)
    {
        string[] str;
        // The whole margin list comes from one attribute; when it is absent, the textbox margins
        // stay exactly as they were.
        string attribute = reader.GetAttribute(BookmarkStart.b("", 3));
        if (attribute != null)
        {
            // The value from BookmarkStart.b with key 3 is removed from the text before splitting
            // on commas, so each remaining piece holds one length for ParseLengthToPoints.
            str = attribute.Replace(BookmarkStart.b("", 3), string.Empty).Split(new char[] { ',' });
            int i = 0;
            int count = str.Length;
            while (i < count)
            {
                // Position decides the side: index 0 is left, 1 top, 2 right and 3 bottom. An
                // empty piece skips its side and keeps the old margin, so ",4,,2" changes only top
                // and bottom.
                if (str[i] != string.Empty)
                {
                    // Pieces after the fourth are still parsed but match no case and are dropped.
                    // A piece that reaches float.Parse and is not a number raises a
                    // FormatException out of this method.
                    float margin = ParseLengthToPoints(str[i]);
                    switch (i)
                    {
                        case 0:
                            tbox.Format.InternalMargin.Left = margin;
                            break;


                        case 1:
                            tbox.Format.InternalMargin.Top = margin;
                            break;


                        case 2:
                            tbox.Format.InternalMargin.Right = margin;
                            break;


                        case 3:
                            tbox.Format.InternalMargin.Bottom = margin;
                            break;
                    }
                }

                i++;
            }
        }
    }

    /// <summary>
    /// Parses the internal margin value.
    /// </summary>
    /// <param name="strInnerMargin">The string inner margin.</param>
    private float ParseLengthToPoints(string strInnerMargin)
    {
        float num;
        // One key feeds every suffix test below; each test checks the end of the string, and the
        // first match decides how the number is read.
        int stringKey = 5;

        // An empty length means no margin and yields 0 instead of a parse failure.
        if (strInnerMargin == string.Empty)
        {
            return 0f;
        }

        // A length ending in this suffix is not parsed at all and counts as 0 points.
        if (strInnerMargin.EndsWith(BookmarkStart.b("", stringKey)))
        {
            return 0f;
        }

        if (strInnerMargin.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strInnerMargin = strInnerMargin.Replace(BookmarkStart.b("", stringKey), string.Empty);
            // Here the number is returned as points after the suffix is removed; invariant culture
            // with NumberStyles.Float rejects a comma decimal separator, so "1,5" throws.
            return float.Parse(strInnerMargin, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
        }

        if (strInnerMargin.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strInnerMargin = strInnerMargin.Replace(BookmarkStart.b("", stringKey), string.Empty);
            return (float)UnitConverter.GetInstance().ConvertUnits(Convert.ToDouble(strInnerMargin, global::System.Globalization.CultureInfo.InvariantCulture), global::Spire.Layouting.PrintUnits.Inch, global::Spire.Layouting.PrintUnits.Point);
        }

        // A value with none of the suffixes is read as millimeters and converted, so a bare number
        // is never taken as points directly.
        num = float.Parse(strInnerMargin, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
        return (float)UnitConverter.GetInstance().ConvertUnits(num, global::Spire.Layouting.PrintUnits.Millimeter, global::Spire.Layouting.PrintUnits.Point);
    }

    /// <summary>
    /// Parses the textbox border style.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="tbox">The textbox.</param>
    private void ReadLineFormat(XmlReader reader, TextBox tbox)
    {
        // Dashing and line style come from separate attributes, and each is applied only when
        // present, so a missing one keeps the textbox's current setting.
        string attribute = reader.GetAttribute(BookmarkStart.b("", 11));
        if (attribute != null)
        {
            tbox.Format.LineDashing = ParseLineDashing(attribute);
        }

        attribute = reader.GetAttribute(BookmarkStart.b("", 11));
        if (attribute != null)
        {
            tbox.Format.LineStyle = ParseLineStyle(attribute);
        }
    }

    /// <summary>
    /// Parses the border dash style.
    /// </summary>
    /// <param name="strDashStyle">The string dash style.</param>
    private LineDashing ParseLineDashing(string strDashStyle)
    {
        // Comparisons are exact and case-sensitive and run top to bottom; the first match wins, so
        // reordering them changes the result whenever two comparisons accept the same text.
        int stringKey = 15;
        if (strDashStyle != null)
        {
            // Either of the two accepted texts in this test gives a dotted line.
            if (strDashStyle == BookmarkStart.b("", stringKey) || strDashStyle == BookmarkStart.b("", stringKey))
            {
                return LineDashing.Dot;
            }

            if (strDashStyle == BookmarkStart.b("", stringKey))
            {
                return LineDashing.DashGEL;
            }

            if (strDashStyle == BookmarkStart.b("", stringKey))
            {
                return LineDashing.DashDot;
            }

            if (strDashStyle == BookmarkStart.b("", stringKey))
            {
                return LineDashing.LongDashGEL;
            }

            if (strDashStyle == BookmarkStart.b("", stringKey))
            {
                return LineDashing.LongDashDotGEL;
            }

            if (strDashStyle == BookmarkStart.b("", stringKey))
            {
                return LineDashing.LongDashDotDotGEL;
            }
        }

        // Null or any unrecognised text falls back to a solid line instead of failing.
        return LineDashing.Solid;
    }

    /// <summary>
    /// Parses the textbox border line style.
    /// </summary>
    /// <param name="strLineStyle">The string line style.</param>
    private TextBoxLineStyle ParseLineStyle(string strLineStyle)
    {
        // Exact, case-sensitive comparisons are checked in order, and only the first match counts.
        int stringKey = 4;
        if (strLineStyle != null)
        {
            if (strLineStyle == BookmarkStart.b("", stringKey))
            {
                return TextBoxLineStyle.Double;
            }

            if (strLineStyle == BookmarkStart.b("", stringKey))
            {
                return TextBoxLineStyle.ThinThick;
            }

            if (strLineStyle == BookmarkStart.b("", stringKey))
            {
                return TextBoxLineStyle.ThickThin;
            }

            if (strLineStyle == BookmarkStart.b("", stringKey))
            {
                return TextBoxLineStyle.Triple;
            }
        }

        // Null and unrecognised values give the simple single line.
        return TextBoxLineStyle.Simple;
    }

    /// <summary>
    /// Parses the textbox style.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="tbox">The textbox.</param>
    private void ReadShapeStyle(XmlReader reader, IDocumentObject tbox)
    {
        TextBox box = tbox as TextBox;
        // Without this style attribute nothing is read, including the separate formatting
        // attributes that ReadTextBoxFormat handles.
        string attribute = reader.GetAttribute(BookmarkStart.b("", 13));
        if (attribute != null)
        {
            // Trimming first keeps outer whitespace off the first and last pieces; a trailing ';'
            // still leaves an empty final piece for SplitPropertyPair.
            attribute = attribute.Trim();
            string[] textArray = attribute.Split(new char[] { ';' });
            string[] propertyAndValue = new string[2];
            int i = 0;
            int length = textArray.Length;
            while (i < length)
            {
                // Each piece becomes a property name and a value; a null result means the piece
                // could not be split, and it is ignored rather than applied.
                propertyAndValue = SplitPropertyPair(textArray[i]);
                if (propertyAndValue != null)
                {
                    ApplyTextBoxStyle(box, propertyAndValue[0], propertyAndValue[1]);
                }
                i++;
            }

            // This runs after every style pair has been applied, so where both set the same Format
            // property, the value read here is assigned last and wins.
            ReadTextBoxFormat(reader, box);
        }
    }

    /// <summary>
    /// Parses the textbox style.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="tbox">The textbox.</param>
    private void ReadTextBoxFormat(XmlReader reader, TextBox tbox)
    {
        // Every attribute here is optional; null and empty values are both skipped and leave the
        // existing Format value untouched.
        var attribute = reader.GetAttribute(BookmarkStart.b("", 17));
        if (!string.IsNullOrEmpty(attribute))
        {
            tbox.Format.ShapeTypeId = ParseInt(attribute);
        }

        attribute = reader.GetAttribute(BookmarkStart.b("", 17));
        if (!string.IsNullOrEmpty(attribute))
        {
            tbox.Format.LineColor = ParseColor(attribute);
        }

        attribute = reader.GetAttribute(BookmarkStart.b("", 17));
        if (!string.IsNullOrEmpty(attribute))
        {
            tbox.Format.LineWidth = ParseLineWidth(attribute);
        }

        string str = reader.GetAttribute(BookmarkStart.b("", 17));
        // A fill attribute equal to one specific value clears FillColor to Color.Empty and skips
        // reading the fill colour below, so the two outcomes exclude each other.
        if (!string.IsNullOrEmpty(str) && str == BookmarkStart.b("", 17))
        {
            tbox.Format.FillColor = Color.Empty;
        }
        else
        {
            str = reader.GetAttribute(BookmarkStart.b("", 17));
            if (!string.IsNullOrEmpty(str))
            {
                // A fill colour that is present sets the fill effects colour and switches the
                // background type to a solid colour; FillColor itself is not assigned on this
                // path.
                tbox.Format.FillEfects.Color = ParseColor(str);
                tbox.Format.FillEfects.Type = BackgroundType.Color;
            }
        }


        attribute = reader.GetAttribute(BookmarkStart.b("", 17));
        if (!string.IsNullOrEmpty(attribute))
        {
            // NoLine becomes true for three accepted values only; any other non-empty value sets
            // it to false rather than leaving it unchanged.
            tbox.Format.NoLine = ((attribute == BookmarkStart.b("", 17)) || (attribute == BookmarkStart.b("", 17))) || (attribute == BookmarkStart.b("", 17));
        }

        // This attribute is matched by local name within the namespace URI looked up in
        // attributeNames, so a same-named attribute in another namespace is not seen.
        str = reader.GetAttribute(BookmarkStart.b("", 17), this.attributeNames[BookmarkStart.b("", 17)]);
        if (!string.IsNullOrEmpty(str))
        {
            // The test is inverted: only three values turn IsAllowInCell off, and every other
            // non-empty value, including unexpected ones, turns it on.
            tbox.Format.IsAllowInCell = ((str != BookmarkStart.b("", 17)) && (str != BookmarkStart.b("", 17))) && (str != BookmarkStart.b("", 17));
        }


        attribute = reader.GetAttribute(BookmarkStart.b("", 17));
        if (!string.IsNullOrEmpty(attribute))
        {
            tbox.Format.WrapPolygon = ParsePairs(attribute);
        }

        attribute = reader.GetAttribute(BookmarkStart.b("", 17));
        if (!string.IsNullOrEmpty(attribute))
        {
            tbox.Format.Adjustment = ParseIntList(attribute);
        }

        // This works like IsAllowInCell above: the attribute is namespaced through attributeNames,
        // and AllowOverlap is true for any value except the three listed.
        string str2 = reader.GetAttribute(BookmarkStart.b("", 17), this.attributeNames[BookmarkStart.b("", 17)]);
        if (!string.IsNullOrEmpty(str2))
        {
            tbox.Format.AllowOverlap = ((str2 != BookmarkStart.b("", 17)) && (str2 != BookmarkStart.b("", 17))) && (str2 != BookmarkStart.b("", 17));
        }
    }

    /// <summary>
    /// Parses the border width.
    /// </summary>
    /// <param name="strLineWidth">Width of the string line.</param>
    private float ParseLineWidth(string strLineWidth)
    {
        float num;
        // Suffix checks run in order and the first match picks the unit; the remaining number is
        // parsed with invariant culture.
        int stringKey = 1;

        // The string must not be null, because EndsWith is called on it directly;
        // ReadTextBoxFormat calls this only for non-empty values.
        if (strLineWidth.EndsWith(BookmarkStart.b("", stringKey)))
        {
            // Replace removes every occurrence of the suffix, not only the trailing one, before
            // parsing.
            strLineWidth = strLineWidth.Replace(BookmarkStart.b("", stringKey), string.Empty);
            // With this suffix the number is already in points and is returned unchanged.
            return float.Parse(strLineWidth, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
        }

        // Millimeter, pixel, inch and centimeter values each go through the shared UnitConverter
        // instance to points.
        if (strLineWidth.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strLineWidth = strLineWidth.Replace(BookmarkStart.b("", stringKey), string.Empty);
            num = float.Parse(strLineWidth, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetInstance().ConvertUnits(num, global::Spire.Layouting.PrintUnits.Millimeter, global::Spire.Layouting.PrintUnits.Point);
        }

        if (strLineWidth.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strLineWidth = strLineWidth.Replace(BookmarkStart.b("", stringKey), string.Empty);
            num = float.Parse(strLineWidth, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetInstance().ConvertUnits(num, global::Spire.Layouting.PrintUnits.Pixel, global::Spire.Layouting.PrintUnits.Point);
        }

        if (strLineWidth.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strLineWidth = strLineWidth.Replace(BookmarkStart.b("", stringKey), string.Empty);
            num = float.Parse(strLineWidth, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetInstance().ConvertUnits(num, global::Spire.Layouting.PrintUnits.Inch, global::Spire.Layouting.PrintUnits.Point);
        }

        if (strLineWidth.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strLineWidth = strLineWidth.Replace(BookmarkStart.b("", stringKey), string.Empty);
            num = float.Parse(strLineWidth, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetInstance().ConvertUnits(num, global::Spire.Layouting.PrintUnits.Centimeter, global::Spire.Layouting.PrintUnits.Point);
        }

        // A bare number is divided by 12700 instead of going through the converter, so "25400"
        // gives 2 points and "6350" gives 0.5.
        num = float.Parse(strLineWidth, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
        return (float)(num / 12700f);
    }

    /// <summary>
    /// Parses the size.
    /// </summary>
    /// <param name="strSize">Size of the string.</param>
    private int ParseTwips2(string strSize)
    {
        float num;
        // The result is in twips: each unit branch converts to points, multiplies by 20 and
        // truncates toward zero when cast to int.
        int stringKey = 13;

        if (strSize.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strSize = strSize.Replace(BookmarkStart.b("", stringKey), string.Empty);
            // Here the number is already in points, so "3.5" with this suffix gives 70 twips,
            // while "0.04" gives 0 after truncation.
            return (int)(float.Parse(strSize, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture) * 20f);
        }

        // The conversion and scaling happen in float before the cast, so fractional twips are cut
        // off rather than rounded.
        if (strSize.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strSize = strSize.Replace(BookmarkStart.b("", stringKey), string.Empty);
            num = float.Parse(strSize, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
            return (int)(((float)UnitConverter.GetInstance().ConvertUnits(num, global::Spire.Layouting.PrintUnits.Millimeter, global::Spire.Layouting.PrintUnits.Point)) * 20f);
        }

        if (strSize.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strSize = strSize.Replace(BookmarkStart.b("", stringKey), string.Empty);
            num = float.Parse(strSize, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
            return (int)(((float)UnitConverter.GetInstance().ConvertUnits(num, global::Spire.Layouting.PrintUnits.Pixel, global::Spire.Layouting.PrintUnits.Point)) * 20f);
        }

        if (strSize.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strSize = strSize.Replace(BookmarkStart.b("", stringKey), string.Empty);
            num = float.Parse(strSize, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
            return (int)(((float)UnitConverter.GetInstance().ConvertUnits(num, global::Spire.Layouting.PrintUnits.Inch, global::Spire.Layouting.PrintUnits.Point)) * 20f);
        }

        if (strSize.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strSize = strSize.Replace(BookmarkStart.b("", stringKey), string.Empty);
            num = float.Parse(strSize, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
            return (int)(((float)UnitConverter.GetInstance().ConvertUnits(num, global::Spire.Layouting.PrintUnits.Centimeter, global::Spire.Layouting.PrintUnits.Point)) * 20f);
        }

        // A bare number is taken as twips already: it is parsed and truncated but not multiplied,
        // so "12.9" returns 12 and "-1.5" returns -1.
        return (int)float.Parse(strSize, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
    }
}
