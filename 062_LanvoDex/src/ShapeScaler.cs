/*
 * Scales guide values from a shape's base size to a current size set by Move, and supplies pens
 * and brushes for the element. Move must run before Measure or Hit, because both scale factors
 * stay zero until then. Draw briefly swaps the element's Cache and Format to build a brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeScaler : IScalableShape
{
	private readonly ChartElement element;

	private readonly EffectBase brushFactory;

	private readonly EvaluationContext context;

	private readonly ActionValue penFactory;

	private readonly double baseHeight;

	private readonly double baseWidth;

	private double height;

	private double width;

	private double scaleX;

	private double scaleY;

	private bool visible;

	private PointF location = PointF.Empty;

	public ShapeScaler(double A_0, double A_1, ActionValue A_2, EffectBase A_3, ChartElement A_4, EvaluationContext A_5)
	{
		this.baseWidth = A_0;
		this.baseHeight = A_1;
		this.penFactory = A_2;
		this.brushFactory = A_3;
		this.element = A_4;
		this.context = A_5;
	}

	public double Brush()
	{
		return this.width;
	}

	public double CurrentHeight()
	{
		return this.height;
	}

	public ChartElement Shape()
	{
		return this.element;
	}

	public void Move(double A_0, double A_1)
	{
		// -1 means keep the base size; any other value, even zero, is used as given.
		if (A_0 == -1.0)
		{
			this.width = this.baseWidth;
		}
		else
		{
			this.width = A_0;
		}
		if (A_1 == -1.0)
		{
			this.height = this.baseHeight;
		}
		else
		{
			this.height = A_1;
		}
		// Ratio of base size to current size: for example, a base of 21600 over a width of 100
		// gives 216. A size of zero or less gives 0.
		this.scaleX = ((this.Brush() > 0.0) ? (this.Location() / this.Brush()) : 0.0);
		this.scaleY = ((this.CurrentHeight() > 0.0) ? (this.Scale() / this.CurrentHeight()) : 0.0);
		this.SetLocation(PointF.Empty);
	}

	public PointF Hit(GuidePoint A_0)
	{
		return new PointF((float)this.Measure(A_0.X(), true), (float)this.Measure(A_0.Y(), false));
	}

	public double Measure(NamedAction A_0, bool A_1)
	{
		// Math.Round uses round-half-to-even by default, so 2.5 becomes 2.
		return Math.Round(A_0.Measure(this.Style()) * (A_1 ? this.scaleX : this.scaleY));
	}

	public PsPen Rotation()
	{
		PsPen pen = this.penFactory.CreatePen(this.Shape());
		if (this.IsVisible() && pen != null)
		{
			// The pen is aligned outside the path only when the visible flag is set.
			pen.SetAlignment(PenAlignment.Outset);
		}
		return pen;
	}

	PsPen IScalableShape.Brush()
	{
		return this.Rotation();
	}

	public PsBrush Draw(ShapeFill A_0, PsPath A_1)
	{
		ShapeFill previousFill = this.Shape().Cache;
		PsPath previousLayout = this.Shape().Format;
		try
		{
			this.Shape().Cache = A_0;
			this.Shape().Format = A_1;
			return this.brushFactory.GetDefault(this.Shape());
		}
		finally
		{
			// Restored in finally, so the element keeps its own fill and path even when GetDefault
			// throws.
			this.Shape().Cache = previousFill;
			this.Shape().Format = previousLayout;
		}
	}

	public double Location()
	{
		return this.baseWidth;
	}

	/// <summary>
	/// The interface's Scale and Rotation return the base width and base height.
	/// </summary>
	double IScalableShape.Scale()
	{
		return this.Location();
	}

	public double Scale()
	{
		return this.baseHeight;
	}

	double IScalableShape.Rotation()
	{
		return this.Scale();
	}

	public PointF Location2()
	{
		return this.location;
	}

	PointF IScalableShape.Location()
	{
		return this.Location2();
	}

	public void SetLocation(PointF A_0)
	{
		this.location = A_0;
	}

	public EvaluationContext Style()
	{
		return this.context;
	}

	public bool IsVisible()
	{
		return this.visible;
	}

	public void SetVisible(bool A_0)
	{
		this.visible = A_0;
	}
}
