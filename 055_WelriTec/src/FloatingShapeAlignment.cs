/*
 * Stores a horizontal and a vertical shape alignment value behind internal read-write properties,
 * with no validation, as an implementation of IPictureAttributes.
 */
using System;
using WelriTec;

[CLSCompliant(false)]
internal class FloatingShapeAlignment : IPictureAttributes
{
	protected ShapeHorizontalAlignment HorizontalValue;

	protected ShapeVerticalAlignment VerticalValue;

	internal FloatingShapeAlignment()
	{
	}

	internal ShapeHorizontalAlignment HorizontalAlignment
	{
		get
		{
			return HorizontalValue;
		}
		set
		{
			HorizontalValue = value;
		}
	}

	internal ShapeVerticalAlignment VerticalAlignment
	{
		get
		{
			return VerticalValue;
		}
		set
		{
			VerticalValue = value;
		}
	}
}
