/*
 * Plays single EMF records onto a drawing surface. Each Play method marshals a fixed record layout
 * from the record pointer and finds any embedded bitmap header, bits, string or spacing array by
 * offsets stored in the record. It maps logical coordinates to device units through GDI's LPtoDP
 * on the graphics buffer's device context. Depending on the record, it draws through the canvas,
 * stores a font or texture brush in the object table at the record's index, or passes a mode
 * straight to the device context. The ownedResource field carries the font from the last font
 * selection to later text output.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : EmfRecordBase
{
  /// <summary>
  /// Finds the bitmap header and bits inside the record, maps the source and destination rectangles
  /// to device units, and hands both to DrawBitmap with the record's raster operation and colour
  /// usage.
  /// </summary>
  private void PlayBitBlt(IntPtr record)
  {
    BitBltRecord bitBlt = (BitBltRecord)ReadStructure(record, typeof(BitBltRecord));
    int headerOffset = bitBlt.OffBmiSrc;
    // Record offsets count from the record's start, including its type and size DWORDs, while
    // record is addressed past them, so two DWORDs are subtracted; with four-byte DWORDs an
    // OffBmiSrc of 76 becomes 68.
    headerOffset -= 2 * EmfRecordBase.DwordSize;
    IntPtr header = new IntPtr(record.ToInt64() + headerOffset);
    ReadStructure(header, typeof(BitmapHeader));
    int bitsOffset = bitBlt.OffBitsSrc;
    uint bitsSize = bitBlt.CbBitsSrc;
    Rectangle Rectangle1 = new Rectangle(bitBlt.XSrc, bitBlt.YSrc, bitBlt.CxSrc, bitBlt.CySrc);
    Rectangle Rectangle2 = new Rectangle(bitBlt.XDest, bitBlt.YDest, bitBlt.CxDest, bitBlt.CyDest);
    // Truncate drops the fraction of each mapped value, so a device X of 10.7 becomes 10.
    Rectangle2 = Rectangle.Truncate(LogicalToDeviceRectangle((RectangleF)Rectangle2));
    Rectangle1 = Rectangle.Truncate(LogicalToDeviceRectangle((RectangleF)Rectangle1));
    DrawBitmap(bitsOffset, bitsSize, record, header, (RectangleF)Rectangle2, (RectangleF)Rectangle1, (RASTER_CODE)bitBlt.RasterOperation, bitBlt.UsageSrc);
  }

  private void PlayStretchBlt(IntPtr record)
  {
    StretchBltRecord stretchBlt = (StretchBltRecord)ReadStructure(record, typeof(StretchBltRecord));
    int headerOffset = stretchBlt.OffBmiSrc;
    headerOffset -= 2 * EmfRecordBase.DwordSize;
    IntPtr header = new IntPtr(record.ToInt64() + headerOffset);
    ReadStructure(header, typeof(BitmapHeader));
    int bitsOffset = stretchBlt.OffBitsSrc;
    uint bitsSize = stretchBlt.CbBitsSrc;
    Rectangle Rectangle1 = new Rectangle(stretchBlt.XSrc, stretchBlt.YSrc, stretchBlt.CxDest, stretchBlt.CyDest);
    Rectangle Rectangle2 = new Rectangle(stretchBlt.XDest, stretchBlt.YDest, stretchBlt.CxDest, stretchBlt.CyDest);
    Rectangle2 = Rectangle.Truncate(LogicalToDeviceRectangle((RectangleF)Rectangle2));
    Rectangle1 = Rectangle.Truncate(LogicalToDeviceRectangle((RectangleF)Rectangle1));
    DrawBitmap(bitsOffset, bitsSize, record, header, (RectangleF)Rectangle2, (RectangleF)Rectangle1, stretchBlt.RasterOperation, stretchBlt.UsageSrc);
  }

  private void PlayMaskedBlt(IntPtr record)
  {
    MaskedBltRecord maskedBlt = (MaskedBltRecord)ReadStructure(record, typeof(MaskedBltRecord));
    int headerOffset = maskedBlt.OffBmiSrc;
    headerOffset -= 2 * EmfRecordBase.DwordSize;
    IntPtr header = new IntPtr(record.ToInt64() + headerOffset);
    ReadStructure(header, typeof(BitmapHeader));
    int bitsOffset = maskedBlt.OffBitsSrc;
    uint bitsSize = maskedBlt.CbBitsSrc;
    Rectangle Rectangle1 = new Rectangle(maskedBlt.XSrc, maskedBlt.YSrc, maskedBlt.CxSrc, maskedBlt.CySrc);
    Rectangle Rectangle2 = new Rectangle(maskedBlt.XDest, maskedBlt.YDest, maskedBlt.CxDest, maskedBlt.CyDest);
    Rectangle2 = Rectangle.Truncate(LogicalToDeviceRectangle((RectangleF)Rectangle2));
    Rectangle1 = Rectangle.Truncate(LogicalToDeviceRectangle((RectangleF)Rectangle1));
    DrawBitmap(bitsOffset, bitsSize, record, header, (RectangleF)Rectangle2, (RectangleF)Rectangle1, maskedBlt.RasterOperation, maskedBlt.UsageSrc);
  }

  /// <summary>
  /// Builds the source image and an optional mask from their DIB sections, then draws the source
  /// rectangle of the image into the destination rectangle.
  /// </summary>
  private void PlayDrawImage(IntPtr record)
  {
    DrawImageRecord drawImage = (DrawImageRecord)ReadStructure(record, typeof(DrawImageRecord));
    int headerOffset = drawImage.OffBmiSrc;
    headerOffset -= 2 * EmfRecordBase.DwordSize;
    IntPtr header = new IntPtr(record.ToInt64() + headerOffset);
    int bitsOffset = drawImage.OffBitsSrc;
    uint bitsSize = drawImage.CbBitsSrc;
    Bitmap image = null;
    // A zero offset or zero size means the record carries no source bitmap, so image stays null
    // and nothing is drawn.
    if (bitsOffset > 0 && bitsSize > 0U)
      image = CreateBitmapFromDib(bitsOffset, bitsSize, record, header, drawImage.UsageSrc);
    headerOffset = drawImage.OffBmiMask;
    headerOffset -= 2 * EmfRecordBase.DwordSize;
    header = new IntPtr(record.ToInt64() + headerOffset);
    ReadStructure(header, typeof(BitmapHeader));
    bitsOffset = drawImage.OffBitsMask;
    bitsSize = drawImage.CbBitsMask;
    Bitmap mask = null;
    if (bitsOffset > 0 && bitsSize > 0U)
      mask = CreateBitmapFromDib(bitsOffset, bitsSize, record, header, 1);
    Rectangle Rectangle1 = new Rectangle(drawImage.XDest, drawImage.YDest, drawImage.CxDest, drawImage.CyDest);
    Rectangle Rectangle2 = new Rectangle(drawImage.XSrc, drawImage.YSrc, drawImage.CxDest, drawImage.CyDest);
    Rectangle1 = Rectangle.Truncate(LogicalToDeviceRectangle((RectangleF)Rectangle1));
    Rectangle2 = Rectangle.Truncate(LogicalToDeviceRectangle((RectangleF)Rectangle2));
    // For a positive device height, the destination's top and height are added to the handle table
    // as a PointRecord.
    if (Rectangle1.Height > 0)
    {
      Point location = Rectangle1.Location;
      PointRecord pointRecord = new PointRecord((float)location.Y, (float)Rectangle1.Height);
      GetHandleTable().Add(pointRecord);
    }
    // Without an image, a mask that was built is disposed and the method returns without drawing.
    if (image == null)
    {
      mask?.Dispose();
      return;
    }
    // The canvas draws with the buffer's image attributes; both bitmaps are disposed once Draw
    // returns.
    GetCanvas().Draw((Image)image, GetGraphicsBuffer().GetImageAttributes(), (RectangleF)Rectangle1, (RectangleF)Rectangle2, (uint)drawImage.RasterOperation);
    image.Dispose();
    if (mask != null)
      mask.Dispose();
  }

  /// <summary>
  /// Turns the record's LOGFONT into a GDI+ Font, stores a FontHandle for it in the object table at
  /// the record's font index, and keeps the Font in ownedResource for text output.
  /// </summary>
  private void PlaySelectFont(IntPtr record)
  {
    int styleMessageKey = 9;
    SelectFontRecord selectFont = (SelectFontRecord)ReadStructure(record, typeof(SelectFontRecord));
    string strFaceName = TrimFontName(selectFont.LogFont.FaceName);
    float num = selectFont.LogFont.Height;
    // A size of zero or below returns early, leaving the object table and ownedResource unchanged.
    num = ToFontSize(num);
    if (num <= 0f)
      return;
    FontStyle fontStyle_1 = FontStyle.Regular;
    if (selectFont.LogFont.Italic)
      fontStyle_1 |= FontStyle.Italic;
    if (selectFont.LogFont.Underline)
      fontStyle_1 |= FontStyle.Underline;
    if (selectFont.LogFont.StrikeOut)
      fontStyle_1 |= FontStyle.Strikeout;
    // Only weights above 600 give bold, so 600 stays regular and 700 is bold.
    if ((int)selectFont.LogFont.Weight > 600)
      fontStyle_1 |= FontStyle.Bold;
    Font font_1 = null;
    // The Font constructor throws ArgumentException when the family lacks the requested style;
    // only when the message equals the string looked up with styleMessageKey is the font retried
    // as italic, otherwise font_1 stays null.
    try
    {
      font_1 = new Font(strFaceName, num, fontStyle_1);
    }
    catch (ArgumentException ex)
    {
      if (ex.Message == PdfNamedAction.GetString("", styleMessageKey))
        font_1 = new Font(strFaceName, num, FontStyle.Italic);
    }
    // This can store null, in which case PlayExtTextOut falls back to the buffer's font.
    ownedResource = font_1;
    FontHandle fontHandle = new FontHandle(font_1, selectFont.LogFont);
    int int_ = selectFont.FontIndex;
    GetGraphicsBuffer().GetObjectTable().SetObject((object)fontHandle, int_);
  }

  /// <summary>
  /// Reads the text, optional spacing array and options from the record, prepares a StringFormat
  /// from the options, draws the text and records its line bounds.
  /// </summary>
  private void PlayExtTextOut(IntPtr record, bool unicode)
  {
    TextRecord textRecord = (TextRecord)ReadStructure(record, typeof(TextRecord));
    RectangleF rectangleF = BoundsRecord.ToRectangleF(textRecord.Bounds);
    PointF pointF = NativePoint.Convert(textRecord.Text.Reference);
    // A negative reference Y with a non-negative X flips the sign of the buffer's Y origin before
    // the point is mapped.
    if (pointF.Y < 0f && pointF.X >= 0f)
      GetGraphicsBuffer().SetOriginY(-GetGraphicsBuffer().GetOriginY());
    PointF devicePoint = LogicalToDevicePoint(pointF);
    int charCount = textRecord.Text.CharCount;
    int offset = textRecord.Text.StringOffset - 2 * EmfRecordBase.DwordSize;
    IntPtr stringPtr = new IntPtr(record.ToInt64() + offset);
    // Unicode records hold two bytes per character and single-byte records one, so 5 characters
    // need 10 or 5 bytes.
    int byteCount = unicode ? charCount * 2 : charCount;
    byte[] numArray = new byte[byteCount];
    Marshal.Copy(stringPtr, numArray, 0, byteCount);
    int[] Int32s = null;
    float[] numArray1 = null;
    // A DxOffset of zero means no spacing array, so numArray1 stays null when passed to DrawText.
    if (textRecord.Text.DxOffset > 0)
    {
      offset = textRecord.Text.DxOffset - 2 * EmfRecordBase.DwordSize;
      IntPtr dxPtr = new IntPtr(record.ToInt64() + offset);
      Int32s = new int[charCount];
      Marshal.Copy(dxPtr, Int32s, 0, charCount);
      numArray1 = new float[Int32s.Length];
      for (int index = 0; index < numArray1.Length; index++)
        numArray1[index] = LogicalToDeviceWidth((float)Int32s[index]);
    }
    string s1 = string.Empty;
    if (unicode)
      s1 = Encoding.Unicode.GetString(numArray);
    else
      s1 = Encoding.UTF8.GetString(numArray);
    if (s1 == null || s1.Length == 0)
      return;
    Font font_1;
    // The font from the last font selection takes priority over the buffer's current font.
    if (ownedResource == null)
      font_1 = GetGraphicsBuffer().GetFont();
    else
      font_1 = ownedResource;
    FontMetrics fontMetrics = GetFontMetrics(font_1);
    PointF pt = devicePoint;
    // CreateStringFormat may move pt, and the bounds rectangle is then placed at the adjusted
    // point.
    StringFormat stringFormat = CreateStringFormat(s1, fontMetrics, ref pt);
    rectangleF.Location = pt;
    ETO ETO1 = (ETO)textRecord.Text.Options;
    // Without OPAQUE or CLIPPED the text is unbounded, so clipping, wrapping and trimming are all
    // switched off.
    if ((ETO1 & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
    {
      stringFormat.FormatFlags |= StringFormatFlags.NoClip;
      stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
      stringFormat.Trimming = StringTrimming.None;
    }
    else
    {
      stringFormat.FormatFlags &= ~StringFormatFlags.NoClip;
      // OPAQUE fills the bounds with the background colour first so the text is drawn over it.
      if ((ETO1 & ETO.OPAQUE) != 0)
      {
        using (Brush brush = new SolidBrush(GetGraphicsBuffer().GetBackgroundColor()))
        {
          GetCanvas().Draw(brush, new RectangleF[1]
          {
            rectangleF
          });
        }
      }
    }
    // Glyph-index text holds glyph ids, so each character is replaced with the id the font maps it
    // to.
    if ((ETO1 & ETO.GLYPH_INDEX) != 0 && font_1 != null)
      s1 = ToGlyphIndexString(s1, font_1);
    if ((ETO1 & ETO.RTLREADING) != 0)
      stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
    // Whitespace-only text is not drawn, but the StringFormat is still disposed at the end.
    string s3 = s1.Trim();
    if (!string.IsNullOrEmpty(s3))
    {
      DrawText(s1, stringFormat, rectangleF, fontMetrics, numArray1);
      if (rectangleF.Height > 0f)
      {
        PointF location = rectangleF.Location;
        LineBounds lineBounds = new LineBounds(location.Y, rectangleF.Height);
        GetDeviceState().AddLineBounds(lineBounds);
      }
      // In GDI, bit 1 of the text alignment is TA_UPDATECP; when it is set the text is also output
      // through GDI's ExtTextOut on the device context at the record's reference point, and
      // CheckResult receives the returned flag.
      if (((int)GetGraphicsBuffer().GetTextAlign() & 1) > 0)
      {
        offset = textRecord.Text.DxOffset - 2 * EmfRecordBase.DwordSize;
        IntPtr A_0_2 = new IntPtr(record.ToInt64() + offset);
        NativePoint reference = textRecord.Text.Reference;
        bool flag = GdiNative.ExtTextOut(GetGraphicsBuffer().GetDeviceContext(), reference.X, reference.Y, textRecord.Text.Options, ref textRecord.Text.Rectangle, s1, charCount, A_0_2);
        EmfRecordBase.CheckResult(flag);
      }
    }
    stringFormat.Dispose();
  }

  /// <summary>
  /// Builds a bitmap from the record's DIB and stores a TextureBrush over it at the brush index; if
  /// no bitmap is built, that slot is left as it was.
  /// </summary>
  private void PlayPatternBrush(IntPtr record)
  {
    PatternBrushRecord patternBrush = (PatternBrushRecord)ReadStructure(record, typeof(PatternBrushRecord));
    int headerOffset = patternBrush.OffBmi;
    headerOffset -= 2 * EmfRecordBase.DwordSize;
    IntPtr header = new IntPtr(record.ToInt64() + headerOffset);
    ReadStructure(header, typeof(BitmapHeader));
    int bitsOffset = patternBrush.OffBits;
    uint bitsSize = patternBrush.CbBits;
    Bitmap Bitmap1 = CreateBitmapFromDib(bitsOffset, bitsSize, record, header, patternBrush.Usage);
    if (Bitmap1 != null)
    {
      TextureBrush textureBrush1 = new TextureBrush((Image)Bitmap1);
      int brushHandle = patternBrush.BrushIndex;
      GetGraphicsBuffer().GetObjectTable().SetObject((object)textureBrush1, brushHandle);
    }
  }

  /// <summary>
  /// Passes the record's stretch mode straight to the device context.
  /// </summary>
  private void PlaySetStretchMode(IntPtr record)
  {
    ModeRecord modeRecord = (ModeRecord)ReadStructure(record, typeof(ModeRecord));
    GdiNative.SetStretchBltMode(GetGraphicsBuffer().GetDeviceContext(), modeRecord.Mode);
  }

  /// <summary>
  /// Passes the record's layout mode straight to the device context.
  /// </summary>
  private void PlaySetLayout(IntPtr record)
  {
    ModeRecord modeRecord = (ModeRecord)ReadStructure(record, typeof(ModeRecord));
    GdiNative.SetLayout(GetGraphicsBuffer().GetDeviceContext(), modeRecord.Mode);
  }

  /// <summary>
  /// Draws a two-point line whose points are both the record's mapped position, with a pen in the
  /// record's colour.
  /// </summary>
  private void PlayDrawLine(IntPtr record)
  {
    DrawLineRecord drawLine = (DrawLineRecord)ReadStructure(record, typeof(DrawLineRecord));
    // FromWin32 reads the value as a COLORREF, laid out as 0x00BBGGRR.
    Color color1 = ColorTranslator.FromWin32(drawLine.Color);
    PointF pointF = LogicalToDevicePoint(NativePoint.Convert(drawLine.Position));
    PointF[] pointFArray = new PointF[2]
    {
      pointF,
      pointF
    };
    using (Pen pen1 = new Pen(color1))
    {
      GetCanvas().Draw(pen1, pointFArray);
    }
  }

  /// <summary>
  /// Makes the device context's current clip region its meta region through the native call.
  /// </summary>
  private void PlaySetMetaRgn(IntPtr record)
  {
    GdiNative.SetMetaRgn(GetGraphicsBuffer().GetDeviceContext());
  }

  /// <summary>
  /// Builds a Type0 composite font from the given font and maps each character code through its
  /// glyph map, so the result has one glyph id per input character.
  /// </summary>
  private string ToGlyphIndexString(string text, Font font)
  {
    string str = string.Empty;
    CompositeFont compositeFont = new CompositeFont(font, font.Size, CompositeFontType.Type0);
    ((FontBase)compositeFont).Initialize();
    GlyphMap glyphMap = compositeFont.GetGlyphMap();
    for (int index = 0; index < text.Length; index++)
    {
      char ch = text[index];
      GlyphEntry glyphEntry = glyphMap.GetGlyph((int)ch);
      str = str + (char)glyphEntry.GlyphId;
    }
    return str;
  }

  /// <summary>
  /// Cuts a face name at its first '(' and trims it, so "Arial (Western)" becomes "Arial"; a name
  /// without '(' or starting with it is returned unchanged.
  /// </summary>
  private string TrimFontName(string faceName)
  {
    int length = faceName.IndexOf('(');
    if (length > 0)
    {
      faceName = faceName.Substring(0, length);
      faceName = faceName.Trim();
    }
    return faceName;
  }

  private void ScanRecordData(byte[] data, EmfPlusRecordType recordType)
  {
    int index = 0;
    while (index < data.Length)
      index++;
  }

  /// <summary>
  /// Marshals unmanaged memory at source into a boxed value of the given structure type; a null
  /// type throws before any memory is read.
  /// </summary>
  private ValueType ReadStructure(IntPtr source, Type type)
  {
    int messageKey = 3;
    if (type == null)
      throw new ArgumentNullException(PdfNamedAction.GetString("", messageKey));
    return (ValueType)Marshal.PtrToStructure(source, type);
  }

  /// <summary>
  /// Reads the public fields of target one after another from source, moving the pointer by each
  /// field's marshalled size. The last uint read sets the element count for any later array field,
  /// so a uint of 3 followed by an array of 8-byte elements reads 3 elements and moves 24 bytes.
  /// </summary>
  private ValueType ReadFields(IntPtr source, ValueType target)
  {
    // Boxing target once lets each SetValue change the same box, which is returned.
    object valueType = target;
    Type type = target.GetType();
    IntPtr ptr = new IntPtr(source.ToInt64());
    FieldInfo[] fieldInfoArray = type.GetFields();
    uint count = 0U;
    for (int index = 0; index < fieldInfoArray.Length; index++)
    {
      FieldInfo fieldInfo = fieldInfoArray[index];
      Type fieldType = fieldInfo.FieldType;
      if (fieldType.IsArray)
      {
        Type elementType = fieldType.GetElementType();
        int elementSize = Marshal.SizeOf(elementType);
        ArrayList arrayList = new ArrayList();
        for (int item = 0; item < count; item++)
        {
          object element = Marshal.PtrToStructure(ptr, elementType);
          arrayList.Add(element);
          ptr = new IntPtr(ptr.ToInt64() + elementSize);
        }
        Array array = arrayList.ToArray(elementType);
        fieldInfo.SetValue(valueType, (object)array, BindingFlags.Instance, (Binder)null, CultureInfo.InvariantCulture);
      }
      else
      {
        object value = Marshal.PtrToStructure(ptr, fieldType);
        fieldInfo.SetValue(valueType, value, BindingFlags.Public, (Binder)null, CultureInfo.InvariantCulture);
        if (fieldType == typeof(uint))
          count = (uint)value;
        ptr = new IntPtr(ptr.ToInt64() + Marshal.SizeOf(fieldType));
      }
    }
    return (ValueType)valueType;
  }

  /// <summary>
  /// Truncates the point to whole numbers, so (3.9, -2.5) becomes (3, -2), then maps it through
  /// LPtoDP on the buffer's device context; the result has no fraction.
  /// </summary>
  private PointF LogicalToDevicePoint(PointF point)
  {
    Point devicePoint = Point.Truncate(point);
    NativePoint[] nativePoints = new NativePoint[1]
    {
      NativePoint.Convert(devicePoint)
    };
    GdiNative.LPtoDP(GetGraphicsBuffer().GetDeviceContext(), nativePoints, 1);
    devicePoint = NativePoint.ToPoint(nativePoints[0]);
    return (PointF)devicePoint;
  }
}
