/*
 * Holds text layout settings as plain get/set properties with no validation: horizontal and
 * vertical StringAlignment, a CursorKind theme and a ValueKind7 style.
 */
using System.Drawing;

internal class TextFormat2
{
    private StringAlignment horizontalAlignment;

    private StringAlignment verticalAlignment;

    private CursorKind theme;

    /// <summary>
    /// Only this field has an explicit default. The alignments start at StringAlignment.Near, and
    /// the theme starts at default(CursorKind).
    /// </summary>
    private ValueKind7 style = ValueKind7.Normal;

    public StringAlignment HorizontalAlignment
    {
        get
        {
            return horizontalAlignment;
        }
        set
        {
            horizontalAlignment = value;
        }
    }

    public StringAlignment VerticalAlignment
    {
        get
        {
            return verticalAlignment;
        }
        set
        {
            verticalAlignment = value;
        }
    }

    public CursorKind Theme
    {
        get
        {
            return theme;
        }
        set
        {
            theme = value;
        }
    }

    public ValueKind7 Style
    {
        get
        {
            return style;
        }
        set
        {
            style = value;
        }
    }
}
