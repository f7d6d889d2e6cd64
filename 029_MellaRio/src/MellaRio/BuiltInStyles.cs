using System;

namespace MellaRio
{
    /// <summary>
    /// Specifies built-in style.
    /// </summary>
    public enum BuiltInStyles
    {
        /// <summary>
        /// Normal style. General number format, Arial 12 (11 for the Japanese), Left+Bottom align,
        /// No borders, No fill, Black color.
        /// </summary>
        Normal = 0,
        /// <summary>
        /// Comma style. Zero format - #,##0;[Red](#,##0), Black color, Right align.
        /// </summary>
        Comma = 3,
        /// <summary>
        /// Currency style. Zero format - $#,##0;[Red]($#,##0), Black color, Right align.
        /// </summary>
        Currency = 4,
        /// <summary>
        /// Percent style. 0% format, Black color, Right align.
        /// </summary>
        Percent = 5,
        /// <summary>
        /// Comma0 style. Zero format - #,##0;[Red](#,##0), Black color, Right align.
        /// </summary>
        Comma0 = 6,
        /// <summary>
        /// Currency0 style. Zero format - #,##0;[Red](#,##0), Black color, Right align.
        /// </summary>
        Currency0 = 7,
        /// <summary>
        /// Note style. General format, Arial 12 (11 for the Japanese), Left+Top align,
        /// Thin borders(left, right, top, bottom), No fill, Black color.
        /// </summary>
        Note = 10,
        /// <summary>
        /// Warning Text style. General format, Arial 12 (11 for the Japanese), Left+Bottom align,
        /// No borders, No fill, Red color, Font Strikethrough.
        /// </summary>
        WarningText = 11,
        /// <summary>
        /// Title style. General format, Arial 14  (11 for the Japanese), bold, Left+Bottom align,
        /// No borders, No fill, Dark Blue color.
        /// </summary>
        Title = 15,
        /// <summary>
        /// Heading 1 style. General format, Arial 10 (11 for the Japanese), bold, Left+Bottom align,
        /// Medium bottom border(Teal), No fill, Dark Blue color.
        /// </summary>
        Heading1 = 16,
        /// <summary>
        /// Heading 2 style. General format, Arial 10 (11 for the Japanese), bold, Left+Bottom align,
        /// Double bottom border(Teal), No fill, Dark Blue color.
        /// </summary>
        Heading2 = 17,
        /// <summary>
        /// Heading 3 style. General format, Arial 10 (11 for the Japanese), bold, Left+Bottom align,
        /// Thick bottom border((Light Orange)), No fill, Dark Blue color.
        /// </summary>
        Heading3 = 18,
        /// <summary>
        /// Heading 4 style. General format, Arial 10 (11 for the Japanese), bold, Left+Bottom align,
        /// No borders, No fill, Light Orange color.
        /// </summary>
        Heading4 = 19,
        /// <summary>
        /// Input style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// Thin borders(left, right, top, bottom), White fill, Blue color, Bold font.
        /// </summary>
        Input = 20,
        /// <summary>
        /// Output style. General format, Arial 10 (11 for the Japanese), bold, Right align,
        /// Thin borders(left, right, top, bottom), Gray fill, Dark Blue color.
        /// </summary>
        Output = 21,
        /// <summary>
        /// Calculation style. General format, Arial 10 (11 for the Japanese), bold, Right align,
        /// Thin borders(left, right, top, bottom), Light Gray fill, Orange color, Bold font.
        /// </summary>
        Calculation = 22,
        /// <summary>
        /// Check Cell style. General format, Arial 10 (11 for the Japanese), bold, Right align,
        /// Thin borders(left, right, top, bottom, double bottom), Gray fill, White color, Bold font.
        /// </summary>
        CheckCell = 23,
        /// <summary>
        /// Linked Cell style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// Medium bottom border, No fill, Teal color, Bold font.
        /// </summary>
        LinkedCell = 24,
        /// <summary>
        /// Total style. General format, Arial 10 (11 for the Japanese), bold, Left+Bottom align,
        /// Thin top border, Double bottom border, No fill, Dark blue color, Bold font.
        /// </summary>
        Total = 25,
        /// <summary>
        /// Good style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Light Green fill, Green color.
        /// </summary>
        Good = 26,
        /// <summary>
        /// Bad style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Rose fill, Dark Red color.
        /// </summary>
        Bad = 27,
        /// <summary>
        /// Neutral style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Ivory fill, Orange color.
        /// </summary>
        Neutral = 28,
        /// <summary>
        /// Accent1 style. General format, Arial 10 (11 for the Japanese), bold, Left+Bottom align,
        /// No borders, No fill, Blue color.
        /// </summary>
        Accent1 = 29,
        /// <summary>
        /// Accent1_20% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Light Blue fill, Blue color.
        /// </summary>
        Accent1_20 = 30,
        /// <summary>
        /// Accent1_40% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Medium Blue fill, White color.
        /// </summary>
        Accent1_40 = 31,
        /// <summary>
        /// Accent1_60% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Blue fill, White color.
        /// </summary>
        Accent1_60 = 32,
        /// <summary>
        /// Accent2 style. General format, Arial 10 (11 for the Japanese), bold, Left+Bottom align,
        /// No borders, No fill, Teal color. 
        /// </summary>
        Accent2 = 33,
        /// <summary>
        /// Accent2_20% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Light Green fill, Teal color.
        /// </summary>
        Accent2_20 = 34,
        /// <summary>
        /// Accent2_40% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Medium Green fill, White color.
        /// </summary>
        Accent2_40 = 35,
        /// <summary>
        /// Accent2_60% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Dark Green fill, White color.
        /// </summary>
        Accent2_60 = 36,
        /// <summary>
        /// Accent3 style. General format, Arial 10 (11 for the Japanese), bold, Left+Bottom align,
        /// No borders, No fill, Violet color.
        /// </summary>
        Accent3 = 37,
        /// <summary>
        /// Accent3_20% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Light Purple fill, Violet color.
        /// </summary>
        Accent3_20 = 38,
        /// <summary>
        /// Accent3_40% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Medium Purple fill, White color.
        /// </summary>
        Accent3_40 = 39,
        /// <summary>
        /// Accent3_60% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Violet fill, White color.
        /// </summary>
        Accent3_60 = 40,
        /// <summary>
        /// Accent4 style. General format, Arial 10 (11 for the Japanese), bold, Left+Bottom align,
        /// No borders, No fill, Dark Gray(80 %) color.
        /// </summary>
        Accent4 = 41,
        /// <summary>
        /// Accent4_20% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Ivory fill, Dark Gray(80 %) color.
        /// </summary>
        Accent4_20 = 42,
        /// <summary>
        /// Accent4_40% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Light Gray fill, Dark Gray(80 %) color.
        /// </summary>
        Accent4_40 = 43,
        /// <summary>
        /// Accent4_60% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Gray fill, White color.
        /// </summary>
        Accent4_60 = 44,
        /// <summary>
        /// Accent5 style. General format, Arial 10 (11 for the Japanese), bold, Left+Bottom align,
        /// No borders, No fill, Violet color.
        /// </summary>
        Accent5 = 45,
        /// <summary>
        /// Accent5_20% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Light Turquoise fill, Violet color.
        /// </summary>
        Accent5_20 = 46,
        /// <summary>
        /// Accent5_40% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Medium Turquoise fill, Violet color.
        /// </summary>
        Accent5_40 = 47,
        /// <summary>
        /// Accent5_60% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Dark Turquoise fill, White color.
        /// </summary>
        Accent5_60 = 48,
        /// <summary>
        /// Accent6 style. General format, Arial 10 (11 for the Japanese), bold, Left+Bottom align,
        /// No borders, No fill, Dark Teal color.
        /// </summary>
        Accent6 = 49,
        /// <summary>
        /// Accent6_20% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Ivory fill, Teal color.
        /// </summary>
        Accent6_20 = 50,
        /// <summary>
        /// Accent6_40% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Light Yellow fill, Teal color.
        /// </summary>
        Accent6_40 = 51,
        /// <summary>
        /// Accent6_60% style. General format, Arial 10 (11 for the Japanese), Left+Bottom align,
        /// No borders, Yellow fill, Teal color.
        /// </summary>
        Accent6_60 = 52,
        /// <summary>
        /// Explanatory Text style. General format, Arial 10 (11 for the Japanese), Italic, Left+Bottom align,
        /// No borders, No fill, Gray(50 %) color.
        /// </summary>
        ExplanatoryText = 53

    }
}
