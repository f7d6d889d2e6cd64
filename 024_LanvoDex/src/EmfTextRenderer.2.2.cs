/*
 * Replays GDI metafile records onto a canvas and provides the coordinate conversions that replay
 * relies on. Each Play method marshals a record struct from the native pointer A_0 with
 * ReadStructure. It then either forwards a setting to the canvas device context (aazm) through
 * GdiNative, or builds a font or brush and stores it in the canvas object table (aazl().ahwa) at
 * the index the record gives. PlayCreateFont leaves its font in `resource`, and PlayExtTextOut
 * draws text with that font. Offsets stored inside records are applied to A_0 after subtracting 2
 * * oks, so the offsets count from a point 2 * oks bytes before A_0. The byte-array readers at the
 * end all advance a shared ref cursor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

internal partial class EmfTextRenderer : GraphicsStateBase
{
    #region Method 1
    /// <summary>
    /// Builds a font from the record's nested amsb data and registers it at index amsa. It also
    /// keeps the font in `resource`, where later text records pick it up.
    /// </summary>
    private void PlayCreateFont(System.IntPtr A_0)
    {
        System.Type type = typeof(FontRecordData);
        FontRecordData val = (FontRecordData)this.ReadStructure(A_0, type);
        // The face name is cut at its first '(' by GetFamilyName before the font is constructed.
        string familyName = this.GetFamilyName(val.amsb.amrz);
        float emSize = val.amsb.amrm;
        // A scaled size of zero or less ends the record before `resource` or the object table is
        // touched.
        emSize = this.GetScaledAbsolute(emSize);
        if (emSize <= 0f)
        {
            return;
        }
        System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
        if (val.amsb.amrr)
        {
            fontStyle |= System.Drawing.FontStyle.Italic;
        }
        if (val.amsb.amrs)
        {
            fontStyle |= System.Drawing.FontStyle.Underline;
        }
        if (val.amsb.amrt)
        {
            fontStyle |= System.Drawing.FontStyle.Strikeout;
        }
        // Weight counts as bold only above 600, so 700 gives Bold while 600 stays Regular.
        if (val.amsb.amrq > 600)
        {
            fontStyle |= System.Drawing.FontStyle.Bold;
        }
        System.Drawing.Font font = null;
        // The constructor throws ArgumentException when the family cannot satisfy the request. On
        // one specific message it retries with Italic alone; any other message leaves font null.
        try
        {
            font = new System.Drawing.Font(familyName, emSize, fontStyle);
        }
        catch (System.ArgumentException ex)
        {
            if (ex.Message == LanvoDex.Actions.PdfNamedAction.b("", 0))
            {
                font = new System.Drawing.Font(familyName, emSize, System.Drawing.FontStyle.Italic);
            }
        }
        // This is set even when font is null, which makes PlayExtTextOut fall back to the canvas
        // default font.
        this.resource = font;
        ManagedFont spr = new ManagedFont(font, val.amsb);
        int num = val.amsa;
        this.Canvas().aazl().ahwa(spr, num);
    }
    #endregion
    #region Method 2
    /// <summary>
    /// Draws one text record. When A_1 is true the string is read as UTF-16 with two bytes per
    /// character; otherwise one byte per character is decoded as UTF-8.
    /// </summary>
    private void PlayExtTextOut(System.IntPtr A_0, bool A_1)
    {
        System.Type type = typeof(TextRecord);
        TextRecord val = (TextRecord)this.ReadStructure(A_0, type);
        System.Drawing.RectangleF rectangleF = BoundsConverter.amkb(val.amsc);
        System.Drawing.PointF reference = DevicePoint.amjl(val.amsg.amsh);
        // A negative Y with a non-negative X triggers a call to aazo with the negated abae value
        // before the point is mapped to device space.
        if (reference.Y < 0f && reference.X >= 0f)
        {
            this.Canvas().aazo(-this.Canvas().abae());
        }
        System.Drawing.PointF location = this.LogicalToDevice(reference);
        int num = val.amsg.amsi;
        // Offset amsj locates the string relative to A_0 after removing 2 * oks. amsi is the
        // character count, so 5 wide characters copy 10 bytes.
        int offset = val.amsg.amsj - 2 * GraphicsStateBase.oks;
        System.IntPtr textPtr = new System.IntPtr(A_0.ToInt64() + offset);
        int byteCount = A_1 ? num * 2 : num;
        byte[] array = new byte[byteCount];
        System.Runtime.InteropServices.Marshal.Copy(textPtr, array, 0, byteCount);
        int[] array2 = null;
        float[] array3 = null;
        // A spacing array exists only when its offset amsm is positive. It holds one int per
        // character, each converted to a device width; otherwise array3 stays null when passed to
        // DrawStringWithFormat.
        if (val.amsg.amsm > 0)
        {
            offset = val.amsg.amsm - 2 * GraphicsStateBase.oks;
            System.IntPtr spacingPtr = new System.IntPtr(A_0.ToInt64() + offset);
            array2 = new int[num];
            System.Runtime.InteropServices.Marshal.Copy(spacingPtr, array2, 0, num);
            int count = array2.Length;
            array3 = new float[count];
            for (int num2 = 0; num2 < count; num2++)
            {
                array3[num2] = this.ScaleWidthToDevice((float)array2[num2]);
            }
        }
        string text = string.Empty;
        if (A_1)
        {
            text = System.Text.Encoding.Unicode.GetString(array);
        }
        else
        {
            text = System.Text.Encoding.UTF8.GetString(array);
        }
        // Empty decoded text returns before any font handle or StringFormat is created.
        if (text == null || text.Length == 0)
        {
            return;
        }
        System.Drawing.Font font;
        if (this.resource == null)
        {
            font = this.Canvas().aazp();
        }
        else
        {
            font = this.resource;
        }
        FontHandle spr = this.CreateFontHandle(font);
        System.Drawing.PointF textLocation = location;
        // CreateTextFormat may move textLocation through the ref argument. The drawing rectangle
        // takes that adjusted origin instead of the location from amsc.
        System.Drawing.StringFormat stringFormat = this.CreateTextFormat(text, spr, ref textLocation);
        rectangleF.Location = textLocation;
        LanvoDex.Native.ETO eto = (LanvoDex.Native.ETO)val.amsg.amsk;
        // With neither OPAQUE nor CLIPPED set, the text is laid out unclipped, unwrapped and
        // untrimmed. Otherwise clipping stays on, and OPAQUE fills the rectangle with the abab
        // colour first so the text lands on top.
        if ((eto & (LanvoDex.Native.ETO.OPAQUE | LanvoDex.Native.ETO.CLIPPED)) == 0)
        {
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;
            stringFormat.Trimming = System.Drawing.StringTrimming.None;
        }
        else
        {
            BoundsConverter.amkb(val.amsg.amsl);
            stringFormat.FormatFlags &= ~System.Drawing.StringFormatFlags.NoClip;
            if ((eto & LanvoDex.Native.ETO.OPAQUE) != 0)
            {
                using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(this.Canvas().abab()))
                {
                    this.old().vbr(brush, new System.Drawing.RectangleF[] { rectangleF });
                }
            }
        }
        // With GLYPH_INDEX set, each char holds a glyph id, which is mapped back to a character
        // through the font's glyph table.
        if ((eto & LanvoDex.Native.ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = this.MapTextToGlyphs(text, font);
        }
        if ((eto & LanvoDex.Native.ETO.RTLREADING) != 0)
        {
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }
        // Whitespace-only text is not drawn, yet the untrimmed text is what gets drawn.
        string a_ = text.Trim();
        if (!string.IsNullOrEmpty(a_))
        {
            this.DrawStringWithFormat(text, stringFormat, rectangleF, spr, array3);
            // A positive rectangle height records a LineSegment spanning the top Y and that height
            // with the current pen.
            if (rectangleF.Height > 0f)
            {
                System.Drawing.PointF lineLocation = rectangleF.Location;
                LineSegment segment = new LineSegment(lineLocation.Y, rectangleF.Height);
                this.CurrentPen().ytb(segment);
            }
            // When bit 0 of aazy is set, the record is also passed to native ExtTextOut. It uses
            // the record's logical origin, flags, rectangle and the pointer at the amsm offset,
            // and the success flag goes to the base helper.
            if (((int)this.Canvas().aazy() & 1) > 0)
            {
                offset = val.amsg.amsm - 2 * GraphicsStateBase.oks;
                System.IntPtr spacing = new System.IntPtr(A_0.ToInt64() + offset);
                DevicePoint origin = val.amsg.amsh;
                bool succeeded = GdiNative.ExtTextOut(this.Canvas().aazm(), origin.amji, origin.amjj, val.amsg.amsk, ref val.amsg.amsl, text, num, spacing);
                GraphicsStateBase.__n4a44dc15364204a80fe80e90(succeeded);
            }
        }
        // Disposing here covers every path that created the format, because the only early return
        // comes before CreateTextFormat.
        stringFormat.Dispose();
    }
    #endregion
    #region Method 3
    /// <summary>
    /// Turns a device-independent bitmap record into a TextureBrush stored at index amsn. The
    /// bitmap info pointer is found at offset amsp, corrected by 2 * oks like other record offsets.
    /// </summary>
    private void PlayCreateDibPatternBrush(System.IntPtr A_0)
    {
        System.Type type = typeof(BitmapRecord);
        BitmapRecord @struct = (BitmapRecord)this.ReadStructure(A_0, type);
        int offset = @struct.amsp;
        offset -= 2 * GraphicsStateBase.oks;
        System.IntPtr bitmapInfoPtr = new System.IntPtr(A_0.ToInt64() + offset);
        int num = @struct.amsr;
        uint value = @struct.amss;
        System.Drawing.Bitmap bitmap = this.CreateBitmapFromDib(num, value, A_0, bitmapInfoPtr, @struct.amso);
        // When CreateBitmapFromDib returns null, nothing is stored at the index.
        if (bitmap != null)
        {
            System.Drawing.TextureBrush brush = new System.Drawing.TextureBrush(bitmap);
            int index = @struct.amsn;
            this.Canvas().aazl().ahwa(brush, index);
        }
    }
    #endregion
    #region Method 4
    /// <summary>
    /// Passes the record's mode value amjv straight to SetStretchBltMode on the canvas device
    /// context.
    /// </summary>
    private void PlaySetStretchBltMode(System.IntPtr A_0)
    {
        System.Type type = typeof(DeviceModeRecord);
        DeviceModeRecord @struct = (DeviceModeRecord)this.ReadStructure(A_0, type);
        GdiNative.SetStretchBltMode(this.Canvas().aazm(), @struct.amjv);
    }
    #endregion
    #region Method 5
    /// <summary>
    /// Passes amjv to SetLayout on the canvas device context, reusing the same record layout as the
    /// stretch mode.
    /// </summary>
    private void PlaySetLayout(System.IntPtr A_0)
    {
        System.Type type = typeof(DeviceModeRecord);
        DeviceModeRecord @struct = (DeviceModeRecord)this.ReadStructure(A_0, type);
        GdiNative.SetLayout(this.Canvas().aazm(), @struct.amjv);
    }
    #endregion
    #region Method 6
    /// <summary>
    /// Draws one pixel as a polyline whose two points coincide. The colour is read from a Win32
    /// COLORREF and the point is mapped to device space.
    /// </summary>
    private void PlaySetPixel(System.IntPtr A_0)
    {
        System.Type type = typeof(PenRecord);
        PenRecord @struct = (PenRecord)this.ReadStructure(A_0, type);
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(@struct.amsu);
        System.Drawing.PointF pointF = this.LogicalToDevice(DevicePoint.amjl(@struct.amst));
        System.Drawing.PointF[] array = new System.Drawing.PointF[]
        {
            pointF,
            pointF
        };
        using (System.Drawing.Pen pen = new System.Drawing.Pen(color))
        {
            this.old().vbr(pen, array);
        }
    }
    #endregion
    #region Method 7
    /// <summary>
    /// Has no record fields to read; it only calls SetMetaRgn on the canvas device context.
    /// </summary>
    private void PlaySetMetaRgn(System.IntPtr A_0)
    {
        GdiNative.SetMetaRgn(this.Canvas().aazm());
    }
    #endregion
    #region Method 8
    /// <summary>
    /// Builds a Type0 composite font for A_1, runs its setup call, and then looks each char up in
    /// the glyph table by numeric value. The acil value of each entry is appended as a char, so
    /// "ABC" yields three lookups and three characters.
    /// </summary>
    private string MapTextToGlyphs(string A_0, System.Drawing.Font A_1)
    {
        CompositeFontBuilder spr = new CompositeFontBuilder(A_1, A_1.Size, LanvoDex.Graphics.CompositeFontType.Type0);
        ((FontBuilderBase)spr).__n19581e27de7ced00ff1ce50b();
        GlyphTable val = spr.roz();
        string text = string.Empty;
        for (int i = 0; i < A_0.Length; i++)
        {
            char id = A_0[i];
            GlyphEntry raw = val.yut((int)id);
            text += (char)raw.acil;
        }
        return text;
    }
    #endregion
    #region Method 9
    /// <summary>
    /// Drops a parenthesised suffix, so "Arial (Bold)" becomes "Arial". A '(' at position 0 is kept
    /// because only positive indexes cut, and a null name throws NullReferenceException.
    /// </summary>
    private string GetFamilyName(string a_)
    {
        int num = a_.IndexOf('(');
        if (num > 0)
        {
            a_ = a_.Substring(0, num);
            a_ = a_.Trim();
        }
        return a_;
    }
    #endregion
    #region Method 10
    private void SkipRecordData(byte[] A_0, System.Drawing.Imaging.EmfPlusRecordType A_1)
    {
        for (int num = 0; num < A_0.Length; num++)
        {
        }
    }
    #endregion
    #region Method 11
    /// <summary>
    /// Throws on a null type; otherwise it returns a boxed copy of the struct marshalled from
    /// memory at A_0.
    /// </summary>
    private System.ValueType ReadStructure(System.IntPtr A_0, System.Type A_1)
    {
        if (A_1 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        return (System.ValueType)Marshal.PtrToStructure(A_0, A_1);
    }
    #endregion
    #region Method 12
    /// <summary>
    /// Fills A_1's public fields in the order GetFields returns them, reading each from a cursor
    /// that advances by the marshalled size of the field. The last uint read sets the element count
    /// for the next array field. For example, a uint of 3 followed by an int[] reads three ints,
    /// while an array field with no earlier uint gets zero elements.
    /// </summary>
    private System.ValueType ReadStructureFields(System.IntPtr A_0, System.ValueType A_1)
    {
        object obj = A_1;
        System.Type type = A_1.GetType();
        System.IntPtr pointer = new System.IntPtr(A_0.ToInt64());
        System.Reflection.FieldInfo[] array = type.GetFields();
        uint count = 0u;
        for (int i = 0; i < array.Length; i++)
        {
            System.Reflection.FieldInfo fieldInfo = array[i];
            System.Type fieldType = fieldInfo.FieldType;
            if (fieldType.IsArray)
            {
                System.Type elementType = fieldType.GetElementType();
                int num = Marshal.SizeOf(elementType);
                System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
                for (int num2 = 0; num2 < count; num2++)
                {
                    object item = Marshal.PtrToStructure(pointer, elementType);
                    arrayList.Add(item);
                    pointer = new System.IntPtr(pointer.ToInt64() + num);
                }
                System.Array values = arrayList.ToArray(elementType);
                fieldInfo.SetValue(obj, values, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
            }
            else
            {
                object value = Marshal.PtrToStructure(pointer, fieldType);
                fieldInfo.SetValue(obj, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
                if (fieldType == typeof(uint))
                {
                    count = (uint)value;
                }
                int num = Marshal.SizeOf(fieldType);
                pointer = new System.IntPtr(pointer.ToInt64() + num);
            }
        }
        return (System.ValueType)obj;
    }
    #endregion
    #region Method 13
    /// <summary>
    /// Truncates to whole logical units, so 10.7 becomes 10, and maps one point through LPtoDP on
    /// the canvas device context.
    /// </summary>
    private System.Drawing.PointF LogicalToDevice(System.Drawing.PointF A_0)
    {
        System.Drawing.Point point = Point.Truncate(A_0);
        DevicePoint[] array = new DevicePoint[]
        {
            DevicePoint.amjl(point)
        };
        GdiNative.LPtoDP(this.Canvas().aazm(), array, 1);
        point = DevicePoint.amjk(array[0]);
        return (System.Drawing.PointF)point;
    }
    #endregion
    #region Method 14
    /// <summary>
    /// Maps the location as a point, but converts the width and height as scaled differences, so
    /// the mapping's offset does not enter the size.
    /// </summary>
    public System.Drawing.RectangleF ToDeviceRectangle(System.Drawing.RectangleF A_0)
    {
        System.Drawing.RectangleF empty = RectangleF.Empty;
        empty.Location = this.LogicalToDevice(A_0.Location);
        empty.Width = this.ScaleWidthToDevice(A_0.Width);
        empty.Height = this.ScaleHeightToDevice(A_0.Height);
        return empty;
    }
    #endregion
    #region Method 15
    /// <summary>
    /// Both coordinates receive the same value; only X of the mapped point is returned.
    /// </summary>
    private float LogicalToDeviceX(float A_0)
    {
        System.Drawing.Point point = new System.Drawing.Point((int)A_0, (int)A_0);
        DevicePoint[] array = new DevicePoint[]
        {
            DevicePoint.amjl(point)
        };
        GdiNative.LPtoDP(this.Canvas().aazm(), array, 1);
        point = DevicePoint.amjk(array[0]);
        return (float)point.X;
    }
    #endregion
    #region Method 16
    /// <summary>
    /// Mirrors LogicalToDeviceX but returns the mapped Y.
    /// </summary>
    private float LogicalToDeviceY(float A_0)
    {
        System.Drawing.Point point = new System.Drawing.Point((int)A_0, (int)A_0);
        DevicePoint[] array = new DevicePoint[]
        {
            DevicePoint.amjl(point)
        };
        GdiNative.LPtoDP(this.Canvas().aazm(), array, 1);
        point = DevicePoint.amjk(array[0]);
        return (float)point.Y;
    }
    #endregion
    #region Method 17
    /// <summary>
    /// Maps (w,w) and the origin and returns the X difference, which cancels translation. With
    /// scale 2 and offset 100, w = 5 gives 110 - 100 = 10, and a flipped axis gives a negative
    /// width.
    /// </summary>
    private float ScaleWidthToDevice(float A_0)
    {
        System.Drawing.PointF pointF = new System.Drawing.PointF(A_0, A_0);
        System.Drawing.PointF pointF2 = this.LogicalToDevice(pointF);
        System.Drawing.PointF pointF3 = this.LogicalToDevice(PointF.Empty);
        float result = pointF2.X - pointF3.X;
        return result;
    }
    #endregion
    #region Method 18
    /// <summary>
    /// Returns the same difference as ScaleWidthToDevice but along Y.
    /// </summary>
    private float ScaleHeightToDevice(float A_0)
    {
        System.Drawing.PointF pointF = new System.Drawing.PointF(A_0, A_0);
        System.Drawing.PointF pointF2 = this.LogicalToDevice(pointF);
        System.Drawing.PointF pointF3 = this.LogicalToDevice(PointF.Empty);
        float result = pointF2.Y - pointF3.Y;
        return result;
    }
    #endregion
    #region Method 19
    /// <summary>
    /// Is the inverse of LogicalToDevice through DPtoLP and also truncates its input first.
    /// </summary>
    private System.Drawing.PointF DeviceToLogical(System.Drawing.PointF A_0)
    {
        System.Drawing.Point point = Point.Truncate(A_0);
        DevicePoint[] array = new DevicePoint[]
        {
            DevicePoint.amjl(point)
        };
        GdiNative.DPtoLP(this.Canvas().aazm(), array, 1);
        point = DevicePoint.amjk(array[0]);
        return (System.Drawing.PointF)point;
    }
    #endregion
    #region Method 20
    /// <summary>
    /// Converts a device width to logical units as the X difference between (w,w) and the origin
    /// mapped through DeviceToLogical.
    /// </summary>
    private float ScaleWidthToLogical(float A_0)
    {
        System.Drawing.PointF pointF = new System.Drawing.PointF(A_0, A_0);
        System.Drawing.PointF pointF2 = this.DeviceToLogical(pointF);
        System.Drawing.PointF pointF3 = this.DeviceToLogical(PointF.Empty);
        float result = pointF2.X - pointF3.X;
        return result;
    }
    #endregion
    #region Method 21
    /// <summary>
    /// Converts a device height to logical units the same way, using the Y difference.
    /// </summary>
    private float ScaleHeightToLogical(float A_0)
    {
        System.Drawing.PointF pointF = new System.Drawing.PointF(A_0, A_0);
        System.Drawing.PointF pointF2 = this.DeviceToLogical(pointF);
        System.Drawing.PointF pointF3 = this.DeviceToLogical(PointF.Empty);
        float result = pointF2.Y - pointF3.Y;
        return result;
    }
    #endregion
    #region Method 22
    /// <summary>
    /// Is the inverse of ToDeviceRectangle, built from DeviceToLogical and the two logical scale
    /// helpers.
    /// </summary>
    private System.Drawing.RectangleF ToLogicalRectangle(System.Drawing.RectangleF A_0)
    {
        System.Drawing.RectangleF empty = RectangleF.Empty;
        empty.Location = this.DeviceToLogical(A_0.Location);
        empty.Width = this.ScaleWidthToLogical(A_0.Width);
        empty.Height = this.ScaleHeightToLogical(A_0.Height);
        return empty;
    }
    #endregion
    #region Method 23
    /// <summary>
    /// Reads four consecutive Int32 values at the cursor and advances it by oks after each one. The
    /// values go to BoundsConverter in their read order.
    /// </summary>
    private BoundsConverter ReadBounds(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        int num = GraphicsStateBase.oks;
        int num2 = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + num;
        int num3 = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + num;
        int num4 = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + num;
        int num5 = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + num;
        BoundsConverter result = new BoundsConverter(num2, num3, num4, num5);
        return result;
    }
    #endregion
    #region Method 24
    /// <summary>
    /// Reads A_1 Int32 values and advances the cursor by oks for each. A count of zero returns an
    /// empty array and leaves the cursor unchanged, and BitConverter throws if the data runs past
    /// the end.
    /// </summary>
    private int[] ReadInt32Array(byte[] A_0, int A_1, ref int A_2)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        int[] array = new int[A_1];
        for (int num = 0; num < A_1; num++)
        {
            int num2 = BitConverter.ToInt32(A_0, A_2);
            A_2 += GraphicsStateBase.oks;
            array[num] = num2;
        }
        return array;
    }
    #endregion
    #region Method 25
    /// <summary>
    /// Reads A_1 x,y pairs, taking 32-bit coordinates when A_3 is true. 16-bit points are always
    /// mapped to device space. 32-bit points are mapped only when aazr is wider than 1 and there
    /// are more than 1360 points, so 1361 points are mapped and 1360 are kept as read.
    /// </summary>
    private System.Drawing.Point[] ReadPoints(byte[] A_0, int A_1, ref int A_2, bool A_3)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        System.Drawing.Point[] array = new System.Drawing.Point[A_1];
        for (int i = 0; i < A_1; i++)
        {
            int x = this.ReadCoordinate(A_0, ref A_2, A_3);
            int y = this.ReadCoordinate(A_0, ref A_2, A_3);
            System.Drawing.Point point = new System.Drawing.Point(x, y);
            if (!A_3)
            {
                array[i] = Point.Truncate(this.LogicalToDevice(point));
            }
            else if (this.Canvas().aazr().Width > 1f && A_1 > 1360)
            {
                array[i] = Point.Truncate(this.LogicalToDevice(point));
            }
            else
            {
                array[i] = point;
            }
        }
        return array;
    }
    #endregion
    #region Method 26
    /// <summary>
    /// Returns one coordinate, sign-extending 16-bit values through ToInt16. It advances the cursor
    /// by oks for 32-bit reads or okt for 16-bit reads.
    /// </summary>
    private int ReadCoordinate(byte[] A_0, ref int A_1, bool A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        int value;
        if (A_2)
        {
            value = BitConverter.ToInt32(A_0, A_1);
        }
        else
        {
            value = BitConverter.ToInt16(A_0, A_1);
        }
        int result = value;
        A_1 += (A_2 ? GraphicsStateBase.oks : GraphicsStateBase.okt);
        return result;
    }
    #endregion
}
