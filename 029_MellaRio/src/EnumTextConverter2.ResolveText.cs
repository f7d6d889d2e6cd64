// Written from its callers, as no rendering of the converter (EnumTextConverter2.N, CellTokenMapper.N) holds them:
// - the cell alignment of the styles part's <alignment> element, which ChannelState keeps as text (WorksheetReader3
//   ReadAlignment reads it, WorksheetXmlWriter2 WriteAlignment writes it back) and converts on CellFormat7 (WriteTo / Read):
//   the horizontal attribute (ChannelState.Label, written under RecordKind4.HorizontalAlignment) on CellFormat7's
//   VerticalAlignment() (bits 0-2 of the alignment byte: general, left, center, right, fill, justify, center across,
//   distributed), the vertical attribute (ChannelState.Tag) on its Alignment() (bits 3-5: top, center, bottom, justify,
//   distributed); the values of ECMA-376 ST_HorizontalAlignment / ST_VerticalAlignment, a text not listed giving the
//   attribute's default (general / bottom) as the other lenient parsers here give theirs;
// - the data validation's IME mode (WorksheetReader6.ReadFormat ReadFormat: SharedFormula.Style, the CellStyle13 codes of
//   [MS-XLS] DV mdImeMode), ECMA-376 ST_DataValidationImeMode, default noControl;
// - the preset colour name RecordXmlWriter.WriteCellValueOrNode writes for a colour when asked to (null: no preset of that
//   ARGB, the caller writes the RGB value instead): the named colours (ColorPalette3.AliceBlue's table) in the camel case of
//   ST_PresetColorVal.
internal partial class EnumTextConverter2
{
    internal static string ResolveText(int argb)
    {
        for (System.Drawing.KnownColor known = System.Drawing.KnownColor.AliceBlue; known <= System.Drawing.KnownColor.YellowGreen; known++)
        {
            System.Drawing.Color color = System.Drawing.Color.FromKnownColor(known);
            if (color.ToArgb() == argb)
            {
                return char.ToLowerInvariant(color.Name[0]) + color.Name.Substring(1);
            }
        }
        return null;
    }

    internal static ItemKind ParseDirection(string text)
    {
        switch (text)
        {
            case "left":
                return ItemKind.Left;
            case "center":
                return ItemKind.Center;
            case "right":
                return ItemKind.Right;
            case "fill":
                return ItemKind.Fill;
            case "justify":
                return ItemKind.Justify;
            case "centerContinuous":
                return ItemKind.CenterAcrossSelection;
            case "distributed":
                return ItemKind.Distributed;
            default:
                return ItemKind.General;
        }
    }

    internal static string FormatDirection(ItemKind value)
    {
        switch (value)
        {
            case ItemKind.Left:
                return "left";
            case ItemKind.Center:
                return "center";
            case ItemKind.Right:
                return "right";
            case ItemKind.Fill:
                return "fill";
            case ItemKind.Justify:
                return "justify";
            case ItemKind.CenterAcrossSelection:
                return "centerContinuous";
            case ItemKind.Distributed:
                return "distributed";
            default:
                return "general";
        }
    }

    internal static ItemKind ParseSymbol(string text)
    {
        switch (text)
        {
            case "top":
                return ItemKind.Top;
            case "center":
                return ItemKind.Center;
            case "justify":
                return ItemKind.Justify;
            case "distributed":
                return ItemKind.Distributed;
            default:
                return ItemKind.Bottom;
        }
    }

    internal static string FormatSymbol(ItemKind value)
    {
        switch (value)
        {
            case ItemKind.Top:
                return "top";
            case ItemKind.Center:
                return "center";
            case ItemKind.Justify:
                return "justify";
            case ItemKind.Distributed:
                return "distributed";
            default:
                return "bottom";
        }
    }

    internal static CellStyle13 ParseNumberFormat(string text)
    {
        switch (text)
        {
            case "on":
                return CellStyle13.On;
            case "off":
                return CellStyle13.Off;
            case "disabled":
                return CellStyle13.Disable;
            case "hiragana":
                return CellStyle13.Hiragana;
            case "fullKatakana":
                return CellStyle13.FullKatakana;
            case "halfKatakana":
                return CellStyle13.HalfKatakana;
            case "fullAlpha":
                return CellStyle13.FullAlpha;
            case "halfAlpha":
                return CellStyle13.HalfAlpha;
            case "fullHangul":
                return CellStyle13.FullHangul;
            case "halfHangul":
                return CellStyle13.HalfHangul;
            default:
                return CellStyle13.NoControl;
        }
    }
}
