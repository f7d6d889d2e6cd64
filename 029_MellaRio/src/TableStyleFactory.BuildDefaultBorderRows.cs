/*
 * Builds four fixed table styles for a workbook, one per method, by creating a run of CellFormat7
 * objects, setting bold, fill and colour calls on each, and then binding them to table-style
 * elements. Every method follows the same order: it fills a local array through a post-incremented
 * index, creates a TableStyle over the workbook's style collection, and hands the array entries to
 * SetElementFormat from the last index down to zero. A method-local key is passed unchanged to
 * every CellsColor.Decode call and to the TableStyle constructor, so all colour lookups in one
 * style share it. No state is kept between calls; each call returns a new TableStyle built from
 * new format objects.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class TableStyleFactory
{
    /// <summary>
    /// Returns a new TableStyle with eleven elements, each taking a format built in this method.
    /// Every CellFormat7 is created fresh against the given workbook, so two results of this method
    /// share no format objects, and editing one element's format leaves the others alone.
    /// </summary>
    internal static TableStyle BuildDefaultBorderRows(Workbook2 workbook)
    {
        CellFormat7 wlTableStyle16;
        CellFormat7[] formats;
        int index;
        TableStyle tableStyle;
        // The same key goes to every CellsColor.Decode call below and to the TableStyle
        // constructor, so changing it here changes all of them together.
        int key = 5;

        // The size must equal the number of format blocks below, eleven. One more block without
        // raising it makes formats[index++] throw IndexOutOfRangeException; one fewer leaves
        // formats[10] null, and that slot is still passed to SetElementFormat.
        formats = new CellFormat7[11];
        // index counts the formats stored so far. Each block stores its new object before
        // configuring it, so the array entry and the local refer to the same object while its
        // calls run.
        index = 0;

        // formats[0], which ends up as PAGEFIELDLABELS: a bold font plus one Theme colour call
        // with value 1.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);

        // formats[1], for THIRDROWSUBHEADING: the bold and colour calls of formats[0], then a
        // solid fill, two calls with first arguments 1 and 2 sharing one theme value and last
        // argument, and one Decode call.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        // In every block of this file that makes the calls with first arguments 1 and 2,
        // FillPattern4.Solid is set just before them.
        wlTableStyle16.apam(FillPattern4.Solid);
        wlTableStyle16.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
        wlTableStyle16.apam(2, ColorKind.Theme, 0, -0.1499984740745262);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 0, 0d);

        // formats[2], for FIRSTROWSUBHEADING: a single Decode call with first argument 5 and
        // nothing else.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.3499862666707358);

        // formats[3], for FIRSTCOLUMNSUBHEADING, repeats the calls of formats[0] on a separate
        // object.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);

        // formats[4], for BLANKROW: the calls of formats[1], with its final Decode call given last
        // argument -0.3499862666707358 instead of 0 and preceded by another Decode call with first
        // argument 5.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        wlTableStyle16.apam(FillPattern4.Solid);
        wlTableStyle16.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
        wlTableStyle16.apam(2, ColorKind.Theme, 0, -0.1499984740745262);
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.3499862666707358);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.3499862666707358);

        // formats[5], for FIRSTCOLUMN: four Decode calls with first arguments 3, 4, 5 and 0, all
        // with the same theme value and last argument.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(3, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.4499954222235786);
        wlTableStyle16.apam(4, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.4499954222235786);
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.4499954222235786);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.4499954222235786);

        // formats[6], for FIRSTROWSTRIPE: the same four calls as formats[5], with a different
        // shared last argument.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(3, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.3499862666707358);
        wlTableStyle16.apam(4, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.3499862666707358);
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.3499862666707358);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.3499862666707358);

        // formats[7], for SECONDCOLUMNSTRIPE: a single call with first argument 4 and theme value
        // 1.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(4, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);

        // formats[8], for PAGEFIELDVALUES: bold, then the four-call set 3, 4, 5, 0 with theme
        // value 1.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        wlTableStyle16.apam(3, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);
        wlTableStyle16.apam(4, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);

        // formats[9], for FIRSTHEADERCELL: the calls of formats[8] plus one more with first
        // argument 7.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        wlTableStyle16.apam(3, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);
        wlTableStyle16.apam(4, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);
        wlTableStyle16.apam(7, CellsColor.Decode("", key), ColorKind.Theme, 0, 0d);

        // formats[10], the last built, goes to WHOLETABLE.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        wlTableStyle16.apam(7, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.1499984740745262);

        // The TableStyle is created only after all formats exist and receives the same key as the
        // Decode calls above.
        tableStyle = new TableStyle(workbook.GetStyleCollection(), CellsColor.Decode("", key));
        // Assignments run from formats[10] down to formats[0], so the build order above is the
        // reverse of this list; moving a block changes which element it styles. The second
        // argument is 1 in every SetElementFormat call in this file.
        tableStyle.SetElementFormat(TableStyleElementType.WHOLETABLE, 1, formats[10]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTHEADERCELL, 1, formats[9]);
        tableStyle.SetElementFormat(TableStyleElementType.PAGEFIELDVALUES, 1, formats[8]);
        tableStyle.SetElementFormat(TableStyleElementType.SECONDCOLUMNSTRIPE, 1, formats[7]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTROWSTRIPE, 1, formats[6]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTCOLUMN, 1, formats[5]);
        tableStyle.SetElementFormat(TableStyleElementType.BLANKROW, 1, formats[4]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTCOLUMNSUBHEADING, 1, formats[3]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTROWSUBHEADING, 1, formats[2]);
        // No SECONDROWSUBHEADING entry is set in this method, so formats[2] styles
        // FIRSTROWSUBHEADING and formats[1] styles THIRDROWSUBHEADING.
        tableStyle.SetElementFormat(TableStyleElementType.THIRDROWSUBHEADING, 1, formats[1]);
        tableStyle.SetElementFormat(TableStyleElementType.PAGEFIELDLABELS, 1, formats[0]);
        return tableStyle;
    }

    /// <summary>
    /// Returns a new TableStyle with the element set of BuildDefaultBorderRows plus
    /// SECONDROWSUBHEADING, hence twelve formats. Most of its colour calls use theme value 4, while
    /// the calls after SetBold and the Decode calls following the two fill calls use 1 and 0.
    /// </summary>
    internal static TableStyle BuildAlternateBorderRows(Workbook2 workbook)
    {
        CellFormat7 wlTableStyle16;
        CellFormat7[] formats;
        int index;
        TableStyle tableStyle;
        // Shared by every Decode call and the TableStyle constructor in this method, as in the
        // other builders.
        int key = 3;

        // Twelve slots for the twelve blocks below; the same size rule as in
        // BuildDefaultBorderRows applies, and formats[11] would be the null slot if a block were
        // dropped.
        formats = new CellFormat7[12];
        index = 0;

        // formats[0], for PAGEFIELDLABELS: bold with one Theme colour call, as in the other
        // builders.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);

        // formats[1], for THIRDROWSUBHEADING: bold, a solid fill with theme value 4, and a Decode
        // call with theme value 0.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        wlTableStyle16.apam(FillPattern4.Solid);
        wlTableStyle16.apam(1, ColorKind.Theme, 4, 0.7999816888943144);
        wlTableStyle16.apam(2, ColorKind.Theme, 4, 0.7999816888943144);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 0, 0d);

        // formats[2] and formats[3] are built with identical calls but are separate objects; they
        // go to SECONDROWSUBHEADING and FIRSTROWSUBHEADING.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 4, 0.7999816888943144);

        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 4, 0.7999816888943144);

        // formats[4], for FIRSTCOLUMNSUBHEADING: the same calls as formats[0].
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);

        // formats[5], for BLANKROW: the fill of formats[1] plus two Decode calls with last
        // argument 0.5999938962981048.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        wlTableStyle16.apam(FillPattern4.Solid);
        wlTableStyle16.apam(1, ColorKind.Theme, 4, 0.7999816888943144);
        wlTableStyle16.apam(2, ColorKind.Theme, 4, 0.7999816888943144);
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 4, 0.5999938962981048);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 4, 0.5999938962981048);

        // formats[6], for FIRSTCOLUMN: the four-call set 3, 4, 5, 0, all with theme value 4 and
        // last argument 0.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(3, CellsColor.Decode("", key), ColorKind.Theme, 4, 0d);
        wlTableStyle16.apam(4, CellsColor.Decode("", key), ColorKind.Theme, 4, 0d);
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 4, 0d);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 4, 0d);

        // formats[7], for FIRSTROWSTRIPE: the same four calls with last argument
        // 0.5999938962981048.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(3, CellsColor.Decode("", key), ColorKind.Theme, 4, 0.5999938962981048);
        wlTableStyle16.apam(4, CellsColor.Decode("", key), ColorKind.Theme, 4, 0.5999938962981048);
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 4, 0.5999938962981048);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 4, 0.5999938962981048);

        // formats[8], for SECONDCOLUMNSTRIPE: one call with first argument 4.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(4, CellsColor.Decode("", key), ColorKind.Theme, 4, 0d);

        // formats[9], for PAGEFIELDVALUES: bold plus the four-call set of formats[6].
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        wlTableStyle16.apam(3, CellsColor.Decode("", key), ColorKind.Theme, 4, 0d);
        wlTableStyle16.apam(4, CellsColor.Decode("", key), ColorKind.Theme, 4, 0d);
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 4, 0d);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 4, 0d);

        // formats[10], for FIRSTHEADERCELL: the calls of formats[9] plus a call with first
        // argument 7 and theme value 0.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        wlTableStyle16.apam(3, CellsColor.Decode("", key), ColorKind.Theme, 4, 0d);
        wlTableStyle16.apam(4, CellsColor.Decode("", key), ColorKind.Theme, 4, 0d);
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 4, 0d);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 4, 0d);
        wlTableStyle16.apam(7, CellsColor.Decode("", key), ColorKind.Theme, 0, 0d);

        // formats[11], for WHOLETABLE: two calls, both with theme value 4.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(0, ColorKind.Theme, 4, -0.249977111117893);
        wlTableStyle16.apam(7, CellsColor.Decode("", key), ColorKind.Theme, 4, 0.7999816888943144);

        // Built after all twelve formats, with the same key as the Decode calls.
        tableStyle = new TableStyle(workbook.GetStyleCollection(), CellsColor.Decode("", key));
        // The same reverse mapping as in BuildDefaultBorderRows: formats[11] first, formats[0]
        // last.
        tableStyle.SetElementFormat(TableStyleElementType.WHOLETABLE, 1, formats[11]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTHEADERCELL, 1, formats[10]);
        tableStyle.SetElementFormat(TableStyleElementType.PAGEFIELDVALUES, 1, formats[9]);
        tableStyle.SetElementFormat(TableStyleElementType.SECONDCOLUMNSTRIPE, 1, formats[8]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTROWSTRIPE, 1, formats[7]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTCOLUMN, 1, formats[6]);
        tableStyle.SetElementFormat(TableStyleElementType.BLANKROW, 1, formats[5]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTCOLUMNSUBHEADING, 1, formats[4]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTROWSUBHEADING, 1, formats[3]);
        tableStyle.SetElementFormat(TableStyleElementType.SECONDROWSUBHEADING, 1, formats[2]);
        tableStyle.SetElementFormat(TableStyleElementType.THIRDROWSUBHEADING, 1, formats[1]);
        tableStyle.SetElementFormat(TableStyleElementType.PAGEFIELDLABELS, 1, formats[0]);
        return tableStyle;
    }

    /// <summary>
    /// Returns a new TableStyle with thirteen elements. Compared with BuildDefaultBorderRows it
    /// drops SECONDCOLUMNSTRIPE and FIRSTROWSUBHEADING and adds FIRSTTOTALCELL,
    /// THIRDCOLUMNSUBHEADING, HEADERROW and TOTALROW, so 11 - 2 + 4 = 13 formats.
    /// </summary>
    internal static TableStyle BuildCompactBorderRows(Workbook2 workbook)
    {
        CellFormat7 wlTableStyle16;
        CellFormat7[] formats;
        int index;
        TableStyle tableStyle;
        // Shared by every Decode call and the TableStyle constructor in this method.
        int key = 19;

        // Thirteen slots for the thirteen blocks below; formats[0] and formats[1] are bound to
        // TOTALROW and HEADERROW at the end.
        formats = new CellFormat7[13];
        index = 0;

        // formats[0], for TOTALROW, and formats[1], for HEADERROW, are built with identical calls
        // as separate objects.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.1499984740745262);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.1499984740745262);

        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.1499984740745262);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.1499984740745262);

        // formats[2], for PAGEFIELDLABELS: a solid fill and one Decode call, with no bold font,
        // unlike the PAGEFIELDLABELS formats of the other builders.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(FillPattern4.Solid);
        wlTableStyle16.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
        wlTableStyle16.apam(2, ColorKind.Theme, 0, -0.1499984740745262);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.1499984740745262);

        // formats[3], for THIRDROWSUBHEADING: a Theme call with value 0 instead of the bold-plus-1
        // pattern, a solid fill with last argument -0.3499862666707358, and two Decode calls.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(0, ColorKind.Theme, 0, 0d);
        wlTableStyle16.apam(FillPattern4.Solid);
        wlTableStyle16.apam(1, ColorKind.Theme, 0, -0.3499862666707358);
        wlTableStyle16.apam(2, ColorKind.Theme, 0, -0.3499862666707358);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.1499984740745262);
        wlTableStyle16.apam(7, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.1499984740745262);

        // formats[4], for THIRDCOLUMNSUBHEADING: a single Decode call.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.1499984740745262);

        // formats[5], for FIRSTCOLUMNSUBHEADING: bold with a solid fill and no Decode calls.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        wlTableStyle16.apam(FillPattern4.Solid);
        wlTableStyle16.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
        wlTableStyle16.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

        // formats[6], for BLANKROW: bold with theme value 0 and a darker-valued fill than
        // formats[5], again without Decode calls.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 0, 0d);
        wlTableStyle16.apam(FillPattern4.Solid);
        wlTableStyle16.apam(1, ColorKind.Theme, 0, -0.3499862666707358);
        wlTableStyle16.apam(2, ColorKind.Theme, 0, -0.3499862666707358);

        // formats[7], for FIRSTTOTALCELL: bold plus one Theme call with value 0.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 0, 0d);

        // formats[8], for FIRSTCOLUMN: Decode calls with first arguments 3 and 4 only.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(3, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);
        wlTableStyle16.apam(4, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);

        // formats[9], for FIRSTROWSTRIPE: Decode calls with first arguments 5, 0 and 7.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);
        wlTableStyle16.apam(7, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);

        // formats[10], for PAGEFIELDVALUES: bold plus one Decode call with first argument 5.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);

        // formats[11], for FIRSTHEADERCELL: a solid fill with theme value 1 and one Decode call
        // with first argument 7.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(0, ColorKind.Theme, 0, 0d);
        wlTableStyle16.apam(FillPattern4.Solid);
        wlTableStyle16.apam(1, ColorKind.Theme, 1, 0.499984740745262);
        wlTableStyle16.apam(2, ColorKind.Theme, 1, 0.499984740745262);
        wlTableStyle16.apam(7, CellsColor.Decode("", key), ColorKind.Theme, 1, 0.499984740745262);

        // formats[12], for WHOLETABLE: the same two calls as the WHOLETABLE format of
        // BuildDefaultBorderRows.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        wlTableStyle16.apam(7, CellsColor.Decode("", key), ColorKind.Theme, 0, -0.1499984740745262);

        // Built after all thirteen formats, with the same key as the Decode calls.
        tableStyle = new TableStyle(workbook.GetStyleCollection(), CellsColor.Decode("", key));
        // Assignments run from formats[12] down to formats[0]; HEADERROW and TOTALROW take the two
        // identical formats built first.
        tableStyle.SetElementFormat(TableStyleElementType.WHOLETABLE, 1, formats[12]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTHEADERCELL, 1, formats[11]);
        tableStyle.SetElementFormat(TableStyleElementType.PAGEFIELDVALUES, 1, formats[10]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTROWSTRIPE, 1, formats[9]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTCOLUMN, 1, formats[8]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTTOTALCELL, 1, formats[7]);
        tableStyle.SetElementFormat(TableStyleElementType.BLANKROW, 1, formats[6]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTCOLUMNSUBHEADING, 1, formats[5]);
        tableStyle.SetElementFormat(TableStyleElementType.THIRDCOLUMNSUBHEADING, 1, formats[4]);
        tableStyle.SetElementFormat(TableStyleElementType.THIRDROWSUBHEADING, 1, formats[3]);
        tableStyle.SetElementFormat(TableStyleElementType.PAGEFIELDLABELS, 1, formats[2]);
        tableStyle.SetElementFormat(TableStyleElementType.HEADERROW, 1, formats[1]);
        tableStyle.SetElementFormat(TableStyleElementType.TOTALROW, 1, formats[0]);
        return tableStyle;
    }

    /// <summary>
    /// Returns a new TableStyle with twelve elements: the element set of BuildCompactBorderRows
    /// with THIRDSUBTOTALCOLUMN in place of FIRSTTOTALCELL and THIRDCOLUMNSUBHEADING dropped. Theme
    /// calls without a Decode argument and with first argument 0 use theme value 1 or 0; every
    /// other colour call here uses 5.
    /// </summary>
    internal static TableStyle BuildOutlineBorderRows(Workbook2 workbook)
    {
        CellFormat7 wlTableStyle16;
        CellFormat7[] formats;
        int index;
        TableStyle tableStyle;
        // Shared by every Decode call and the TableStyle constructor in this method.
        int key = 0;

        // Twelve slots for the twelve blocks below; the same size rule as in the other builders
        // applies.
        formats = new CellFormat7[12];
        index = 0;

        // formats[0], for TOTALROW, and formats[1], for HEADERROW, are identical solid-fill
        // formats built as separate objects, with no font or Decode calls.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(FillPattern4.Solid);
        wlTableStyle16.apam(1, ColorKind.Theme, 5, 0.7999816888943144);
        wlTableStyle16.apam(2, ColorKind.Theme, 5, 0.7999816888943144);

        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(FillPattern4.Solid);
        wlTableStyle16.apam(1, ColorKind.Theme, 5, 0.7999816888943144);
        wlTableStyle16.apam(2, ColorKind.Theme, 5, 0.7999816888943144);

        // formats[2], for PAGEFIELDLABELS: bold with one Theme call.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);

        // formats[3], for THIRDROWSUBHEADING: the calls of formats[2] plus the fill used by
        // formats[0].
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        wlTableStyle16.apam(FillPattern4.Solid);
        wlTableStyle16.apam(1, ColorKind.Theme, 5, 0.7999816888943144);
        wlTableStyle16.apam(2, ColorKind.Theme, 5, 0.7999816888943144);

        // formats[4], for FIRSTCOLUMNSUBHEADING: the same calls as formats[2].
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);

        // formats[5], for BLANKROW: bold with a solid fill whose last argument is
        // 0.5999938962981048.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        wlTableStyle16.apam(FillPattern4.Solid);
        wlTableStyle16.apam(1, ColorKind.Theme, 5, 0.5999938962981048);
        wlTableStyle16.apam(2, ColorKind.Theme, 5, 0.5999938962981048);

        // formats[6], for THIRDSUBTOTALCOLUMN: bold plus the four-call set 3, 4, 5, 0.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        wlTableStyle16.apam(3, CellsColor.Decode("", key), ColorKind.Theme, 5, 0.5999938962981048);
        wlTableStyle16.apam(4, CellsColor.Decode("", key), ColorKind.Theme, 5, 0.5999938962981048);
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 5, 0.5999938962981048);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 5, 0.5999938962981048);

        // formats[7], for FIRSTCOLUMN: Decode calls with first arguments 3 and 4.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(3, CellsColor.Decode("", key), ColorKind.Theme, 5, 0.3999755851924192);
        wlTableStyle16.apam(4, CellsColor.Decode("", key), ColorKind.Theme, 5, 0.3999755851924192);

        // formats[8], for FIRSTROWSTRIPE: Decode calls with first arguments 5, 0 and 7.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 5, 0.3999755851924192);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 5, 0.3999755851924192);
        wlTableStyle16.apam(7, CellsColor.Decode("", key), ColorKind.Theme, 5, 0.3999755851924192);

        // formats[9], for PAGEFIELDVALUES: bold plus two Decode calls with last argument
        // -0.249977111117893.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 5, -0.249977111117893);
        wlTableStyle16.apam(0, CellsColor.Decode("", key), ColorKind.Theme, 5, -0.249977111117893);

        // formats[10], for FIRSTHEADERCELL: bold with theme value 0, a solid fill with last
        // argument 0, and one Decode call.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.GetFont().SetBold(true);
        wlTableStyle16.apam(0, ColorKind.Theme, 0, 0d);
        wlTableStyle16.apam(FillPattern4.Solid);
        wlTableStyle16.apam(1, ColorKind.Theme, 5, 0d);
        wlTableStyle16.apam(2, ColorKind.Theme, 5, 0d);
        wlTableStyle16.apam(5, CellsColor.Decode("", key), ColorKind.Theme, 5, -0.249977111117893);

        // formats[11], for WHOLETABLE: a single Theme call and nothing else.
        wlTableStyle16 = new CellFormat7(workbook);
        formats[index++] = wlTableStyle16;
        wlTableStyle16.apam(0, ColorKind.Theme, 1, 0d);

        // Built after all twelve formats, with the same key as the Decode calls.
        tableStyle = new TableStyle(workbook.GetStyleCollection(), CellsColor.Decode("", key));
        // The same reverse mapping as the other builders: formats[11] to WHOLETABLE down to
        // formats[0] to TOTALROW.
        tableStyle.SetElementFormat(TableStyleElementType.WHOLETABLE, 1, formats[11]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTHEADERCELL, 1, formats[10]);
        tableStyle.SetElementFormat(TableStyleElementType.PAGEFIELDVALUES, 1, formats[9]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTROWSTRIPE, 1, formats[8]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTCOLUMN, 1, formats[7]);
        tableStyle.SetElementFormat(TableStyleElementType.THIRDSUBTOTALCOLUMN, 1, formats[6]);
        tableStyle.SetElementFormat(TableStyleElementType.BLANKROW, 1, formats[5]);
        tableStyle.SetElementFormat(TableStyleElementType.FIRSTCOLUMNSUBHEADING, 1, formats[4]);
        tableStyle.SetElementFormat(TableStyleElementType.THIRDROWSUBHEADING, 1, formats[3]);
        tableStyle.SetElementFormat(TableStyleElementType.PAGEFIELDLABELS, 1, formats[2]);
        tableStyle.SetElementFormat(TableStyleElementType.HEADERROW, 1, formats[1]);
        tableStyle.SetElementFormat(TableStyleElementType.TOTALROW, 1, formats[0]);
        return tableStyle;
    }
}
