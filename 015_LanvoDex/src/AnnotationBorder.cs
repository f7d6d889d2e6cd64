using LanvoDex.Actions;
using LanvoDex.Fields;

/// <summary>
/// The border of an annotation, kept in a PDF dictionary
/// </summary>
internal class AnnotationBorder : IProvider2
{
    //the border style
    private PdfBorderStyle borderStyle;

    //the border width
    private float borderWidth = 1f;

    //the dictionary that holds the border entries
    private PdfObjectDictionary dictionary = new PdfObjectDictionary();

    public AnnotationBorder()
    {
        int key = 10;
        dictionary.PutEntry(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));
        dictionary.SetNameValue(PdfNamedAction.b("", key), GetStyleName(borderStyle));
    }

    /// <summary>
    /// The width of the border
    /// </summary>
    public float BorderWidth
    {
        get
        {
            return borderWidth;
        }
    }

    /// <summary>
    /// set the width of the border and write it to the dictionary
    /// </summary>
    public void SetBorderWidth(float value)
    {
        int key = 16;
        borderWidth = value;
        dictionary.SetFloat(PdfNamedAction.b("", key), borderWidth);
    }

    /// <summary>
    /// The style of the border
    /// </summary>
    public PdfBorderStyle BorderStyle
    {
        get
        {
            return borderStyle;
        }
    }

    /// <summary>
    /// set the style of the border and write it to the dictionary
    /// </summary>
    public void SetBorderStyle(PdfBorderStyle value)
    {
        int key = 19;
        borderStyle = value;
        dictionary.SetNameValue(PdfNamedAction.b("", key), GetStyleName(borderStyle));
    }

    /// <summary>
    /// get the PDF name of a border style
    /// </summary>
    private string GetStyleName(PdfBorderStyle style)
    {
        int key = 9;
        switch (style)
        {
            case PdfBorderStyle.Dashed:
                return PdfNamedAction.b("", key);
            case PdfBorderStyle.Beveled:
                return PdfNamedAction.b("", key);
            case PdfBorderStyle.Inset:
                return PdfNamedAction.b("", key);
            case PdfBorderStyle.Underline:
                return PdfNamedAction.b("", key);
            case PdfBorderStyle.Solid:
            default:
                return PdfNamedAction.b("", key);
        }
    }

    IEnabledState IProvider2.Content
    {
        get
        {
            return dictionary;
        }
    }
}
