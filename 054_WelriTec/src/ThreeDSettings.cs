/*
 * Copies a shape's 3-D extrusion, viewpoint and rotation settings into float form when built from
 * a shape context. Depths and viewpoint coordinates go through UnitConverter.efs, angles and
 * origin fractions through UnitConverter.efn. Two points are laid out against the size from
 * context.xpr(): the viewpoint origin is offset from the middle of that box, and the rotation
 * center sits at its middle. Every property then has a plain getter and setter, so the values can
 * be adjusted after construction.
 */
using System.Drawing;

internal class ThreeDSettings
{
	internal ThreeDSettings(IShapeContext context)
	{
		WelriTec.Fields.ShapeObject shape = context.xpp();
		this.extrusionForeDepth = (float)UnitConverter.efs(shape.ExtrusionForeDepth);
		this.extrusionBackDepth = (float)UnitConverter.efs(shape.ExtrusionBackDepth);
		this.extrusionSkewAngle = (float)UnitConverter.efn(shape.ExtrusionSkewAngle);
		SizeF sizeF = context.xpr();
		// The origin is the box center plus a fraction of the width and height: with width 100 and
		// efn giving 0.5 for ViewpointOriginX, x becomes 50 + 50 = 100, the right edge.
		this.viewpointOrigin = new PointF(sizeF.Width / 2f + sizeF.Width * (float)UnitConverter.efn(shape.ViewpointOriginX), sizeF.Height / 2f + sizeF.Height * (float)UnitConverter.efn(shape.ViewpointOriginY));
		this.viewpointX = (float)UnitConverter.efs(shape.ViewpointX);
		this.viewpointY = (float)UnitConverter.efs(shape.ViewpointY);
		this.viewpointZ = (float)UnitConverter.efs(shape.ViewpointZ);
		// Only the X angle is negated before conversion, so it turns the opposite way to the value
		// stored on the shape, while Y keeps its sign.
		this.rotationX = (float)UnitConverter.efn(-shape.TDRotationAngleX);
		this.rotationY = (float)UnitConverter.efn(shape.TDRotationAngleY);
		// Always the box center, and unaffected by the viewpoint origin offsets above.
		this.rotationCenter = new PointF(sizeF.Width / 2f, sizeF.Height / 2f);
	}

	internal float ExtrusionForeDepth
	{
		get
		{
			return this.extrusionForeDepth;
		}
		set
		{
			this.extrusionForeDepth = value;
		}
	}

	internal float ExtrusionBackDepth
	{
		get
		{
			return this.extrusionBackDepth;
		}
		set
		{
			this.extrusionBackDepth = value;
		}
	}

	internal float ExtrusionSkewAngle
	{
		get
		{
			return this.extrusionSkewAngle;
		}
		set
		{
			this.extrusionSkewAngle = value;
		}
	}

	internal PointF ViewpointOrigin
	{
		get
		{
			return this.viewpointOrigin;
		}
		set
		{
			this.viewpointOrigin = value;
		}
	}

	internal float ViewpointX
	{
		get
		{
			return this.viewpointX;
		}
		set
		{
			this.viewpointX = value;
		}
	}

	internal float ViewpointY
	{
		get
		{
			return this.viewpointY;
		}
		set
		{
			this.viewpointY = value;
		}
	}

	internal float ViewpointZ
	{
		get
		{
			return this.viewpointZ;
		}
		set
		{
			this.viewpointZ = value;
		}
	}

	internal float RotationX
	{
		get
		{
			return this.rotationX;
		}
		set
		{
			this.rotationX = value;
		}
	}

	internal float RotationY
	{
		get
		{
			return this.rotationY;
		}
		set
		{
			this.rotationY = value;
		}
	}

	internal PointF RotationCenter
	{
		get
		{
			return this.rotationCenter;
		}
		set
		{
			this.rotationCenter = value;
		}
	}

	private float extrusionForeDepth;

	private float extrusionBackDepth;

	private float extrusionSkewAngle;

	private PointF viewpointOrigin;

	private float viewpointX;

	private float viewpointY;

	private float viewpointZ;

	private float rotationX;

	private float rotationY;

	private PointF rotationCenter;
}
