/*
 * Holds the style state of one ShapeStyle5 element: a tint that starts as Color.Empty, an enabled
 * flag and an optional border builder, which HasCustomStyle combines into one answer.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal partial class ElementStyle2
{
    private Color tint;

    private bool enabled;

    private ShapeStyle5 element;

    private BrushBuilder2 border;

    [SpecialName]
    internal ShapeStyle5 GetElement()
    {
        return this.element;
    }

    internal ElementStyle2(ShapeStyle5 element)
    {
        this.tint = Color.Empty;
        this.element = element;
        return;
    }

    [SpecialName]
    public bool HasCustomStyle()
    {
        // Reports true when neither tint nor a stored border exists; HasBorder tests for a stored border,
        // otherwise the enabled flag answers.
        if (ColorHelper.IsEmptyColor(this.tint) && !this.HasBorder())
        {
            return true;
        }
        return this.enabled;
    }

    [SpecialName]
    public void SetEnabled(bool value)
    {
        // The flag is only consulted by HasCustomStyle once a tint or a stored border exists.
        this.enabled = value;
        return;
    }

    [SpecialName]
    public Color GetTint()
    {
        return this.tint;
    }

    [SpecialName]
    public void SetTint(Color value)
    {
        this.tint = value;
        return;
    }

    [SpecialName]
    public BrushBuilder2 GetBorder()
    {
        // Without a stored border, each call builds a new BrushBuilder2 bound to this style
        // instead of returning null, so callers always get an object; HasBorder is the way to
        // check for a stored one.
        if (this.border == null)
        {
            return new BrushBuilder2(this);
        }
        return this.border;
    }

    [SpecialName]
    public void SetBorder(BrushBuilder2 value)
    {
        this.border = value;
        return;
    }

    [SpecialName]
    public bool HasBorder()
    {
        if (this.border == null)
        {
            return false;
        }
        return true;
    }
}
