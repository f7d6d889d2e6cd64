using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using ViewFillMode = LanvoDex.General.Render.ViewLayer.Entities.FillMode;

#region Segments

#region SegmentList2
/// <summary>
/// Maps integer codes to values through a list of segments.
/// </summary>
internal class SegmentList2 : PdfArrayBase
{
    #region Fields

    private List<PathSegment> m_segments;
    private int m_baseIndex;

    #endregion

    #region Constructors

    public SegmentList2(int baseIndex)
    {
        m_segments = new List<PathSegment>();
        m_baseIndex = baseIndex;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the value returned for codes that no segment covers.
    /// </summary>
    public int BaseIndex
    {
        get { return m_baseIndex; }
    }

    public override int Length
    {
        get { return m_segments.Count; }
    }

    #endregion

    #region Methods

    public override int SegmentAt(int index)
    {
        int result = BaseIndex;
        foreach (PathSegment segment in m_segments)
        {
            if (index < segment.StartValue)
                continue;
            if (index > segment.EndValue)
                continue;
            result = segment[index];
        }
        return result;
    }

    public void AddSegment(PathSegment segment)
    {
        if (segment == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        m_segments.Add(segment);
    }

    public override PdfArrayBase Duplicate()
    {
        SegmentList2 list = this.MemberwiseClone() as SegmentList2;
        list.m_segments = new List<PathSegment>(m_segments.Count);
        foreach (PathSegment segment in m_segments)
            list.m_segments.Add(segment.Copy());
        return list;
    }

    internal override PdfArray2 ToPdfArray()
    {
        PdfArray2 array = new PdfArray2();
        foreach (PathSegment segment in m_segments)
            segment.WriteTo(array);
        return array;
    }

    #endregion
}
#endregion

#region PathSegment
/// <summary>
/// Base class for a segment covering a range of codes.
/// </summary>
internal abstract class PathSegment : ICloneable
{
    #region Constructors

    protected PathSegment()
    {
    }

    #endregion

    #region Properties

    internal abstract int StartValue { get; }

    internal abstract int EndValue { get; }

    #endregion

    #region Indexer

    internal abstract int this[int index] { get; }

    #endregion

    #region Methods

    internal abstract void WriteTo(PdfArray2 array);

    internal abstract PathSegment Copy();

    #endregion

    #region ICloneable Members

    object ICloneable.Clone()
    {
        return Copy();
    }

    #endregion
}
#endregion

#region RangeSegment
/// <summary>
/// Segment that maps every code of its range to one value.
/// </summary>
internal class RangeSegment : PathSegment
{
    #region Fields

    private int m_start;
    private int m_end;
    private int m_value;

    #endregion

    #region Constructors

    public RangeSegment(int start, int end, int value)
    {
        if (start > end)
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        m_start = start;
        m_end = end;
        m_value = value;
    }

    #endregion

    #region Properties

    internal override int StartValue
    {
        get { return m_start; }
    }

    internal override int EndValue
    {
        get { return m_end; }
    }

    #endregion

    #region Indexer

    internal override int this[int index]
    {
        get
        {
            if (index < StartValue || index > EndValue)
                throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 7), LanvoDex.Actions.PdfNamedAction.b("", 7));
            return m_value;
        }
    }

    #endregion

    #region Methods

    internal override void WriteTo(PdfArray2 array)
    {
        array.Add(new PdfNumber(StartValue));
        array.Add(new PdfNumber(EndValue));
        array.Add(new PdfNumber(m_value));
    }

    internal override PathSegment Copy()
    {
        PathSegment segment = this.MemberwiseClone() as PathSegment;
        return segment;
    }

    #endregion
}
#endregion

#region ArraySegment
/// <summary>
/// Segment that maps consecutive codes to the values of an array.
/// </summary>
internal class ArraySegment : PathSegment
{
    #region Fields

    private int m_start;
    private int[] m_values;

    #endregion

    #region Constructors

    public ArraySegment(int start, int[] values)
    {
        if (values == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        m_start = start;
        m_values = values;
    }

    #endregion

    #region Properties

    internal override int StartValue
    {
        get { return m_start; }
    }

    internal override int EndValue
    {
        get
        {
            int end = StartValue + m_values.Length - 1;
            return end;
        }
    }

    #endregion

    #region Indexer

    internal override int this[int index]
    {
        get
        {
            if (index < StartValue || index > EndValue)
                throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 7), LanvoDex.Actions.PdfNamedAction.b("", 7));
            int value = m_values[index - StartValue];
            return value;
        }
    }

    #endregion

    #region Methods

    internal override void WriteTo(PdfArray2 array)
    {
        array.Add(new PdfNumber(StartValue));
        PdfArray2 values = new PdfArray2(m_values);
        array.Add(values);
    }

    internal override PathSegment Copy()
    {
        ArraySegment segment = this.MemberwiseClone() as ArraySegment;
        segment.m_values = (int[])m_values.Clone();
        return segment;
    }

    #endregion
}
#endregion

#endregion

#region PathBuilder7
#if LANVODEX_015_PSPATH_COPY // the PostScript layer's path, built once as 062 PathBuilder (PathBuilder.2.cs, same members; this copy's fields stand nowhere); PathBuilder7 is an alias of it (RenamedTypes.Front.cs)
/// <summary>
/// Builds a geometry from lines and Bezier curves.
/// </summary>
internal partial class PathBuilder7 : Graphics2
{
    #region Fields

    private PointF m_currentPoint;

    #endregion

    #region Constructors

    public PathBuilder7()
    {
        m_geometry = new PathGeometry2();
    }

    public PathBuilder7(float x, float y)
        : this()
    {
        m_currentPoint = new PointF(x, y);
    }

    private PathBuilder7(PathGeometry2 geometry, float x, float y)
    {
        m_geometry = geometry;
        m_currentPoint = new PointF(x, y);
    }

    #endregion

    #region Properties

    public float CurrentY
    {
        get { return m_currentPoint.Y; }
    }

    public float CurrentX
    {
        get { return m_currentPoint.X; }
    }

    public ViewFillMode FillRule
    {
        get
        {
            FillMode mode = m_geometry.FillRule;
            switch (mode)
            {
                case FillMode.Alternate:
                    return ViewFillMode.Alternate;
                case FillMode.Winding:
                    return ViewFillMode.Winding;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    #endregion

    #region Methods

    private void AddElement(PathElement2 element)
    {
        if (m_figure == null)
        {
            m_figure = new PathBuilder4();
            m_geometry.hvi(m_figure);
        }
        m_figure.hvi(element);
    }

    public object GetPath()
    {
        return m_geometry;
    }

    public void SetPath(object path)
    {
        m_geometry = path as PathGeometry2;
    }

    public void AppendTransformed(ITransformMatrix matrix)
    {
        if (matrix == null)
            return;
        m_geometry.ApplyEffect(GraphicsConverter.ToFontStyleInfo(matrix));
    }

    /// <summary>
    /// Closes the current figure.
    /// </summary>
    public void CloseFigure()
    {
        if (m_figure != null)
        {
            m_figure.IsClosed(true);
            m_figure = null;
        }
    }

    public Graphics2 Clone()
    {
        return new PathBuilder7(m_geometry.Duplicate(), CurrentX, CurrentY);
    }

    public void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        CubicBezier3 bezier = default(CubicBezier3);
        bezier.Control1 = new PointF(x1, y1);
        bezier.Control2 = new PointF(x2, y2);
        bezier.End = new PointF(x3, y3);
        bezier.Start = m_currentPoint;
        QuadrilateralShape shape = new QuadrilateralShape(bezier);
        this.AddElement(shape);
        m_currentPoint.X = x3;
        m_currentPoint.Y = y3;
    }

    public void QuadraticTo(float x1, float y1, float x2, float y2)
    {
        CurveTo(CurrentX, CurrentY, x1, y1, x2, y2);
    }

    public void CubicTo(float x1, float y1, float x2, float y2)
    {
        CurveTo(x1, y1, x2, y2, x2, y2);
    }

    public void AddRectangle(float x, float y, float width, float height)
    {
        LineTo(x + width, y);
        LineTo(x + width, y + height);
        LineTo(x, y + height);
    }

    public void MoveTo(float x, float y)
    {
        m_currentPoint.X = x;
        m_currentPoint.Y = y;
    }

    public void LineTo(float x, float y)
    {
        PointListElement line = new PointListElement(new float[] { CurrentX, CurrentY, x, y });
        this.AddElement(line);
        m_currentPoint.X = x;
        m_currentPoint.Y = y;
    }

    public void AppendPath(Graphics2 path)
    {
        PathGeometry2 geometry = (PathGeometry2)path.GetPath();
        for (int i = 0; i < geometry.hvh(); i++)
            m_geometry.hvi(geometry.hvg(i));
    }

    public void SetFillRule(ViewFillMode mode)
    {
        switch (mode)
        {
            case ViewFillMode.Alternate:
                m_geometry.FillRule = FillMode.Alternate;
                return;
            case ViewFillMode.Winding:
                m_geometry.FillRule = FillMode.Winding;
                return;
            default:
                throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
    }

    public bool IsClosed()
    {
        return false;
    }

    public bool HasNoSegments()
    {
        return m_geometry.hvh() == 0;
    }

    #endregion
}
#endif
#endregion

#region LayerStyle
/// <summary>
/// Describes the color space and flags of a layer.
/// </summary>
internal partial class LayerStyle : IColorSpaceProvider
{
    #region Fields

    private LayerContext m_context;
    private bool m_isEnabled;
    private bool m_isShared;
    private IColorSpace m_colorSpace;

    #endregion

    #region Constructors

    public LayerStyle(LayerContext context, bool isEnabled, bool isShared, IColorSpace colorSpace)
    {
        m_context = context;
        m_isShared = isShared;
        m_isEnabled = isEnabled;
        m_colorSpace = colorSpace;
    }

    #endregion

    #region Properties

    public bool IsEnabled
    {
        get { return m_isEnabled; }
    }

    public bool IsShared
    {
        get { return m_isShared; }
    }

    public IColorSpace ColorSpace
    {
        get { return m_colorSpace; }
    }

    #endregion
}
#endregion

#region DefaultLayerStyle
internal class DefaultLayerStyle : LayerStyle
{
    #region Constructors

    public DefaultLayerStyle(LayerContext context, bool isEnabled, bool isShared, IColorSpace colorSpace)
        : base(context, isEnabled, isShared, colorSpace)
    {
    }

    #endregion
}
#endregion
