/*
 * Reads EMF records, either from an unmanaged pointer into marshaled structs or from a byte
 * buffer, and turns their coordinates into GDI+ rectangles, point arrays, paths and regions. The
 * record types covered are stretch-DIB, polyline, polygon, Bezier, poly-polygon, path, clip,
 * fill-region and window-origin. Most geometry handlers branch the same way: when ᜈ().ᜑ() is true,
 * the geometry is appended to the GraphicsPath from ᜈ().ᜎ() and the handler returns. Otherwise it
 * is handed to a ᜏ() call, but only if the object from ᜈ().ᜂ() or ᜈ().ᜅ() is non-null. The "To"
 * variants also pass the raw points to EmfPathHelper before that branch.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Native;

namespace LanvoDex.Graphics
{
	internal partial class EmfInterpreterNoPlayback : EmfInterpreter
	{
		private void ᜩ(IntPtr A_0)
		{
			EMRSTRETCHDIBITS data = (EMRSTRETCHDIBITS)this.ᜀ(A_0, typeof(EMRSTRETCHDIBITS));
			// When ᜈ().ᜊ() is non-null, that object is drawn as the image and the bitmap bits
			// stored in the record are never decoded.
			if (this.ᜈ().ᜊ() != null)
			{
				RectangleF a = RectangleF.Empty;
				a.X = this.ᜆ((float)data.ᜆ);
				a.Y = this.ᜅ((float)data.ᜇ);
				a.Width = this.ᜄ((float)data.ᜏ);
				a.Height = this.ᜃ((float)data.ᜐ);
				RectangleF A_2 = RectangleF.Empty;
				A_2.X = this.ᜆ((float)data.ᜁ);
				A_2.Y = this.ᜅ((float)data.ᜂ);
				A_2.Width = this.ᜄ((float)data.ᜃ);
				A_2.Height = this.ᜃ((float)data.ᜄ);
				// The rectangle built from fields ᜁ..ᜄ is passed before the one built from ᜆ..ᜐ,
				// matching the destRect, srcRect order used below.
				this.ᜏ().ᜀ((Image)this.ᜈ().ᜊ(), A_2, a, this.ᜈ().pxh().PageUnit);
				return;
			}
			int num = data.ᜋ;
			// The stored offset is shortened by two jse-sized steps before being added to A_0, so
			// A_0 is treated as lying that far into the record. For example, with a jse of 4 and
			// an offset of 80, BITMAPINFO is read at A_0 + 72.
			num -= 2 * EmfInterpreter.jse;
			IntPtr bitmapInfoPtr = new IntPtr(A_0.ToInt64() + num);
			BITMAPINFO bitmapInfo = (BITMAPINFO)this.ᜀ(bitmapInfoPtr, typeof(BITMAPINFO));
			int headerValue = data.ᜍ;
			uint bitsValue = data.ᜎ;
			Rectangle srcRect = new Rectangle(data.ᜆ, data.ᜇ, data.ᜏ, data.ᜐ);
			Rectangle destRect = new Rectangle(data.ᜁ, data.ᜂ, data.ᜃ, data.ᜄ);
			// Both rectangles go through ᜁ and are then truncated toward zero, so a converted X of
			// 12.9 becomes 12.
			destRect = Rectangle.Truncate(this.ᜁ((RectangleF)destRect));
			srcRect = Rectangle.Truncate(this.ᜁ((RectangleF)srcRect));
			Image image = this.ᜀ(headerValue, bitsValue, A_0, bitmapInfoPtr, bitmapInfo, data.ᜊ);
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
			// The Y and height pair is forwarded only for a positive height with a nonzero top
			// edge.
			if (destRect.Height > 0 && destRect.Location.Y != 0)
			{
				Point location = destRect.Location;
				FloatPair val2 = new FloatPair((float)location.Y, (float)destRect.Height);
				this.ᜆ().ᜂ(val2);
			}
			this.ᜏ().ᜀ(image, (RectangleF)destRect, (RectangleF)srcRect, graphics.PageUnit);
			// The Graphics exists only to supply PageUnit and is disposed here. The image itself
			// is not disposed in this method.
			graphics.Dispose();
		}

		private void ᜨ(IntPtr A_0)
		{
			EMRPOLYLINE data = default(EMRPOLYLINE);
			data = (EMRPOLYLINE)this.ᜀ(A_0, (ValueType)data);
			PointF[] array = this.ᜀ(data.ᜂ);
			// GDI+ AddBeziers needs 3n+1 points, for example 4 or 7, and throws ArgumentException
			// otherwise.
			if (this.ᜈ().ᜑ())
			{
				this.ᜈ().ᜎ().AddBeziers(array);
				return;
			}
			if (this.ᜈ().ᜂ() != null)
			{
				this.ᜏ().ᜂ(this.ᜈ().ᜂ(), array);
			}
		}

		/// <summary>
		/// 16-bit counterpart of the handler above, with the points converted by ᜁ instead of ᜀ.
		/// </summary>
		private void ᜧ(IntPtr A_0)
		{
			EMRPOLYLINE16 data = default(EMRPOLYLINE16);
			data = (EMRPOLYLINE16)this.ᜀ(A_0, (ValueType)data);
			PointF[] array = this.ᜁ(data.ᜂ);
			if (this.ᜈ().ᜑ())
			{
				this.ᜈ().ᜎ().AddBeziers(array);
				return;
			}
			if (this.ᜈ().ᜂ() != null)
			{
				this.ᜏ().ᜂ(this.ᜈ().ᜂ(), array);
			}
		}

		private void ᜦ(IntPtr A_0)
		{
			GraphicsPath data = null;
			EMRPOLYLINE data2 = default(EMRPOLYLINE);
			data2 = (EMRPOLYLINE)this.ᜀ(A_0, (ValueType)data2);
			PointF[] array = this.ᜀ(data2.ᜂ);
			// Any exception raised while building or passing the polygon is caught and discarded,
			// so it never reaches the caller.
			try
			{
				if (this.ᜈ().ᜑ())
				{
					this.ᜈ().ᜎ().AddPolygon(array);
					return;
				}
				// The temporary path takes its FillMode from ᜈ().ᜄ(). The same path goes first to
				// the ᜅ() call and then to the ᜂ() call.
				data = new GraphicsPath(this.ᜈ().ᜄ());
				data.AddPolygon(array);
				if (this.ᜈ().ᜅ() != null)
				{
					this.ᜏ().ᜀ(this.ᜈ().ᜅ(), data);
				}
				if (this.ᜈ().ᜂ() != null)
				{
					this.ᜏ().ᜀ(this.ᜈ().ᜂ(), data);
				}
				data.Dispose();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Same structure as the Bezier handler, but the points become straight segments through
		/// AddLines.
		/// </summary>
		private void ᜥ(IntPtr A_0)
		{
			EMRPOLYLINE data = default(EMRPOLYLINE);
			data = (EMRPOLYLINE)this.ᜀ(A_0, (ValueType)data);
			PointF[] array = this.ᜀ(data.ᜂ);
			if (this.ᜈ().ᜑ())
			{
				this.ᜈ().ᜎ().AddLines(array);
				return;
			}
			if (this.ᜈ().ᜂ() != null)
			{
				this.ᜏ().ᜀ(this.ᜈ().ᜂ(), array);
			}
		}

		private void ᜤ(IntPtr A_0)
		{
			EMRPOLYLINE16 data = default(EMRPOLYLINE16);
			data = (EMRPOLYLINE16)this.ᜀ(A_0, (ValueType)data);
			PointF[] array = this.ᜁ(data.ᜂ);
			if (this.ᜈ().ᜑ())
			{
				this.ᜈ().ᜎ().AddLines(array);
				return;
			}
			if (this.ᜈ().ᜂ() != null)
			{
				this.ᜏ().ᜀ(this.ᜈ().ᜂ(), array);
			}
		}

		private void ᜣ(IntPtr A_0)
		{
			EMRPOLYLINE data = default(EMRPOLYLINE);
			data = (EMRPOLYLINE)this.ᜀ(A_0, (ValueType)data);
			PointF[] array = this.ᜀ(data.ᜂ);
			PointF[] array2 = this.ᜀ(array);
			// The helper receives the untransformed record points and runs before the flag check,
			// so it is called on both branches.
			EmfPathHelper.PolyBezierTo(this.ᜈ().ᜏ(), data.ᜂ, data.ᜁ);
			if (this.ᜈ().ᜑ())
			{
				this.ᜈ().ᜎ().AddBeziers(array2);
				return;
			}
			if (this.ᜈ().ᜂ() != null)
			{
				this.ᜏ().ᜂ(this.ᜈ().ᜂ(), array2);
			}
		}

		private void ᜢ(IntPtr A_0)
		{
			EMRPOLYLINE16 data = default(EMRPOLYLINE16);
			data = (EMRPOLYLINE16)this.ᜀ(A_0, (ValueType)data);
			PointF[] array = this.ᜁ(data.ᜂ);
			PointF[] array2 = this.ᜀ(array);
			// The 16-bit points are rebuilt as POINTL values because the helper takes that type.
			POINTL[] array3 = this.ᜀ(data.ᜂ);
			EmfPathHelper.PolyBezierTo(this.ᜈ().ᜏ(), array3, data.ᜁ);
			if (this.ᜈ().ᜑ())
			{
				this.ᜈ().ᜎ().AddBeziers(array2);
				return;
			}
			if (this.ᜈ().ᜂ() != null)
			{
				this.ᜏ().ᜂ(this.ᜈ().ᜂ(), array2);
			}
		}

		private void ᜡ(IntPtr A_0)
		{
			EMRPOLYLINE data = default(EMRPOLYLINE);
			data = (EMRPOLYLINE)this.ᜀ(A_0, (ValueType)data);
			PointF[] array = this.ᜀ(data.ᜂ);
			PointF[] array2 = this.ᜀ(array);
			EmfPathHelper.PolylineTo(this.ᜈ().ᜏ(), data.ᜂ, data.ᜁ);
			if (this.ᜈ().ᜑ())
			{
				this.ᜈ().ᜎ().AddLines(array2);
				return;
			}
			if (this.ᜈ().ᜂ() != null)
			{
				this.ᜏ().ᜀ(this.ᜈ().ᜂ(), array2);
			}
		}

		private void ᜠ(IntPtr A_0)
		{
			EMRPOLYLINE16 data = default(EMRPOLYLINE16);
			data = (EMRPOLYLINE16)this.ᜀ(A_0, (ValueType)data);
			PointF[] array = this.ᜁ(data.ᜂ);
			PointF[] array2 = this.ᜀ(array);
			POINTL[] array3 = this.ᜀ(data.ᜂ);
			EmfPathHelper.PolylineTo(this.ᜈ().ᜏ(), array3, data.ᜁ);
			if (this.ᜈ().ᜑ())
			{
				this.ᜈ().ᜎ().AddLines(array2);
				return;
			}
			if (this.ᜈ().ᜂ() != null)
			{
				this.ᜏ().ᜀ(this.ᜈ().ᜂ(), array2);
			}
		}

		/// <summary>
		/// The buffer holds a header read by ᜀ(A_0, ref num), then a polygon count, a total point
		/// count, one count per polygon and then the points. Each polygon takes the next slice of
		/// points. For example, counts [3, 4] give polygon 0 points 0 to 2 and polygon 1 points 3
		/// to 6.
		/// </summary>
		private void ᜁ(byte[] A_0, bool A_1)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 18));
			}
			int num = 0;
			int num2 = EmfInterpreter.jse;
			this.ᜀ(A_0, ref num);
			int num3 = BitConverter.ToInt32(A_0, num);
			num += num2;
			int num4 = BitConverter.ToInt32(A_0, num);
			num += num2;
			int[] array = this.ᜀ(A_0, num3, ref num);
			Point[] array2 = this.ᜀ(A_0, num4, ref num, A_1);
			int num6 = 0;
			GraphicsPath data = new GraphicsPath(this.ᜈ().ᜄ());
			for (int i = 0; i < num3; i++)
			{
				int num7 = array[i];
				PointF[] array3 = new PointF[num7];
				int num8 = 0;
				int j = num6;
				int num9 = num6 + num7;
				while (j < num9)
				{
					PointF pointF = array2[j];
					array3[num8] = pointF;
					num8++;
					j++;
				}
				num6 += num8;
				// Figures are added, each closed, only while ᜂ() is non-null, so otherwise the
				// path stays empty.
				if (this.ᜈ().ᜂ() != null)
				{
					data.AddLines(array3);
					data.CloseFigure();
				}
			}
			if (this.ᜈ().ᜑ())
			{
				// Passing false keeps the added figures unconnected to the existing path's last
				// figure.
				this.ᜈ().ᜎ().AddPath(data, false);
				return;
			}
			if (this.ᜈ().ᜂ() != null)
			{
				this.ᜏ().ᜀ(this.ᜈ().ᜂ(), data);
				data.Dispose();
			}
		}

		private void ᜟ(IntPtr A_0)
		{
			SetWindowOrgEx data = (SetWindowOrgEx)this.ᜀ(A_0, typeof(SetWindowOrgEx));
			// X goes through ᜆ and Y through ᜅ, the same split used for rectangle coordinates.
			float x = this.ᜆ((float)data.ᜀ.vcs);
			float y = this.ᜅ((float)data.ᜀ.vct);
			this.ᜏ().ᜀ(x, y);
		}

		private void jtb(IntPtr A_0)
		{
			ClipRect data = (ClipRect)this.ᜀ(A_0, typeof(ClipRect));
			RectangleF rect = this.ᜁ(RECTL.ᜁ(data.ᜀ));
			// The converted clip rectangle is truncated toward zero before use.
			this.ᜏ().ᜀ(Rectangle.Truncate(rect));
		}

		private void jtc(IntPtr A_0)
		{
			ClipRect data = (ClipRect)this.ᜀ(A_0, typeof(ClipRect));
			RectangleF rectangleF = this.ᜁ(RECTL.ᜁ(data.ᜀ));
			this.ᜏ().ᜃ(rectangleF);
			// The float rectangle goes to ᜃ first. Then each component is cast to int, which
			// truncates, so a left edge of 10.7 becomes 10.
			this.ᜏ().ᜀ(new Rectangle((int)rectangleF.Left, (int)rectangleF.Top, (int)rectangleF.Width, (int)rectangleF.Height));
		}

		/// <summary>
		/// Reads a point count and the points, then maps each type byte from the buffer to a
		/// PathPointType before building one GraphicsPath.
		/// </summary>
		private void ᜀ(byte[] A_0, bool A_1)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 12));
			}
			int num = 0;
			int num2 = EmfInterpreter.jse;
			this.ᜀ(A_0, ref num);
			int num3 = BitConverter.ToInt32(A_0, num);
			num += num2;
			Point[] points = this.ᜀ(A_0, num3, ref num, A_1);
			int num4 = Math.Min(points.Length, A_0.Length - num);
			this.ᜈ().ᜃ();
			byte[] array = new byte[num4];
			int num5 = num;
			while (num5 < num4)
			{
				PT_POINT_TYPE emrPointType = (PT_POINT_TYPE)A_0[num5];
				PathPointType pathPointType = PathPointType.Start;
				// PathPointType.Start is 0, so a byte with no flags stays Start. For example,
				// PT_LINETO combined with PT_CLOSEFIGURE becomes Line | CloseSubpath.
				if ((emrPointType & PT_POINT_TYPE.PT_CLOSEFIGURE) > (PT_POINT_TYPE)0)
				{
					pathPointType |= PathPointType.CloseSubpath;
				}
				if ((emrPointType & PT_POINT_TYPE.PT_LINETO) > (PT_POINT_TYPE)0)
				{
					pathPointType |= PathPointType.Line;
				}
				if ((emrPointType & PT_POINT_TYPE.PT_BEZIERTO) > (PT_POINT_TYPE)0)
				{
					pathPointType |= PathPointType.Bezier;
				}
				array[num5] = (byte)pathPointType;
				num5 += num2;
			}
			GraphicsPath data = new GraphicsPath(points, array);
			data.FillMode = this.ᜈ().ᜄ();
			if (this.ᜈ().ᜑ())
			{
				this.ᜈ().ᜎ().AddPath(data, false);
				return;
			}
			if (this.ᜈ().ᜂ() != null)
			{
				this.ᜏ().ᜀ(this.ᜈ().ᜂ(), data);
				data.Dispose();
			}
		}

		private void jtd(IntPtr A_0)
		{
			SetArcDirection data = (SetArcDirection)this.ᜀ(A_0, typeof(SetArcDirection));
			// The raw record value is cast to AD_ANGLEDIRECTION without a range check.
			AD_ANGLEDIRECTION ad_ANGLEDIRECTION = (AD_ANGLEDIRECTION)data.ᜀ;
			this.ᜈ().ᜀ(ad_ANGLEDIRECTION);
		}

		private void jte(IntPtr A_0)
		{
			if (this.ᜈ().ᜎ() != null)
			{
				// Flatten replaces curves in the path with line segments. The method does nothing
				// when there is no path.
				this.ᜈ().ᜎ().Flatten();
			}
		}

		private void jtf(IntPtr A_0)
		{
			if (this.ᜈ().ᜎ() != null && this.ᜈ().ᜂ() != null)
			{
				// Widen replaces the path with the outline traced by the ᜂ() object, so both must
				// be non-null.
				this.ᜈ().ᜎ().Widen(this.ᜈ().ᜂ());
			}
		}

		/// <summary>
		/// Rectangle data in A_0 starts right after the marshaled header. The byte budget is
		/// rectCount × jse × 4, capped at the remaining bytes. For example, 3 rectangles with a jse
		/// of 4 give a 48-byte budget.
		/// </summary>
		private void ᜂ(byte[] A_0, IntPtr A_1)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 14));
			}
			Type typeFromHandle = typeof(EXTSELECTCLIPRGN);
			EXTSELECTCLIPRGN data = (EXTSELECTCLIPRGN)this.ᜀ(A_1, typeFromHandle);
			int data2 = Marshal.SizeOf(typeFromHandle);
			int rectCount = data.ᜃ.ᜀ.ᜂ;
			int num = data2;
			int num2 = Math.Min(rectCount * EmfInterpreter.jse * 4, A_0.Length - num);
			int num3 = Marshal.SizeOf(typeof(RECTL));
			Region region = new Region(Rectangle.Empty);
			int num4 = 0;
			while (num4 < num2)
			{
				RectangleF rect = RECTL.ᜁ(this.ᜀ(A_0, ref num));
				rect = this.ᜁ(rect);
				// The region starts empty, so the result is the union of the converted rectangles,
				// and zero rectangles leave it empty.
				region.Union(rect);
				num4 += num3;
			}
			int brushIndex = data.ᜂ;
			object brushObject = this.ᜈ().ᜇ().ᜂ()[brushIndex];
			Brush brush = brushObject as Brush;
			// The indexed object is used only if it is a Brush. The region is disposed either way.
			if (brush != null)
			{
				this.ᜏ().ᜀ(brush, region);
			}
			region.Dispose();
		}

		/// <summary>
		/// Accumulates rectangles into a region the same way as the fill handler above, but passes
		/// the region with ᜅ() instead of a looked-up brush.
		/// </summary>
		private void ᜁ(byte[] A_0, IntPtr A_1)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 12));
			}
			Type typeFromHandle = typeof(EXCLUDECLIPRECT);
			EXCLUDECLIPRECT excludeclip = (EXCLUDECLIPRECT)this.ᜀ(A_1, typeFromHandle);
			int num = Marshal.SizeOf(typeFromHandle);
			int rectCount = excludeclip.ᜂ.ᜀ.ᜂ;
			int num2 = num;
			int num3 = Math.Min(rectCount * EmfInterpreter.jse * 4, A_0.Length - num2);
			int num4 = Marshal.SizeOf(typeof(RECTL));
			Region region = new Region(Rectangle.Empty);
			int num5 = 0;
			while (num5 < num3)
			{
				RectangleF rect = RECTL.ᜁ(this.ᜀ(A_0, ref num2));
				rect = this.ᜁ(rect);
				region.Union(rect);
				num5 += num4;
			}
			if (this.ᜈ().ᜅ() != null)
			{
				this.ᜏ().ᜀ(this.ᜈ().ᜅ(), region);
			}
			region.Dispose();
		}
	}
}
