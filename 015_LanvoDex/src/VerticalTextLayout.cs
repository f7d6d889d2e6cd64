/*
 * Lays out a text body inside an area and, for vertical text, first lays it out in a box with
 * swapped width and height, then rotates the recorded result into place. Render must run before
 * GetLayoutResult, since it stores the source and bounds that the rotation step reads.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class VerticalTextLayout
{
	private readonly PathRecorder recorder;
	private readonly DrawingContext2 context;
	private RectangleF bounds;
	private ItemSourceFactory source;

	public VerticalTextLayout(DrawingContext2 drawingContext) { context = drawingContext; recorder = new PathRecorder(); }

	private bool IsVertical
	{
		get
		{
			if (IsRotated90)
			{
				return true;
			}
			return IsRotated270;
		}
	}

	/// <summary>
	/// Three vertical types turn text 90 degrees; Vertical270 turns it minus 90.
	/// </summary>
	private bool IsRotated90
	{
		get
		{
			return source.GetBodyProperties().GetVerticalType() == DmlTextVerticalType.Vertical
				|| source.GetBodyProperties().GetVerticalType() == DmlTextVerticalType.EastAsianVertical
				|| source.GetBodyProperties().GetVerticalType() == DmlTextVerticalType.MongolianVertical;
		}
	}

	private bool IsRotated270
	{
		get { return source.GetBodyProperties().GetVerticalType() == DmlTextVerticalType.Vertical270; }
	}

	public void Render(ItemSourceFactory textSource, RectangleF area)
	{
		source = textSource;
		bounds = GetLayoutBounds(area);
		ItemCollectionBase items = new ObjectCollection(textSource, context);
		recorder.Record(items, bounds, (LayoutFactory)context, false);
	}

	public PathSegment GetLayoutResult()
	{
		Node2 result = recorder.GetResult();
		ApplyRotation(result);
		return result;
	}

	private RectangleF GetLayoutBounds(RectangleF area)
	{
		RectangleF rectangleF = source.GetBodyProperties().GetInsets().Apply(area);
		if (IsVertical)
		{
			// Swapping sizes lets lines run along the area's height: a 200 by 100 area becomes a
			// 100 wide, 200 tall layout box.
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Height, rectangleF.Width);
		}
		return rectangleF;
	}

	private void ApplyRotation(Node2 node)
	{
		if (IsVertical)
		{
			float angle;
			float dx;
			float dy;
			// Rotating 90 degrees about the top-left puts content left of X, so it shifts right by
			// the box height; minus 90 puts it above Y, so it shifts down by the box width.
			if (IsRotated90)
			{
				angle = 90f;
				dx = bounds.Height;
				dy = 0f;
			}
			else
			{
				angle = -90f;
				dx = 0f;
				dy = bounds.Width;
			}
			node.GetTarget().RotateAt(angle, new PointF(bounds.X, bounds.Y), MatrixOrder.Append);
			node.GetTarget().Translate(dx, dy, MatrixOrder.Append);
		}
		if (source.GetBodyProperties().GetRotation().GetAngle() != 0.0)
		{
			// Swapping sizes back gives the centre of the original area, about which the body's
			// own angle turns the result.
			node.GetTarget().RotateAt((float)source.GetBodyProperties().GetRotation().GetAngle(), new PointF(bounds.X + (IsVertical ? bounds.Height : bounds.Width) / 2f, bounds.Y + (IsVertical ? bounds.Width : bounds.Height) / 2f), MatrixOrder.Append);
		}
	}
}
