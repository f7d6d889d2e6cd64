/*
 * Acts as a layout element whose only geometry is a stored rectangle and which carries a table of
 * fill specifications with their order values. Most layout overrides return fixed neutral values:
 * empty text, zero width, scale and weight, full opacity, undefined style, not visible and not
 * selected. Enumerating it walks the registry table. Its own IEnumerator members throw, so it must
 * be iterated through GetEnumerator and cannot serve as an enumerator itself.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class FlowElement : LayoutElement, IEnumerable, IEnumerator
{
    /// <summary>
    /// Maps each FillSpec to its order value. Enumeration yields DictionaryEntry pairs in Hashtable
    /// order, which follows neither insertion nor the order values.
    /// </summary>
    private Hashtable registry;
    private AxisLabel links;
    private RectangleF currentBounds;

    internal FlowElement()
    {
        registry = new Hashtable();
        links = new AxisLabel();
        // Starts empty, so the location is (0, 0) and the size is zero until SetPosition moves it.
        currentBounds = RectangleF.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF IsEnabled()
    {
        return this.currentBounds.Location;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetPosition(PointF location)
    {
        // Only the location changes and the size is kept, so a new element stays zero-sized.
        this.currentBounds.Location = location;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF Bounds()
    {
        return this.currentBounds;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string Label()
    {
        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF GetArea()
    {
        // The area is separate from currentBounds: it is always empty, and SetArea discards its
        // argument.
        return (RectangleF) Rectangle.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetArea(RectangleF bounds)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Width()
    {
        return 0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF Anchor()
    {
        RectangleF bounds = this.Bounds();
        // Returns the centre of the stored bounds; for example, bounds at (10, 20) sized 40 by 30
        // give (30, 35).
        return new PointF(bounds.Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Scale()
    {
      return 0.0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string Caption()
    {
      return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Opacity()
    {
        return 1f;
    }

    public override IEnumerator GetEnumerator()
    {
        return this.GetRegistry().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return (IEnumerator) this.GetEnumerator();
    }

    /// <summary>
    /// Throws InvalidOperationException, so the element cannot act as its own enumerator.
    /// </summary>
    public override bool MoveNext()
    {
      int num = 5;
      throw new InvalidOperationException(PdfNamedAction.DecodeString("u_jⱦᙸꔺ퓼὾ῼ툾", num));
    }

    bool IEnumerator.MoveNext()
    {
      // The cast to LayoutElement still dispatches virtually to the override above, so this call
      // throws too.
      return ((LayoutElement) this).MoveNext();
    }

    public override void Reset()
    {
      int num = 3;
      throw new InvalidOperationException(PdfNamedAction.DecodeString("sckÈᙸꔺႨ탺", num));
    }

    void IEnumerator.Reset()
    {
      ((LayoutElement) this).Reset();
    }

    internal override void Render(SizedShape shape)
    {
    }

    internal void Register(FillSpec spec, int order)
    {
      // Hashtable.Add throws ArgumentException if the same spec is registered twice, and rejects a
      // null spec.
      this.GetRegistry().Add((object) spec, (object) order);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal AxisLabel GetLinks()
    {
        return this.links;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLinks(AxisLabel label)
    {
        this.links = label;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsVisible()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object Current { get {
        int num = 17;
        throw new InvalidOperationException(PdfNamedAction.DecodeString("", num));
    } }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Weight()
    {
      return 0.0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsSelected()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Hashtable GetRegistry()
    {
        return this.registry;
    }
}
