/*
 * Acts as a shape holder element: it keeps a bounds rectangle (kld), a ShapeGroup (kle) and a
 * Hashtable (klf) that maps GradientColorSet keys to ints. Location and Bounds read and write kld,
 * while most other element properties return fixed neutral values. Enumeration goes through the
 * hashtable's enumerator from GetEnumerator2, and the IEnumerator members MoveNext, Reset and
 * GetCurrent always throw.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;

internal partial class ShapeContainer : Element, IEnumerable, IEnumerator
{
    internal ShapeContainer()
    {
        klf = new Hashtable();
        kle = new ShapeGroup();
        // Bounds start empty, so Location and Center stay at the origin until SetLocation is
        // called.
        kld = RectangleF.Empty;
    }

    [SpecialName]
    internal override PointF Location()
    {
        return kld.Location;
    }

    [SpecialName]
    internal override void SetLocation(PointF A_0)
    {
        kld.Location = A_0;
    }

    [SpecialName]
    internal override RectangleF Bounds()
    {
        return kld;
    }

    [SpecialName]
    internal override string Text()
    {
        return "";
    }

    [SpecialName]
    internal override RectangleF ContentBounds()
    {
        // Returns an empty rectangle regardless of kld, and SetContentBounds ignores its argument.
        return Rectangle.Empty;
    }

    [SpecialName]
    internal override void SetContentBounds(RectangleF A_0)
    {
    }

    [SpecialName]
    internal override float Padding()
    {
        return 0f;
    }

    [SpecialName]
    internal override PointF Center()
    {
        RectangleF rectangleF = Bounds();
        // The center is the midpoint of kld. For example, X = 10 and Width = 20 give a center X of
        // 20.
        return new PointF(rectangleF.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
    }

    [SpecialName]
    internal override float Baseline()
    {
        return 0f;
    }

    [SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    [SpecialName]
    internal override string Caption()
    {
        return "";
    }

    [SpecialName]
    internal override float Scale()
    {
        return 1f;
    }

    /// <summary>
    /// The enumerator yields the hashtable's key/value entries in hash order, not in insertion
    /// order.
    /// </summary>
    public override IEnumerator GetEnumerator2()
    {
        return ElementMap().GetEnumerator();
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException("");
    }

    public override void Reset()
    {
        throw new InvalidOperationException("");
    }

    internal override void Accept(ElementVisitor A_0)
    {
    }

    internal void AddGradient(GradientColorSet A_0, int A_1)
    {
        // Hashtable.Add throws ArgumentException when the same GradientColorSet is added twice.
        ElementMap().Add(A_0, A_1);
    }

    [SpecialName]
    internal ShapeGroup Resources()
    {
        return kle;
    }

    [SpecialName]
    internal void SetResources(ShapeGroup A_0)
    {
        // Replaces the ShapeGroup created in the constructor with A_0.
        kle = A_0;
    }

    [SpecialName]
    internal override bool IsEmpty()
    {
        return false;
    }

    [SpecialName]
    public override object GetCurrent()
    {
        throw new InvalidOperationException("");
    }

    [SpecialName]
    internal override float Indent()
    {
        return 0f;
    }

    [SpecialName]
    internal override bool IsReadOnly()
    {
        return false;
    }

    [SpecialName]
    internal Hashtable ElementMap()
    {
        return klf;
    }
}
