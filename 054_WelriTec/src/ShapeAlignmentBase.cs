/*
 * Adds horizontal and vertical alignment to FloatingShapeLayout, kept in protected fields that
 * subclasses such as PictureFormat can use directly; the accessors store and return them without
 * checking.
 */
using System;
using WelriTec;

[CLSCompliant(false)]
internal class ShapeAlignmentBase : FloatingShapeLayout
{
	protected ShapeHorizontalAlignment horizontalAlignment;

	protected ShapeVerticalAlignment verticalAlignment;

	internal ShapeAlignmentBase()
	{
	}

	internal ShapeHorizontalAlignment GetHorizontalAlignment()
	{
		return horizontalAlignment;
	}

	internal void SetHorizontalAlignment(ShapeHorizontalAlignment value)
	{
		horizontalAlignment = value;
	}

	internal ShapeVerticalAlignment GetVerticalAlignment()
	{
		return verticalAlignment;
	}

	internal void SetVerticalAlignment(ShapeVerticalAlignment value)
	{
		verticalAlignment = value;
	}
}
