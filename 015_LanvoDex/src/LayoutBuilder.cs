/*
 * Lays out a container's text inside a rectangle and returns the text runs with the rotations they
 * need. Setup must run before Build. Setup stores the container, shrinks the area by the
 * container's insets and swaps width and height for vertical text. It then runs the layout on an
 * ItemSet built from the container and session. Build collects the runs from the same renderer and
 * appends a quarter-turn for vertical text, plus any extra rotation angle from the container's
 * style.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Drawing.Rendering.Dml;

#pragma warning disable 1591

internal class LayoutBuilder
{
    private readonly TextLayoutRenderer layouter;
    private readonly SessionAdapter session;
    private System.Drawing.RectangleF bounds;
    private ElementContainer container;
    public LayoutBuilder(SessionAdapter session)
    {
        this.session = session;
        layouter = new TextLayoutRenderer();
    }

    private bool IsVertical()
	{
		if (!IsVerticalClockwise())
		{
			return IsVertical270();
		}
		return true;
	}

	/// <summary>
	/// EastAsianVertical, Vertical and MongolianVertical count as clockwise vertical text.
	/// Vertical270 is the only counterclockwise case, checked separately.
	/// </summary>
	private bool IsVerticalClockwise()
	{
        return container.GetFactory().TextDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.EastAsianVertical ||
               container.GetFactory().TextDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical ||
               container.GetFactory().TextDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.MongolianVertical;
	}

    private bool IsVertical270()
    {
        return container.GetFactory().TextDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical270;
	}

	public void Setup(ElementContainer container, System.Drawing.RectangleF area)
	{
        this.container = container;
		bounds = GetTextBounds(area);
		IContainerInfo @object = new ItemSet(container, session);
		layouter.Layout(@object, bounds, session, false);
	}

	public PathElement2 Build()
    {
        ChartSeriesElement metaObjects = layouter.BuildTextRuns();
        ApplyTransforms(metaObjects);
        return metaObjects;
    }

    private RectangleF GetTextBounds(RectangleF area)
	{
        RectangleF rect = container.GetFactory().Insets().Apply(area);
        if (IsVertical())
        {
            // Text is laid out as if horizontal in a box with swapped sides, then turned upright
            // by ApplyTransforms. For example, a 40 by 100 area becomes a 100 by 40 layout box.
            rect = new RectangleF(rect.X, rect.Y, rect.Height, rect.Width);
        }
        return rect;
    }

    private void ApplyTransforms(ChartSeriesElement element)
    {
        if (IsVertical())
        {
            // These defaults serve Vertical270. Rotating by -90 about the top-left corner moves
            // the box up by its width, and the translation by bounds.Width moves it back into
            // place.
            float angle = -90f;
            float offsetX = 0f;
            float offsetY = bounds.Width;
            if (IsVerticalClockwise())
            {
                // For clockwise text, a 90 degree turn about the top-left corner moves the box
                // left by its height, so it is shifted right by bounds.Height.
                angle = 90f;
                offsetX = bounds.Height;
                offsetY = 0f;
            }
            element.Effect.RotateAt(angle, new PointF(bounds.X, bounds.Y), MatrixOrder.Append);
            element.Effect.Translate(offsetX, offsetY, MatrixOrder.Append);
        }
        if (container.GetFactory().Style().Degrees != 0)
        {
            // The centre uses the unswapped extent, Height by Width for vertical text, because
            // after the quarter-turn that is the box's visible size. The style rotation therefore
            // spins the text about the middle of the original area.
            element.Effect.RotateAt((float)container.GetFactory().Style().Degrees, new PointF(bounds.X + (IsVertical() ? bounds.Height : bounds.Width) / 2f, bounds.Y + (IsVertical() ? bounds.Width : bounds.Height) / 2f), MatrixOrder.Append);
        }
    }
}
