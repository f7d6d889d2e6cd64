internal partial class ImageSliceDrawer : ByteSizes
{
    /// <summary>
    /// Strokes an angle-arc record: a straight line from the current position to where the arc
    /// begins, then the arc itself. The line goes into the open path if there is one, otherwise it
    /// is drawn with the current pen. It ends by replaying the full arc on the native device
    /// context, so that context's current position stays in step for later records.
    /// </summary>
    private void StrokeArcOutline(nint recordPointer)
    {
        System.Type recordType = typeof(ArcGeometry);
        ArcGeometry record = (ArcGeometry)ReadStructure(recordPointer, recordType);
        int radius = record.Radius;
        // The arc's bounding square is centred on the record's centre with side 2 * radius. For
        // example, centre (50,40) and radius 10 give X=40, Y=30, Width=Height=20.
        System.Drawing.RectangleF arcBounds = System.Drawing.RectangleF.Empty;
        arcBounds.X = record.Center.X - radius;
        arcBounds.Y = record.Center.Y - radius;
        arcBounds.Width = 2 * radius;
        arcBounds.Height = 2 * radius;
        // The position before the call is where the leading line starts.
        System.Drawing.PointF startPoint = GetDeviceContext().GetCurrentPosition();
        // A zero-sweep call on the HDC draws no arc but moves the current position to the arc's
        // start point. Reading the position again afterwards gives the end of the leading line
        // without computing it here.
        bool succeeded = GdiMethods.AngleArc(GetDeviceContext().GetHdc(), record.Center.X, record.Center.Y, record.Radius, record.StartAngle, 0f);
        ByteSizes.CheckResult(succeeded);
        System.Drawing.PointF endPoint = GetDeviceContext().GetCurrentPosition();
        // The record's angles are negated before use with System.Drawing, which measures angles
        // clockwise with y pointing down. For example, a record start of 30 becomes -30.
        float startAngle = -record.StartAngle;
        float sweepAngle = -record.SweepAngle;
        // All geometry is converted to device space only after both current-position reads,
        // because those reads return logical coordinates.
        arcBounds = LogicalToDeviceRect(arcBounds);
        startPoint = LogicalToDevicePoint(startPoint);
        endPoint = LogicalToDevicePoint(endPoint);
        // While a path is being recorded, the segments are appended to it instead of drawn.
        // Nothing is filled here, because an arc has no interior.
        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddLine(startPoint, endPoint);
            GetDeviceContext().GetPath().AddArc(arcBounds, startAngle, sweepAngle);
        }
        else if (GetDeviceContext().GetPen() != null)
        {
            System.Drawing.PointF[] linePoints = new System.Drawing.PointF[]
            {
                startPoint,
                endPoint
            };
            GetGraphics().Render(GetDeviceContext().GetPen(), linePoints);
            GetGraphics().RenderArc(GetDeviceContext().GetPen(), arcBounds, startAngle, sweepAngle);
        }
        // The HDC now gets the real sweep from the record (not the negated one), which leaves its
        // current position at the arc's end for the next record.
        GdiMethods.AngleArc(GetDeviceContext().GetHdc(), record.Center.X, record.Center.Y, radius, record.StartAngle, record.SweepAngle);
    }
    /// <summary>
    /// Fills the record's box as an ellipse with the current brush and then outlines it with the
    /// current pen. Either step is skipped when that object is null. When a path is open, the
    /// ellipse is only appended to it and nothing is drawn.
    /// </summary>
    private void PathEllipse(nint recordPointer)
    {
        System.Type recordType = typeof(ShapeGeometry2);
        ShapeGeometry2 record = (ShapeGeometry2)ReadStructure(recordPointer, recordType);
        System.Drawing.RectangleF bounds = LogicalToDeviceRect(IntRect.ToRectangleF(record.Box));
        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddEllipse(bounds);
            return;
        }
        if (GetDeviceContext().GetBrush() != null)
        {
            GetGraphics().Render(GetDeviceContext().GetBrush(), bounds);
        }
        if (GetDeviceContext().GetPen() != null)
        {
            GetGraphics().Render(GetDeviceContext().GetPen(), bounds);
        }
    }
    /// <summary>
    /// Same flow as PathEllipse but for the record's box as a rectangle. The rectangle is wrapped
    /// in a one-element array, the form the Render overloads used here take.
    /// </summary>
    private void PathRectangle(nint recordPointer)
    {
        System.Type recordType = typeof(ShapeGeometry2);
        ShapeGeometry2 record = (ShapeGeometry2)ReadStructure(recordPointer, recordType);
        System.Drawing.RectangleF bounds = LogicalToDeviceRect(IntRect.ToRectangleF(record.Box));
        System.Drawing.RectangleF[] rectangles = new System.Drawing.RectangleF[]
        {
            bounds
        };
        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddRectangle(bounds);
            return;
        }
        if (GetDeviceContext().GetBrush() != null)
        {
            GetGraphics().Render(GetDeviceContext().GetBrush(), rectangles);
        }
        if (GetDeviceContext().GetPen() != null)
        {
            GetGraphics().Render(GetDeviceContext().GetPen(), rectangles);
        }
    }
    /// <summary>
    /// Builds a rounded rectangle by hand as four edge lines and four quarter-arcs, going clockwise
    /// from the left edge. GraphicsPath joins consecutive segments, so the gaps between a line's
    /// end and the next arc's start are bridged. Worked case in device units: bounds (0,0,100,50)
    /// and corner 20x10 give half sizes 10 and 5. The left edge runs (0,45)-(0,5), the top-left arc
    /// is in (0,0,20,10) from 180 sweeping 90, the top edge runs (10,0)-(90,0), and so on around
    /// the shape.
    /// </summary>
    private void PathRoundedRect(nint recordPointer)
    {
        System.Type recordType = typeof(RoundRectGeometry);
        RoundRectGeometry record = (RoundRectGeometry)ReadStructure(recordPointer, recordType);
        // The corner size is the full width and height of the ellipse that rounds each corner.
        // Each straight edge stops half of that short of the rectangle's corner.
        float halfCornerWidth = (float)record.Corner.Width / 2f;
        float halfCornerHeight = (float)record.Corner.Height / 2f;
        System.Drawing.RectangleF bounds = IntRect.ToRectangleF(record.Box);
        System.Drawing.Drawing2D.GraphicsPath roundedPath = new System.Drawing.Drawing2D.GraphicsPath();
        halfCornerWidth = LogicalToDeviceWidth(halfCornerWidth);
        halfCornerHeight = LogicalToDeviceHeight(halfCornerHeight);
        bounds = LogicalToDeviceRect(bounds);
        float x1 = bounds.X;
        float y1 = bounds.Bottom - halfCornerHeight;
        float x2 = x1;
        float y2 = bounds.Y + halfCornerHeight;
        roundedPath.AddLine(x1, y1, x2, y2);
        float startAngle = 180f;
        float sweepAngle = 90f;
        // cornerBounds keeps its converted size and is only moved to each corner in turn.
        System.Drawing.RectangleF cornerBounds = System.Drawing.RectangleF.Empty;
        cornerBounds.Location = bounds.Location;
        cornerBounds.Width = LogicalToDeviceWidth(record.Corner.Width);
        cornerBounds.Height = LogicalToDeviceHeight(record.Corner.Height);
        roundedPath.AddArc(cornerBounds, startAngle, sweepAngle);
        x1 = bounds.X + halfCornerWidth;
        y1 = bounds.Y;
        x2 = bounds.Right - halfCornerWidth;
        y2 = y1;
        roundedPath.AddLine(x1, y1, x2, y2);
        // -90 to 0 covers the top-right quarter: from straight up to the right, clockwise.
        startAngle = -90f;
        sweepAngle = 90f;
        cornerBounds.X = bounds.Right - cornerBounds.Width;
        cornerBounds.Y = bounds.Y;
        roundedPath.AddArc(cornerBounds, startAngle, sweepAngle);
        x1 = bounds.Right;
        y1 = bounds.Y + halfCornerHeight;
        x2 = x1;
        y2 = bounds.Bottom - halfCornerHeight;
        roundedPath.AddLine(x1, y1, x2, y2);
        // 0 to 90 covers the bottom-right quarter, and 90 to 180 below covers the bottom-left one.
        startAngle = 0f;
        sweepAngle = 90f;
        cornerBounds.X = bounds.Right - cornerBounds.Width;
        cornerBounds.Y = bounds.Bottom - cornerBounds.Height;
        roundedPath.AddArc(cornerBounds, startAngle, sweepAngle);
        x1 = bounds.Right - halfCornerWidth;
        y1 = bounds.Bottom;
        x2 = bounds.X + halfCornerWidth;
        y2 = y1;
        roundedPath.AddLine(x1, y1, x2, y2);
        startAngle = 90f;
        sweepAngle = 90f;
        cornerBounds.X = bounds.X;
        cornerBounds.Y = bounds.Bottom - cornerBounds.Height;
        roundedPath.AddArc(cornerBounds, startAngle, sweepAngle);
        if (GetDeviceContext().IsPathOpen())
        {
            // Passing false appends the shape as its own figure instead of joining it to the open
            // path's last point.
            GetDeviceContext().GetPath().AddPath(roundedPath, false);
        }
        else
        {
            if (GetDeviceContext().GetBrush() != null)
            {
                GetGraphics().Render(GetDeviceContext().GetBrush(), roundedPath);
            }
            if (GetDeviceContext().GetPen() != null)
            {
                GetGraphics().Render(GetDeviceContext().GetPen(), roundedPath);
            }
        }
        // The temporary path is disposed on both branches. When a path is open, it has already
        // been copied into that path by AddPath.
        roundedPath.Dispose();
    }
    /// <summary>
    /// Draws a closed arc, where CloseFigure adds the chord between the arc's ends. The angles come
    /// from the record's start and end points measured around the centre of the converted box.
    /// </summary>
    private void PathArcClosed(nint recordPointer)
    {
        System.Drawing.Drawing2D.GraphicsPath arcPath;
        System.Type recordType = typeof(ArcSegment);
        ArcSegment record = (ArcSegment)ReadStructure(recordPointer, recordType);
        System.Drawing.RectangleF bounds = LogicalToDeviceRect(IntRect.ToRectangleF(record.Box));
        float centerX = ((float)bounds.Left + (float)bounds.Right) / 2f;
        float centerY = ((float)bounds.Top + (float)bounds.Bottom) / 2f;
        System.Drawing.PointF start = LogicalToDevicePoint(DevicePoint.ToPointF(record.Start));
        System.Drawing.PointF end = LogicalToDevicePoint(DevicePoint.ToPointF(record.End));
        float startAngle = GetAngle(centerX, centerY, start.X, start.Y);
        float sweepAngle = GetAngle(centerX, centerY, end.X, end.Y);
        // The sweep is end minus start. When that is zero or more, 360 is subtracted, so the sweep
        // is always negative and the arc always runs counter-clockwise on screen. Start 30 and end
        // 120 give 90, then -270. Start 120 and end 30 keep -90. Equal points give -360, a full
        // ellipse.
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }
        arcPath = new System.Drawing.Drawing2D.GraphicsPath();
        arcPath.AddArc(bounds, startAngle, sweepAngle);
        arcPath.CloseFigure();
        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddPath(arcPath, false);
        }
        else
        {
            if (GetDeviceContext().GetBrush() != null)
            {
                GetGraphics().Render(GetDeviceContext().GetBrush(), arcPath);
            }
            if (GetDeviceContext().GetPen() != null)
            {
                GetGraphics().Render(GetDeviceContext().GetPen(), arcPath);
            }
        }
        arcPath.Dispose();
    }
    /// <summary>
    /// Same angle derivation as PathArcClosed, but it draws a pie: the arc plus the two radii back
    /// to the centre. Here the converted box is truncated to whole device units before the centre
    /// and angles are worked out from it.
    /// </summary>
    private void PathPie(nint recordPointer)
    {
        System.Type recordType = typeof(ArcSegment);
        ArcSegment record = (ArcSegment)ReadStructure(recordPointer, recordType);
        System.Drawing.Rectangle bounds = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(IntRect.ToRectangleF(record.Box)));
        float centerX = ((float)bounds.Left + (float)bounds.Right) / 2f;
        float centerY = ((float)bounds.Top + (float)bounds.Bottom) / 2f;
        System.Drawing.PointF start = LogicalToDevicePoint(DevicePoint.ToPointF(record.Start));
        System.Drawing.PointF end = LogicalToDevicePoint(DevicePoint.ToPointF(record.End));
        float startAngle = GetAngle(centerX, centerY, start.X, start.Y);
        float sweepAngle = GetAngle(centerX, centerY, end.X, end.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }
        if (GetDeviceContext().IsPathOpen())
        {
            // The pie is appended to the open path and drawing stops. Outside a path, the brush
            // fill goes before the pen outline so the outline is left on top.
            GetDeviceContext().GetPath().AddPie(bounds, startAngle, sweepAngle);
            return;
        }
        if (GetDeviceContext().GetBrush() != null)
        {
            GetGraphics().Render(GetDeviceContext().GetBrush(), (float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, startAngle, sweepAngle);
        }
        if (GetDeviceContext().GetPen() != null)
        {
            GetGraphics().Render(GetDeviceContext().GetPen(), (System.Drawing.RectangleF)bounds, startAngle, sweepAngle);
        }
    }
    /// <summary>
    /// Draws an elliptical arc. With moveToArc set, a line is first added from the current position
    /// to where the arc starts, and the HDC call used at the end moves the current position.
    /// Without it, the current position is left as it was.
    /// </summary>
    private void PathArc(nint recordPointer, bool moveToArc)
    {
        System.Type recordType = typeof(ArcSegment);
        ArcSegment record = (ArcSegment)ReadStructure(recordPointer, recordType);
        System.Drawing.RectangleF bounds = LogicalToDeviceRect(IntRect.ToRectangleF(record.Box));
        float centerX = ((float)bounds.Left + (float)bounds.Right) / 2f;
        float centerY = ((float)bounds.Top + (float)bounds.Bottom) / 2f;
        System.Drawing.PointF start = LogicalToDevicePoint(DevicePoint.ToPointF(record.Start));
        System.Drawing.PointF end = LogicalToDevicePoint(DevicePoint.ToPointF(record.End));
        float startAngle = GetAngle(centerX, centerY, start.X, start.Y);
        float sweepAngle = GetAngle(centerX, centerY, end.X, end.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }
        // These stay empty unless moveToArc is set; they are read only in the moveToArc branches.
        System.Drawing.PointF lineStart = System.Drawing.PointF.Empty;
        System.Drawing.PointF lineEnd = System.Drawing.PointF.Empty;
        if (moveToArc)
        {
            lineStart = LogicalToDevicePoint(GetDeviceContext().GetCurrentPosition());
            // The line's end is computed in logical space from the record's box and start point,
            // and converted afterwards. It is the point where the ray from the box centre towards
            // Start meets the ellipse, not Start itself.
            lineEnd = PointOnEllipse(IntRect.ToRectangle(record.Box), DevicePoint.ToPoint(record.Start));
            lineEnd = LogicalToDevicePoint(lineEnd);
        }
        // Only the pen is used outside a path, because an open arc has no area to fill.
        if (GetDeviceContext().IsPathOpen())
        {
            if (moveToArc)
            {
                GetDeviceContext().GetPath().AddLine(lineStart, lineEnd);
            }
            GetDeviceContext().GetPath().AddArc(bounds, startAngle, sweepAngle);
        }
        else if (GetDeviceContext().GetPen() != null)
        {
            if (moveToArc)
            {
                System.Drawing.PointF[] linePoints = new System.Drawing.PointF[]
                {
                    lineStart,
                    lineEnd
                };
                GetGraphics().Render(GetDeviceContext().GetPen(), linePoints);
            }
            GetGraphics().RenderArc(GetDeviceContext().GetPen(), bounds, startAngle, sweepAngle);
        }
        // The native calls take the record's original logical coordinates, not the converted
        // device values used for drawing above.
        System.Drawing.Point startPoint = DevicePoint.ToPoint(record.Start);
        System.Drawing.Point endPoint = DevicePoint.ToPoint(record.End);
        if (moveToArc)
        {
            // ArcTo updates the HDC's current position to the arc's end. The plain Arc call below
            // does not, which matches the non-moving variant.
            GdiMethods.ArcTo(GetDeviceContext().GetHdc(), record.Box.Left, record.Box.Top, record.Box.Right, record.Box.Bottom, startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
            return;
        }
        GdiMethods.Arc(GetDeviceContext().GetHdc(), record.Box.Left, record.Box.Top, record.Box.Right, record.Box.Bottom, startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
    }
    /// <summary>
    /// Closes the current figure in both the managed path and the HDC's path, so later figures
    /// start fresh in both. Outside an open path this record does nothing.
    /// </summary>
    private void ClosePath(nint recordPointer)
    {
        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().CloseFigure();
            GdiMethods.CloseFigure(GetDeviceContext().GetHdc());
        }
    }
    private void FillCurrentPath(nint recordPointer)
    {
        System.Type recordType = typeof(PathData);
        _ = (PathData)ReadStructure(recordPointer, recordType);
        // The path is only used once it is no longer open, meaning recording has finished. Every
        // figure is closed first, so filling covers closed shapes.
        if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().CloseAllFigures();
            if (GetDeviceContext().GetBrush() != null)
            {
                // The fill mode is copied from the device context just before filling, so the path
                // fills with the device context's current mode (for example alternate versus
                // winding) rather than whatever it had.
                GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
                GetGraphics().Render(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
            }
        }
        // The HDC path is always filled and the managed path always cleared, even when nothing was
        // drawn. Either way, the next path starts empty.
        GdiMethods.FillPath(GetDeviceContext().GetHdc());
        GetDeviceContext().SetPath(null);
    }
    /// <summary>
    /// Like FillCurrentPath, but it fills with the brush and then outlines with the pen. The fill
    /// mode is set before either, even when there is no brush.
    /// </summary>
    private void StrokeAndFillCurrentPath(nint recordPointer)
    {
        System.Type recordType = typeof(PathData);
        _ = (PathData)ReadStructure(recordPointer, recordType);
        if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().CloseAllFigures();
            GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
            if (GetDeviceContext().GetBrush() != null)
            {
                GetGraphics().Render(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
            }
            if (GetDeviceContext().GetPen() != null)
            {
                GetGraphics().Render(GetDeviceContext().GetPen(), GetDeviceContext().GetPath());
            }
        }
        GdiMethods.StrokeAndFillPath(GetDeviceContext().GetHdc());
        GetDeviceContext().SetPath(null);
    }
    /// <summary>
    /// Strokes the finished path with the current pen, without closing its figures first. Drawing
    /// happens only when a path exists, it is not open, a pen is set and the record's bounds have a
    /// bottom of zero or more.
    /// </summary>
    private void StrokeCurrentPath(nint recordPointer)
    {
        System.Type recordType = typeof(PathData);
        PathData record = (PathData)ReadStructure(recordPointer, recordType);
        if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsPathOpen() && GetDeviceContext().GetPen() != null && record.Bounds.Bottom >= 0)
        {
            GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
            GetGraphics().Render(GetDeviceContext().GetPen(), GetDeviceContext().GetPath());
        }
        GdiMethods.StrokePath(GetDeviceContext().GetHdc());
        GetDeviceContext().SetPath(null);
    }
    /// <summary>
    /// Draws a bitmap record whose source and destination rectangles each have their own size. Both
    /// rectangles are converted to device space and truncated to whole units before the pixel data
    /// is drawn.
    /// </summary>
    private void DrawImageRecord(System.IntPtr recordPointer)
    {
        System.Type recordType = typeof(ImageRecord);
        ImageRecord record = (ImageRecord)ReadStructure(recordPointer, recordType);
        int bitmapInfoOffset = record.OffBmiSrc;
        // The code treats OffBmiSrc as measured from two DWORDs before recordPointer. Taking off 2
        // * DwordSize turns it into an offset from recordPointer.
        bitmapInfoOffset -= 2 * ByteSizes.DwordSize;
        nint bitmapInfoPointer = new System.IntPtr(recordPointer.ToInt64() + (long)bitmapInfoOffset);
        recordType = typeof(ExtentRecord);
        _ = (ExtentRecord)ReadStructure(bitmapInfoPointer, recordType);
        int bitsOffset = record.OffBitsSrc;
        uint bitsSize = record.CbBitsSrc;
        System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle(record.XSrc, record.YSrc, record.CxSrc, record.CySrc);
        System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
        destRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(destRect));
        sourceRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(sourceRect));
        DrawBitmapBits(bitsOffset, bitsSize, recordPointer, bitmapInfoPointer, destRect, sourceRect, (LanvoDex.Native.RASTER_CODE)record.RasterOperation, record.UsageSrc);
    }
    /// <summary>
    /// Same steps as DrawImageRecord. Here the source rectangle takes its width and height from the
    /// destination fields, and the raster operation is passed as read from the record.
    /// </summary>
    private void DrawBitmapRecord(System.IntPtr recordPointer)
    {
        System.Type recordType = typeof(BitmapRecord);
        BitmapRecord record = (BitmapRecord)ReadStructure(recordPointer, recordType);
        int bitmapInfoOffset = record.OffBmiSrc;
        bitmapInfoOffset -= 2 * ByteSizes.DwordSize;
        nint bitmapInfoPointer = new System.IntPtr(recordPointer.ToInt64() + (long)bitmapInfoOffset);
        recordType = typeof(ExtentRecord);
        _ = (ExtentRecord)ReadStructure(bitmapInfoPointer, recordType);
        int bitsOffset = record.OffBitsSrc;
        uint bitsSize = record.CbBitsSrc;
        // Source and destination therefore start out the same size. They can differ only through
        // their positions after conversion.
        System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle(record.XSrc, record.YSrc, record.CxDest, record.CyDest);
        System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
        destRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(destRect));
        sourceRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(sourceRect));
        DrawBitmapBits(bitsOffset, bitsSize, recordPointer, bitmapInfoPointer, destRect, sourceRect, record.RasterOperation, record.UsageSrc);
    }
    /// <summary>
    /// Same steps as DrawImageRecord, with separate source and destination sizes read from the
    /// record.
    /// </summary>
    private void DrawPatternRecord(System.IntPtr recordPointer)
    {
        System.Type recordType = typeof(PatternRecord);
        PatternRecord record = (PatternRecord)ReadStructure(recordPointer, recordType);
        int bitmapInfoOffset = record.OffBmiSrc;
        bitmapInfoOffset -= 2 * ByteSizes.DwordSize;
        nint bitmapInfoPointer = new System.IntPtr(recordPointer.ToInt64() + (long)bitmapInfoOffset);
        recordType = typeof(ExtentRecord);
        _ = (ExtentRecord)ReadStructure(bitmapInfoPointer, recordType);
        int bitsOffset = record.OffBitsSrc;
        uint bitsSize = record.CbBitsSrc;
        System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle(record.XSrc, record.YSrc, record.CxSrc, record.CySrc);
        System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
        destRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(destRect));
        sourceRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(sourceRect));
        DrawBitmapBits(bitsOffset, bitsSize, recordPointer, bitmapInfoPointer, destRect, sourceRect, record.RasterOperation, record.UsageSrc);
    }
    /// <summary>
    /// Builds a source bitmap and a mask bitmap from two sets of offsets in the same record,
    /// registers the destination band with the brush source, and then draws the source with the
    /// current brush and the record's raster operation. Either bitmap is skipped when its offset or
    /// byte count is not positive.
    /// </summary>
    private void DrawBitmapClipRecord(System.IntPtr recordPointer)
    {
        System.Drawing.Bitmap maskBitmap = null;
        System.Type recordType = typeof(BitmapClipRecord);
        BitmapClipRecord record = (BitmapClipRecord)ReadStructure(recordPointer, recordType);
        int bitmapInfoOffset = record.OffBmiSrc;
        bitmapInfoOffset -= 2 * ByteSizes.DwordSize;
        nint bitmapInfoPointer = new System.IntPtr(recordPointer.ToInt64() + (long)bitmapInfoOffset);
        int bitsOffset = record.OffBitsSrc;
        uint bitsSize = record.CbBitsSrc;
        System.Drawing.Bitmap sourceBitmap = null;
        if (bitsOffset > 0 && bitsSize > 0U)
        {
            sourceBitmap = CreateBitmap(bitsOffset, bitsSize, recordPointer, bitmapInfoPointer, record.UsageSrc);
        }
        // The mask has its own bitmap-info offset, adjusted by the same two-DWORD shift as the
        // source.
        bitmapInfoOffset = record.OffBmiMask;
        bitmapInfoOffset -= 2 * ByteSizes.DwordSize;
        bitmapInfoPointer = new System.IntPtr(recordPointer.ToInt64() + (long)bitmapInfoOffset);
        recordType = typeof(ExtentRecord);
        _ = (ExtentRecord)ReadStructure(bitmapInfoPointer, recordType);
        bitsOffset = record.OffBitsMask;
        bitsSize = record.CbBitsMask;
        if (bitsOffset > 0 && bitsSize > 0U)
        {
            // The mask is built with a usage value of 1 instead of the record's UsageSrc.
            maskBitmap = CreateBitmap(bitsOffset, bitsSize, recordPointer, bitmapInfoPointer, 1);
        }
        System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
        System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle(record.XSrc, record.YSrc, record.CxDest, record.CyDest);
        destRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(destRect));
        sourceRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(sourceRect));
        // A band is registered only for a positive height. It covers the destination's top Y and
        // height, and has no X extent.
        if (destRect.Height > 0)
        {
            System.Drawing.Point location = destRect.Location;
            RenderRegion region = new RenderRegion((float)location.Y, (float)destRect.Height);
            GetBrushSource().AddRegion(region);
        }
        // Without source pixels nothing is drawn, but the mask is still disposed so the bitmap is
        // not leaked.
        if (sourceBitmap == null)
        {
            maskBitmap?.Dispose();
            return;
        }
        // Both bitmaps are created here and disposed right after the render call, so none of them
        // outlives this record.
        GetGraphics().Render((System.Drawing.Image)sourceBitmap, GetDeviceContext().GetBrush(), (System.Drawing.RectangleF)destRect, (System.Drawing.RectangleF)sourceRect, (uint)record.RasterOperation);
        sourceBitmap.Dispose();
        if (maskBitmap != null)
        {
            maskBitmap.Dispose();
        }
    }
}
