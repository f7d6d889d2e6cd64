/*
 * Builds table styles for a workbook, one static method per style, and every method follows the
 * same recipe. It creates a fixed-size array of CellFormat7 objects bound to the given workbook,
 * configures each one through apam and apbm().ntl, then registers them on a new TableStyle under
 * TableStyleElementType slots and returns it. Formats are stored from index 0 upward but handed to
 * slots in reverse order, so the last format built becomes WholeTable. Seven methods build seven
 * formats, and BuildBorderSampleColor15 and BuildBorderSampleColor6 build nine, adding
 * SecondRowStripe and SecondColumnStripe. No state is shared between calls.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Converter.Spreadsheet;
using MellaRio;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using LanvoDex.Fields;
using LanvoDex.Security;

/// <summary>
/// Builds predefined table styles whose fills, fonts and borders use theme colors
/// </summary>
internal partial class BorderLayoutFactory
{
    /// <summary>
    /// Builds the table style with shaded stripes in theme color 0 and borders in theme color 1
    /// </summary>
    internal static TableStyle BuildBorderSampleColor0(Workbook2 book)
    {
        // nameKey equals the method name's numeric suffix. Apart from book, it is the only input
        // passed to CellsColor.b, both for the TableStyle below and for the five-argument apam
        // calls on formats 4 to 6.
        int nameKey = 0;
        CellFormat7 border;
        CellFormat7[] borders = null;
        // borderCount is the next free array slot. Each borders[borderCount++] store writes at the
        // current value and then advances it, so after the seven creation blocks it is 7, equal to
        // the array length. An eighth block would throw IndexOutOfRangeException unless the array
        // is enlarged too.
        int borderCount = 0;

        // The length 7 must match both the number of creation blocks below and the highest index
        // read by the ldl calls, which is borders[6].
        borders = new CellFormat7[7];


        // Formats 0 and 1 are configured identically: FillPattern4.Solid, then selectors 1 and 2
        // with theme index 0 and the same negative double. Index 0 is later assigned to
        // FirstColumnStripe and index 1 to FirstRowStripe, so both stripe kinds get the same
        // settings.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        // In every filled format in this file, the FillPattern4 overload is called before the
        // selector-1 and selector-2 color calls. Keep that order when adding fills.
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 0, -0.1499984740745262);

        border.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 0, -0.1499984740745262);

        border.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

        // Formats 2 and 3 end up on FirstColumn and LastColumn. Each only calls apbm().ntl(true)
        // and then the four-argument apam with selector 0, theme index 1 and 0d.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 1, 0d);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 1, 0d);

        // Format 4, assigned to TotalRow, repeats the column settings and adds a five-argument
        // apam with selector 5 that carries CellsColor.b("", nameKey).
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 1, 0d);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 1, 0d);


        // Format 5, assigned to HeaderRow, passes selector 0 twice with different argument lists:
        // first the four-argument overload, then the five-argument overload with CellsColor.b.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 1, 0d);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 1, 0d);

        // Format 6, assigned to WholeTable, is the only one here without apbm().ntl(true) or a
        // fill. It combines the four-argument selector-0 call with five-argument calls for
        // selectors 5 and 0.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(0, ColorKind.Theme, 1, 0d);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 1, 0d);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 1, 0d);


        // The style receives the value of book.fhi() and a CellsColor.b call with the same
        // arguments the formats above used, so the style and its formats share nameKey.
        TableStyle styleList = new TableStyle(book.fhi(), CellsColor.b("", nameKey));

        // The array is read from the top down, so the block position alone decides the element.
        // For example, borders[6] (built last) goes to WholeTable and borders[0] (built first)
        // goes to FirstColumnStripe. Reordering the creation blocks changes which element gets
        // which format. The middle argument is 1 in every ldl call in this file.
        styleList.ldl(TableStyleElementType.WholeTable, 1, borders[6]);
        styleList.ldl(TableStyleElementType.HeaderRow, 1, borders[5]);
        styleList.ldl(TableStyleElementType.TotalRow, 1, borders[4]);
        styleList.ldl(TableStyleElementType.LastColumn, 1, borders[3]);
        styleList.ldl(TableStyleElementType.FirstColumn, 1, borders[2]);
        styleList.ldl(TableStyleElementType.FirstRowStripe, 1, borders[1]);
        styleList.ldl(TableStyleElementType.FirstColumnStripe, 1, borders[0]);
        return styleList;
    }

    /// <summary>
    /// Builds the table style that uses theme color 4
    /// </summary>
    internal static TableStyle BuildBorderSampleColor16(Workbook2 book)
    {
        // This method has the same layout as BuildBorderSampleColor0, but it uses theme index 4
        // throughout. The stripe formats pass 0.7999816888943144, every four-argument selector-0
        // call passes -0.249977111117893, and every five-argument call passes 0d.
        int nameKey = 16;
        CellFormat7 border;
        CellFormat7[] borders = null;
        int borderCount = 0;

        // The seven slots match the seven creation blocks and the reads from borders[6] down to
        // borders[0] further on.
        borders = new CellFormat7[7];


        // Formats 0 and 1 are identical solid fills with theme index 4. They end up on
        // FirstColumnStripe and FirstRowStripe respectively.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 4, 0.7999816888943144);

        border.apam(2, ColorKind.Theme, 4, 0.7999816888943144);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 4, 0.7999816888943144);

        border.apam(2, ColorKind.Theme, 4, 0.7999816888943144);

        // Formats 2 to 6 all start with the same selector-0 call, theme 4 and -0.249977111117893.
        // Only formats 4 to 6 add five-argument calls tied to nameKey.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 4, -0.249977111117893);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 4, -0.249977111117893);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 4, -0.249977111117893);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 4, 0d);


        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 4, -0.249977111117893);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 4, 0d);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(0, ColorKind.Theme, 4, -0.249977111117893);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 4, 0d);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 4, 0d);


        // The style and the five-argument calls above both call CellsColor.b with nameKey 16.
        TableStyle styleList = new TableStyle(book.fhi(), CellsColor.b("", nameKey));

        // Same reverse mapping as the other seven-format methods: the last block built goes to
        // WholeTable and the first to FirstColumnStripe.
        styleList.ldl(TableStyleElementType.WholeTable, 1, borders[6]);
        styleList.ldl(TableStyleElementType.HeaderRow, 1, borders[5]);
        styleList.ldl(TableStyleElementType.TotalRow, 1, borders[4]);
        styleList.ldl(TableStyleElementType.LastColumn, 1, borders[3]);
        styleList.ldl(TableStyleElementType.FirstColumn, 1, borders[2]);
        styleList.ldl(TableStyleElementType.FirstRowStripe, 1, borders[1]);
        styleList.ldl(TableStyleElementType.FirstColumnStripe, 1, borders[0]);
        return styleList;
    }

    /// <summary>
    /// Builds the table style that uses theme color 5
    /// </summary>
    internal static TableStyle BuildBorderSampleColor18(Workbook2 book)
    {
        // This method is identical to BuildBorderSampleColor16 except for nameKey and theme index
        // 5, which replaces 4 in every apam call. The doubles are unchanged.
        int nameKey = 18;
        CellFormat7 border;
        CellFormat7[] borders = null;
        int borderCount = 0;

        // Seven slots, filled in order by borderCount.
        borders = new CellFormat7[7];


        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 5, 0.7999816888943144);

        border.apam(2, ColorKind.Theme, 5, 0.7999816888943144);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 5, 0.7999816888943144);

        border.apam(2, ColorKind.Theme, 5, 0.7999816888943144);

        // The column formats 2 and 3 and the later formats 4 to 6 share the four-argument
        // selector-0 call with theme 5.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 5, -0.249977111117893);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 5, -0.249977111117893);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 5, -0.249977111117893);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 5, 0d);


        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 5, -0.249977111117893);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 5, 0d);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(0, ColorKind.Theme, 5, -0.249977111117893);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 5, 0d);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 5, 0d);


        // CellsColor.b receives nameKey 18, as do the five-argument calls above.
        TableStyle styleList = new TableStyle(book.fhi(), CellsColor.b("", nameKey));

        // The assignment order from borders[6] down to borders[0] matches the other seven-format
        // methods.
        styleList.ldl(TableStyleElementType.WholeTable, 1, borders[6]);
        styleList.ldl(TableStyleElementType.HeaderRow, 1, borders[5]);
        styleList.ldl(TableStyleElementType.TotalRow, 1, borders[4]);
        styleList.ldl(TableStyleElementType.LastColumn, 1, borders[3]);
        styleList.ldl(TableStyleElementType.FirstColumn, 1, borders[2]);
        styleList.ldl(TableStyleElementType.FirstRowStripe, 1, borders[1]);
        styleList.ldl(TableStyleElementType.FirstColumnStripe, 1, borders[0]);
        return styleList;
    }

    /// <summary>
    /// Builds the table style that uses theme color 6
    /// </summary>
    internal static TableStyle BuildBorderSampleColor1(Workbook2 book)
    {
        // nameKey follows the method name (1), while the theme index used in every apam call is 6,
        // so the two numbers differ here. The doubles are the same as in BuildBorderSampleColor16.
        int nameKey = 1;
        CellFormat7 border;
        CellFormat7[] borders = null;
        int borderCount = 0;

        borders = new CellFormat7[7];


        // Stripe formats 0 and 1 are the same solid fill with theme 6.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 6, 0.7999816888943144);

        border.apam(2, ColorKind.Theme, 6, 0.7999816888943144);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 6, 0.7999816888943144);

        border.apam(2, ColorKind.Theme, 6, 0.7999816888943144);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 6, -0.249977111117893);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 6, -0.249977111117893);

        // TotalRow format: the shared selector-0 call plus a five-argument selector-5 call with
        // 0d.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 6, -0.249977111117893);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 6, 0d);


        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 6, -0.249977111117893);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 6, 0d);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(0, ColorKind.Theme, 6, -0.249977111117893);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 6, 0d);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 6, 0d);


        // The style takes CellsColor.b("", 1), matching the formats' five-argument calls.
        TableStyle styleList = new TableStyle(book.fhi(), CellsColor.b("", nameKey));

        // Reverse assignment: WholeTable gets borders[6] and FirstColumnStripe gets borders[0].
        styleList.ldl(TableStyleElementType.WholeTable, 1, borders[6]);
        styleList.ldl(TableStyleElementType.HeaderRow, 1, borders[5]);
        styleList.ldl(TableStyleElementType.TotalRow, 1, borders[4]);
        styleList.ldl(TableStyleElementType.LastColumn, 1, borders[3]);
        styleList.ldl(TableStyleElementType.FirstColumn, 1, borders[2]);
        styleList.ldl(TableStyleElementType.FirstRowStripe, 1, borders[1]);
        styleList.ldl(TableStyleElementType.FirstColumnStripe, 1, borders[0]);
        return styleList;
    }

    /// <summary>
    /// Builds the table style that uses theme color 7
    /// </summary>
    internal static TableStyle BuildBorderSampleColor4(Workbook2 book)
    {
        // nameKey is 4 and the theme index is 7 throughout. The structure and doubles otherwise
        // repeat BuildBorderSampleColor16.
        int nameKey = 4;
        CellFormat7 border;
        CellFormat7[] borders = null;
        int borderCount = 0;

        borders = new CellFormat7[7];


        // Formats 0 and 1 are identical solid fills with theme 7.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 7, 0.7999816888943144);

        border.apam(2, ColorKind.Theme, 7, 0.7999816888943144);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 7, 0.7999816888943144);

        border.apam(2, ColorKind.Theme, 7, 0.7999816888943144);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 7, -0.249977111117893);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 7, -0.249977111117893);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 7, -0.249977111117893);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 7, 0d);


        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 7, -0.249977111117893);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 7, 0d);

        // WholeTable format: no apbm().ntl(true) and no fill, only selector-0 and selector-5
        // settings.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(0, ColorKind.Theme, 7, -0.249977111117893);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 7, 0d);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 7, 0d);


        // The style's CellsColor.b call uses the same nameKey as the formats above.
        TableStyle styleList = new TableStyle(book.fhi(), CellsColor.b("", nameKey));

        styleList.ldl(TableStyleElementType.WholeTable, 1, borders[6]);
        styleList.ldl(TableStyleElementType.HeaderRow, 1, borders[5]);
        styleList.ldl(TableStyleElementType.TotalRow, 1, borders[4]);
        styleList.ldl(TableStyleElementType.LastColumn, 1, borders[3]);
        styleList.ldl(TableStyleElementType.FirstColumn, 1, borders[2]);
        styleList.ldl(TableStyleElementType.FirstRowStripe, 1, borders[1]);
        styleList.ldl(TableStyleElementType.FirstColumnStripe, 1, borders[0]);
        return styleList;
    }

    /// <summary>
    /// Builds the table style that uses theme color 8
    /// </summary>
    internal static TableStyle BuildBorderSampleColor7(Workbook2 book)
    {
        // nameKey is 7 and the theme index is 8 throughout. The layout and doubles otherwise match
        // the other seven-format methods.
        int nameKey = 7;
        CellFormat7 border;
        CellFormat7[] borders = null;
        int borderCount = 0;

        borders = new CellFormat7[7];


        // Stripe formats 0 and 1 share the solid fill with theme 8.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 8, 0.7999816888943144);

        border.apam(2, ColorKind.Theme, 8, 0.7999816888943144);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 8, 0.7999816888943144);

        border.apam(2, ColorKind.Theme, 8, 0.7999816888943144);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 8, -0.249977111117893);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 8, -0.249977111117893);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 8, -0.249977111117893);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 8, 0d);


        // HeaderRow format: apbm().ntl(true), then selector 0 through both overloads.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 8, -0.249977111117893);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 8, 0d);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(0, ColorKind.Theme, 8, -0.249977111117893);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 8, 0d);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 8, 0d);


        // The style and the five-argument calls share nameKey 7.
        TableStyle styleList = new TableStyle(book.fhi(), CellsColor.b("", nameKey));

        // borders[1] goes to FirstRowStripe and borders[0] to FirstColumnStripe. Both are
        // identical fills, so swapping them changes nothing visible in the arguments.
        styleList.ldl(TableStyleElementType.WholeTable, 1, borders[6]);
        styleList.ldl(TableStyleElementType.HeaderRow, 1, borders[5]);
        styleList.ldl(TableStyleElementType.TotalRow, 1, borders[4]);
        styleList.ldl(TableStyleElementType.LastColumn, 1, borders[3]);
        styleList.ldl(TableStyleElementType.FirstColumn, 1, borders[2]);
        styleList.ldl(TableStyleElementType.FirstRowStripe, 1, borders[1]);
        styleList.ldl(TableStyleElementType.FirstColumnStripe, 1, borders[0]);
        return styleList;
    }

    /// <summary>
    /// Builds the table style that uses theme color 9
    /// </summary>
    internal static TableStyle BuildBorderSampleColor10(Workbook2 book)
    {
        // nameKey is 10 and the theme index is 9 throughout. This is the last of the seven-format
        // methods and has the same block order.
        int nameKey = 10;
        CellFormat7 border;
        CellFormat7[] borders = null;
        int borderCount = 0;

        borders = new CellFormat7[7];


        // Formats 0 and 1 are solid fills with theme 9.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 9, 0.7999816888943144);

        border.apam(2, ColorKind.Theme, 9, 0.7999816888943144);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 9, 0.7999816888943144);

        border.apam(2, ColorKind.Theme, 9, 0.7999816888943144);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 9, -0.249977111117893);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 9, -0.249977111117893);

        // TotalRow format with theme 9: the selector-0 call plus a five-argument selector-5 call.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 9, -0.249977111117893);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 9, 0d);


        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 9, -0.249977111117893);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 9, 0d);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(0, ColorKind.Theme, 9, -0.249977111117893);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 9, 0d);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 9, 0d);


        // CellsColor.b receives nameKey 10 here and in the five-argument calls above.
        TableStyle styleList = new TableStyle(book.fhi(), CellsColor.b("", nameKey));

        // Reverse assignment from borders[6] to borders[0], as in the other seven-format methods.
        styleList.ldl(TableStyleElementType.WholeTable, 1, borders[6]);
        styleList.ldl(TableStyleElementType.HeaderRow, 1, borders[5]);
        styleList.ldl(TableStyleElementType.TotalRow, 1, borders[4]);
        styleList.ldl(TableStyleElementType.LastColumn, 1, borders[3]);
        styleList.ldl(TableStyleElementType.FirstColumn, 1, borders[2]);
        styleList.ldl(TableStyleElementType.FirstRowStripe, 1, borders[1]);
        styleList.ldl(TableStyleElementType.FirstColumnStripe, 1, borders[0]);
        return styleList;
    }

    /// <summary>
    /// Builds the bordered table style that uses theme color 1
    /// </summary>
    internal static TableStyle BuildBorderSampleColor15(Workbook2 book)
    {
        // This method builds nine formats rather than seven, and every double is 0d. Theme index 1
        // is used everywhere except one selector-0 call with theme 0 in the HeaderRow format.
        int nameKey = 15;
        CellFormat7 border;
        CellFormat7[] borders = null;
        int borderCount = 0;

        // The nine slots match nine creation blocks and the reads from borders[8] down to
        // borders[0]. After the last store, borderCount reaches 9.
        borders = new CellFormat7[9];


        // Formats 0 and 1 only set selector 3 through the five-argument overload. They are
        // assigned to SecondColumnStripe and FirstColumnStripe respectively.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(3, CellsColor.b("", nameKey), ColorKind.Theme, 1, 0d);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(3, CellsColor.b("", nameKey), ColorKind.Theme, 1, 0d);

        // Formats 2 and 3 only set selector 5 through the five-argument overload. They are
        // assigned to SecondRowStripe and FirstRowStripe respectively.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 1, 0d);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 1, 0d);

        // Formats 4 and 5, assigned to FirstColumn and LastColumn, use the same settings as the
        // column formats in the seven-format methods: apbm().ntl(true) plus selector 0 with theme
        // 1.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 1, 0d);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 1, 0d);

        // Format 6, assigned to TotalRow, adds a five-argument selector-5 call on top of the
        // column settings.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 1, 0d);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 1, 0d);


        // Format 7, assigned to HeaderRow, is the only format in this method that combines
        // apbm().ntl(true) with a solid fill. Its selector 0 uses theme 0, while selectors 1 and 2
        // use theme 1.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 0, 0d);
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 1, 0d);
        border.apam(2, ColorKind.Theme, 1, 0d);

        // Format 8, assigned to WholeTable, calls the five-argument overload with selectors 3, 4,
        // 5 and 0. It is the only format in this method that uses selector 4.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(0, ColorKind.Theme, 1, 0d);
        border.apam(3, CellsColor.b("", nameKey), ColorKind.Theme, 1, 0d);
        border.apam(4, CellsColor.b("", nameKey), ColorKind.Theme, 1, 0d);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 1, 0d);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 1, 0d);


        // The style and every five-argument call above pass nameKey 15 to CellsColor.b.
        TableStyle styleList = new TableStyle(book.fhi(), CellsColor.b("", nameKey));

        // Nine assignments run from borders[8] down to borders[0]. The extra SecondRowStripe and
        // SecondColumnStripe slots take borders[2] and borders[0].
        styleList.ldl(TableStyleElementType.WholeTable, 1, borders[8]);
        styleList.ldl(TableStyleElementType.HeaderRow, 1, borders[7]);
        styleList.ldl(TableStyleElementType.TotalRow, 1, borders[6]);
        styleList.ldl(TableStyleElementType.LastColumn, 1, borders[5]);
        styleList.ldl(TableStyleElementType.FirstColumn, 1, borders[4]);
        styleList.ldl(TableStyleElementType.FirstRowStripe, 1, borders[3]);
        styleList.ldl(TableStyleElementType.SecondRowStripe, 1, borders[2]);
        styleList.ldl(TableStyleElementType.FirstColumnStripe, 1, borders[1]);
        styleList.ldl(TableStyleElementType.SecondColumnStripe, 1, borders[0]);
        return styleList;
    }

    /// <summary>
    /// Builds the bordered table style that uses theme color 4
    /// </summary>
    internal static TableStyle BuildBorderSampleColor6(Workbook2 book)
    {
        // This method has the same nine-format layout as BuildBorderSampleColor15. The
        // five-argument calls and the HeaderRow fill use theme 4, the four-argument selector-0
        // calls keep theme 1, and HeaderRow's selector 0 uses theme 0.
        int nameKey = 6;
        CellFormat7 border;
        CellFormat7[] borders = null;
        int borderCount = 0;

        // Nine slots, matching the nine creation blocks and the read from borders[8].
        borders = new CellFormat7[9];


        // Formats 0 and 1 set only selector 3 with theme 4, and formats 2 and 3 set only selector
        // 5. Together they make up the four stripe elements.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(3, CellsColor.b("", nameKey), ColorKind.Theme, 4, 0d);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(3, CellsColor.b("", nameKey), ColorKind.Theme, 4, 0d);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 4, 0d);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 4, 0d);

        // The column formats use theme 1 for selector 0, not theme 4 as elsewhere in this method.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 1, 0d);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 1, 0d);

        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 1, 0d);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 4, 0d);


        // HeaderRow format: selector 0 uses theme 0, then a solid fill with selectors 1 and 2 in
        // theme 4.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apbm().ntl(true);
        border.apam(0, ColorKind.Theme, 0, 0d);
        border.apam(FillPattern4.Solid);
        border.apam(1, ColorKind.Theme, 4, 0d);
        border.apam(2, ColorKind.Theme, 4, 0d);

        // WholeTable format: the selector-0 call uses theme 1, and the five-argument selectors 3,
        // 4, 5 and 0 all use theme 4.
        border = new CellFormat7(book);
        borders[borderCount++] = border;
        border.apam(0, ColorKind.Theme, 1, 0d);
        border.apam(3, CellsColor.b("", nameKey), ColorKind.Theme, 4, 0d);
        border.apam(4, CellsColor.b("", nameKey), ColorKind.Theme, 4, 0d);
        border.apam(5, CellsColor.b("", nameKey), ColorKind.Theme, 4, 0d);
        border.apam(0, CellsColor.b("", nameKey), ColorKind.Theme, 4, 0d);


        // The style's CellsColor.b call uses nameKey 6, the same value as the five-argument calls
        // above.
        TableStyle styleList = new TableStyle(book.fhi(), CellsColor.b("", nameKey));

        // Same nine-slot reverse mapping as BuildBorderSampleColor15: borders[8] goes to
        // WholeTable and borders[0] to SecondColumnStripe.
        styleList.ldl(TableStyleElementType.WholeTable, 1, borders[8]);
        styleList.ldl(TableStyleElementType.HeaderRow, 1, borders[7]);
        styleList.ldl(TableStyleElementType.TotalRow, 1, borders[6]);
        styleList.ldl(TableStyleElementType.LastColumn, 1, borders[5]);
        styleList.ldl(TableStyleElementType.FirstColumn, 1, borders[4]);
        styleList.ldl(TableStyleElementType.FirstRowStripe, 1, borders[3]);
        styleList.ldl(TableStyleElementType.SecondRowStripe, 1, borders[2]);
        styleList.ldl(TableStyleElementType.FirstColumnStripe, 1, borders[1]);
        styleList.ldl(TableStyleElementType.SecondColumnStripe, 1, borders[0]);
        return styleList;
    }
}
