/*
 * Turns EMF text and bitmap records into GDI+ drawing calls on the object returned by
 * GetGraphicsBuffer. CreateStringFormat reads the buffer's GDI text-alignment flags, builds a
 * StringFormat and moves the origin to match. DrawString then draws text with that format, or adds
 * it to a path. DrawDib builds a bitmap from DIB data and draws it with or without the buffer's
 * brush. Smaller helpers read the mapping mode, copy unmanaged memory into a managed array and
 * turn a sine value into degrees.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : EmfRecordBase
  {
    /// <summary>
    /// Returns a StringFormat that the caller owns, and adjusts origin in place to account for the
    /// text width and the font metrics.
    /// </summary>
    private StringFormat CreateStringFormat(string text, FontMetrics metrics, ref PointF origin)
    {
      if ((object) text == null)
        throw new ArgumentNullException(nameof(text));
      SizeRecord size;
      // The extent is measured in logical units on the buffer's device context, then only the
      // width is converted to device units.
      GdiNative.GetTextExtentPoint32(this.GetGraphicsBuffer().aayi(), text, text.Length, out size);
      float textWidth = this.LogicalToDeviceWidth((float) size.amji);
      TA_TEXT_ALIGN textAlign = this.GetGraphicsBuffer().aayu();
      StringFormat stringFormat = StringFormat.GenericTypographic.Clone() as StringFormat;
      // With TA_UPDATECP set, the caller's origin is discarded and replaced by the buffer's
      // current position in device coordinates.
      if ((textAlign & TA_TEXT_ALIGN.TA_UPDATECP) == TA_TEXT_ALIGN.TA_UPDATECP)
        origin = this.LogicalToDevicePoint(this.GetGraphicsBuffer().aayr());
      // TA_CENTER covers both horizontal bits, so the masked value is one of left, right or
      // center. For example, a center-aligned text 80 units wide moves origin.X left by 40.
      switch (textAlign & TA_TEXT_ALIGN.TA_CENTER)
      {
        case TA_TEXT_ALIGN.TA_CENTER:
          stringFormat.Alignment = StringAlignment.Center;
          origin.X -= textWidth / 2f;
          break;
        case TA_TEXT_ALIGN.TA_RIGHT:
          stringFormat.Alignment = StringAlignment.Far;
          origin.X -= textWidth;
          break;
        case TA_TEXT_ALIGN.TA_LEFT:
          stringFormat.Alignment = StringAlignment.Near;
          break;
      }
      // TA_BASELINE covers both vertical bits, so this masked value selects baseline, bottom or
      // top.
      switch (textAlign & TA_TEXT_ALIGN.TA_BASELINE)
      {
        case TA_TEXT_ALIGN.TA_BASELINE:
          Font font = this.ownedResource;
          // The ascent is the cell ascent scaled from em units to points. For example, a 12 pt
          // font with an em height of 2048 and a cell ascent of 1854 gives about 10.86, so
          // origin.Y drops by about 11.36.
          float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
          origin.Y -= ascent + 0.5f;
          stringFormat.LineAlignment = StringAlignment.Center;
          break;
        case TA_TEXT_ALIGN.TA_BOTTOM:
          float descent = metrics.amsp.amjb - metrics.amsp.amjd;
          origin.Y -= descent;
          stringFormat.LineAlignment = StringAlignment.Far;
          break;
        case TA_TEXT_ALIGN.TA_TOP:
          stringFormat.LineAlignment = StringAlignment.Near;
          break;
      }
      // The right-to-left reading flag is independent of the two alignment masks and only adds a
      // direction flag.
      if ((textAlign & TA_TEXT_ALIGN.TA_RTLREADING) == TA_TEXT_ALIGN.TA_RTLREADING)
        stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
      return stringFormat;
    }

    private void DrawString(string text, StringFormat format, RectangleF bounds, FontMetrics metrics, float[] advances)
    {
      if ((object) text == null)
        throw new ArgumentNullException("in");
      if (format == null)
        throw new ArgumentNullException("in");
      // ownedResource takes precedence over the buffer's font, and a null result means nothing is
      // drawn.
      Font font = this.ownedResource != null ? this.ownedResource : this.GetGraphicsBuffer().aayl();
      // In this mode the text is added to the buffer's path rather than painted, and the method
      // returns before any brush is created.
      if (this.GetGraphicsBuffer().aays() && font != null)
      {
        this.GetGraphicsBuffer().aayo().AddString(text, font.FontFamily, (int) font.Style, font.SizeInPoints, bounds.Location, format);
        return;
      }
      if (font == null)
        return;
      Brush brush = new SolidBrush(this.GetGraphicsBuffer().aayv());
      try
      {
        // When advances are given for right-to-left text, any alignment other than Near becomes
        // Far.
        if (advances != null && format.Alignment != StringAlignment.Near && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
          format.Alignment = StringAlignment.Far;
        // A nonzero pendingTransform takes precedence over the buffer's aaza value. When both are
        // zero, the overload without the extra float argument is used.
        if (this.pendingTransform != 0f)
          this.ojd().uzr(text, font, brush, bounds, format, this.pendingTransform);
        else if (this.GetGraphicsBuffer().aaza() != 0f)
          this.ojd().uzr(text, font, brush, bounds, format, this.GetGraphicsBuffer().aaza());
        else
          this.ojd().uzr(text, font, brush, bounds, format);
      }
      finally
      {
        brush.Dispose();
      }
      // This runs after the brush is disposed, and only when the buffer's aaza value is nonzero.
      if (this.GetGraphicsBuffer().aaza() != 0f)
        this.ojd().uzr(this.GetGraphicsBuffer().aayj());
    }

    private MAPPING_MODE GetMappingMode()
    {
      return (MAPPING_MODE) GdiNative.GetMapMode(this.GetGraphicsBuffer().aayi());
    }

    /// <summary>
    /// A zero source returns a zero-filled array of the requested length. A negative length throws
    /// when the array is created.
    /// </summary>
    private byte[] CopyBuffer(IntPtr source, int length)
    {
      byte[] numArray = new byte[length];
      if (source != IntPtr.Zero)
        Marshal.Copy(source, numArray, 0, length);
      return numArray;
    }

    private void DrawDib(int bitsSize, uint usage, IntPtr bitmapInfo, IntPtr bits, RectangleF destination, RectangleF source, RASTER_CODE rasterCode, int headerSize)
    {
      Bitmap bitmap = (Bitmap) null;
      // The bitmap stays null unless the size, usage and destination dimensions are all positive.
      // The null bitmap is still passed to the drawing calls below.
      if (bitsSize > 0 && usage > 0u && destination.Width > 0f && destination.Height > 0f)
        bitmap = this.CreateBitmapFromDib(bitsSize, usage, bitmapInfo, bits, headerSize);
      if (destination.Height > 0f && destination.Location.Y != 0f)
      {
        PointF location = destination.Location;
        PointRecord record = new PointRecord(location.Y, destination.Height);
        this.GetHandleTable().rls(record);
      }
      SolidBrush solidBrush = this.GetGraphicsBuffer().aaym() as SolidBrush;
      // Only a fully transparent SolidBrush selects the plain image overload without a brush or
      // raster code. Any other brush type, including null, uses the brush path.
      if (solidBrush == null || solidBrush.Color.A != (byte) 0)
        this.ojd().uzr((Image) bitmap, this.GetGraphicsBuffer().aaym(), destination, source, (uint) rasterCode);
      else
        this.ojd().uzr((Image) bitmap, destination, source, GraphicsUnit.Pixel);
      if (bitmap != null)
        bitmap.Dispose();
    }

    private float GetRotationAngle(SineAngleCalc angle)
    {
      // Converts the sine to degrees. For example, 0.5 gives 30, and inputs outside -1 to 1 give
      // NaN.
      return (float) (Math.Asin((double) angle.amhl.amho) * 180.0 / Math.PI);
    }
  }
