/*
 * Models an element whose size can change but whose flags are fixed at construction. Accept wraps
 * the base traversal between the visitor's ᜀ and ᜁ calls.
 */
using System.Drawing;

class SizedElement : sprᮤ
{
    private SizeF size = System.Drawing.SizeF.Empty;

    private readonly int flags = 0;
    private const int DefaultFlags = 0;
    /// <summary>
    /// Shortcut that builds the SizeF from width and height and sets flags to 0.
    /// </summary>
    public SizedElement(float width, float height) : this(new SizeF(width, height), 0)
    {
    }
    public SizedElement(SizeF size, int flags)
    {
        this.size = size;
        this.flags = flags;
    }
    public SizeF GetSize()
    {
        return size;
    }
    public void SetSize(SizeF value)
    {
        size = value;
    }
    public float GetWidth()
    {
        return size.Width;
    }
    public float GetHeight()
    {
        return size.Height;
    }
    /// <summary>
    /// Passes the float width through UnitConverter.PointsToRoundedPixels to get an int.
    /// GetHeightPoints does the same for the height.
    /// </summary>
    public int GetWidthPoints()
    {
        return UnitConverter.PointsToRoundedPixels(GetWidth());
    }
    public int GetHeightPoints()
    {
        return UnitConverter.PointsToRoundedPixels(GetHeight());
    }
    public int GetFlags()
    {
        return flags;
    }
    public override void Accept(IElementVisitor visitor)
    {
        visitor.ᜀ(this);
        base.Accept(visitor);
        visitor.ᜁ(this);
    }
}
