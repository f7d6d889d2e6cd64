/*
 * Acts as a layout element that holds a position rectangle, a NodePickup and a Hashtable of
 * ElementKey-to-int entries, while reporting fixed neutral text and font values and drawing
 * nothing. Location and bounds both read and write the same rectangle, so moving it keeps its
 * size. Enumeration goes through the entry table, so items come out as the table's key/value pairs
 * in no set order; the IEnumerator members themselves throw when called.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ContainerBase : Element,
    IEnumerable, IEnumerator
{
    /// <summary>
    /// Keyed by ElementKey with boxed int values, added through AddEntry.
    /// </summary>
    private Hashtable entries;
    private NodePickup picker;
    internal RectangleF rectangle;

    internal ContainerBase()
    {
        this.entries = new Hashtable();
        this.picker = new NodePickup();
        this.rectangle = RectangleF.Empty;
    }

    internal override PointF GetLocation()
    {
        return this.rectangle.Location;
    }

    internal override void SetLocation(PointF location)
    {
        this.rectangle.Location = location;
    }

    internal override RectangleF GetBounds()
    {
        return this.rectangle;
    }

    internal override string GetText()
    {
        return "";
    }

    internal override float GetLeading()
    {
        return 0f;
    }

    internal override PointF GetCenter()
    {
        RectangleF bounds = this.GetBounds();
        // Midpoint of the rectangle, e.g. X 10 and width 20 give a center X of 20.
        return new PointF(bounds.Width / 2f + this.GetBounds().X, this.GetBounds().Height / 2f + this.GetBounds().Y);
    }

    internal override float GetFontSize()
    {
        return 0f;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetFontStyle()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal override string GetFontName()
    {
        return "";
    }

    internal override float GetScale()
    {
        return 1f;
    }

    public override IEnumerator GetEnumerator()
    {
        return this.GetEntries().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    /// <summary>
    /// Calling MoveNext, Reset or Current directly throws; iterate with foreach, which uses
    /// GetEnumerator.
    /// </summary>
    public override bool MoveNext()
    {
        throw new InvalidOperationException("No compatible conversion method.");
    }

    bool IEnumerator.MoveNext()
    {
        return this.MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException("No compatible conversion method.");
    }

    void IEnumerator.Reset()
    {
        this.Reset();
    }

    internal override void Render(RenderContext context)
    {
    }

    internal void AddEntry(ElementKey key, int value)
    {
        // Hashtable.Add throws ArgumentException if the key is already present, so each key can be
        // added once.
        this.GetEntries().Add(key, value);
    }

    internal NodePickup GetPicker()
    {
        return this.picker;
    }

    internal void SetPicker(NodePickup value)
    {
        this.picker = value;
    }

    internal override bool IsInline()
    {
        return false;
    }

    public override object Current
    {
        get
        {
            throw new InvalidOperationException("Should not invoke this method");
        }
    }

    internal override float GetIndent()
    {
        return 0f;
    }

    internal override bool IsVertical()
    {
        return false;
    }

    internal Hashtable GetEntries()
    {
        return this.entries;
    }
}
