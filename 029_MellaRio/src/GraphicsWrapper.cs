/// <summary>
/// Implements the Canvas drawing surface on top of a System.Drawing.Graphics held in a protected
/// field, forwarding nearly every drawing, filling, clipping, measuring, transform and quality call
/// straight to it. Subclasses must supply Prepare, CreateBitmap, Finish and Paint, and must make
/// sure Graphics is set, either through the one-argument constructor or by assigning the field,
/// before any forwarding member runs. An IGraphicsContext host is stored through SetHost and handed
/// back unchanged by GetHost and by the Canvas context member. Clip calls that take another Canvas
/// work only when that canvas is also a GraphicsWrapper, because they read its underlying Graphics.
/// </summary>
internal abstract class GraphicsWrapper : Canvas {
	/// <summary>
	/// Shared target of every forwarding member below. It stays null after the parameterless
	/// constructor, so any drawing call made before a subclass assigns it throws
	/// NullReferenceException. Nothing in this class disposes it.
	/// </summary>
	protected System.Drawing.Graphics Graphics;

	/// <summary>
	/// Null until SetHost or a subclass assigns it. No member here reads it except GetHost, and
	/// through GetHost the Canvas context member.
	/// </summary>
	protected IGraphicsContext Host;

	/// <summary>
	/// Abstract lifecycle members (this one and the three below) are left to subclasses, and
	/// nothing in this class calls them.
	/// </summary>
	public abstract void Prepare( );

	public abstract System.Drawing.Bitmap CreateBitmap( );

	public abstract void Finish( );

	public abstract void Paint( );

	/// <summary>
	/// Leaves Graphics null, so the subclass has to assign the field itself.
	/// </summary>
	public GraphicsWrapper( ) {
	}

	/// <summary>
	/// Keeps the caller's Graphics as given, with no null check and no copy.
	/// </summary>
	public GraphicsWrapper( System.Drawing.Graphics graphics ) {
		 this.Graphics = graphics;
	}

	public IGraphicsContext GetHost( ) {
		// Returns whatever SetHost last stored, or null if it was never called.
		return Host;
	}

	public void SetHost( IGraphicsContext host ) {
		// Overwrites any earlier host; passing null is accepted and makes GetHost return null.
		this.Host = host;
	}

	// Canvas's names for three of these values (the interface names them otherwise, in the same order).
	IGraphicsContext Canvas.Context( ) {
		// Explicit implementation, so it is reachable only through a Canvas reference. It returns
		// the same object as the public GetHost.
		return GetHost( );
	}

	System.Drawing.Region Canvas.Clip( ) {
		// Delegates to the public GetClip, so both routes read the same Graphics.Clip property.
		return GetClip( );
	}

	float Canvas.DpiY( ) {
		return GetPageScale( );
	}

	public System.Drawing.Graphics GetGraphics( ) {
		// Exposes the wrapped object directly. The Canvas overloads of SetClip use it to copy
		// another wrapper's clip into this one.
		return Graphics;
	}

	public void Clear( System.Drawing.Color color ) {
		// Paints the surface with the single colour, wiping everything drawn so far.
		this.Graphics.Clear( color );
	}

	public void DrawArc( System.Drawing.Pen pen, System.Drawing.Rectangle rect, float startAngle, float sweepAngle ) {
		// Angles are in degrees and measured clockwise from the x axis. For example, startAngle 0
		// with sweepAngle 90 draws the quarter of the ellipse bounded by rect that runs from its
		// right-hand point down to its bottom point.
		this.Graphics.DrawArc( pen, rect, startAngle, sweepAngle );
	}

	public void DrawArc( System.Drawing.Pen pen, System.Drawing.RectangleF rect, float startAngle, float sweepAngle ) {
		this.Graphics.DrawArc( pen, rect, startAngle, sweepAngle );
	}

	public void DrawArc( System.Drawing.Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle ) {
		// Integer variant, so the bounds and angles are whole units and fractional positions
		// cannot be expressed.
		this.Graphics.DrawArc( pen, x, y, width, height, startAngle, sweepAngle );
	}

	public void DrawArc( System.Drawing.Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle ) {
		this.Graphics.DrawArc( pen, x, y, width, height, startAngle, sweepAngle );
	}

	public void DrawBezier( System.Drawing.Pen pen, System.Drawing.Point pt1, System.Drawing.Point pt2, System.Drawing.Point pt3, System.Drawing.Point pt4 ) {
		// Points 1 and 4 are the curve's end points, and points 2 and 3 are control points the
		// curve bends toward but does not normally pass through.
		this.Graphics.DrawBezier( pen, pt1, pt2, pt3, pt4 );
	}

	public void DrawBezier( System.Drawing.Pen pen, System.Drawing.PointF pt1, System.Drawing.PointF pt2, System.Drawing.PointF pt3, System.Drawing.PointF pt4 ) {
		this.Graphics.DrawBezier( pen, pt1, pt2, pt3, pt4 );
	}

	public void DrawBezier( System.Drawing.Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4 ) {
		this.Graphics.DrawBezier( pen, x1, y1, x2, y2, x3, y3, x4, y4 );
	}

	public void DrawBeziers( System.Drawing.Pen pen, System.Drawing.Point[] points ) {
		// The array holds joined cubic segments: four points for the first, then three more for
		// each further segment that reuses the previous end point. Valid lengths are 4, 7, 10 and
		// so on.
		this.Graphics.DrawBeziers( pen, points );
	}

	public void DrawBeziers( System.Drawing.Pen pen, System.Drawing.PointF[] points ) {
		this.Graphics.DrawBeziers( pen, points );
	}

	public void DrawLines( System.Drawing.Pen pen, System.Drawing.Point[] points ) {
		// Joins consecutive points with straight segments. An array of n points gives n - 1
		// segments and does not close the shape.
		this.Graphics.DrawLines( pen, points );
	}

	public void DrawLines( System.Drawing.Pen pen, System.Drawing.PointF[] points ) {
		this.Graphics.DrawLines( pen, points );
	}

	public void DrawClosedCurve( System.Drawing.Pen pen, System.Drawing.Point[] points, float tension, System.Drawing.Drawing2D.FillMode fillMode ) {
		// The curve passes through every point and closes back to the first. A tension of 0 gives
		// straight edges, and larger values bend them more.
		this.Graphics.DrawClosedCurve( pen, points, tension, fillMode );
	}

	public void DrawClosedCurve( System.Drawing.Pen pen, System.Drawing.PointF[] points, float tension, System.Drawing.Drawing2D.FillMode fillMode ) {
		this.Graphics.DrawClosedCurve( pen, points, tension, fillMode );
	}

	public void DrawCurve( System.Drawing.Pen pen, System.Drawing.Point[] points ) {
		// Draws a cardinal spline through all points with the library's default tension.
		this.Graphics.DrawCurve( pen, points );
	}

	public void DrawCurve( System.Drawing.Pen pen, System.Drawing.PointF[] points ) {
		this.Graphics.DrawCurve( pen, points );
	}

	public void DrawCurve( System.Drawing.Pen pen, System.Drawing.Point[] points, float tension ) {
		this.Graphics.DrawCurve( pen, points, tension );
	}

	public void DrawCurve( System.Drawing.Pen pen, System.Drawing.PointF[] points, float tension ) {
		this.Graphics.DrawCurve( pen, points, tension );
	}

	public void DrawCurve( System.Drawing.Pen pen, System.Drawing.PointF[] points, int offset, int numberOfSegments ) {
		// Starts at points[offset] and draws numberOfSegments segments. For example, offset 1 with
		// 2 segments over five points draws through points 1, 2 and 3, while the other points
		// still shape the curve's ends.
		this.Graphics.DrawCurve( pen, points, offset, numberOfSegments );
	}

	public void DrawCurve( System.Drawing.Pen pen, System.Drawing.Point[] points, int offset, int numberOfSegments, float tension ) {
		this.Graphics.DrawCurve( pen, points, offset, numberOfSegments, tension );
	}

	public void DrawCurve( System.Drawing.Pen pen, System.Drawing.PointF[] points, int offset, int numberOfSegments, float tension ) {
		this.Graphics.DrawCurve( pen, points, offset, numberOfSegments, tension );
	}

	public void DrawEllipse( System.Drawing.Pen pen, System.Drawing.Rectangle rect ) {
		this.Graphics.DrawEllipse( pen, rect );
	}

	public void DrawEllipse( System.Drawing.Pen pen, System.Drawing.RectangleF rect ) {
		this.Graphics.DrawEllipse( pen, rect );
	}

	public void DrawEllipse2( System.Drawing.Pen pen, int x, int y, int width, int height ) {
		// Integer-argument ellipse under its own name. It draws the ellipse that fits the
		// rectangle at (x, y) with the given width and height.
		this.Graphics.DrawEllipse( pen, x, y, width, height );
	}

	public void DrawEllipse( System.Drawing.Pen pen, float x, float y, float width, float height ) {
		// Float-coordinate ellipse inscribed in the rectangle at (x, y) with the given width and
		// height.
		this.Graphics.DrawEllipse( pen, x, y, width, height );
	}

	public void DrawImage( System.Drawing.Image image, System.Drawing.Point point ) {
		// Draws the image at its own physical size with its upper-left corner at point, so how
		// large it appears depends on the image's resolution.
		this.Graphics.DrawImage( image, point );
	}

	public void DrawImage( System.Drawing.Image image, System.Drawing.PointF point ) {
		this.Graphics.DrawImage( image, point );
	}

	public void DrawImage( System.Drawing.Image image, System.Drawing.Rectangle rect ) {
		// Scales the whole image to fill rect, stretching it if the aspect ratios differ.
		this.Graphics.DrawImage( image, rect );
	}

	public void DrawImage( System.Drawing.Image image, System.Drawing.RectangleF rect ) {
		this.Graphics.DrawImage( image, rect );
	}

	public void DrawImage( System.Drawing.Image image, int x, int y ) {
		this.Graphics.DrawImage( image, x, y );
	}

	public void DrawImage( System.Drawing.Image image, float x, float y ) {
		this.Graphics.DrawImage( image, x, y );
	}

	public void DrawImage( System.Drawing.Image image, int x, int y, int width, int height ) {
		this.Graphics.DrawImage( image, x, y, width, height );
	}

	public void DrawImage( System.Drawing.Image image, float x, float y, float width, float height ) {
		this.Graphics.DrawImage( image, x, y, width, height );
	}

	public void DrawImage( System.Drawing.Image image, System.Drawing.Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, System.Drawing.GraphicsUnit srcUnit ) {
		// Copies only the source area (srcX, srcY, srcWidth, srcHeight), measured in srcUnit, and
		// scales it into destRect. With Pixel units, a 10 by 10 source area drawn into a 40 by 40
		// destRect is enlarged four times in each direction.
		this.Graphics.DrawImage( image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit );
	}

	public void DrawImage( System.Drawing.Image image, System.Drawing.Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, System.Drawing.GraphicsUnit srcUnit ) {
		this.Graphics.DrawImage( image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit );
	}

	public void DrawImage( System.Drawing.Image image, System.Drawing.Rectangle destRect, System.Drawing.Rectangle srcRect, System.Drawing.GraphicsUnit srcUnit ) {
		this.Graphics.DrawImage( image, destRect, srcRect, srcUnit );
	}

	public void DrawImage( System.Drawing.Image image, System.Drawing.RectangleF destRect, System.Drawing.RectangleF srcRect, System.Drawing.GraphicsUnit srcUnit ) {
		this.Graphics.DrawImage( image, destRect, srcRect, srcUnit );
	}

	public void DrawImage( System.Drawing.Image image, System.Drawing.Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, System.Drawing.GraphicsUnit srcUnit, System.Drawing.Imaging.ImageAttributes imageAttributes ) {
		// Adds ImageAttributes, which can remap colours and apply colour matrices or gamma while
		// copying the source area.
		this.Graphics.DrawImage( image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit, imageAttributes );
	}

	public void DrawLine( System.Drawing.Pen pen, System.Drawing.Point pt1, System.Drawing.Point pt2 ) {
		this.Graphics.DrawLine( pen, pt1, pt2 );
	}

	public void DrawLine( System.Drawing.Pen pen, System.Drawing.PointF pt1, System.Drawing.PointF pt2 ) {
		this.Graphics.DrawLine( pen, pt1, pt2 );
	}

	public void DrawLine( System.Drawing.Pen pen, int x1, int y1, int x2, int y2 ) {
		this.Graphics.DrawLine( pen, x1, y1, x2, y2 );
	}

	public void DrawLine( System.Drawing.Pen pen, float x1, float y1, float x2, float y2 ) {
		this.Graphics.DrawLine( pen, x1, y1, x2, y2 );
	}

	public void DrawPolyline( System.Drawing.Pen pen, System.Drawing.Point[] points ) {
		// Same output as the matching DrawLines overload: an open chain of straight segments
		// through the points.
		this.Graphics.DrawLines( pen, points );
	}

	public void DrawPolyline( System.Drawing.Pen pen, System.Drawing.PointF[] points ) {
		this.Graphics.DrawLines( pen, points );
	}

	public void DrawPath( System.Drawing.Pen pen, System.Drawing.Drawing2D.GraphicsPath path ) {
		this.Graphics.DrawPath( pen, path );
	}

	public void DrawPie( System.Drawing.Pen pen, System.Drawing.Rectangle rect, float startAngle, float sweepAngle ) {
		// Draws the ellipse arc plus the two radii joining its ends to the centre of rect, with
		// angles in degrees as for DrawArc.
		this.Graphics.DrawPie( pen, rect, startAngle, sweepAngle );
	}

	public void DrawPie( System.Drawing.Pen pen, System.Drawing.RectangleF rect, float startAngle, float sweepAngle ) {
		this.Graphics.DrawPie( pen, rect, startAngle, sweepAngle );
	}

	public void DrawPie( System.Drawing.Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle ) {
		this.Graphics.DrawPie( pen, x, y, width, height, startAngle, sweepAngle );
	}

	public void DrawPie( System.Drawing.Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle ) {
		this.Graphics.DrawPie( pen, x, y, width, height, startAngle, sweepAngle );
	}

	public void DrawPolygon( System.Drawing.Pen pen, System.Drawing.Point[] points ) {
		// Unlike DrawLines, it also draws a closing edge from the last point back to the first.
		this.Graphics.DrawPolygon( pen, points );
	}

	public void DrawPolygon( System.Drawing.Pen pen, System.Drawing.PointF[] points ) {
		this.Graphics.DrawPolygon( pen, points );
	}

	public void DrawRectangle( System.Drawing.Pen pen, System.Drawing.Rectangle rect ) {
		this.Graphics.DrawRectangle( pen, rect );
	}

	public void DrawEllipse( System.Drawing.Pen pen, int x, int y, int width, int height ) {
		this.Graphics.DrawRectangle( pen, x, y, width, height );
	}

	public void DrawRectangle( System.Drawing.Pen pen, float x, float y, float width, float height ) {
		this.Graphics.DrawRectangle( pen, x, y, width, height );
	}

	public void DrawRectangles( System.Drawing.Pen pen, System.Drawing.Rectangle[] rects ) {
		this.Graphics.DrawRectangles( pen, rects );
	}

	public void DrawRectangles( System.Drawing.Pen pen, System.Drawing.RectangleF[] rects ) {
		this.Graphics.DrawRectangles( pen, rects );
	}

	public void DrawString( string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.PointF point ) {
		// The point is the upper-left corner of the text, and the text is not wrapped.
		this.Graphics.DrawString( text, font, brush, point );
	}

	public void DrawString( string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.RectangleF layoutRect ) {
		// Text wraps within layoutRect, and lines that do not fit are cut off.
		this.Graphics.DrawString( text, font, brush, layoutRect );
	}

	public void DrawString( string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.PointF point, System.Drawing.StringFormat format ) {
		this.Graphics.DrawString( text, font, brush, point, format );
	}

	public void DrawString( string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.RectangleF layoutRect, System.Drawing.StringFormat format ) {
		this.Graphics.DrawString( text, font, brush, layoutRect, format );
	}

	public void DrawString( string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y ) {
		this.Graphics.DrawString( text, font, brush, x, y );
	}

	public void DrawString( string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y, System.Drawing.StringFormat format ) {
		this.Graphics.DrawString( text, font, brush, x, y, format );
	}

	public void DrawString( string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.Rectangle rect ) {
		// Widens the integer rectangle to floats and reuses the RectangleF overload, so wrapping
		// and cutting behave the same. For example, (10, 20, 100, 30) becomes (10f, 20f, 100f,
		// 30f), which is exact for any int of magnitude up to 16,777,216.
		System.Drawing.RectangleF layoutRect = new System.Drawing.RectangleF( rect.X, rect.Y, rect.Width, rect.Height );
		this.DrawString( text, font, brush, layoutRect );
	}

	public void DrawString( string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.Rectangle rect, System.Drawing.StringFormat format ) {
		// Same conversion as the overload above, passing format through so alignment and trimming
		// settings still apply.
		System.Drawing.RectangleF layoutRect = new System.Drawing.RectangleF( rect.X, rect.Y, rect.Width, rect.Height );
		this.DrawString( text, font, brush, layoutRect, format );
	}

	public void ExcludeClip( System.Drawing.Rectangle rect ) {
		// Removes rect from the current clip, so later drawing inside rect has no effect until the
		// clip is reset or replaced.
		this.Graphics.ExcludeClip( rect );
	}

	public void ExcludeClip( System.Drawing.Region region ) {
		this.Graphics.ExcludeClip( region );
	}

	public void FillClosedCurve( System.Drawing.Brush brush, System.Drawing.Point[] points ) {
		// Fills the area inside a closed cardinal spline through the points. The overloads below
		// add a fill mode and a tension.
		this.Graphics.FillClosedCurve( brush, points );
	}

	public void FillClosedCurve( System.Drawing.Brush brush, System.Drawing.PointF[] points ) {
		this.Graphics.FillClosedCurve( brush, points );
	}

	public void FillClosedCurve( System.Drawing.Brush brush, System.Drawing.Point[] points, System.Drawing.Drawing2D.FillMode fillMode ) {
		// The fill mode decides which parts of a self-crossing outline count as inside: Alternate
		// uses even-odd crossing and Winding uses the winding direction.
		this.Graphics.FillClosedCurve( brush, points, fillMode );
	}

	public void FillClosedCurve( System.Drawing.Brush brush, System.Drawing.PointF[] points, System.Drawing.Drawing2D.FillMode fillMode ) {
		this.Graphics.FillClosedCurve( brush, points, fillMode );
	}

	public void FillClosedCurve( System.Drawing.Brush brush, System.Drawing.Point[] points, System.Drawing.Drawing2D.FillMode fillMode, float tension ) {
		this.Graphics.FillClosedCurve( brush, points, fillMode, tension );
	}

	public void FillClosedCurve( System.Drawing.Brush brush, System.Drawing.PointF[] points, System.Drawing.Drawing2D.FillMode fillMode, float tension ) {
		this.Graphics.FillClosedCurve( brush, points, fillMode, tension );
	}

	public void FillEllipse( System.Drawing.Brush brush, System.Drawing.Rectangle rect ) {
		this.Graphics.FillEllipse( brush, rect );
	}

	public void FillEllipse( System.Drawing.Brush brush, System.Drawing.RectangleF rect ) {
		this.Graphics.FillEllipse( brush, rect );
	}

	public void FillEllipse( System.Drawing.Brush brush, int x, int y, int width, int height ) {
		// Integer bounds of the rectangle the filled ellipse fits in.
		this.Graphics.FillEllipse( brush, x, y, width, height );
	}

	public void FillEllipse( System.Drawing.Brush brush, float x, float y, float width, float height ) {
		this.Graphics.FillEllipse( brush, x, y, width, height );
	}

	public void FillPath( System.Drawing.Brush brush, System.Drawing.Drawing2D.GraphicsPath path ) {
		// Fills every closed figure in the path. Open figures are treated as closed for the fill.
		this.Graphics.FillPath( brush, path );
	}

	public void FillPie( System.Drawing.Brush brush, System.Drawing.Rectangle rect, float startAngle, float sweepAngle ) {
		// Fills the wedge between the two radii and the arc, with angles in degrees clockwise from
		// the x axis.
		this.Graphics.FillPie( brush, rect, startAngle, sweepAngle );
	}

	public void FillPie( System.Drawing.Brush brush, int x, int y, int width, int height, int startAngle, int sweepAngle ) {
		this.Graphics.FillPie( brush, x, y, width, height, startAngle, sweepAngle );
	}

	public void FillPie( System.Drawing.Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle ) {
		this.Graphics.FillPie( brush, x, y, width, height, startAngle, sweepAngle );
	}

	public void FillPolygon( System.Drawing.Brush brush, System.Drawing.Point[] points ) {
		// Any outline that is not closed is closed implicitly from the last point back to the
		// first.
		this.Graphics.FillPolygon( brush, points );
	}

	public void FillPolygon( System.Drawing.Brush brush, System.Drawing.PointF[] points ) {
		this.Graphics.FillPolygon( brush, points );
	}

	public void FillPolygon( System.Drawing.Brush brush, System.Drawing.Point[] points, System.Drawing.Drawing2D.FillMode fillMode ) {
		this.Graphics.FillPolygon( brush, points, fillMode );
	}

	public void FillPolygon( System.Drawing.Brush brush, System.Drawing.PointF[] points, System.Drawing.Drawing2D.FillMode fillMode ) {
		this.Graphics.FillPolygon( brush, points, fillMode );
	}

	public void FillRectangle( System.Drawing.Brush brush, System.Drawing.Rectangle rect ) {
		this.Graphics.FillRectangle( brush, rect );
	}

	public void FillRectangle( System.Drawing.Brush brush, System.Drawing.RectangleF rect ) {
		this.Graphics.FillRectangle( brush, rect );
	}

	public void FillRectangle( System.Drawing.Brush brush, int x, int y, int width, int height ) {
		this.Graphics.FillRectangle( brush, x, y, width, height );
	}

	public void FillRectangle( System.Drawing.Brush brush, float x, float y, float width, float height ) {
		this.Graphics.FillRectangle( brush, x, y, width, height );
	}

	public void FillRectangles( System.Drawing.Brush brush, System.Drawing.Rectangle[] rects ) {
		this.Graphics.FillRectangles( brush, rects );
	}

	public void FillRectangles( System.Drawing.Brush brush, System.Drawing.RectangleF[] rects ) {
		this.Graphics.FillRectangles( brush, rects );
	}

	public void FillRegion( System.Drawing.Brush brush, System.Drawing.Region region ) {
		// Fills the region with its coordinates in the current world space.
		this.Graphics.FillRegion( brush, region );
	}

	public void Flush( ) {
		// Asks for pending drawing to be carried out and returns without waiting for it to finish.
		// The overload with FlushIntention.Sync waits.
		this.Graphics.Flush( );
	}

	public void Flush( System.Drawing.Drawing2D.FlushIntention intention ) {
		this.Graphics.Flush( intention );
	}

	public System.Drawing.Color GetNearestColor( System.Drawing.Color color ) {
		// Returns the closest colour the target surface can show, which matters only on
		// limited-palette targets.
		return Graphics.GetNearestColor( color );
	}

	public void IntersectClip( System.Drawing.Rectangle rect ) {
		// Narrows the clip to its overlap with the current one, so repeated calls can only shrink
		// it.
		this.Graphics.IntersectClip( rect );
	}

	public void IntersectClip( System.Drawing.RectangleF rect ) {
		this.Graphics.IntersectClip( rect );
	}

	public void IntersectClip( System.Drawing.Region region ) {
		this.Graphics.IntersectClip( region );
	}

	public bool IsVisible( System.Drawing.Point point ) {
		// True when the point falls inside the visible clip region. The overloads below test a
		// float point, a rectangle, or separate coordinates.
		return Graphics.IsVisible( point );
	}

	public bool IsVisible( System.Drawing.PointF point ) {
		return Graphics.IsVisible( point );
	}

	public bool IsVisible( System.Drawing.Rectangle rect ) {
		return Graphics.IsVisible( rect );
	}

	public bool IsVisible( System.Drawing.RectangleF rect ) {
		return Graphics.IsVisible( rect );
	}

	public bool IsVisible( int x, int y ) {
		return Graphics.IsVisible( x, y );
	}

	public bool IsVisible( float x, float y ) {
		return Graphics.IsVisible( x, y );
	}

	public bool IsVisible( int x, int y, int width, int height ) {
		return Graphics.IsVisible( x, y, width, height );
	}

	public bool IsVisible( float x, float y, float width, float height ) {
		return Graphics.IsVisible( x, y, width, height );
	}

	public System.Drawing.Region[] MeasureCharacterRanges( string text, System.Drawing.Font font, System.Drawing.RectangleF layoutRect, System.Drawing.StringFormat format ) {
		// Returns one region per character range set on format with SetMeasurableCharacterRanges,
		// each covering where that range would be drawn in layoutRect.
		return Graphics.MeasureCharacterRanges( text, font, layoutRect, format );
	}

	public System.Drawing.SizeF MeasureString( string text, System.Drawing.Font font ) {
		// Gives the unwrapped size of the text in the current page units.
		return Graphics.MeasureString( text, font );
	}

	public System.Drawing.SizeF MeasureString( string text, System.Drawing.Font font, System.Drawing.SizeF layoutArea ) {
		return Graphics.MeasureString( text, font, layoutArea );
	}

	public System.Drawing.SizeF MeasureString( string text, System.Drawing.Font font, int width ) {
		// Wraps the text at width units and returns the resulting height with a width up to that
		// limit.
		return Graphics.MeasureString( text, font, width );
	}

	public System.Drawing.SizeF MeasureString( string text, System.Drawing.Font font, System.Drawing.PointF origin, System.Drawing.StringFormat format ) {
		return Graphics.MeasureString( text, font, origin, format );
	}

	public System.Drawing.SizeF MeasureString( string text, System.Drawing.Font font, System.Drawing.SizeF layoutArea, System.Drawing.StringFormat format ) {
		return Graphics.MeasureString( text, font, layoutArea, format );
	}

	public System.Drawing.SizeF MeasureString( string text, System.Drawing.Font font, int width, System.Drawing.StringFormat format ) {
		return Graphics.MeasureString( text, font, width, format );
	}

	public System.Drawing.SizeF MeasureString( string text, System.Drawing.Font font, System.Drawing.SizeF layoutArea, System.Drawing.StringFormat format, out int charactersFitted, out int linesFilled ) {
		// Also reports through charactersFitted and linesFilled how much of the text fits in
		// layoutArea.
		return Graphics.MeasureString( text, font, layoutArea, format, out charactersFitted, out linesFilled );
	}

	public void MultiplyTransform( System.Drawing.Drawing2D.Matrix matrix ) {
		// The matrix is applied before the current transform by default. The overload below can
		// choose Append instead.
		this.Graphics.MultiplyTransform( matrix );
	}

	public void MultiplyTransform( System.Drawing.Drawing2D.Matrix matrix, System.Drawing.Drawing2D.MatrixOrder order ) {
		this.Graphics.MultiplyTransform( matrix, order );
	}

	public void ResetClip( ) {
		// Sets the clip back to an infinite region, so nothing is cut off until a new clip is set.
		this.Graphics.ResetClip( );
	}

	public void ResetTransform( ) {
		this.Graphics.ResetTransform( );
	}

	public void Restore( System.Drawing.Drawing2D.GraphicsState state ) {
		// Returns the transform, clip and quality settings to those captured by the matching Save.
		// Restoring an older state also discards states saved after it.
		this.Graphics.Restore( state );
	}

	public void RotateTransform( float angle ) {
		// Rotates later drawing by angle degrees clockwise about the current origin, prepended to
		// the existing transform.
		this.Graphics.RotateTransform( angle );
	}

	public void RotateTransform( float angle, System.Drawing.Drawing2D.MatrixOrder order ) {
		this.Graphics.RotateTransform( angle, order );
	}

	public System.Drawing.Drawing2D.GraphicsState Save( ) {
		// Captures the current graphics state. Pass the result to Restore to undo changes made
		// since.
		return Graphics.Save( );
	}

	public void ScaleTransform( float sx, float sy ) {
		// Multiplies later x and y coordinates by sx and sy. For example, with sx = 2, a line
		// drawn to x = 50 ends at 100 in page space.
		this.Graphics.ScaleTransform( sx, sy );
	}

	public void ScaleTransform( float sx, float sy, System.Drawing.Drawing2D.MatrixOrder order ) {
		this.Graphics.ScaleTransform( sx, sy, order );
	}

	public void SetClip( System.Drawing.Drawing2D.GraphicsPath path ) {
		this.Graphics.SetClip( path );
	}

	public void SetClip( Canvas canvas ) {
		if( canvas is GraphicsWrapper ) {
			 // The other wrapper's current clip replaces this one.
			 this.Graphics.SetClip( ( (GraphicsWrapper)canvas ).GetGraphics( ) );
		} else {
			// Reached both for any Canvas that is not a GraphicsWrapper and for null, since a null
			// reference fails the type test.
			throw new System.InvalidOperationException( );
		}
	}

	public void SetClip( System.Drawing.Rectangle rect ) {
		this.Graphics.SetClip( rect );
	}

	public void SetClip( System.Drawing.RectangleF rect ) {
		this.Graphics.SetClip( rect );
	}

	public void SetClip( System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.Drawing2D.CombineMode combineMode ) {
		this.Graphics.SetClip( path, combineMode );
	}

	public void SetClip( Canvas canvas, System.Drawing.Drawing2D.CombineMode combineMode ) {
		if( canvas is GraphicsWrapper ) {
			 // Joins the other wrapper's clip with this one using combineMode. For example,
			 // Intersect keeps only the area both clips share.
			 this.Graphics.SetClip( ( (GraphicsWrapper)canvas ).GetGraphics( ), combineMode );
		} else {
			throw new System.InvalidOperationException( );
		}
	}

	public void SetClip( System.Drawing.Rectangle rect, System.Drawing.Drawing2D.CombineMode combineMode ) {
		this.Graphics.SetClip( rect, combineMode );
	}

	public void SetClip( System.Drawing.RectangleF rect, System.Drawing.Drawing2D.CombineMode combineMode ) {
		this.Graphics.SetClip( rect, combineMode );
	}

	public void SetClip( System.Drawing.Region region, System.Drawing.Drawing2D.CombineMode combineMode ) {
		this.Graphics.SetClip( region, combineMode );
	}

	public void TransformPoints( System.Drawing.Drawing2D.CoordinateSpace destSpace, System.Drawing.Drawing2D.CoordinateSpace srcSpace, System.Drawing.Point[] points ) {
		this.Graphics.TransformPoints( destSpace, srcSpace, points );
	}

	public void TransformPoints( System.Drawing.Drawing2D.CoordinateSpace destSpace, System.Drawing.Drawing2D.CoordinateSpace srcSpace, System.Drawing.PointF[] points ) {
		this.Graphics.TransformPoints( destSpace, srcSpace, points );
	}

	public void Translate2( int dx, int dy ) {
		// Moves the clip region, not the world transform, by whole units. Drawing positions are
		// unchanged.
		this.Graphics.TranslateClip( dx, dy );
	}

	public void TranslateClip( float dx, float dy ) {
		// Float version of the clip shift above, again leaving the transform as it is.
		this.Graphics.TranslateClip( dx, dy );
	}

	public void TranslateTransform( float dx, float dy ) {
		// Moves the origin for later drawing. With (10, 5), a point drawn at (0, 0) lands at (10,
		// 5).
		this.Graphics.TranslateTransform( dx, dy );
	}

	public void TranslateTransform( float dx, float dy, System.Drawing.Drawing2D.MatrixOrder order ) {
		this.Graphics.TranslateTransform( dx, dy, order );
	}

	public System.Drawing.Region GetClip( ) {
		// The same value the Canvas clip member returns.
		return Graphics.Clip;
	}

	public void SetClip( System.Drawing.Region region ) {
		// Replaces the whole clip with the given region. This is the same effect as the
		// combine-mode overload with Replace.
		this.Graphics.Clip = region;
	}

	public System.Drawing.RectangleF ClipBounds( ) {
		// Bounding rectangle of the clip in world coordinates, so it changes whenever the
		// transform changes.
		return Graphics.ClipBounds;
	}

	public float PageScale( ) {
		return Graphics.DpiX;
	}

	public float DpiX( ) {
		return Graphics.DpiY;
	}

	public bool IsClipEmpty( ) {
		// True when the clip covers no area at all. The visible variant below also counts the
		// clip's overlap with the window.
		return Graphics.IsClipEmpty;
	}

	public bool IsVisibleClipEmpty( ) {
		return Graphics.IsVisibleClipEmpty;
	}

	public System.Drawing.GraphicsUnit PageUnit( ) {
		// Together with the page scale, this sets what one drawing unit means. For example,
		// Millimeter with a scale of 2 makes each unit 2 mm.
		return Graphics.PageUnit;
	}

	public void SetPageUnit( System.Drawing.GraphicsUnit unit ) {
		this.Graphics.PageUnit = unit;
	}

	public float GetPageScale( ) {
		return Graphics.PageScale;
	}

	public void SetPageScale( float scale ) {
		this.Graphics.PageScale = scale;
	}

	public System.Drawing.Point RenderOrigin( ) {
		// Origin from which dither and hatch brush patterns are tiled, so shifting it moves those
		// patterns relative to the shapes.
		return Graphics.RenderingOrigin;
	}

	public void SetRenderOrigin( System.Drawing.Point origin ) {
		this.Graphics.RenderingOrigin = origin;
	}

	public System.Drawing.Drawing2D.SmoothingMode SmoothingMode( ) {
		return Graphics.SmoothingMode;
	}

	public void SetSmoothingMode( System.Drawing.Drawing2D.SmoothingMode mode ) {
		// Controls antialiasing for lines, curves and shape edges, but not text, which
		// TextRenderingHint governs.
		this.Graphics.SmoothingMode = mode;
	}

	public System.Drawing.Text.TextRenderingHint TextRenderingHint( ) {
		return Graphics.TextRenderingHint;
	}

	public void SetTextRenderingHint( System.Drawing.Text.TextRenderingHint hint ) {
		this.Graphics.TextRenderingHint = hint;
	}

	public System.Drawing.Drawing2D.Matrix Transform( ) {
		// The returned matrix is a separate object, so changes to it take effect only once it is
		// passed back through SetTransform.
		return Graphics.Transform;
	}

	public void SetTransform( System.Drawing.Drawing2D.Matrix matrix ) {
		this.Graphics.Transform = matrix;
	}

	public System.Drawing.RectangleF VisibleClipBounds( ) {
		// Intersection of the clip with the visible area of the surface, in world coordinates.
		return Graphics.VisibleClipBounds;
	}

	public System.Drawing.Drawing2D.CompositingQuality CompositingQuality( ) {
		return Graphics.CompositingQuality;
	}

	public void SetCompositingQuality( System.Drawing.Drawing2D.CompositingQuality quality ) {
		// Controls how carefully pixels are blended when drawing over existing content.
		this.Graphics.CompositingQuality = quality;
	}

	public int ClipDepth( ) {
		return Graphics.TextContrast;
	}

	public void SetTextContrast( int contrast ) {
		// Gamma value used for antialiased text. The library accepts 0 to 12.
		this.Graphics.TextContrast = contrast;
	}
}
