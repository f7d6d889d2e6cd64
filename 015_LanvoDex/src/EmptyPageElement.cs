/*
 * Stands in for a page element with no content. Geometry and style members return zero or default
 * values, Scale returns 1, Name and Text return empty strings, and Accept does nothing, so a
 * visitor passing over it receives nothing. The members that would yield content (Value,
 * GetEnumerator, MoveNext and Reset) throw InvalidOperationException instead.
 */
using System;
using System.Collections;
using System.Drawing;

class EmptyPageElement : PageElement, IEnumerable, IEnumerator
{
    /// <summary>
    /// These are shared by every instance: default(PointF) is (0,0), and default(RectangleF) has
    /// zero location and zero size.
    /// </summary>
    static PointF emptyPoint = default(PointF);
    static RectangleF emptyRect = default(RectangleF);

    #region PageElement members

    internal override PointF Location
    {
        get { return emptyPoint; }
        set { }
    }
    internal override RectangleF Bounds
    {
        get { return emptyRect; }
    }
    internal override void Accept(ElementVisitor visitor)
    {
    }
    internal override string Name
    {
        get { return ""; }
    }
    internal override float Width
    {
        get { return 0f; }
    }
    internal override PointF Origin
    {
        get { return emptyPoint; }
    }
    internal override float Scale
    {
        get { return 1f; }
    }
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get { return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined; }
    }
    internal override float Size
    {
        get { return 0f; }
    }
    internal override bool IsEmpty
    {
        get { return false; }
    }
    public override object Value
    {
        get
        {
            throw new InvalidOperationException("Empty Path instance" + ToString());
        }
    }
    internal override float Opacity
    {
        // Opacity 0 together with IsVisible false means the element contributes nothing when
        // drawn.
        get { return 0f; }
    }
    internal override bool IsVisible
    {
        get { return false; }
    }
    internal override string Text
    {
        get { return ""; }
    }

    #endregion

    #region IEnumerable members

    public override IEnumerator GetEnumerator()
    {
        throw new InvalidOperationException("Empty Path instance" + ToString());
    }

    /// <summary>
    /// The explicit interface members forward to the public overrides, so iterating through an
    /// IEnumerable or IEnumerator reference throws too.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion

    #region IEnumerator members

    public override bool MoveNext()
    {
        throw new InvalidOperationException("Empty Path instance" + ToString());
    }
    bool IEnumerator.MoveNext()
    {
        return MoveNext();
    }
    public override void Reset()
    {
        throw new InvalidOperationException("Empty Path instance" + ToString());
    }
    void IEnumerator.Reset()
    {
        Reset();
    }

    #endregion
}
