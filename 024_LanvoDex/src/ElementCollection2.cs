/*
 * Acts as a layout element with no text, font, drawing or rotation of its own. It holds a
 * Hashtable that AddEntry fills with PdfPath2 keys and integer values, plus a ShapeGroup2 that can
 * be replaced. A foreach over it goes to the Hashtable's enumerator and yields DictionaryEntry
 * pairs. Calling MoveNext, Reset or Current on the object itself always throws
 * InvalidOperationException.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;

internal class ElementCollection2 : LayoutElement, IEnumerable, IEnumerator
{
    private RectangleF bounds;

    private ShapeGroup2 styles;

    private Hashtable attributes;

    internal ElementCollection2()
    {
        attributes = new Hashtable();
        styles = new ShapeGroup2();
        bounds = RectangleF.Empty;
    }

    internal override PointF Location()
    {
        return bounds.Location;
    }

    internal override void Location(PointF A_0)
    {
        bounds.Location = A_0;
    }

    internal override RectangleF Bounds()
    {
        return bounds;
    }

    internal override string Text()
    {
        return "";
    }

    internal override RectangleF EmptyBounds()
    {
        return Rectangle.Empty;
    }

    /// <summary>
    /// Ignores the new rectangle, so the width and height stay zero and only setting Location
    /// changes the stored bounds.
    /// </summary>
    internal override void Bounds(RectangleF A_0)
    {
    }

    internal override float Rotation()
    {
        return 0f;
    }

    /// <summary>
    /// With this class's own Bounds the size is zero, so the centre equals the location; for
    /// example, a location of (10, 20) gives (10, 20).
    /// </summary>
    internal override PointF Center()
    {
        RectangleF rectangleF = Bounds();
        return new PointF(rectangleF.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
    }

    internal override float Padding()
    {
        return 0f;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal override string FontName()
    {
        return "";
    }

    internal override float FontSize()
    {
        return 1f;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        // The cast does not stop virtual dispatch, so this still reaches the override below and
        // returns the Hashtable's enumerator.
        return ((LayoutElement)this).GetEnumerator();
    }

    public override IEnumerator GetEnumerator()
    {
        return Attributes().GetEnumerator();
    }

    bool IEnumerator.MoveNext()
    {
        return ((LayoutElement)this).MoveNext();
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException(PdfNamedAction.DecryptString("톐돒牆", 10));
    }

    void IEnumerator.Reset()
    {
        ((LayoutElement)this).Reset();
    }

    public override void Reset()
    {
        throw new InvalidOperationException(PdfNamedAction.DecryptString("톐돒牆", 7));
    }

    internal override void Render(RenderContext A_0)
    {
    }

    /// <summary>
    /// Hashtable.Add throws ArgumentException when the same path is added twice and
    /// ArgumentNullException for a null path.
    /// </summary>
    internal void AddEntry(PdfPath2 A_0, int A_1)
    {
        Attributes().Add(A_0, A_1);
    }

    internal ShapeGroup2 Styles()
    {
        return styles;
    }

    internal void Styles(ShapeGroup2 A_0)
    {
        styles = A_0;
    }

    internal override bool IsHidden()
    {
        return false;
    }

    object IEnumerator.Current => Current();
    public override object Current()
    {
        throw new InvalidOperationException(PdfNamedAction.DecryptString("톐돒牆", 4));
    }

    internal override float Indent()
    {
        return 0f;
    }

    internal override bool IsBold()
    {
        return false;
    }

    internal Hashtable Attributes()
    {
        return attributes;
    }
}
