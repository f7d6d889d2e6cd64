/*
 * Converts EMF-style geometry, text, fonts and bitmap data into GDI+ objects that the painter can
 * draw, reading GDI state from the device context as needed. Point arrays, matrices, angles and
 * dimensions are mapped into device space through ToDevicePoint, ToDeviceWidth and ToDeviceHeight.
 * Text is drawn in two steps: SetStringFormat reads the context's text-align flags and shifts the
 * drawing point, then ForwardGdiStringFormat either adds the string to an open path or draws it
 * with the current text colour and rotation. Pixel helpers copy raw bytes from a buffer, starting
 * two words before the given offset, into either a GDI+ bitmap or a native DIB handle.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

/// <summary>
/// Graphics Impelement Class
/// </summary>
internal partial class BitmapRegionPainter2:EmfPlayerBase
{
	private const uint CbmInit = 4;

	/// <summary>
	/// Set graphic mode to GM_ADVANCED
	/// </summary>
	private void EnsureAdvancedGraphicsMode()
	{
		// GetGraphicsMode returns 0 on failure, so the mode > 0 check leaves the context untouched
		// when the query fails; the mode is switched only when it is not already advanced.
		int mode = GdiNative.GetGraphicsMode(GetDeviceContext().GetHdc());
		if(mode > 0 && (LanvoDex.Native.GM_GraphicsMode)mode != LanvoDex.Native.GM_GraphicsMode.GM_ADVANCED)
			GdiNative.SetGraphicsMode(GetDeviceContext().GetHdc(),(int)LanvoDex.Native.GM_GraphicsMode.GM_ADVANCED);
	}

	#region Methdos

	private System.Drawing.PointF[] ConvertToGdiPoints(FixedPoint[] points)
	{
		if(points==null)
			throw new ArgumentNullException("points");
		PointF[] gdiPoints = new System.Drawing.PointF[points.Length];
		for(int i=0;i<points.Length;i++)
		{
			// Points pass through ToDevicePoint only when the horizontal scale exceeds 1 and there
			// are more than 1360 points; otherwise they are converted without device mapping.
			if(GetDeviceContext().GetScale().Width > 1f && points.Length > 1360)
				gdiPoints[i] = ToDevicePoint(FixedPoint.ToPointF(points[i]));
			else
				gdiPoints[i] = FixedPoint.ToPointF(points[i]);
		}
		return gdiPoints;
	}
	private System.Drawing.PointF[] ConvertPathPoints(PathPoint[] points)
	{
		if(points==null)
			throw new ArgumentNullException("points");
		System.Drawing.PointF[] gdiPoints = new System.Drawing.PointF[points.Length];
		for(int i=0;i<points.Length;i++)
			gdiPoints[i] = ToDevicePoint(PathPoint.ToPointF(points[i]));
		return gdiPoints;
	}
	private FixedPoint[] ConvertToWin32Points(PathPoint[] points)
	{
		if(points==null)
			throw new ArgumentNullException("points");
		FixedPoint[] gdiPoints = new FixedPoint[points.Length];
		for(int i=0;i<points.Length;i++)
		{
			PathPoint point = points[i];
			// Any fractional parts of the path coordinates are truncated toward zero by the casts.
			gdiPoints[i]  = new FixedPoint((int)point.X,(int)point.Y);
		}
		return gdiPoints;
	}

	private Matrix ConvertToGdiMatrix(MatrixElements matrix)
	{
		// Maps M11, M12, M21, M22, OffsetX and OffsetY to the GDI+ affine constructor order,
		// narrowing each double to float.
		Matrix gdiMatrix = new Matrix((float)matrix.M11,(float)matrix.M12,
			(float)matrix.M21,(float)matrix.M22,
			(float)matrix.OffsetX,(float)matrix.OffsetY);
		return gdiMatrix;

	}
	float CalcuAngle(float startX,float startY,float endX, float endY)
	{
		//Compute the distance between start point and end point
		double d = Math.Sqrt(Math.Pow(endX-startX,2)+Math.Pow(endY-startY,2));
		float angle = 0;
		//Check the case when they are in the same position
		if(d ==0)
			return angle;
		//Compute the angle value (anticlockwise) between the line (startPoint to endPoint)
		//and x axis 
		double cosa = (endX-startX)/d;
		// Acos yields 0 to 180 degrees, and the sign is then set from the Y direction; for
		// example, start (0,0) to end (0,1) gives 90, while end (0,-1) gives -90, which is folded
		// to 270, so results fall in [0, 360).
		float a = (float)Math.Acos(cosa); 
		angle = (float)(a/Math.PI*180);
		if(endY<startY)
			angle = -angle;
		if(angle<0f)
			angle = 360f + angle;
		return angle;
	}
	private PointF CalcuArcCenter(Rectangle rect,Point startPoint)
	{
		PointF orgPoint = GetDeviceContext().GetCurrentPosition();
		// Start and end radials are both startPoint, and the current position is read after this
		// call and then restored, so the caller's position is not disturbed.
		GdiNative.ArcTo(GetDeviceContext().GetHdc(),rect.Left,rect.Top,
			rect.Right,rect.Bottom,
			startPoint.X,startPoint.Y,startPoint.X,startPoint.Y);
		
		PointF center = GetDeviceContext().GetCurrentPosition();
		GetDeviceContext().SetCurrentPosition(orgPoint);
		return center;
	}
	private System.Drawing.PointF[] AddFirstPoint(System.Drawing.PointF[] points)
	{
		if(points==null)
			throw new ArgumentNullException("points");
		// The result is one element longer than the input, with the converted current position
		// placed first; for example, three points become four.
		PointF firstPoint = ToDevicePoint(GetDeviceContext().GetCurrentPosition());
		PointF[] newPoints = new PointF[points.Length+1];
		newPoints[0]=firstPoint;
		Array.Copy(points,0,newPoints,1,points.Length);
		return newPoints;
	}
	private Image CreateImageFromPixels(int offset,uint length,IntPtr buffer,IntPtr hbmp,ImageData imageData,int colorSpaceID)
	{
		// The offset is moved back by two words before it is added to the buffer, and length bytes
		// are copied from that address.
		offset -= WordSize * 2;
		IntPtr pixel = buffer + offset;
		byte[] pixels = new byte[length];
		Marshal.Copy(pixel,pixels,0,pixels.Length);

		//Fill a bitmap with the raw pixels
		Bitmap bitmap = new Bitmap(imageData.Width,imageData.Height,PixelFormat.Format32bppPArgb);
		BitmapData bitmapData = new BitmapData();
		Rectangle rect = new Rectangle(0,0,imageData.Width,imageData.Height);
		bitmap.LockBits(rect,ImageLockMode.WriteOnly,PixelFormat.Format32bppPArgb,bitmapData);
		long bitmapCapacity = (long)Math.Abs(bitmapData.Stride) * imageData.Height;
		// Copying is capped at stride times height, so a buffer longer than the locked bitmap
		// cannot write past Scan0.
		int copyLength = (int)Math.Min((long)pixels.Length, bitmapCapacity);
		Marshal.Copy(pixels,0,bitmapData.Scan0,copyLength);
		bitmap.UnlockBits(bitmapData);
		// Rotating 180 degrees and then flipping X mirrors the rows vertically, which reverses
		// their order top to bottom.
		bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);

		MemoryStream stream = new MemoryStream();
		bitmap.Save(stream,ImageFormat.Png);
		bitmap.Dispose();
		// The stream is not disposed here, because Image.FromStream needs it to stay open for the
		// lifetime of the returned image.
		Image image = Image.FromStream(stream);
		return image;
	}
	private Bitmap CreateBitmapFromDib(int offset,uint length,IntPtr buffer,IntPtr hbmp,int colorSpaceID)
	{
		Bitmap newBmp = null;
		
		
		offset -= WordSize * 2;
		IntPtr pixel = buffer + offset;
		byte[] pixels = new byte[length];
		Marshal.Copy(pixel,pixels,0,pixels.Length);
		// The same hbmp pointer is passed as both the header and the bitmap info, and CbmInit asks
		// GDI to initialise the bitmap from pixels.
		IntPtr hDib = GdiNative.CreateDIBitmap(GetDeviceContext().GetHdc(),hbmp,CbmInit,pixels,
			hbmp,(uint)colorSpaceID);


		//Create bitmap with  pixels
		if(hDib != System.IntPtr.Zero)
		{
			// FromHbitmap builds a GDI+ copy of the native bitmap, so the native handle can be
			// deleted afterwards; the method returns null when DIB creation failed.
			System.Drawing.Bitmap image = System.Drawing.Image.FromHbitmap(hDib);
			newBmp = image.Clone() as Bitmap;
		}

		//Delete the created bitmap handle
		GdiNative.DeleteObject(hDib);
		return newBmp;
	}
	private IntPtr CreateDIBitmap(int offset,uint length,IntPtr buffer,IntPtr hbmp,int colorSpaceID)
	{
		offset -= WordSize * 2;
		IntPtr pixel = buffer + offset;
		byte[] pixels = new byte[length];
		Marshal.Copy(pixel,pixels,0,pixels.Length);
		// The caller owns the returned handle and must release it with DeleteObject.
		return GdiNative.CreateDIBitmap(GetDeviceContext().GetHdc(),hbmp,CbmInit,pixels, 
			hbmp,(uint)colorSpaceID);
	}
	/// <summary>
	/// Convert the 2D unit to GDI 2D unit
	/// </summary>
	private float ConvertToGdiDim(float s)
	{
		// Both input and output are made non-negative and only the height scaling is used; for
		// example, -3 becomes 3 before ToDeviceHeight.
		s = Math.Abs(s);
		float hpUnit = ToDeviceHeight(s);
		float result = Math.Abs(hpUnit);
		return result;
	}
	private FontInfo ConvertToFont(System.Drawing.Font font)
	{
		if(font==null)
			throw new ArgumentNullException(nameof(font));
		FontInfo hPDFFont = default(FontInfo);
		IntPtr hFont = font.ToHfont();
		System.Drawing.Bitmap bitmap = new Bitmap(1,1);
		System.Drawing.Graphics g = default(System.Drawing.Graphics);
		IntPtr nHDC,hOldFont;
		int sizeNeeded;
		try
		{
			g = System.Drawing.Graphics.FromImage(bitmap);
		
			nHDC = g.GetHdc();
			hOldFont = GdiNative.SelectObject(nHDC,hFont);
		
			// This is the usual two-call pattern: a zero-size call returns the needed byte count,
			// and a second call fills the buffer. If either call returns 0, the default FontInfo
			// is returned.
			sizeNeeded = GdiNative.GetOutlineTextMetrics(nHDC,0,IntPtr.Zero);
			if(sizeNeeded!=0)
			{
				IntPtr hOTM = Marshal.AllocHGlobal(sizeNeeded);
				sizeNeeded = GdiNative.GetOutlineTextMetrics(nHDC,sizeNeeded,hOTM);
			
				if(sizeNeeded!=0)
					hPDFFont = (FontInfo)PtrToStructure(hOTM,typeof(FontInfo));
						
				Marshal.FreeHGlobal(hOTM);
			}
			// The original font is selected back in before hFont is deleted and the HDC is
			// released; the finally block then disposes the graphics and bitmap.
			GdiNative.SelectObject(nHDC,hOldFont);
			GdiNative.DeleteObject(hFont);
			g.ReleaseHdc(nHDC);
		}
		finally
		{
			if(g!=null)
				g.Dispose();
			if(bitmap!=null)
				bitmap.Dispose();
		}
		return hPDFFont;
	}

	private StringFormat SetStringFormat(string text,FontInfo font,ref PointF point)
	{
		if(text==null)
			throw new ArgumentNullException("text");

		TextSize size = new TextSize();
		GdiNative.GetTextExtentPoint32(GetDeviceContext().GetHdc(),text, text.Length,out size);
		float stringWidth = ToDeviceWidth(size.Width);

		LanvoDex.Native.TA_TEXT_ALIGN alignMode = GetDeviceContext().GetTextAlign();
		StringFormat strFormat = StringFormat.GenericTypographic.Clone() as StringFormat;
		
		// With TA_UPDATECP, the passed point is replaced by the converted current position.
		if((alignMode & LanvoDex.Native.TA_TEXT_ALIGN.TA_UPDATECP) > 0)
			point = ToDevicePoint(GetDeviceContext().GetCurrentPosition());

		// Masking with TA_CENTER isolates the horizontal bits, because TA_RIGHT and TA_LEFT are
		// subsets of it. For a measured width of 100, centre alignment moves X left by 50 and
		// right alignment moves it left by 100.
		LanvoDex.Native.TA_TEXT_ALIGN horizontalAlign = alignMode & LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER;
		if(horizontalAlign ==LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER)
		{
			strFormat.Alignment = StringAlignment.Center;
			point.X -= stringWidth / 2;
		}
		else if(horizontalAlign ==LanvoDex.Native.TA_TEXT_ALIGN.TA_RIGHT)
		{
			strFormat.Alignment = StringAlignment.Far;
			point.X -= stringWidth ;
		}
		else if(horizontalAlign ==LanvoDex.Native.TA_TEXT_ALIGN.TA_LEFT)
		{
			strFormat.Alignment = StringAlignment.Near;
		}

		LanvoDex.Native.TA_TEXT_ALIGN verticalAlign = alignMode & LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE;

		if(verticalAlign == LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE)
		{				
			System.Drawing.Font baselineFont = clipState;
			// This is the ascent in points, computed as size times cell ascent divided by em
			// height. For example, 12 × 1854 / 2048 ≈ 10.86, so Y moves up by about 11.36.
			float stringHeight = baselineFont.SizeInPoints / baselineFont.FontFamily.GetEmHeight(baselineFont.Style) * baselineFont.FontFamily.GetCellAscent(baselineFont.Style);
			point.Y -= stringHeight + 0.5f;
			strFormat.LineAlignment = StringAlignment.Center;
		}
		else if(verticalAlign == LanvoDex.Native.TA_TEXT_ALIGN.TA_BOTTOM)
		{
			// Bottom alignment moves the point up by the font's height minus its descent, which is
			// its ascent.
			float stringHeight = font.TextMetrics.Height - font.TextMetrics.Descent;
			point.Y -= stringHeight;
			strFormat.LineAlignment = StringAlignment.Far;
		}
		else if(verticalAlign == LanvoDex.Native.TA_TEXT_ALIGN.TA_TOP)
		{
			strFormat.LineAlignment = StringAlignment.Near;
		}

		if((alignMode & LanvoDex.Native.TA_TEXT_ALIGN.TA_RTLREADING) > 0)
			strFormat.FormatFlags |=StringFormatFlags.DirectionRightToLeft;

		return strFormat;	
	}

	private void ForwardGdiStringFormat(string text,StringFormat formmater,RectangleF textBounds, FontInfo font,float[] glyphAdance)
	{
		if(text==null)
			throw new ArgumentNullException("text");
		if(formmater==null)
			throw new ArgumentNullException(nameof(formmater));
		System.Drawing.Font gdiFont = null;
		Brush brush = null;
		if(this.clipState==null)
			gdiFont = GetDeviceContext().GetFont();
		else
			gdiFont = this.clipState;

		// While a path is open, the string goes into the path and nothing is drawn.
		if(GetDeviceContext().IsPathOpen() && gdiFont != null)
		{
			GetDeviceContext().GetPath().AddString(text, gdiFont.FontFamily, (int)gdiFont.Style, gdiFont.SizeInPoints,textBounds.Location, formmater);
			return;
		}

		if(gdiFont == null)
			return;

		brush = new SolidBrush(GetDeviceContext().GetTextColor());
		try
		{
			// For right-to-left text with glyph advances, any non-near alignment is forced to far.
			if(glyphAdance!=null && formmater.Alignment != StringAlignment.Near
				&& (formmater.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				formmater.Alignment = StringAlignment.Far;

			// A non-zero worldTransform takes precedence over the context's rotation angle when
			// choosing the DrawString overload.
			if(worldTransform != 0f)
				GetRenderer().DrawString(text,gdiFont,brush,textBounds,formmater,worldTransform);
			else if(GetDeviceContext().GetRotationAngle()==0f)
				GetRenderer().DrawString(text,gdiFont,brush,textBounds,formmater);
			else
				GetRenderer().DrawString(text,gdiFont,brush,textBounds,formmater,GetDeviceContext().GetRotationAngle());
		}
		finally
		{
			brush.Dispose();
		}

		// After a rotated draw, the renderer's transform is reset to the context's transform.
		if(GetDeviceContext().GetRotationAngle()!=0f)
			GetRenderer().SetTransform(GetDeviceContext().GetTransform());
	}

	private LanvoDex.Native.MAPPING_MODE GetMappingMode()
	{
		int mode = GdiNative.GetMapMode(GetDeviceContext().GetHdc());
		// The raw value is cast without checking, and GetMapMode returns 0 on failure.
		return (LanvoDex.Native.MAPPING_MODE)mode;
	}

	private byte[] InteropByte(IntPtr colorTable,int nEntries)
	{
		// The array is always nEntries long; it stays zero-filled when colorTable is IntPtr.Zero.
		byte[] colorTableBytes = new byte[nEntries];
		if(colorTable!=IntPtr.Zero)
			Marshal.Copy(colorTable,colorTableBytes,0,nEntries);
		return colorTableBytes;
	}

	#endregion

}
