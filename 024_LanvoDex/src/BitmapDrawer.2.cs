/*
 * Replays metafile records onto a device context, its native HDC and a renderer. Most Play methods
 * read a record struct from a pointer or byte array, then either build GDI+ objects or forward the
 * values to the matching native GDI call so the HDC's mapping and path state keep pace. Pens and
 * brushes go into the context's object table under the record's handle index, and select and
 * delete records later fetch or remove them by that index. Between PlayBeginPath and PlayEndPath
 * or PlayAbortPath, shape records append geometry to the context's GraphicsPath instead of drawing
 * it. Filled polygons and stretched bitmaps report their vertical extent to the font cache.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.Native;
using LanvoDex;

internal partial class BitmapDrawer
: DataSizes
{
    /// <summary>
    /// Decodes the packed penStyle bit fields of a pen record into a GDI+ Pen and stores it in the
    /// object table at ihPen, replacing what the handle index meant before.
    /// </summary>
    void PlayCreatePen( nint A_0 )
    {
        Pen pen = null;
        float miterLimit = 0;
        bool bGetMiter = false;
        PS_PEN_STYLE ePenStyle = default( PS_PEN_STYLE);
        PS_PEN_CAP_STYLE penCapStyle = default( PS_PEN_CAP_STYLE );
        PS_PEN_JOIN_STYLE penJoinStyle = default( PS_PEN_JOIN_STYLE ) ;
        PenRecord2 penRef = default( PenRecord2 ) ;
        penRef = ( PenRecord2 ) this.ReadStructFields( A_0, penRef ) ;
        // The masks split one style word into type, join, cap and dash fields; for example
        // 0x00011203 yields type 0x10000, join 0x1000, cap 0x200 and dash 3.
        PS_PEN_TYPE penType = ( PS_PEN_TYPE ) ( ( int ) penRef.penStyle & 0xF0000 ) ;
        float nWidth = penRef.nPenWidth ;

        // Only geometric pens have their width converted to device units; other pen types keep the
        // record's width as given.
        if( penType == PS_PEN_TYPE.PS_GEOMETRIC )
            nWidth = this.ToDeviceWidth( nWidth ) ;

        Color wsPenEntry = ColorTranslator.FromWin32( penRef.Color ) ;
        pen = new Pen( wsPenEntry, nWidth ) ;
        // The miter limit comes from the live HDC rather than the record, and it is applied
        // further down only when this call succeeds.
        bGetMiter = GdiNative.GetMiterLimit( this.GetDeviceContext( ).GetHdc( ) , out miterLimit ) ;
        ePenStyle = ( PS_PEN_STYLE ) ( ( int ) penRef.penStyle & 0x0F ) ;

        penJoinStyle = ( PS_PEN_JOIN_STYLE ) ( ( int ) penRef.penStyle & 0xF000 ) ;

        // A join value matching none of the three branches leaves the Pen's default LineJoin in
        // place.
        if( penJoinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL )
            pen.LineJoin = LineJoin.Bevel ;
        else if( penJoinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_MITER )
            pen.LineJoin = LineJoin.Miter ;
        else if( penJoinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_ROUND )
            pen.LineJoin = LineJoin.Round ;

        penCapStyle = ( PS_PEN_CAP_STYLE ) ( ( int ) penRef.penStyle & 0x0F00 ) ;

        // Only EndCap is assigned from the cap bits; an unmatched cap value keeps the default.
        if( penCapStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT )
            pen.EndCap = LineCap.Flat ;
        else if( penCapStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE )
            pen.EndCap = LineCap.Square ;
        else if( penCapStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND )
            pen.EndCap = LineCap.Round ;

        // Dash values 0 to 4 line up with DashStyle Solid, Dash, Dot, DashDot and DashDotDot, so
        // they are cast directly; larger values keep the default solid style.
        if( ( int ) ePenStyle < 5 )
        {
            pen.DashStyle = ( DashStyle ) ePenStyle ;
        }

        if( bGetMiter == true )
        {
            pen.MiterLimit = miterLimit ;
        }

        this.GetDeviceContext( ).GetObjectTable( ).AddObject( pen, penRef.ihPen ) ;
    }

    /// <summary>
    /// The first four bytes of the record are the object table index. The object stored there is
    /// handed to the context as a whole, and a FontHolder also updates currentFont.
    /// </summary>
    void PlaySelectObject( byte[ ] A_0 )
    {
        object wmfPen ;
        int nObjId ;

        if( A_0 == null )
            throw new ArgumentNullException( "" ) ;

        nObjId = BitConverter.ToInt32( A_0, 0 ) ;
        wmfPen = this.GetDeviceContext( ).GetObjectTable( ).GetObject( nObjId ) ;
        this.GetDeviceContext( ).Set( wmfPen ) ;

        if( wmfPen is FontHolder )
            this.currentFont = ( wmfPen as FontHolder ).GetFont( ) ;
    }

    /// <summary>
    /// Removes the object at the record's index from the table and passes the removed object to the
    /// context's Release.
    /// </summary>
    void PlayDeleteObject( byte[ ] A_0 )
    {
        int index ;
        object wmfBrush ;

        if( A_0 == null )
            throw new ArgumentNullException( "" ) ;

        index = ( int ) BitConverter.ToInt32( A_0, 0 ) ;
        wmfBrush = this.GetDeviceContext( ).GetObjectTable( ).RemoveObject( index ) ;
        this.GetDeviceContext( ).Release( wmfBrush ) ;
    }

    /// <summary>
    /// Builds a brush for solid, null and hatched styles and stores it at ihBrush. Any other style
    /// creates nothing, so no object is added for that handle index.
    /// </summary>
    void PlayCreateBrush( nint A_0 )
    {
        System.Type type = typeof( BrushRecord ) ;
        BrushRecord brushData = ( BrushRecord ) this.ReadStruct( A_0, type ) ;
        System.Drawing.Brush brush = null ;
        Color color = ColorTranslator.FromWin32( brushData.brush.loColor ) ;
        BS_BRUSH_STYLE style = brushData.brush.loBrushStyle ;

        switch( style )
        {
            case BS_BRUSH_STYLE.BS_SOLID:
                brush = new SolidBrush( color ) ;
                break ;

            case BS_BRUSH_STYLE.BS_NULL:
                // Color.Empty has zero alpha, so a null brush fills without leaving visible
                // pixels.
                brush =new SolidBrush( Color.Empty) ;
                break ;

            case BS_BRUSH_STYLE.BS_HATCHED:
                // The hatch index is cast straight to HatchStyle, since the six GDI hatch indices
                // run in the same order as Horizontal through DiagonalCross.
                HatchStyle hatchStyle = ( HatchStyle ) brushData.brush.loHatch ;

                // The hatch background is taken from the HDC's current background color at the
                // moment the brush is created, not when it is later used.
                int orgHatchColor = GdiNative.GetBkColor( this.GetDeviceContext( ).GetHdc( ) ) ;

                Color bkHatchColor = ColorTranslator.FromWin32( orgHatchColor ) ;

                brush = new HatchBrush( hatchStyle, color, bkHatchColor ) ;
                break ;

            default:
                break ;
        }

        if( brush != null )
            this.GetDeviceContext( ).GetObjectTable( ).AddObject( brush, brushData.ihBrush ) ;
    }

    void PlaySetPolyFillMode( nint A_0 )
    {
        Type type = typeof( ModeRecord ) ;
        var setPolyFillMode = ( ModeRecord ) this.ReadStruct( A_0, type ) ;
        // GDI numbers the fill modes from 1 and FillMode numbers them from 0. For example, iMode 2
        // becomes 1, which is Winding.
        FillMode fillMode = ( FillMode ) ( setPolyFillMode.iMode - 1 ) ;
        this.GetDeviceContext( ).Set( fillMode ) ;
    }

    /// <summary>
    /// Byte layout: a bounds rectangle that is read and ignored, a polygon count, a total point
    /// count, one point count per polygon, then all points. A_1 is only passed through to
    /// ReadPointArray.
    /// </summary>
    void PlayPolyPolygon( byte[ ] A_0, bool A_1 )
    {
        if( A_0 == null )
            throw new ArgumentNullException( "" ) ;

        int pos = 0 ;
        int intSize = DataSizes.Int32Size ;
        this.ReadRectangle( A_0, ref pos ) ;
        int iSize = BitConverter.ToInt32( A_0, pos ) ;
        pos += intSize ;
        int iAllPoints = BitConverter.ToInt32( A_0, pos ) ;
        pos += intSize ;

        var entryLen = this.ReadInt32Array( A_0, iSize, ref pos ) ;
        var collPoints = this.ReadPointArray( A_0, iAllPoints, ref pos, A_1 ) ;
        int nPointStart = 0 ;

        GraphicsPath collPath = new GraphicsPath( this.GetDeviceContext( ).GetFillMode( ) ) ;
        for( int i = 0 ; i < iSize ; i++ )
        {
            // Polygons use consecutive runs of the shared point array. With counts [3, 4], the
            // first polygon takes points 0 to 2 and the second takes points 3 to 6.
            int nPointCount = entryLen[ i ] ;
            PointF[ ] cPoints = new PointF[ nPointCount ] ;
            int nCount = 0 ;
            bool bConnLast = false ;
            int nPoints = nPointStart ;
            int nEndPt = nPointStart + nPointCount ;
            while( nPoints < nEndPt )
            {
                PointF wsPt = ( PointF ) collPoints[ nPoints ] ;
                cPoints[ nCount ] = wsPt ;
                // A polygon is kept only if some point differs from the one before it; a run of
                // identical points is dropped.
                if( nCount > 0 && cPoints[ nCount - 1 ] != wsPt )
                    bConnLast = true ;
                nCount++ ;
                nPoints++ ;
            }

            // The start index advances even for a dropped polygon, so later polygons still read
            // their own points.
            nPointStart += nPointCount ;

            if( bConnLast )
            {
                collPath.AddPolygon( cPoints ) ;
                collPath.CloseFigure( ) ;
            }
        }

        // With a path open, the figures are copied into the context's path and nothing is drawn.
        if( this.GetDeviceContext( ).IsPathOpen( ) )
        {
            this.GetDeviceContext( ).GetPath( ).AddPath( collPath, false ) ;
        }
        else
        {
            // Winding fills render the path directly, while alternate fills go through a Region
            // built from the path.
            if( this.GetDeviceContext( ).GetBrush( ) != null && this.GetDeviceContext( ).GetFillMode( ) == FillMode.Winding )
                this.GetRenderer( ).Render( this.GetDeviceContext( ).GetBrush( ), collPath ) ;
            else if( this.GetDeviceContext( ).GetBrush( ) != null && this.GetDeviceContext( ).GetFillMode( ) == FillMode.Alternate )
                this.GetRenderer( ).Render( this.GetDeviceContext( ).GetBrush( ), new Region( collPath ) ) ;

            if( this.GetDeviceContext( ).GetPen( ) != null )
                this.GetRenderer( ).Render( new Pen( this.GetDeviceContext( ).GetBrush( ) ), collPath ) ;
        }
        // Disposal is safe after AddPath because the figures were appended to the open path rather
        // than shared with it.
        collPath.Dispose( ) ;
    }

    /// <summary>
    /// Map mode is applied only to the native HDC; nothing in the GDI+ state changes here.
    /// </summary>
    void PlaySetMapMode( nint A_0 )
    {
        Type type = typeof( ModeRecord ) ;
        var setMapMode = ( ModeRecord ) this.ReadStruct( A_0, type ) ;
        GdiNative.SetMapMode( this.GetDeviceContext( ).GetHdc( ), setMapMode.iMode ) ;
    }

    /// <summary>
    /// The two extent fields of the record are used as the new window origin's x and y. The
    /// previous origin returned in ptOld is discarded.
    /// </summary>
    void PlaySetWindowOrg( nint A_0 )
    {
        Type type = typeof( ViewportExtentRecord ) ;
        var setWindowOrg = ( ViewportExtentRecord ) this.ReadStruct( A_0, type ) ;

        NativeTextSize ptSize = setWindowOrg.ptWindowExt ;

        NativePoint ptOld = default( NativePoint ) ;

        GdiNative.SetWindowOrgEx( this.GetDeviceContext( ).GetHdc( ), ptSize.x, ptSize.y, ref ptOld ) ;
    }

    /// <summary>
    /// Sets the native window extent; the previous extent is discarded.
    /// </summary>
    void PlaySetWindowExt( nint A_0 )
    {
        Type type = typeof( ViewportExtentRecord ) ;
        ViewportExtentRecord winExtent = ( ViewportExtentRecord ) this.ReadStruct( A_0, type ) ;
        NativeTextSize ptSize = winExtent.ptWindowExt ;

        NativeTextSize ptOld = default( NativeTextSize ) ;

        GdiNative.SetWindowExtEx( this.GetDeviceContext( ).GetHdc( ),
            ptSize.x, ptSize.y, ref ptOld ) ;
    }

    /// <summary>
    /// Sets the native viewport origin from the record's point; the previous origin is discarded.
    /// </summary>
    void PlaySetViewportOrg( nint A_0 )
    {
        Type type = typeof( ViewportOriginRecord ) ;
        var setViewOrg = ( ViewportOriginRecord ) this.ReadStruct( A_0, type ) ;
        NativePoint ptOrg = setViewOrg.ptViewOrg ;

        NativePoint ptOld = default( NativePoint ) ;

        GdiNative.SetViewportOrgEx( this.GetDeviceContext( ).GetHdc( ), ptOrg.x, ptOrg.y, ref ptOld ) ;
    }

    /// <summary>
    /// Sets the native viewport extent; the previous extent is discarded.
    /// </summary>
    void PlaySetViewportExt( nint A_0 )
    {
        Type type = typeof( ViewportExtentRecord ) ;
        var setWinExt = ( ViewportExtentRecord ) this.ReadStruct( A_0, type ) ;
        NativeTextSize ptExt = setWinExt.ptWindowExt ;

        NativeTextSize ptOld = default( NativeTextSize ) ;

        GdiNative.SetViewportExtEx( this.GetDeviceContext( ).GetHdc( ), ptExt.x, ptExt.y, ref ptOld ) ;
    }

    /// <summary>
    /// True only when both dimensions are at most 1, so (1, 0) and (-5, 1) count as tiny, but (2,
    /// 1) does not.
    /// </summary>
    bool IsTinyExtent( NativeTextSize A_0 )
    {
        return ( A_0.x <= 1 && A_0.y <= 1 ) ;
    }

    /// <summary>
    /// Record fields are passed in the order Denom1, Num1, Denom2, Num2, and a failed native call
    /// is reported through CheckResult.
    /// </summary>
    void PlayScaleViewportExt( nint A_0 )
    {
        Type type = typeof( ScaleRecord ) ;
        var scaleViewportExtEx = ( ScaleRecord ) this.ReadStruct( A_0, type ) ;
        NativeTextSize ptOld = default( NativeTextSize ) ;

        bool bRet = GdiNative.ScaleViewportExtEx( this.GetDeviceContext( ).GetHdc( ),
          scaleViewportExtEx.Denom1, scaleViewportExtEx.Num1,
            scaleViewportExtEx.Denom2, scaleViewportExtEx.Num2, ref ptOld ) ;

        DataSizes.CheckResult( bRet ) ;
    }

    /// <summary>
    /// Same field order and failure check as PlayScaleViewportExt, applied to the window extent.
    /// </summary>
    void PlayScaleWindowExt( nint A_0 )
    {
        Type type = typeof( ScaleRecord ) ;
        var scaleWindowExtEx = ( ScaleRecord ) this.ReadStruct( A_0, type ) ;
        NativeTextSize ptOld = default( NativeTextSize ) ;
        bool bRet = GdiNative.ScaleWindowExtEx( this.GetDeviceContext( ).GetHdc( ),
          scaleWindowExtEx.Denom1, scaleWindowExtEx.Num1,
            scaleWindowExtEx.Denom2, scaleWindowExtEx.Num2, ref ptOld ) ;

        DataSizes.CheckResult( bRet ) ;
    }

    /// <summary>
    /// Starts a native path and installs a fresh GraphicsPath that uses the current fill mode. The
    /// boolean set afterwards is the flag that PlayEndPath and PlayAbortPath clear.
    /// </summary>
    void PlayBeginPath( nint A_0 )
    {
        var bRet = GdiNative.BeginPath( this.GetDeviceContext( ).GetHdc( ) ) ;
        DataSizes.CheckResult( bRet ) ;
        FillMode fillMode = this.GetDeviceContext( ).GetFillMode( ) ;
        this.GetDeviceContext( ).Set( new GraphicsPath( fillMode ) ) ;
        this.GetDeviceContext( ).Set( true ) ;
    }

    /// <summary>
    /// Only the context's current point changes; the point is stored in record units, and the
    /// native HDC's current point is not moved.
    /// </summary>
    void PlayMoveTo( nint A_0 )
    {
        Type type = typeof( MoveToRecord ) ;
        var lineTo = ( MoveToRecord ) this.ReadStruct( A_0, type ) ;
        NativePoint pt = lineTo.endPoint;

        this.GetDeviceContext( ).Set( NativePoint.ToPointF( pt ) ) ;
    }

    /// <summary>
    /// Draws from the context's current point to the record's end point, shifting both device-space
    /// points by half the pen width on each axis. For example, a pen of width 4 moves both points
    /// by 2.
    /// </summary>
    void PlayLineTo( nint A_0 )
    {
        Type type = typeof( MoveToRecord ) ;
        var lineTo = ( MoveToRecord ) this.ReadStruct( A_0, type ) ;
        NativePoint vptEndVector = lineTo.endPoint ;

        PointF pt1 = this.GetDeviceContext( ).GetCurrentPoint( ) ;
        PointF pt2 = new PointF( vptEndVector.x, vptEndVector.y ) ;

        pt1 = this.ToDevicePoint( pt1 ) ;
        pt1.X += this.GetDeviceContext( ).GetPen( ).Width / 2 ;
        pt1.Y += this.GetDeviceContext( ).GetPen( ).Width / 2 ;
        pt2 = this.ToDevicePoint( pt2 ) ;
        pt2.X += this.GetDeviceContext( ).GetPen( ).Width / 2 ;
        pt2.Y += this.GetDeviceContext( ).GetPen( ).Width / 2 ;

        // The native LineTo uses the untransformed record coordinates, so the HDC's own current
        // point advances alongside the GDI+ drawing.
        DataSizes.CheckResult( GdiNative.LineTo( this.GetDeviceContext( ).GetHdc( ),
          vptEndVector.x, vptEndVector.y ) ) ;

        // Inside an open path the segment is only recorded and not rendered.
        if( this.GetDeviceContext( ).IsPathOpen( ) )
        {
            this.GetDeviceContext( ).GetPath( ).AddLine( pt1, pt2 ) ;
            return ;
        }

        if( this.GetDeviceContext( ).GetPen( ) != null )
        {
            PointF[ ] lineCol = new PointF[ 2 ] { pt1, pt2 } ;
            this.GetRenderer( ).Render( this.GetDeviceContext( ).GetPen( ),
              lineCol ) ;
        }
    }

    /// <summary>
    /// The GraphicsPath is kept after the flag is cleared, so a later PlaySelectClipPath can still
    /// use it.
    /// </summary>
    void PlayEndPath( nint A_0 )
    {
        var bRet = GdiNative.EndPath( this.GetDeviceContext( ).GetHdc( ) ) ;
        DataSizes.CheckResult( bRet ) ;

        this.GetDeviceContext( ).Set( false ) ;
    }

    /// <summary>
    /// Discards both the native path and the context's GraphicsPath, and clears the open flag.
    /// </summary>
    void PlayAbortPath( nint A_0 )
    {
        var bRet = GdiNative.AbortPath( this.GetDeviceContext( ).GetHdc( ) ) ;
        DataSizes.CheckResult( bRet ) ;
        GraphicsPath gp = this.GetDeviceContext( ).GetPath( ) ;
        if( gp != null )
            this.GetDeviceContext( ).Set( ( GraphicsPath ) null ) ;
        this.GetDeviceContext( ).Set( false ) ;
    }

    /// <summary>
    /// Applies the clip natively, then clips the renderer with the stored path.
    /// </summary>
    void PlaySelectClipPath( nint A_0 )
    {
        Type type = typeof( ModeRecord ) ;
        var clipPath = ( ModeRecord ) this.ReadStruct( A_0, type ) ;

        bool bRet = GdiNative.SelectClipPath( this.GetDeviceContext( ).GetHdc( ), clipPath.iMode ) ;
        DataSizes.CheckResult( bRet ) ;
        GraphicsPath gp = this.GetDeviceContext( ).GetPath( ) ;
        if( gp != null )
        {
            COMBINE_RGN origMode = ( COMBINE_RGN ) clipPath.iMode;
            int origMode2 = 0 ;
            // GDI's AND, OR, XOR and DIFF values 1 to 4 cast directly to Intersect, Union, Xor and
            // Exclude. RGN_COPY is 5, which would cast to Complement, so it is mapped to 0
            // (Replace) instead.
            if( origMode == COMBINE_RGN.RGN_COPY )
                origMode2 = 0 ;
            else
                origMode2 = ( int ) origMode ;
            CombineMode mode = ( CombineMode )( origMode2) ;
            this.GetRenderer( ).Render( gp, mode ) ;
        }
    }

    /// <summary>
    /// Appends the polygon when a path is open. Otherwise it fills with the brush, records the
    /// vertical span, and then outlines with the pen. Any exception in this sequence is caught and
    /// the record is skipped.
    /// </summary>
    void PlayPolygon( nint A_0 )
    {
        PolygonRecord polygon = default( PolygonRecord ) ;
        polygon = ( PolygonRecord ) this.ReadStructFields( A_0, polygon ) ;
        var collPoints = this.ConvertToPointFs( polygon.points ) ;

        try
        {
            if( this.GetDeviceContext( ).IsPathOpen( ) )
            {
                this.GetDeviceContext( ).GetPath( ).AddPolygon( collPoints ) ;
                return ;
            }

            GraphicsPath gp = new GraphicsPath( this.GetDeviceContext( ).GetFillMode( ) ) ;
            gp.AddPolygon( collPoints ) ;

            if( this.GetDeviceContext( ).GetBrush( ) != null )
            {
                this.GetRenderer( ).Render( this.GetDeviceContext( ).GetBrush( ), gp ) ;
                this.RegisterVerticalSpan( collPoints ) ;
            }

            if( this.GetDeviceContext( ).GetPen( ) != null )
            {
                Color vColor = this.GetDeviceContext( ).GetPen( ).Color ;

                // A pen whose color has zero alpha draws nothing, so its outline pass is skipped.
                if( vColor.A != 0 )
                    this.GetRenderer( ).Render( this.GetDeviceContext( ).GetPen( ), gp ) ;
            }

            gp.Dispose( ) ;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Records the vertical range covered by a point set in the font cache; fewer than two points
    /// record nothing.
    /// </summary>
    void RegisterVerticalSpan( PointF[ ] A_0 )
    {
        float firstY = 0.0f, lastY = 0.0f ;

        if( A_0 == null )
            return ;
        if( A_0.Length < 2 )
            return ;

        lastY = A_0[ 0 ].Y ;
        firstY = A_0[ 0 ].Y ;
        // The else-if is enough, because both bounds start at the first point and a value above
        // the maximum cannot also be below the minimum.
        for( int i = 1 ; i < A_0.Length ; i++ )
        {
            if( A_0[ i ].Y > lastY )
            {
                lastY = A_0[ i ].Y ;
            }
            else if( A_0[ i ].Y < firstY )
            {
                firstY = A_0[ i ].Y ;
            }
        }

        // Height counts both end rows. For example, Y values 10, 30 and 5 give start 5 and height
        // 26.
        VerticalSpan valueRange = new VerticalSpan( firstY, lastY - firstY + 1 ) ;

        this.GetFontCache( ).AddVerticalSpan( valueRange ) ;
    }

    /// <summary>
    /// Forwards the ICM mode to the native HDC.
    /// </summary>
    void PlaySetIcmMode( nint A_0 )
    {
        Type type = typeof( ModeRecord ) ;
        var SetICMMode = ( ModeRecord ) this.ReadStruct( A_0, type ) ;

        GdiNative.SetICMMode( this.GetDeviceContext( ).GetHdc( ), SetICMMode.iMode ) ;
    }

    /// <summary>
    /// When the context has a selected bitmap, that bitmap is drawn in place of the record's pixel
    /// data, using source and destination rectangles converted to device units.
    /// </summary>
    void PlayStretchDibBits( IntPtr A_0 )
    {
        Type type = typeof( BitmapRecord2 ) ;

        BitmapRecord2 metRec = ( BitmapRecord2 ) this.ReadStruct( A_0, type ) ;

        if( this.GetDeviceContext( ).GetSelectedBitmap( ) != null )
        {
            RectangleF srcImageRect = RectangleF.Empty;
            srcImageRect.X = this.ToDeviceX( (float)metRec.xSrc );
            srcImageRect.Y = this.ToDeviceY( (float)metRec.ySrc );
            srcImageRect.Width = this.ToDeviceWidth( ( float ) metRec.cxSrc );
            srcImageRect.Height = this.ToDeviceHeight( ( float ) metRec.cySrc );

            RectangleF destrectf = RectangleF.Empty;
            destrectf.X = this.ToDeviceX( metRec.xDest );
            destrectf.Y = this.ToDeviceY( metRec.yDest );
            destrectf.Width = this.ToDeviceWidth( metRec.cxDest );
            destrectf.Height = this.ToDeviceHeight( metRec.cyDest );

            this.GetRenderer( ).Render( ( Image ) this.GetDeviceContext( ).GetSelectedBitmap( ), destrectf, srcImageRect, this.GetDeviceContext( ).GetGraphics( ).PageUnit );
            return ;
        }

        // offBmi is reduced by two Int32 sizes before being added to A_0. For example, an offBmi
        // of 80 reads the bitmap info 72 bytes past A_0.
        int offLen = metRec.offBmi - 2 * DataSizes.Int32Size ;
        IntPtr tPtr = new IntPtr( A_0.ToInt64( ) + offLen ) ;
        type = typeof( BitmapInfo ) ;
        var bmi = ( BitmapInfo ) this.ReadStruct( tPtr, type ) ;
        // Although the names suggest otherwise, tDest holds the source fields and SrcImageRect
        // holds the destination fields. They are passed to Render in the same
        // destination-then-source order as the branch above.
        Rectangle tDest = new Rectangle( metRec.xSrc, metRec.ySrc, metRec.cxSrc, metRec.cySrc ) ;
        Rectangle SrcImageRect = new Rectangle( metRec.xDest, metRec.yDest, metRec.cxDest, metRec.cyDest ) ;

        tDest = Rectangle.Truncate( this.ToDeviceRectangle( tDest ) ) ;
        SrcImageRect = Rectangle.Truncate( this.ToDeviceRectangle( SrcImageRect ) ) ;

        Image srcImage = this.CreateImageFromPixels( metRec.bitsOffset, metRec.bitsSize, A_0, tPtr, bmi, metRec.usage ) ;

        // This Graphics exists only to supply the PageUnit passed to Render, and it is disposed
        // afterwards.
        Graphics tGraphics = Graphics.FromImage( srcImage ) ;

        // The span is recorded only when the destination has a positive height and does not start
        // at Y = 0.
        if( SrcImageRect.Height > 0 && SrcImageRect.Location.Y != 0 )
        {
            Point x = SrcImageRect.Location;

            VerticalSpan range = new VerticalSpan((float) x.Y, (float) SrcImageRect.Height);

            this.GetFontCache( ).AddVerticalSpan(range);
        }

        this.GetRenderer( ).Render( srcImage, SrcImageRect, tDest, tGraphics.PageUnit ) ;
        tGraphics.Dispose( ) ;
    }

    /// <summary>
    /// Inside an open path the curve points are appended; otherwise they are stroked with the pen
    /// if one is selected, and no fill is drawn. GDI+ expects 1 + 3n points, such as 4 or 7.
    /// </summary>
    void PlayPolyBezier( nint A_0 )
    {
        PolyBezierRecord polyBezier = default( PolyBezierRecord ) ;
        polyBezier = ( PolyBezierRecord ) this.ReadStructFields( A_0, polyBezier ) ;
        PointF[ ] collVector = this.ConvertNativePointsToPointFs( polyBezier.collPoints );

        if( this.GetDeviceContext( ).IsPathOpen( ) )
        {
            this.GetDeviceContext( ).GetPath( ).AddBeziers( collVector ) ;
            return ;
        }

        if( this.GetDeviceContext( ).GetPen( ) != null )
            this.GetRenderer( ).DrawBeziers( this.GetDeviceContext( ).GetPen( ), collVector ) ;
    }
}
