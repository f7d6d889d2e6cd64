/// <summary>
/// Gathers the distinct colors a workbook uses into an array. ToColorArray walks the book's fonts,
/// styles, formats and each sheet's shapes, and a family of AddColors overloads descends through
/// nested views, cells, tab entries and formats. Each candidate color goes to AddUniqueColor. Every
/// helper appends to one shared ArrayList, which AddUniqueColor keeps free of entries with equal
/// RGB, so the result keeps first-seen order and the first alpha seen for each RGB.
/// </summary>
internal class ColorFlattener
{
    internal static System.Drawing.Color[] ToColorArray(Workbook2 book)
    {
        // Shared accumulator passed to every helper; it holds boxed Color values in the order they
        // were first added.
        System.Collections.ArrayList colors = new System.Collections.ArrayList();
        for (int i = 0; i < book.Sheets().Fonts.Count; i++)
        {
            FontInfo2 font = (FontInfo2)book.Sheets().Fonts[i];
            AddColors(font, colors);
        }
        // Styles go through CollectStyles, which picks colors by fill pattern, while the formats
        // below go through the property-flag overload.
        for (int i = 0; i < book.Sheets().Styles.Count; i++)
        {
            CellFormat7 style = book.Sheets().Styles.GetStyle(i);
            CollectStyles(style, colors);
        }
        for (int i = 0; i < book.Sheets().Formats().Count; i++)
        {
            CellFormat7 format = book.Sheets().Formats().GetFormat(i);
            AddColors(format, colors);
        }
        for (int i = 0; i < book.Sheets().Count; i++)
        {
            ShapeCollection2 shapes = book.Sheets().GetSheet(i).Shapes;
            for (int j = 0; j < shapes.Count; j++)
            {
                AddColors(shapes[j], colors);
            }
        }
        // Copying keeps insertion order, so colors first seen in fonts come before those first
        // seen in styles, formats and shapes.
        System.Drawing.Color[] result = new System.Drawing.Color[colors.Count];
        for (int i = 0; i < colors.Count; i++)
        {
            result[i] = (System.Drawing.Color)colors[i];
        }
        return result;
    }

    internal static void CollectStyles(CellFormat7 format, System.Collections.ArrayList colors)
    {
        // Rule colors are added first, before the superscript and pattern checks can return early.
        AddColors(format.Rules(), colors);
        // Superscript formats add both colors and skip the pattern check entirely.
        if (format.IsSuperscript())
        {
            AddUniqueColor(colors, format.BackColor());
            AddUniqueColor(colors, format.FontColor());
            return;
        }
        // None adds nothing, Solid adds only the back color, and any other pattern adds both back
        // and font colors.
        switch (format.PatternKind())
        {
            case FillPattern3.None:
                return;
            case FillPattern3.Solid:
                AddUniqueColor(colors, format.BackColor());
                return;
            default:
                AddUniqueColor(colors, format.BackColor());
                AddUniqueColor(colors, format.FontColor());
                return;
        }
    }

    internal static void AddColors(CellFormat7 format, System.Collections.ArrayList colors)
    {
        // Each flag is checked on its own, so a format with both BackColor and FontColor set adds
        // two colors.
        if (format.IsPropertySet(RecordKind4.Font))
        {
            AddColors(format.Rules(), colors);
        }
        if (format.IsPropertySet(RecordKind4.BackColor))
        {
            AddUniqueColor(colors, format.BackColor());
        }
        if (format.IsPropertySet(RecordKind4.FontColor))
        {
            AddUniqueColor(colors, format.FontColor());
        }
        // The superscript branch may add colors already taken from the flags above, which
        // AddUniqueColor ignores.
        if (format.IsSuperscript())
        {
            AddUniqueColor(colors, format.BackColor());
            AddUniqueColor(colors, format.FontColor());
        }
    }

    internal static void AddColors(FontInfo2 font, System.Collections.ArrayList colors)
    {
        System.Drawing.Color color = font.Color();
        // Color.IsEmpty is true only for the default Color value, so black or transparent font
        // colors still count.
        if (!color.IsEmpty)
        {
            AddUniqueColor(colors, font.Color());
        }
    }

    internal static void AddColors(SheetContext sheet, System.Collections.ArrayList colors)
    {
        AddColors((ViewNode)sheet.TopView, colors);
        AddColors((ViewNode)sheet.LeftView, colors);
        AddColors((ViewNode)sheet.MainView, colors);
        sheet.EnsureLayout();
        if (sheet.Background != null)
        {
            AddColors((ViewNode)sheet.Background, colors);
        }
        if (sheet.HeaderFormat.IsFilled)
        {
            AddColors(sheet.HeaderFormat, colors);
        }
        if (sheet.FooterFormat.IsFilled)
        {
            AddColors(sheet.FooterFormat, colors);
        }
        // Grid line colors need both a grid line object and a filled format, while the other
        // formats only check IsFilled.
        if (sheet.GridLines != null && sheet.GridLineFormat.IsFilled)
        {
            AddColors(sheet.GridLineFormat, colors);
        }
        if (sheet.BorderFormat.IsFilled)
        {
            AddColors(sheet.BorderFormat, colors);
        }
        if (sheet.FillFormat.IsFilled)
        {
            AddColors(sheet.FillFormat, colors);
        }
        for (int i = 0; i < sheet.Cells.Count; i++)
        {
            CellEntry entry = sheet.Cells.GetEntry(i);
            AddColors(entry, colors);
        }
        // Legend and control colors are gathered only when the sheet's shape is a form type; the
        // cell colors above are collected either way.
        if (!ShapeCollection2.IsFormType(sheet.Shape))
        {
            return;
        }
        if (sheet.Legend != null)
        {
            AddColors(sheet.Legend, colors);
        }
        if (sheet.Control != null)
        {
            AddColors((ControlHost)sheet.Control, colors);
        }
    }

    internal static void AddColors(ControlHost host, System.Collections.ArrayList colors)
    {
        // The host is also read as a ShapeColorFormat, so it contributes its own display color
        // only when its color type is Custom, before the surface manager is visited.
        AddColors((ShapeColorFormat)host, colors);
        if (host.SurfaceManager != null)
        {
            AddColors(host.SurfaceManager, colors);
        }
    }

    internal static void AddColors(NodeState node, System.Collections.ArrayList colors)
    {
        if (node.ResolveItem() != null)
        {
            AddColors(node.ResolveItem(), colors);
        }
        if (node.PeekSorter() != null)
        {
            AddColors(node.PeekSorter(), colors);
        }
    }

    internal static void AddColors(CellEntry entry, System.Collections.ArrayList colors)
    {
        if (entry.PeekMergeRegion() != null)
        {
            AddColors((ViewNode)entry.PeekMergeRegion(), colors);
        }
        if (entry.PeekFormatData() != null)
        {
            AddColors(entry.PeekFormatData(), colors);
        }
        if (entry.PeekRange() != null)
        {
            AddColors(entry.PeekRange(), colors);
        }
        if (entry.PeekTextRun() == null)
        {
            return;
        }
        // Each text run entry is cast to TabState; an entry of any other type throws
        // InvalidCastException.
        System.Collections.ArrayList tabs = entry.PeekTextRun().Entries;
        for (int i = 0; i < tabs.Count; i++)
        {
            TabState tab = (TabState)tabs[i];
            AddColors(tab, colors);
        }
    }

    internal static void AddColors(TabState tab, System.Collections.ArrayList colors)
    {
        if (tab.CurrentAdapter != null)
        {
            AddColors((ViewNode)tab.CurrentAdapter, colors);
        }
        if (tab.ResolveAnchor() != null)
        {
            AddColors(tab.ResolveAnchor(), colors);
        }
        if (tab.ResolveBounds() != null)
        {
            AddColors(tab.ResolveBounds(), colors);
        }
    }

    internal static void AddColors(ChartElementFormat format, System.Collections.ArrayList colors)
    {
        if (format.TextFormatOrNull() != null)
        {
            AddColors((ViewNode)format.TextFormatOrNull(), colors);
        }
    }

    internal static void AddColors(ViewNode node, System.Collections.ArrayList colors)
    {
        // The null check uses ResolveDisplay, but the value passed on comes from BuildDisplay.
        if (node.ResolveDisplay() != null)
        {
            AddColors(node.BuildDisplay(), colors);
        }
        if (node.GetLayerCached() != null)
        {
            AddColors(node.GetLayerCached(), colors);
        }
        if (node.GetSurfaceCached() != null)
        {
            AddColors(node.GetSurfaceCached(), colors);
        }
    }

    internal static void AddColors(ElementRecord record, System.Collections.ArrayList colors)
    {
        if (!record.HasColor)
        {
            return;
        }
        // Automatic colors are skipped even when HasColor is true, so only explicit record colors
        // are added.
        if (record.IsAutomatic())
        {
            return;
        }
        AddUniqueColor(colors, record.Color);
    }

    internal static void AddColors(ShapeColorFormat format, System.Collections.ArrayList colors)
    {
        // Any color type other than Custom adds nothing.
        if (format.ColorType() != ColorKind.Custom)
        {
            return;
        }
        AddUniqueColor(colors, format.DisplayColor());
    }

    internal static void AddUniqueColor(System.Collections.ArrayList colors, System.Drawing.Color color)
    {
        for (int i = 0; i < colors.Count; i++)
        {
            System.Drawing.Color existing = (System.Drawing.Color)colors[i];
            // Masking with 0xFFFFFF drops alpha, so Color.FromArgb(128, 255, 0, 0) and Color.Red
            // both give 0xFF0000, and only the one seen first is kept, alpha included. The linear
            // scan makes n additions cost O(n²) comparisons.
            if ((existing.ToArgb() & 0xFFFFFF) == (color.ToArgb() & 0xFFFFFF))
            {
                return;
            }
        }
        colors.Add(color);
    }
}
