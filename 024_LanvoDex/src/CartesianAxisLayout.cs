/*
 * Lays out and draws a two-axis plane. Values on the adnf and adnm axes are mapped linearly into
 * the plot rectangle by ToPlotPoint, which adds the margins adnu and adnx. Gridlines, axis lines
 * and ticks are all placed through ToPlotPoint, and each labelled tick point is passed to adoa.
 * LayoutAxisElements fills the four margins from label sizes, edge-label overhangs and span
 * ratios, so point mapping depends on that layout. Measured label sizes are cached in aljn and
 * aljo.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class CartesianAxisLayout : ChartPlaneRendererBase
{
    /// <summary>
    /// Both label-size caches start empty, so the first size request measures the labels;
    /// adob(flag) runs only after they are reset.
    /// </summary>
    internal CartesianAxisLayout(ChartAxis firstAxis, ChartAxis secondAxis, ChartRenderContext context, RectangleF bounds, bool flag ) : base( firstAxis, secondAxis, context, bounds) 
	{
        aljn = SizeF.Empty;
        aljo = SizeF.Empty;
        adob( flag );
    }

	public override DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

    /// <summary>
    /// Factor that turns a value offset into a length: adnz() divided by adnm.spj(). For example,
    /// 300 over a spj of 6 gives 50 per unit; ToPlotPoint multiplies offsets by it.
    /// </summary>
    private float GetSecondAxisScale()
    {
        return adnz() / ((float)adnm.spj());
    }

    private float GetFirstAxisScale()
	{
		return adny() / ((float)adnf.spj());
	}

	/// <summary>
	/// Distance from adnm.spm() to the end that spq() selects: spk() when spq() is true, otherwise
	/// spl(). The absolute value makes the subtraction order irrelevant. The lower span is the rest
	/// of spj(), so spj 10 with an upper span of 4 leaves 6.
	/// </summary>
	private float GetSecondAxisUpperSpan()
	{
		float span;
		if ( adnm.spq() )
		{
			span = adnm.spk() - adnm.spm();
		}
		else
		{
			span = adnm.spm() - adnm.spl();
		}
		return Math.Abs( span );
	}

	private float GetSecondAxisLowerSpan()
	{
		return ((float)adnm.spj()) - GetSecondAxisUpperSpan();
	}

    private float GetFirstAxisUpperSpan()
    {
        float span;
        if (adnf.spq())
        {
            span = adnf.spk() - adnf.spm();
        }
        else
        {
            span = adnf.spm() - adnf.spl();
        }
        return Math.Abs(span);
    }

    private float GetFirstAxisLowerSpan()
    {
        return ((float)adnf.spj()) - GetFirstAxisUpperSpan();
    }

	/// <summary>
	/// Labels rotate when the widest first-axis label is wider than the room between labelled
	/// ticks, which is the step times the interval. For example, a width of 60 against a step of 25
	/// and an interval of 2 (50) rotates them.
	/// </summary>
	private bool AreFirstAxisLabelsRotated()
	{
		return GetFirstAxisLabelWidth() > GetFirstAxisStep() * GetFirstAxisLabelInterval();
	}

	private float GetSecondAxisLabelWidth()
	{
		return GetSecondAxisLabelSize().Width;
	}

	private float GetFirstAxisLabelWidth()
	{
		return GetFirstAxisLabelSize().Width;
	}

	/// <summary>
	/// Rotated labels use the vertical extent of a box turned 45 degrees instead of their plain
	/// height.
	/// </summary>
	private float GetFirstAxisLabelHeight()
	{
		if ( AreFirstAxisLabelsRotated() )
		{
			return GetRotatedExtent( GetFirstAxisLabelSize() );
		}
		return GetFirstAxisLabelSize().Height;
	}

    /// <summary>
    /// Spacing between adjacent points: adnz() split into Length - 1 gaps, so 5 points over 200
    /// give 50.
    /// </summary>
    private float GetSecondAxisStep()
    {
        return adnz() / (adnm.sph().Length - 1);
    }

    /// <summary>
    /// The tick loops label only the indices that are divisible by this interval.
    /// </summary>
    private int GetSecondAxisLabelInterval()
    {
        return NumericHelper.afcd(GetSecondAxisStep(), adnm.spc(), adnh);
    }

	private float GetFirstAxisStep()
	{
		return adny() / (adnf.sph().Length - 1);
	}

    private int GetFirstAxisLabelInterval()
    {
        return NumericHelper.afcd(GetFirstAxisStep(), adnf.spc(), adnh);
    }

	/// <summary>
	/// Returns half a step when spg() is set, which shifts positions to the middle of a band;
	/// otherwise returns zero.
	/// </summary>
	private float GetFirstAxisOffset()
	{
		if ( adnf.spg() )
		{
			return GetFirstAxisStep() / 2f;
		}
		return 0f;
	}

	private float GetSecondAxisOffset()
	{
		if ( !adnm.spg() )
		{
			return 0f;
		}
		return GetSecondAxisStep() / 2f;
	}

    /// <summary>
    /// SizeF.IsEmpty is true only when both sides are zero, so a zero-sized measurement is repeated
    /// on every call.
    /// </summary>
    private SizeF GetFirstAxisLabelSize()
    {
        if (aljn.IsEmpty)
        {
            aljn = MeasureLabels(adnf.sph(), adnf);
        }
        return aljn;
    }

	private SizeF GetSecondAxisLabelSize()
	{
		if ( aljo.IsEmpty )
		{
			aljo = MeasureLabels( adnm.sph(), adnm );
		}
		return aljo;
	}

	public override PointF GetOriginPoint()
	{
		return ToPlotPoint( adnf.spm(), adnm.spm() );
	}

	/// <summary>
	/// When adnn is false, the two inputs are swapped before mapping. The band offset is added to X
	/// but subtracted from Y, because ToPlotPoint lowers Y as second-axis values grow unless
	/// adnm.spq() is set.
	/// </summary>
	public override PointF __n4e07408562bedb8b60ce05c1( float firstValue, float secondValue )
	{
		float second;
		float first;
		if ( adnn )
		{
			first = firstValue;
			second = secondValue;
		}
		else
		{
			first = secondValue;
			second = firstValue;
		}
		PointF location = ToPlotPoint( first, second );
		return new PointF( location.X + GetFirstAxisOffset(), location.Y - GetSecondAxisOffset() );
	}

	/// <summary>
	/// Linear map from values to plot coordinates. Example: with spl 0, spj 10 and adny() 200 the
	/// scale is 20, so value 3 gives x 60, or 200 - 60 = 140 when adnf.spq() reverses it; adnu is
	/// then added. The second axis is reversed from adnz() unless adnm.spq() is set, and adnx is
	/// added.
	/// </summary>
	private PointF ToPlotPoint(float firstValue, float secondValue)
	{
		float x = firstValue - adnf.spl();
		float y = secondValue - adnm.spl();
		if ( adnf.spq() )
		{
			x = adny() - x * GetFirstAxisScale();
		}
		else
		{
			x = x * GetFirstAxisScale();
		}
		x += ((float)adnu);
		if ( adnm.spq() )
		{
			y = y * GetSecondAxisScale();
		}
		else
		{
			y = adnz() - y * GetSecondAxisScale();
		}
		y += ((float)adnx);
		return new PointF( x, y );
	}

	/// <summary>
	/// First-axis gridlines span the second axis from spl() to spk() at adnf.spm(). The soo() set
	/// is drawn before the som() set, and each is drawn only when present.
	/// </summary>
	protected override void DrawFirstAxisLines()
	{
        PointF start = ToPlotPoint(adnf.spm(), adnm.spl());
        PointF end = ToPlotPoint(adnf.spm(), adnm.spk());
        if (adnf.soo() != null)
        {
            DrawGridLines(adnf, start, end, true, false);
        }
        if (adnf.som() != null)
        {
            DrawGridLines(adnf, start, end, true, true);
        }
    }

	/// <summary>
	/// Counterpart for the second axis: its lines run along the first axis from spl() to spk() at
	/// adnm.spm().
	/// </summary>
	protected override void __n4e07408562bedb8b60ce05c1()
	{
        PointF start = ToPlotPoint(adnf.spl(), adnm.spm());
        PointF end = ToPlotPoint(adnf.spk(), adnm.spm());
        if (adnm.soo() != null)
        {
            DrawGridLines(adnm, start, end, false, false);
        }
        if (adnm.som() != null)
        {
            DrawGridLines(adnm, start, end, false, true);
        }
    }

	/// <summary>
	/// major selects sph() points with som() lines; otherwise it uses spi() points with soo().
	/// </summary>
	private void DrawGridLines( ChartAxis axis, PointF start, PointF end, bool vertical, bool major )
	{
        ChartDataPoint[] points = major ? axis.sph() : axis.spi();
		ShapeCollection lines = major ? axis.som() : axis.soo();
		foreach ( ChartDataPoint point in points )
		{
			// The value is passed for both coordinates because only X is used for vertical lines
			// and only Y for horizontal ones.
			PointF location = ToPlotPoint(point.__n5feceb66ffc86f38d952786c(), point.__n5feceb66ffc86f38d952786c());
			PointF lineStart;
			PointF lineEnd;
			if ( vertical )
			{
				lineStart = new PointF( location.X, start.Y );
				lineEnd = new PointF( location.X, end.Y );
			}
			else
			{
				lineStart = new PointF( start.X, location.Y );
				lineEnd = new PointF( end.X, location.Y );
			}
			__nd4735e3a265e16eee03f5971( lineStart, lineEnd, lines, major );
		}
	}

	/// <summary>
	/// Draws the axis line, then a tick of length adng at each point, placed below unless snz() is
	/// Top. Only every GetFirstAxisLabelInterval()-th point, starting at index 0, is passed to
	/// adoa.
	/// </summary>
	protected override void DrawFirstAxisMarks()
	{
		PointF start = ToPlotPoint( adnf.spl(), adnm.spm() );
		PointF end = ToPlotPoint( adnf.spk(), adnm.spm() );
		__nd4735e3a265e16eee03f5971( start, end, adnf.soy() );
		for ( int index = 0 ; index < adnf.sph().Length ; index++ )
		{
			ChartDataPoint point = adnf.sph()[ index ];
			PointF location = ToPlotPoint( point.__n5feceb66ffc86f38d952786c(), adnm.spm() );
			float tickY = location.Y + adng;
			if ( adnf.snz() == AxisPosition.Top )
			{
				tickY = location.Y - adng;
			}
			PointF tickStart = new PointF( location.X, tickY );
			__nd4735e3a265e16eee03f5971( tickStart, location, adnf.soy() );
			if ( index % GetFirstAxisLabelInterval() != 0 )
			{
				continue;
			}
			adoa( point, false );
		}
	}

	/// <summary>
	/// Same pattern along the second axis, with ticks of length adno to the right unless snz() is
	/// Left.
	/// </summary>
	protected override void DrawSecondAxisMarks()
	{
		PointF start = ToPlotPoint( adnf.spm(), adnm.spl() );
		PointF end = ToPlotPoint( adnf.spm(), adnm.spk() );
		__nd4735e3a265e16eee03f5971( start, end, adnm.soy() );
		for ( int index = 0 ; index < adnm.sph().Length ; index++ )
		{
			ChartDataPoint point = adnm.sph()[ index ];
			PointF location = ToPlotPoint( adnf.spm(), point.__n5feceb66ffc86f38d952786c() );
			float tickX = location.X + adno;
			if ( adnm.snz() == AxisPosition.Left )
			{
				tickX = location.X - adno;
			}
			PointF tickStart = new PointF( tickX, location.Y );
			__nd4735e3a265e16eee03f5971( tickStart, location, adnm.soy() );
			if ( index % GetSecondAxisLabelInterval() != 0 )
			{
				continue;
			}
			adoa( point, true );
		}
	}

	/// <summary>
	/// The label is anchored at the point's value on its own axis and at spn() of the other axis.
	/// Its box is then offset by the gap adnj or adni on the side that spo() chooses.
	/// </summary>
	protected override void DrawDataLabel( ChartDataPoint point, bool secondAxis )
	{
		float firstValue;
		ChartAxis axis;
		if ( secondAxis )
		{
			firstValue = adnf.spn();
		}
		else
		{
			firstValue = point.__n5feceb66ffc86f38d952786c();
		}
		float secondValue;
		if ( secondAxis )
		{
			secondValue = point.__n5feceb66ffc86f38d952786c();
		}
		else
		{
			secondValue = adnm.spn();
		}
		if ( secondAxis )
		{
			axis = adnm;
		}
		else
		{
			axis = adnf;
		}
		PointF location = ToPlotPoint( firstValue, secondValue );
		ElementLayout layout = point.__n5feceb66ffc86f38d952786c( adnh.adoz(), axis.spc(), axis.soy(), adnh );
		float y = location.Y;
		float x = location.X;
		if ( secondAxis )
		{
			// Centres the box vertically on the point and its band.
			y += -GetSecondAxisOffset() - layout.aivz().Height / 2f;
			if ( axis.spo() )
			{
				x -= layout.aivz().Width + adnj;
			}
			else
			{
				x += adnj;
			}
		}
		else
		{
			if ( axis.spo() )
			{
				y += adni;
			}
			else
			{
				y -= layout.aivz().Height + adni;
			}
			// Unrotated labels are centred on the tick. Rotated ones end at the tick when spo() is
			// set and start there otherwise, so the rotation pivot sits at the tick.
			if ( !AreFirstAxisLabelsRotated() )
			{
				x += GetFirstAxisOffset() - layout.aivz().Width / 2f;
			}
			else if ( axis.spo() )
			{
				x += GetFirstAxisOffset() - layout.aivz().Width;
			}
			else
			{
				x += GetFirstAxisOffset();
			}
		}
		PointF position = new PointF( x, y );
		layout.aivy().__nd4735e3a265e16eee03f5971().ahbo(position.X, position.Y);
        LayoutResult result = new LayoutResult();
		result.hwi(layout.aivy());
		// Rotated labels turn -45 degrees about the corner (X + width, Y) when spo() is set, or
		// about (X, Y + height) otherwise.
		if ( !secondAxis && AreFirstAxisLabelsRotated() )
		{
			float pivotX = axis.spo() ? position.X + layout.aivz().Width : position.X;
            float pivotY = axis.spo() ? position.Y : position.Y + layout.aivz().Height;
			result.aeuz( new ShapeOutline() );
			result.__nd4735e3a265e16eee03f5971().ahbo( -45f, new PointF( pivotX, pivotY ) );
		}
		adnh.ados().hwi( result );
	}

	/// <summary>
	/// Divides the active step by whole + hundredths / 100; adnn picks the first axis. For example,
	/// a step of 60 with 1 and 50 gives 60 / 1.5 = 40.
	/// </summary>
	internal float ComputeScaledValue(int whole, int hundredths)
	{
		float step = default( float );
		if ( adnn )
		{
			return GetFirstAxisStep() / (whole + hundredths / 100f);
		}
		step = GetSecondAxisStep();
		return step / (whole + hundredths / 100f);
	}

    /// <summary>
    /// ScaleMargins must run after both margin passes, because it rescales and clamps the values
    /// that they set.
    /// </summary>
    protected override void LayoutAxisElements()
    {
        LayoutSecondAxisMargin();
        LayoutFirstAxisMargin();
        ScaleMargins();
    }

    /// <summary>
    /// When spp() is set on an axis, the margin on the side that its spo() selects is shrunk by the
    /// other axis's span ratio. The fallback is adnl or the edge overhang.
    /// </summary>
    private void ScaleMargins()
    {
        if (adnf.spp())
        {
            if (adnf.spo())
            {
                adns = ScaleMargin(adns, adnp.Height, GetSecondAxisUpperSpan(), adnm.spj(), adnl);
            }
            else
            {
                adnx = ScaleMargin(adnx, adnp.Height, GetSecondAxisLowerSpan(), adnm.spj(), adnl);
            }
        }
        if (adnm.spp())
        {
            if (adnm.spo())
            {
                adnu = ScaleMargin(adnu, adnp.Width, GetFirstAxisUpperSpan(), adnf.spj(), GetEdgeLabelOverhang(true));
            }
            else
            {
                adnw = ScaleMargin(adnw, adnp.Width, GetFirstAxisLowerSpan(), adnf.spj(), GetEdgeLabelOverhang(false));
            }
        }
        ClampMargins();
    }

    /// <summary>
    /// Keeps the horizontal margins at least adnk and the vertical margins at least adnl after
    /// scaling.
    /// </summary>
    private void ClampMargins()
    {
        adnu = Math.Max(adnu, adnk);
        adnw = Math.Max(adnw, adnk);
        adnx = Math.Max(adnx, adnl);
        adns = Math.Max(adns, adnl);
    }

    /// <summary>
    /// Returns (1 - span/range) * margin when the margin's share of total exceeds the span's share
    /// of range; otherwise returns fallback. Example: 40 of 200 is 0.2 and 1 of 10 is 0.1, so the
    /// result is 0.9 * 40 = 36; a margin of 10 (0.05) returns fallback. A NaN ratio also takes the
    /// scaling branch.
    /// </summary>
    private static float ScaleMargin(float margin, float total, float span, float range, float fallback)
    {
        float marginRatio;
        float spanRatio;
        marginRatio = margin / total;
        spanRatio = span / range;
        if (!(marginRatio <= spanRatio))
        {
            return (1f - spanRatio) * margin;
        }
        return fallback;
    }

    /// <summary>
    /// When soh() or sny() is set, adnx and adns keep their values. Otherwise the label side gets
    /// the label height plus adni, and the opposite side gets adnl.
    /// </summary>
    private void LayoutFirstAxisMargin()
    {
        float margin;
        if (adnf.soh() || adnf.sny())
        {
            return;
        }
        margin = GetFirstAxisLabelHeight() + adni;
        adnx = adnf.spo() ? adnl : margin;
        adns = adnf.spo() ? margin : adnl;
    }

    private void LayoutSecondAxisMargin()
	{
        if (!adnm.soh() && !adnm.sny())
        {
            float margin = GetSecondAxisLabelWidth() + adnj;
            adnu = adnm.spo() ? margin : adnk;
            adnw = adnm.spo() ? adnk : margin;
        }
        float leading;
        float trailing;
        leading = GetEdgeLabelOverhang(true);
        trailing = GetEdgeLabelOverhang(false);
        // Overhangs are recomputed after each widening, and the loop ends once both margins cover
        // the freshly computed values.
        while (adnu < leading || adnw < trailing)
        {
            adnu = Math.Max(adnu, leading);
            adnw = Math.Max(adnw, trailing);
            leading = GetEdgeLabelOverhang(true);
            trailing = GetEdgeLabelOverhang(false);
        }
    }

	/// <summary>
	/// Margin that the outermost first-axis label needs. Unrotated labels need half their width, or
	/// nothing when spg() centres them in a band. Rotated labels need their rotated extent only on
	/// the side where spo() equals leading, less half a step when banded.
	/// </summary>
	private float GetEdgeLabelOverhang( bool leading )
	{
		if ( adnf.soh() || adnf.sny() )
		{
			return 0f;
		}
		bool fromStart;
		if ( leading )
		{
			// spq() reverses the axis, so the leading edge shows the last point instead of the
			// first.
			fromStart = !adnf.spq();
		}
		else
		{
			fromStart = adnf.spq();
		}
		SizeF size = GetEdgeLabelSize( fromStart );
		if ( !AreFirstAxisLabelsRotated() )
		{
			if ( adnf.spg() )
			{
				return 0f;
			}
			return size.Width / 2f;
		}
		float extent = GetRotatedExtent( size );
		if ( adnf.spo() != leading )
		{
			return 0f;
		}
		if ( adnf.spg() )
		{
			return extent - GetFirstAxisStep() / 2f;
		}
		return extent;
	}

	/// <summary>
	/// Scans inward from the chosen end past points whose udw() is spr3908.blk; if every point
	/// matches, the opposite end point is used.
	/// </summary>
	private SizeF GetEdgeLabelSize(bool fromStart)
	{
		ChartDataPoint point;
		int index;
		if ( fromStart )
		{
			index = 0;
			point = adnf.sph()[ index ];
			while ( point.udw() == spr3908.blk && index < adnf.sph().Length - 1 )
			{
				index++;
				point = adnf.sph()[ index ];
			}
		}
		else
		{
			index = adnf.sph().Length - 1;
			point = adnf.sph()[ index ];
			while ( point.udw() == spr3908.blk && index > 0 )
			{
				index--;
				point = adnf.sph()[ index ];
			}
		}
		ElementLayout layout = point.__n5feceb66ffc86f38d952786c( adnh.adoz(), adnf.spc(), adnf.soy(), adnh );
		RectangleF bounds = layout.aivz();
		return bounds.Size;
	}

	/// <summary>
	/// The width and height maxima are taken independently, so they may come from different labels.
	/// An empty array gives a zero size.
	/// </summary>
	private SizeF MeasureLabels(ChartDataPoint[] points, ChartAxis axis)
	{
		float width = 0f;
		float height = 0f;
		for ( int index = 0 ; index < points.Length ; index++ )
		{
			ChartDataPoint point = points[ index ];
			ElementLayout layout = point.__n5feceb66ffc86f38d952786c( adnh.adoz(), axis.spc(), axis.soy(), adnh );
			width = Math.Max( width, layout.aivz().Width );
			height = Math.Max( height, layout.aivz().Height );
		}
		return new SizeF( width, height );
	}

	/// <summary>
	/// Extent of a w by h box rotated 45 degrees, equal to (w + h) / √2. For example, 10 by 4 gives
	/// 7.07 + 2.83 = 9.90.
	/// </summary>
	private static float GetRotatedExtent(SizeF size)
	{
		float widthPart = (float)Math.Sqrt( size.Width * size.Width / 2f );
		float heightPart = (float)Math.Sqrt( size.Height * size.Height / 2f );
		return widthPart + heightPart;
	}

}
