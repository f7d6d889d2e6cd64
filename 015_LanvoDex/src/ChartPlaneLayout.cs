using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal abstract class ChartPlaneLayout : IPlaneLayout
{
	protected readonly ChartAxis horizontalAxis;

	protected readonly float primaryInset;

	protected readonly ChartRenderContext context;

	protected readonly float primaryOrigin;

	protected readonly float secondaryOrigin;

	protected readonly float secondaryHalfLength;

	protected readonly float primaryHalfLength;

	protected readonly ChartAxis verticalAxis;

	protected readonly bool secondAxisIsVertical;

	protected readonly float secondaryInset;

	protected readonly RectangleF bounds;

	protected float primaryLength;

	private bool layersDrawn;

	protected float bottomPadding;

	private bool secondaryDrawn;

	protected float leftPadding;

	protected float secondaryLength;

	protected float rightPadding;

	protected float topPadding;

	private static readonly string[] messages;

	public abstract PointF ToPoint(float A_0, float A_1);

	public abstract PointF Origin();

	public abstract DmlChartPlaneType PlaneType();

	protected abstract void DrawFirstLayer();

	protected abstract void DrawSecondLayer();

	protected abstract void DrawDataPoint(DataPoint2 A_0, bool A_1);

	protected abstract void DrawThirdLayer();

	protected abstract void DrawBackground();

	protected abstract void ComputeAxisPadding();

	internal ChartPlaneLayout(ChartAxis A_0, ChartAxis A_1, ChartRenderContext A_2, RectangleF A_3)
	{
		if (A_0.CrossAxisId() != A_1.AxisId())
		{
			throw new ArgumentException(messages[0]);
		}
		context = A_2;
		secondAxisIsVertical = A_1.IsVerticalAxis();
		horizontalAxis = (secondAxisIsVertical ? A_0 : A_1);
		verticalAxis = (secondAxisIsVertical ? A_1 : A_0);
		bounds = A_3;
		primaryLength = TextLayoutHelper.GetMinHeight(horizontalAxis.TextProperties(), context, false);
		secondaryLength = TextLayoutHelper.GetMinHeight(verticalAxis.TextProperties(), context, false);
		primaryInset = primaryLength / 4f;
		secondaryInset = secondaryLength / 4f;
		secondaryHalfLength = secondaryLength / 2f;
		primaryHalfLength = primaryLength / 2f;
		primaryOrigin = primaryInset + primaryLength * (horizontalAxis.LabelOffset() / 200f);
		secondaryOrigin = secondaryInset + secondaryLength * (verticalAxis.LabelOffset() / 200f);
	}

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

	internal float ContentWidth()
	{
		return bounds.Width - (Left() + Top());
	}

	internal float ContentHeight()
	{
		return bounds.Height - (Width() + Height());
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
				arrayList.Add(ToPoint(xPoint.GetValue(), yPoint.GetValue()));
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
		if (!horizontalAxis.Delete())
		{
			DrawFirstLayer();
		}
		if (!verticalAxis.Delete())
		{
			DrawSecondLayer();
		}
		layersDrawn = true;
	}

	public void RenderSecondary()
	{
		if (secondaryDrawn)
		{
			return;
		}
		if (!horizontalAxis.Delete())
		{
			DrawThirdLayer();
		}
		if (!verticalAxis.Delete())
		{
			DrawBackground();
		}
		secondaryDrawn = true;
	}

	public void ExpandPadding(float A_0, float A_1, float A_2, float A_3)
	{
		leftPadding = Math.Max(leftPadding, A_0);
		rightPadding = Math.Max(rightPadding, A_1);
		topPadding = Math.Max(topPadding, A_2);
		bottomPadding = Math.Max(bottomPadding, A_3);
	}

	public virtual RectangleF GetContentRect()
	{
		return new RectangleF(leftPadding, topPadding, ContentWidth(), ContentHeight());
	}

	public float Left()
	{
		return leftPadding;
	}

	public float Top()
	{
		return rightPadding;
	}

	public float Width()
	{
		return topPadding;
	}

	public float Height()
	{
		return bottomPadding;
	}

	protected void RenderDataPoint(DataPoint2 A_0, bool A_1)
	{
		ChartAxis axis;
		if (A_1)
		{
			axis = verticalAxis;
		}
		else
		{
			axis = horizontalAxis;
		}
		if (!axis.HasNoTickLabels() && DataUtilities.IsNonEmpty(A_0.GetLabel()))
		{
			DrawDataPoint(A_0, A_1);
		}
	}

	protected void AdjustPadding(bool A_0)
	{
		ComputeAxisPadding();
		if (A_0)
		{
			if (leftPadding > bounds.X)
			{
				leftPadding -= bounds.X;
			}
			else
			{
				leftPadding = 0f;
			}
			if (topPadding > bounds.Y)
			{
				topPadding -= bounds.Y;
			}
			else
			{
				topPadding = 0f;
			}
			if (rightPadding > context.PlotSize().Width - bounds.Right)
			{
				rightPadding -= context.PlotSize().Width - bounds.Right;
			}
			else
			{
				rightPadding = 0f;
			}
			if (bottomPadding > context.PlotSize().Height - bounds.Bottom)
			{
				bottomPadding -= context.PlotSize().Height - bounds.Bottom;
			}
			else
			{
				bottomPadding = 0f;
			}
		}
	}

	protected void DrawLine(PointF A_0, PointF A_1, ElementConfig A_2)
	{
		PathGeometry2 path = PathGeometry2.FromLine(A_0, A_1);
		path.Outline(TextLayoutHelper.GetOrCreateItem(A_2, (ShapeStyleBase)context.StyleResolver().DefaultLineStyle(), 0));
		context.CurrentShape().Add((PathElement2)path);
	}

	protected void DrawLineWithOptions(PointF A_0, PointF A_1, ElementConfig A_2, bool A_3)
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
			style = context.StyleResolver().PrimaryLineStyle();
		}
		else
		{
			style = context.StyleResolver().SecondaryLineStyle();
		}
		ShapeStyleBase defaultLineFill = style;
		PathGeometry2 path = PathGeometry2.FromPoints(A_0, false);
		path.Outline(TextLayoutHelper.GetOrCreateItem(A_1, defaultLineFill, 0));
		context.CurrentShape().Add((PathElement2)path);
	}
}
