/*
 * Turns an array of data points into a line trend chart drawn onto a caller-supplied bitmap
 * through a Canvas. The constructor stores the sizes, allocates the value buffer and segment list,
 * then calls ComputeSegments. That method ranks the points, sorts their values to find range and
 * baseline, and builds one BarSegment per point holding an x center and a value relative to a
 * reference. Render walks those segments in order, joins each to the previous one, draws optional
 * 3-pixel markers chosen by theme flags, and returns the same bitmap, which Dispose later releases
 * along with the canvas.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Summary description for TrendChartRenderer.
/// </summary>
internal class TrendChartRenderer: IDisposable
{
	#region class _private
	private	ChartTheme	theme;
	private	DataPoint2[]	points;
	private	Bitmap	bitmap;
	private	Canvas	context;
	private	int innerWidth;
	private	int	plotHeight;
	private	int height;
	private	int	width;
	private	float xOffset;
	private	float yOffset;
	/// <summary>
	/// Filled by ComputeSegments with one BarSegment per data point, in input order; Render reads
	/// segments[0] as its start point.
	/// </summary>
	private	ArrayList segments;
	/// <summary>
	/// Sized to the point count by the constructor, so values.Length equals count in
	/// ComputeSegments; after sorting it no longer follows input order.
	/// </summary>
	private	float []	values;
	private	bool	disposed;
	private	TrendDirection	direction;
	/// <summary>
	/// Every y coordinate in Render divides by this, so when all values are equal it is 0 and
	/// coordinates become infinite or NaN rather than raising an exception.
	/// </summary>
	private	float range;
	/// <summary>
	/// In every handled direction this equals the reference subtracted from segment values, so the
	/// marker tests in Render can compare a sorted end value minus baseline directly against a
	/// segment value.
	/// </summary>
	private	float	baseline;
	private void ComputeSegments( DataPoint2[] dataPoints )
	{
		int count = dataPoints.Length;
		direction = ArrayUtils.ComputeRank(dataPoints);
		// Integer division: width 300 with 4 points gives step 75.
		int step = width / count;
		for(int index=0;index<count;index++)
		{
			DataPoint2 point = dataPoints[index];
			// A point whose text form is empty counts as 0; any other point contributes its ahgl
			// value converted to float.
			if( string.Equals(point.ToString(), "", StringComparison.InvariantCultureIgnoreCase) )
				values[index] = 0f;
			else
				values[index] = System.Convert.ToSingle(point.ahgl);
		}
		ArrayUtils.QuickSort(values);

		float reference;
		switch(direction)
		{
			// Because count equals values.Length, reference is always the same element as
			// baseline. Down and Up share the range formula, first sorted value minus last, while
			// None uses last minus first.
			case TrendDirection.Down:
				range = values[0]-values[values.Length - 1];
				baseline = values[values.Length - 1];
				reference = values[count-1];
				break;
			case TrendDirection.None:
				range = values[values.Length - 1]-values[0];
				baseline = values[0];
				reference = values[0];
				break;
			case TrendDirection.Up:
				range = values[0]-values[count-1];
				baseline = values[count-1];
				reference = values[count-1];
				break;
			// Any other direction leaves segments empty and range and baseline at 0, and Render's
			// segments[0] access then throws ArgumentOutOfRangeException.
			default:
				return;
		}

		for(int index=1;index<=count;index++)
		{
			BarSegment segment = new BarSegment();
			// The product and step/2 are integer math before conversion, so step 75 gives centers
			// 75*i-37, that is 38, 113, 188 and 263.
			segment.aomm = System.Convert.ToSingle( ( step*index )-(step/2) );
			// Points that MatchesName rejects get a fixed value of 1 instead of their value minus
			// the reference.
			if( ArrayUtils.MatchesName(dataPoints[index-1]) )
				segment.aomn = System.Convert.ToSingle( dataPoints[index-1].ahgl )-reference;
			else
				segment.aomn = 1f;
			segments.Add(segment);
		}
	}
	#endregion

	#region method
	internal TrendChartRenderer(ChartTheme	chartTheme,DataPoint2[] dataPoints,int chartWidth,int chartHeight,Bitmap image,
		Canvas	renderContext)
	{
		theme = chartTheme;
		points = dataPoints;
		// The expression reduces to chartWidth minus 0.3*chartWidth/n, rounded to even: width 300
		// and 4 points give 90-67.5=22.5, rounded to 22, so innerWidth is 278. An empty array
		// makes the division infinite or NaN, and Convert.ToInt32 throws OverflowException.
		innerWidth = chartWidth - System.Convert.ToInt32(((chartWidth*0.3)) - (((chartWidth*0.3)) / dataPoints.Length) * (dataPoints.Length-1));
		// Eight pixels are reserved so the +4 offsets in Render leave 4 pixels above and below:
		// height 100 gives a 92-pixel plot band.
		plotHeight = chartHeight - 8;
		height = chartHeight;
		width = chartWidth;

		segments = new ArrayList();
		values = new float[dataPoints.Length];

		// Both objects are held by reference, and Dispose releases both.
		bitmap = image;
		context = renderContext;
		// Must run last because it reads width and the values array set above.
		ComputeSegments(dataPoints);
	}
	internal Bitmap Render()
	{
		BarSegment previous;
		Color color;
		float axisY=0;
		float x1=0;
		float y1=0;
		float x2=0;
		float y2=0;
		float markerX=0;
		float markerY=0;
		float markerSize=0;

		// Only the Up case makes extra canvas calls before drawing. axisY is computed for every
		// direction but drawn only for Down.
		switch(direction)
		{
			case TrendDirection.Up:
				context.__n5feceb66ffc86f38d952786c(180f);
				context.__n4e07408562bedb8b60ce05c1(0f,0f);
				context.__n6b86b273ff34fce19d6b804e( -1F  ,  1F);
				context.__n4e07408562bedb8b60ce05c1(0f,(float)(-height));
				// axisY maps the last sorted value through the same plotHeight/range scale as the
				// points plus the 4-pixel margin; Down measures it from the bottom instead.
				axisY = System.Math.Abs(plotHeight * values[values.Length - 1] / range)+4f;
				break;
			case TrendDirection.Down:
				context.__n4e07408562bedb8b60ce05c1(0f,0f);
				axisY = plotHeight - System.Math.Abs(plotHeight * values[values.Length - 1] / range)+4f;
				break;
			case TrendDirection.None:
				context.__n4e07408562bedb8b60ce05c1(0f,0f);
				axisY = System.Math.Abs(plotHeight * values[values.Length - 1] / range)+4f;
				break;
		}

		// previous starts as a copy of the first segment, so the first pass draws a zero-length
		// line and places markers at the first point.
		previous = new BarSegment();
		previous.aomm = ((BarSegment)segments[0]).aomm;
		previous.aomn = ((BarSegment)segments[0]).aomn;

		foreach(BarSegment current in segments)
		{
			Pen linePen = new Pen( Color.FromArgb(255,theme.xkj().Color) ); 
			switch( direction )
			{
				case TrendDirection.Down:
					x1 = previous.aomm - xOffset;
					// Down measures from the bottom: plotHeight 92, range 10, value 5 and yOffset
					// 0 give 92-(46-4)=50.
					y1 = plotHeight - (plotHeight * (previous.aomn - yOffset) * (1f / range) - 4f);
					x2 = current.aomm - xOffset;
					y2 = plotHeight - (plotHeight * (current.aomn - yOffset) * (1f / range) - 4f);
					// Markers are 3x3 squares offset one pixel left and two up from the segment
					// end.
					markerX = x2 - 1f;
					markerY = y2 - 2f;
					markerSize = 3f;

					context.__n6b86b273ff34fce19d6b804e( linePen,x1, y1, x2, y2);

					if( theme.xkh() )
					{
						color = Color.FromArgb(255,theme.xki().Color);
						context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
					}
					if( theme.xkd() )
					{
						if( current.Equals(segments[0]) )
						{
							color = Color.FromArgb(255,theme.xkf().Color);
							context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
						}
					}
					if( theme.xkg() )
					{
						if( current.Equals(segments[segments.Count - 1]) )
						{
							color = Color.FromArgb(255,theme.xke().Color);
							context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
						}
					}
					if( theme.xjv() )
					{
						// Exact float equality here, while None and Up compare after
						// Convert.ToInt32 rounding, so near-equal values can match there but not
						// here.
						if( System.Convert.ToSingle(values[0]-baseline) == current.aomn )
						{
							color = Color.FromArgb(255,theme.xjx().Color);
							context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
						}
					}
					if( theme.xjz() )
					{
						if( System.Convert.ToSingle(values[values.Length - 1]-baseline) == current.aomn )
						{
							color = Color.FromArgb(255,theme.xkb().Color);
							context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
						}
					}
					if( theme.xkc() )
					{
						if( current.aomn < 0f )
						{
							color = Color.FromArgb(255,theme.xjy().Color);
							context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
						}
					}
					break;
				case TrendDirection.None:
					x1 = previous.aomm - xOffset;
					// None and Up measure from the top: plotHeight 92, range 10 and value 5 give
					// 46+4=50, and values from 0 to range span y 4 to 96.
					y1 = plotHeight * (previous.aomn - yOffset) / range + 4f;
					x2 = current.aomm - xOffset;
					y2 = plotHeight * (current.aomn - yOffset) / range + 4f;
					context.__n6b86b273ff34fce19d6b804e( linePen,x1, y1, x2, y2);

					markerX = x2 - 1f;
					markerY = y2 - 2f;
					markerSize = 3f;

					if( theme.xkh() )
					{
						color = Color.FromArgb(255,theme.xki().Color);
						context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
					}
					if( theme.xkc() )
					{
						if( current.aomn < 0f )
						{
							color = Color.FromArgb(255,theme.xjy().Color);
							context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
						}
					}
					if( theme.xkd() )
					{
						if( current.Equals(segments[0]) )
						{
							color = Color.FromArgb(255,theme.xkf().Color);
							context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
						}
					}
					if( theme.xjv() )
					{
						// None tests the last sorted value for xjv and the first for xjz, the
						// reverse of the Down and Up cases.
						if( System.Convert.ToInt32(values[values.Length - 1]-baseline) == System.Convert.ToInt32(current.aomn ) )
						{
							color = Color.FromArgb(255,theme.xjx().Color);
							context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
						}
					}
					if( theme.xkg() )
					{
						if( current.Equals(segments[segments.Count - 1]) )
						{
							color = Color.FromArgb(255,theme.xke().Color);
							context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
						}
					}
					if( theme.xjz() )
					{
						if( System.Convert.ToInt32(values[0]-baseline) == System.Convert.ToInt32(current.aomn ) )
						{
							color = Color.FromArgb(255,theme.xkb().Color);
							context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
						}
					}
					break;
				case TrendDirection.Up:
					x1 = previous.aomm - xOffset;
					y1 = plotHeight * (previous.aomn - yOffset) * (1f / range) + 4f;
					x2 = current.aomm - xOffset;
					y2 = plotHeight * (current.aomn - yOffset) * (1f / range) + 4f;
					markerX = x2 - 1f;
					markerY = y2 - 2f;
					markerSize = 3f;

					context.__n6b86b273ff34fce19d6b804e( linePen,x1, y1, x2, y2);

					if( theme.xkh() )
					{
						color = Color.FromArgb(255,theme.xki().Color);
						context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
					}
					if( theme.xkd() )
					{
						if( current.Equals(segments[0]) )
						{
							color = Color.FromArgb(255,theme.xkf().Color);
							context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
						}
					}
					if( theme.xkg() )
					{
						if( current.Equals(segments[segments.Count - 1]) )
						{
							color = Color.FromArgb(255,theme.xke().Color);
							context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
						}
					}
					if( theme.xjv() )
					{
						if( System.Convert.ToInt32(values[0]-baseline) == System.Convert.ToInt32(current.aomn ) )
						{
							color = Color.FromArgb(255,theme.xjx().Color);
							context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
						}
					}
					if( theme.xjz() )
					{
						if( System.Convert.ToInt32(values[values.Length - 1]-baseline) == System.Convert.ToInt32(current.aomn ) )
						{
							color = Color.FromArgb(255,theme.xkb().Color);
							context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
						}
					}
					if( theme.xkc() )
					{
						if( current.aomn < 0f )
						{
							color = Color.FromArgb(255,theme.xjy().Color);
							context.__n5feceb66ffc86f38d952786c(new SolidBrush(color),markerX, markerY, markerSize, markerSize); 
						}
					}
					break;
			}

			// One pen is created per segment and released here before moving on.
			linePen.Dispose();
			previous = current;
		}  

		// Drawn after all segments so it lies over the line, as a half-pixel-wide line across the
		// full width at axisY.
		if( theme.xkm() )
		{
			if( direction == TrendDirection.Down )
			{
				Pen axisPen = new Pen( Color.FromArgb(255,theme.xkk().Color),(float)0.5 ); 
				context.__n6b86b273ff34fce19d6b804e(axisPen,0f,axisY,(float)width,axisY); 
				axisPen.Dispose();
			}
		}

		// The returned bitmap is the one passed in and is disposed by Dispose, so callers must
		// finish with it first.
		theme.xka();
		return bitmap;
	}
	public void Dispose()
	{
		Dispose4(true);
		GC.SuppressFinalize(this);
	}
	/// <summary>
	/// The disposing flag keeps the finalizer path from touching the bitmap and canvas; disposed is
	/// set on either path, so a second call does nothing.
	/// </summary>
	protected virtual void Dispose4( bool disposing)
	{
		if(!disposed)
		{
			if(disposing)
			{
				bitmap.Dispose();
				context.__n71ee45a3c0db9a9865f7313d();
			}
		}
		disposed = true;
	}
	/// <summary>
	/// Runs only if Dispose was never called, since Dispose suppresses finalization.
	/// </summary>
	~TrendChartRenderer() 
	{
		Dispose4(false);
	}
	#endregion
}
