/*
 * Writes fill gradients, border lists and colors as spreadsheet XML through an XmlWriter. The
 * gradient writers turn a fill's style and variant into an angle or into path side positions, then
 * emit stop elements whose colors go through the OColor overload of SerializeColor. That overload
 * dispatches by color type to indexed, RGB or theme output. WriteBorders walks the workbook's
 * extended formats, folds equal border collections into one list headed by a default entry, writes
 * that list and returns, for each format, the position of its borders in it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter5
{
    private void WriteGradientFill(XmlWriter writer, XlsFill fill)
    {
        GradientStyleType style = fill.GradientStyle;
        GradientVariantsType variant = fill.GradientVariant;
        double angle = 0;
        // ShadingVariants3 is a mirrored gradient: base color at both ends and the pattern color
        // in the middle, so it writes three stops instead of two.
        if (variant == GradientVariantsType.ShadingVariants3)
        {
            switch (style)
            {
                case GradientStyleType.Horizontal:
                    angle = 90;
                    break;
                case GradientStyleType.Vertical:
                    angle = 0;
                    break;
                case GradientStyleType.Diagonl_Up:
                    angle = 45;
                    break;
                case GradientStyleType.Diagonl_Down:
                    angle = 135;
                    break;
                default:
                    throw new System.ArgumentException("GradientVatiant");
            }
            WriteAttribute(writer, "degree", angle, 0);
            SerializeGradientColor(writer, 0, fill.OColor);
            SerializeGradientColor(writer, 0.5, fill.PatternColorObject);
            SerializeGradientColor(writer, 1, fill.OColor);
            return;
        }

        // Only ShadingVariants1 keeps the base angle; every other variant reaching here gets the
        // base plus 180, for example Horizontal gives 90 for variant 1 and 270 otherwise.
        bool isFirstVariant = variant == GradientVariantsType.ShadingVariants1;
        switch (style)
        {
            case GradientStyleType.Horizontal:
                angle = isFirstVariant ? 90 : 270;
                break;
            case GradientStyleType.Vertical:
                angle = isFirstVariant ? 0 : 180;
                break;
            case GradientStyleType.Diagonl_Up:
                angle = isFirstVariant ? 45 : 225;
                break;
            case GradientStyleType.Diagonl_Down:
                angle = isFirstVariant ? 135 : 315;
                break;
            // An unrecognised style throws before any attribute is written, so the element is
            // never left half filled by this method.
            default:
                throw new System.ArgumentException("GradientVatiant");
        }
        WriteAttribute(writer, "degree", angle, 0);
        SerializeGradientColor(writer, 0, fill.OColor);
        SerializeGradientColor(writer, 1, fill.PatternColorObject);
    }

    void SerializePathGradient(XmlWriter writer, XlsFill fill)
    {
        GradientStyleType style = fill.GradientStyle;
        GradientVariantsType variant = fill.GradientVariant;
        WriteStringAttribute(writer, "type", "path", string.Empty);
        // Sides not set below stay at Double.MinValue, the same value handed to WriteAttribute as
        // its last argument for each side.
        double top = Double.MinValue, bottom = Double.MinValue, left = Double.MinValue, right = Double.MinValue;
        // From_Center places all four sides at 0.5 whatever the variant, so the variant is not
        // checked on this branch.
        if (style == GradientStyleType.From_Center)
        {
            top = bottom = left = right = 0.5;
        }
        else
        {
            switch (variant)
            {
                // Variant 1 sets no side, variant 2 sets left and right to 1, variant 3 top and
                // bottom, variant 4 all four; any other variant throws.
                case GradientVariantsType.ShadingVariants1:
                    break;
                case GradientVariantsType.ShadingVariants2:
                    left = right = 1;
                    break;
                case GradientVariantsType.ShadingVariants3:
                    top = bottom = 1;
                    break;
                case GradientVariantsType.ShadingVariants4:
                    top = bottom = left = right = 1;
                    break;
                default:
                    throw new System.ArgumentException("GradientVatiant");
            }
        }
        //Color Top Percentage.
        WriteAttribute(writer, "top", top, Double.MinValue);
        //Color Bottom Percentage.
        WriteAttribute(writer, "bottom", bottom, Double.MinValue);
        //Color Left Percentage.
        WriteAttribute(writer, "left", left, Double.MinValue);
        //Color Right Percentage.
        WriteAttribute(writer, "right", right, Double.MinValue);
        SerializeGradientColor(writer, 0, fill.OColor);
        SerializeGradientColor(writer, 1, fill.PatternColorObject);
    }

    /// <summary>
    /// Emits one stop element holding a position between 0 and 1 and a nested color element built
    /// by the OColor overload of SerializeColor.
    /// </summary>
    void SerializeGradientColor(XmlWriter writer, double position, OColor color)
    {
        writer.WriteStartElement("stop");
        WriteAttribute(writer, "position", position, Double.MinValue);
        SerializeColor(writer, "color", color);
        writer.WriteEndElement();
    }

    string GetPatternName(ExcelPatternType type)
    {
        // Casts the numeric value across enums, so the result is right only while both enums give
        // each pattern the same number; a value with no XLSXPattern member comes back as its
        // number in text.
        XLSXPattern result = (XLSXPattern)type;
        return result.ToString();
    }

    /// <summary>
    /// Returns an array with one slot per extended format, each holding the position of that
    /// format's borders in the written list.
    /// </summary>
    int[] WriteBorders(XmlWriter writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        Dictionary<XlsBordersCollection, int> keys = new Dictionary<XlsBordersCollection, int>();

        XfRecordCollection list = workbook.InnerExtFormats;
        int count = list.Count;
        int[] targetArray = new int[count];
        // One extra slot is needed because the default collection takes position 0 in addition to
        // up to count distinct collections from the formats.
        XlsBordersCollection[] result = new XlsBordersCollection[count + 1];

        int valuesCount = -1;

        for (int index = 0; index < count; index++)
        {
            XlsBordersCollection curColl = null;

            // valuesCount is -1 only on the first pass, which builds a default collection of six
            // borders instead of reading a format.
            if (valuesCount != -1)
            {
                curColl = (XlsBordersCollection)list.GetAt(index).Borders;
            }
            else
            {
                // The default collection belongs to a separate workbook object, and all six
                // borders share one format wrapper with index 0.
                XlsWorkbook newWoorkbook = new XlsWorkbook(workbook.AppImplementation, workbook, 1, ExcelVersion.Version2007);
                curColl = new XlsBordersCollection(newWoorkbook.AppImplementation, newWoorkbook, true);
                AddtionalFormatWrapper wrapper = new AddtionalFormatWrapper(newWoorkbook, 0);
                curColl.InnerList.Clear();
                curColl.InnerList.Add(new XlsBorder(newWoorkbook.AppImplementation, newWoorkbook, wrapper, BordersLineType.DiagonalDown));
                curColl.InnerList.Add(new XlsBorder(newWoorkbook.AppImplementation, newWoorkbook, wrapper, BordersLineType.DiagonalUp));
                curColl.InnerList.Add(new XlsBorder(newWoorkbook.AppImplementation, newWoorkbook, wrapper, BordersLineType.EdgeBottom));
                curColl.InnerList.Add(new XlsBorder(newWoorkbook.AppImplementation, newWoorkbook, wrapper, BordersLineType.EdgeLeft));
                curColl.InnerList.Add(new XlsBorder(newWoorkbook.AppImplementation, newWoorkbook, wrapper, BordersLineType.EdgeRight));
                curColl.InnerList.Add(new XlsBorder(newWoorkbook.AppImplementation, newWoorkbook, wrapper, BordersLineType.EdgeTop));
                curColl.KnownColor = ExcelColors.None;
            }

            // When the collection and every inner border have no line style, the color is reset to
            // None before the dictionary lookup, so the reset color is what takes part in the
            // comparison.
            if (curColl.LineStyle == LineStyleType.None && curColl.InnerList != null)
            {
                bool allNull = true;

                for (int i = 0; i < curColl.InnerList.Count; i++)
                {
                    if (curColl.InnerList[i].LineStyle != LineStyleType.None)
                    {
                        allNull = false;
                        break;
                    }
                }

                if (allNull)
                {
                    curColl.KnownColor = ExcelColors.None;
                }
            }

            // Duplicates are found by the dictionary's comparison of collections, so equal
            // collections from different formats share one position.
            if (!keys.ContainsKey(curColl))
            {
                valuesCount = keys.Count;
                keys.Add(curColl, valuesCount);
                result[valuesCount] = curColl;
                targetArray[index] = valuesCount;

                // After the default entry is added at position 0, index is stepped back so format
                // 0 is visited again, now reading its own borders; if they match the default it
                // maps to 0, otherwise it gets position 1.
                if (valuesCount == 0)
                {
                    index--;
                }
            }
            else
            {
                targetArray[index] = keys[curColl];
            }
        }

        writer.WriteStartElement("borders");
        // With no extended formats the loop never runs, valuesCount stays -1, count is written as
        // 0, no border is emitted and an empty array is returned.
        writer.WriteAttributeString("count", (valuesCount + 1).ToString());

        for (int i = 0; i <= valuesCount; i++)
        {
            WriteBorder(writer, result[i]);
        }

        writer.WriteEndElement();
        return targetArray;
    }

    private void SerializeColor(XmlWriter writer, string name, ExcelColors color)
    {
        SerializeColor(writer, name, color, false);
    }

    /// <summary>
    /// Validates the writer and name, then writes either an auto flag or the numeric palette index.
    /// </summary>
    private void SerializeColor(XmlWriter writer, string name, ExcelColors colorIndex, bool isAuto)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (name == null || name.Length == 0)
        {
            throw new ArgumentOutOfRangeException("name");
        }

        writer.WriteStartElement(name);
        // Indexes above 65 are written as auto="1" with no index, for example 66 gives auto while
        // 10 gives indexed="10".
        if ((int)colorIndex > 65)
        {
            writer.WriteAttributeString("auto", "1");
        }
        else if (isAuto)
        {
            writer.WriteAttributeString("auto", "1");
        }
        else
        {
            // Reached only when the index is at most 65 and isAuto is false.
            int value = (int)colorIndex;
            writer.WriteAttributeString("indexed", value.ToString());
        }
        writer.WriteEndElement();
    }

    private void WriteRgbColor(XmlWriter writer, string name, OColor color)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (name == null || name.Length == 0)
        {
            throw new ArgumentOutOfRangeException("name");
        }

        int value = color.Value;
        writer.WriteStartElement(name);
        // X6 gives uppercase hex padded to six digits, for example 255 becomes 0000FF; values
        // needing more digits are written in full.
        writer.WriteAttributeString("rgb", value.ToString("X6"));
        WriteAttribute(writer, "tint", color.Tint, 0);
        writer.WriteEndElement();
    }

    private void WriteThemeColor(XmlWriter writer, string name, OColor color)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (name == null || name.Length == 0)
        {
            throw new ArgumentOutOfRangeException("name");
        }

        writer.WriteStartElement(name);
        // The theme number is written in decimal, unlike the hexadecimal rgb attribute.
        int value = color.Value;
        writer.WriteAttributeString("theme", value.ToString());
        WriteAttribute(writer, "tint", color.Tint, 0);
        writer.WriteEndElement();
    }

    private void SerializeColor(XmlWriter writer, string name, OColor color)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (name == null || name.Length == 0)
        {
            throw new ArgumentOutOfRangeException("name");
        }

        // Known colors go to the indexed writer with their IsAuto flag, RGB and Theme colors to
        // their own writers, and any other type throws NotSupportedException.
        MellaRio.ColorType type = color.ColorType;
        switch (type)
        {
            case MellaRio.ColorType.Known:
                SerializeColor(writer, name, (ExcelColors)color.Value, color.IsAuto);
                break;
            case MellaRio.ColorType.RGB:
                {
                    WriteRgbColor(writer, name, color);
                    break;
                }
            case MellaRio.ColorType.Theme:
                WriteThemeColor(writer, name, color);
                break;
            default:
                throw new NotSupportedException();
        }
    }
}
