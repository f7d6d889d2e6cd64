/*
 * Turns attributes from the importer's tokenizer into settings for bookmark ranges, rows, cells
 * and cell entries during import. Each Apply method runs its own reader loop, first offering each
 * attribute to shared DocumentImporter readers and then matching its name and converting its
 * value. Row and cell settings go into a fresh format object, which is handed to the writer only
 * if at least one attribute was set.
 */
using WelriTec.Documents;
using WelriTec.Formatting;

internal class TablePropertyReader
{
    private TablePropertyReader()
    {
    }

    internal static void ApplyRunFormatting(DocumentImporter importer, BookmarkRange range)
    {
        string text = null;
        AttributeReader reader = importer.Tokenizer();
        int num = 12;
        while (reader.ᜧ())
        {
            // When ReadHiddenFlag returns true, the attribute counts as handled and the name
            // checks below are skipped.
            if (DocumentImporter.ReadHiddenFlag(reader, range.ᜂ()))
            {
                continue;
            }
            if ((text = reader.ᜭ()) == null)
            {
                continue;
            }
            // These branches call differently typed overloads of range.ᜀ: a converted enum, a
            // length in twips and the raw string.
            if (text == WelriTec.BookmarkStart.b("", num))
            {
                range.ᜀ(EnumConverter2.ᜋ(reader.ᜪ()));
            }
            else if (text == WelriTec.BookmarkStart.b("", num))
            {
                range.ᜀ(DocumentFormatHelper.ParseLengthToTwips(reader.ᜪ()));
            }
            else if (text == WelriTec.BookmarkStart.b("", num))
            {
                range.ᜀ(reader.ᜪ());
            }
        }
    }

    internal static void ApplyRowFormatting(DocumentImporter importer, RowWriter row)
    {
        string text = null;
        AttributeReader reader = importer.Tokenizer();
        RowFormat rowFormat = new RowFormat();
        int num = 17;
        while (reader.ᜧ())
        {
            if ((text = reader.ᜭ()) == null)
            {
                continue;
            }
            if (text == WelriTec.BookmarkStart.b("", num))
            {
                // Twips divided by 20 gives points, so 240 twips becomes a minimum height of 12
                // points.
                rowFormat.Height = DocumentFormatHelper.ParseLengthToTwips(reader.ᜪ()) / 20f;
                rowFormat.HeightType = TableRowHeightType.AtLeast;
            }
            else if (text == WelriTec.BookmarkStart.b("", num))
            {
                // The same conversion, but the height is fixed. If both height attributes appear,
                // the later one wins.
                rowFormat.Height = DocumentFormatHelper.ParseLengthToTwips(reader.ᜪ()) / 20f;
                rowFormat.HeightType = TableRowHeightType.Exactly;
            }
            else if (text == WelriTec.BookmarkStart.b("", num))
            {
                if (reader.ᜪ() == WelriTec.BookmarkStart.b("", num))
                {
                    // Attribute 4360 is cleared only when the value equals the expected string.
                    rowFormat.SetAttr(4360, false);
                }
            }
        }
        if (rowFormat.Count > 0)
        {
            row.ᜀ(rowFormat);
        }
    }

    internal static void ApplyCellFormatting(DocumentImporter importer, CellWriter cell)
    {
        WelriTec.Fields.Shape.TextOrientation orientation;
        string text = null;
        AttributeReader reader = importer.Tokenizer();
        CellFormat cellFormat = new CellFormat();
        int num = 0;
        while (reader.ᜧ())
        {
            // The first shared reader that returns true consumes the attribute. They fill holders
            // on the cell rather than cellFormat, and ApplyCellBorders later copies the border and
            // padding holders.
            if (DocumentImporter.ReadFillSettings(reader, cell.ᜎ())
                || DocumentImporter.ReadSpacingValues(reader, cell.ᜈ())
                || DocumentImporter.ReadTextAttributes(reader, cell.ᜅ()))
            {
                continue;
            }
            if ((text = reader.ᜭ()) == null)
            {
                continue;
            }
            if (text == WelriTec.BookmarkStart.b("", num))
            {
                orientation = EnumConverter2.jhr(reader.ᜪ());
                // Attribute 3050 is set only when the converted orientation differs from the enum
                // default.
                if (orientation != default(WelriTec.Fields.Shape.TextOrientation))
                {
                    cellFormat.SetAttr(3050, EnumConverter2.jhr(reader.ᜪ()));
                }
            }
            else if (text == WelriTec.BookmarkStart.b("", num))
            {
                if (reader.ᜪ() == WelriTec.BookmarkStart.b("", num))
                {
                    // This writes the same attribute as the branch above, so whichever attribute
                    // comes later decides the orientation.
                    cellFormat.SetAttr(3050, WelriTec.Fields.Shape.TextOrientation.Upward);
                }
            }
            else if (text == WelriTec.BookmarkStart.b("", num))
            {
                cellFormat.SetAttr(3060, EnumConverter2.ᜌ(reader.ᜪ()));
            }
            else if (text == WelriTec.BookmarkStart.b("", num))
            {
                // The value already stored under 3170 is passed in together with the color string,
                // and the helper's result replaces it.
                cellFormat.SetAttr(3170, DocumentFormatHelper.EnsureShadingForColor(reader.ᜪ(), (CellBorders)cellFormat.ᜐ(3170)));
            }
            else if (text == WelriTec.BookmarkStart.b("", num))
            {
                cellFormat.SetAttr(3180, reader.ᜪ() == WelriTec.BookmarkStart.b("", num));
            }
        }
        // Borders and paddings are copied only after the loop, once the shared readers have
        // gathered every side.
        ApplyCellBorders(cellFormat, cell);
        if (cellFormat.Count > 0)
        {
            cell.ᜀ(cellFormat);
        }
    }

    /// <summary>
    /// Copies a side's border only when its source is non-null, and a side's padding only when it
    /// is non-zero. Any non-zero padding clears SamePaddingsAsTable, so a top padding of 5.0 sets
    /// Paddings.Top to 5, while all-zero paddings keep the table's padding.
    /// </summary>
    private static void ApplyCellBorders(CellFormat cellFormat, CellWriter cell)
    {
        CellBorderSource borders = cell.ᜅ();
        BorderSet paddings = cell.ᜈ();
        if (borders.ᜁ() != null)
        {
            CopyBorder(cellFormat.Borders.Top, BorderMapper.ᜀ(borders.ᜁ()));
        }
        if (paddings.ᜀ() != 0.0)
        {
            cellFormat.SamePaddingsAsTable = false;
            cellFormat.Paddings.Top = (float)paddings.ᜀ();
        }
        if (borders.ᜃ() != null)
        {
            CopyBorder(cellFormat.Borders.Bottom, BorderMapper.ᜀ(borders.ᜃ()));
        }
        if (paddings.ᜃ() != 0.0)
        {
            cellFormat.SamePaddingsAsTable = false;
            cellFormat.Paddings.Bottom = (float)paddings.ᜃ();
        }
        if (borders.ᜂ() != null)
        {
            CopyBorder(cellFormat.Borders.Left, BorderMapper.ᜀ(borders.ᜂ()));
        }
        if (paddings.ᜁ() != 0.0)
        {
            cellFormat.SamePaddingsAsTable = false;
            cellFormat.Paddings.Left = (float)paddings.ᜁ();
        }
        if (borders.ᜀ() != null)
        {
            CopyBorder(cellFormat.Borders.Right, BorderMapper.ᜀ(borders.ᜀ()));
        }
        if (paddings.ᜂ() != 0.0)
        {
            cellFormat.SamePaddingsAsTable = false;
            cellFormat.Paddings.Right = (float)paddings.ᜂ();
        }
    }

    /// <summary>
    /// Copies type, width, spacing, color, shadow and theme shading, narrowing the double values to
    /// float.
    /// </summary>
    private static void CopyBorder(Border border, BorderSource source)
    {
        border.BorderType = source.ᜈ();
        border.LineWidth = (float)source.klc();
        border.Space = (float)source.ᜏ();
        border.Color = source.ᜑ();
        border.Shadow = source.klg();
        border.ShadeTheme = source.ᜎ();
    }

    /// <summary>
    /// Unlike the other methods, this uses no shared reader: one attribute becomes a length in
    /// twips and another the raw string, each through an overload of entry.ᜀ.
    /// </summary>
    internal static void ApplyTextFormatting(DocumentImporter importer, CellEntry entry)
    {
        string text = null;
        AttributeReader reader = importer.Tokenizer();
        int num = 15;
        while (reader.ᜧ())
        {
            if ((text = reader.ᜭ()) == null)
            {
                continue;
            }
            if (text == WelriTec.BookmarkStart.b("", num))
            {
                entry.ᜀ(DocumentFormatHelper.ParseLengthToTwips(reader.ᜪ()));
            }
            else if (text == WelriTec.BookmarkStart.b("", num))
            {
                entry.ᜀ(reader.ᜪ());
            }
        }
    }
}
