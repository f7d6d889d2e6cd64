/*
 * Holds sixteen object references plus a caption, each with a getter and a setter. Every setter
 * except SetHeader and SetCaption also appends a PdfNamedAction.b entry to the public Changes
 * list, which logs those assignments in call order. The constructor is private, so instances come
 * only from Create or Clone.
 */
using System.Collections;

using System.Runtime;


using LanvoDex.Actions;

internal class TableDirectory2
{
    private ContentHeader m_header;
    private ClosePathOperator m_body;
    private NameTable2 m_footer;
    private MaxProfileTable m_margin;
    private GlyphTable m_border;
    private IndexedStream m_shading;
    private CmapTable m_fill;
    private MaxpTable m_outline;
    private HorizontalMetricsTable m_stroke;
    private CffTable m_layer;
    private SetDashOperator m_frame;
    private LineToOperator m_style;
    private SetFillColorOperator m_theme;
    private StrokePathOperator m_cursor;
    private SetFontOperator m_anchor;
    private MoveToOperator m_tint;
    /// <summary>
    /// An entry is appended on each call, so setting a field twice, or setting it to null, still
    /// adds an entry; nothing in this class removes entries.
    /// </summary>
    public ArrayList Changes = new ArrayList();
    private TableDirectory2()
    {
    }

    /// <summary>
    /// Returns an instance with all references null and an empty Changes list.
    /// </summary>
    public static TableDirectory2 Create()
    {
        return new TableDirectory2();

    }
    /// <summary>
    /// Copies every reference field except m_header, so the copy starts with a null header and
    /// caption; border and shading are wrapped in BorderCopy and ShadingCopy through their setters,
    /// and the rest are shared references.
    /// </summary>
    public static TableDirectory2 Clone(TableDirectory2 source)
    {
        TableDirectory2 copy;

        copy = new TableDirectory2();
        copy.m_body = source.m_body;
        copy.m_footer = source.m_footer;
        copy.m_margin = source.m_margin;
        // These two setters append entries to the copy's own new list, but that list is replaced
        // at the end, so those entries are dropped.
        copy.SetBorder(new BorderCopy(source.GetBorder()));
        copy.SetShading(new ShadingCopy(source.GetShading()));
        copy.m_fill = source.m_fill;
        copy.m_outline = source.m_outline;
        copy.m_stroke = source.m_stroke;
        copy.m_layer = source.m_layer;
        copy.m_frame = source.m_frame;
        copy.m_style = source.m_style;
        copy.m_theme = source.m_theme;
        copy.m_cursor = source.m_cursor;
        copy.m_anchor = source.m_anchor;
        copy.m_tint = source.m_tint;
        // The copy shares the source's list object, so later setter calls on either instance log
        // into the same list.
        copy.Changes = source.Changes;
        return copy;
    }

    public ContentHeader GetHeader()
    {
        return m_header;
    }
    /// <summary>
    /// Unlike most setters, the header and caption setters record nothing in Changes.
    /// </summary>
    public void SetHeader(ContentHeader value)
    {
        m_header = value;
    }
    public ClosePathOperator GetBody()
    {
        return m_body;
    }
    public void SetBody(ClosePathOperator value)
    {
        int key = 1;
        // The field is stored before the entry is appended, so if PdfNamedAction.b throws, the
        // field is already changed and no entry is logged.
        m_body = value;
        Changes.Add(PdfNamedAction.b("", key));
    }
    public NameTable2 GetFooter()
    {
        return m_footer;
    }
    public void SetFooter(NameTable2 value)
    {
        int key = 3;
        m_footer = value;
        Changes.Add(PdfNamedAction.b("", key));
    }
    public MaxProfileTable GetMargin()
    {
        return m_margin;
    }
    public void SetMargin(MaxProfileTable value)
    {
        int key = 9;
        m_margin = value;
        Changes.Add(PdfNamedAction.b("", key));
    }
    public IndexedStream GetShading()
    {
        return m_shading;
    }
    public void SetShading(IndexedStream value)
    {
        // SetShading and SetLayer both use key 11, and other pairs share keys 3, 9 and 17, so the
        // key alone does not tell which field changed.
        int key = 11;
        m_shading = value;
        Changes.Add(PdfNamedAction.b("", key));
    }
    public GlyphTable GetBorder()
    {
        return m_border;
    }
    public void SetBorder(GlyphTable value)
    {
        int key = 17;
        m_border = value;
        Changes.Add(PdfNamedAction.b("", key));
    }
    public CmapTable GetFill()
    {
        return m_fill;
    }
    public void SetFill(CmapTable value)
    {
        int key = 2;
        m_fill = value;
        Changes.Add(PdfNamedAction.b("", key));
    }
    public MaxpTable GetOutline()
    {
        return m_outline;
    }
    public void SetOutline(MaxpTable value)
    {
        int key = 19;
        m_outline = value;
        Changes.Add(PdfNamedAction.b("", key));
    }
    public HorizontalMetricsTable GetStroke()
    {
        return m_stroke;
    }
    public void SetStroke(HorizontalMetricsTable value)
    {
        int key = 3;
        m_stroke = value;
        Changes.Add(PdfNamedAction.b("", key));
    }
    public CffTable GetLayer()
    {
        return m_layer;
    }
    public void SetLayer(CffTable value)
    {
        int key = 11;
        m_layer = value;
        Changes.Add(PdfNamedAction.b("", key));
    }
    public SetDashOperator GetFrame()
    {
        return m_frame;
    }
    public void SetFrame(SetDashOperator value)
    {
        int key = 9;
        m_frame = value;
        Changes.Add(PdfNamedAction.b("", key));
    }
    public LineToOperator GetStyle()
    {
        return m_style;
    }
    public void SetStyle(LineToOperator value)
    {
        int key = 6;
        m_style = value;
        Changes.Add(PdfNamedAction.b("", key));
    }
    public SetFillColorOperator GetTheme()
    {
        return m_theme;
    }
    public void SetTheme(SetFillColorOperator value)
    {
        int key = 9;
        m_theme = value;
        Changes.Add(PdfNamedAction.b("", key));
    }
    public StrokePathOperator GetCursor()
    {
        return m_cursor;
    }
    public void SetCursor(StrokePathOperator value)
    {
        int key = 13;
        m_cursor = value;
        Changes.Add(PdfNamedAction.b("", key));
    }
    public SetFontOperator GetAnchor()
    {
        return m_anchor;
    }
    public void SetAnchor(SetFontOperator value)
    {
        int key = 4;
        m_anchor = value;
        Changes.Add(PdfNamedAction.b("", key));
    }
    public MoveToOperator GetTint()
    {
        return m_tint;
    }
    public void SetTint(MoveToOperator value)
    {
        int key = 17;
        m_tint = value;
        Changes.Add(PdfNamedAction.b("", key));
    }
    private string m_caption;
    public string GetCaption()
    {
        return m_caption;
    }
    public void SetCaption(string value)
    {
        m_caption = value;
    }
}
