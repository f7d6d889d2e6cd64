using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Represents a cartesian chart plane.
/// </summary>
internal class CartesianChartPlane : spr᪽
{
	private SizeF horizontalLabelSize = SizeF.Empty;
	private SizeF verticalLabelSize = SizeF.Empty;

	#region  Construction and destruction.

	/// <summary>
	/// Initializes a new instance of the cartesian chart plane.
	/// </summary>
	internal CartesianChartPlane(
		sprᦸ parentPresentation,
		sprᦸ rendererPresentation,
		sprᢢ parentPlot,
		RectangleF plotArea,
		bool noMainGridLines)
		: base(parentPresentation, rendererPresentation, parentPlot, plotArea)
	{
		this.ᜂ(noMainGridLines);
	}
	#endregion

	#region Instance properties

	/// <summary>
	/// Gets type of the chart plane.
	/// </summary>
	public override DmlChartPlaneType PlaneType
	{
		get { return DmlChartPlaneType.Cartesian; }
	}

	private float VerticalScale
	{
		get { return ᜤ() / jyu.gdb(); }
	}

	private float HorizontalScale
	{
		get { return ᜢ() / jyn.gdb(); }
	}

	private float VerticalCrossDistance
	{
		get { return jyu.gde() ? Math.Abs( jyu.gdc() - jyu.ᜆ() ) : Math.Abs( jyu.ᜆ() - jyu.ᜋ() ); }
	}

	private float VerticalRemainder
	{
		get { return jyu.gdb() - VerticalCrossDistance; }
	}


	private float HorizontalCrossDistance
	{
		get { return jyn.gde() ? Math.Abs( jyn.gdc() - jyn.ᜆ() ) : Math.Abs( jyn.ᜆ() - jyn.ᜋ() ); }
	}

	private float HorizontalRemainder
	{
		get { return jyn.gdb() - HorizontalCrossDistance; }
	}


	private bool HorizontalLabelsRotated
	{
		// Labels tilt once the widest label is wider than the space between the labels actually
		// drawn (tick spacing times label step).
		get { return this.HorizontalLabelWidth > this.HorizontalTickSpacing * this.HorizontalLabelStep; }
	}

	private float VerticalLabelWidth
	{
		get { return VerticalLabelSize.Width; }
	}

	private float HorizontalLabelWidth
	{
		get { return this.HorizontalLabelSize.Width; }
	}

	private float HorizontalLabelHeight
	{
		get { return this.HorizontalLabelsRotated ? GetDiagonal( this.HorizontalLabelSize ) : this.HorizontalLabelSize.Height; }
	}

	/// <summary>
	/// Distance between vertical values on the screen.
	/// </summary>
	private float VerticalTickSpacing
	{
		// Assumes at least two major ticks; with one tick this divides by zero.
		get { return ᜤ() / ( jyu.gda().Length - 1 ); }
	}

	private int VerticalLabelStep
	{
		get { return pk.ᜀ( this.VerticalTickSpacing, jyu.gcy(), jyp ); }
	}

	/// <summary>
	/// Distance between horizontal values on the screen.
	/// </summary>
	private float HorizontalTickSpacing
	{
		// Same rule as the vertical spacing: one tick divides by zero.
		get { return ᜢ() / ( jyn.gda().Length - 1 ); }
	}

	private int HorizontalLabelStep
	{
		get { return pk.ᜀ( this.HorizontalTickSpacing, jyn.gcy(), jyp ); }
	}

	private float HorizontalCategoryOffset
	{
		get { return jyn.ᜪ() ? this.HorizontalTickSpacing / 2f : 0f; }
	}

	private float VerticalCategoryOffset
	{
		get { return jyu.ᜪ() ? this.VerticalTickSpacing / 2f : 0f; }
	}

	private SizeF HorizontalLabelSize
	{
		get
		{
			// The measured size is cached; a measured size of zero counts as empty, so it is
			// measured again on each read.
			if ( horizontalLabelSize.IsEmpty )
				horizontalLabelSize = this.MeasureLabels( jyn.gda(), jyn );

			return horizontalLabelSize;
		}
	}

	private SizeF VerticalLabelSize
	{
		get
		{
			if ( verticalLabelSize.IsEmpty )
				verticalLabelSize = this.MeasureLabels( jyu.gda(), jyu );

			return verticalLabelSize;
		}
	}

	#endregion

	public override PointF OriginPoint()
	{
		return this.CalculatePoint( jyn.ᜆ(), jyu.ᜆ() );
	}

	#region Instance methods

	/// <summary>
	/// Calculates point for given x and y values.
	/// </summary>
	/// <param name="x">Data on X-axis.</param>
	/// <param name="y">Data on Y-axis.</param>
	/// <returns>Calculated point.</returns>
	public override PointF TransformPoint( float x, float y )
	{
		// When jyv is false the data axes are swapped, so x and y trade places before mapping.
		if ( !jyv )
		{
			float t = x;
			x = y;
			y = t;
		}
		 
		//Calculate screen point
		var tmp = this.CalculatePoint( x, y );
		// Category axes put points in the middle of a tick interval, so half the spacing is added;
		// Y goes up on the page, so it is subtracted.
		return new PointF( tmp.X + this.HorizontalCategoryOffset, tmp.Y - this.VerticalCategoryOffset );
	}


	/// <summary>
	/// Calculates point for given x and y values.
	/// </summary>
	/// <param name="x">Data on X-axis.</param>
	/// <param name="y">Data on Y-axis.</param>
	/// <returns>Calculated point.</returns>
	private PointF CalculatePoint( float x, float y )
	{
		x -= jyn.ᜋ();
		y -= jyu.ᜋ();

		// When gde() is set the axis runs the other way, so the value is measured back from the
		// far edge.
		if ( jyn.gde() )
			x = ᜢ() - x * this.HorizontalScale;
		else
			x = x * this.HorizontalScale;

		// Pixel positions are relative to the plot, so the left and top margins are added after
		// scaling.
		x += jza;

		// Page Y grows downward, so the usual direction is flipped by subtracting from the height,
		// while gde() keeps it unflipped.
		if ( jyu.gde() )
			y = y * this.VerticalScale;
		else
			y = ᜤ() - y * this.VerticalScale;

		y += jzd;

		return new PointF( x, y );
	}

	/// <summary>
	/// Draws the gridlines of the horizontal axis.
	/// </summary>
	protected override void DrawHorizontalGridLines()
	{
		PointF top, bottom;

		//create points 
		top = this.CalculatePoint( jyn.ᜆ(), jyu.ᜋ() );
		bottom = this.CalculatePoint( jyn.ᜆ(), jyu.gdc() );

		if ( jyn.ᜩ() != null )
			this.DrawGridLines( jyn, top, bottom, true, false );

		if ( jyn.gct() != null )
			this.DrawGridLines( jyn, top, bottom, true, true );
	}

	/// <summary>
	/// Draws the gridlines of the vertical axis.
	/// </summary>
	protected override void DrawVerticalGridLines()
	{
		PointF left, right;

		//create points 
		left = this.CalculatePoint( jyn.ᜋ(), jyu.ᜆ() );
		right = this.CalculatePoint( jyn.gdc(), jyu.ᜆ() );

		if ( jyu.ᜩ() != null )
			this.DrawGridLines( jyu, left, right, false, false );

		if ( jyu.gct() != null )
			this.DrawGridLines( jyu, left, right, false, true );
	}

	/// <summary>
	/// Draws gridlines for axis.
	/// </summary>
	/// <param name="axis">Corresponding axis.</param>
	/// <param name="start">Start point.</param>
	/// <param name="end">End point.</param>
	/// <param name="vertical">Indicates whether gridlines are vertical.</param>
	/// <param name="major">Indicates whether major gridlines are drawn.</param>
	private void DrawGridLines( sprᦸ axis, PointF start, PointF end, bool vertical, bool major )
	{
		sprᣊ[] tmp_ticks;
		spr᳹ line;

		sprᣊ tick;
		PointF general;
		PointF first;
		PointF point;

		if ( major )
		{
			tmp_ticks = axis.gda();
			line = axis.gct();
		}
		else
		{
			tmp_ticks = axis.ᜥ();
			line = axis.ᜩ();
		}

		for ( int i = 0; i < tmp_ticks.Length; i++ )
		{
			tick = tmp_ticks[i];
			// The tick value goes in as both coordinates; only the component on the side of the
			// gridline's axis is used.
			general = this.CalculatePoint( tick.ᜀ(), tick.ᜀ() );

			if ( vertical )
			{
				first = new PointF( general.X, start.Y );
				point = new PointF( general.X, end.Y );
			}
			else
			{
				first = new PointF( start.X, general.Y );
				point = new PointF( end.X, general.Y );
			}

			this.ᜀ( first, point, line, major );
		}
	}


	/// <summary>
	/// Draws the horizontal axis with its ticks and labels.
	/// </summary>
	protected override void DrawHorizontalTicks()
	{
		sprᣊ tick;
		PointF general;

		PointF start, end;

		float coordinate;
		PointF point;

		//Calculate first and last points
		start = this.CalculatePoint( jyn.ᜋ(), jyu.ᜆ() );
		end = this.CalculatePoint( jyn.gdc(), jyu.ᜆ() );

		//Draw main axis line
		this.ᜀ( start, end, jyn.ᜊ() );

		//Process all ticks
		for ( int i = 0; i < jyn.gda().Length; i++ )
		{
			//Create point
			tick = jyn.gda()[i];
			general = this.CalculatePoint( tick.ᜀ(), jyu.ᜆ() );

			if ( jyn.ᜬ() == AxisPosition.Top )
				coordinate = general.Y - jyo;
			else
				coordinate = general.Y + jyo;

			point = new PointF( general.X, coordinate );

			this.ᜀ( point, general, jyn.ᜊ() );

			// Only every HorizontalLabelStep-th tick gets a label, starting with the first; the
			// step must not be zero.
			if ( i % this.HorizontalLabelStep == 0 )
				this.ᜁ( tick, false );
		}
	}

	/// <summary>
	/// Draws the vertical axis with its ticks and labels.
	/// </summary>
	protected override void DrawVerticalTicks()
	{
		sprᣊ tick;
		PointF general;

		PointF start, end;

		float coordinate;
		PointF point;

		//Calculate first and last point
		start = this.CalculatePoint( jyn.ᜆ(), jyu.ᜋ() );
		end = this.CalculatePoint( jyn.ᜆ(), jyu.gdc() );

		//Draw main axis line
		this.ᜀ( start, end, jyu.ᜊ() );

		//Process all ticks
		for ( int i = 0; i < jyu.gda().Length; i++ )
		{
			//creates point
			tick = jyu.gda()[i];
			general = this.CalculatePoint( jyn.ᜆ(), tick.ᜀ() );

			if ( jyu.ᜬ() == AxisPosition.Left )
				coordinate = general.X - jyw;
			else
				coordinate = general.X + jyw;

			point = new PointF( coordinate, general.Y );

			this.ᜀ( point, general, jyu.ᜊ() );

			// Only every VerticalLabelStep-th tick gets a label, starting with the first.
			if ( i % this.VerticalLabelStep == 0 )
				this.ᜁ( tick, true );
		}
	}

	/// <summary>
	/// Draws label of the axis tick.
	/// </summary>
	/// <param name="tick">Corresponding tick.</param>
	/// <param name="vertical">Flag showing whether axis is vertical.</param>
	protected override void DrawAxisLabel( sprᣊ tick, bool vertical )
	{
		float x, y;
		sprᦸ axis;
		sprḳ text;

		PointF result;

		if ( vertical )
		{
			x = jyn.ᜐ();
			y = tick.ᜀ();
			axis = jyu;
		}
		else
		{
			x = tick.ᜀ();
			y = jyu.ᜐ();
			axis = jyn;
		}

		result = this.CalculatePoint( x, y );
		text = tick.ᜀ( jyp.ᜆ(), axis.gcy(), axis.ᜊ(), jyp );

		float top = result.Y;
		float left = result.X;

		if ( vertical )
		{
			top += -this.VerticalCategoryOffset - text.ᜁ().Height / 2f;
			left += axis.ᜮ() ? -( text.ᜁ().Width + jyr ) : jyr;
		}
		else
		{
			top += axis.ᜮ() ? jyq : -( text.ᜁ().Height + jyq );

			// Upright labels are centred on the tick; tilted labels are anchored at one corner so
			// they lean away from the axis.
			if ( !this.HorizontalLabelsRotated )
				left += this.HorizontalCategoryOffset - text.ᜁ().Width / 2f;
			else
				left += axis.ᜮ()
					? this.HorizontalCategoryOffset - text.ᜁ().Width
					: this.HorizontalCategoryOffset;
		}

		result = new PointF( left, top );

		text.ᜀ().ᜀ().ᜀ( result.X, result.Y );

		LayoutModel model = new LayoutModel();
		model.ᜁ( text.ᜀ() );

		//Rotation
		if ( !vertical && this.HorizontalLabelsRotated )
		{
			// The pivot is the label corner nearest the axis, so the text turns about the tick
			// point.
			float rotation_x = axis.ᜮ() ? result.X + text.ᜁ().Width : result.X;
			float rotation_y = axis.ᜮ() ? result.Y : result.Y + text.ᜁ().Height;

			model.ᜀ( new sprᰨ() );
			model.ᜀ().ᜀ( -45f, new PointF( rotation_x, rotation_y ) );
		}

		jyp.ᜄ().ᜁ( model );
	}

	/// <summary>
	/// Return distance between values on the screen. 
	/// </summary>
	/// <param name="major_value">Major division interval on axis.</param>
	/// <param name="argValue">x or y value of axis.</param>
	/// <returns>Scaled distance between axis values.</returns>
	internal float ComputeLabelScale( int major_value, int argValue )
	{
		float tmp;

		if ( jyv )
			tmp = HorizontalTickSpacing;
		else
			tmp = VerticalTickSpacing;

		// argValue is a percentage added to the major interval; spacing 50 with major 2 and 50%
		// gives 50 / 2.5 = 20.
		return tmp / ( major_value + argValue / 100f );
	}

	/// <summary>
	/// Updates the margins of the plane.
	/// </summary>
	protected override void UpdateLayout()
	{
		// Horizontal margins go first because vertical label height depends on whether the labels
		// are tilted, and that is worked out with the final widths.
		this.UpdateHorizontalMargins();

		this.UpdateVerticalMargins();

		// Runs last because it needs the margins set above.
		this.FitMarginsToCrossing();
	}

	/// <summary>
	/// Adjusts the margins to the crossing points of both axes.
	/// </summary>
	private void FitMarginsToCrossing()
	{
		// Only when the axis crosses inside the range: a margin the labels only partly need is
		// trimmed by the plot share on that side.
		if ( jyn.gdd() )
		{
			if ( !jyn.ᜮ() )
				jzd = LimitMargin( jzd, jyx.Height, this.VerticalRemainder, jyu.gdb(), jyt );
			else
				jyz = LimitMargin( jyz, jyx.Height, this.VerticalCrossDistance, jyu.gdb(), jyt );
		}

		if ( jyu.gdd() )
		{
			if ( !jyu.ᜮ() )
				jzc = LimitMargin( jzc, jyx.Width, this.HorizontalRemainder, jyn.gdb(), this.GetHorizontalOverhang( false ) );
			else
				jza = LimitMargin( jza, jyx.Width, this.HorizontalCrossDistance, jyn.gdb(), this.GetHorizontalOverhang( true ) );
		}

		// Trimming may go below the minimum, so the minimums are applied again last.
		this.EnsureMinimumMargins();
	}

	/// <summary>
	/// Keeps the margins at their minimum sizes.
	/// </summary>
	private void EnsureMinimumMargins()
	{
		jza = Math.Max( jza, jys );
		jzc = Math.Max( jzc, jys );
		jzd = Math.Max( jzd, jyt );
		jyz = Math.Max( jyz, jyt );
	}

	private static float LimitMargin(
		float margin,
		float area,
		float part,
		float range,
		float minimum )
	{
		float marginRatio = margin / area;
		float partRatio = part / range;

		// If the margin is already small enough relative to the axis part, it drops to the
		// minimum.
		if ( marginRatio <= partRatio )
			return minimum;

		// When the margin takes a larger share of the area than the part takes of the range, the
		// margin shrinks by that share; margin 30 with part/range 0.25 gives 22.5.
		return ( 1f - partRatio ) * margin;
	}


	/// <summary>
	/// Calculates the top and bottom margins.
	/// </summary>
	private void UpdateVerticalMargins()
	{
		// Hidden or deleted axes keep their margins as they are.
		if ( jyn.gcr() || jyn.ᜄ() )
			return;

		// Tilted labels take up their diagonal extent instead of their height.
		float desc_y = this.HorizontalLabelHeight + jyq;

		jzd = jyn.ᜮ() ? jyt : desc_y;
		jyz = jyn.ᜮ() ? desc_y : jyt;
	}

	/// <summary>
	/// Calculates the left and right margins.
	/// </summary>
	private void UpdateHorizontalMargins()
	{
		if ( !jyu.gcr() && !jyu.ᜄ() )
		{
			float desc_x = this.VerticalLabelWidth + jyr;

			jza = jyu.ᜮ() ? desc_x : jys;
			jzc = jyu.ᜮ() ? jys : desc_x;
		}

		float left = this.GetHorizontalOverhang( true );
		float right = this.GetHorizontalOverhang( false );

		// Overhang depends on the margins already set, so the margins are raised and the overhang
		// measured again until both sides cover it; each pass only grows jza and jzc.
		while ( jza < left || jzc < right )
		{
			jza = Math.Max( jza, left );
			jzc = Math.Max( jzc, right );

			left = this.GetHorizontalOverhang( true );
			right = this.GetHorizontalOverhang( false );
		}
	}

	/// <summary>
	/// Calculates how far the horizontal labels reach beyond the plane.
	/// </summary>
	/// <param name="is_left">Flag showing whether the left side is measured.</param>
	/// <returns>Size of the overhang.</returns>
	private float GetHorizontalOverhang( bool is_left )
	{
		if ( jyn.gcr() || jyn.ᜄ() )
			return 0f;

		bool fromStart = is_left ? !jyn.gde() : jyn.gde();
		SizeF size = this.MeasureEdgeLabel( fromStart );

		// Upright labels on a value axis stick out half their width past the end tick; on a
		// category axis they are centred inside, so they do not.
		if ( !this.HorizontalLabelsRotated )
			return jyn.ᜪ() ? 0f : size.Width / 2f;

		float diagonal = GetDiagonal( size );

		// Tilted labels only stick out on the side they lean toward.
		if ( is_left != jyn.ᜮ() )
			return 0f;

		// The half interval of a category axis takes up part of the overhang.
		if ( jyn.ᜪ() )
			return diagonal - this.HorizontalTickSpacing / 2f;

		return diagonal;
	}


	/// <summary>
	/// Measures the first shown label at one end of the horizontal axis.
	/// </summary>
	/// <param name="fromStart">Flag showing whether the search starts at the first tick.</param>
	/// <returns>Size of the label.</returns>
	private SizeF MeasureEdgeLabel( bool fromStart )
	{
		int index = fromStart ? 0 : jyn.gda().Length - 1;
		sprᣊ tick = jyn.gda()[index];

		if ( fromStart )
		{
			// Walks forward past ticks whose ᜈ() is 0 to find the first shown label; if every tick
			// has 0, the index runs past the end of the array and the next read throws.
			while ( tick.ᜈ() == 0 && index < jyn.gda().Length )
				tick = jyn.gda()[index++];
		}
		else
		{
			// Mirror of the forward search: if no tick from the end has a nonzero ᜈ(), the index
			// goes below zero and the next read throws.
			while ( tick.ᜈ() == 0 && index >= 0 )
				tick = jyn.gda()[index--];
		}

		sprḳ text = tick.ᜀ( jyp.ᜆ(), jyn.gcy(), jyn.ᜊ(), jyp );
		return text.ᜁ().Size;
	}

	/// <summary>
	/// Measures the largest label of the ticks.
	/// </summary>
	private SizeF MeasureLabels( sprᣊ[] ticks, sprᦸ axis )
	{
		float width = 0f;
		float height = 0f;

		for ( int i = 0; i < ticks.Length; i++ )
		{
			sprḳ text = ticks[i].ᜀ( jyp.ᜆ(), axis.gcy(), axis.ᜊ(), jyp );

			width = Math.Max( width, text.ᜁ().Width );
			height = Math.Max( height, text.ᜁ().Height );
		}

		return new SizeF( width, height );
	}

	/// <summary>
	/// Calculates the extent of a label rotated by 45 degrees.
	/// </summary>
	private static float GetDiagonal(
		SizeF container )
	{
		// A w by h box turned 45 degrees spans w/√2 + h/√2 along each axis; for 40 by 10 that is
		// about 28.3 + 7.1 = 35.4.
		float a = (float)Math.Sqrt( (double)( container.Width * container.Width / 2.0f ) );
		float b = (float)Math.Sqrt( (double)( container.Height * container.Height / 2.0f ) );

		return a + b;
	}

	#endregion
}
