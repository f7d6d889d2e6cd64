/*
 * Wraps a BoundsShape as a fixed element that cannot be iterated. Each constructor builds the
 * bounds rectangle with source.ᜁ() as its location and source.ᜋ() as its size. Location can later
 * move that rectangle, while SetBounds ignores its argument. Most other overrides return
 * constants: an empty label and name, zero rotation, indent and weight, a scale of 1, an undefined
 * style, and never selected or locked.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class LayoutElement : ElementEnumerator, IEnumerable, IEnumerator
{
    #region Fields

    /// <summary>
    /// Only SetFlagged writes this and only IsFlagged reads it.
    /// </summary>
    bool flagged;
    BoundsShape source;
    RectangleF bounds;
    /// <summary>
    /// Stays -1 with the one-argument constructor; the two-argument constructor stores the given
    /// value.
    /// </summary>
    int index;

    #endregion

    #region Constructors

    internal LayoutElement(BoundsShape source)
    {
        index = -1;
        this.source = source;
        SizeF size = source.ᜋ();
        size.Width /= 1f;
        size.Height /= 1f;
        bounds = new RectangleF(source.ᜁ(), size);
    }

    internal LayoutElement(BoundsShape source, int index)
    {
        this.index = -1;
        this.source = source;
        SizeF size = source.ᜋ();
        size.Width /= 1f;
        size.Height /= 1f;
        this.index = index;
        bounds = new RectangleF(source.ᜁ(), size);
    }

    #endregion

    #region Methods

    internal override PointF Location
    {
        get { return bounds.Location; }
        // Moves only this element's bounds; the source shape is untouched, and Render ignores the
        // change.
        set { bounds.Location = value; }
    }

    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    internal override string Label
    {
        get { return ""; }
    }

    internal override RectangleF DefaultBounds
    {
        get { return Rectangle.Empty; }
    }

    internal override void SetBounds(RectangleF value)
    {
    }

    internal override float Rotation
    {
        get { return 0f; }
    }

    /// <summary>
    /// Adds half the width and height to the top-left corner: bounds at (10, 20) sized 100 by 40
    /// give (60, 40).
    /// </summary>
    internal override PointF GetCenter()
    {
        RectangleF rect = Bounds;
        return new PointF(rect.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
    }

    internal override float Indent
    {
        get { return 0f; }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get { return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined; }
    }

    internal override string Name
    {
        get { return ""; }
    }

    internal override float Scale
    {
        get { return 1f; }
    }

    public override IEnumerator GetEnumerator()
    {
        // GetEnumerator, MoveNext, Reset and Current all throw InvalidOperationException, and the
        // explicit interface members below forward to them, so iteration fails however it is
        // reached.
        throw new InvalidOperationException(PdfNamedAction.b("", 17));
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException(PdfNamedAction.b("", 11));
    }

    bool IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException(PdfNamedAction.b("", 10));
    }

    void IEnumerator.Reset()
    {
        Reset();
    }

    /// <summary>
    /// Passes the target a new BoundsShape built from the source's current values, so a moved
    /// Location does not show here.
    /// </summary>
    internal override void Render(sprὦ target)
    {
        SizeF size = source.ᜋ();
        size.Width /= 1f;
        size.Height /= 1f;
        target.ᜁ(new BoundsShape(source.ᜁ(), size, source.ᜊ()));
    }

    internal override bool IsSelected
    {
        get { return false; }
    }

    public override object Current
    {
        get { throw new InvalidOperationException(PdfNamedAction.b("", 7)); }
    }

    public byte[] Data
    {
        get { return source.ᜊ(); }
    }

    internal override float Weight
    {
        get { return 0f; }
    }

    internal override bool IsLocked
    {
        get { return false; }
    }

    internal bool IsFlagged()
    {
        return flagged;
    }

    internal void SetFlagged(bool value)
    {
        flagged = value;
    }

    public int Index
    {
        get { return index; }
    }

    #endregion
}
