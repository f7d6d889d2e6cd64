using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Appearance settings of a form widget.
/// </summary>
internal class WidgetAnnotation : IProvider2
{
    private PdfRGBColor foreColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);
    private PdfRGBColor backColor = new PdfRGBColor((byte)255, (byte)255, (byte)255);
    private string caption = string.Empty;
    private PdfObjectDictionary dictionary = new PdfObjectDictionary();
    private int borderWidth;
    private string tooltip = string.Empty;
    private string title = string.Empty;
    private PdfTemplate normalAppearance;
    private PdfTemplate rolloverAppearance;
    private PdfTemplate pressedAppearance;

    public WidgetAnnotation()
    {
        dictionary.PutEntry(PdfNamedAction.b("", 17), foreColor.ToRgb());
        dictionary.PutEntry(PdfNamedAction.b("", 17), backColor.ToRgb());
    }

    /// <summary>
    /// Gets or sets the foreground colour.
    /// </summary>
    public PdfRGBColor ForeColor
    {
        get { return foreColor; }
        set
        {
            if (foreColor != value)
            {
                foreColor = value;
                dictionary.PutEntry(PdfNamedAction.b("", 9), foreColor.ToRgb());
            }
        }
    }

    /// <summary>
    /// Gets or sets the background colour.
    /// </summary>
    public PdfRGBColor BackColor
    {
        get { return backColor; }
        set
        {
            if (backColor != value)
            {
                backColor = value;
                if (backColor.Alpha == 0)
                {
                    dictionary.PutEntry(PdfNamedAction.b("", 5), new PdfArray2(new float[3]));
                    dictionary.RemoveName(PdfNamedAction.b("", 5));
                    return;
                }
                dictionary.PutEntry(PdfNamedAction.b("", 5), backColor.ToRgb());
            }
        }
    }

    /// <summary>
    /// Gets or sets the caption.
    /// </summary>
    public string Caption
    {
        get { return caption; }
        set
        {
            if (caption != value)
            {
                caption = value;
                dictionary.SetText(PdfNamedAction.b("", 4), caption);
            }
        }
    }

    /// <summary>
    /// Gets or sets the border width.
    /// </summary>
    public int BorderWidth
    {
        get { return borderWidth; }
        set
        {
            borderWidth = value;
            dictionary.SetItem(PdfNamedAction.b("", 15), new PdfNumber(borderWidth));
        }
    }

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    public string Title
    {
        get { return title; }
        set
        {
            title = value;
            dictionary.SetItem(PdfNamedAction.b("", 6), new PdfString(title));
        }
    }

    /// <summary>
    /// Gets or sets the tooltip.
    /// </summary>
    public string Tooltip
    {
        get { return tooltip; }
        set
        {
            tooltip = value;
            dictionary.SetItem(PdfNamedAction.b("", 11), new PdfString(tooltip));
        }
    }

    /// <summary>
    /// Gets or sets the normal appearance.
    /// </summary>
    public PdfTemplate NormalAppearance
    {
        get { return normalAppearance; }
        set
        {
            normalAppearance = value;
            dictionary.SetItem(PdfNamedAction.b("", 0), new IndirectObjectEntry(normalAppearance));
        }
    }

    /// <summary>
    /// Gets or sets the pressed appearance.
    /// </summary>
    public PdfTemplate PressedAppearance
    {
        get { return pressedAppearance; }
        set
        {
            pressedAppearance = value;
            dictionary.SetItem(PdfNamedAction.b("", 1), new IndirectObjectEntry(pressedAppearance));
        }
    }

    /// <summary>
    /// Gets or sets the rollover appearance.
    /// </summary>
    public PdfTemplate RolloverAppearance
    {
        get { return rolloverAppearance; }
        set
        {
            rolloverAppearance = value;
            dictionary.SetItem(PdfNamedAction.b("", 11), new IndirectObjectEntry(rolloverAppearance));
        }
    }

    /// <summary>
    /// Gets the underlying dictionary.
    /// </summary>
    internal PdfObjectDictionary Properties
    {
        get { return dictionary; }
    }

    IEnabledState IProvider2.Content()
    {
        return dictionary;
    }
}
