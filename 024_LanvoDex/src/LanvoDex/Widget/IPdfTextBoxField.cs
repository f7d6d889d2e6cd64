/*
 * Declares the members a text box form field exposes. These cover colors, alignment and highlight
 * mode, text and default value, and editing flags such as Multiline, Password and MaxLength. They
 * also cover geometry through Bounds, Location and Size, border settings and font, and the form
 * flags ReadOnly, Required, Export and Flatten. Actions, Visible, Name and Page are get-only, so
 * implementers control how those are set.
 */
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.Graphics;

namespace LanvoDex.Widget
{
    public interface IPdfTextBoxField
    {
        PdfRGBColor BackColor { get; set; }

        PdfRGBColor ForeColor { get; set; }

        PdfTextAlignment TextAlignment { get; set; }

        PdfHighlightMode HighlightMode { get; set; }

        string Text { get; set; }

        string DefaultValue { get; set; }

        bool SpellCheck { get; set; }

        bool InsertSpaces { get; set; }

        bool Multiline { get; set; }

        bool Password { get; set; }

        bool Scrollable { get; set; }

        int MaxLength { get; set; }

        PdfFieldActions Actions { get; }

        RectangleF Bounds { get; set; }

        PointF Location { get; set; }

        SizeF Size { get; set; }

        PdfBorderStyle BorderStyle { get; set; }

        PdfRGBColor BorderColor { get; set; }

        float BorderWidth { get; set; }

        PdfFontBase Font { get; set; }

        bool Visible { get; }

        string Name { get; }

        string MappingName { get; set; }

        string ToolTip { get; set; }

        PdfPageBase Page { get; }

        bool ReadOnly { get; set; }

        bool Required { get; set; }

        bool Export { get; set; }

        bool Flatten { get; set; }
    }
}
