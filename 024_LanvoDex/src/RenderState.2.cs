/*
 * A visitor base class with public Shapes, Images and Links lists, an output image format that
 * defaults to EMF, and two boolean flags that start false. Every Visit, Visit2 and VisitDeferred
 * overload does nothing here, and so does Finish. A subclass therefore overrides only the element
 * types it handles. The spr5126 overload is the one that returns a value, and it answers true
 * unless it is overridden.
 */
using System.Drawing.Imaging;
using System.Collections;
using LanvoDex.General.Paper.Word.Docx;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.Tables;
using LanvoDex.General.HtmlConverter.Convert.PDF;

class RenderState
{
    #region Properties

    /// <summary>
    /// These are public fields, so callers can add to them or replace them directly; ClearShapes
    /// empties only Shapes.
    /// </summary>
    public ArrayList Shapes = new ArrayList();
    public ArrayList Images = new ArrayList();
    public ArrayList Links = new ArrayList();

    /// <summary>
    /// This is a mutable internal field rather than a constant, so code in the same assembly can
    /// switch the format before rendering.
    /// </summary>
    internal ImageFormat OutputFormat = ImageFormat.Emf;

    private bool m_clearDocument = false;
    private bool m_stylesExclude = false;

    /// <summary>
    /// This accessor pair reads and writes m_clearDocument.
    /// </summary>
    public bool IsEnabled()
    {
        return m_clearDocument;
    }
    public void IsEnabled(bool value)
    {
        m_clearDocument = value;
    }


    /// <summary>
    /// This accessor pair reads and writes m_stylesExclude.
    /// </summary>
    public bool IsVisible()
    {
        return m_stylesExclude;
    }
    public void IsVisible(bool value)
    {
        m_stylesExclude = value;
    }

    public void ClearShapes()
    {
        Shapes.Clear();
    }
    #endregion

    #region Functions

    #region Events Functions

    public virtual void Visit(PdfElement2 element) { }

    public virtual void Visit(RenderContext2 _OpenSourceStream)
    {

    }

    public virtual void Visit2(RenderContext2 _OpenNewStream)
    {

    }

    public virtual void Visit(FormItem _Paragraph)
    {

    }

    public virtual void Visit(PdfAnnotation annotation)
    {

    }

    public virtual void Visit2(PdfAnnotation _Hyperlink)
    {

    }

    public virtual void Visit(PdfText text)
    {

    }

    public virtual void Visit(GraphicsPath3 _SectionPageSetup)
    {

    }

    public virtual void VisitDeferred(GraphicsPath3 _SectionPageSetup)
    {

    }

    public virtual void Visit(BezierSegment2 segment)
    {

    }

    public virtual void Visit2(BezierSegment2 _Table)
    {

    }

    public virtual void Visit(IPointList _TableRow)
    {

    }

    public virtual void Visit(BezierSequence sequence)
    {

    }
    #endregion

    public virtual void Visit(ArcShape arc) { }

    public virtual void Visit(BezierShape shape) { }

    public virtual void Visit(ImageElement image) { }

    public virtual void Visit(HyperlinkItem2 hyperlink) { }

    public virtual void Visit(NoteItem note) { }

    public virtual void Visit(spr4860 item) { }

    public virtual void Visit(spr2672 item) { }

    public virtual void Visit(spr8427 item) { }

    public virtual void Visit(AnnotationElement annotation) { }

    /// <summary>
    /// The base answers true for every element; an override can return false instead.
    /// </summary>
    public virtual bool Visit(spr5126 _Element)
    {
        return true;
    }

    public virtual void Finish()
    {

    }

    #endregion
}
