using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Text;
using System.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Drawing.Imaging;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class EmfPlayer : ByteSizes
{

    // handles font creation and stores the font in the object table
    private void CreateFontRecord(IntPtr record)
    {
        FontStyle style = FontStyle.Regular;
        Font font = null;

        spr2496 fontRecord = (spr2496)ReadStructure(record, typeof(spr2496));
        string faceName = TrimFontName(fontRecord.acqe.acqc);
        float size = fontRecord.acqe.acpp;
        size = __n5feceb66ffc86f38d952786c(size);
        if (size <= 0)
        {
            return;
        }
        if (fontRecord.acqe.acpv)
        {
            style |= FontStyle.Underline;
        }
        if ((int)fontRecord.acqe.acpt > 600)
        {
            style |= FontStyle.Bold;
        }
        if (fontRecord.acqe.acpw)
        {
            style |= FontStyle.Strikeout;
        }
        if (fontRecord.acqe.acpu)
        {
            style |= FontStyle.Italic;
        }

        try
        {
            font = new Font(faceName, size, style);
        }
        catch (ArgumentException ex)
        {
            if (ex.Message == PdfNamedAction.b("", 17))
            {
                font = new Font(faceName, size, FontStyle.Italic);
            }
        }

        joe = font;
        GdiObjectReference fontReference = new GdiObjectReference(font, fontRecord.acqe);
        int handleIndex = fontRecord.acqd;
        this.GetDeviceContext().swd().yrj(fontReference, handleIndex);
    }

    /// <summary>
    /// handles text drawing
    /// </summary>
    /// <param name="record"></param>
    /// <param name="isExtTextOut"></param>
    private void PlayTextOut(IntPtr record, bool isExtTextOut)
    {
        //create data structure
        spr88 textRecord = (spr88)ReadStructure(record, typeof(spr88));
        RectangleF bounds = RectangleCodec.acie(textRecord.acqf);
        PointF reference = IntPoint.acho(textRecord.acqj.acqk);

        if (reference.Y < 0 && reference.X >= 0)
        {
            this.GetDeviceContext().swg(-this.GetDeviceContext().sww());
        }

        PointF location = LogicalToDevicePoint(reference);
        int charCount = textRecord.acqj.acql;
        int offset = textRecord.acqj.acqm - 2 * jnf;
        IntPtr textPointer = new IntPtr(record.ToInt64() + offset);

        int byteCount;
        if (isExtTextOut)
            byteCount = charCount * 2;
        else
            byteCount = charCount;
        byte[] textBytes = new byte[byteCount];
        Marshal.Copy(textPointer, textBytes, 0, byteCount);
        int[] spacing = null;
        float[] widths = null;

        if (textRecord.acqj.acqp > 0)
        {
            offset = textRecord.acqj.acqp - 2 * jnf;
            IntPtr spacingPointer = new IntPtr(record.ToInt64() + offset);
            spacing = new int[charCount];
            Marshal.Copy(spacingPointer, spacing, 0, charCount);
            int spacingCount = spacing.Length;
            widths = new float[spacingCount];
            for (int index = 0; index < spacingCount; index++)
                widths[index] = LogicalToDeviceLengthX((float)spacing[index]);
        }

        string text = string.Empty;
        //passed text is in Unicode format for EMREXTTEXTOUTW records
        if (isExtTextOut)
            text = Encoding.Unicode.GetString(textBytes);
        else
            text = Encoding.UTF8.GetString(textBytes);

        if (text == null || text.Length == 0)
            return;

        Font font;
        if (joe == null)
        {
            font = this.GetDeviceContext().swh();
        }
        else
        {
            font = joe;
        }

        FontHandle fontHandle = __n5feceb66ffc86f38d952786c(font);
        PointF textLocation = location;
        StringFormat format = __n5feceb66ffc86f38d952786c(text, fontHandle, ref textLocation);
        bounds.Location = textLocation;
        ETO options = (ETO)textRecord.acqj.acqn;

        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }
        else
        {
            //clip text to the text rect passed as a parameter
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            if ((options & ETO.OPAQUE) != 0)
            {
                //rectangle - BG colour
                Brush brush = new SolidBrush(this.GetDeviceContext().swt());
                try
                {
                    this.jnq().odt(brush, new RectangleF[] { bounds });
                }
                finally
                {
                    if (brush != null)
                        brush.Dispose();
                }
            }
        }

        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            // drawing glyph indices, map them back to characters
            text = this.MapGlyphText(text, font);
        }
        if ((options & ETO.RTLREADING) != 0)
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

        string trimmedText = text.Trim();
        if (!string.IsNullOrEmpty(trimmedText))
        {
            __n5feceb66ffc86f38d952786c(text, format, bounds, fontHandle, widths);
            if (bounds.Height > 0)
            {
                PointF boundsLocation = bounds.Location;
                spr1957 extent = new spr1957(boundsLocation.Y, bounds.Height);
                this.GetPenHolder().qvm(extent);
            }
            if (((int)this.GetDeviceContext().swq() & 1) > 0)
            {
                offset = textRecord.acqj.acqp - 2 * jnf;
                IntPtr dxPointer = new IntPtr(record.ToInt64() + offset);
                IntPoint referencePoint = textRecord.acqj.acqk;
                bool result = GdiFunctions.ExtTextOut(this.GetDeviceContext().swe(), referencePoint.achl, referencePoint.achm, textRecord.acqj.acqn, ref textRecord.acqj.acqo, text, charCount, dxPointer);
                jnr(result);
            }
        }

        format.Dispose();
    }

    // creates a pattern brush from the record's bitmap
    // and stores it in the object table
    private void DrawBitmapRecord(IntPtr record)
    {
        //create data structure
        belsarel61 brushRecord = (belsarel61)ReadStructure(record, typeof(belsarel61));
        int offset = brushRecord.acqs;
        offset -= 2 * jnf;
        IntPtr bitmapInfo = new IntPtr(record.ToInt64() + offset);

        Bitmap bitmap = CreateBitmapFromDib(brushRecord.acqu, brushRecord.acqv, record, bitmapInfo, brushRecord.acqr);

        if (bitmap != null)
        {
            TextureBrush textureBrush = new TextureBrush(bitmap);
            int handleIndex = brushRecord.acqq;
            this.GetDeviceContext().swd().yrj(textureBrush, handleIndex);
        }
    }

    // handles SetStretchBltMode
    // Sets the bitmap stretching mode in the specified device context.
    private void SetStretchMode(IntPtr record)
    {
        SingleValueRecord modeRecord = (SingleValueRecord)ReadStructure(record, typeof(SingleValueRecord));
        GdiFunctions.SetStretchBltMode(this.GetDeviceContext().swe(), modeRecord.achy);
        return;
    }

    // handles SetLayout
    // Sets the layout for GDI calls.
    private void SetLayoutMode(IntPtr record)
    {
        // read record data
        SingleValueRecord layoutRecord = (SingleValueRecord)ReadStructure(record, typeof(SingleValueRecord));
        // set layout for the device context - 0 is LTR, 1 is RTL
        GdiFunctions.SetLayout(this.GetDeviceContext().swe(), layoutRecord.achy);
        return;
    }

    // draws a single point in the colour given by the record
    private void DrawLineRecord(IntPtr record)
    {
        //create data structure
        spr2412 pixelRecord = (spr2412)ReadStructure(record, typeof(spr2412));
        Color color = ColorTranslator.FromWin32(pixelRecord.acqx);
        PointF point = LogicalToDevicePoint(IntPoint.acho(pixelRecord.acqw));
        PointF[] points = new PointF[] { point, point };

        Pen pen = new Pen(color);
        try
        {
            this.jnq().odt(pen, points);
        }
        finally
        {
            if (pen != null)
                pen.Dispose();
        }
    }

    private void SetMetaRegion(IntPtr record)
    {
        GdiFunctions.SetMetaRgn(this.GetDeviceContext().swe());
    }

    // maps glyph indices back to characters using the font's cmap
    private string MapGlyphText(string text, Font font)
    {
        spr1925 pdfFont = new spr1925(font, font.Size, CompositeFontType.Type0);
        ((spr696)pdfFont).__n4b227777d4dd1fc61c6f884f();
        spr795 cmap = pdfFont.lil();
        string result = string.Empty;

        string source = text;
        for (int index = 0; index < source.Length; index++)
        {
            char character = source[index];
            spr1150 glyph = cmap.qwx((int)character);
            result += (char)glyph.txy;
        }
        return result;
    }

    // handles string trimming
    private string TrimFontName(string name)
    {
        int bracketIndex = name.IndexOf('(');
        if (bracketIndex > 0)
        {
            name = name.Substring(0, bracketIndex);
            name = name.Trim();
        }
        return name;
    }

    // walks the record bytes; a hook for inspecting records while debugging
    private void InspectRecordBytes(byte[] data, EmfPlusRecordType recordType)
    {
        for (int index = 0; index < data.Length; index++)
        {
        }
    }


    /// <summary>
    /// cast pointer to structure
    /// </summary>
    /// <param name="pointer"></param>
    /// <param name="structureType"></param>
    /// <returns></returns>
    private ValueType ReadStructure(IntPtr pointer, Type structureType)
    {
        if (structureType == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 17));

        return (ValueType)Marshal.PtrToStructure(pointer, structureType);
    }

    /// <summary>
    /// cast pointer to structure, reading array fields whose length
    /// is given by the preceding uint field
    /// </summary>
    /// <param name="pointer"></param>
    /// <param name="structure"></param>
    /// <returns></returns>
    private ValueType ReadStructureFields(IntPtr pointer, ValueType structure)
    {
        //box the structure so we can change the values
        object boxed = structure;
        //to get a FieldInfo instance
        Type structureType = structure.GetType();
        //retrieve the desired structure from the pointer
        IntPtr current = new IntPtr(pointer.ToInt64());
        //element count of the next array field
        uint count = 0;
        //structure fields array
        FieldInfo[] fields = structureType.GetFields();
        //holds the intermediate structure
        object element;

        for (int fieldIndex = 0; fieldIndex < fields.Length; fieldIndex++)
        {
            //get field info
            FieldInfo field = fields[fieldIndex];
            //get type
            Type fieldType = field.FieldType;

            //find out whether the current member is an array
            //otherwise marshalling will not be correct
            if (fieldType.IsArray)
            {
                //get the array element type
                Type elementType = fieldType.GetElementType();
                //get its size
                int elementSize = Marshal.SizeOf(elementType);
                //create our array with each element being of that type
                ArrayList elements = new ArrayList();
                //goes over the pointer and populates our array
                //with matching structures
                for (int elementIndex = 0; elementIndex < count; elementIndex++)
                {
                    //cast pointer to structure
                    element = Marshal.PtrToStructure(current, elementType);
                    //add structure to the array
                    elements.Add(element);
                    //increment pointer by structure size
                    current = new IntPtr(current.ToInt64() + elementSize);
                }
                //convert ArrayList to real array
                Array values = elements.ToArray(elementType);

                //finally set the new value in the structure
                field.SetValue(boxed, values, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
                //proceed to next member
                continue;
            }

            object value = Marshal.PtrToStructure(current, fieldType);

            field.SetValue(boxed, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
            if (fieldType == typeof(uint))
                count = (uint)value;
            //increment pointer by size of previous field
            int size = Marshal.SizeOf(fieldType);
            current = new IntPtr(current.ToInt64() + size);
        }
        structure = (ValueType)boxed;
        return structure;
    }

    /// <summary>
    /// transform point function
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    private PointF LogicalToDevicePoint(PointF point)
    {
        System.Drawing.Point devicePoint = System.Drawing.Point.Truncate(point);
        IntPoint[] points = new IntPoint[] { IntPoint.acho(devicePoint) };
        GdiFunctions.LPtoDP(this.GetDeviceContext().swe(), points, 1);
        devicePoint = IntPoint.achn(points[0]);
        return devicePoint;
    }

    public RectangleF LogicalToDeviceRect(RectangleF rect)
    {
        RectangleF result = RectangleF.Empty;

        result.Location = this.LogicalToDevicePoint(rect.Location);
        result.Width = this.LogicalToDeviceLengthX(rect.Width);
        result.Height = this.LogicalToDeviceLengthY(rect.Height);

        return result;
    }

    /// <summary>
    /// transform X only
    /// </summary>
    /// <param name="units"></param>
    /// <returns></returns>
    private float LogicalToDeviceX(float units)
    {
        Point point = new System.Drawing.Point((int)units, (int)units);
        IntPoint[] points = new IntPoint[] { IntPoint.acho(point) };
        GdiFunctions.LPtoDP(this.GetDeviceContext().swe(), points, 1);
        point = IntPoint.achn(points[0]);
        return point.X;
    }

    /// <summary>
    /// transform Y only
    /// </summary>
    /// <param name="units"></param>
    /// <returns></returns>
    private float LogicalToDeviceY(float units)
    {
        Point point = new System.Drawing.Point((int)units, (int)units);
        IntPoint[] points = new IntPoint[] { IntPoint.acho(point) };
        GdiFunctions.LPtoDP(this.GetDeviceContext().swe(), points, 1);
        point = IntPoint.achn(points[0]);
        return point.Y;
    }


    /// <summary>
    /// units (horizontal)
    /// </summary>
    /// <param name="units"></param>
    /// <returns></returns>
    private float LogicalToDeviceLengthX(float units)
    {
        PointF point = new PointF(units, units);
        PointF transformed = LogicalToDevicePoint(point);
        PointF origin = LogicalToDevicePoint(PointF.Empty);
        float length = transformed.X - origin.X;//possible negative value
        return length;
    }

    //units (vertical)
    private float LogicalToDeviceLengthY(float units)
    {
        PointF point = new PointF(units, units);
        PointF transformed = LogicalToDevicePoint(point);
        PointF origin = LogicalToDevicePoint(PointF.Empty);
        float length = transformed.Y - origin.Y;
        return length;
    }

    private PointF DeviceToLogicalPoint(PointF point)
    {
        System.Drawing.Point logicalPoint = System.Drawing.Point.Truncate(point);
        IntPoint[] points = new IntPoint[] { IntPoint.acho(logicalPoint) };
        GdiFunctions.DPtoLP(this.GetDeviceContext().swe(), points, 1);
        logicalPoint = IntPoint.achn(points[0]);
        return logicalPoint;
    }

    private float DeviceToLogicalLengthX(float units)
    {
        PointF point = new PointF(units, units);
        PointF transformed = this.DeviceToLogicalPoint(point);
        PointF origin = this.DeviceToLogicalPoint(PointF.Empty);
        float length = transformed.X - origin.X;
        return length;
    }

    private float DeviceToLogicalLengthY(float units)
    {
        PointF point = new PointF(units, units);
        PointF transformed = this.DeviceToLogicalPoint(point);
        PointF origin = this.DeviceToLogicalPoint(PointF.Empty);
        float length = transformed.Y - origin.Y;
        return length;
    }

    private System.Drawing.RectangleF DeviceToLogicalRect(System.Drawing.RectangleF rect)
    {
        System.Drawing.RectangleF result = System.Drawing.RectangleF.Empty;

        result.Location = this.DeviceToLogicalPoint(rect.Location);
        result.Width = this.DeviceToLogicalLengthX(rect.Width);
        result.Height = this.DeviceToLogicalLengthY(rect.Height);

        return result;
    }

    /// <summary>
    /// extract RectL from passed record array.
    /// </summary>
    /// <param name="dataBuffer"></param>
    /// <param name="position"></param>
    private RectangleCodec ReadRectangle(byte[] dataBuffer, ref int position)
    {
        //check not null
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 1));


        int step = jnf;
        int left = BitConverter.ToInt32(dataBuffer, position); position += step;
        int top = BitConverter.ToInt32(dataBuffer, position); position += step;
        int right = BitConverter.ToInt32(dataBuffer, position); position += step;
        int bottom = BitConverter.ToInt32(dataBuffer, position); position += step;

        //create rect
        RectangleCodec rect = new RectangleCodec(left, top, right, bottom);
        return rect;
    }


    /// <summary>
    /// extract array from passed record array
    /// </summary>
    /// <param name="dataBuffer"></param>
    /// <param name="length"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    private int[] ReadInt32Array(byte[] dataBuffer, int length, ref int position)
    {
        //check not null necessary for data
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 1));


        int[] values = new int[length];
        for (int index = 0; index < length; index++)
        {
            int value = BitConverter.ToInt32(dataBuffer, position); position += jnf;
            values[index] = value;
        }
        return values;
    }

    /// <summary>
    /// Extracts points from passed record byte array
    /// </summary>
    /// <param name="dataBuffer"></param>
    /// <param name="count"></param>
    /// <param name="position"></param>
    /// <param name="shortValues"></param>
    /// <returns></returns>
    private Point[] ReadPoints(byte[] dataBuffer, int count, ref int position, bool shortValues)
    {

        //check not null necessary for data
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 1));


        Point[] points = new Point[count];
        //go over each
        for (int index = 0; index < count; index++)
        {
            int x = this.__n5feceb66ffc86f38d952786c(dataBuffer, ref position, shortValues);
            int y = this.__n5feceb66ffc86f38d952786c(dataBuffer, ref position, shortValues);
            //create point
            Point point = new Point(x, y);

            if (!shortValues)
            {
                points[index] = Point.Truncate(this.LogicalToDevicePoint(point));
                continue;
            }
            if (GetDeviceContext().swj().Width > 1 && count > 1360)
            {
                points[index] = Point.Truncate(this.LogicalToDevicePoint(point));
                continue;
            }
            points[index] = Point.Truncate(point);

        }
        return points;
    }



}
