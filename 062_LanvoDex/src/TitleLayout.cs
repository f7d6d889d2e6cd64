/*
 * Lays out a chart title. The constructor resolves the title's rectangle from the given area and
 * any manual layout, then builds the text shape and positions it. Build measures the text against
 * a maximum width, records Width and Height, and adds the shape to a node. PlaceNode then sets
 * that node's translation. A caller must call AddToScene to attach the node to the current chart
 * state, and can shift it further with DrawAt.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class TitleLayout
{
	private readonly ChartContext2 context;

	private readonly DocumentNode node;

	private readonly ChartItem title;

	private float height;

	private RectangleF bounds;

	private float width;

	internal TitleLayout(ChartItem title, ChartContext2 context, RectangleF area)
	{
		this.context = context;
		this.title = title;
		// The bounds must be resolved before Build runs, because Build and PlaceNode both read
		// them.
		bounds = ChartLayoutHelper.ResolveRectangle(area, ManualLayout, this.context);
		node = new DocumentNode();
		Build();
	}

	internal float Width
	{
		get
		{
			return width;
		}
	}

	internal float Height
	{
		get
		{
			return height;
		}
	}

	internal bool HasTitle
	{
		get
		{
			if (Sheet != null)
			{
				return Sheet.IsVisible();
			}
			return false;
		}
	}

	internal TitlePosition Position
	{
		get
		{
			return title.Position();
		}
	}

	private LayoutSettings ManualLayout
	{
		get
		{
			if (Sheet == null)
			{
				return null;
			}
			return Sheet.Layout();
		}
	}

	private ChartSheet Sheet
	{
		get
		{
			return title.Sheet();
		}
	}

	private bool IsHorizontal
	{
		get
		{
			if (Position != TitlePosition.Top)
			{
				return Position == TitlePosition.Bottom;
			}
			return true;
		}
	}

	internal void AddToScene()
	{
		context.CurrentState.Add3((SceneElement)node);
	}

	internal void DrawAt(float x, float y)
	{
		// A new transform is created only when the node has none; otherwise the existing one is
		// translated, so the offset adds to the placement from PlaceNode.
		if (TransformMatrix.AreEqual(node.GetParent(), null))
		{
			node.SetParent(new TransformMatrix());
		}
		node.GetParent().Translate(x, y);
	}

	private void Build()
	{
		// Each early return leaves Width and Height at zero and the node empty.
		if (Sheet == null)
		{
			return;
		}
		if (title.IsDeleted())
		{
			return;
		}
		title.EnsureText();
		if (Sheet.TextBody() == null)
		{
			return;
		}
		float num;
		// Top and bottom titles may use the full bounds width. Side titles are limited to a fifth
		// of the plot width plus two spacings: with a plot width of 500 and a spacing of 5, that
		// gives 100 + 10 = 110.
		if (IsHorizontal)
		{
			num = bounds.Width;
		}
		else
		{
			SizeF size = context.PlotSize;
			num = size.Width / 5f + 2f * context.StyleResolver.Spacing;
		}
		float maxWidth = num;
		PlacedShape placedShape = PlacedShape.Create(Sheet.TextBody(), Sheet.TextFormat(), Sheet.ShapeProperties(), CreateRunProperties(), maxWidth, context, (ThemedShapeBase)context.StyleResolver.Theme(), true);
		width = placedShape.Bounds.Size.Width;
		// Height includes one spacing above and one below the text, but Width does not.
		height = placedShape.Bounds.Size.Height + 2f * context.StyleResolver.Spacing;
		node.Add3((SceneElement)placedShape.Shape);
		PlaceNode();
	}

	private RunProperties CreateRunProperties()
	{
		RunProperties runProperties = new RunProperties();
		runProperties.CopyFrom(context.StyleResolver.TextStyle().BaseProperties());
		// Without auto text, the default text size is used; with auto text and title sizing, a
		// fixed Percent(1800) is used; otherwise the copied base size stays.
		if (!title.HasAutoText())
		{
			runProperties.FontSize = context.StyleResolver.TextStyle().DefaultProperties().FontSize;
		}
		else if (context.StyleResolver.TextStyle().UsesTitleSize())
		{
			runProperties.FontSize = new Percent(1800);
		}
		return runProperties;
	}

	private void PlaceNode()
	{
		node.SetParent(new TransformMatrix());
		// A manual layout places the node at the resolved bounds origin and ignores Position.
		if (ManualLayout != null)
		{
			node.GetParent().Translate(bounds.X, bounds.Y);
			return;
		}
		switch (Position)
		{
		case TitlePosition.Top:
			// Centered horizontally: with X = 0, a bounds width of 400 and a title width of 100, x
			// = 0 + (400 - 100) / 2 = 150.
			node.GetParent().Translate(bounds.X + (bounds.Width - Width) / 2f, bounds.Y);
			break;
		case TitlePosition.Bottom:
			// Bottom titles are aligned so their full Height, spacing included, ends at the bottom
			// edge of the bounds.
			node.GetParent().Translate(bounds.X + (bounds.Width - Width) / 2f, bounds.Y + bounds.Height - Height);
			break;
		case TitlePosition.Left:
			node.GetParent().Translate(bounds.X, bounds.Y + (bounds.Height - Height) / 2f);
			break;
		case TitlePosition.Right:
			// Right titles end flush at the right edge of the bounds and are centered vertically.
			node.GetParent().Translate(bounds.X + bounds.Width - Width, bounds.Y + (bounds.Height - Height) / 2f);
			break;
		}
	}
}
