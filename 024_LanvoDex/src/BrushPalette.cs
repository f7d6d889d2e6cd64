/*
 * Joins a hatch style with separate stroke and fill brushes into one brush. To draw, it resolves
 * each brush's colour against the context's bounds and graphics state, then builds a Composite
 * from the hatch, stroke and fill. Cloning copies both brushes, and combining passes the argument
 * to each.
 */
using System.Drawing.Drawing2D;

internal class BrushPalette : BrushBase, IBrush
{
	private HatchStyle hatch;

	private Brush fillBrush;

	private Brush strokeBrush;

	public HatchStyle Hatch
	{
		get
		{
			return hatch;
		}
		set
		{
			hatch = value;
		}
	}

	public Brush FillBrush
	{
		get
		{
			// A null brush, whether never set or assigned null, is replaced by a new BrushImpl on
			// the next read.
			if (fillBrush == null)
			{
				fillBrush = new BrushImpl();
			}
			return fillBrush;
		}
		set
		{
			fillBrush = value;
		}
	}

	public Brush StrokeBrush
	{
		get
		{
			if (strokeBrush == null)
			{
				strokeBrush = new BrushImpl();
			}
			return strokeBrush;
		}
		set
		{
			strokeBrush = value;
		}
	}

	public override BrushResult CreateBlend(DrawContext A_0)
	{
		Color stroke = GetStrokeColor(A_0);
		Color fill = GetFillColor(A_0);
		Composite composite = new Composite(Hatch, stroke, fill);
		return composite;
	}

	private Color GetStrokeColor(DrawContext A_0)
	{
		return StrokeBrush.ResolveColor(A_0.GetBounds(), A_0.GetGraphicsState());
	}

	private Color GetFillColor(DrawContext A_0)
	{
		return FillBrush.ResolveColor(A_0.GetBounds(), A_0.GetGraphicsState());
	}

	public override void Combine(Brush A_0)
	{
		StrokeBrush.Combine(A_0);
		FillBrush.Combine(A_0);
	}

	/// <summary>
	/// This goes through the getters, so a missing brush is created here before it is cloned.
	/// </summary>
	public override BrushBase Clone()
	{
		BrushPalette palette = new BrushPalette();
		palette.Hatch = Hatch;
		palette.FillBrush = FillBrush.Clone();
		palette.StrokeBrush = StrokeBrush.Clone();
		return palette;
	}

	public override Color ToForeground(DrawContext A_0)
	{
		Color color = GetStrokeColor(A_0);
		return color;
	}
}
