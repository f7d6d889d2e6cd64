/*
 * Holds the layout state of one shape: its size, line width, image bytes, wrapping and anchoring
 * flags, and two rectangles, one for layout bounds and an optional one for display. The
 * constructors chain, so each longer one adds to what a shorter one sets. After construction,
 * callers read values through getters and change bounds, size, image info, anchor info and lock
 * state through setters.
 */
using WelriTec.Fields.Shape;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Drawing;

internal partial class ShapeContext : IShapeSource
{
	private bool isLocked;

	private spr䞺 anchorInfo;

	private float lineWidth;

	private byte[] imageData;

	private bool isBehindText;

	private bool isAnchorLocked;

	private bool isLayoutInCell;

	private bool isRelativeSize;

	private bool isFloating;

	private ShapeBase baseShape;

	private readonly ShapeObject floatingShape;

	private ShapePath imageInfo;

	private SizeF size;

	private RectangleF bounds;

	/// <summary>
	/// Empty until SetDisplayBounds is called, so GetDisplayBounds falls back to bounds.
	/// </summary>
	private RectangleF displayBounds = RectangleF.Empty;

	internal ShapeContext(ShapeBase shape)
		: this(shape, false)
	{
	}

	internal ShapeContext(ShapeBase shape, SizeF shapeSize)
		: this(shape)
	{
		size = shapeSize;
	}

	internal ShapeContext(ShapeBase shape, SizeF shapeSize, float width)
		: this(shape, shapeSize)
	{
		// A width that is zero or negative leaves lineWidth at its default of 0. For example, a
		// width of -1 keeps 0.
		if (width > 0f)
		{
			lineWidth = width;
		}
	}

	internal ShapeContext(SizeF shapeSize, float width)
	{
		size = shapeSize;
		if (width > 0f)
		{
			lineWidth = width;
		}
	}

	internal ShapeContext(ShapeBase shape, SizeF shapeSize, float width, byte[] data, bool layoutInCell, bool behindText, bool relativeSize, bool anchorLocked)
		: this(shape, shapeSize, width)
	{
		imageData = data;
		isLayoutInCell = layoutInCell;
		isBehindText = behindText;
		isRelativeSize = relativeSize;
		isAnchorLocked = anchorLocked;
	}

	internal ShapeContext Clone()
	{
		// The copy is shallow, so the clone shares the imageData array and the shape references
		// with the original.
		return (ShapeContext)MemberwiseClone();
	}

	internal float GetLineWidth()
	{
		return lineWidth;
	}

	RectangleF IShapeSource.imethod_0()
	{
		return bounds;
	}

	public void SetBounds(RectangleF value)
	{
		bounds = value;
	}

	public RectangleF GetDisplayBounds()
	{
		// RectangleF.IsEmpty is true when the width or height is zero or less, so a display
		// rectangle with zero width also falls back to bounds.
		if (displayBounds.IsEmpty)
		{
			return bounds;
		}
		return displayBounds;
	}

	public void SetDisplayBounds(RectangleF value)
	{
		displayBounds = value;
	}

	internal SizeF GetRenderedSize()
	{
		// Passes a rectangle at the origin with the stored size to the base shape and keeps only
		// the width and height of the result. This needs a base shape that is not null.
		RectangleF rectangleF = GetBaseShape().method_80(new RectangleF(0f, 0f, size.Width, size.Height));
		return new SizeF(rectangleF.Width, rectangleF.Height);
	}

	internal ShapeBase GetBaseShape()
	{
		return baseShape;
	}

	internal ShapeBase GetShape()
	{
		// When both shapes exist, the base shape wins here.
		if (baseShape != null)
		{
			return baseShape;
		}
		if (floatingShape != null)
		{
			return floatingShape;
		}
		return null;
	}

	internal SizeF GetSize()
	{
		return size;
	}

	internal void SetSize(SizeF value)
	{
		size = value;
	}

	internal bool IsFloating()
	{
		return isFloating;
	}

	internal bool IsRelativeSize()
	{
		return isRelativeSize;
	}

	internal bool IsLayoutInCell()
	{
		return isLayoutInCell;
	}

	internal bool IsAnchorLocked()
	{
		return isAnchorLocked;
	}

	internal bool IsBehindText()
	{
		return isBehindText;
	}

	internal byte[] GetImageData()
	{
		return imageData;
	}

	internal ShapePath GetImageInfo()
	{
		return imageInfo;
	}

	internal void SetImageInfo(ShapePath value)
	{
		imageInfo = value;
	}

	internal bool IsGroupMember()
	{
		// Always false for this type.
		return false;
	}

	internal bool HasTightWrapping()
	{
		// When a floating shape exists, its wrapping style decides, and the base shape is not
		// checked. Tight and Through both count as tight.
		if (HasFloatingShape())
		{
			if (floatingShape.ShapePr.GetTextWrappingStyle() == TextWrappingStyle.Tight || floatingShape.ShapePr.GetTextWrappingStyle() == TextWrappingStyle.Through)
			{
				return true;
			}
		}
		// Without a floating shape, the base shape's style is read, so the base shape must not be
		// null.
		if (!HasFloatingShape() && (baseShape.ShapePr.GetTextWrappingStyle() == TextWrappingStyle.Tight || baseShape.ShapePr.GetTextWrappingStyle() == TextWrappingStyle.Through))
		{
			return true;
		}
		return false;
	}

	internal ShapeObject GetFloatingShape()
	{
		return floatingShape;
	}

	internal bool HasFloatingShape()
	{
		return floatingShape != null;
	}

	internal spr䞺 GetAnchorInfo()
	{
		return anchorInfo;
	}

	internal void SetAnchorInfo(spr䞺 value)
	{
		anchorInfo = value;
	}

	internal bool IsLocked()
	{
		return isLocked;
	}

	internal void SetLocked(bool value)
	{
		isLocked = value;
	}
}
