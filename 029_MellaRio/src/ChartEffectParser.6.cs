/*
 * Reads chart text run properties and gradient fills from DrawingML-style XML into chart text
 * areas and fonts. ReadRunProperties first seeds its target with inherited TextSettings through
 * ApplyFontSettings. It then overlays the run element's attributes and walks its children for the
 * Latin typeface, the solid fill and the underline fill. ApplyFontSettingsWithWorkbook copies each
 * non-null setting onto a font, with a separate branch for data labels that still use the
 * workbook's first inner font. ReadGradientStops consumes a gradient element, hands its stop list
 * and fill rectangle to helpers, and leaves the reader past its end tag.
 */
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlWriters;
using MellaRio.Core.Interfaces;

internal partial class ChartEffectParser
{
    #region Methods

    #region Public
    /// <summary>
    /// The reader must be on the run properties element. Attributes are read first, then child
    /// elements, and the final Skip moves past the element's end tag.
    /// </summary>
    public static void ReadRunProperties(XmlReader reader, ChartTextArea textArea, ChartColorContext drawing, TextSettings setting)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (textArea == null)
            throw new ArgumentNullException("textArea");

        string name;
        XlsFont font = null;
        OColor color;
        IWorkbook colorBook = null;
        OColor lineColor;
        IWorkbook lineBook = null;

        // Inherited settings go in first so that any attribute present on the element overrides
        // them. The cast requires textArea to implement IInternalFont.
        ApplyFontSettings((IInternalFont)textArea, setting);

        if (reader.MoveToAttribute("lang"))
        {
            textArea.Font.Language = reader.Value;

            // The keyed minor font supplies a name only when the text area has none yet. A later
            // latin child can still replace it.
            if (workbook.MinorFonts != null && workbook.MinorFonts.TryGetValue(PageSetupBase.b("钀稦窟稟粠", 7), out font) && textArea.FontName == null)
                textArea.FontName = font.FontName;
        }
        // Bold falls back to false only when no settings were inherited. Otherwise the value set
        // by ApplyFontSettings stays.
        if (reader.MoveToAttribute("b"))
            textArea.IsBold = XmlConvert.ToBoolean(reader.Value);
        else if (setting == null)
            textArea.IsBold = false;
        if (reader.MoveToAttribute("i"))
            textArea.IsItalic = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("strike"))
        {
            // Any value other than "noStrike" turns strikethrough on, and the raw attribute text
            // is stored as the strike type.
            textArea.IsStrikethrough = reader.Value != "noStrike";
            if (textArea.IsStrikethrough)
                textArea.StrikethroughType = reader.Value;
        }
        // sz is in hundredths of a point, so "1100" gives 11.0. int.Parse throws on text that is
        // not an integer.
        if (reader.MoveToAttribute("sz"))
            textArea.Size = int.Parse(reader.Value) / 100.0;
        if (reader.MoveToAttribute("u"))
        {
            // An empty value maps to single underline and "double" to double. Any other text is
            // stored verbatim as the font's underline type string.
            if (reader.Value == "")
                textArea.Underline = FontUnderlineType.Single;
            else if (reader.Value == "double")
                textArea.Underline = FontUnderlineType.Double;
            else if (reader.Value != null)
                textArea.Font.UnderLineType = reader.Value;
        }
        // Returning from the attributes to the element node lets IsEmptyElement and Skip act on
        // the element itself.
        reader.MoveToElement();

        // A self-closing element has no children, so Skip moves past it and parsing ends.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // Step onto the first child. The loop runs until the element's own end tag and skips
        // non-element nodes such as whitespace.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            switch ((name = reader.LocalName))
            {
                case "latin":
                    textArea.Font.HasLatin = true;
                    if (reader.MoveToAttribute("typeface"))
                    {
                        textArea.Font.ActualFontName = reader.Value;
                        // The raw typeface is kept as ActualFontName, while FontName gets the
                        // value returned by ResolveFontName.
                        textArea.FontName = ResolveFontName(reader.Value);
                        // Going back to the element before Skip makes the whole latin element be
                        // skipped, not just the attribute.
                        reader.MoveToElement();
                    }
                    reader.Skip();
                    break;
                case "solidFill":
                    // The text area's existing OColor is filled in place by ReadColorElement.
                    // Turning it into a Color needs a workbook: the parent workbook for an
                    // XlsChartTextArea, otherwise the drawing context's. Without either, Color is
                    // left unchanged.
                    color = textArea.OColor;
                    ReadColorElement(reader, drawing, color);
                    colorBook = null;
                    if (textArea is XlsChartTextArea)
                        colorBook = (textArea as XlsChartTextArea).ParentWorkbook;
                    else if (drawing.appu() != null)
                        colorBook = drawing.appu().Workbook;
                    if (colorBook != null)
                        textArea.Color = color.apm(colorBook);
                    // An explicit fill marks the color as no longer automatic.
                    if (textArea is XlsChartTextArea)
                        (textArea as XlsChartTextArea).IsAutoColor = false;
                    break;
                case "uFill":
                    textArea.Font.HasUnderLineFill = true;
                    // The underline color starts empty, is filled by ReadLineWidth, and is
                    // resolved against a workbook in the same way as solidFill.
                    lineColor = (OColor)Color.Empty;
                    ReadLineWidth(reader, drawing, lineColor);
                    lineBook = null;
                    if (textArea is XlsChartTextArea)
                        lineBook = (textArea as XlsChartTextArea).ParentWorkbook;
                    else if (drawing.appu() != null)
                        lineBook = drawing.appu().Workbook;
                    if (lineBook != null)
                        textArea.Font.UnderLineColor = lineColor.apm(lineBook);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        // The reader is on the run element's end tag here, and Skip steps past it.
        reader.Skip();
    }
    /// <summary>
    /// Passes no workbook, so only the general branch below can run. With null settings the call
    /// does nothing.
    /// </summary>
    internal static void ApplyFontSettings(IInternalFont font, TextSettings setting)
    {
        ApplyFontSettingsWithWorkbook(font, setting, null);
    }
    internal static void ApplyFontSettingsWithWorkbook(IInternalFont font, TextSettings setting, IWorkbook workBook)
    {
        // Data labels whose font equals the workbook's first inner font take this branch. Bold,
        // italic, size, name and color go to a new font from workBook.CreateFont, which is then
        // attached with TextArea.SetFont. Strike, language, script flags, actual name and
        // underline are still written to the label's current font.
        if (setting != null && workBook != null && font is XlsChartDataLabels
            && font.Font.Equals((workBook as XlsWorkbook).InnerFonts[0]))
        {
            ExcelFont managedFont = new ExcelFont(workBook.CreateFont());
            font.Font.TextSettings = setting;
            if (setting.Bold != null)
                managedFont.SetIsBold(setting.Bold.Value);
            if (setting.Italic != null)
                managedFont.SetIsItalic(setting.Italic.Value);
            if (setting.FontSize != null)
                managedFont.Size = (float)setting.FontSize.Value;
            if (setting.FontName != null)
                managedFont.FontName = setting.FontName;
            if (setting.Striked != null)
            {
                font.IsStrikethrough = setting.Striked.Value;
                font.StrikethroughType = setting.StrikeType;
            }
            if (setting.Language != null)
            {
                font.Font.Language = setting.Language;
                XlsFont minorFont = null;
                // A matching minor font renames the new font here, not the label's current one.
                if (workbook.MinorFonts.TryGetValue(PageSetupBase.b("钀稦窟稟粠", 7), out minorFont))
                    managedFont.FontName = minorFont.FontName;
            }
            if (setting.FontColor != null)
                managedFont.Color = setting.FontColor.Value;
            if (setting.HasLatin != null)
                font.Font.HasLatin = setting.HasLatin.Value;
            if (setting.HasComplexScripts != null)
                font.Font.HasComplexScripts = setting.HasComplexScripts.Value;
            if (setting.HasEastAsianFont != null)
                font.Font.HasEastAsianFont = setting.HasEastAsianFont.Value;
            if (setting.ActualFontName != null)
                font.Font.ActualFontName = setting.ActualFontName.ToString();
            // Underline details are copied only when Underline is true. A false or null value
            // leaves the underline fill state untouched.
            if (setting.Underline != null && setting.Underline.Value)
            {
                font.Font.HasUnderLineFill = true;
                if (setting.UnderlineType != null)
                    font.Font.UnderLineType = setting.UnderlineType;
                if (setting.UnderlineColor != null)
                    font.Font.UnderLineColor = setting.UnderlineColor.Value;
            }
            (font as XlsChartDataLabels).TextArea.SetFont(managedFont);
            // Returning here keeps the general branch from also writing these settings onto the
            // font directly.
            return;
        }

        // Each non-null setting is written straight to the font, and null members keep the current
        // values.
        if (setting != null)
        {
            font.Font.TextSettings = setting;
            if (setting.Bold != null)
                font.IsBold = setting.Bold.Value;
            if (setting.Italic != null)
                font.IsItalic = setting.Italic.Value;
            // FontSize is narrowed to float before it is assigned.
            if (setting.FontSize != null)
                font.Size = (float)setting.FontSize.Value;
            if (setting.FontName != null)
                font.FontName = setting.FontName;
            if (setting.Striked != null)
            {
                font.IsStrikethrough = setting.Striked.Value;
                font.StrikethroughType = setting.StrikeType;
            }
            if (setting.Language != null)
            {
                font.Font.Language = setting.Language;
                XlsFont minorFont = null;
                // Because this runs after FontName is applied, a matching minor font replaces the
                // name given in the settings.
                if (workbook.MinorFonts.TryGetValue(PageSetupBase.b("钀稦窟稟粠", 7), out minorFont))
                    font.FontName = minorFont.FontName;
            }
            if (setting.FontColor != null)
                font.Font.Color = setting.FontColor.Value;
            if (setting.HasLatin != null)
                font.Font.HasLatin = setting.HasLatin.Value;
            if (setting.HasComplexScripts != null)
                font.Font.HasComplexScripts = setting.HasComplexScripts.Value;
            if (setting.HasEastAsianFont != null)
                font.Font.HasEastAsianFont = setting.HasEastAsianFont.Value;
            if (setting.ActualFontName != null)
                font.Font.ActualFontName = setting.ActualFontName.ToString();
            if (setting.Underline != null && setting.Underline.Value)
            {
                font.Font.HasUnderLineFill = true;
                if (setting.UnderlineType != null)
                    font.Font.UnderLineType = setting.UnderlineType;
                if (setting.UnderlineColor != null)
                    font.Font.UnderLineColor = setting.UnderlineColor.Value;
            }
        }
    }
    /// <summary>
    /// The reader must be on the gradient element. The method returns the stops built from its
    /// gsLst child, or null if there is none, and throws XmlException when the local-name check
    /// fails.
    /// </summary>
    public static GradientStops ReadGradientStops(XmlReader reader, ChartColorContext drawing)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != "")
            throw new XmlException(PageSetupBase.b("钀稦窟彞彚彥彔彂彖形彛彟彗彪崂詈诖趬趲跀逐", 8));

        GradientStops gStops = null;
        string name;
        reader.Read();
        // Non-element nodes are passed over with Read, not Skip, until the gradient's end tag is
        // reached.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            switch ((name = reader.LocalName))
            {
                case "gsLst":
                    gStops = ReadGradientStops2(reader, drawing);
                    break;
                // Sets a linear gradient with the angle from ang. It expects gStops to exist
                // already from a preceding gsLst child, and int.Parse throws if ang is not an
                // integer.
                case "lin":
                    gStops.GradientType = GradientType.Liniar;
                    reader.MoveToAttribute("ang");
                    gStops.Angle = int.Parse(reader.Value);
                    // Reading from the attribute moves on to the node after lin, so lin is taken
                    // to have no children.
                    reader.Read(); 
                    break;
                case "":
                    ReadGradientFillRect(reader, gStops);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        // Move past the gradient element's end tag before returning.
        reader.Read();
        return gStops;
    }
    #endregion

    #endregion
}
