/// <summary>
/// Bundles the resource objects used for rendering. Style, Paint and Text are plain settable
/// references that stay null until they are assigned. Fonts and Images are created on first read
/// and have no setter, so they never return null.
/// </summary>
class ResourceSet
{
    private SeriesStyle _fonts;
    private ImageCollection _images;
    private LayoutSettings _style;
    private LabelOptions _paint;
    private TextFormat _text;

    internal LayoutSettings Style
    {
        get { return _style; }
        set { this._style = value; }
    }

    internal LabelOptions Paint
    {
        get { return _paint; }
        set { this._paint = value; }
    }

    internal SeriesStyle Fonts
    {
        get
        {
            if (this._fonts == null)
                this._fonts = new SeriesStyle();
            return this._fonts;
        }
    }

    internal TextFormat Text
    {
        get { return _text; }
        set { this._text = value; }
    }

    internal ImageCollection Images
    {
        get
        {
            if (this._images == null)
            {
                this._images = new ImageCollection();
            }
            return _images;
        }
    }
}
