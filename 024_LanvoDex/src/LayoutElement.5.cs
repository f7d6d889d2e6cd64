/*
 * Represents a page item that carries a rectangle, a table of ElementKey-to-integer entries and a
 * LabelElement of styles, without rendering anything itself. Most PageItem overrides return fixed
 * neutral values such as empty strings, zero spacing, a scale of 1 and not visible. Its contents
 * are enumerated through GetEnumerator2 over the entries table, while the IEnumerator members
 * throw.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;

internal partial class LayoutElement : PageItem, IEnumerable, IEnumerator
{
    internal LayoutElement()
    {
        // The entries table and styles are created here, so Entries and Styles never return null
        // unless SetStyles is given null.
        this.entries = new Hashtable();
        this.styles = new LabelElement();
        // Empty bounds make Location start at (0, 0) until SetLocation moves it.
        this.bounds = RectangleF.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF Location()
    {
        return this.bounds.Location;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetLocation(PointF A_0)
    {
        // The bounds field is changed in place, so the size stays the same and only the origin
        // moves.
        this.bounds.Location = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF Bounds()
    {
        // RectangleF is a struct, so callers get a copy and changing it does not change this
        // element.
        return this.bounds;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string Label()
    {
        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF ClipBounds()
    {
        return Rectangle.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetClipBounds(RectangleF A_0)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Spacing()
    {
        return 0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF Center()
    {
        RectangleF rectangleF = this.Bounds();
        // For bounds at (10, 20) with size 100 by 40 the centre is (60, 40).
        return new PointF(rectangleF.Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Margin()
    {
        return 0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string FontName()
    {
        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float ScaleFactor()
    {
        return 1f;
    }

    public override IEnumerator GetEnumerator2()
    {
        // Enumerating a Hashtable yields DictionaryEntry pairs in no guaranteed order.
        return this.Entries().GetEnumerator();
    }

    public override bool MoveNext()
    {
        // Iterating through the IEnumerator members is not supported; callers must use
        // GetEnumerator2.
        throw new InvalidOperationException("");
    }

    public override void Reset()
    {
        throw new InvalidOperationException("");
    }

    internal override void Accept(IElementVisitor A_0)
    {
    }

    internal void AddEntry(ElementKey A_0, int A_1)
    {
        // Hashtable.Add throws ArgumentException when the key is already present, so each
        // ElementKey can be added only once.
        this.Entries().Add(A_0, A_1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LabelElement Styles()
    {
        return this.styles;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStyles(LabelElement A_0)
    {
        this.styles = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsEmpty()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object CurrentItem()
    {
        throw new InvalidOperationException("");
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Weight()
    {
        return 0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsVisible()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Hashtable Entries()
    {
        return this.entries;
    }
}
