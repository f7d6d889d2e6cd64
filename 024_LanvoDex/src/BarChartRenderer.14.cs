using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <remarks>Implements a type of bar chart.</remarks>
internal class BarChartRenderer : ChartRendererBase
{
    #region Private Fields

    private ChartModel _barChartRef;
    private float _width;

    #endregion

    #region Construction

    /// <summary>
    /// Constructor. Creates an instance of the class
    /// BarChart
    /// </summary>
    /// <param name="model">The chart model to draw.</param>
    public BarChartRenderer(ChartHost model) : base(model)
    {
        // The host passed in must actually be a ChartModel, or this cast throws
        // InvalidCastException.
        _barChartRef = (ChartModel)model;
    }

    #endregion

    #region Private Properties

    /// <summary>
    /// Gets the type of bar
    /// </summary>
    private BarDirection BarDirection
    {
        get
        {
            return _barChartRef.foe();
        }
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Overridden. Classic drawing method.
    /// </summary>
    /// <param name="context">Context to draw with</param>
    /// <param name="state">State of the current rendering</param>
    internal override void Render(RenderContext2 context, RenderState state)
    {
        switch (_barChartRef.foh())
        {
            // Unrecognised grouping values are drawn side by side, like Standard.
            default:
            case Grouping.Standard:
            case Grouping.Clustered:
                DrawChartWithBarsStandardType((Canvas2)context, state);
                break;
            case Grouping.Stacked:
            case Grouping.PercentStacked:
                DrawChartWithBarsStackedType((Canvas2)context, state);
                break;
        }

        // This runs after every bar has been drawn and registered.
        hid().isk(context, state);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Draws the bars with the Standard or Clustered type of grouping.
    /// </summary>
    /// <param name="g">The canvas where the bars will be drawn.</param>
    /// <param name="state">State of the current rendering</param>
    private void DrawChartWithBarsStandardType(Canvas2 g, RenderState state)
    {
        // This per-bar thickness must be set before any DrawBar call, because GetBarRectangles
        // reads it. It is sized so that every series gets its own slot within one category.
        _width = g.abpf(_barChartRef.fnu().Count, _barChartRef.fof());

        PointF transLeftBottom = g.__nef2d127de37b942baad06145();

        for (int n = 0; n < _barChartRef.fnu().Count; n++)
        {
            Series currentBSource = (Series)_barChartRef.fnu()[n];

            for (int i = 0; i < currentBSource.absa(); i++)
            {
                DataPoint xValue = currentBSource.abrx().adwf(i);
                DataPoint yValue = currentBSource.abry().adwf(i);

                // A point missing either its X or Y value is drawn from the bottom-left point to
                // itself, which gives a bar with no extent instead of skipping the index.
                PointF transFormedTL = xValue != null && yValue != null
                    ? g.__n4b227777d4dd1fc61c6f884f(xValue.__n5feceb66ffc86f38d952786c(), yValue.__n5feceb66ffc86f38d952786c())
                    : transLeftBottom;

                DrawBar(_barChartRef.fnu().Count, n, i, transLeftBottom, transFormedTL, currentBSource, state);
            }
        }
    }

    /// <summary>
    /// Draws the bars with the Stacked or PercentStacked type of grouping.
    /// </summary>
    /// <param name="g">The canvas where the bars will be drawn.</param>
    /// <param name="state">State of the current rendering</param>
    private void DrawChartWithBarsStackedType(Canvas2 g, RenderState state)
    {
        // Stacked bars share one slot per category, so the thickness is computed for a single
        // series.
        _width = g.abpf(1, _barChartRef.fof());

        // Creates array to store points which are in the bottom
        PointF[] originalPoints = CreateBottomPoints(_barChartRef, g);

        // Loops through a collection of DataSource
        foreach (Series currentBSource in _barChartRef.fnu())
        {
            // Loops through all the values of a serie
            for (int i = 0; i < currentBSource.absa(); i++)
            {
                DataPoint xValue = currentBSource.abrx().adwf(i);
                DataPoint yValue = currentBSource.abry().adwf(i);

                // A point missing either its X or Y value leaves the stack where the previous
                // series ended, giving a segment with no extent.
                PointF transColPoint = xValue != null && yValue != null
                    ? g.__n4b227777d4dd1fc61c6f884f(xValue.__n5feceb66ffc86f38d952786c(), yValue.__n5feceb66ffc86f38d952786c())
                    : originalPoints[i];

                // Passing 1 and 0 makes the bar span the full slot with no offset. Its base is the
                // top of the previous series at the same index.
                DrawBar(1, 0, i, originalPoints[i], transColPoint, currentBSource, state);

                // The next series stacks on this value point. The array must therefore hold at
                // least as many entries as any series has points.
                originalPoints[i] = transColPoint;
            }
        }
    }

    /// <summary>
    /// Fills an array with the transformed bottom point of the chart.
    /// </summary>
    /// <param name="model">The chart model to draw.</param>
    /// <param name="g">The canvas where the bars will be drawn.</param>
    /// <returns>The array of bottom points.</returns>
    private static PointF[] CreateBottomPoints(ChartModel model, Canvas2 g)
    {
        // Every stack starts from the same transformed point at Y = 0.
        PointF[] originalPoints = new PointF[model.foa()];

        PointF transformedCenterBottom =
            g.__n4b227777d4dd1fc61c6f884f(model.__n4b227777d4dd1fc61c6f884f().miq(), 0f);

        for (int i = 0; i < originalPoints.Length; i++)
        {
            originalPoints[i] = transformedCenterBottom;
        }

        return originalPoints;
    }

    /// <summary>
    /// Draws the bar at the location given.
    /// </summary>
    /// <param name="outerListCount">Number of series in the chart</param>
    /// <param name="outerListIndex">Current list count (correspond to current series)</param>
    /// <param name="innerListIndex">Current index of the point in the serie</param>
    /// <param name="originalCorner">Bottom point of the bar</param>
    /// <param name="newCorner">Value point of the bar</param>
    /// <param name="currentData">The serie where value info is stored</param>
    /// <param name="state">State of the current rendering</param>
    private void DrawBar(int outerListCount, int outerListIndex, int innerListIndex,
        PointF originalCorner, PointF newCorner, Series currentData, RenderState state)
    {
        // Gets the rectangle (bars actually) to a given point
        RectangleF barRectangle = GetBarRectangles(outerListCount, outerListIndex,
            originalCorner, newCorner);

        ElementBounds bounds = ElementBounds.fit(barRectangle);

        // The shape is written first, then its bounds are recorded, and last the chart element is
        // registered for this data point.
        ShapeWriter.wjf(
            bounds,
            currentData.absh().krk(innerListIndex).ozz(),
            (ShapeStyle)state.van().ivc(),
            currentData.abrr());

        state.vam().fii((Shape)bounds);

        BarElement barElement = BarElement.abqx(
            innerListIndex,
            currentData,
            (ChartHost)_barChartRef,
            state,
            barRectangle,
            originalCorner,
            newCorner);

        this.__n5feceb66ffc86f38d952786c(barElement);
    }

    #region Private functions

    /// <summary>
    /// Gets the bar (RectangleF actually) from the points of the bar.
    /// </summary>
    /// <param name="outerListCount">Number of series in the chart</param>
    /// <param name="outerListIndex">Current list count (correspond to current series)</param>
    /// <param name="originalCorner">Bottom point of the bar</param>
    /// <param name="newCorner">Value point of the bar</param>
    /// <returns>The rectangle of the bar.</returns>
    private RectangleF GetBarRectangles(int outerListCount, int outerListIndex,
        PointF originalCorner, PointF newCorner)
    {
        // Calculating the structure to draw the bars as
        float width = _width * outerListCount;

        float offset;
        if (_barChartRef.__n4b227777d4dd1fc61c6f884f().miv())
        {
            // Series slots are filled in reverse order. For example, with _width 10 and three
            // series, the slot width is 30, and index 0 gets offset 20 while index 2 gets 0.
            offset = width - _width * (outerListIndex + 1);
        }
        else
        {
            // Series slots run in order. For example, with _width 10, index 1 gets offset 10.
            offset = _width * outerListIndex;
        }

        float left;
        if (BarDirection == BarDirection.Column)
        {
            // Columns are centred on the value point's X. With a slot width of 30, the slot starts
            // 15 to its left, so series 1 without reversal lands at newCorner.X - 5.
            left = newCorner.X - width / 2f;
        }
        else
        {
            left = originalCorner.X;
        }

        float top;
        if (BarDirection == BarDirection.Bar)
        {
            // Horizontal bars are centred on the value point's Y. The slot runs from newCorner.Y -
            // 15 to newCorner.Y + 15 when the slot width is 30. Subtracting _width makes offset 0
            // the lowest slot.
            top = newCorner.Y + width / 2f - _width;
        }
        else
        {
            top = originalCorner.Y;
        }

        float x;
        if (BarDirection == BarDirection.Column)
        {
            x = left + offset;
        }
        else
        {
            x = left;
        }

        float y;
        if (BarDirection == BarDirection.Bar)
        {
            y = top - offset;
        }
        else
        {
            // Screen Y grows downward, so a column's top edge is the value point.
            y = newCorner.Y;
        }

        float barWidth;
        if (BarDirection == BarDirection.Column)
        {
            barWidth = _width;
        }
        else
        {
            // A value left of the base gives a negative width. RectangleF keeps it as given.
            barWidth = newCorner.X - originalCorner.X;
        }

        float height;
        if (BarDirection == BarDirection.Bar)
        {
            height = _width;
        }
        else
        {
            // A value below the base gives a negative height.
            height = originalCorner.Y - newCorner.Y;
        }

        return new RectangleF(x, y, barWidth, height);
    }

    #endregion

    #endregion
}
