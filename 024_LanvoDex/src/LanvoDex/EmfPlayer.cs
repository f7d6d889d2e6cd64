/*
 * Plays back individual EMF records. Each method reads a record structure from a native pointer or
 * a byte array. It repeats mapping, path and clip changes on the native device context returned by
 * `Surface().aayv()`. It also builds GDI+ pens, brushes, paths and images, which are either
 * registered by handle or drawn through `ojz()`. State shared between records lives on
 * `Surface()`: a flag and a `GraphicsPath` set by `BeginPathBracket` and cleared by
 * `EndPathBracket` or `AbortPathBracket`, the fill mode set by `SetPolyFillMode`, and objects
 * chosen by `SelectObject`. While that flag is true, drawing records add their geometry to the
 * path instead of painting it.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.Native;

namespace LanvoDex
{
	internal partial class EmfPlayer: EmfRecordBase
	{
		/// <summary>
		/// Splits the Win32 pen style word `amhz` into its type, dash style, end cap and join
		/// fields with the standard masks, and maps each field onto a GDI+ `Pen`. The pen is then
		/// passed with the record's handle to `Surface().aayu().ahvi`, so that `SelectObject` can
		/// later fetch it by that handle.
		/// </summary>
		private void CreatePen( System.IntPtr record )
		{
			PenRecord penRecord = default( PenRecord );
			penRecord = (PenRecord)__n5feceb66ffc86f38d952786c( record, penRecord );
			LanvoDex.Native.PS_PEN_TYPE penType = ( (LanvoDex.Native.PS_PEN_TYPE)( penRecord.amhz & 0x0F0000 ) );
			float width = penRecord.amia;
			// Only geometric pens have their width converted from logical to device units.
			// Cosmetic pens keep the raw record width.
			if ( penType == LanvoDex.Native.PS_PEN_TYPE.PS_GEOMETRIC )
			{
				width = LogicalToDeviceWidth( width );
			}
			// `FromWin32` reads the value as a COLORREF, with red in the low byte.
			System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32( penRecord.amic );
			System.Drawing.Pen pen = new System.Drawing.Pen( color, width );
			float miterLimit;
			// The miter limit comes from the current device context, not from the record. If the
			// call fails, the `Pen` keeps its default limit.
			bool hasMiterLimit = GdiNative.GetMiterLimit( Surface().aayv(), out miterLimit );
			if ( hasMiterLimit )
			{
				pen.MiterLimit = miterLimit;
			}
			LanvoDex.Native.PS_PEN_STYLE penStyle = ( (LanvoDex.Native.PS_PEN_STYLE)( penRecord.amhz & 0x00F ) );
			// Win32 styles 0 to 4 (solid, dash, dot, dash-dot, dash-dot-dot) have the same numbers
			// as GDI+ `DashStyle`, so a direct cast works. Style 5 (null pen) is shown as a
			// transparent pen. Higher styles keep a solid dash.
			if ( (int)penStyle < 5 )
			{
				pen.DashStyle = ( (System.Drawing.Drawing2D.DashStyle)penStyle );
			}
			else if ( (int)penStyle == 5 )
			{
				pen.Color = System.Drawing.Color.Transparent;
			}
			// Cap values other than the three listed leave the pen's default end cap. The start
			// cap is never set.
			LanvoDex.Native.PS_PEN_CAP_STYLE capStyle = ( (LanvoDex.Native.PS_PEN_CAP_STYLE)( penRecord.amhz & 0x0F00 ) );
			if ( capStyle == LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND )
			{
				pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			}
			else if ( capStyle == LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE )
			{
				pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
			}
			else if ( capStyle == LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT )
			{
				pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
			}
			// As with caps, unknown join values leave the pen's default join.
			LanvoDex.Native.PS_PEN_JOIN_STYLE joinStyle = ( (LanvoDex.Native.PS_PEN_JOIN_STYLE)( penRecord.amhz & 0x0F000 ) );
			if ( joinStyle == LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_ROUND )
			{
				pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
			}
			else if ( joinStyle == LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL )
			{
				pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
			}
			else if ( joinStyle == LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_MITER )
			{
				pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
			}
			int handle = penRecord.amhu;
			Surface().aayu().ahvi( pen, handle );
		}

		/// <summary>
		/// Reads a 32-bit object handle from the first bytes of `data` and passes the matching
		/// stored object to `Surface().aayx`. A font entry also refreshes `okm` from its `aazr()`
		/// result.
		/// </summary>
		private void SelectObject( byte[] data )
		{
			if ( data == null )
			{
				throw new System.ArgumentNullException( LanvoDex.Actions.PdfNamedAction.b( "", 15 ) );
			}
			int handle = System.BitConverter.ToInt32( data, 0 );
			object graphicsObject = Surface().aayu().ahvh( handle );
			Surface().aayx( graphicsObject );
			if ( graphicsObject is FontCacheEntry )
			{
				okm = ( graphicsObject as FontCacheEntry ).aazr();
			}
		}

		/// <summary>
		/// Looks up the handle in the first four bytes through `ahvj` and passes the result to
		/// `Surface().aazj`.
		/// </summary>
		private void DeleteObject( byte[] data )
		{
			if ( data == null )
			{
				throw new System.ArgumentNullException( LanvoDex.Actions.PdfNamedAction.b( "", 9 ) );
			}
			int handle = System.BitConverter.ToInt32( data, 0 );
			object graphicsObject = Surface().aayu().ahvj( handle );
			Surface().aazj( graphicsObject );
		}

		/// <summary>
		/// Builds a brush from the record's `amiz` fields. Solid, null and hatched styles are
		/// supported. Any other style leaves `brush` null, and no handle is registered.
		/// </summary>
		private void CreateBrush( System.IntPtr record )
		{
			System.Type recordType = typeof( BrushRecord );
			BrushRecord brushRecord = ( (BrushRecord)__n5feceb66ffc86f38d952786c( record, recordType ) );
			System.Drawing.Brush brush = null;
			System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32( brushRecord.amiz.amiw );
			LanvoDex.Native.BS_BRUSH_STYLE brushStyle = brushRecord.amiz.amiv;
			switch ( brushStyle )
			{
			case LanvoDex.Native.BS_BRUSH_STYLE.BS_SOLID:
				brush = new System.Drawing.SolidBrush( color );
				break;
			case LanvoDex.Native.BS_BRUSH_STYLE.BS_NULL:
				// A null brush becomes a solid brush of `Color.Empty`, which has zero alpha and so
				// paints nothing visible.
				brush = new System.Drawing.SolidBrush( System.Drawing.Color.Empty );
				break;
			case LanvoDex.Native.BS_BRUSH_STYLE.BS_HATCHED:
				System.Drawing.Drawing2D.HatchStyle hatchStyle = ( (System.Drawing.Drawing2D.HatchStyle)brushRecord.amiz.amix );
				// A hatch's background color is taken from the device context's current background
				// color at the time the brush is created.
				int backColorValue = GdiNative.GetBkColor( Surface().aayv() );
				System.Drawing.Color backColor = System.Drawing.ColorTranslator.FromWin32( backColorValue );
				brush = new System.Drawing.Drawing2D.HatchBrush( hatchStyle, color, backColor );
				break;
			}
			if ( brush != null )
			{
				int handle = brushRecord.amiy;
				Surface().aayu().ahvi( brush, handle );
			}
		}

		private void SetPolyFillMode( System.IntPtr record )
		{
			System.Type recordType = typeof( ModeRecord );
			ModeRecord modeRecord = ( (ModeRecord)__n5feceb66ffc86f38d952786c( record, recordType ) );
			// Win32 fill modes start at 1 (ALTERNATE = 1, WINDING = 2) while GDI+ `FillMode`
			// starts at 0, hence the minus one. For example, 2 becomes `FillMode.Winding`.
			System.Drawing.Drawing2D.FillMode fillMode = ( (System.Drawing.Drawing2D.FillMode)( modeRecord.amja - 1 ) );
			Surface().aayx( fillMode );
		}

		/// <summary>
		/// Parses a poly-polygon record from `data`: a polygon count, a point count, one size per
		/// polygon, then the points. `shortPoints` selects the point encoding. The polygons are
		/// joined into one `GraphicsPath` that is either added to the open path or filled and
		/// outlined.
		/// </summary>
		private void DrawPolyPath( byte[] data, bool shortPoints )
		{
			if ( data == null )
			{
				throw new System.ArgumentNullException( LanvoDex.Actions.PdfNamedAction.b( "", 6 ) );
			}
			int offset = 0;
			int fieldSize = EmfRecordBase.ojo;
			// Moves `offset` past the leading part of the record before the two counts are read.
			__n5feceb66ffc86f38d952786c( data, ref offset );
			int polygonCount = System.BitConverter.ToInt32( data, offset );
			offset += fieldSize;
			int pointCount = System.BitConverter.ToInt32( data, offset );
			offset += fieldSize;
			int[] polygonSizes = __n5feceb66ffc86f38d952786c( data, polygonCount, ref offset );
			System.Drawing.Point[] points = __n5feceb66ffc86f38d952786c( data, pointCount, ref offset, shortPoints );
			int firstPoint = 0;
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath( Surface().aazl() );
			// Points are consumed in order. For example, with sizes {3, 2}, polygon 0 uses points
			// 0 to 2 and polygon 1 uses points 3 and 4, because `firstPoint` advances by each
			// polygon's size.
			for ( int polygonIndex = 0; polygonIndex < polygonCount; polygonIndex++ )
			{
				int polygonSize = polygonSizes[polygonIndex];
				System.Drawing.PointF[] polygon = new System.Drawing.PointF[polygonSize];
				int count = 0;
				bool hasDistinctPoints = false;
				int lastPoint = firstPoint + polygonSize;
				for ( int pointIndex = firstPoint; pointIndex < lastPoint; pointIndex++ )
				{
					System.Drawing.PointF point = points[pointIndex];
					polygon[count] = point;
					// Each point is compared only with the one before it. A polygon whose points
					// are all equal, or that has a single point, is never added to the path.
					if ( count > 0 && polygon[count - 1] != point )
					{
						hasDistinctPoints = true;
					}
					count++;
				}
				firstPoint += count;
				if ( hasDistinctPoints )
				{
					path.AddPolygon( polygon );
					path.CloseFigure();
				}
			}
			// While a path bracket is open, the polygons join the bracket's path and are not
			// painted.
			if ( Surface().aazf() )
			{
				Surface().aazb().AddPath( path, false );
			}
			else
			{
				if ( Surface().aayz() != null )
				{
					// Winding mode fills the path directly. Alternate mode fills a `Region` built
					// from the path. Other fill modes do no fill here.
					if ( Surface().aazl() == System.Drawing.Drawing2D.FillMode.Winding )
					{
						ojz().vai( Surface().aayz(), path );
					}
					else if ( Surface().aazl() == System.Drawing.Drawing2D.FillMode.Alternate )
					{
						ojz().vai( Surface().aayz(), new System.Drawing.Region( path ) );
					}
				}
				if ( Surface().aaza() != null )
				{
					ojz().vai( new System.Drawing.Pen( Surface().aayz() ), path );
				}
			}
			path.Dispose();
		}

		/// <summary>
		/// Passes the mapping mode straight to the native device context, so later
		/// logical-to-device conversions follow it.
		/// </summary>
		private void SetMapMode( System.IntPtr record )
		{
			System.Type recordType = typeof( ModeRecord );
			ModeRecord modeRecord = ( (ModeRecord)__n5feceb66ffc86f38d952786c( record, recordType ) );
			GdiNative.SetMapMode( Surface().aayv(), modeRecord.amja );
		}

		/// <summary>
		/// The previous origin returned by GDI is read into a local and then discarded. The same
		/// holds for the other window and viewport setters below.
		/// </summary>
		private void SetWindowOrigin( System.IntPtr record )
		{
			System.Type recordType = typeof( WindowRecord );
			WindowRecord windowRecord = ( (WindowRecord)__n5feceb66ffc86f38d952786c( record, recordType ) );
			SizeRecord size = windowRecord.amkj;
			DevicePoint previousOrigin = default( DevicePoint );
			GdiNative.SetWindowOrgEx( Surface().aayv(), size.amjj, size.amjk, ref previousOrigin );
		}

		private void SetWindowExtent( System.IntPtr record )
		{
			System.Type recordType = typeof( WindowRecord );
			WindowRecord windowRecord = ( (WindowRecord)__n5feceb66ffc86f38d952786c( record, recordType ) );
			SizeRecord size = windowRecord.amkj;
			SizeRecord previousExtent = default( SizeRecord );
			GdiNative.SetWindowExtEx( Surface().aayv(), size.amjj, size.amjk, ref previousExtent );
		}

		private void SetViewportOrigin( System.IntPtr record )
		{
			System.Type recordType = typeof( ViewportOriginRecord2 );
			ViewportOriginRecord2 originRecord = ( (ViewportOriginRecord2)__n5feceb66ffc86f38d952786c( record, recordType ) );
			DevicePoint origin = originRecord.amkk;
			DevicePoint previousOrigin = default( DevicePoint );
			GdiNative.SetViewportOrgEx( Surface().aayv(), origin.amin, origin.amio, ref previousOrigin );
		}

		private void SetViewportExtent( System.IntPtr record )
		{
			System.Type recordType = typeof( WindowRecord );
			WindowRecord windowRecord = ( (WindowRecord)__n5feceb66ffc86f38d952786c( record, recordType ) );
			SizeRecord size = windowRecord.amkj;
			SizeRecord previousExtent = default( SizeRecord );
			GdiNative.SetViewportExtEx( Surface().aayv(), size.amjj, size.amjk, ref previousExtent );
		}

		/// <summary>
		/// True only when both dimensions are at most 1. For example, (1, 0) gives true and (2, 0)
		/// gives false.
		/// </summary>
		private bool IsUnitSize( SizeRecord size )
		{
			if ( size.amjj <= 1 )
			{
				return size.amjk <= 1;
			}
			return false;
		}

		/// <summary>
		/// GDI multiplies each viewport extent by its numerator and divides by its denominator. For
		/// example, an x extent of 1000 scaled by 2/4 becomes 500. The success flag goes to the
		/// base helper.
		/// </summary>
		private void ScaleViewportExtent( System.IntPtr record )
		{
			System.Type recordType = typeof( ScaleRecord );
			ScaleRecord scaleRecord = ( (ScaleRecord)__n5feceb66ffc86f38d952786c( record, recordType ) );
			SizeRecord previousExtent = default( SizeRecord );
			bool succeeded = GdiNative.ScaleViewportExtEx( Surface().aayv(), scaleRecord.amkl, scaleRecord.amkm, scaleRecord.amkn, scaleRecord.amko, ref previousExtent );
			EmfRecordBase.__n5feceb66ffc86f38d952786c( succeeded );
		}

		private void ScaleWindowExtent( System.IntPtr record )
		{
			System.Type recordType = typeof( ScaleRecord );
			ScaleRecord scaleRecord = ( (ScaleRecord)__n5feceb66ffc86f38d952786c( record, recordType ) );
			SizeRecord previousExtent = default( SizeRecord );
			bool succeeded = GdiNative.ScaleWindowExtEx( Surface().aayv(), scaleRecord.amkl, scaleRecord.amkm, scaleRecord.amkn, scaleRecord.amko, ref previousExtent );
			EmfRecordBase.__n5feceb66ffc86f38d952786c( succeeded );
		}

		/// <summary>
		/// Opens a native path and stores a new `GraphicsPath` on `Surface()`, using the current
		/// fill mode, so `SetPolyFillMode` must come first for the path to use it. The flag set to
		/// true makes later drawing records collect geometry instead of painting.
		/// </summary>
		private void BeginPathBracket( System.IntPtr record )
		{
			bool succeeded = GdiNative.BeginPath( Surface().aayv() );
			EmfRecordBase.__n5feceb66ffc86f38d952786c( succeeded );
			System.Drawing.Drawing2D.FillMode fillMode = Surface().aazl();
			Surface().aayx( new System.Drawing.Drawing2D.GraphicsPath( fillMode ) );
			Surface().aayx( true );
		}

		private void MoveToPoint( System.IntPtr record )
		{
			System.Type recordType = typeof( PointPathRecord );
			PointPathRecord pointRecord = ( (PointPathRecord)__n5feceb66ffc86f38d952786c( record, recordType ) );
			DevicePoint point = pointRecord.amkp;
			// Stores the record's point, converted by `DevicePoint.amiq`, on `Surface()`.
			// `DrawLineTo` reads it back as its start through `aaze()`.
			Surface().aayx( DevicePoint.amiq( point ) );
		}

		private void DrawLineTo( System.IntPtr record )
		{
			System.Type recordType = typeof( PointPathRecord );
			PointPathRecord pointRecord = ( (PointPathRecord)__n5feceb66ffc86f38d952786c( record, recordType ) );
			DevicePoint point = pointRecord.amkp;
			System.Drawing.PointF start = Surface().aaze();
			System.Drawing.PointF end = new System.Drawing.PointF( (float)point.amin, (float)point.amio );
			// Both ends are converted to device units and then shifted by half the pen width on
			// each axis. For example, a 2-unit pen moves both points by (1, 1).
			start = LogicalToDevicePoint( start );
			start.X += Surface().aaza().Width / 2f;
			start.Y += Surface().aaza().Width / 2f;
			end = LogicalToDevicePoint( end );
			end.X += Surface().aaza().Width / 2f;
			end.Y += Surface().aaza().Width / 2f;
			// The native `LineTo` receives the raw logical coordinates, so the device context's
			// current position follows the record as well.
			bool succeeded = GdiNative.LineTo( Surface().aayv(), point.amin, point.amio );
			EmfRecordBase.__n5feceb66ffc86f38d952786c( succeeded );
			if ( Surface().aazf() )
			{
				Surface().aazb().AddLine( start, end );
				return;
			}
			if ( Surface().aaza() != null )
			{
				System.Drawing.PointF[] linePoints = new System.Drawing.PointF[] { start, end };
				ojz().vai( Surface().aaza(), linePoints );
			}
		}

		private void EndPathBracket( System.IntPtr record )
		{
			bool succeeded = GdiNative.EndPath( Surface().aayv() );
			EmfRecordBase.__n5feceb66ffc86f38d952786c( succeeded );
			// Only the flag is cleared. The stored path stays on `Surface()` so that
			// `SelectClipPath` can still use it.
			Surface().aayx( false );
		}

		/// <summary>
		/// Cancels the native path, drops the stored `GraphicsPath` and clears the flag, so later
		/// records draw normally again.
		/// </summary>
		private void AbortPathBracket( System.IntPtr record )
		{
			bool succeeded = GdiNative.AbortPath( Surface().aayv() );
			EmfRecordBase.__n5feceb66ffc86f38d952786c( succeeded );
			System.Drawing.Drawing2D.GraphicsPath path = Surface().aazb();
			if ( path != null )
			{
				Surface().aayx( (System.Drawing.Drawing2D.GraphicsPath)null );
			}
			Surface().aayx( false );
		}

		private void SelectClipPath( System.IntPtr record )
		{
			System.Type recordType = typeof( ModeRecord );
			ModeRecord modeRecord = ( (ModeRecord)__n5feceb66ffc86f38d952786c( record, recordType ) );
			bool succeeded = GdiNative.SelectClipPath( Surface().aayv(), modeRecord.amja );
			EmfRecordBase.__n5feceb66ffc86f38d952786c( succeeded );
			System.Drawing.Drawing2D.GraphicsPath path = Surface().aazb();
			if ( path != null )
			{
				// Win32 region modes AND, OR, XOR and DIFF (1 to 4) line up with `CombineMode`
				// Intersect, Union, Xor and Exclude. RGN_COPY (5) would cast to `Complement`, so
				// it is mapped to `Replace`.
				LanvoDex.Native.COMBINE_RGN combineRegion = (LanvoDex.Native.COMBINE_RGN)modeRecord.amja;
				System.Drawing.Drawing2D.CombineMode combineMode = combineRegion == LanvoDex.Native.COMBINE_RGN.RGN_COPY
					? System.Drawing.Drawing2D.CombineMode.Replace
					: (System.Drawing.Drawing2D.CombineMode)combineRegion;
				ojz().vai( path, combineMode );
			}
		}

		/// <summary>
		/// Converts the record's points, then either adds them to the open path or fills and
		/// outlines them as a new path. Any exception during this is caught, and the record is
		/// skipped.
		/// </summary>
		private void PaintPolygon( System.IntPtr record )
		{
			BezierRecord polygonRecord = default( BezierRecord );
			polygonRecord = (BezierRecord)__n5feceb66ffc86f38d952786c( record, polygonRecord );
			System.Drawing.PointF[] points = __n6b86b273ff34fce19d6b804e( polygonRecord.amks );
			try
			{
				if ( Surface().aazf() )
				{
					Surface().aazb().AddPolygon( points );
					return;
				}
				System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath( Surface().aazl() );
				path.AddPolygon( points );
				if ( Surface().aayz() != null )
				{
					ojz().vai( Surface().aayz(), path );
					ExpandVerticalBounds( points );
				}
				if ( Surface().aaza() != null )
				{
					System.Drawing.Color penColor = Surface().aaza().Color;
					// An outline is drawn only when the pen is not fully transparent, which skips
					// pens made transparent for style 5 in `CreatePen`.
					if ( penColor.A != 0 )
					{
						ojz().vai( Surface().aaza(), path );
					}
				}
				path.Dispose();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Finds the smallest and largest Y and reports them as a `FloatRange` of start and height
		/// plus one to `BrushObject().rmj`. For example, Y values 10, 30 and 20 give top 10, bottom
		/// 30 and the range (10, 21). Fewer than two points report nothing.
		/// </summary>
		private void ExpandVerticalBounds( System.Drawing.PointF[] points )
		{
			if ( points == null || points.Length < 2 )
			{
				return;
			}
			float top = points[0].Y;
			float bottom = points[0].Y;
			for ( int index = 1; index < points.Length; index++ )
			{
				if ( points[index].Y > bottom )
				{
					bottom = points[index].Y;
				}
				else if ( points[index].Y < top )
				{
					top = points[index].Y;
				}
			}
			FloatRange range = new FloatRange( top, bottom - top + 1f );
			BrushObject().rmj( range );
		}

		private void SetIcmMode( System.IntPtr record )
		{
			System.Type recordType = typeof( ModeRecord );
			ModeRecord modeRecord = ( (ModeRecord)__n5feceb66ffc86f38d952786c( record, recordType ) );
			GdiNative.SetICMMode( Surface().aayv(), modeRecord.amja );
		}

		private void PaintBitmap( System.IntPtr record )
		{
			System.Type recordType = typeof( BitmapRecord );
			BitmapRecord bitmapRecord = ( (BitmapRecord)__n5feceb66ffc86f38d952786c( record, recordType ) );
			// When `Surface().aazc()` holds an image, that image is drawn with the record's source
			// and destination rectangles converted to device units, and the record's own bitmap
			// bits are not read.
			if ( Surface().aazc() != null )
			{
				System.Drawing.RectangleF sourceRect = System.Drawing.RectangleF.Empty;
				sourceRect.X = LogicalToDeviceX( (float)bitmapRecord.amlc );
				sourceRect.Y = LogicalToDeviceY( (float)bitmapRecord.amld );
				sourceRect.Width = LogicalToDeviceWidth( (float)bitmapRecord.amll );
				sourceRect.Height = LogicalToDeviceHeight( (float)bitmapRecord.amlm );
				System.Drawing.RectangleF destinationRect = System.Drawing.RectangleF.Empty;
				destinationRect.X = LogicalToDeviceX( (float)bitmapRecord.amkx );
				destinationRect.Y = LogicalToDeviceY( (float)bitmapRecord.amky );
				destinationRect.Width = LogicalToDeviceWidth( (float)bitmapRecord.amkz );
				destinationRect.Height = LogicalToDeviceHeight( (float)bitmapRecord.amla );
				ojz().vai( (System.Drawing.Image)Surface().aazc(), destinationRect, sourceRect, Surface().aazd().PageUnit );
				return;
			}
			int headerOffset = bitmapRecord.amlh;
			// The header offset in the record is reduced by two `EmfRecordBase.ojo` fields before
			// being added to `record`. This means `record` is expected to point that many fields
			// into the record.
			headerOffset -= EmfRecordBase.ojo * 2;
			System.IntPtr headerPointer = new System.IntPtr( record.ToInt64() + headerOffset );
			System.Type headerType = typeof( DibRecord );
			DibRecord dibRecord = ( (DibRecord)__n5feceb66ffc86f38d952786c( headerPointer, headerType ) );
			int bitsOffset = bitmapRecord.amlj;
			uint bitsSize = bitmapRecord.amlk;
			System.Drawing.Rectangle sourceBounds = new System.Drawing.Rectangle( bitmapRecord.amlc, bitmapRecord.amld, bitmapRecord.amll, bitmapRecord.amlm );
			System.Drawing.Rectangle destinationBounds = new System.Drawing.Rectangle( bitmapRecord.amkx, bitmapRecord.amky, bitmapRecord.amkz, bitmapRecord.amla );
			// Both rectangles are converted to device units and truncated to whole pixels before
			// the image is drawn.
			destinationBounds = System.Drawing.Rectangle.Truncate( LogicalToDeviceRect( destinationBounds ) );
			sourceBounds = System.Drawing.Rectangle.Truncate( LogicalToDeviceRect( sourceBounds ) );
			System.Drawing.Image image = __n5feceb66ffc86f38d952786c( bitsOffset, bitsSize, record, headerPointer, dibRecord, bitmapRecord.amlg );
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage( image );
			// The vertical range is reported only for a positive height and a non-zero top. An
			// image placed at Y = 0 is never reported.
			if ( destinationBounds.Height > 0 && destinationBounds.Location.Y != 0 )
			{
				FloatRange range = new FloatRange( (float)destinationBounds.Location.Y, (float)destinationBounds.Height );
				BrushObject().rmj( range );
			}
			ojz().vai( image, destinationBounds, sourceBounds, graphics.PageUnit );
			graphics.Dispose();
		}

		/// <summary>
		/// Converts the record's points and either adds them as Bézier segments to the open path or
		/// strokes them with the current pen. Beziers are never filled.
		/// </summary>
		private void DrawPolyBezier( System.IntPtr record )
		{
			PolyBezierRecord bezierRecord = default( PolyBezierRecord );
			bezierRecord = (PolyBezierRecord)__n5feceb66ffc86f38d952786c( record, bezierRecord );
			System.Drawing.PointF[] points = __n5feceb66ffc86f38d952786c( bezierRecord.amkv );
			if ( Surface().aazf() )
			{
				Surface().aazb().AddBeziers( points );
				return;
			}
			if ( Surface().aaza() != null )
			{
				ojz().vap( Surface().aaza(), points );
			}
		}
	}
}
