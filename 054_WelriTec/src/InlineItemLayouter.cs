internal partial class InlineItemLayouter : BlockLayouter
{
    private ViewContext _context;

    private bool _enabled;

    private const float DefaultSize = 16f;

    private float _scale;

    /// <summary>
    /// Matches one whitespace character of any kind, not a run of them; each instance builds its
    /// own in the constructor.
    /// </summary>
    private System.Text.RegularExpressions.Regex WhitespacePattern;

    public InlineItemLayouter(ILayoutElement element, ICellBoundsData cellBounds)
        : base(element, cellBounds)
    {
        WhitespacePattern = new System.Text.RegularExpressions.Regex("\\s");
    }

    public float Scale
    {
        get
        {
            return _scale;
        }
        set
        {
            // The value is stored as given, with no range check, and stays 0 until set.
            _scale = value;
        }
    }

    public bool Enabled
    {
        get
        {
            return _enabled;
        }
        set
        {
            _enabled = value;
        }
    }

    public ILayoutElement Host
    {
        get
        {
            // The as cast yields null, not an exception, when interface8_1 is not an
            // ILayoutElement.
            return interface8_1 as ILayoutElement;
        }
    }

    internal ViewContext Context
    {
        get
        {
            return _context;
        }
        set
        {
            // Context stays null until assigned here.
            _context = value;
        }
    }
}
