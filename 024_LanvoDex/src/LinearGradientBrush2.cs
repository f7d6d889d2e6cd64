using System;
using System.Drawing;

/// <summary>
/// Linear Gradient Brush Core
/// </summary>
internal class LinearGradientBrush2 : BrushBase
{
	#region Fields

	/// <summary>
	/// The bounds of the linear gradient.
	/// </summary>
	private RectangleF bounds = RectangleF.Empty;

	private double angle;

	private bool centered;

	/// <summary>
	/// The starting color of the gradient.
	/// </summary>
	private ArgbColor target = ArgbColor.abhb;

	/// <summary>
	/// The ending color of the gradient.
	/// </summary>
	private ArgbColor final = ArgbColor.abhb;

	/// <summary>
	/// The starting point of the linear gradient.
	/// </summary>
	private PointF start = PointF.Empty;

	/// <summary>
	/// The ending point of the linear gradient.
	/// </summary>
	private PointF stop = PointF.Empty;

    #endregion

    #region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="LinearGradientBrush2"/> class.
	/// </summary>
	/// <param name="bounds">
	/// The bounds of the linear gradient.
	/// </param>
	/// <param name="endColor">
	/// The ending color of the gradient.
	/// </param>
	/// <param name="startColor">
	/// The starting color of the gradient.
	/// </param>
	public LinearGradientBrush2(RectangleF bounds, ArgbColor endColor, ArgbColor startColor) : base(LanvoDex.General.Paper.Drawing.PsBrushType.LinearGradient)
    {
		this.Bounds = bounds;
		this.EndColor = endColor;
		this.StartColor = startColor;
		this.start = bounds.Location;
		this.stop = new PointF(bounds.Right, bounds.Bottom);

    }

	/// <summary>
	/// Initializes a new instance of the <see cref="LinearGradientBrush2"/> class.
	/// </summary>
	/// <param name="start">
	/// The starting point of the linear gradient.
	/// </param>
	/// <param name="stop">
	/// The ending point of the linear gradient.
	/// </param>
	/// <param name="endColor">
	/// The ending color of the gradient.
	/// </param>
	/// <param name="startColor">
	/// The starting color of the gradient.
	/// </param>
	public LinearGradientBrush2(PointF start, PointF stop, ArgbColor endColor, ArgbColor startColor) : base(LanvoDex.General.Paper.Drawing.PsBrushType.LinearGradient)
	{
		this.EndColor = endColor;
		this.StartColor = startColor;
		this.start = start;
		this.stop = stop;

	}

	/// <summary>
	/// Initializes a new instance of the <see cref="LinearGradientBrush2"/> class.
	/// </summary>
	/// <param name="bounds">
	/// The bounds of this brush.
	/// </param>
	public LinearGradientBrush2(RectangleF bounds) : this(bounds, ArgbColor.abhb, ArgbColor.abhb)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="LinearGradientBrush2"/> class.
	/// </summary>
	/// <param name="bounds">
	/// The bounds of this brush.
	/// </param>
	/// <param name="angle">
	/// The angle of the linear gradient.
	/// </param>
	/// <param name="centered">
	/// Indicates whether the gradient is centered.
	/// </param>
	public LinearGradientBrush2(RectangleF bounds, double angle, bool centered) : this(bounds, ArgbColor.abhb, ArgbColor.abhb)
	{
		this.Angle = angle;
		this.IsCentered = centered;
	}
	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets the bounding rectangle of this <see cref="LinearGradientBrush2"/> object.
	/// </summary>
	public RectangleF Bounds
	{
		get { return this.bounds; }
		set { this.bounds = value; }
	}

	/// <summary>
	/// Gets or sets the ending color of this <see cref="LinearGradientBrush2"/> object.
	/// </summary>
	public ArgbColor EndColor
	{
		get { return this.final; }
		set
		{
			//  The color does not allow for null.
			int cursor = 10;
			if (ArgbColor.AreEqual(value, null))
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", cursor));
			}

			this.final = value;
		}
	}

	/// <summary>
	/// Gets or sets the starting color of this <see cref="LinearGradientBrush2"/> object.
	/// </summary>
	public ArgbColor StartColor
	{
		get { return this.target; }
		set
		{
			//  The color does not allow for null.
			int key = 14;

			if (ArgbColor.AreEqual(value, null))
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
			}

			this.target = value;
		}
	}

	/// <summary>
	/// Gets the starting point used by this <see cref="LinearGradientBrush2"/> object.
	/// </summary>
	public PointF StartPoint
	{
		get { return this.start; }
	}

	/// <summary>
	/// Gets the ending point used by this <see cref="LinearGradientBrush2"/> object.
	/// </summary>
	public PointF EndPoint
	{
		get { return this.stop; }
	}

	/// <summary>
	/// Gets or sets a value indicating whether the gradient is centered
	/// </summary>
	public bool IsCentered
	{
		get { return this.centered; }
		set { this.centered = value; }
	}

	/// <summary>
	/// Gets or sets the angle of the gradient.
	/// </summary>
	public double Angle
	{
		get { return this.angle; }
		set { this.angle = value; }
	}
	#endregion
}
