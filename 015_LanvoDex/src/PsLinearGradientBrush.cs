/*
 * Describes a linear gradient fill either by a bounding rectangle, optionally with an angle and a
 * scalable flag, or by explicit start and end points, together with start and end colors.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing;

internal class PsLinearGradientBrush : PsBrush
{
	private bool isAngleScalable;
	private double angle;
	private PsColor endColor = PsColor.Empty;
	private RectangleF bounds = RectangleF.Empty;
	private PsColor startColor = PsColor.Empty;
	private PointF startPoint = PointF.Empty;
	private PointF endPoint = PointF.Empty;

	/// <summary>
	/// StartPoint and EndPoint stay empty in this mode.
	/// </summary>
	public PsLinearGradientBrush(RectangleF bounds, PsColor startColor, PsColor endColor) : base(PsBrushType.LinearGradient)
	{
		Bounds = bounds;
		StartColor = startColor;
		EndColor = endColor;
	}

	/// <summary>
	/// Bounds stays empty here, and this is the only way to set the points, since StartPoint and
	/// EndPoint have no setter.
	/// </summary>
	public PsLinearGradientBrush(PointF startPoint, PointF endPoint, PsColor startColor, PsColor endColor) : base(PsBrushType.LinearGradient)
	{
		StartColor = startColor;
		EndColor = endColor;
		this.startPoint = startPoint;
		this.endPoint = endPoint;
	}

	public PsLinearGradientBrush(RectangleF bounds) : this(bounds, PsColor.Empty, PsColor.Empty)
	{
	}

	/// <summary>
	/// Colors start as PsColor.Empty and can be assigned later through the checked setters; Angle
	/// stays 0 in the other constructors.
	/// </summary>
	public PsLinearGradientBrush(RectangleF bounds, double angle, bool isAngleScalable) : this(bounds, PsColor.Empty, PsColor.Empty)
	{
		Angle = angle;
		IsAngleScalable = isAngleScalable;
	}

	public RectangleF Bounds
	{
		get { return bounds; }
		set { bounds = value; }
	}

	public PsColor StartColor
	{
		get { return startColor; }
		set
		{
			// Any value PsColor.AreEqual reports equal to null is rejected with
			// ArgumentNullException; EndColor keeps the same rule.
			if (PsColor.AreEqual(value, null))
			{
				throw new ArgumentNullException();
			}
			startColor = value;
		}
	}

	public PsColor EndColor
	{
		get { return endColor; }
		set
		{
			if (PsColor.AreEqual(value, null))
			{
				throw new ArgumentNullException();
			}
			endColor = value;
		}
	}

	public PointF StartPoint
	{
		get { return startPoint; }
	}

	public PointF EndPoint
	{
		get { return endPoint; }
	}

	public bool IsAngleScalable
	{
		get { return isAngleScalable; }
		set { isAngleScalable = value; }
	}

	public double Angle
	{
		get { return angle; }
		set { angle = value; }
	}
}
