/*
 * Models an annotation border whose width and style are mirrored into a PdfDictionary, which
 * IFlagProvider.Flag exposes. Each property setter stores the value in its field and then writes
 * it into the dictionary through izq under a key built by PdfNamedAction.b. The constructor seeds
 * the dictionary with an entry and the initial style name before either property is set.
 */
using System.Windows;
using System.Windows.Controls;

internal class AnnotationBorder : IFlagProvider
{
    private LanvoDex.Fields.PdfBorderStyle borderStyle;

    public float BorderWidth
    {
        get
        {
            return borderWidth;
        }
        set
        {
            borderWidth = value;
            // The dictionary is updated on every assignment, while the getter reads only the
            // field.
            dictionary.izq(LanvoDex.Actions.PdfNamedAction.b("", 16), borderWidth);
        }
    }

    public LanvoDex.Fields.PdfBorderStyle BorderStyle
    {
        get
        {
            return borderStyle;
        }
        set
        {
            borderStyle = value;
            // The style goes into the dictionary as the string from GetStyleName, not as the enum
            // value.
            dictionary.izq(LanvoDex.Actions.PdfNamedAction.b("", 13), GetStyleName(borderStyle));
        }
    }

    /// <summary>
    /// Width starts at 1, but the constructor never writes it to the dictionary, so it appears
    /// there only after BorderWidth is set.
    /// </summary>
    private float borderWidth = 1;

    private PdfDictionary dictionary = new PdfDictionary();

    public AnnotationBorder()
    {
        int k = 10;
        dictionary.izz(LanvoDex.Actions.PdfNamedAction.b("", k), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", k)));
        dictionary.izq(LanvoDex.Actions.PdfNamedAction.b("", k), GetStyleName(borderStyle));
    }

    private string GetStyleName(LanvoDex.Fields.PdfBorderStyle style)
    {
        int key = 0;
        switch (style)
        {
            case LanvoDex.Fields.PdfBorderStyle.Dashed:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.Fields.PdfBorderStyle.Beveled:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.Fields.PdfBorderStyle.Inset:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.Fields.PdfBorderStyle.Underline:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.Fields.PdfBorderStyle.Solid:
            default:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
        }
    }

    /// <summary>
    /// This is an explicit implementation, so Flag is reachable only through an IFlagProvider
    /// reference. It returns the same dictionary the setters write into.
    /// </summary>
    IFlagHolder IFlagProvider.Flag
    {
        get
        {
            return dictionary;
        }
    }
}
