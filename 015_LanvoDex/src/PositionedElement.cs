/*
 * Pairs a LayoutBox with a scale factor. Scale is the only accessor that does not call the box.
 * Width, Height, Angle and Order map onto the box's offset, origin, remaining space and flags. The
 * boolean checks forward to the box's kind and flag tests. With the parameterless constructor the
 * box stays null, so every box-backed accessor would throw NullReferenceException.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal class PositionedElement
{
	private LayoutBox box;

	private float scale;

	[CompilerGenerated]
	public virtual float Width() => box.GetOffset();

	public PositionedElement()
	{
	}

	public PositionedElement(LayoutBox layoutBox, float scaleValue)
	{
		box = layoutBox;
		scale = scaleValue;
	}

	public PositionedElement(float origin, float scaleValue, RectangleF bounds, byte flags)
	{
		// This overload builds its own LayoutBox from origin, bounds and flags instead of sharing
		// one.
		box = new LayoutBox(origin, bounds, flags);
		scale = scaleValue;
	}

	[CompilerGenerated]
	public virtual float Scale() => scale;

	[CompilerGenerated]
	public virtual RectangleF Bounds() => box.GetBounds();

	[CompilerGenerated]
	public virtual float Height() => box.GetOrigin();

	public virtual bool HasShadow() => box.IsKindOne();

	public virtual bool HasBorder() => box.IsKindNone();

	public virtual bool IsSelected() => box.HasExtraFlag();

	[CompilerGenerated]
	public virtual float Angle() => box.GetRemainingSpace();

	[CompilerGenerated]
	public virtual int Order() => box.GetFlags();

	public virtual bool IsClosed() => box.IsKindTwo();

	public virtual bool IsFilled() => box.IsKindThree();
}
