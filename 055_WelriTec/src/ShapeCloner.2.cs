internal partial class ShapeCloner : ElementVisitor
{
    /// <summary>
    /// Rebuilds the shape by visiting A_0 into a fresh hth. A_1 and A_2 decide whether the two
    /// values from A_0 are carried over or set to null.
    /// </summary>
    internal Shape2 CloneShape(Shape2 A_0, bool A_1, bool A_2)
    {
        this.hth = new Shape2();
        ((IVisitable)A_0).ᜀ(this);
        this.hth.ᜀ(A_1 ? A_0.ᜀ() : null);
        this.hth.ᜀ(A_2 ? A_0.ᜈ() : null);
        return this.hth;
    }

    public override void VisitTextBox(sprẓ A_0)
    {
        this.ᜁ = new sprẓ();
        this.ᜁ.ᜀ(A_0.ᜁ());
        ((Brush2)this.hth).ᜁ((IVisitable)this.ᜁ);
    }

    /// <summary>
    /// Appends to the container made by the latest VisitTextBox, so a text-box visit must come
    /// before any path or bounds visit.
    /// </summary>
    public override void VisitPathGeometry(PathCommand A_0)
    {
        PathCommand p3 = new PathCommand();
        p3.ᜀ().AddRange((System.Collections.ICollection)A_0.ᜀ());
        ((Brush2)this.ᜁ).ᜁ((IVisitable)p3);
    }

    public override void VisitBounds(BezierCommand A_0)
    {
        BezierCommand p3 = new BezierCommand(A_0.ᜀ());
        ((Brush2)this.ᜁ).ᜁ((IVisitable)p3);
    }
}
