/*
 * Models a page as a content group with a size and a fixed rotation. The size can be replaced
 * later; the rotation cannot. Integer width and height come from Units.PointsToPixelsRounded.
 * Accept brackets the visit of the children between the visitor's Enter and Exit.
 */
using System.Drawing;

internal class PageNode : ContentGroup
{
    private const int DefaultRotation = 0;
    private readonly int rotation;
    public PageNode(float width, float height)
        : this(new SizeF(width, height), DefaultRotation)
    {
    }
    /// <summary>
    /// This initializer runs before the constructor body, which then overwrites it.
    /// </summary>
    private SizeF size = SizeF.Empty;
    public PageNode(SizeF size, int rotation)
    {
        this.size = size;
        this.rotation = rotation;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public SizeF Size()
    {
        return size;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSize(SizeF value)
    {
        size = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float Width()
    {
        return size.Width;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float Height()
    {
        return size.Height;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int WidthValue()
    {
        // Derived on each call, so it follows any later SetSize.
        return Units.PointsToPixelsRounded(Width());
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int HeightValue()
    {
        return Units.PointsToPixelsRounded(Height());
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Rotation()
    {
        return rotation;
    }
    public override void Accept(NodeVisitor visitor)
    {
        // Enter runs before the children and Exit after them, so the visitor can keep per-page
        // state around the whole subtree.
        visitor.Enter(this);
        base.Accept(visitor);
        visitor.Exit(this);
    }
}
