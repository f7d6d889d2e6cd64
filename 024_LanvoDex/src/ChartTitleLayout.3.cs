/*
 * Builds the chart title's visual and places it inside the title area. The constructor first works
 * out the area from the given bounds and the title model, then creates an empty visual element,
 * and then runs CreateTitle. CreateTitle measures the text as an AxisLabel with a width limit,
 * stores the resulting size, and calls PositionTitle. PositionTitle puts a new parent group at a
 * spot in the area chosen by the title position. Attach adds the element to the canvas, and
 * PlaceAt can move its group later. If no label is created, titleWidth and titleHeight stay 0.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System.Drawing;
using System.Runtime.CompilerServices;

internal partial class ChartTitleLayout
{
	private float titleWidth;

	private float titleHeight;

	private readonly ChartModel chart;

	private readonly RenderOptions options;

	private RectangleF area;

	internal ChartTitleLayout(ChartModel chartModel, RenderOptions renderOptions, RectangleF bounds)
	{
		options = renderOptions;
		chart = chartModel;
		// The chart must be assigned before this line, because GetTitleModel reads it; the area
		// must exist before CreateTitle, which reads it.
		area = ChartMath.GetTitleArea(bounds, GetTitleModel(), options);
		element = new VisualElement();
		CreateTitle();
	}

	internal void Attach()
	{
		options.GetCanvas().Add(element);
	}

	internal void PlaceAt(float x, float y)
	{
		// When no title was built, PositionTitle never ran, so a parent group is created here
		// before its location is set.
		if (ElementGroup.AreEqual(element.Parent(), null))
		{
			element.Parent(new ElementGroup());
		}
		element.Parent().SetLocation(x, y);
	}

	private void CreateTitle()
	{
		// The method stops early if there are no title options or the title is deleted; it also
		// stops when there is no text after EnsureTitle.
		if (GetTitleOptions() == null || chart.IsTitleDeleted())
		{
			return;
		}
		chart.EnsureTitle();
		if (GetTitleOptions().GetTitleText() == null)
		{
			return;
		}
		float maxWidth;
		// Only Top and Bottom titles take the full area width; the others are limited to a fifth
		// of the page width plus two margins, so a 500-wide page with margin 5 gives 100 + 10 =
		// 110.
		if (IsHorizontal())
		{
			maxWidth = area.Width;
		}
		else
		{
			SizeF sizeF = options.GetPageSize();
			maxWidth = sizeF.Width / 5f + 2f * options.GetSettings().TitleMargin;
		}
		double rotation = GetTextRotation();
		// Text turned near ±90 or ±270 degrees runs vertically, so the area height replaces any
		// width limit chosen above.
		if (ByteConverter.AreClose(rotation, 90.0) || ByteConverter.AreClose(rotation, -90.0) || ByteConverter.AreClose(rotation, 270.0) || ByteConverter.AreClose(rotation, -270.0))
		{
			maxWidth = area.Height;
		}
		AxisLabel label = AxisLabel.Create(GetTitleOptions().GetTitleText(), GetTitleOptions().GetTextBody(), GetTitleOptions().GetTitleLayout(), CreateTextRuns(), options.GetSettings().GetTitleStyle().GetTextFormat(), maxWidth, options, options.GetSettings().GetChartElement(), true);
		titleWidth = label.GetBounds().Size.Width;
		// The height adds a margin above and below, but the width adds none.
		titleHeight = label.GetBounds().Size.Height + 2f * options.GetSettings().TitleMargin;
		element.Add(label.GetElement());
		PositionTitle();
	}

	private double GetTextRotation()
	{
		if (GetTitleOptions() == null)
		{
			return 0.0;
		}
		// Without title text, or with the default overlay, the rotation comes from the text body.
		// Otherwise the body properties are first copied into the rich text, which changes it.
		if (GetTitleOptions().GetTitleText() == null || GetTitleOptions().GetTitleText().GetOverlay() == default(TitleOverlay))
		{
			return GetTitleOptions().GetTextBody().GetBodyProperties().GetRotation().ToDegrees();
		}
		GetTitleOptions().GetTitleText().GetRichText().GetBodyProperties().CopyFrom(GetTitleOptions().GetTextBody().GetBodyProperties());
		return GetTitleOptions().GetTitleText().GetRichText().GetBodyProperties().GetRotation().ToDegrees();
	}

	[SpecialName]
	internal float GetTitleWidth()
	{
		return titleWidth;
	}

	[SpecialName]
	internal float GetTitleHeight()
	{
		return titleHeight;
	}

	[SpecialName]
	internal bool HasTitle()
	{
		if (GetTitleOptions() != null)
		{
			return GetTitleOptions().IsTitleVisible();
		}
		return false;
	}

	[SpecialName]
	internal TitlePosition GetTitlePosition()
	{
		return chart.GetTitlePosition();
	}

	[SpecialName]
	private TitleModel GetTitleModel()
	{
		if (GetTitleOptions() == null)
		{
			return null;
		}
		return GetTitleOptions().GetTitle();
	}

	[SpecialName]
	private AxisOptionsBase GetTitleOptions()
	{
		return chart.GetTitleOptions();
	}

	[SpecialName]
	private bool IsHorizontal()
	{
		if (GetTitlePosition() != TitlePosition.Top)
		{
			return GetTitlePosition() == TitlePosition.Bottom;
		}
		return true;
	}

	private TextRunCollection CreateTextRuns()
	{
		TextRunCollection runs = new TextRunCollection();
		runs.SetFont(options.GetSettings().GetTitleStyle().GetFontName());
		// The font always comes from the title style. With no chart text properties, the run style
		// comes from the title style. With text properties and a default size, StyleOptions(1800)
		// is used; otherwise no style is set.
		if (!chart.HasTextProperties())
		{
			runs.SetStyle(options.GetSettings().GetTitleStyle().GetRunStyle().GetStyleOptions());
		}
		else if (options.GetSettings().GetTitleStyle().UsesDefaultSize())
		{
			runs.SetStyle(new StyleOptions(1800));
		}
		return runs;
	}

	private void PositionTitle()
	{
		// The parent group is replaced every time. A missing title model puts the group at the
		// area origin.
		element.Parent(new ElementGroup());
		if (GetTitleModel() == null)
		{
			element.Parent().SetLocation(area.X, area.Y);
			return;
		}
		TitlePosition titlePosition = GetTitlePosition();
		switch (titlePosition)
		{
		case TitlePosition.Top:
			// The title is centred across the area: with X 0, width 400 and a title 100 wide, x =
			// 150.
			element.Parent().SetLocation(area.X + (area.Width - GetTitleWidth()) / 2f, area.Y);
			break;
		case TitlePosition.Bottom:
			element.Parent().SetLocation(area.X + (area.Width - GetTitleWidth()) / 2f, area.Y + area.Height - GetTitleHeight());
			break;
		case TitlePosition.Left:
			element.Parent().SetLocation(area.X, area.Y + (area.Height - GetTitleHeight()) / 2f);
			break;
		case TitlePosition.Right:
			element.Parent().SetLocation(area.X + area.Width - GetTitleWidth(), area.Y + (area.Height - GetTitleHeight()) / 2f);
			break;
		case TitlePosition.TopRight:
			element.Parent().SetLocation(area.X + (area.Width - GetTitleWidth()), area.Y);
			break;
		case TitlePosition.BottomRight:
			element.Parent().SetLocation(area.X + (area.Width - GetTitleWidth()), area.Y + area.Height - GetTitleHeight());
			break;
		case TitlePosition.LeftTop:
			element.Parent().SetLocation(area.X, area.Y);
			break;
		case TitlePosition.RightTop:
			element.Parent().SetLocation(area.X + area.Width - GetTitleWidth(), area.Y);
			break;
		}
	}
}
