using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

/// <summary>
/// Represents the GDI player for EMF records.
/// </summary>
internal partial class EmfRecordPlayer : MetafileRecordBase
{
	/// <summary>
	/// Implements the pen creation record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void SelectPen( IntPtr recordPtr )
	{
		PS_PEN_TYPE   penType;
		float         width;
		Pen           pen;
		PS_PEN_STYLE  styleType;
		float         miterLimit;
		bool          hasMiterLimit;
		PS_PEN_CAP_STYLE   cap;
		PS_PEN_JOIN_STYLE  join;

		// get record argument
		LogPen logPen = default( LogPen );
		logPen = (LogPen)ReadStructure( recordPtr, (ValueType)logPen );

		penType = (PS_PEN_TYPE)(logPen.lopnStyle & 0xF0000);
		width = logPen.lopnWidth;

		if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
		{
			width = ConvertWidth( width );
		}

		Color color = ColorTranslator.FromWin32( logPen.lopnColor );

		pen = new Pen( color, width );

		hasMiterLimit = GdiNative.GetMiterLimit(
			this.GetCanvas().GetMemoryDC(), out miterLimit );

		if (hasMiterLimit)
		{
			pen.MiterLimit = miterLimit;
		}

		styleType = (PS_PEN_STYLE)(logPen.lopnStyle & 0xF);

		if (styleType < PS_PEN_STYLE.PS_NULL)
		{
			pen.DashStyle = (DashStyle)styleType;
		}
		else if (styleType == PS_PEN_STYLE.PS_NULL)
		{
			pen.Color = Color.Transparent;
		}

		cap = (PS_PEN_CAP_STYLE)(logPen.lopnStyle & 0xF00);

		switch (cap)
		{
			case PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND:
				pen.EndCap = LineCap.Round;
				break;
			case PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE:
				pen.EndCap = LineCap.Square;
				break;
			case PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT:
				pen.EndCap = LineCap.Flat;
				break;
		}

		join = (PS_PEN_JOIN_STYLE)(logPen.lopnStyle & 0xF000);

		switch (join)
		{
			case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
				pen.LineJoin = LineJoin.Bevel;
				break;
			case PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
				pen.LineJoin = LineJoin.Miter;
				break;
			case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
				pen.LineJoin = LineJoin.Round;
				break;
		}

		// save object
		this.GetCanvas().GetHandleManager().SetObject( pen, logPen.ihPen );
	}

	/// <summary>
	/// Implements SelectObject record procedure.
	/// </summary>
	/// <param name="recordData">The record data.</param>
	private void SelectObject( byte[] recordData )
	{
		if (recordData == null)
			throw new ArgumentNullException( "recordData" );

		int index = BitConverter.ToInt32( recordData, 0 );			
		object graphicsObject =
			this.GetCanvas().GetHandleManager().GetObject( index );
		this.GetCanvas().SelectObject( graphicsObject );

		if (graphicsObject is FontHandle)
		{
			this.selectedFont = (graphicsObject as FontHandle).GetFont();
		}
	}

	/// <summary>
	/// Implements DeleteObject record procedure.
	/// </summary>
	/// <param name="recordData">The record data.</param>
	private void DeleteObject( byte[] recordData )
	{
		if (recordData == null)
			throw new ArgumentNullException( "recordData" );

		int index = BitConverter.ToInt32( recordData, 0 );
		object graphicsObject =
			this.GetCanvas().GetHandleManager().RemoveObject( index );
		this.GetCanvas().DeleteObject( graphicsObject );
	}

	/// <summary>
	/// Implements CreateBrushIndirect record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
    private void CreateBrush( IntPtr recordPtr )
	{
        LogBrushRecord createBrushIndirect
            = (LogBrushRecord)ReadStructure(recordPtr, typeof(LogBrushRecord));
        
		Brush brush = null;
		Color color = ColorTranslator.FromWin32( createBrushIndirect.lb.lbColor );

		switch ( createBrushIndirect.lb.lbStyle )
		{
			case BS_BRUSH_STYLE.BS_SOLID:
				brush = new SolidBrush( color );
				break;
			case BS_BRUSH_STYLE.BS_NULL:
				brush = new SolidBrush( Color.Empty );
				break;
			case BS_BRUSH_STYLE.BS_HATCHED:
				HatchStyle hatchStyle = (HatchStyle)((int)createBrushIndirect.lb.lbHatch);
				int backgroundColor = GdiNative.GetBkColor( this.GetCanvas().GetMemoryDC() );
				Color foreColor = ColorTranslator.FromWin32( backgroundColor );
				brush = new HatchBrush( hatchStyle, color, foreColor );
				break;
			default:
				break;
		}

		if (brush != null)
		{
			this.GetCanvas().GetHandleManager().SetObject( brush, 
				createBrushIndirect.ihBrush );
		}
	}

	/// <summary>
	/// Implements SetPolyFillMode record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void SetPolyFillMode( IntPtr recordPtr )
	{
		// get polygon fillmode
		ModeRecord setPolyFillMode = (ModeRecord)ReadStructure( recordPtr,
			typeof( ModeRecord ) );

		FillMode fillMode =
			(FillMode)(setPolyFillMode.iMode - 1); // needs minus 1
		
		// set polygon fillmode
		this.GetCanvas().SetPolyFillMode( fillMode );
	}

    /// <summary>
    /// Implements PolyPolygon record procedure.
    /// </summary>
    /// <param name="recordData">The record data.</param>
    /// <param name="is16Bit">True, if the points are stored as 16-bit values.</param>
    private void PlayPolyPolygon(byte[] recordData, bool is16Bit)
    {
        if (recordData == null)
            throw new ArgumentNullException( "recordData" );

        int offset = 0;
        int intSize = MetafileRecordBase.IntSize;
        SkipBounds( recordData, ref offset );
        int polygonCount = BitConverter.ToInt32( recordData, offset );
        offset += intSize;
        int pointCount = BitConverter.ToInt32( recordData, offset );
        offset += intSize;

        // the counts must describe data that fits inside the record
        long pointSize = is16Bit ? 2L * sizeof( short ) : 2L * sizeof( int );
        long available = (long)recordData.Length - offset;

        if (polygonCount < 0 || pointCount < 0 ||
            (long)polygonCount * intSize + (long)pointCount * pointSize > available)
        {
            return;
        }

        int[] polygonPointCounts = ReadInt32Array( recordData, polygonCount, ref offset );

        // the polygon sizes must add up to no more than the stored points
        long totalPoints = 0;

        for (int i = 0; i < polygonCount; i++)
        {
            if (polygonPointCounts[i] < 0)
            {
                return;
            }
            totalPoints += polygonPointCounts[i];
        }

        if (totalPoints > pointCount)
        {
            return;
        }

        Point[] allPoints = ReadPoints( recordData, pointCount, ref offset, is16Bit );

        int start = 0;
        GraphicsPath path = new GraphicsPath( this.GetCanvas().GetFillMode() );

        for (int i = 0; i < polygonCount; i++)
        {
            int count = polygonPointCounts[i];
            PointF[] polygonPoints = new PointF[count];
            int n = 0;
            bool hasDistinctPoints = false;
            int end = start + count;

            for (int p = start; p < end; p++)
            {
                PointF point = allPoints[p];
                polygonPoints[n] = point;

                // a polygon is kept only if it has two different points
                if (n > 0 && polygonPoints[n - 1] != point)
                {
                    hasDistinctPoints = true;
                }
                n++;
            }

            start += n;

            if (hasDistinctPoints)
            {
                path.AddPolygon( polygonPoints );
                path.CloseFigure();
            }
        }

        if (this.GetCanvas().HasBegunPath())
        {
            // add polygons into current path
            this.GetCanvas().GetPath().AddPath( path, false );
        }
        else
        {
            Brush brush = this.GetCanvas().GetBrush();
            FillMode fillMode = this.GetCanvas().GetFillMode();

            if (brush != null && fillMode == FillMode.Winding)
            {
                this.GetGraphicsResource().FillPath( brush, path );
            }
            else if (brush != null && fillMode == FillMode.Alternate)
            {
                this.GetGraphicsResource().FillRegion( brush, new Region( path ) );
            }

            if (this.GetCanvas().GetPen() != null)
            {
                this.GetGraphicsResource().DrawPath( this.GetCanvas().GetPen(), path );
            }
        }

        path.Dispose();
    }

	/// <summary>
	/// Implements SetMapMode record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void SetMapMode( IntPtr recordPtr )
	{
		// get record argument
		ModeRecord setMapMode = (ModeRecord)ReadStructure( recordPtr,
			typeof( ModeRecord ) );

		GdiNative.SetMapMode( this.GetCanvas().GetMemoryDC(),
			setMapMode.iMode );
	}

	/// <summary>
	/// Implements SetWindowOrgEx record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void SetWindowOrigin( IntPtr recordPtr )
	{
		ExtentRecord setWindowOrgEx = (ExtentRecord)ReadStructure( recordPtr,
			typeof( ExtentRecord ) );

		SizeRecord size = setWindowOrgEx.szlExtent;
		DevicePoint previous = default( DevicePoint );

		GdiNative.SetWindowOrgEx( this.GetCanvas().GetMemoryDC(),
			size.cx, size.cy, ref previous );
	}

	/// <summary>
	/// Implements SetWindowExtEx record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void SetWindowExtent( IntPtr recordPtr )
	{
		ExtentRecord setWindowExtEx = (ExtentRecord)ReadStructure( recordPtr,
			typeof( ExtentRecord ) );

		SizeRecord size = setWindowExtEx.szlExtent;
		SizeRecord previous = default( SizeRecord );

		GdiNative.SetWindowExtEx( this.GetCanvas().GetMemoryDC(),
			size.cx, size.cy, ref previous );
	}

	/// <summary>
	/// Implements SetViewportOrgEx record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void SetViewportOrigin( IntPtr recordPtr )
	{
		ViewportOriginRecord setViewportOrgEx = (ViewportOriginRecord)ReadStructure( recordPtr,
			typeof( ViewportOriginRecord ) );

		DevicePoint point = setViewportOrgEx.ptlOrigin;
		DevicePoint previous = default( DevicePoint );

		GdiNative.SetViewportOrgEx( this.GetCanvas().GetMemoryDC(),
			point.X, point.Y, ref previous );
	}

	/// <summary>
	/// Implements SetViewportExtEx record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void SetViewportExtent( IntPtr recordPtr )
	{
		ExtentRecord setViewportExtEx = (ExtentRecord)ReadStructure( recordPtr,
			typeof( ExtentRecord ) );

		SizeRecord size = setViewportExtEx.szlExtent;
		SizeRecord previous = default( SizeRecord );

		GdiNative.SetViewportExtEx( this.GetCanvas().GetMemoryDC(),
			size.cx, size.cy, ref previous );
	}

	/// <summary>
	/// Discriminates whether the size is not larger than one unit.
	/// </summary>
	/// <param name="sizeL">Current size structure.</param>
	/// <returns>If both dimensions are not larger than one, return true, else return false.</returns>
	private bool IsUnitExtent( SizeRecord sizeL )
	{
		if (sizeL.cx <= 1 && sizeL.cy <= 1)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Implements ScaleViewportExtEx record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void ScaleViewportExtent( IntPtr recordPtr )
	{
		ScaleRecord scaleVieportExtEx = (ScaleRecord)ReadStructure( recordPtr,
			typeof( ScaleRecord ) );

		SizeRecord size = default( SizeRecord );

		bool success = GdiNative.ScaleViewportExtEx(
			this.GetCanvas().GetMemoryDC(),
			scaleVieportExtEx.Xnum, scaleVieportExtEx.Xdenom,
			scaleVieportExtEx.Ynum, scaleVieportExtEx.Ydenom, ref size );

		CheckBooleanResult( success );
	}


	/// <summary>
	/// Implements ScaleWindowExtEx record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void ScaleWindowExtent( IntPtr recordPtr )
	{
		ScaleRecord scaleWindowExtEx = (ScaleRecord)ReadStructure( recordPtr,
			typeof( ScaleRecord ) );

		SizeRecord size = default( SizeRecord );

		bool success = GdiNative.ScaleWindowExtEx(
			this.GetCanvas().GetMemoryDC(),
			scaleWindowExtEx.Xnum, scaleWindowExtEx.Xdenom,
			scaleWindowExtEx.Ynum, scaleWindowExtEx.Ydenom, ref size );

		CheckBooleanResult( success );
	}

	/// <summary>
	/// Implements BeginPath record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void BeginPath( IntPtr recordPtr )
	{
		// notify graphics resource GDI
		bool success = GdiNative.BeginPath( this.GetCanvas().GetMemoryDC() );
		CheckBooleanResult( success );

		// create new gdi path
		FillMode fillMode = this.GetCanvas().GetFillMode();
		this.GetCanvas().SetPath( new GraphicsPath( fillMode ) );

		this.GetCanvas().SetPathStatus( true );
	}

	/// <summary>
	/// Implements MoveToEx record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void MoveTo( IntPtr recordPtr )
	{
		LineToRecord moveTo = (LineToRecord)ReadStructure( recordPtr,
			typeof( LineToRecord ) );

		DevicePoint point = moveTo.ptl;

		this.GetCanvas().SetLastPoint( DevicePoint.ToPointF( point ) );
	}

	/// <summary>
	/// Implements LineTo record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void LineTo( IntPtr recordPtr )
	{
		// get line coordinates
		LineToRecord setLineTo = (LineToRecord)ReadStructure( recordPtr,
			typeof( LineToRecord ) );

		DevicePoint point = setLineTo.ptl;
		PointF p1 = this.GetCanvas().GetLastPoint();
		
		PointF p2 = new PointF( point.X, point.Y );
		p1 = TranslatePoint( p1 );
		p1.X = p1.X + this.GetCanvas().GetPen().Width / 2;
		p1.Y = p1.Y + this.GetCanvas().GetPen().Width / 2;
		p2 = TranslatePoint( p2 );
		p2.X = p2.X + this.GetCanvas().GetPen().Width / 2;
		p2.Y = p2.Y + this.GetCanvas().GetPen().Width / 2;

		bool success = GdiNative.LineTo( this.GetCanvas().GetMemoryDC(),
			point.X, point.Y );
		CheckBooleanResult( success );

		// if has begin path
		if (this.GetCanvas().HasBegunPath())
		{
			// add line into current path
			this.GetCanvas().GetPath().AddLine( p1, p2 );
			return;
		}

		if (this.GetCanvas().GetPen() != null)
		{
			PointF[] points = new PointF[] { p1, p2 };
			this.GetGraphicsResource().DrawLines( this.GetCanvas().GetPen(), points );
		}
	}

	/// <summary>
	/// Implements EndPath record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void EndPath( IntPtr recordPtr )
	{
		bool success = GdiNative.EndPath( this.GetCanvas().GetMemoryDC() );

		CheckBooleanResult( success );

		this.GetCanvas().SetPathStatus( false );
	}

	/// <summary>
	/// Implements AbortPath record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void AbortPath( IntPtr recordPtr )
	{
		bool success = GdiNative.AbortPath( this.GetCanvas().GetMemoryDC() );

		CheckBooleanResult( success );

		// reset path
		if (this.GetCanvas().GetPath() != null)
		{
			this.GetCanvas().SetPath( (GraphicsPath)null );
		}
		this.GetCanvas().SetPathStatus( false );
	}

	/// <summary>
	/// Implements SelectClipPath record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void SelectClipPath( IntPtr recordPtr )
	{
		// get combien operation element
		ModeRecord selectClip = (ModeRecord)ReadStructure( recordPtr,
			typeof( ModeRecord ) );

		// select clip path
		bool success = GdiNative.SelectClipPath( this.GetCanvas().GetMemoryDC(),
			selectClip.iMode );
		CheckBooleanResult( success );

		// combien select clip to gdi clip
		GraphicsPath path = this.GetCanvas().GetPath();

		if (path == null)
		{
			return;
		}

		CombineMode combineMode;

		COMBINE_RGN combineRegion = (COMBINE_RGN)selectClip.iMode;

		if (combineRegion == COMBINE_RGN.RGN_COPY)
		{
			// replace
			combineMode = CombineMode.Replace;
		}
		else
		{
			combineMode = (CombineMode)( (int)combineRegion );
		}
		this.GetGraphicsResource().SetClip( path, combineMode );
	}

	/// <summary>
	/// Implements Polygon record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void PaintPolygon( IntPtr recordPtr )
	{
		// get polygon points
		PolygonRecord polygon = default( PolygonRecord );
		polygon = (PolygonRecord)ReadStructure( recordPtr, (ValueType)polygon );

		// translate graphics coordinates
		PointF[] points = this.TranslatePoints( polygon.aptl );

		try
		{
			GraphicsPath graphicsPath;

			if (this.GetCanvas().HasBegunPath())
			{
				// if has begined path, add polygon into current path
				this.GetCanvas().GetPath().AddPolygon( points );
				return;
			}

			// create new gdi path
			FillMode fillMode = this.GetCanvas().GetFillMode();
			graphicsPath = new GraphicsPath( fillMode );
			graphicsPath.AddPolygon( points );

			if (this.GetCanvas().GetBrush() != null)
			{
				this.GetGraphicsResource().FillPath( this.GetCanvas().GetBrush(), graphicsPath );

				// set brush bounds
				FillPolygonRows( points );
			}

			if (this.GetCanvas().GetPen() != null)
			{
				Color penColor = this.GetCanvas().GetPen().Color;

				if (penColor.A != 0)
				{
					this.GetGraphicsResource().DrawPath( this.GetCanvas().GetPen(), graphicsPath );
				}
			}

			graphicsPath.Dispose();
		}
        catch
        {
            return;
        }
	}

	/// <summary>
	/// Sets the brush bounds from the vertical range of the points.
	/// </summary>
	/// <param name="points">The points want to set.</param>
	private void FillPolygonRows( PointF[] points )
	{
		if (points == null || points.Length < 2)
		{
			return;
		}

		float high = points[0].Y;
		float low = points[0].Y;

		for ( int i = 1; i < points.Length; i++)
		{
			if (points[i].Y > high)
			{
				high = points[i].Y;
			}
			else if (points[i].Y < low)
			{
				low = points[i].Y;
			}
		}

		FloatRange range = new FloatRange( low, high - low + 1f );

		this.GetBrushState().SetBrushBounds( range );
	}

	/// <summary>
	/// Implements SetICMMode record procedure.
	/// </summary>
	/// <param name="recordPtr">The pointer to the record data.</param>
	private void SetICMMode( IntPtr recordPtr )
	{
		// get record argument
		ModeRecord setICMMode = (ModeRecord)ReadStructure( recordPtr,
			typeof( ModeRecord ) );

		GdiNative.SetICMMode( this.GetCanvas().GetMemoryDC(),
			setICMMode.iMode );
	}
}
