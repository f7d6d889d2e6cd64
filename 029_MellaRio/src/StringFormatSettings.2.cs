/*
 * Holds text layout options behind plain properties that store and return values without checks:
 * two StringAlignment values, a Brush2 template and a ValueKind7 trimming setting.
 */
using System.Drawing;

internal class StringFormatSettings
{
    private StringAlignment horizontalAlignment;
    private StringAlignment verticalAlignment;
    private Brush2 layoutTemplate;
    /// <summary>
    /// Trimming starts as Kind2. The alignments start at StringAlignment.Near, the enum's zero
    /// value, and the template starts at null.
    /// </summary>
    private ValueKind7 trimming = ValueKind7.Kind2;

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

    public Brush2 LayoutTemplate
    {
        get
        {
            return layoutTemplate;
        }
        set
        {
            layoutTemplate = value;
        }
    }

    public ValueKind7 Trimming
    {
        get
        {
            return trimming;
        }
        set
        {
            trimming = value;
        }
    }
}
