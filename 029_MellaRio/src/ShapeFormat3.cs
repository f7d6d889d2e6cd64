/*
 * Holds a shape's fill factory, outline color and visibility flag.
 */
using System.Drawing;

internal partial class ShapeFormat3
{
    /// <summary>
    /// With neither an outline color nor a fill set, the getter returns true whatever was stored.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            if (ColorHelper.IsEmptyColor(outlineColor) == false)
                return isVisible;
            // Tests whether a fill is actually set, so the stored flag counts only when one is
            // present.
            if (HasFill())
                return isVisible;
            return true;
        }
        set
        {
            isVisible = value;
        }
    }

    public Color OutlineColor
    {
        get
        {
            return outlineColor;
        }
        set
        {
            outlineColor = value;
        }
    }

    public BrushFactory2 Fill
    {
        get
        {
            // A new factory is returned without being stored, so HasFill stays false and changes
            // made to the returned object are not kept.
            if (fill == null)
            {
                return new BrushFactory2();
            }

            return fill;
        }
        set
        {
            fill = value;
        }
    }

    /// <summary>
    /// Reports only whether a factory was assigned, so the Fill getter's fallback does not count.
    /// </summary>
    public bool HasFill()
    {
        if (fill == null)
            return false;
        return true;
    }

    internal ShapeFormat3(Shape shape)
    {
        this.shape = shape;
    }

    private Shape shape;
    private bool isVisible = false;
    private BrushFactory2 fill = null;
    private Color outlineColor = Color.Empty;
}
