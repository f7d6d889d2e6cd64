/*
 * Holds one chart's name, display settings and item list, and turns them into renderable content.
 * The style, options and layout objects are created on first access, so their getters never return
 * null. Render pushes the resolved layout onto the metrics' transform stack, then builds a render
 * context and hands this element and that context to PlotLayout.
 */
using System.Collections;

internal class ChartElement : ElementBase
{
	private readonly string name;

	private readonly ArrayList items = new ArrayList();

	private AxisGroup style;

	private int level = 2;

	private Element2 layout;

	private ChartOptions options;

	private FrameInfo frame;

	private bool visible;

	private string title;

	private string caption;

	private ParentNode3 parent;

	private BorderStyle3 border;

	private bool highlighted;

	private string footer;

	internal ChartElement(string name)
	{
		this.name = name;
	}

	internal string Name()
	{
		return name;
	}

	internal FrameInfo Frame()
	{
		return frame;
	}

	internal void SetFrame(FrameInfo value)
	{
		frame = value;
	}

	internal bool IsVisible()
	{
		return visible;
	}

	internal void SetIsVisible(bool value)
	{
		visible = value;
	}

	internal string Title()
	{
		return title;
	}

	internal void SetTitle(string value)
	{
		title = value;
	}

	internal string Caption()
	{
		return caption;
	}

	internal void SetCaption(string value)
	{
		caption = value;
	}

	internal ParentNode3 Parent()
	{
		return parent;
	}

	internal void SetParent(ParentNode3 value)
	{
		parent = value;
	}

	internal BorderStyle3 Border()
	{
		return border;
	}

	internal void SetBorder(BorderStyle3 value)
	{
		border = value;
	}

	internal bool Highlighted()
	{
		return highlighted;
	}

	internal void SetHighlighted(bool value)
	{
		highlighted = value;
	}

	/// <summary>
	/// Created on the first call and reused afterwards, so changes made through the returned object
	/// persist on this element.
	/// </summary>
	internal AxisGroup Style()
	{
		if (style == null)
		{
			style = new AxisGroup();
		}
		return style;
	}

	internal int Level()
	{
		return level;
	}

	/// <summary>
	/// Values outside 1 to 48 are ignored without error and keep the previous level, which starts
	/// at 2; for example, 0 or 49 changes nothing.
	/// </summary>
	internal void SetLevel(int value)
	{
		if (1 <= value && value <= 48)
		{
			level = value;
		}
	}

	internal ChartOptions Options()
	{
		if (options == null)
		{
			options = new ChartOptions();
		}
		return options;
	}

	internal string Footer()
	{
		return footer;
	}

	internal void SetFooter(string value)
	{
		footer = value;
	}

	internal ArrayList Items()
	{
		return items;
	}

	/// <summary>
	/// Each call pushes the same cached layout object, because ResolveLayout creates it once and
	/// then returns it again.
	/// </summary>
	public override ContentElement Render(FontMetrics2 metrics)
	{
		metrics.Transforms().Push(ResolveLayout());
		RenderContext3 context = new RenderContext3(this, metrics);
		return PlotLayout.Create(this, context);
	}

	public override Element2 ResolveLayout()
	{
		if (layout == null)
		{
			layout = new Element2();
		}
		return layout;
	}
}
