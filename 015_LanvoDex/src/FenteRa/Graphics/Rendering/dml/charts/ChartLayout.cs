/*
 * Lays out and draws one chart by reserving space around a shrinking central rectangle. The four
 * margin fields are shared state: padding, then the chart title, the legend and the axis titles
 * each widen the margin on their side, and GetPlotRect always reads the current margins. Each
 * element is laid out against the rectangle left by those placed before it, and the plot area gets
 * whatever remains. Drawing then runs in this order: plot area, legend, chart title, axis titles
 * and user shapes.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

#pragma warning disable 1591
namespace FenteRa.Graphics.Rendering.dml.charts
{
	internal class ChartLayout
	{
		private readonly RenderingModule module;

		private readonly RenderContext context;

		private float bottomMargin;

		private TitleLayout chartTitle;

		private float leftMargin;

		private LegendLayout legend;

		private PlotAreaLayout plotArea;

		private float rightMargin;

		private float topMargin;

		private readonly ArrayList axisTitles = new ArrayList();

		/// <summary>
		/// Only Render creates instances, so every layout starts with all margins at zero.
		/// </summary>
		private ChartLayout(RenderingModule module, RenderContext context)
		{
			this.module = module;
			this.context = context;
		}

		/// <summary>
		/// Example: a width of 400 with margins of 10 and 60 leaves 330.
		/// </summary>
		private float PlotWidth
		{
			get
			{
				return context.ᜂ().Width - (leftMargin + rightMargin);
			}
		}

		private float PlotHeight
		{
			get
			{
				return context.ᜂ().Height - (topMargin + bottomMargin);
			}
		}

		internal static DrawingNode Render(RenderingModule module, RenderContext context)
		{
			ChartLayout layout = new ChartLayout(module, context);
			layout.Draw();
			// The result is taken from the context after Draw finishes, not from this layout.
			return context.ᜄ();
		}

		private void Draw()
		{
			// The module.ᜋ() value is passed in before anything is drawn, and the matching
			// parameterless call on the same chain runs last.
			context.ᜅ().ᜁ().ᜀ(module.ᜋ());
			// Runs before Arrange, while the margins are still zero, so the background covers the
			// full rectangle.
			DrawBackground();
			Arrange();
			plotArea.ᜆ();
			legend.ᜅ();
			chartTitle.ᜆ();
			foreach (TitleLayout title in axisTitles)
			{
				title.ᜆ();
			}
			DrawUserShapes();
			Complete();
			context.ᜅ().ᜁ().ᜀ();
		}

		private void Arrange()
		{
			// The frame is also built from the unpadded, full rectangle.
			AreaFrame frame = new AreaFrame();
			frame.ᜀ(RectangleShape.ᜂ(GetPlotRect()));
			context.ᜀ(frame);
			AddPadding();
			chartTitle = LayoutTitle((TitledElement)module.ᜉ());
			legend = LayoutLegend();
			LayoutAxisTitles();
			// The plot area is created last, so it receives the rectangle left after every margin
			// has been reserved.
			plotArea = new PlotAreaLayout(module.ᜉ().ᜈ(), context, GetPlotRect());
		}

		private void Complete()
		{
			context.ᜁ();
		}

		private void DrawUserShapes()
		{
			context.ᜅ().ᜁ().ᜀ(module.ᜌ());
			ShapeRenderer renderer = new ShapeRenderer(context.ᜅ());
			foreach (UserShape shape in module.ᜀ())
			{
				context.ᜄ().ᜁ(shape.ᜀ().ᜀ(renderer));
			}
			context.ᜅ().ᜁ().ᜀ();
		}

		private TitleLayout LayoutTitle(TitledElement element)
		{
			TitleLayout title = new TitleLayout(element, context, GetPlotRect());
			// No space is reserved when ᜈ() is true or ᜇ() is not positive; the negated comparison
			// also treats NaN as not positive.
			if (title.ᜈ())
			{
				return title;
			}
			if (!(title.ᜇ() > 0f))
			{
				return title;
			}
			// Example: with ᜇ() at 20 and ipg at 5, a Top title grows topMargin by 25.
			TitlePosition titlePosition = title.ᜊ();
			switch (titlePosition)
			{
			case TitlePosition.Top:
				topMargin += title.ᜇ() + context.ᜃ().ipg;
				break;
			case TitlePosition.Bottom:
				bottomMargin += title.ᜇ() + context.ᜃ().ipg;
				break;
			case TitlePosition.Left:
				leftMargin += title.ᜉ() + context.ᜃ().ipg;
				break;
			case TitlePosition.Right:
				rightMargin += title.ᜉ() + context.ᜃ().ipg;
				break;
			}
			return title;
		}

		private void LayoutAxisTitles()
		{
			ArrayList shiftedAxes = new ArrayList();
			ArrayList otherAxes = new ArrayList();
			foreach (DictionaryEntry entry in module.ᜉ().ᜈ().ᜄ())
			{
				AxisElement axis = (AxisElement)entry.Value;
				if (axis.ᜑ())
				{
					shiftedAxes.Add(axis);
				}
				else
				{
					otherAxes.Add(axis);
				}
			}
			ArrayList shiftedTitles = new ArrayList();
			foreach (AxisElement axis in shiftedAxes)
			{
				shiftedTitles.Add(LayoutTitle((TitledElement)axis));
			}
			// The top and bottom margins are saved before the other axes reserve space.
			float top = topMargin;
			float bottom = bottomMargin;
			foreach (AxisElement axis in otherAxes)
			{
				axisTitles.Add(LayoutTitle((TitledElement)axis));
			}
			// Example: if the other axes grow the top margin by 25 and the bottom margin by 10,
			// the offset is 15.
			float offset = topMargin - top - (bottomMargin - bottom);
			foreach (TitleLayout title in shiftedTitles)
			{
				// The shifted titles were laid out before the other axes' space existed, so they
				// are moved vertically by the net growth afterwards.
				title.ᜀ(0f, offset);
				axisTitles.Add(title);
			}
		}

		private LegendLayout LayoutLegend()
		{
			LegendLayout legendLayout = new LegendLayout(module, context, GetPlotRect());
			if (legendLayout.ᜊ())
			{
				return legendLayout;
			}
			LegendPosition legendPosition = legendLayout.ᜍ();
			// None reserves nothing, and TopRight takes space from the right margin.
			switch (legendPosition)
			{
			case LegendPosition.None:
				break;
			case LegendPosition.Bottom:
				bottomMargin += legendLayout.ᜆ() + context.ᜃ().ipg;
				break;
			case LegendPosition.Left:
				leftMargin += legendLayout.ᜌ() + context.ᜃ().ipg;
				break;
			case LegendPosition.Right:
			case LegendPosition.TopRight:
				rightMargin += legendLayout.ᜌ() + context.ᜃ().ipg;
				break;
			case LegendPosition.Top:
				topMargin += legendLayout.ᜆ() + context.ᜃ().ipg;
				break;
			}
			return legendLayout;
		}

		private void DrawBackground()
		{
			RectangleShape background = RectangleShape.ᜂ(GetPlotRect());
			ShapeStyler.ᜀ(background, module.ᜊ(), (ShapeFormat)context.ᜃ().ᜇ(), 0);
			context.ᜄ().ᜁ((DrawingNode)background);
		}

		private RectangleF GetPlotRect()
		{
			return new RectangleF(leftMargin, topMargin, PlotWidth, PlotHeight);
		}

		private void AddPadding()
		{
			leftMargin += context.ᜃ().ipg;
			topMargin += context.ᜃ().ipg;
			rightMargin += context.ᜃ().ipg;
			bottomMargin += context.ᜃ().ipg;
		}
	}
}
