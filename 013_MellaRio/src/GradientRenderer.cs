/*
 * Paints cell gradient backgrounds onto a PDF canvas and turns RTF text into an EMF metafile.
 * DrawGradientFill reads the cell's gradient and dispatches on its style. Linear styles go to
 * DrawLinearGradient, and diagonal styles are drawn there too after rotating the canvas. Corner
 * and center styles go to DrawGradientStyle, which builds the fill from triangles and radial-brush
 * lines. For RTF, a single shared RichTextBox renders the text into one metafile with
 * EM_FORMATRANGE, and MetafileCopier then replays its records into a second metafile, which is the
 * one returned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using MellaRio;
using MellaRio.Core;
using LanvoDex.Graphics;

/// <summary>
/// Holds no fields, so an instance only serves as a receiver for the drawing methods.
/// </summary>
internal class GradientRenderer
{
	/// <summary>
	/// Passes straight through to the shared converter. The caller owns the returned metafile.
	/// </summary>
	public static Metafile CreateRtfMetafile(string rtf)
	{
		return RtfMetafileBox.RtfToMetafile(rtf);
	}

	/// <summary>
	/// Fills bounds with one brush or two, by variant. Only Horizontal passes through as a brush
	/// direction; every other mode, the diagonals included, draws a Vertical gradient.
	/// </summary>
	private void DrawLinearGradient(PdfCanvas canvas, RectangleF bounds, Color startColor, Color endColor, GradientVariantsType variant, PdfLinearGradientMode mode)
	{
		PdfLinearGradientMode brushMode = mode == PdfLinearGradientMode.Horizontal ? mode : PdfLinearGradientMode.Vertical;
		PdfBrush brush = null;

		switch (variant)
		{
			case GradientVariantsType.ShadingVariants2:
				// Same single fill as the default case but with the colors swapped, so the
				// gradient runs from end color to start color.
				brush = new PdfLinearGradientBrush(bounds, (PdfRGBColor)endColor, (PdfRGBColor)startColor, brushMode);
				canvas.DrawRectangle(brush, bounds);
				return;

			case GradientVariantsType.ShadingVariants3:
				RectangleF first = RectangleF.Empty;
				RectangleF second = RectangleF.Empty;
				switch (mode)
				{
					case PdfLinearGradientMode.BackwardDiagonal:
					case PdfLinearGradientMode.ForwardDiagonal:
						// For the diagonal modes the halves overlap by 2 units around the middle.
						// Example: height 40 gives a first half covering 0–21 and a second half
						// covering 19–40.
						first = new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height / 2f + 1f);
						second = new RectangleF(bounds.Left, bounds.Top + bounds.Height / 2f - 1f, bounds.Width, bounds.Height / 2f + 1f);
						break;
					case PdfLinearGradientMode.Horizontal:
						first = new RectangleF(bounds.Left, bounds.Top, bounds.Width / 2f, bounds.Height);
						second = new RectangleF(bounds.Left + bounds.Width / 2f, bounds.Top, bounds.Width / 2f, bounds.Height);
						break;
					case PdfLinearGradientMode.Vertical:
						first = new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height / 2f);
						second = new RectangleF(bounds.Left, bounds.Top + bounds.Height / 2f, bounds.Width, bounds.Height / 2f);
						break;
				}
				// The halves mirror each other: start to end in the first, then end to start in
				// the second, so the end color meets in the middle.
				brush = new PdfLinearGradientBrush(first, (PdfRGBColor)startColor, (PdfRGBColor)endColor, brushMode);
				canvas.DrawRectangle(brush, first);
				brush = new PdfLinearGradientBrush(second, (PdfRGBColor)endColor, (PdfRGBColor)startColor, brushMode);
				canvas.DrawRectangle(brush, second);
				return;

			default:
				brush = new PdfLinearGradientBrush(bounds, (PdfRGBColor)startColor, (PdfRGBColor)endColor, brushMode);
				canvas.DrawRectangle(brush, bounds);
				return;
		}
	}

	public void DrawGradientFill(CellStyle style, RectangleF bounds, PdfCanvas canvas)
	{
		IGradient gradient = style.GetGradient();
		Color backColor = gradient.BackColor;
		Color foreColor = gradient.ForeColor;

		// Horizontal style draws a Vertical brush and Vertical style a Horizontal one. A style
		// matched by no case draws nothing.
		switch (gradient.GradientStyle)
		{
			case GradientStyleType.Horizontal:
				DrawLinearGradient(canvas, bounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.Vertical);
				return;

			case GradientStyleType.Vertical:
				DrawLinearGradient(canvas, bounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.Horizontal);
				return;

			case GradientStyleType.Diagonl_Up:
			case GradientStyleType.Diagonl_Down:
				// Math.Atan of the height/width ratio is taken as the rotation angle in radians.
				// Example: a 100x50 cell gives ratio 0.5 and atan(0.5) ≈ 0.464 rad, about 26.6
				// degrees after conversion. A zero width makes the ratio infinite and atan returns
				// pi/2.
				double angle = Math.Atan((double)(bounds.Height / bounds.Width));
				double cos = Math.Cos(angle);
				double sin = Math.Sin(angle);
				// Size of the rectangle that still covers the cell after rotation. For a 100x50
				// cell, cos≈0.894 and sin≈0.447, giving width≈111.8, height≈89.4, offsetX≈22.4 and
				// offsetY≈44.7.
				float width = (float)(bounds.Width * cos + bounds.Height * sin);
				float height = (float)(bounds.Width * sin + bounds.Height * cos);
				float offsetX = (float)(bounds.Height * sin);
				float offsetY = (float)(bounds.Height * cos);
				RectangleF rotated = new RectangleF(0f, 0f, width, height);
				// Converted to degrees because RotateTransform takes degrees. In the 100x50
				// example this is about 26.57.
				angle = angle / Math.PI * 180d;

				// Save must come before the clip and transforms so that Restore below undoes all
				// of them. The clip keeps the oversized rotated rectangle inside the cell.
				canvas.Save();
				canvas.SetClip(bounds);
				canvas.TranslateTransform(bounds.X, bounds.Y);
				if (gradient.GradientStyle == GradientStyleType.Diagonl_Up)
				{
					// Up rotates counter-clockwise, then shifts left by offsetX so the rotated
					// rectangle still covers the cell's corners.
					canvas.RotateTransform(-(float)angle);
					canvas.TranslateTransform(-offsetX, 0f);
					DrawLinearGradient(canvas, rotated, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.ForwardDiagonal);
				}
				else
				{
					// Down rotates clockwise and shifts up by offsetY instead.
					canvas.RotateTransform((float)angle);
					canvas.TranslateTransform(0f, -offsetY);
					DrawLinearGradient(canvas, rotated, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.BackwardDiagonal);
				}
				// Restores the transform and clip, so later drawing on the canvas is not rotated.
				canvas.Restore();
				return;

			case GradientStyleType.From_Corner:
			case GradientStyleType.From_Center:
				DrawGradientStyle(canvas, bounds, gradient.GradientStyle, gradient.GradientVariant, backColor, foreColor);
				return;
		}
	}

	public void DrawGradientStyle(PdfCanvas canvas, RectangleF bounds, GradientStyleType style, GradientVariantsType variant, Color startColor, Color endColor)
	{
		// Colors are swapped on entry, so every brush below treats the caller's endColor as its
		// start.
		Color swap = startColor;
		startColor = endColor;
		endColor = swap;
		float radius = 2f;
		float penWidth = 1f;

		canvas.Save();
		canvas.SetClip(bounds);
		// Grows the cell by 1 unit on every side, and the clip trims it back. Example: bounds
		// (10,10,100,50) give area (9,9,102,52).
		RectangleF area = new RectangleF(bounds.Left - 1f, bounds.Top - 1f, bounds.Width + 2f, bounds.Height + 2f);

		if (style == GradientStyleType.From_Center)
		{
			RectangleF leftHalf = new RectangleF(area.Left, area.Top, area.Width / 2f, area.Height);
			RectangleF topHalf = new RectangleF(area.Left, area.Top, area.Width, area.Height / 2f);
			RectangleF rightHalf = new RectangleF(area.Left + area.Width / 2f, area.Top, area.Width / 2f, area.Height);
			RectangleF bottomHalf = new RectangleF(area.Left, area.Top + area.Height / 2f, area.Width, area.Height / 2f);

			// The center is where the right half starts horizontally and the top half ends
			// vertically, which is the middle of area.
			PointF center = new PointF(rightHalf.Left, topHalf.Bottom);
			PointF topLeft = leftHalf.Location;
			PointF topRight = new PointF(topHalf.Right, topHalf.Top);
			PointF bottomRight = new PointF(rightHalf.Right, rightHalf.Bottom);
			PointF bottomLeft = new PointF(bottomHalf.Left, bottomHalf.Bottom);

			// Each corner-to-center seam gets a 1-unit line drawn with a radial brush between two
			// radius-2 circles. The lines are drawn before the triangles, so the triangles paint
			// over them where they overlap.
			PdfRadialGradientBrush radial = new PdfRadialGradientBrush(topLeft, radius, center, radius, (PdfRGBColor)startColor, (PdfRGBColor)endColor);
			canvas.DrawLine(new PdfPen(radial, penWidth), topLeft, center);
			radial = new PdfRadialGradientBrush(topRight, radius, center, radius, (PdfRGBColor)startColor, (PdfRGBColor)endColor);
			canvas.DrawLine(new PdfPen(radial, penWidth), topRight, center);
			radial = new PdfRadialGradientBrush(bottomRight, radius, center, radius, (PdfRGBColor)startColor, (PdfRGBColor)endColor);
			canvas.DrawLine(new PdfPen(radial, penWidth), bottomRight, center);
			radial = new PdfRadialGradientBrush(bottomLeft, radius, center, radius, (PdfRGBColor)startColor, (PdfRGBColor)endColor);
			canvas.DrawLine(new PdfPen(radial, penWidth), bottomLeft, center);

			// Four triangles share the center and one edge of area each. Each is filled with a
			// linear brush over its matching half. The right and bottom brushes reverse the
			// colors, so the same color reaches the center from every side.
			canvas.DrawPolygon(new PdfLinearGradientBrush(leftHalf, (PdfRGBColor)startColor, (PdfRGBColor)endColor, PdfLinearGradientMode.Horizontal),
				new PointF[] { center, topLeft, bottomLeft });
			canvas.DrawPolygon(new PdfLinearGradientBrush(topHalf, (PdfRGBColor)startColor, (PdfRGBColor)endColor, PdfLinearGradientMode.Vertical),
				new PointF[] { center, topLeft, topRight });
			canvas.DrawPolygon(new PdfLinearGradientBrush(rightHalf, (PdfRGBColor)endColor, (PdfRGBColor)startColor, PdfLinearGradientMode.Horizontal),
				new PointF[] { center, topRight, bottomRight });
			canvas.DrawPolygon(new PdfLinearGradientBrush(bottomHalf, (PdfRGBColor)endColor, (PdfRGBColor)startColor, PdfLinearGradientMode.Vertical),
				new PointF[] { center, bottomRight, bottomLeft });
		}
		else
		{
			PointF topLeft = area.Location;
			PointF topRight = new PointF(area.Right, area.Top);
			PointF bottomRight = new PointF(area.Right, area.Bottom);
			PointF bottomLeft = new PointF(area.Left, area.Bottom);
			PdfRadialGradientBrush radial;

			// The variant picks which diagonal splits area into two triangles, each with its own
			// brush direction. A variant outside these four cases draws nothing, only clipping and
			// restoring.
			switch (variant)
			{
				case GradientVariantsType.ShadingVariants1:
					radial = new PdfRadialGradientBrush(bottomRight, radius, topLeft, radius, (PdfRGBColor)startColor, (PdfRGBColor)endColor);
					canvas.DrawLine(new PdfPen(radial, penWidth), bottomRight, topLeft);
					canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)endColor, (PdfRGBColor)startColor, PdfLinearGradientMode.Horizontal),
						new PointF[] { topLeft, topRight, bottomRight });
					canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)endColor, (PdfRGBColor)startColor, PdfLinearGradientMode.Vertical),
						new PointF[] { topLeft, bottomRight, bottomLeft });
					break;

				case GradientVariantsType.ShadingVariants2:
					radial = new PdfRadialGradientBrush(bottomLeft, radius, topRight, radius, (PdfRGBColor)startColor, (PdfRGBColor)endColor);
					canvas.DrawLine(new PdfPen(radial, penWidth), bottomLeft, topRight);
					canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)startColor, (PdfRGBColor)endColor, PdfLinearGradientMode.Horizontal),
						new PointF[] { topLeft, topRight, bottomLeft });
					canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)endColor, (PdfRGBColor)startColor, PdfLinearGradientMode.Vertical),
						new PointF[] { topRight, bottomRight, bottomLeft });
					break;

				case GradientVariantsType.ShadingVariants3:
					radial = new PdfRadialGradientBrush(topRight, radius, bottomLeft, radius, (PdfRGBColor)startColor, (PdfRGBColor)endColor);
					canvas.DrawLine(new PdfPen(radial, penWidth), topRight, bottomLeft);
					canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)startColor, (PdfRGBColor)endColor, PdfLinearGradientMode.Vertical),
						new PointF[] { topLeft, topRight, bottomLeft });
					canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)endColor, (PdfRGBColor)startColor, PdfLinearGradientMode.Horizontal),
						new PointF[] { topRight, bottomRight, bottomLeft });
					break;

				case GradientVariantsType.ShadingVariants4:
					radial = new PdfRadialGradientBrush(topLeft, radius, bottomRight, radius, (PdfRGBColor)startColor, (PdfRGBColor)endColor);
					canvas.DrawLine(new PdfPen(radial, penWidth), topLeft, bottomRight);
					canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)startColor, (PdfRGBColor)endColor, PdfLinearGradientMode.Horizontal),
						new PointF[] { topLeft, bottomRight, bottomLeft });
					canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)startColor, (PdfRGBColor)endColor, PdfLinearGradientMode.Vertical),
						new PointF[] { topLeft, bottomRight, topRight });
					break;
			}
		}

		canvas.Restore();
	}

	/// <summary>
	/// A hidden RichTextBox used only to lay out RTF through Win32 messages sent to its window
	/// handle.
	/// </summary>
	class RtfMetafileBox : RichTextBox
	{
		#region structures
		/// <summary>
		/// The three structs are marshalled in declared field order into the buffer passed with
		/// EM_FORMATRANGE.
		/// </summary>
		[StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential)]
		internal struct RectangleBounds
		{
			public int Top;
			public int Left;
			public int Right;
			public int Bottom;
		}

		[StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential)]
		internal struct CharacterRange
		{
			public int CpMin;
			public int CpMax;
		}
		[StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential)]
		internal struct FormatRange
		{
			public IntPtr Hdc;
			public IntPtr HdcTarget;
			public RectangleBounds Bounds;
			public RectangleBounds PageBounds;
			public CharacterRange CharRange;
		}
		#endregion structures

		#region fields
		private const double downScale = 14.4;
		private const int WM_USER = 0x0400;
		private const int EM_FORMATRANGE = WM_USER + 57;
		/// <summary>
		/// Raw Win32 SendMessage, because the managed control does not expose EM_FORMATRANGE.
		/// </summary>
		[DllImport("USER32.dll", EntryPoint = "SendMessage")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);
		/// <summary>
		/// A single shared instance. RtfToMetafile locks on it because its Rtf text is replaced on
		/// every call.
		/// </summary>
		private static readonly RtfMetafileBox converter = new RtfMetafileBox();
		#endregion

		#region methods

		public int FormatRtfTo(Graphics graphics)
		{
			// Both the layout rectangle and the page rectangle get this same large extent, so the
			// text is laid out without practical clipping.
			RectangleBounds torend = new RectangleBounds();
			torend.Left = 0;
			torend.Bottom = 16777216;
			torend.Top = 0;
			torend.Right = 16777216;

			IntPtr pt = graphics.GetHdc();
			FormatRange chargeRnag = new FormatRange();
			chargeRnag.CharRange.CpMax = TextLength; // the end of the file
			chargeRnag.CharRange.CpMin = 0; // the start of th file should be 0 since we converting the whole rtf to emf
			chargeRnag.Hdc = pt;
			// The same device context serves as both render target and measuring device, so layout
			// and output use the same metrics.
			chargeRnag.HdcTarget = pt;
			chargeRnag.Bounds = torend;
			chargeRnag.PageBounds = torend;
			IntPtr res = System.IntPtr.Zero;
			IntPtr lpar = System.IntPtr.Zero;
			// A nonzero wParam tells EM_FORMATRANGE to render the text, not only to measure it.
			lpar = new System.IntPtr(1);
			IntPtr buffer = System.IntPtr.Zero;
			// The struct is copied into unmanaged memory because the message takes a raw pointer.
			// The buffer is freed right after the synchronous send returns.
			buffer = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(System.Runtime.InteropServices.Marshal.SizeOf(chargeRnag));
			System.Runtime.InteropServices.Marshal.StructureToPtr(chargeRnag, buffer, false);
			res = SendMessage(Handle, EM_FORMATRANGE, lpar, buffer);
			System.Runtime.InteropServices.Marshal.FreeCoTaskMem(buffer);
			// A call with null wParam and lParam makes the control drop the formatting data it
			// cached for the device.
			SendMessage(Handle, EM_FORMATRANGE, IntPtr.Zero, IntPtr.Zero);
			graphics.ReleaseHdc(pt);
			// For EM_FORMATRANGE this is the index one past the last character that fit.
			return res.ToInt32();
		}

		public static Metafile RtfToMetafile(string rtf)
		{
			lock (converter)
			{
				converter.Rtf = rtf;

				// The 1x1 bitmap exists only to supply a reference device context for creating the
				// metafiles.
				using (Bitmap bmp = new Bitmap(1, 1))
				{
					using (Graphics graphics = Graphics.FromImage(bmp))
					{
						IntPtr hdc = graphics.GetHdc();
						Metafile mf1 = null;
						Metafile mf2 = null;
						try
						{
							// Two empty EMF-only metafiles: mf1 receives the rendered text and mf2
							// receives the copy. The hdc is released in finally, before any
							// drawing, so the bitmap Graphics is usable again.
							mf1 = new Metafile(hdc, EmfType.EmfOnly);
							mf2 = new Metafile(hdc, EmfType.EmfOnly);
						}
						finally
						{
							graphics.ReleaseHdc(hdc);
						}

						try
						{
							// Disposing metaGraphics ends recording into mf1. The copy below runs
							// only after that, so it sees every record.
							using (Graphics metaGraphics = Graphics.FromImage(mf1))
							{
								converter.FormatRtfTo(metaGraphics);
							}

							// The caller owns mf2. The finally block disposes mf1 whether or not
							// the copy succeeds.
							MetafileCopier.CopyMetafile(mf1, mf2);
							return mf2;
						}
						finally
						{
							mf1.Dispose();
						}
					}

				}
			}
		}
		#endregion methods

		/// <summary>
		/// Replays one metafile's records into another, filtering text-output records along the
		/// way.
		/// </summary>
		internal class MetafileCopier
		{
			#region Constructors

			/// <summary>
			/// Private, so copying is only reached through CopyMetafile.
			/// </summary>
			private MetafileCopier(Metafile source, Metafile target)
			{
				from = source;
				to = target;
			}
			#endregion Constructors

			#region Methods

			private void Copy()
			{
				// Enumeration draws onto a Graphics over the target, so every record played in the
				// callback lands in the target metafile.
				using (Graphics destDC = Graphics.FromImage(to))
				{

					// This line does all the work. 
					destDC.EnumerateMetafile(from, Point.Empty, new Graphics.EnumerateMetafileProc(this.OnRecord));
				}
			}

			/// <summary>
			/// Builds a single-use copier and runs it. The target needs a Graphics to be creatable
			/// from it.
			/// </summary>
			public static void CopyMetafile(Metafile source, Metafile target)
			{
				MetafileCopier cEmfNotes = new MetafileCopier(source, target);
				cEmfNotes.Copy();
			}

			// This function is called after each EMF record is read.
			private bool OnRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
			{
				// Records without data are played as they are and enumeration continues.
				if (data == IntPtr.Zero)
				{
					from.PlayRecord(recordType, flags, 0, null);
					return true;
				}

				// The record data is copied into a managed array because PlayRecord takes a byte
				// array, not the native pointer.
				byte[] allData = new byte[dataSize];
				Marshal.Copy(data, allData, 0, dataSize);

				if (recordType == EmfPlusRecordType.EmfExtTextOutA || recordType == EmfPlusRecordType.EmfExtTextOutW)
				{
					// Text records whose 32-bit value at byte offset 36 is zero are skipped
					// without playing and leave nothing in the target.
					int @return = BitConverter.ToInt32(allData, 36);
					if (@return == 0)
						return true;
				}

				// Every other record is played unchanged. Returning true keeps the enumeration
				// going to the last record.
				from.PlayRecord(recordType, flags, dataSize, allData);
				return true;
			}
			#endregion Methods

			#region fields

			/// <summary>
			/// Source and target stay fixed for the copier's single use.
			/// </summary>
			Metafile from;

			Metafile to;
			#endregion fields
		}
	}
}
