/// <summary>
/// Holds one layout's settings in private fields, each read and written through a pair of
/// same-named methods: a getter with no arguments and a setter with one. No method checks, converts
/// or derives anything; each setter stores its argument exactly as given and the matching getter
/// returns it. The constructor does only one thing, creating the header object. Every other field
/// keeps its language default until set: strings and metadata are null, numbers zero and flags
/// false.
/// </summary>
internal class LayoutDescriptor
{
    /// <summary>
    /// Created in the constructor, so Header() returns an object from the start, unless
    /// Header(null) later replaces it.
    /// </summary>
    private sprᯯ header;

    private string title;

    private string author;

    private string copyright;

    /// <summary>
    /// Gets no initial value, unlike header, so Metadata() returns null until Metadata(value) has
    /// been called; callers reading it first must allow for null.
    /// </summary>
    private sprᯯ metadata;

    private int revision;

    /// <summary>
    /// The four double arrays are kept by reference. A setter stores the caller's own array and a
    /// getter hands back that same array, so a change made through it by any holder is seen by all.
    /// Nothing ties their lengths together or rejects null.
    /// </summary>
    private double[] xCoordinates;

    private double[] yCoordinates;

    private double[] widths;

    private double[] heights;

    /// <summary>
    /// Starts at 0.0 when never set, so code that multiplies sizes or coordinates by Scale() gets
    /// zero rather than an unchanged value.
    /// </summary>
    private double scale;

    /// <summary>
    /// Columns and rows take any int, including zero or negative, since the setters store the value
    /// unchecked.
    /// </summary>
    private int columns;

    private int rows;

    private string description;

    private string notes;

    private string label;

    private string tag;

    private bool isEnabled;

    /// <summary>
    /// Offset, limit and index are stored independently; no code here keeps index within offset and
    /// limit or checks that offset is not above limit.
    /// </summary>
    private int offset;

    private int limit;

    private int index;

    private string caption;

    private bool isVisible;

    /// <summary>
    /// Only the header is allocated here; all other state is left for the setters.
    /// </summary>
    public LayoutDescriptor()
    {
        header = new sprᯯ();
    }

    /// <summary>
    /// The SpecialName attribute sets a metadata flag on each accessor, but callers still invoke it
    /// as an ordinary method, for example Title() to read and Title(value) to write.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public sprᯯ Header()
    {
        return header;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Header(sprᯯ value)
    {
        header = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprᯯ Metadata()
    {
        return metadata;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Metadata(sprᯯ value)
    {
        metadata = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Title()
    {
        return title;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Title(string value)
    {
        title = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Author()
    {
        return author;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Author(string value)
    {
        author = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Copyright()
    {
        return copyright;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Copyright(string value)
    {
        copyright = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Revision()
    {
        return revision;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Revision(int value)
    {
        revision = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double[] XCoordinates()
    {
        return xCoordinates;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void XCoordinates(double[] value)
    {
        xCoordinates = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double[] YCoordinates()
    {
        return yCoordinates;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void YCoordinates(double[] value)
    {
        yCoordinates = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double[] Widths()
    {
        return widths;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Widths(double[] value)
    {
        widths = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double[] Heights()
    {
        return heights;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Heights(double[] value)
    {
        heights = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Scale()
    {
        return scale;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Scale(double value)
    {
        scale = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Columns()
    {
        return columns;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Columns(int value)
    {
        columns = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Rows()
    {
        return rows;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Rows(int value)
    {
        rows = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Description()
    {
        return description;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Description(string value)
    {
        description = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Notes()
    {
        return notes;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Notes(string value)
    {
        notes = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Label()
    {
        return label;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Label(string value)
    {
        label = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Tag()
    {
        return tag;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Tag(string value)
    {
        tag = value;
    }

    /// <summary>
    /// Both flags start false, so a new descriptor reports neither enabled nor visible until
    /// IsEnabled(true) or IsVisible(true) is called.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEnabled()
    {
        return isEnabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsEnabled(bool value)
    {
        isEnabled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Offset()
    {
        return offset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Offset(int value)
    {
        offset = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Limit()
    {
        return limit;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Limit(int value)
    {
        limit = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Index()
    {
        return index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Index(int value)
    {
        index = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Caption()
    {
        return caption;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Caption(string value)
    {
        caption = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsVisible()
    {
        return isVisible;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsVisible(bool value)
    {
        isVisible = value;
    }
}
