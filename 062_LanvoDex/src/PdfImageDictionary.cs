using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

/// <summary>
/// Represents a dictionary from a PDF document.
/// </summary>
internal class PdfImageDictionary : PdfDictionary
{
    /// <summary>
    /// Stroke key
    /// </summary>
    public const string StrokeKey = "S";

    /// <summary>
    /// Intent key
    /// </summary>
    public const string IntentKey = "I";

    /// <summary>
    /// ColorSpace key
    /// </summary>
    public const string ColorSpaceKey = "CS";

    /// <summary>
    /// Black key
    /// </summary>
    public const string BlackKey = "K";

    private bool bColorKey;
    private bool bStencil;

    /// <summary>
    /// The colorspace of the original image
    /// </summary>
    private IColorSpace m_colorSpace;

    public PdfImageDictionary(PdfDictionary image)
        : base(image)
    {
    }

    /// <summary>
    /// Gets the name entry.
    /// </summary>
    public string Name
    {
        get
        {
            const int STR_FILTER = 17;
            if (ContainsKey(PdfNamedAction.DecryptString("", STR_FILTER)))
            {
                return (Get(PdfNamedAction.DecryptString("", STR_FILTER)) as PdfString).Text;
            }
            return null;
        }
    }

    /// <summary>
    /// Get image colorspace.
    /// </summary>
    public PdfObject ColorSpaceResource
    {
        get
        {
            const int STR_COLORSPACE = 9;
            if (ContainsKey(PdfNamedAction.DecryptString("", STR_COLORSPACE)))
            {
                PdfObject cs = Get(PdfNamedAction.DecryptString("", STR_COLORSPACE));
                return cs;
            }

            return null;
        }
    }

    /// <summary>
    /// Get the stroke overprint flag.
    /// </summary>
    public bool StrokeOverprintFlag
    {
        get
        {
            const int STR_BITSPERCOMPONENT = 2;
            return (ContainsKey(PdfNamedAction.DecryptString("", STR_BITSPERCOMPONENT))) ? (Get(PdfNamedAction.DecryptString("", STR_BITSPERCOMPONENT)) as PdfBoolean).Value : false;
        }
    }

    /// <summary>
    /// Get the fill overprint flag.
    /// </summary>
    public bool FillOverprintFlag
    {
        get
        {
            const int STR_IMAGEMASK = 13;
            return (ContainsKey(PdfNamedAction.DecryptString("", STR_IMAGEMASK))) ? (Get(PdfNamedAction.DecryptString("", STR_IMAGEMASK)) as PdfBoolean).Value : false;
        }
    }

    /// <summary>
    /// Get StrokeOverprint.
    /// </summary>
    public bool StrokeOverprint
    {
        get { return StrokeOverprintFlag; }
    }

    /// <summary>
    /// Get FillOverprint.
    /// </summary>
    public bool FillOverprint
    {
        get { return FillOverprintFlag; }
    }

    /// <summary>
    /// Gets the colorspace of the image.
    /// </summary>
    public LanvoDex.General.Render.ColorSpace.PDFColorSpace CurrentColorSpace()
    {
        if (m_colorSpace == null)
        {
            if (ColorSpaceResource != null)
            {
                if (ColorSpaceResource is PdfName)
                {
                    var colorSpaceName = (this.ColorSpaceResource as PdfName).Value;
                    m_colorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace(colorSpaceName);
                }
                else
                {
                    m_colorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.Parse(this.ColorSpaceResource, null);
                }
            }
        }

        return (LanvoDex.General.Render.ColorSpace.PDFColorSpace)m_colorSpace;
    }
}
