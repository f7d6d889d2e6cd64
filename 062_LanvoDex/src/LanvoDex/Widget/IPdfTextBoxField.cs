/*
 * Defines what a text box form field exposes: its placement (Location, Size and Bounds), its
 * appearance (border, colours, font, alignment and highlight), its text content and input options,
 * and its form behaviour. Visible, Actions, Name and Page are get-only here, so callers cannot
 * assign them through this interface.
 */
using System.Drawing; 
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Fields;
namespace LanvoDex.Widget
{
    public interface IPdfTextBoxField
    {
        PointF Location { get;  set; }
        SizeF Size { get;  set; }

        PdfBorderStyle BorderStyle { get;  set; }

        PdfRGBColor BorderColor { get;  set; }

        float BorderWidth { get;  set; }
        PdfFontBase Font { get;  set; }

        PdfRGBColor BackColor { get;  set; }

        PdfRGBColor ForeColor { get;  set; }

        PdfTextAlignment TextAlignment { get;  set; }

        PdfHighlightMode HighlightMode { get;  set; }

        string Text { get;  set; }

        string DefaultValue { get;  set; }

        bool SpellCheck { get;  set; }

        bool InsertSpaces { get;  set; }
        bool Multiline { get;  set; }
        bool Password { get;  set; }
        bool Scrollable { get;  set; }

        int MaxLength { get;  set; }

        bool Visible { get; }

        PdfFieldActions Actions { get; }

        /// <summary>
        /// Name can only be read through this interface, while MappingName, the other name
        /// property, is settable.
        /// </summary>
        string Name { get; }

        string MappingName { get;  set; }

        string ToolTip { get;  set; }
        PdfPageBase Page { get; }

        bool ReadOnly { get;  set; }

        bool Required { get;  set; }
       
        bool Export { get; set; }

        bool Flatten { get; set; }

        RectangleF Bounds { get; set; }
    }
}
