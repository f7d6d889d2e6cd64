/*
 * Holds a registry that maps ElementKey values to int indexes and stands in the layout tree as an
 * item that has no text, no size and no drawing. Every style and metric property returns a fixed
 * neutral value. Only the location can change. Iterating the container walks the key-to-index
 * Table through GetEnumerator, because the object's own IEnumerator members all throw. Items is a
 * separate collection that is not linked to Table.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using System.Collections;
using System.Drawing;

internal class ElementContainer : LayoutItem, IEnumerable, IEnumerator
{
    /// <summary>
    /// After construction only the Location setter writes this field, so Width and Height stay
    /// zero.
    /// </summary>
    private RectangleF bounds;
    private ItemCollection items;
    /// <summary>
    /// Hashtable.Add throws on a null or duplicate key, so each ElementKey can be registered once.
    /// </summary>
    private Hashtable table;

    internal ElementContainer()
    {
        table = new Hashtable();
        items = new ItemCollection();
        bounds = RectangleF.Empty;
    }

    internal override PointF Location
    {
        get { return bounds.Location; }
        set { bounds.Location = value; }
    }

    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    internal override string Text
    {
        get { return ""; }
    }

    internal override float FontSize
    {
        get { return 0f; }
    }

    internal override PointF Center
    {
        get
        {
            RectangleF area = Bounds;
            // Because the size is always zero, this returns Location itself; a location of (10,
            // 20) gives a center of (10, 20).
            return new PointF(area.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
        }
    }

    internal override float Offset
    {
        get { return 0f; }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get { return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined; }
    }

    internal override string Label
    {
        get { return ""; }
    }

    internal override float Scale
    {
        get { return 1f; }
    }

    /// <summary>
    /// Yields DictionaryEntry pairs of ElementKey and index from Table rather than using this
    /// object's own MoveNext, Reset and Current.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        return Table.GetEnumerator();
    }

    /// <summary>
    /// Stepping the container itself is not supported; callers must go through GetEnumerator.
    /// </summary>
    public override bool MoveNext()
    {
        throw new InvalidOperationException("");
    }

    public override void Reset()
    {
        throw new InvalidOperationException("");
    }

    /// <summary>
    /// Draws nothing, since the container has no visible content.
    /// </summary>
    internal override void Draw(DrawContext context)
    {
    }

    internal void Add(ElementKey key, int index)
    {
        Table.Add(key, index);
    }

    /// <summary>
    /// The setter replaces the whole collection and does not touch Table.
    /// </summary>
    internal ItemCollection Items
    {
        get { return items; }
        set { items = value; }
    }

    internal override bool IsReadOnly
    {
        get { return false; }
    }

    public override object Current
    {
        get { throw new InvalidOperationException(""); }
    }

    internal override float Margin
    {
        get { return 0f; }
    }

    internal override bool IsHidden
    {
        get { return false; }
    }

    internal Hashtable Table
    {
        get { return table; }
    }
}
