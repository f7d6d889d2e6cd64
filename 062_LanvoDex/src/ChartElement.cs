/*
 * A mutable holder for one drawable chart element. The owner, reader context and shape style are
 * fixed at construction. Fill, bounds, margin, spacing, padding and layout are plain settable
 * fields with no checks. Palette and Theme are not cached and are read from the reader context on
 * each access.
 */
using System.Drawing;

internal class ChartElement
{
	private readonly IProviderSource owner;

	private readonly ReaderContext readerContext;

	/// <summary>
	/// Stored only through the constructor's third parameter and exposed again as Context.
	/// </summary>
	private readonly ShapeStyle context;

	private ShapeFill fill;

	private RectangleF bounds;

	private double margin;

	private double spacing;

	private double padding;

	private PathGeometry2 layout;

	public ChartElement(IProviderSource owner, ReaderContext readerContext, ShapeStyle context)
	{
		this.context = context;
		this.owner = owner;
		this.readerContext = readerContext;
	}

	public ConversionOptions Palette
	{
		get
		{
			// Palette returns the reader context's Data, so it reflects that object at the time of
			// each read.
			return readerContext.Data;
		}
	}

	public IProviderSource Owner
	{
		get
		{
			return owner;
		}
	}

	public ThemeResolver Theme
	{
		get
		{
			return readerContext.ThemeResolver;
		}
	}

	public ShapeFill Fill
	{
		get
		{
			return fill;
		}
		set
		{
			fill = value;
		}
	}

	public RectangleF Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}

	public double Margin
	{
		get
		{
			return margin;
		}
		set
		{
			margin = value;
		}
	}

	public double Spacing
	{
		get
		{
			return spacing;
		}
		set
		{
			spacing = value;
		}
	}

	public double Padding
	{
		get
		{
			return padding;
		}
		set
		{
			padding = value;
		}
	}

	public PathGeometry2 Layout
	{
		get
		{
			return layout;
		}
		set
		{
			layout = value;
		}
	}

	public ShapeStyle Context
	{
		get
		{
			return context;
		}
	}
}
