/*
 * Reads the entries of the importer's current token and turns them into field, row and cell
 * settings handed to sink objects. Each public method loops on cursor.Read(), skips entries with
 * no local name, compares the name with key strings and converts the value through ValueConverter
 * or PatternConverter. The field-property and cell methods first offer each entry to RtfImporter
 * readers, which consume it when they return true. The row and cell methods fill a new format
 * object and pass it to the sink only when it holds at least one attribute, and the cell method
 * merges the sink's collected borders and paddings in after its loop.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class FormatPropertyReader
{
    /// <summary>
    /// The class has only static members, so the private constructor keeps it from being created.
    /// </summary>
    private FormatPropertyReader() { }

    /// <summary>
    /// Later entries with a matching name overwrite earlier ones through the sink setters, because
    /// each entry is handed to the sink as soon as it is read.
    /// </summary>
    internal static void ApplyFieldProperties(RtfImporter importer, FieldPropertySink sink)
    {
        ContentCursor cursor = importer.CurrentToken();
        string name;
        while (cursor.Read())
        {
            // The nested-property reader gets the first chance at each entry; a true result means
            // the entry is consumed, so the name checks are skipped for it.
            if (RtfImporter.ReadNestedProperties(cursor, sink.Properties()))
            {
                continue;
            }
            // Entries without a local name have nothing to compare against the keys, so they are
            // passed over.
            if ((name = cursor.LocalName()) == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 11))
            {
                sink.SetPattern(PatternConverter.ToPattern(cursor.Value()));
            }
            else if (name == BookmarkStart.b("", 11))
            {
                sink.SetNumber(ValueConverter.ParseInt(cursor.Value()));
            }
            else if (name == BookmarkStart.b("", 11))
            {
                sink.SetText(cursor.Value());
            }
        }
    }

    /// <summary>
    /// Height and height type are always set together, so the last height entry read decides both.
    /// </summary>
    internal static void ApplyRowFormat(RtfImporter importer, RowFormatSink sink)
    {
        ContentCursor cursor = importer.CurrentToken();
        RowFormat format = new RowFormat();
        string name;
        while (cursor.Read())
        {
            if ((name = cursor.LocalName()) == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 7))
            {
                // The integer is divided by a float, so the fraction is kept: 240 gives 12 and 250
                // gives 12.5.
                format.Height = ValueConverter.ParseInt(cursor.Value()) / 20f;
                format.HeightType = TableRowHeightType.AtLeast;
            }
            else if (name == BookmarkStart.b("", 7))
            {
                format.Height = ValueConverter.ParseInt(cursor.Value()) / 20f;
                format.HeightType = TableRowHeightType.Exactly;
            }
            else if (name == BookmarkStart.b("", 7))
            {
                // Attribute 4360 is written as false only when the value equals the compared
                // string; any other value leaves it unset.
                if (cursor.Value() == BookmarkStart.b("", 7))
                {
                    format.SetAttr(4360, false);
                }
            }
        }
        // An empty token adds no attributes, so the sink's format is left untouched.
        if (format.Count > 0)
        {
            sink.SetFormat(format);
        }
    }

    /// <summary>
    /// Borders and paddings gathered by the readers are applied after the loop, onto the same
    /// format, before the Count check decides whether it reaches the sink.
    /// </summary>
    internal static void ApplyCellFormat(RtfImporter importer, CellFormatSink sink)
    {
        ContentCursor cursor = importer.CurrentToken();
        CellFormat format = new CellFormat();
        string name;
        while (cursor.Read())
        {
            if (RtfImporter.ReadNestedProperties(cursor, sink.Properties()))
            {
                continue;
            }
            if (RtfImporter.ReadBorders(cursor, sink.Paddings()))
            {
                continue;
            }
            if (RtfImporter.ReadCellMargins(cursor, sink.Borders()))
            {
                continue;
            }
            if ((name = cursor.LocalName()) == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 2))
            {
                WelriTec.Fields.Shape.TextOrientation orientation = PatternConverter.ParseTextOrientation(cursor.Value());
                // A horizontal result is not stored, so on its own it leaves Count at zero.
                if (orientation != WelriTec.Fields.Shape.TextOrientation.Horizontal)
                {
                    format.SetAttr(3050, PatternConverter.ParseTextOrientation(cursor.Value()));
                }
            }
            else if (name == BookmarkStart.b("", 2))
            {
                if (cursor.Value() == BookmarkStart.b("", 2))
                {
                    format.SetAttr(3050, WelriTec.Fields.Shape.TextOrientation.Upward);
                }
            }
            else if (name == BookmarkStart.b("", 2))
            {
                format.SetAttr(3060, PatternConverter.ParseAlignment(cursor.Value()));
            }
            else if (name == BookmarkStart.b("", 2))
            {
                // The shading already stored directly under 3170 is passed in together with the
                // new value, and the result replaces it.
                format.SetAttr(3170, ValueConverter.ParseShading(cursor.Value(), (ShadingArgs)format.GetDirectAttr(3170)));
            }
            else if (name == BookmarkStart.b("", 2))
            {
                // Unlike the row branch, this one always writes the attribute: true when the value
                // equals the compared string, otherwise false.
                format.SetAttr(3180, cursor.Value() == BookmarkStart.b("", 2));
            }
        }
        ApplyCellBorders(format, sink);
        if (format.Count > 0)
        {
            sink.SetFormat(format);
        }
    }

    /// <summary>
    /// The sides are handled in the order top, bottom, left, right. A border is applied when the
    /// source returns non-null, and a padding when it is non-zero. Any non-zero padding clears
    /// SamePaddingsAsTable, while a zero padding leaves both the padding and the flag as they were.
    /// </summary>
    private static void ApplyCellBorders(CellFormat format, CellFormatSink sink)
    {
        CellBorderSource borders = sink.Borders();
        CellPaddingSource paddings = sink.Paddings();
        if (borders.Top() != null)
        {
            ApplyBorder(format.Borders.Top, BorderStyleMapper.Map(borders.Top()));
        }
        if (paddings.Top() != 0d)
        {
            format.SamePaddingsAsTable = false;
            format.Paddings.Top = (float)paddings.Top();
        }
        if (borders.Bottom() != null)
        {
            ApplyBorder(format.Borders.Bottom, BorderStyleMapper.Map(borders.Bottom()));
        }
        if (paddings.Bottom() != 0d)
        {
            format.SamePaddingsAsTable = false;
            format.Paddings.Bottom = (float)paddings.Bottom();
        }
        if (borders.Left() != null)
        {
            ApplyBorder(format.Borders.Left, BorderStyleMapper.Map(borders.Left()));
        }
        if (paddings.Left() != 0d)
        {
            format.SamePaddingsAsTable = false;
            format.Paddings.Left = (float)paddings.Left();
        }
        if (borders.Right() != null)
        {
            ApplyBorder(format.Borders.Right, BorderStyleMapper.Map(borders.Right()));
        }
        if (paddings.Right() != 0d)
        {
            format.SamePaddingsAsTable = false;
            format.Paddings.Right = (float)paddings.Right();
        }
    }

    /// <summary>
    /// All six border properties are copied from the mapped value, so a side that is set is fully
    /// overwritten rather than merged.
    /// </summary>
    private static void ApplyBorder(Border border, AttributeValue value)
    {
        border.BorderType = value.BorderType();
        border.LineWidth = (float)value.LineWidth();
        border.Space = (float)value.Space();
        border.Color = value.Color();
        border.Shadow = value.Shadow();
        border.ShadeTheme = value.ShadeTheme();
    }

    /// <summary>
    /// Works like ApplyFieldProperties, but without the nested-property reader, so every entry goes
    /// straight to the name checks.
    /// </summary>
    internal static void ApplyFieldValue(RtfImporter importer, FieldValueSink sink)
    {
        ContentCursor cursor = importer.CurrentToken();
        string name;
        while (cursor.Read())
        {
            if ((name = cursor.LocalName()) == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 9))
            {
                sink.SetNumber(ValueConverter.ParseInt(cursor.Value()));
            }
            else if (name == BookmarkStart.b("", 9))
            {
                sink.SetText(cursor.Value());
            }
        }
    }
}
