internal partial class BoundedElement : ElementBase
{

    /// <summary>
    /// Returns the stored rectangle, which stays RectangleF.Empty until SetBounds is called.
    /// </summary>
    internal System.Drawing.RectangleF GetBounds()
    {
        return this.bounds;
    }

    internal void SetBounds(System.Drawing.RectangleF value)
    {
        this.bounds = value;
    }

    internal BoundedElement(ElementContext context)
        : base(context)
    {
        this.bounds = System.Drawing.RectangleF.Empty;
    }

    /// <summary>
    /// Sends this element's kind and bounds, visits each child in order, then calls EndElement, so
    /// the visitor's begin and end calls nest like the tree.
    /// </summary>
    internal override void Accept(IElementVisitor visitor)
    {
        visitor.BeginElement(this.GetElementKind(), this.GetBounds());
        foreach (ElementBase current in this)
        {
            current.Accept(visitor);
        }
        visitor.EndElement();
    }
}
