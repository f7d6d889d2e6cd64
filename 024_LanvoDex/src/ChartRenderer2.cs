/*
 * Collects chart groups and axes, then sizes each group's plot area and binds series data to its
 * axes in RenderChart. AddAxis and AddGroup link each object to this renderer through its uyp or
 * __n5feceb66ffc86f38d952786c method before storing it. RenderChart first pushes the render
 * context to every axis. Then, for each group with axes, it computes a rectangle, hands it to both
 * axes and feeds them every series' values, labels and marker data. It runs SyncDateAxes once at
 * the end.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;
using System.Collections;
using System.Drawing;

internal class ChartRenderer2
{
    private ChartStyle style = default;
    private ChartFormat title = default;
    private LineStyle layoutInfo = default;
    private ChartContext2 context;

    /// <summary>
    /// Holds ChartBase groups in the order AddGroup received them, and RenderChart walks them in
    /// that order.
    /// </summary>
    private ArrayList groups = new ArrayList(); 
    /// <summary>
    /// Holds ChartAxis objects keyed by their uyn() value; AddAxis and CopyDateAxis write to it and
    /// GetAxis reads it.
    /// </summary>
    private readonly IntObjectMap series = new IntObjectMap();
    
    internal ChartRenderer2(ChartContext2 A_0)
    {
        context = A_0;
    }

    internal void AddAxis(ChartAxis A_0)
    {
	    A_0.uyp( this );
	    series.aovi(A_0.uyn(),A_0);
    }

    internal void AddGroup(ChartBase A_0)
    {
	    // A group with an empty series list is dropped before it is linked to this renderer.
	    if (A_0.SeriesList().Count == 0)
	    {
		    return;
	    }

	    A_0.__n5feceb66ffc86f38d952786c( this );
	    groups.Add(A_0);
    }

    internal ChartAxis GetAxis(int A_0)
    {
	    return (ChartAxis)series.aovk(A_0);
    }

    private void ApplyContext(ChartContext3 A_0)
    {
        foreach(ChartAxis a in  series.Entries())
        {
            a.uyp( A_0 );
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSingleGroup()
    {
	    // True only when there is exactly one group and it reports HasSingleSeriesFlag; zero
	    // groups or several groups give false.
	    if (Groups().Count == 1)
	    {
		    ChartBase a = (ChartBase)Groups( )[0];

		    return a.HasSingleSeriesFlag( );
	    }

	    return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ArrayList Groups()
    {
	    return groups;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal IntObjectMap Series()
    {
	    return series;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ChartStyle Style()
    {
	    return style;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStyle(ChartStyle A_0)
    {
	    style = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ChartFormat Title()
    {
	    return title;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetTitle(ChartFormat A_0)
    {
	    title = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LineStyle LayoutInfo()
    {
	    // Created on first read, so callers never get null here.
	    if (layoutInfo == null)
	    {
		    layoutInfo = new LineStyle();
	    }

	    return layoutInfo;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSeries()
    {
	    return series.Count() > 0;
    }

    internal void RenderChart(RectangleF A_0, ChartContext3 A_1)
    {
	    // Axes receive the render context before any group uses them for bounds or data.
	    ApplyContext(A_1);
        foreach (ChartBase a in Groups())
        {
            if (!a.HasAxes())
            {
                continue;
            }

            IPositioned dmlChart = (IPositioned)(object)a;

            // The second axis's uzq() decides whether a 3-D group's depth is measured from the
            // width or the height.
            RectangleF rectangleF = ComputeGroupBounds(a, A_0, A_1, (dmlChart.__n4e07408562bedb8b60ce05c1().uzq()));

            // Both axes of the group receive the same computed rectangle.
            dmlChart.Origin().uyp( rectangleF );

            dmlChart.__n4e07408562bedb8b60ce05c1().uyp(rectangleF);

            foreach(ChartSeries set in a.SeriesList())
            {
                ApplyAxisNumberFormat(set.aqmz(), dmlChart.Origin());

                // The origin axis gets this series' aqmz data only when that data has an atfs()
                // value or the axis's uzo().rsy() is false; the second axis always gets aqna.
                if (set.aqmz().atfs() != null || !dmlChart.Origin().uzo().rsy())
                {
                    dmlChart.Origin().uzo().rsp(set.aqmz(), set.aqne(), set.aqnc());
                }

                dmlChart.__n4e07408562bedb8b60ce05c1().uzo().rsp(set.aqna(), set.aqnf(), set.aqnc());

                if (dmlChart.__n4e07408562bedb8b60ce05c1().uyx() != null)
                {
                    // Labels for point indices 0 to aqnc()-1 take the value from uyx().ahpk();
                    // indices with no ChartDataLabel are skipped.
                    for (int i = 0; i < set.aqnc(); ++i)
                    {
                        ChartDataLabel dmlDataPoint = (ChartDataLabel)(object)set.aqnb().atft(i);
                        if (dmlDataPoint != null)
                        {
                            dmlDataPoint.aizp(dmlChart.__n4e07408562bedb8b60ce05c1().uyx().ahpk() );
                        }
                    }
                }

                foreach (ChartMarker dmlClipRect in set.aqnh())
                {
                    // Each marker's aoyy and aoyz data go to the origin and second axis with no
                    // error-bar settings, using their own atfs().ahoh() as the third argument.
                    dmlChart.Origin().uzo().rsp(dmlClipRect.aoyy(), (ErrorBarSettings)null, dmlClipRect.aoyy().atfs().ahoh());
                    dmlChart.__n4e07408562bedb8b60ce05c1().uzo().rsp(dmlClipRect.aoyz(), (ErrorBarSettings)null, dmlClipRect.aoyz().atfs().ahoh());
                }
            }

            dmlChart.__n4e07408562bedb8b60ce05c1().uzb(IsPercentStacked(a));

            ChartAxis t = dmlChart.__n4e07408562bedb8b60ce05c1();
            // Each call passes the axis's current uzz() OR'd with the group's 3-D flag, so a true
            // uzz() is passed back unchanged; the next pair does the same with vaa() for surface
            // charts.
            t.uyn( t.uzz() | a.IsThreeDimensional() );
            ChartAxis u = dmlChart.__n4e07408562bedb8b60ce05c1();
            u.uyp( u.vaa() | (a.__n5feceb66ffc86f38d952786c() == DmlChartType.SurfaceChart) );
        }

        // Runs once after the loop, so it sees the axes of every group.
        SyncDateAxes( );
    }

    private void SyncDateAxes()
    {
	    // With fewer than two groups nothing is copied.
	    if (Groups().Count < 2)
	    {
		    return;
	    }

	    ArrayList arrayList = new ArrayList();
	    ChartAxis dateAxis = null;
        // Axes with uzq() set are ignored and those with uyv() set become targets; every other
        // axis overwrites the source, so the last one seen wins.
        foreach (ChartAxis a in Series().Entries())
        {
            if (a.uzq())
            {
                continue;
            }

            if (a.uyv())
            {
                arrayList.Add(a);
            }
            else
            {
                dateAxis = a;
            }
        }

	    // Copying starts only after the enumeration ends, so the series map is not changed while
	    // Entries() is being walked.
	    foreach (ChartAxis a in arrayList)
	    {
		    CopyDateAxis( dateAxis, a );
	    }
    }

    private void CopyDateAxis(ChartAxis A_0, ChartAxis A_1)
    {
	    // No copy is made when there is no source or when either axis is of Date type.
	    if (A_0 == null)
	    {
		    return;
	    }

	    if (A_0.uzp() == DmlChartAxisType.Date)
	    {
		    return;
	    }

	    if (A_1.uzp() == DmlChartAxisType.Date)
	    {
		    return;
	    }

	    // The uzn() result takes A_1's key and uyr() value, the source's uzr().uys() value and
	    // uyw(true). It is then stored under A_1's key.
	    ChartAxis copy = A_0.uzn();
	    copy.uyn( A_1.uyn() );
	    copy.uym( A_1.uyr() );
	    copy.uzr().uyp( A_0.uzr().uys() );
	    copy.uyw( true );
	    Series().aovi(copy.uyn(),copy);
    }

    internal RectangleF ComputeGroupBounds(ChartBase A_0, RectangleF A_1, ChartContext3 A_2, bool A_3)
    {
	    // Radar charts get a square at the same origin whose side is two thirds of the shorter
	    // edge: 300 by 240 gives 160 by 160.
	    if (A_0.__n5feceb66ffc86f38d952786c() == DmlChartType.RadarChart)
	    {
		    float num = Math.Min(A_1.Width, A_1.Height) * 2f / 3f;
		    return new RectangleF(A_1.X, A_1.Y, num, num);
	    }

	    // Charts that are not 3-D use the whole rectangle.
	    if (!A_0.IsThreeDimensional())
	    {
		    return A_1;
	    }

	    float num2;

	    if (A_3)
	    {
		    num2 = A_1.Width;
	    }
	    else
	    {
		    num2 = A_1.Height;
	    }

	    // Slot width per point plus twice the context's ovx: a width of 400 with 4 points and ovx
	    // 5 gives 100 + 10 = 110.
	    float num3 = num2 / A_0.GetMaxPointCount();
	    num3 += 2f * A_2.ahme().ovx;
	    float num4 = NumberFormatter.ComputeBarWidth( A_0, num3, context.ahnk().aawy() );
	    // The horizontal and vertical depth offsets are the bar width times the sines of two
	    // context angles passed through AngleMath.ajrh.
	    float num5 = num4 * (float)Math.Sin( AngleMath.ajrh( context.ahnk().aaxe() ) );
	    float num6 = num4 * (float)Math.Sin( AngleMath.ajrh( context.ahnk().aaxd() ) );
	    Grouping grouping = (Grouping)A_0.GetAttributes().anie( DmlChartAttrs.Grouping );

	    // Unless the grouping is stacked or the chart is a clustered 3-D bar, the offsets scale by
	    // the series count, one fewer for surface charts: bar width 30, sine 0.5 and 3 series give
	    // 45.
	    if (!NumberFormatter.IsStackedGrouping( A_0 )
	        && !(A_0.__n5feceb66ffc86f38d952786c() == DmlChartType.Bar3DChart && grouping == Grouping.Clustered))
	    {
            int num7 =A_0.SeriesList().Count;
            if (A_0.__n5feceb66ffc86f38d952786c() == DmlChartType.SurfaceChart
                || A_0.__n5feceb66ffc86f38d952786c() == DmlChartType.Surface3DChart)
            {
                num7 = A_0.SeriesList().Count - 1;
            }

            int num8 = num7;
		    num5 *= (float)num8;
		    num6 *= (float)num8;
	    }

	    // X and Y stay fixed and each edge shrinks by the absolute offset, so a width of 400 minus
	    // 45 gives 355.
	    float num9 = A_1.Height - Math.Abs( num6 );
	    float num10 = A_1.Width - (float)Math.Abs( num5 );

	    return new RectangleF(A_1.X, A_1.Y, num10, num9);
    }

    private void ApplyAxisNumberFormat(ChartAxisBinding A_0, ChartAxis A_1)
    {
	    // Only numeric data with a non-null atfs() on a Value axis is reformatted.
	    if (A_1.uzp() != DmlChartAxisType.Value)
	    {
		    return;
	    }

	    if (A_0.atfs() == null)
	    {
		    return;
	    }

	    if (A_0.atfs().ahof() != DmlChartValueType.Numeric)
	    {
		    return;
	    }

	    // Skipped when the axis's uyl() is set and the first point's wtl() is true.
	    if (A_1.uyl() && A_0.atft( 0 ).wtl())
	    {
		    return;
	    }

	    // When the axis's vae() is set and differs, it replaces the data's ahoc() before cloning,
	    // so the clone carries the axis value.
	    if (A_1.vae() != null && !A_1.vae().Equals( A_0.atfs().ahoc() ))
	    {
		    A_0.atfs().ahod( A_1.vae() );
	    }

	    // The binding receives the clone through atft, and only after that is ahoi() called on the
	    // original atfs() object.
	    A_0.atft( CloneValue( A_0.atfs() ) );
        A_0.atfs().ahoi();
    }

    private ChartValue CloneValue(ChartValue A_0)
    {
	    // The copy starts with the source's ahof(), ahoe() and ahoc() values.
	    ChartValue copy = new ChartValue(A_0.ahof(), A_0.ahoe());
	    copy.ahod( A_0.ahoc() );
	    IntObjectMap.Cursor cursor = A_0.ahob().GetCursor();
	    while (cursor.MoveNext())
	    {
		    // Entries go into the copy as the same objects, so aizp on each ChartDataLabel also
		    // changes the label the source holds.
		    ChartDataLabel label = cursor.Value() as ChartDataLabel;
		    if (label != null)
		    {
			    label.aizp( A_0.ahoc() );
		    }

		    // Every entry is cast to AxisSegment, so an entry of any other type throws
		    // InvalidCastException.
		    copy.ahod( (AxisSegment)cursor.Value() );
	    }

	    return copy;
    }

    private static bool IsPercentStacked(ChartBase A_0)
    {
	    // Only PercentStacked gives true; any other grouping gives false.
	    Grouping grouping = (Grouping)A_0.GetAttributes().anie( DmlChartAttrs.Grouping );
	    return grouping == Grouping.PercentStacked;
    }
}
