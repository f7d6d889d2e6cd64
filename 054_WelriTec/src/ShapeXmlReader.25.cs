/*
 * Turns the attributes of the XML element the reader currently sits on into formatting for a
 * TextBox. ReadShapeStyle splits the "v" attribute into entries for ApplyStyleProperty, then
 * passes the same reader to ReadShapeFormat, which copies the stroke, fill, wrap, adjustment and
 * overlap attributes onto textBox.Format. ReadLineFormat sets dash and line style through two
 * string-to-enum lookups. Every read goes through GetAttribute, so the reader's position does not
 * move and these methods can run on one element in any order. Length strings are converted to
 * points through the shared UnitConverter3 instance.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Globalization;
using WelriTec;
using WelriTec.Fields;
using Spire.Drawing;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.Shapes.Charts;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Fields.OMath;
using Spire.Layouting;

/// <summary>
/// Reads shape formatting from xml.
/// </summary>
internal partial class ShapeXmlReader : IDisposable
{
    /// <summary>
    /// Parses a measurement to points.
    /// </summary>
    private float ParseMeasureToPoints(string value)
    {
        // The suffix decides the unit: "in" is converted from inches, "pt" is taken as is, an
        // empty string gives 0, and anything else is read as millimeters, so "10" becomes 10 mm
        // expressed in points. The suffix tests are case sensitive.
        float result;
        if (value.EndsWith("in"))
        {
            // Replace removes every occurrence of the suffix, not only the trailing one. What is
            // left must be a number in invariant culture, or Parse throws FormatException.
            string newValue = value.Replace("in", string.Empty);
            result = (float)UnitConverter3.GetInstance().ConvertUnit(double.Parse(newValue, NumberStyles.Float, CultureInfo.InvariantCulture), PrintUnits.Inch, PrintUnits.Point);
        }
        else if (value.EndsWith("pt"))
        {
            string newValue = value.Replace("pt", string.Empty);
            result = float.Parse(newValue, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        else
        {
            // Only the empty case returns early. A null value throws at the EndsWith call above.
            if (value == string.Empty)
                return 0.0f;
            else
            {
                double valuedouble = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
                result = (float)UnitConverter3.GetInstance().ConvertUnit(valuedouble, PrintUnits.Millimeter, PrintUnits.Point);
            }
        }

        return result;
    }

    /// <summary>
    /// Gets Stroke Attribute value.
    /// </summary>
    private void ReadLineFormat(XmlReader xmlReader, TextBox textBox)
    {
        // Each attribute is optional, and a missing one leaves the format's current value
        // untouched.
        string dashstyle = xmlReader.GetAttribute("dashstyle");
        if (dashstyle != null)
            textBox.Format.LineDashing = this.ParseLineDashing(dashstyle);

        string val2 = xmlReader.GetAttribute("linestyle");
        if (val2 != null)
            textBox.Format.LineStyle = this.ParseLineStyle(val2);
    }

    /// <summary>
    /// Gets TextBoxLineStyle.
    /// </summary>
    /// <param name="val">The value.</param>
    /// <returns></returns>
    private TextBoxLineStyle ParseLineStyle(string val)
    {
        // Matching is exact and case sensitive. Any other string, including null, falls back to
        // Simple.
        switch (val)
        {
            case "thinThick":
                return TextBoxLineStyle.ThinThick;
            case "thickThin":
                return TextBoxLineStyle.ThickThin;
            case "threVmlLines":
                return TextBoxLineStyle.Triple;
            case "doubleVmlLines":
                return TextBoxLineStyle.Double;
            default:
                return TextBoxLineStyle.Simple;
        }
    }

    /// <summary>
    /// Gets LineDashing.
    /// </summary>
    /// <param name="val">The value.</param>
    /// <returns></returns>
    private LineDashing ParseLineDashing(string val)
    {
        // Both "1 1" and "Dot" give Dot. Only lowercase "dash" is recognised, and unknown or
        // differently cased names fall back to Solid.
        switch (val)
        {
            case "1 1":
            case "Dot":
                return LineDashing.Dot;
            case "DashDot":
                return LineDashing.DashDot;
            case "dash":
                return LineDashing.DashGEL;
            case "DashDotDot":
                return LineDashing.LongDashDotDotGEL;
            case "LongDash":
                return LineDashing.LongDashGEL;
            case "LongDashDot":
                return LineDashing.LongDashDotGEL;
            default:
                return LineDashing.Solid;
        }
    }

    /// <summary>
    /// Reads the shape style.
    /// </summary>
    private void ReadShapeStyle(XmlReader xmlReader, IDocumentObject docObj)
    {
        // The as-cast yields null when docObj is not a TextBox, and that null is passed on
        // unchanged to ApplyStyleProperty and ReadShapeFormat.
        TextBox textbox = docObj as TextBox;
        // Everything below, including ReadShapeFormat, runs only when the element carries a "v"
        // attribute.
        string path = xmlReader.GetAttribute("v");
        if (path != null)
        {
            path = path.Trim();
            char[] spliter = { ';' };
            // Each ';'-separated entry goes through SplitKeyValue. Entries for which it returns
            // null are skipped, and the rest are applied as key and value.
            string[] values = path.Split(spliter);
            string[] value = new string[2];
            for (int i = 0, count = values.Length; i < count; i++)
            {
                value = this.SplitKeyValue(values[i]);
                if (value != null)
                    this.ApplyStyleProperty(textbox, value[0], value[1]);
            }
            this.ReadShapeFormat(xmlReader, textbox);
        }
    }

    /// <summary>
    /// Parse Attribute
    /// </summary>
    private void ReadShapeFormat(XmlReader xmlReader, TextBox textBox)
    {
        // As with every attribute below, an absent or empty value leaves the matching property as
        // it was.
        string value = xmlReader.GetAttribute("o");
        if (!string.IsNullOrEmpty(value))
        {
            textBox.Format.ShapeTypeId = this.ParseInt(value);
        }
        value = xmlReader.GetAttribute("strokecolor");
        if (!string.IsNullOrEmpty(value))
        {
            textBox.Format.LineColor = this.ParseColor2(value);
        }
        value = xmlReader.GetAttribute("strokeweight");
        if (!string.IsNullOrEmpty(value))
        {
            textBox.Format.LineWidth = this.ParseLineWidth(value);
        }
        //着色
        value = xmlReader.GetAttribute("filled");
        // Only the exact string "false" clears the fill. Any other value, such as "f", falls
        // through to fillcolor, which sets both the fill color and the Color background type.
        if (!string.IsNullOrEmpty(value) && value == "false")
        {
            textBox.Format.FillColor = Color.Empty;
        }
        else
        {
            //颜色填充
            value = xmlReader.GetAttribute("fillcolor");
            if (!string.IsNullOrEmpty(value))
            {
                textBox.Format.FillEfects.Color = this.ParseColor2(value);
                textBox.Format.FillEfects.Type = BackgroundType.Color;
            }
        }
        //着色
        value = xmlReader.GetAttribute("stroked");
        if (!string.IsNullOrEmpty(value))
        {
            // Unlike filled, stroked treats "f", "false" and "0" as off. Any other non-empty value
            // sets NoLine to false.
            textBox.Format.NoLine = value == "f" || value == "false" || value == "0";
        }
        //内容是否放置在Cell中
        value = xmlReader.GetAttribute("allowincell", Schema.o);
        // allowincell and oned are looked up in the Schema.o namespace rather than the default
        // one. Each becomes true unless its value is "f", "false" or "0".
        if (!string.IsNullOrEmpty(value))
        {
            textBox.Format.IsAllowInCell = value != "f" && value != "false" && value != "0";
        }
        //WrapPolygon
        value = xmlReader.GetAttribute("path");
        if (!string.IsNullOrEmpty(value))
        {
            textBox.Format.WrapPolygon = this.ParsePointList(value);
        }
        //Adjustment
        value = xmlReader.GetAttribute("adj");
        if (!string.IsNullOrEmpty(value))
        {
            textBox.Format.Adjustment = this.ParseIntList(value);
        }
        //内容是否AllowOverlap
        value = xmlReader.GetAttribute("oned", Schema.o);
        if (!string.IsNullOrEmpty(value))
        {
            // The oned attribute is what sets AllowOverlap.
            textBox.Format.AllowOverlap = value != "f" && value != "false" && value != "0";
        }
    }

    /// <summary>
    /// Parses a line width to points.
    /// </summary>
    private float ParseLineWidth(string val)
    {
        // Units are tried in the order pt, in, px, cm, mm. Each branch converts the number before
        // the suffix to points.
        if (val.EndsWith("pt"))
        {
            val = val.Replace("pt", string.Empty);
            return float.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        else if (val.EndsWith("in"))
        {
            val = val.Replace("in", string.Empty);
            float v = float.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (float)UnitConverter3.GetInstance().ConvertUnit(v, PrintUnits.Inch, PrintUnits.Point);
        }
        else if (val.EndsWith("px"))
        {
            val = val.Replace("px", string.Empty);
            float v = float.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (float)UnitConverter3.GetInstance().ConvertUnit(v, PrintUnits.Pixel, PrintUnits.Point);
        }
        else if (val.EndsWith("cm"))
        {
            val = val.Replace("cm", string.Empty);
            float v = float.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (float)UnitConverter3.GetInstance().ConvertUnit(v, PrintUnits.Centimeter, PrintUnits.Point);
        }
        else if (val.EndsWith("mm"))
        {
            val = val.Replace("mm", string.Empty);
            float v = float.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (float)UnitConverter3.GetInstance().ConvertUnit(v, PrintUnits.Millimeter, PrintUnits.Point);
        }
        else
        {
            // A bare number is divided by 12700, so "25400" gives 2 points and "6350" gives 0.5.
            float twip = float.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (float)(twip / 12700);
        }
    }
}
