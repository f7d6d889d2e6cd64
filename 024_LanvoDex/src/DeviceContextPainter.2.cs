/*
 * Turns the GDI text and bitmap state of a device context into drawing calls on a canvas. Text
 * output first gets a StringFormat and a shifted origin from the DC's text-alignment flags, then
 * is drawn in the state's text colour or added to an active path. Bitmaps are built from unmanaged
 * header and bit pointers, drawn through the state's brush and raster code, and recorded as
 * vertical bands. Every step reads the shared state returned by CurrentState().
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class DeviceContextPainter : DataSizes
{
  /// <summary>
  /// Measures the text in the DC, then moves origin from GDI's reference point to the point GDI+
  /// expects. For example, a 40-unit-wide string centred at X = 100 starts at X = 80.
  /// </summary>
  private StringFormat CreateStringFormat(string text, TextMetrics textMetrics, ref PointF origin)
  {
    int num = 18;
    if (text == null)
      throw new ArgumentNullException(PdfNamedAction.b("", num));
    TextExtent extent = default(TextExtent);
    GdiNative.GetTextExtentPoint32(CurrentState().GetHdc(), text, text.Length, out extent);
    float width = ToDeviceWidth(extent.Width);
    TA_TEXT_ALIGN textAlign = CurrentState().GetTextAlign();
    // The shared GenericTypographic instance is cloned, so setting alignment and flags below
    // leaves it unchanged.
    StringFormat format = StringFormat.GenericTypographic.Clone() as StringFormat;
    // When TA_UPDATECP is set, the DC's current position replaces the caller's origin.
    if ((textAlign & TA_TEXT_ALIGN.TA_UPDATECP) != 0)
      origin = ToDevicePoint(CurrentState().GetCurrentPosition());
    // GDI's TA_CENTER bits include the TA_RIGHT bit, so this mask isolates the horizontal choice,
    // and 0 means left.
    TA_TEXT_ALIGN horizontal = textAlign & TA_TEXT_ALIGN.TA_CENTER;
    if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
    {
      format.Alignment = StringAlignment.Center;
      origin.X -= width / 2f;
    }
    else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
    {
      format.Alignment = StringAlignment.Far;
      origin.X -= width;
    }
    else if (horizontal == 0)
    {
      format.Alignment = StringAlignment.Near;
    }
    // TA_BASELINE's bits include TA_BOTTOM's, so this mask isolates the vertical choice, and 0
    // means top.
    TA_TEXT_ALIGN vertical = textAlign & TA_TEXT_ALIGN.TA_BASELINE;
    if (vertical == TA_TEXT_ALIGN.TA_BASELINE)
    {
      Font font = SelectedFont;
      // Ascent in points is size divided by em height times cell ascent. A 12 pt font with em 2048
      // and ascent 1854 gives about 10.86, so Y moves up about 11.36.
      float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
      origin.Y -= ascent + 0.5f;
      format.LineAlignment = StringAlignment.Center;
    }
    else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM)
    {
      // Height minus descent is the ascent from the metrics, which lifts a bottom-aligned origin.
      float offset = textMetrics.Metrics.Height - textMetrics.Metrics.Descent;
      origin.Y -= offset;
      format.LineAlignment = StringAlignment.Far;
    }
    else if (vertical == 0)
    {
      format.LineAlignment = StringAlignment.Near;
    }
    if ((textAlign & TA_TEXT_ALIGN.TA_RTLREADING) != 0)
      format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
    return format;
  }

  /// <summary>
  /// Adds the text to the active path when there is one and a font exists. With no font nothing is
  /// drawn. Otherwise it paints with a new brush, which the finally block disposes.
  /// </summary>
  private void DrawTextLine(
    string text,
    StringFormat format,
    RectangleF bounds,
    TextMetrics textMetrics,
    float[] widths)
  {
    int num = 3;
    if (text == null)
      throw new ArgumentNullException(PdfNamedAction.b("", num));
    if (format == null)
      throw new ArgumentNullException(PdfNamedAction.b("", num));
    Font font = SelectedFont != null ? SelectedFont : CurrentState().GetFont();
    if (CurrentState().IsPathActive() && font != null)
    {
      CurrentState().GetPath().AddString(text, font.FontFamily, (int) font.Style, font.SizeInPoints, bounds.Location, format);
      return;
    }
    if (font == null)
      return;
    Brush brush = new SolidBrush(CurrentState().GetTextColor());
    try
    {
      RectangleF target = bounds;
      // Sums the per-character widths to place the run inside bounds. For a centred run with width
      // 100 and total 60, target.X moves by 20.
      if (widths != null && format.Alignment != StringAlignment.Near && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
      {
        float total = 0f;
        for (int index = 0; index < widths.Length; index++)
          total += widths[index];
        if (format.Alignment == StringAlignment.Center)
        {
          target.X += (target.Width - total) / 2f;
          format.Alignment = StringAlignment.Near;
        }
        else
        {
          bool alignToEnd = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0
            ? format.Alignment == StringAlignment.Near
            : format.Alignment == StringAlignment.Far;
          if (alignToEnd)
            target.X += target.Width - total;
        }
        // After the shift, alignment becomes Far for right-to-left text and Near otherwise, so
        // DrawString does not align it again.
        format.Alignment = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0 ? StringAlignment.Far : StringAlignment.Near;
      }
      // BreakExtra takes precedence over the state's character extra; each is passed to the
      // spacing overload.
      if (BreakExtra != 0f)
        Canvas().DrawString(text, font, brush, target, format, BreakExtra);
      else if (CurrentState().GetCharExtra() != 0f)
        Canvas().DrawString(text, font, brush, target, format, CurrentState().GetCharExtra());
      else
        Canvas().DrawString(text, font, brush, target, format);
    }
    finally
    {
      if (brush != null)
        ((IDisposable) brush).Dispose();
    }
    // When character extra is non-zero, the canvas transform is set back to the state's transform
    // after drawing.
    if (CurrentState().GetCharExtra() != 0f)
      Canvas().SetTransform(CurrentState().GetTransform());
  }

  /// <summary>
  /// The raw GetMapMode integer is cast to the enum without a range check.
  /// </summary>
  private MAPPING_MODE GetMappingMode()
  {
    int mapMode = GdiNative.GetMapMode(CurrentState().GetHdc());
    return (MAPPING_MODE) mapMode;
  }

  /// <summary>
  /// A zero pointer yields a zero-filled buffer of the requested length instead of a copy.
  /// </summary>
  private byte[] ReadBytes(IntPtr source, int length)
  {
    byte[] buffer = new byte[length];
    if (source != IntPtr.Zero)
      Marshal.Copy(source, buffer, 0, length);
    return buffer;
  }

  /// <summary>
  /// A bitmap is built only when both bitmap and destination sizes are positive; otherwise null
  /// reaches the canvas. A fully transparent solid brush selects the plain draw; any other brush
  /// goes with the raster operation.
  /// </summary>
  private void DrawImage(
    int bitmapWidth,
    uint bitmapHeight,
    IntPtr header,
    IntPtr bits,
    RectangleF destination,
    RectangleF source,
    RASTER_CODE rasterOperation,
    int colorUsage)
  {
    Bitmap bitmap = null;
    if (bitmapWidth > 0 && bitmapHeight > 0U && destination.Width > 0f && destination.Height > 0f)
      bitmap = CreateBitmap(bitmapWidth, bitmapHeight, header, bits, colorUsage);
    // A band is recorded only for destinations with positive height and a non-zero top.
    if (destination.Height > 0f && destination.Location.Y != 0f)
    {
      PointF location = destination.Location;
      VerticalBand band = new VerticalBand(location.Y, destination.Height);
      Bands().Add(band);
    }
    Brush brush = CurrentState().GetBrush();
    SolidBrush solidBrush = brush as SolidBrush;
    if (solidBrush != null && solidBrush.Color.A == 0)
      Canvas().DrawImage(bitmap, destination, source, GraphicsUnit.Pixel);
    else
      Canvas().DrawImage(bitmap, brush, destination, source, (uint) rasterOperation);
    if (bitmap != null)
      bitmap.Dispose();
  }

  /// <summary>
  /// Arcsine of the rotation's sine gives degrees in -90..90; for example, a sine of 0.5 gives 30.
  /// </summary>
  private float GetAngleDegrees(TextOrientation orientation)
  {
    float sine = orientation.Rotation.Sine;
    return (float) (Math.Asin(sine) * 180.0 / Math.PI);
  }
}
