using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Globalization;

internal partial class WordXmlImporter
{
    private void ParseInsetMargins(XmlReader reader, WelriTec.Fields.TextBox textBox)
    {
        string inset = reader.GetAttribute(WelriTec.BookmarkStart.b("", 6));
        if (inset == null)
            return;
        inset = inset.Replace(WelriTec.BookmarkStart.b("", 6), string.Empty);
        string[] parts = inset.Split(',');
        for (int index = 0; index < parts.Length; index++)
        {
            if (parts[index] == string.Empty)
                continue;
            float margin = ParseLength(parts[index]);
            if (index == 0)
                textBox.Format.InternalMargin.Left = margin;
            else if (index == 1)
                textBox.Format.InternalMargin.Top = margin;
            else if (index == 2)
                textBox.Format.InternalMargin.Right = margin;
            else if (index == 3)
                textBox.Format.InternalMargin.Bottom = margin;
        }
    }

    private float ParseLength(string value)
    {
        float length;
        if (value == string.Empty)
            return 0f;
        if (value.EndsWith(WelriTec.BookmarkStart.b("", 17)))
            return 0f;
        if (value.EndsWith(WelriTec.BookmarkStart.b("", 17)))
        {
            value = value.Replace(WelriTec.BookmarkStart.b("", 17), string.Empty);
            length = float.Parse(value, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture);
        }
        else if (value.EndsWith(WelriTec.BookmarkStart.b("", 17)))
        {
            value = value.Replace(WelriTec.BookmarkStart.b("", 17), string.Empty);
            length = (float)(UnitConverter.GetInstance().ConvertUnits(Convert.ToDouble(value, CultureInfo.InvariantCulture), MeasureUnit3.Inch, MeasureUnit3.Point));
        }
        else
        {
            float number = float.Parse(value, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture);
            length = (float)(UnitConverter.GetInstance().ConvertUnits((double)number, MeasureUnit3.Centimeter, MeasureUnit3.Point));
        }
        return length;
    }

    private void ParseLineFormat(XmlReader reader, WelriTec.Fields.TextBox textBox)
    {
        string dashStyle = reader.GetAttribute(WelriTec.BookmarkStart.b("", 17));
        if (dashStyle != null)
            textBox.Format.LineDashing = ParseLineDashing(dashStyle);
        string lineStyle = reader.GetAttribute(WelriTec.BookmarkStart.b("", 17));
        if (lineStyle != null)
            textBox.Format.LineStyle = ParseLineStyle(lineStyle);
    }

    private WelriTec.LineDashing ParseLineDashing(string value)
    {
        int index;
        if (value == null)
            return WelriTec.LineDashing.Solid;
        if (LookupTables.LineDashingValues == null)
        {
            Dictionary<string, int> values = new Dictionary<string, int>(7);
            values.Add(WelriTec.BookmarkStart.b("", 0), 0);
            values.Add(WelriTec.BookmarkStart.b("", 0), 1);
            values.Add(WelriTec.BookmarkStart.b("", 0), 2);
            values.Add(WelriTec.BookmarkStart.b("", 0), 3);
            values.Add(WelriTec.BookmarkStart.b("", 0), 4);
            values.Add(WelriTec.BookmarkStart.b("", 0), 5);
            values.Add(WelriTec.BookmarkStart.b("", 0), 6);
            LookupTables.LineDashingValues = values;
        }
        if (!LookupTables.LineDashingValues.TryGetValue(value, out index))
            return WelriTec.LineDashing.Solid;
        switch (index)
        {
            case 0:
            case 1:
                return WelriTec.LineDashing.Dot;
            case 2:
                return WelriTec.LineDashing.DashGEL;
            case 3:
                return WelriTec.LineDashing.DashDot;
            case 4:
                return WelriTec.LineDashing.LongDashGEL;
            case 5:
                return WelriTec.LineDashing.LongDashDotGEL;
            case 6:
                return WelriTec.LineDashing.LongDashDotDotGEL;
        }
        return WelriTec.LineDashing.Solid;
    }

    private WelriTec.Documents.TextBoxLineStyle ParseLineStyle(string value)
    {
        if (value == null)
            return TextBoxLineStyle.Simple;
        if (value == WelriTec.BookmarkStart.b("", 13))
            return TextBoxLineStyle.Double;
        if (value == WelriTec.BookmarkStart.b("", 13))
            return TextBoxLineStyle.ThinThick;
        if (value == WelriTec.BookmarkStart.b("", 13))
            return TextBoxLineStyle.ThickThin;
        if (value == WelriTec.BookmarkStart.b("", 13))
            return TextBoxLineStyle.Triple;
        return TextBoxLineStyle.Simple;
    }

    private void ParseShapeProperties(XmlReader reader, IDocumentObject documentObject)
    {
        WelriTec.Fields.TextBox textBox = documentObject as WelriTec.Fields.TextBox;
        string style = reader.GetAttribute(WelriTec.BookmarkStart.b("", 14));
        if (style == null)
            return;
        style = style.Trim();
        char[] separators = new char[1];
        separators[0] = ';';
        string[] entries = style.Split(separators);
        string[] pair = new string[2];
        for (int index = 0; index < entries.Length; index++)
        {
            pair = SplitKeyValue(entries[index]);
            if (pair != null)
                ApplyTextBoxProperty(textBox, pair[0], pair[1]);
        }
        ParseTextBoxAttributes(reader, textBox);
    }

    private void ParseTextBoxAttributes(XmlReader reader, WelriTec.Fields.TextBox textBox)
    {
        string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
        if (!string.IsNullOrEmpty(value))
            textBox.Format.ShapeTypeId = ParseIntValue(value);

        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
        if (!string.IsNullOrEmpty(value))
            textBox.Format.LineColor = ParseColor(value);

        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
        if (!string.IsNullOrEmpty(value))
            textBox.Format.LineWidth = ParseLineWidth(value);

        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
        if (!string.IsNullOrEmpty(value) && value == WelriTec.BookmarkStart.b("", 18))
        {
            textBox.Format.FillColor = Color.Empty;
        }
        else
        {
            value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
            if (!string.IsNullOrEmpty(value))
            {
                textBox.Format.FillEfects.Color = ParseColor(value);
                textBox.Format.FillEfects.Type = WelriTec.Documents.BackgroundType.Color;
            }
        }

        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
        if (!string.IsNullOrEmpty(value))
            textBox.Format.NoLine = value == WelriTec.BookmarkStart.b("", 18) || value == WelriTec.BookmarkStart.b("", 18) || value == WelriTec.BookmarkStart.b("", 18);

        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18), attributeNames[WelriTec.BookmarkStart.b("", 18)]);
        if (!string.IsNullOrEmpty(value))
            textBox.Format.IsAllowInCell = (value == WelriTec.BookmarkStart.b("", 18) || value == WelriTec.BookmarkStart.b("", 18) || value == WelriTec.BookmarkStart.b("", 18)) ? false : true;

        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
        if (!string.IsNullOrEmpty(value))
            textBox.Format.WrapPolygon = ParseCoordinatePairs(value);

        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
        if (!string.IsNullOrEmpty(value))
            textBox.Format.Adjustment = ParseIntList(value);

        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18), attributeNames[WelriTec.BookmarkStart.b("", 18)]);
        if (!string.IsNullOrEmpty(value))
            textBox.Format.AllowOverlap = (value == WelriTec.BookmarkStart.b("", 18) || value == WelriTec.BookmarkStart.b("", 18) || value == WelriTec.BookmarkStart.b("", 18)) ? false : true;
    }

    private float ParseLineWidth(string value)
    {
        float width;
        if (value.EndsWith(WelriTec.BookmarkStart.b("", 11)))
        {
            value = value.Replace(WelriTec.BookmarkStart.b("", 11), string.Empty);
            return float.Parse(value, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture);
        }
        if (value.EndsWith(WelriTec.BookmarkStart.b("", 11)))
        {
            value = value.Replace(WelriTec.BookmarkStart.b("", 11), string.Empty);
            width = float.Parse(value, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture);
            return (float)(UnitConverter.GetInstance().ConvertUnits((double)width, MeasureUnit3.Centimeter, MeasureUnit3.Point));
        }
        if (value.EndsWith(WelriTec.BookmarkStart.b("", 11)))
        {
            value = value.Replace(WelriTec.BookmarkStart.b("", 11), string.Empty);
            width = float.Parse(value, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture);
            return (float)(UnitConverter.GetInstance().ConvertUnits((double)width, MeasureUnit3.Pica, MeasureUnit3.Point));
        }
        if (value.EndsWith(WelriTec.BookmarkStart.b("", 11)))
        {
            value = value.Replace(WelriTec.BookmarkStart.b("", 11), string.Empty);
            width = float.Parse(value, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture);
            return (float)(UnitConverter.GetInstance().ConvertUnits((double)width, MeasureUnit3.Inch, MeasureUnit3.Point));
        }
        if (value.EndsWith(WelriTec.BookmarkStart.b("", 11)))
        {
            value = value.Replace(WelriTec.BookmarkStart.b("", 11), string.Empty);
            width = float.Parse(value, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture);
            return (float)(UnitConverter.GetInstance().ConvertUnits((double)width, MeasureUnit3.Millimeter, MeasureUnit3.Point));
        }
        width = float.Parse(value, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture);
        return width / 12700f;
    }

    private int ParseTwips(string value)
    {
        float number;
        if (value.EndsWith(WelriTec.BookmarkStart.b("", 13)))
        {
            value = value.Replace(WelriTec.BookmarkStart.b("", 13), string.Empty);
            return (int)(float.Parse(value, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture) * 20f);
        }
        if (value.EndsWith(WelriTec.BookmarkStart.b("", 13)))
        {
            value = value.Replace(WelriTec.BookmarkStart.b("", 13), string.Empty);
            number = float.Parse(value, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture);
            return (int)((float)(UnitConverter.GetInstance().ConvertUnits((double)number, MeasureUnit3.Centimeter, MeasureUnit3.Point)) * 20f);
        }
        if (value.EndsWith(WelriTec.BookmarkStart.b("", 13)))
        {
            value = value.Replace(WelriTec.BookmarkStart.b("", 13), string.Empty);
            number = float.Parse(value, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture);
            return (int)((float)(UnitConverter.GetInstance().ConvertUnits((double)number, MeasureUnit3.Pica, MeasureUnit3.Point)) * 20f);
        }
        if (value.EndsWith(WelriTec.BookmarkStart.b("", 13)))
        {
            value = value.Replace(WelriTec.BookmarkStart.b("", 13), string.Empty);
            number = float.Parse(value, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture);
            return (int)((float)(UnitConverter.GetInstance().ConvertUnits((double)number, MeasureUnit3.Inch, MeasureUnit3.Point)) * 20f);
        }
        if (value.EndsWith(WelriTec.BookmarkStart.b("", 13)))
        {
            value = value.Replace(WelriTec.BookmarkStart.b("", 13), string.Empty);
            number = float.Parse(value, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture);
            return (int)((float)(UnitConverter.GetInstance().ConvertUnits((double)number, MeasureUnit3.Millimeter, MeasureUnit3.Point)) * 20f);
        }
        return (int)float.Parse(value, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture);
    }
}
