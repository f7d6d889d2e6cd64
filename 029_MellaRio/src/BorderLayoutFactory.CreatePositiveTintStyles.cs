internal partial class BorderLayoutFactory
{
    /// <summary>
    /// Fills the shared tinted layout with theme index 1 and positive tints, so the stripes use
    /// about 0.25, the header cell about 0.15 and the whole-table format about 0.45.
    /// </summary>
    internal static TableStyle CreatePositiveTintStyles(Workbook2 workbook)
    {
        return CreateTintedStyles(workbook, 16, 1, 0.249977111117893, 0.1499984740745262, 0.4499954222235786);
    }

    /// <summary>
    /// Same layout as the other negative presets: stripes at about -0.25, the header cell at about
    /// -0.5 and the whole-table fill at tint 0. Only the style key and theme index differ between
    /// these presets.
    /// </summary>
    internal static TableStyle CreateNegativeTintStyles(Workbook2 workbook)
    {
        return CreateTintedStyles(workbook, 17, 4, -0.249977111117893, -0.499984740745262, 0d);
    }

    internal static TableStyle CreateAccentFiveNegativeStyles(Workbook2 workbook)
    {
        return CreateTintedStyles(workbook, 18, 5, -0.249977111117893, -0.499984740745262, 0d);
    }

    internal static TableStyle CreateAccentSixStyles(Workbook2 workbook)
    {
        return CreateTintedStyles(workbook, 13, 6, -0.249977111117893, -0.499984740745262, 0d);
    }

    internal static TableStyle CreateAccentSevenStyles(Workbook2 workbook)
    {
        return CreateTintedStyles(workbook, 4, 7, -0.249977111117893, -0.499984740745262, 0d);
    }

    internal static TableStyle CreateAccentEightStyles(Workbook2 workbook)
    {
        return CreateTintedStyles(workbook, 17, 8, -0.249977111117893, -0.499984740745262, 0d);
    }

    internal static TableStyle CreateAccentNineStyles(Workbook2 workbook)
    {
        return CreateTintedStyles(workbook, 8, 9, -0.249977111117893, -0.499984740745262, 0d);
    }

    /// <summary>
    /// Builds a fixed style that does not go through CreateTintedStyles. Its fills use theme index
    /// 0 with negative tints, and its plain-fill cell uses theme 1 instead.
    /// </summary>
    internal static TableStyle CreateBaseStyles(Workbook2 workbook)
    {
        // The same key names the table style and is passed with index 5 for the fifth format, so
        // the two always come from one CellsColor.b call shape.
        const int styleNameKey = 1;

        // The array must hold exactly seven formats in creation order, because AssignElements
        // reads indices 0 to 6 by position; an eighth format would throw IndexOutOfRangeException.
        CellFormat7[] formats = new CellFormat7[7];
        int count = 0;
        CellFormat7 format;

        format = new CellFormat7(workbook);
        formats[count++] = format;
        SetSolidFill(format, 0, -0.3499862666707358);

        format = new CellFormat7(workbook);
        formats[count++] = format;
        SetSolidFill(format, 0, -0.3499862666707358);

        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.apbm().ntl(true);
        format.apam(0, ColorKind.Theme, 1, 0d);

        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.apbm().ntl(true);
        format.apam(0, ColorKind.Theme, 1, 0d);

        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.apbm().ntl(true);
        format.apam(0, ColorKind.Theme, 1, 0d);
        // Only this third bold format gets the extra index-5 call; the two before it stop after
        // the index-0 call.
        format.apam(5, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", styleNameKey), ColorKind.Theme, 1, 0d);

        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.apam(0, ColorKind.Theme, 0, 0d);
        SetSolidFill(format, 1, 0d);

        format = new CellFormat7(workbook);
        formats[count++] = format;
        // As index 6, this darker fill (tint about -0.15) becomes the WholeTable element.
        SetSolidFill(format, 0, -0.1499984740745262);

        TableStyle style = new TableStyle(workbook.fhi(), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", styleNameKey));
        AssignElements(style, formats);
        return style;
    }

    // Shared layout of the tinted presets: two stripe formats, three bold header cells with a
    // border, a bold cell on a plain theme fill and the whole-table format.
    private static TableStyle CreateTintedStyles(Workbook2 workbook, int styleNameKey, int themeIndex, double stripeTint, double headerTint, double wholeTableTint)
    {
        // Same seven-slot rule as CreateBaseStyles: the creation order here decides which table
        // element each format becomes.
        CellFormat7[] formats = new CellFormat7[7];
        int count = 0;
        CellFormat7 format;

        format = new CellFormat7(workbook);
        formats[count++] = format;
        SetSolidFill(format, themeIndex, stripeTint);

        format = new CellFormat7(workbook);
        formats[count++] = format;
        SetSolidFill(format, themeIndex, stripeTint);

        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.apbm().ntl(true);
        format.apam(0, ColorKind.Theme, 0, 0d);
        // The bold cells reuse the stripe tint; only the fifth format switches to headerTint.
        SetSolidFill(format, themeIndex, stripeTint);
        format.apam(3, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", styleNameKey), ColorKind.Theme, 0, 0d);

        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.apbm().ntl(true);
        format.apam(0, ColorKind.Theme, 0, 0d);
        SetSolidFill(format, themeIndex, stripeTint);
        format.apam(4, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", styleNameKey), ColorKind.Theme, 0, 0d);

        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.apbm().ntl(true);
        format.apam(0, ColorKind.Theme, 0, 0d);
        SetSolidFill(format, themeIndex, headerTint);
        // Index 4 in the array, so AssignElements binds this headerTint cell to LastHeaderCell.
        format.apam(5, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", styleNameKey), ColorKind.Theme, 0, 0d);

        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.apbm().ntl(true);
        format.apam(0, ColorKind.Theme, 0, 0d);
        // Theme 1 with tint 0 here is fixed and ignores the themeIndex argument, so every tinted
        // preset shares this cell's fill.
        SetSolidFill(format, 1, 0d);
        format.apam(0, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", styleNameKey), ColorKind.Theme, 0, 0d);

        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.apam(0, ColorKind.Theme, 0, 0d);
        // With the negative presets wholeTableTint is 0, so the whole-table format takes the
        // untinted theme colour.
        SetSolidFill(format, themeIndex, wholeTableTint);

        TableStyle style = new TableStyle(workbook.fhi(), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", styleNameKey));
        AssignElements(style, formats);
        return style;
    }

    /// <summary>
    /// Applies the solid pattern first, then writes the same theme colour and tint through indices
    /// 1 and 2, so both colour slots of the fill always match.
    /// </summary>
    private static void SetSolidFill(CellFormat7 format, int themeIndex, double tint)
    {
        format.apam(FillPattern4.Solid);
        format.apam(1, ColorKind.Theme, themeIndex, tint);
        format.apam(2, ColorKind.Theme, themeIndex, tint);
    }

    /// <summary>
    /// Binds formats in reverse order of creation: the last one created (index 6) becomes
    /// WholeTable and the first (index 0) becomes FirstColumn. Each element is registered with the
    /// same value 1 as its second argument.
    /// </summary>
    private static void AssignElements(TableStyle style, CellFormat7[] formats)
    {
        style.ldl(TableStyleElementType.WholeTable, 1, formats[6]);
        style.ldl(TableStyleElementType.FirstHeaderCell, 1, formats[5]);
        style.ldl(TableStyleElementType.LastHeaderCell, 1, formats[4]);
        style.ldl(TableStyleElementType.SecondColumnStripe, 1, formats[3]);
        style.ldl(TableStyleElementType.FirstColumnStripe, 1, formats[2]);
        style.ldl(TableStyleElementType.FirstRowStripe, 1, formats[1]);
        style.ldl(TableStyleElementType.FirstColumn, 1, formats[0]);
    }
}
