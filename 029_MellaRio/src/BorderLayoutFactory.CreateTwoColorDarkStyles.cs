// Written from its twin: the table styles Dark9, Dark10 and Dark11 that NamedItemCollection3.CreateByKind asks
// BorderLayoutFactory for (nkb, nkc, nkd) and no BorderLayoutFactory half holds. ObjectNameCollection.CreateByKind, the
// twin switch over the same 60 styles, builds them with AnimationPresetFactory.BuildPresetEight, BuildPresetNine
// (AnimationPresetFactory.BuildPresetOne.cs) and BuildDefaultStyles (.8.cs); its Dark8, BuildPresetSeven, matches the built
// CreateBaseStyles (BorderLayoutFactory.CreatePositiveTintStyles.cs) format for format. These are those builders over Workbook2, each format at
// the same element, in CreateBaseStyles' terms (SetSolidFill, apbm().ntl, apam, AssignElements). The style and border
// names are what the twins pass (an empty name in the two presets, the hidden name of BuildDefaultStyles).
using MellaRio.Core.Spreadsheet.Collections;

internal partial class BorderLayoutFactory
{
    internal static TableStyle nkb(Workbook2 workbook)
    {
        return CreateTwoColorDarkStyles(workbook, 4, 5, "", "");
    }

    internal static TableStyle nkc(Workbook2 workbook)
    {
        return CreateTwoColorDarkStyles(workbook, 6, 7, "", "");
    }

    internal static TableStyle nkd(Workbook2 workbook)
    {
        int nameKey = 15;
        return CreateTwoColorDarkStyles(workbook, 8, 9, RecordTableEnumerator.b("", nameKey), RecordTableEnumerator.b("", nameKey));
    }

    // The stripes in a light tint of one accent, bold headers with a border above the last header cell, the first header
    // cell on the second accent and the whole table in a lighter tint of the first.
    private static TableStyle CreateTwoColorDarkStyles(Workbook2 workbook, int stripeTheme, int headerTheme, string borderName, string styleName)
    {
        CellFormat7[] formats = new CellFormat7[7];
        int count = 0;
        CellFormat7 format;

        format = new CellFormat7(workbook);
        formats[count++] = format;
        SetSolidFill(format, stripeTheme, 0.5999938962981048);

        format = new CellFormat7(workbook);
        formats[count++] = format;
        SetSolidFill(format, stripeTheme, 0.5999938962981048);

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
        format.apam(5, borderName, ColorKind.Theme, 1, 0d);

        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.apam(0, ColorKind.Theme, 0, 0d);
        SetSolidFill(format, headerTheme, 0d);

        format = new CellFormat7(workbook);
        formats[count++] = format;
        SetSolidFill(format, stripeTheme, 0.7999816888943144);

        TableStyle style = new TableStyle(workbook.fhi(), styleName);
        AssignElements(style, formats);
        return style;
    }
}
