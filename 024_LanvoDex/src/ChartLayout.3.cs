/*
 * Computes a chart's page layout by growing four margins as the title, legend and axis titles
 * claim space along the canvas edges, so the rectangle left inside becomes the plot area. Create
 * builds an instance and runs PerformLayout, which fixes the order: it draws the background over
 * the unshrunk canvas, sizes every element, renders the plot, legend and titles, then draws the
 * data points. The margins and outerArea are shared state that each sizing step reads and writes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class ChartLayout
{
	private RenderContext2 context;

	private LayoutElement2 chartTitle;

	private ElementWriter legend;

	private PlotLayout plotLayout;

	private ArrayList axisTitles;

	/// <summary>
	/// Margins measured inward from each canvas edge; all start at zero and only ever grow, so
	/// GetPlotArea returns a smaller rectangle after each element is sized.
	/// </summary>
	private float left;

	private float right;

	private float top;

	private float bottom;

	/// <summary>
	/// Whole-canvas rectangle captured before padding; elements measured against it are not
	/// confined to the shrinking plot area.
	/// </summary>
	private RectangleF outerArea;

	private ChartLayout(ChartModel chartModel, RenderContext2 renderContext)
	{
		axisTitles = new ArrayList();
		imi = chartModel;
		context = renderContext;
	}

	internal static ChartElement Create(ChartModel chartModel, RenderContext2 renderContext)
	{
		ChartLayout layout = new ChartLayout(chartModel, renderContext);
		layout.PerformLayout();
		return renderContext.agti();
	}

	private void PerformLayout()
	{
		context.agtk().__nef2d127de37b942baad06145().__n6b86b273ff34fce19d6b804e(imi.odb());
		// Runs before LayoutElements, while every margin is still zero, so the background fills
		// the whole canvas.
		DrawBackground();
		LayoutElements();
		// Rendering starts only after LayoutElements has settled every margin, so each element
		// works with the final plot rectangle.
		plotLayout.qzk();
		legend.aprh();
		chartTitle.akik();
		foreach (LayoutElement2 item in axisTitles)
		{
			item.akik();
		}
		DrawDataPoints();
		FinishLayout();
		context.agtk().__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c();
	}

	private void LayoutElements()
	{
		GraphicItemNode node = new GraphicItemNode();
		// Taken before ApplyPadding, so outerArea equals the full canvas.
		outerArea = GetPlotArea();
		node.Render(ActionSource.ihs(GetPlotArea()));
		context.agth(node);
		// Padding comes first, then the title, legend and axis titles each add to the margins; the
		// plot layout is built last from whatever area remains.
		ApplyPadding();
		chartTitle = CreateTitle(imi.odc());
		legend = CreateLegend();
		LayoutAxisTitles();
		plotLayout = new PlotLayout(imi.odc(), context, GetPlotArea());
	}

	private void FinishLayout()
	{
		context.agtr();
	}

	private void DrawDataPoints()
	{
		context.agtk().__nef2d127de37b942baad06145().__n6b86b273ff34fce19d6b804e(imi.odp());
		RenderContext3 drawContext = new RenderContext3(context.agtk());
		foreach (DataPoint item in imi.odh())
		{
			// Positions with a nonzero akkg() are fractions of the canvas and are scaled by its
			// size, e.g. X 0.5 on a 400-wide canvas gives 200; otherwise they are used unchanged.
			PointF startPoint = ((item.akkg() != 0) ? new PointF(item.akkh().X * context.agtm().Width, item.akkh().Y * context.agtm().Height) : item.akkh());
			PointF endPoint = ((item.akkg() != 0) ? new PointF(item.akkj().X * context.agtm().Width, item.akkj().Y * context.agtm().Height) : item.akkj());
			float width = Math.Abs(startPoint.X - endPoint.X);
			float height = Math.Abs(startPoint.Y - endPoint.Y);
			PointTransform transform = item.akki().__ne629fa6598d732768f7c726b();
			// Scales the shape to the box spanned by the two points, then shifts it so its
			// amko/amkq origin lands on startPoint.
			transform.amki(width / transform.amkk(), height / transform.amkm());
			transform.amki(startPoint.X - (float)transform.amko(), startPoint.Y - (float)transform.amkq());
			context.agti().ihh(item.akki().__n4b227777d4dd1fc61c6f884f(drawContext));
		}
		context.agtk().__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c();
	}

	private LayoutElement2 CreateTitle(ITitleSettings settings)
	{
		LayoutElement2 result = null;
		// A title with no holder, or whose holder's oge() is non-null, is measured against
		// outerArea; otherwise it is measured against the current plot area.
		if (settings.TitleHolder() == null || settings.TitleHolder().oge() != null)
		{
			result = new LayoutElement2(settings, context, outerArea);
		}
		else
		{
			result = new LayoutElement2(settings, context, GetPlotArea());
		}
		// When akis() is false and akir() is positive, the margin on the title's side grows by its
		// size plus the oeb spacing, e.g. top 5, akir 20 and spacing 5 give top 30.
		if (!result.akis() && result.akir() > 0f)
		{
			switch (result.akit())
			{
			case TitlePosition.Top:
			case TitlePosition.TopRight:
				top += result.akir() + context.agtj().oeb;
				break;
			case TitlePosition.Bottom:
			case TitlePosition.BottomRight:
				bottom += result.akir() + context.agtj().oeb;
				break;
			case TitlePosition.Left:
			case TitlePosition.LeftTop:
				left += result.akiq() + context.agtj().oeb;
				break;
			case TitlePosition.Right:
			case TitlePosition.RightTop:
				right += result.akiq() + context.agtj().oeb;
				break;
			}
		}
		return result;
	}

	private void LayoutAxisTitles()
	{
		ArrayList verticalAxes = new ArrayList();
		ArrayList otherAxes = new ArrayList();
		foreach (ChartAxis item in imi.odc().aguo().apuu().aoci())
		{
			if (item.IsVerticalAxis())
			{
				verticalAxes.Add(item);
			}
			else
			{
				otherAxes.Add(item);
			}
		}
		ArrayList verticalTitles = new ArrayList();
		bool hasOverlayTitle = false;
		foreach (ChartAxis axis in verticalAxes)
		{
			if (axis.TitleHolder() != null && axis.TitleHolder().oge() != null)
			{
				hasOverlayTitle = true;
			}
			verticalTitles.Add(CreateTitle(axis));
			if (axis.AxisLine() != null)
			{
				verticalTitles.Add(CreateTitle(axis.AxisLine()));
			}
		}
		// These snapshots let the vertical titles be shifted by how much the horizontal ones grew
		// the top versus the bottom: adding 0 at the top and 25 at the bottom gives an offset of
		// -25.
		float previousTop = top;
		float previousBottom = bottom;
		foreach (ChartAxis item2 in otherAxes)
		{
			axisTitles.Add(CreateTitle(item2));
			if (item2.AxisLine() != null)
			{
				axisTitles.Add(CreateTitle(item2.AxisLine()));
			}
		}
		float offset = top - previousTop - (bottom - previousBottom);
		foreach (LayoutElement2 item3 in verticalTitles)
		{
			// A single vertical axis with a non-null oge() on its holder cancels the shift for
			// every vertical title.
			if (!hasOverlayTitle)
			{
				item3.akil(0f, offset);
			}
			axisTitles.Add(item3);
		}
	}

	private ElementWriter CreateLegend()
	{
		ElementWriter result = null;
		if (imi.odc().agun() == null || imi.odc().agun().aihf() != null)
		{
			result = new ElementWriter(imi, context, outerArea);
		}
		else
		{
			result = new ElementWriter(imi, context, GetPlotArea());
		}
		// Follows the same margin rule as titles; TopRight counts as the right side, and positions
		// not listed leave the margins unchanged.
		if (!result.aprr())
		{
			switch (result.aprq())
			{
			case LegendPosition.Top:
				top += result.aprp() + context.agtj().oeb;
				break;
			case LegendPosition.Left:
				left += result.apro() + context.agtj().oeb;
				break;
			case LegendPosition.Bottom:
				bottom += result.aprp() + context.agtj().oeb;
				break;
			case LegendPosition.Right:
			case LegendPosition.TopRight:
				right += result.apro() + context.agtj().oeb;
				break;
			}
		}
		return result;
	}

	private void DrawBackground()
	{
		ActionSource BgAndBorder = ActionSource.ihs(GetPlotArea());
		ChartHelper.aigb(BgAndBorder, imi.odm(), null, context.agtj().ofc(), 0);
		context.agti().ihh(BgAndBorder);
	}

	private RectangleF GetPlotArea()
	{
		return new RectangleF(left, top, GetAvailableWidth(), GetAvailableHeight());
	}

	private void ApplyPadding()
	{
		left += context.agtj().oeb;
		top += context.agtj().oeb;
		right += context.agtj().oeb;
		bottom += context.agtj().oeb;
	}

	private float GetAvailableWidth()
	{
		// Nothing clamps this value, so margins wider than the canvas give a negative width.
		return context.agtm().Width - (left + right);
	}

	private float GetAvailableHeight()
	{
		return context.agtm().Height - (top + bottom);
	}
}
