using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal abstract class ChartPlaneLayout : IPlaneLayout
{
	protected readonly ChartAxis HorizontalAxisRenderer;

	protected readonly float HorzAxisTickLength;

	protected readonly ChartRenderContext RenderContext;

	protected readonly float HorzAxisLabelGap;

	protected readonly float VertAxisLabelGap;

	protected readonly float MinVerticalOffset;

	protected readonly float MinHorizontalOffset;

	protected readonly ChartAxis VerticalAxisRenderer;

	protected readonly bool IsCategoryHorizontal;

	protected readonly float VertAxisTickLength;

	protected readonly RectangleF PlaneBounds;

	protected float primaryLength;

	private bool layersDrawn;

	protected float ContentOffsetBottom;

	private bool secondaryDrawn;

	protected float ContentOffset;

	protected float secondaryLength;

	protected float ContentOffsetRight;

	protected float ContentOffsetVertical;

	private static readonly string[] messages;

	public abstract PointF ToPoint(float A_0, float A_1);

	public abstract PointF Origin();

	public abstract DmlChartPlaneType PlaneType();

	protected abstract void DrawHorizontalAxis();

	protected abstract void DrawVerticalAxis();

	protected abstract void DrawSeriesLabel(DataPoint2 A_0, bool A_1);

	protected abstract void DrawHorizontalTicks();

	protected abstract void DrawVerticalTicks();

	protected abstract void LayoutPlane();

	internal ChartPlaneLayout(ChartAxis A_0, ChartAxis A_1, ChartRenderContext A_2, RectangleF A_3)
	{
		if (A_0.CrossAxisId != A_1.AxisId)
		{
			throw new ArgumentException(messages[0]);
		}
		RenderContext = A_2;
		IsCategoryHorizontal = A_1.IsVerticalAxis;
		HorizontalAxisRenderer = (IsCategoryHorizontal ? A_0 : A_1);
		VerticalAxisRenderer = (IsCategoryHorizontal ? A_1 : A_0);
		PlaneBounds = A_3;
		primaryLength = TextLayoutHelper.GetMinHeight(HorizontalAxisRenderer.TextProperties, RenderContext, false);
		secondaryLength = TextLayoutHelper.GetMinHeight(VerticalAxisRenderer.TextProperties, RenderContext, false);
		HorzAxisTickLength = primaryLength / 4f;
		VertAxisTickLength = secondaryLength / 4f;
		MinVerticalOffset = secondaryLength / 2f;
		MinHorizontalOffset = primaryLength / 2f;
		HorzAxisLabelGap = HorzAxisTickLength + primaryLength * (HorizontalAxisRenderer.LabelOffset / 200f);
		VertAxisLabelGap = VertAxisTickLength + secondaryLength * (VerticalAxisRenderer.LabelOffset / 200f);
	}

#if LANVODEX_CHART_PLANE_MESSAGES // its hidden message names helpers held nowhere (Resources.GetString and a three-argument FromBase64String); kept as written; the class is reached by nothing built
	static ChartPlaneLayout()
	{
		try
		{
			messages = new string[1];
			messages[0] = Encoding.BigEndianUnicode.GetString(Convert.FromBase64String(Resources.GetString("4lIGi2AlWlXwnaoQ2SdJRCjJCXNzAEBPQHE4CeFCOgC4C7OF8AlJik1WAFrF3MJGsTwy3=="), 0, 64)).Substring(5);
		}
		catch (Exception ex)
		{
			throw new TypeInitializationException("LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.Cartesian.DmlMultiSeriesChartPlane2D", ex);
		}
	}
#endif

	internal float ContentWidth()
	{
		return PlaneBounds.Width - (Left() + Top());
	}

	internal float ContentHeight()
	{
		return PlaneBounds.Height - (Width() + Height());
	}

	public PointF[] GetPoints(DataPoint A_0)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < A_0.GetValueCount(); i++)
		{
			DataPoint2 xPoint = A_0.GetLabels().GetItem(i);
			DataPoint2 yPoint = A_0.GetBubbleSizes().GetItem(i);
			if (xPoint != null && yPoint != null)
			{
				arrayList.Add(ToPoint(xPoint.Value, yPoint.Value));
			}
		}
		return (PointF[])arrayList.ToArray(typeof(PointF));
	}

	public void Reset()
	{
		if (layersDrawn)
		{
			return;
		}
		if (!HorizontalAxisRenderer.Delete)
		{
			DrawHorizontalAxis();
		}
		if (!VerticalAxisRenderer.Delete)
		{
			DrawVerticalAxis();
		}
		layersDrawn = true;
	}

	public void RenderSecondary()
	{
		if (secondaryDrawn)
		{
			return;
		}
		if (!HorizontalAxisRenderer.Delete)
		{
			DrawHorizontalTicks();
		}
		if (!VerticalAxisRenderer.Delete)
		{
			DrawVerticalTicks();
		}
		secondaryDrawn = true;
	}

	public void SetBounds(float A_0, float A_1, float A_2, float A_3)
	{
		ContentOffset = Math.Max(ContentOffset, A_0);
		ContentOffsetRight = Math.Max(ContentOffsetRight, A_1);
		ContentOffsetVertical = Math.Max(ContentOffsetVertical, A_2);
		ContentOffsetBottom = Math.Max(ContentOffsetBottom, A_3);
	}

	public virtual RectangleF GetContentRect()
	{
		return new RectangleF(ContentOffset, ContentOffsetVertical, ContentWidth(), ContentHeight());
	}

	public float Left()
	{
		return ContentOffset;
	}

	public float Top()
	{
		return ContentOffsetRight;
	}

	public float Width()
	{
		return ContentOffsetVertical;
	}

	public float Height()
	{
		return ContentOffsetBottom;
	}

	protected void RenderTickLabel(DataPoint2 A_0, bool A_1)
	{
		ChartAxis axis;
		if (A_1)
		{
			axis = VerticalAxisRenderer;
		}
		else
		{
			axis = HorizontalAxisRenderer;
		}
		if (!axis.HasNoTickLabels && DataUtilities.IsNonEmpty(A_0.GetLabel()))
		{
			DrawSeriesLabel(A_0, A_1);
		}
	}

	protected void HandleManualLayout(bool A_0)
	{
		LayoutPlane();
		if (A_0)
		{
			if (ContentOffset > PlaneBounds.X)
			{
				ContentOffset -= PlaneBounds.X;
			}
			else
			{
				ContentOffset = 0f;
			}
			if (ContentOffsetVertical > PlaneBounds.Y)
			{
				ContentOffsetVertical -= PlaneBounds.Y;
			}
			else
			{
				ContentOffsetVertical = 0f;
			}
			if (ContentOffsetRight > RenderContext.PlotSize().Width - PlaneBounds.Right)
			{
				ContentOffsetRight -= RenderContext.PlotSize().Width - PlaneBounds.Right;
			}
			else
			{
				ContentOffsetRight = 0f;
			}
			if (ContentOffsetBottom > RenderContext.PlotSize().Height - PlaneBounds.Bottom)
			{
				ContentOffsetBottom -= RenderContext.PlotSize().Height - PlaneBounds.Bottom;
			}
			else
			{
				ContentOffsetBottom = 0f;
			}
		}
	}

	protected void DrawLine(PointF A_0, PointF A_1, ElementConfig A_2)
	{
		PathGeometry2 path = PathGeometry2.FromLine(A_0, A_1);
		path.Outline(TextLayoutHelper.GetOrCreateItem(A_2, RenderContext.StyleResolver().DefaultLineStyle(), 0));
		RenderContext.CurrentState().Add(path);
	}

	protected void DrawGridline(PointF A_0, PointF A_1, ElementConfig A_2, bool A_3)
	{
		DrawPolyline(new PointF[2] { A_0, A_1 }, A_2, A_3);
	}

	protected void DrawPolyline(PointF[] A_0, ElementConfig A_1, bool A_2)
	{
		AddPolyline(A_0, A_1, A_2);
	}

	private void AddPolyline(PointF[] A_0, ElementConfig A_1, bool A_2)
	{
		ShapeStyleBase style;
		if (A_2)
		{
			style = RenderContext.StyleResolver().PrimaryLineStyle();
		}
		else
		{
			style = RenderContext.StyleResolver().SecondaryLineStyle();
		}
		ShapeStyleBase defaultLineFill = style;
		PathGeometry2 path = PathGeometry2.FromPoints(A_0, false);
		path.Outline(TextLayoutHelper.GetOrCreateItem(A_1, defaultLineFill, 0));
		RenderContext.CurrentState().Add(path);
	}
}
