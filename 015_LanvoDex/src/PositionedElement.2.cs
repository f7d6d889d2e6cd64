/*
 * Wraps a Placement together with an angle. The angle is stored here, and every other getter
 * forwards to one Placement member whose name may differ from the getter's, such as Width
 * returning Position and Depth returning Anchor. With the parameterless constructor, placement
 * stays null, so all forwarding getters throw NullReferenceException while Angle still works.
 */
using System.Drawing;

internal class PositionedElement
{
    private Placement placement;
    private float angle;

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float Width()
    {
        return placement.Position();
    }

    public PositionedElement()
    {
    }

    public PositionedElement(Placement placement, float angle)
    {
        this.placement = placement;
        this.angle = angle;
    }

    public PositionedElement(float anchor, float angle, RectangleF bounds, byte flags)
    {
        // Builds its own Placement from anchor, bounds and flags.
        placement = new Placement(anchor, bounds, flags);
        this.angle = angle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float Angle()
    {
        return angle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual RectangleF Bounds()
    {
        return placement.Bounds();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float Depth()
    {
        return placement.Anchor();
    }

    public virtual bool IsLocked()
    {
        return placement.IsTopAligned();
    }

    public virtual bool IsVisible()
    {
        return placement.IsLeftAligned();
    }

    public virtual bool IsEnabled()
    {
        return placement.IsCentered();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float Opacity()
    {
        // Opacity forwards to ComputeBottom.
        return placement.ComputeBottom();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int Order()
    {
        return placement.GetFlags();
    }

    public virtual bool IsSelected()
    {
        return placement.IsRightAligned();
    }

    public virtual bool IsEmpty()
    {
        return placement.IsBottomAligned();
    }
}
