/*
 * Enumerations for the drawing layer: clip combining, fill rules, matrix order, string trimming,
 * font style flags, units and text alignment. CombineMode and WPFCombineMode repeat the same names
 * and values, so a value cast between them keeps its meaning.
 */
namespace Spire.PdfViewer.SL.Graphics
{
    internal enum CombineMode
    {
        Replace = 0,
        Intersect = 1,
        Union = 2,
        Xor = 3,
        Exclude = 4,
        Complement = 5,
    }

    public enum FillMode
    {
        Alternate = 0,
        Winding = 1,
    }

    internal enum MatrixOrder
    {
        Prepend = 0,
        Append = 1,
    }

    internal enum StringTrimming
    {
        None = 0,
        Character = 1,
        Word = 2,
        EllipsisCharacter = 3,
        EllipsisWord = 4,
        EllipsisPath = 5,
    }

    internal enum WPFCombineMode
    {
        Replace = 0,
        Intersect = 1,
        Union = 2,
        Xor = 3,
        Exclude = 4,
        Complement = 5,
    }

    /// <summary>
    /// Flags: BoldItalic equals Bold | Italic, and Underline or Strikeout can be OR-ed onto any
    /// style, e.g. Bold | Underline is 5.
    /// </summary>
    [System.Flags]
    public enum WPFFontStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
        Underline = 4,
        Strikeout = 8,
    }

    internal enum WPFGraphicsUnit
    {
        Point = 0,
        Inch = 1,
        Millimeter = 2,
        Centimeter = 3,
        Presentation = 4,
    }

    public enum WPFLineAlignment
    {
        Near = 0,
        Center = 1,
        Far = 2,
        /// <summary>
        /// BaseLine is the one value here beyond the three that WPFStringAlignment has.
        /// </summary>
        BaseLine = 3,
    }

    public enum WPFStringAlignment
    {
        Near = 0,
        Center = 1,
        Far = 2,
    }
}
