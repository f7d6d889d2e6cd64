/*
 * Turns GDI playback state into GDI+ drawing. Text alignment flags become a StringFormat and a
 * shifted anchor point, text runs are painted on the canvas or added to an open path, and DIB
 * image blocks are drawn through the fill brush and raster code. The methods share the device
 * context, the canvas, and the currentFont and textAngle fields. DrawTextRun may change the
 * Alignment of the format it is given.
 */
using System;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : EmfPlayerBase
{
    /// <summary>
    /// Measures the text on the device context's HDC, converts the width to device units, and moves
    /// the ref location to where the GDI alignment flags would anchor the text. Null text throws
    /// ArgumentNullException.
    /// </summary>
    private System.Drawing.StringFormat ComputeStringFormat(string text, FontMetrics metrics, ref System.Drawing.PointF location)
    	{
    		if (text == null)
    		{
    			throw new ArgumentNullException("");
    		}
    
    		EmfSize emfSize = default;
    		GdiNative.GetTextExtentPoint32(GetDeviceContext().GetHdc(), text, text.Length, out emfSize);
    
    		float num = LogicalToDeviceWidth(emfSize.Width);
    		TA_TEXT_ALIGN tA_TEXT_ALIGN = GetDeviceContext().GetTextAlign();
    		System.Drawing.StringFormat stringFormat = System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat;
    		// With TA_UPDATECP set, the caller's location is replaced by the device context's
    		// current position, converted to device units.
    		if ((tA_TEXT_ALIGN & TA_TEXT_ALIGN.TA_UPDATECP) > TA_TEXT_ALIGN.TA_LEFT)
    		{
    			location = LogicalToDevicePoint(GetDeviceContext().GetCurrentPosition());
    		}
    
    		// In GDI, TA_CENTER's value includes the TA_RIGHT bit, so masking with it isolates the
    		// horizontal mode. The TA_BASELINE mask below does the same for the vertical mode.
    		TA_TEXT_ALIGN tA_TEXT_ALIGN1 = tA_TEXT_ALIGN & TA_TEXT_ALIGN.TA_CENTER;
    		if (tA_TEXT_ALIGN1 == TA_TEXT_ALIGN.TA_CENTER)
    		{
    			stringFormat.Alignment = System.Drawing.StringAlignment.Center;
    			// With a measured width of 80 and an X of 100, the anchor moves to 60.
    			location.X -= num / 2f;
    		}
    		else if (tA_TEXT_ALIGN1 == TA_TEXT_ALIGN.TA_RIGHT)
    		{
    			stringFormat.Alignment = System.Drawing.StringAlignment.Far;
    			location.X -= num;
    		}
    		else if (tA_TEXT_ALIGN1 == TA_TEXT_ALIGN.TA_LEFT)
    		{
    			stringFormat.Alignment = System.Drawing.StringAlignment.Near;
    		}
    
    		TA_TEXT_ALIGN tA_TEXT_ALIGN2 = tA_TEXT_ALIGN & TA_TEXT_ALIGN.TA_BASELINE;
    		if (tA_TEXT_ALIGN2 == TA_TEXT_ALIGN.TA_BOTTOM)
    		{
    			// The descent is height minus ascent, so Height 20 and Ascent 16 raise the anchor
    			// by 4.
    			float num2 = metrics.TextMetric.Height - metrics.TextMetric.Ascent;
    			location.Y -= num2;
    			stringFormat.LineAlignment = System.Drawing.StringAlignment.Far;
    		}
    		else if (tA_TEXT_ALIGN2 == TA_TEXT_ALIGN.TA_TOP)
    		{
    			stringFormat.LineAlignment = System.Drawing.StringAlignment.Near;
    		}
    		else if (tA_TEXT_ALIGN2 == TA_TEXT_ALIGN.TA_BASELINE)
    		{
    			System.Drawing.Font font = currentFont;
    			// Ascent in points is size divided by em height times cell ascent. A 12-point font
    			// with em height 2048 and cell ascent 1854 gives about 10.9.
    			float num4 = font.SizeInPoints / (float)font.FontFamily.GetEmHeight(font.Style) * (float)font.FontFamily.GetCellAscent(font.Style);
    			if (GetDeviceContext().GetTextAngle() != -90f)
    			{
    				location.Y -= num4 + 0.5f;
    			}
    			else
    			{
    				location.X -= num4 + 0.5f;
    			}
    			stringFormat.LineAlignment = System.Drawing.StringAlignment.Center;
    		}
    
    		if ((tA_TEXT_ALIGN & TA_TEXT_ALIGN.TA_RTLREADING) > TA_TEXT_ALIGN.TA_LEFT)
    		{
    			stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
    		}
    
    		return stringFormat;
    	}
    
    	/// <summary>
    	/// Picks a font, then either adds the text as outlines to the open path and returns, or
    	/// paints it with a solid brush in the text color. Null text or format throws
    	/// ArgumentNullException, and with no font nothing is drawn.
    	/// </summary>
    	private void DrawTextRun(string text, System.Drawing.StringFormat format, System.Drawing.RectangleF bounds, FontMetrics metrics, float[] widths)
    	{
    		if (text == null)
    		{
    			throw new ArgumentNullException("");
    		}
    		if (format == null)
    		{
    			throw new ArgumentNullException("");
    		}
    
    		System.Drawing.Font font;
    		if (currentFont == null)
    		{
    			font = GetDeviceContext().GetFont();
    		}
    		else if (currentFont.Bold && currentFont.Name == "")
    		{
    			font = new System.Drawing.Font("", currentFont.Size, System.Drawing.FontStyle.Bold);
    		}
    		else
    		{
    			font = currentFont;
    		}
    		// While a path is open, the text only becomes path geometry; nothing is painted and
    		// the transform reset is skipped.
    		if (GetDeviceContext().IsPathOpen() && font != null)
    		{
    			GetDeviceContext().GetPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
    			return;
    		}
    		if (font == null)
    		{
    			return;
    		}
    		using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(GetDeviceContext().GetTextColor()))
    		{
    			if (widths != null)
    			{
    				System.Drawing.RectangleF rectangleF = bounds;
    				// Only right-to-left formats with Center or Far alignment are adjusted, using
    				// the sum of the widths as the run's advance.
    				if (format.Alignment != System.Drawing.StringAlignment.Near && (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0)
    				{
    					float num = 0f;
    					float[] array = widths;
    					for (int i = 0; i < array.Length; i++)
    					{
    						float num2 = (float)array[i];
    						num += num2;
    					}
    					if (format.Alignment == System.Drawing.StringAlignment.Center)
    					{
    						// With bounds 100 wide and widths summing to 60, X moves right by 20.
    						rectangleF.X += (rectangleF.Width - num) / 2f;
    						format.Alignment = System.Drawing.StringAlignment.Near;
    					}
    					else if ((format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0 ? format.Alignment == System.Drawing.StringAlignment.Near : format.Alignment == System.Drawing.StringAlignment.Far)
    					{
    						rectangleF.X += rectangleF.Width - num;
    					}
    					format.Alignment = ((format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0) ? System.Drawing.StringAlignment.Far : System.Drawing.StringAlignment.Near;
    				}
    			}
    			// A nonzero textAngle field takes precedence over the device context's angle. With
    			// both at zero, the text is drawn unrotated.
    			if (textAngle != 0f)
    			{
    				GetCanvas().DrawString(text, font, brush, bounds, format, textAngle);
    			}
    			else if (GetDeviceContext().GetTextAngle() != 0f)
    			{
    				GetCanvas().DrawString(text, font, brush, bounds, format, GetDeviceContext().GetTextAngle());
    			}
    			else
    			{
    				GetCanvas().DrawString(text, font, brush, bounds, format);
    			}
    		}
    		if (GetDeviceContext().GetTextAngle() != 0f)
    		{
    			GetCanvas().SetTransform(GetDeviceContext().GetTransform());
    		}
    	}
    
    	/// <summary>
    	/// Asks GDI for the HDC's mapping mode and casts the integer to the enum without a range
    	/// check.
    	/// </summary>
    	private LanvoDex.Native.MAPPING_MODE GetMappingMode()
    	{
    		int mapMode = (int)GdiNative.GetMapMode(GetDeviceContext().GetHdc());
    		return (LanvoDex.Native.MAPPING_MODE)mapMode;
    	}
    
    	/// <summary>
    	/// Returns a new array of the given length. It is zero-filled when the source is
    	/// IntPtr.Zero and otherwise copied from unmanaged memory; a negative length throws
    	/// OverflowException.
    	/// </summary>
    	private byte[] ReadBytes(IntPtr source, int length)
    	{
    		byte[] array = new byte[length];
    		if (source != IntPtr.Zero)
    		{
    			System.Runtime.InteropServices.Marshal.Copy(source, array, 0, length);
    		}
    		return array;
    	}
    
    	/// <summary>
    	/// Builds a bitmap from the DIB only when both sizes are positive and the destination has
    	/// area, draws it, then disposes it.
    	/// </summary>
    	private void DrawImageBlock(int infoSize, uint bitsSize, IntPtr info, IntPtr bits, System.Drawing.RectangleF destination, System.Drawing.RectangleF source, LanvoDex.Native.RASTER_CODE rasterCode, int usage)
    	{
    		System.Drawing.Bitmap bitmap = null;
    		if (infoSize > 0 && bitsSize > 0u && destination.Width > 0f && destination.Height > 0f)
    		{
    			bitmap = CreateBitmapFromDib(infoSize, bitsSize, info, bits, usage);
    		}
    
    		if (destination.Height > 0f && destination.Location.Y != 0f)
    		{
    			System.Drawing.PointF point = destination.Location;
    			VerticalRange tmp = new VerticalRange(point.Y, destination.Height);
    			GetBrush().AddRange(tmp);
    		}
    
    		// A solid fill brush with zero alpha is drawn as a plain copy without the raster code.
    		// Any other brush, solid or not, uses the raster-code overload.
    		if (GetDeviceContext().GetFillBrush() as System.Drawing.SolidBrush != null)
    		{
    			System.Drawing.Color color = (GetDeviceContext().GetFillBrush() as System.Drawing.SolidBrush).Color;
    			if (color.A != 0)
    			{
    				GetCanvas().DrawImage(bitmap, GetDeviceContext().GetFillBrush(), destination, source, (uint)rasterCode);
    			}
    			else
    			{
    				GetCanvas().DrawImage(bitmap, destination, source, System.Drawing.GraphicsUnit.Pixel);
    			}
    		}
    		else
    		{
    			GetCanvas().DrawImage(bitmap, GetDeviceContext().GetFillBrush(), destination, source, (uint)rasterCode);
    		}
    
    		if (bitmap != null)
    		{
    			bitmap.Dispose();
    		}
    	}
    
    	/// <summary>
    	/// Treats the direction's Y component as the sine of the angle, so a Y of 0.5 gives 30
    	/// degrees. Results stay within -90 to 90, and a Y outside -1 to 1 gives NaN.
    	/// </summary>
    	private float ComputeAngleDegrees(ArcSource arc)
    	{
    		double num = Math.Asin((float)arc.Direction.Y);
    		return (float)(num * 180.0 / System.Math.PI);
    	}
}
