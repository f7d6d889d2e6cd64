/*
 * Holds the graphics state for one shape. The parent container, parse context and render context
 * are fixed when the object is built. The bounds, shape style, margins, rotation and default
 * format are plain values that callers set and read with no checks. The layout and theme resolver
 * are read from the parse context on each call, not stored here.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using System.Drawing;
using System.Runtime.CompilerServices;

internal partial class GraphicsStateStore
{
	private readonly IProvider parentContainer;

	private readonly ParseContext parseContext;

	private readonly RenderContext3 context;

	private RectangleF bounds;

	private IColorFilter shapeStyle;

	private double marginLeft;

	private double marginTop;

	private double rotationAngle;

	/// <summary>
	/// The constructor only stores its three arguments; the other state stays at its default values
	/// until the setters are called.
	/// </summary>
	public GraphicsStateStore(IProvider container, ParseContext parse, RenderContext3 renderContext)
	{
		context = renderContext;
		parentContainer = container;
		parseContext = parse;
	}

	[SpecialName]
	public LayoutInfo GetSourceLayout()
	{
		return parseContext.GetLayout();
	}

	[SpecialName]
	public IProvider GetParentContainer()
	{
		return parentContainer;
	}

	[SpecialName]
	public IThemeResolver GetSourceStyle()
	{
		return parseContext.GetThemeResolver();
	}

	[SpecialName]
	public IColorFilter GetShapeStyle()
	{
		return shapeStyle;
	}

	[SpecialName]
	public void SetShapeStyle(IColorFilter value)
	{
		shapeStyle = value;
	}

	[SpecialName]
	public RectangleF GetBounds()
	{
		return bounds;
	}

	[SpecialName]
	public void SetBounds(RectangleF value)
	{
		bounds = value;
	}

	[SpecialName]
	public double GetMarginLeft()
	{
		return marginLeft;
	}

	[SpecialName]
	public void SetMarginLeft(double value)
	{
		marginLeft = value;
	}

	[SpecialName]
	public double GetMarginTop()
	{
		return marginTop;
	}

	[SpecialName]
	public void SetMarginTop(double value)
	{
		marginTop = value;
	}

	[SpecialName]
	public double GetRotationAngle()
	{
		return rotationAngle;
	}

	[SpecialName]
	public void SetRotationAngle(double value)
	{
		rotationAngle = value;
	}

	[SpecialName]
	public AxisShapeGroup GetDefaultFormat()
	{
		return defaultFormat;
	}

	[SpecialName]
	public void SetDefaultFormat(AxisShapeGroup value)
	{
		defaultFormat = value;
	}

	[SpecialName]
	public RenderContext3 GetContext()
	{
		return context;
	}
}
