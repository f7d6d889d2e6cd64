/*
 * Drawing helpers for metafile playback that read state from DeviceContextProperty() (font, path,
 * text color, brush, transform) and paint onto Canvas(). Text either goes into the open path or is
 * painted, and bitmaps are drawn with or without the brush's raster operation. Small helpers query
 * the map mode, copy unmanaged bytes and derive an angle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class MetafilePlayer : RecordRendererBase
{
  private void DrawText(
    string text,
    StringFormat format,
    RectangleF bounds,
    GraphicsContext context,
    float[] widths)
  {
    if (text == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 5));
    if (format == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 5));
    Font font = CurrentFont == null ? DeviceContextProperty().SelectedFont() : CurrentFont;
    // CurrentFont takes priority over the selected font. With a path open the text becomes path
    // outlines and nothing is painted, and with no font at all the method does nothing.
    if (DeviceContextProperty().IsPathOpen() && font != null)
    {
      DeviceContextProperty().Path().AddString(text, font.FontFamily, (int) font.Style, font.SizeInPoints, bounds.Location, format);
      return;
    }
    if (font == null)
      return;
    Brush brush = new SolidBrush(DeviceContextProperty().TextColor());
    try
    {
      if (widths != null)
      {
        RectangleF adjusted = bounds;
        // Only right-to-left text with non-Near alignment is moved, using the summed widths:
        // Center in a 100-wide box with widths totalling 60 shifts X by 20. This changes the
        // caller's StringFormat.
        if (format.Alignment != StringAlignment.Near && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
        {
          float totalWidth = 0f;
          foreach (float width in widths)
            totalWidth += width;
          if (format.Alignment == StringAlignment.Center)
          {
            adjusted.X += (adjusted.Width - totalWidth) / 2f;
            format.Alignment = StringAlignment.Near;
          }
          else
          {
            bool alignToEnd = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0
              ? format.Alignment == StringAlignment.Near
              : format.Alignment == StringAlignment.Far;
            if (alignToEnd)
              adjusted.X += adjusted.Width - totalWidth;
          }
          format.Alignment = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0
            ? StringAlignment.Far
            : StringAlignment.Near;
          bounds = adjusted;
        }
      }
      // ExtraSpacing wins over the context's character extra, and the plain overload is used only
      // when both are zero.
      if (ExtraSpacing != 0f)
        Canvas().DrawString(text, font, brush, bounds, format, ExtraSpacing);
      else if (DeviceContextProperty().CharacterExtra() == 0f)
        Canvas().DrawString(text, font, brush, bounds, format);
      else
        Canvas().DrawString(text, font, brush, bounds, format, DeviceContextProperty().CharacterExtra());
    }
    finally
    {
      if (brush != null)
        brush.Dispose();
    }
    // Whenever character extra is nonzero, the canvas transform is reset from the device context
    // after drawing.
    if (DeviceContextProperty().CharacterExtra() != 0f)
      Canvas().SetTransform(DeviceContextProperty().Transform());
  }

  private MAPPING_MODE GetMappingMode()
  {
    return (MAPPING_MODE) GdiApi.GetMapMode(this.DeviceContextProperty().Handle());
  }

  /// <summary>
  /// A zero source pointer yields a zero-filled array of the requested length.
  /// </summary>
  private byte[] ReadBytes(IntPtr source, int length)
  {
    byte[] destination = new byte[length];
    if (source != IntPtr.Zero)
      Marshal.Copy(source, destination, 0, length);
    return destination;
  }

  private void DrawBitmap(
    int width,
    uint height,
    IntPtr header,
    IntPtr bits,
    RectangleF destination,
    RectangleF source,
    RASTER_CODE rasterCode,
    int usage)
  {
    Bitmap bitmap = null;
    if (width > 0 && height > 0U && destination.Width > 0f && destination.Height > 0f)
      bitmap = CreateBitmap(width, height, header, bits, usage);
    if (destination.Height > 0f && destination.Location.Y != 0f)
      ActiveBrush().AddSpan(new LineSpan(destination.Location.Y, destination.Height));
    SolidBrush solidBrush = DeviceContextProperty().Brush() as SolidBrush;
    // A fully transparent solid brush draws the image without the brush and raster code.
    if (solidBrush != null && solidBrush.Color.A == 0)
      Canvas().DrawImage((Image) bitmap, destination, source, GraphicsUnit.Pixel);
    else
      Canvas().DrawImage((Image) bitmap, DeviceContextProperty().Brush(), destination, source, (uint) rasterCode);
    if (bitmap != null)
      bitmap.Dispose();
  }

  private float GetRotationAngle(AngleSource rotation)
  {
    // Converts the arcsine of M12 to degrees, so an M12 of 0.5 gives 30, and results lie between
    // -90 and 90.
    return (float) (System.Math.Asin((double) rotation.Transform.M12) * 180.0 / System.Math.PI);
  }
}
