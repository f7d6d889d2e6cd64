/*
 * Replays drawing records held in unmanaged memory onto a drawing surface. Each handler marshals a
 * fixed record structure from the record pointer, then finds the variable data (bitmap bits, text,
 * spacing arrays) by adding a stored offset, less 2 * MetafileSizes.ots, to that pointer. Logical
 * coordinates go through ToDevicePoint and ToDeviceRect before anything is drawn. RenderTextFont
 * stores its Font in ownedResource, and RenderTextRun uses that font over the device context's
 * one, so font records must be replayed before the text runs that depend on them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Native;

internal partial class GdiCoordinateHelper : MetafileSizes
{
	private void RenderImageRecord(IntPtr record)
	{
		DrawImageRecord imageRecord = (DrawImageRecord)this.ReadStructure(record, typeof(DrawImageRecord));
		// The stored offset counts from a point 2 * ots bytes before the record pointer, so a
		// stored value of 100 puts the bitmap header 100 - 2 * ots bytes past record.
		int offset = imageRecord.apdp - 2 * MetafileSizes.ots;
		IntPtr bits = new IntPtr(record.ToInt64() + (long)offset);
		this.ReadStructure(bits, typeof(BitmapInfo));
		int usage = imageRecord.apdr;
		uint bitsSize = imageRecord.apds;
		Rectangle rectangle = new Rectangle(imageRecord.apdl, imageRecord.apdm, imageRecord.apdn, imageRecord.apdo);
		Rectangle rectangle2 = new Rectangle(imageRecord.apdj, imageRecord.apdk, imageRecord.apdv, imageRecord.apdw);
		// Truncate drops fractions after mapping, so a device edge at 10.9 becomes 10. Source and
		// destination are both reduced this way before DrawImageBlock.
		rectangle2 = Rectangle.Truncate(this.ToDeviceRect(rectangle2));
		rectangle = Rectangle.Truncate(this.ToDeviceRect(rectangle));
		this.DrawImageBlock(usage, bitsSize, record, bits, rectangle2, rectangle, (RASTER_CODE)imageRecord.apdu, imageRecord.apdt);
	}

	private void RenderBitmapRecord(IntPtr record)
	{
		DrawBitmapRecord bitmapRecord = (DrawBitmapRecord)this.ReadStructure(record, typeof(DrawBitmapRecord));
		int offset = bitmapRecord.apei - 2 * MetafileSizes.ots;
		IntPtr bits = new IntPtr(record.ToInt64() + (long)offset);
		this.ReadStructure(bits, typeof(BitmapInfo));
		int usage = bitmapRecord.apek;
		uint bitsSize = bitmapRecord.apel;
		Rectangle rectangle = new Rectangle(bitmapRecord.aped, bitmapRecord.apee, bitmapRecord.apea, bitmapRecord.apeb);
		// Unlike the other image records, source and destination share one width and height (apea,
		// apeb), so this record copies without scaling.
		Rectangle rectangle2 = new Rectangle(bitmapRecord.apdy, bitmapRecord.apdz, bitmapRecord.apea, bitmapRecord.apeb);
		rectangle2 = Rectangle.Truncate(this.ToDeviceRect(rectangle2));
		rectangle = Rectangle.Truncate(this.ToDeviceRect(rectangle));
		this.DrawImageBlock(usage, bitsSize, record, bits, rectangle2, rectangle, bitmapRecord.apec, bitmapRecord.apeh);
	}

	private void RenderImageRect(IntPtr record)
	{
		DrawImageRectRecord rectRecord = (DrawImageRectRecord)this.ReadStructure(record, typeof(DrawImageRectRecord));
		int offset = rectRecord.apex - 2 * MetafileSizes.ots;
		IntPtr bits = new IntPtr(record.ToInt64() + (long)offset);
		this.ReadStructure(bits, typeof(BitmapInfo));
		int usage = rectRecord.apez;
		uint bitsSize = rectRecord.apfa;
		Rectangle rectangle = new Rectangle(rectRecord.apes, rectRecord.apet, rectRecord.apfb, rectRecord.apfc);
		Rectangle rectangle2 = new Rectangle(rectRecord.apen, rectRecord.apeo, rectRecord.apep, rectRecord.apeq);
		rectangle2 = Rectangle.Truncate(this.ToDeviceRect(rectangle2));
		rectangle = Rectangle.Truncate(this.ToDeviceRect(rectangle));
		this.DrawImageBlock(usage, bitsSize, record, bits, rectangle2, rectangle, rectRecord.aper, rectRecord.apew);
	}

	private void RenderRasterImage(IntPtr record)
	{
		DrawRasterRecord rasterRecord = (DrawRasterRecord)this.ReadStructure(record, typeof(DrawRasterRecord));
		int offset = rasterRecord.apfo - 2 * MetafileSizes.ots;
		IntPtr bits = new IntPtr(record.ToInt64() + (long)offset);
		int usage = rasterRecord.apfq;
		uint bitsSize = rasterRecord.apfr;
		Bitmap bitmap = null;
		// A DIB is built only when both usage and size are positive, so a record with no colour
		// bitmap leaves bitmap null and skips drawing it.
		if (usage > 0 && bitsSize > 0U)
		{
			bitmap = this.CreateBitmapFromDib(usage, bitsSize, record, bits, rasterRecord.apfn);
		}
		offset = rasterRecord.apfv - 2 * MetafileSizes.ots;
		bits = new IntPtr(record.ToInt64() + (long)offset);
		this.ReadStructure(bits, typeof(BitmapInfo));
		usage = rasterRecord.apfx;
		bitsSize = rasterRecord.apfy;
		Bitmap mask = null;
		if (usage > 0 && bitsSize > 0U)
		{
			// The second DIB comes from its own offset and size fields and is always built with 1
			// in place of apfn.
			mask = this.CreateBitmapFromDib(usage, bitsSize, record, bits, 1);
		}
		Rectangle rectangle = new Rectangle(rasterRecord.apfe, rasterRecord.apff, rasterRecord.apfg, rasterRecord.apfh);
		Rectangle rectangle2 = new Rectangle(rasterRecord.apfj, rasterRecord.apfk, rasterRecord.apfg, rasterRecord.apfh);
		rectangle = Rectangle.Truncate(this.ToDeviceRect(rectangle));
		rectangle2 = Rectangle.Truncate(this.ToDeviceRect(rectangle2));
		// The vertical extent goes to the brush only for a positive height, so zero-height or
		// flipped rectangles are not reported.
		if (rectangle.Height > 0)
		{
			Point point = rectangle.Location;
			VerticalRange range = new VerticalRange((float)point.Y, (float)rectangle.Height);
			this.Brush().sex(range);
		}
		if (bitmap != null)
		{
			this.oud().wau(bitmap, this.DeviceContext().acmx(), rectangle, rectangle2, (uint)rasterRecord.apfi);
			// The bitmap exists only for this call and is disposed straight after drawing. The
			// mask is disposed without being drawn.
			bitmap.Dispose();
		}
		if (mask != null)
		{
			mask.Dispose();
		}
	}

	private void RenderTextFont(IntPtr record)
	{
		TextRecord2 textRecord = (TextRecord2)this.ReadStructure(record, typeof(TextRecord2));
		string fontName = this.StripArgumentList(textRecord.apgo.apgm);
		float emsize = textRecord.apgo.apfz;
		// The font height is turned into an absolute horizontal length. A zero or negative result
		// returns before any font is made, so ownedResource keeps the previous font.
		emsize = this.AbsoluteLengthX(emsize);
		if (emsize <= 0f)
		{
			return;
		}
		FontStyle fontStyle = FontStyle.Regular;
		if (textRecord.apgo.apge)
		{
			fontStyle |= FontStyle.Italic;
		}
		if (textRecord.apgo.apgf)
		{
			fontStyle |= FontStyle.Underline;
		}
		if (textRecord.apgo.apgg)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		// Only weights above 600 count as bold: 700 sets Bold and 600 does not.
		if ((int)textRecord.apgo.apgd > 600)
		{
			fontStyle |= FontStyle.Bold;
		}
		Font font = null;
		try
		{
			font = new Font(fontName, emsize, fontStyle);
		}
		catch (ArgumentException ex)
		{
			// Only an ArgumentException carrying this message is retried in italic. Any other
			// ArgumentException leaves font null, and that null still reaches ownedResource and
			// the holder.
			if (ex.Message == LanvoDex.Actions.PdfNamedAction.b("", 1))
			{
				font = new Font(fontName, emsize, FontStyle.Italic);
			}
		}
		// Replaces whatever earlier font record set, so later text runs pick up this font until
		// another font record arrives.
		this.ownedResource = font;
		FontHolder holder = new FontHolder(font, textRecord.apgo);
		int id = textRecord.apgn;
		this.DeviceContext().acms().ajyt(holder, id);
	}

	private void RenderTextRun(IntPtr record, bool unicode)
	{
		TextDrawRecord textRecord = (TextDrawRecord)this.ReadStructure(record, typeof(TextDrawRecord));
		RectangleF rectangleF = ImageConverter.aoyo(textRecord.apgp);
		PointF reference = NativePoint.aoxy(textRecord.apgt.apgu);
		// A reference point with negative Y and non-negative X makes the device context take the
		// negation of its acnl value through acmv before the point is mapped.
		if (reference.Y < 0f && reference.X >= 0f)
		{
			this.DeviceContext().acmv(-this.DeviceContext().acnl());
		}
		PointF pt = this.ToDevicePoint(reference);
		int charCount = textRecord.apgt.apgv;
		int offset = textRecord.apgt.apgw - 2 * MetafileSizes.ots;
		IntPtr textPointer = new IntPtr(record.ToInt64() + (long)offset);
		// Wide text takes two bytes per character, so 5 characters copy 10 bytes. Single-byte text
		// copies 5.
		int byteCount = unicode ? charCount * 2 : charCount;
		byte[] bytes = new byte[byteCount];
		Marshal.Copy(textPointer, bytes, 0, byteCount);
		int[] spacing = null;
		float[] advances = null;
		// A spacing offset of zero means no per-character advances. Otherwise one int per
		// character is read and each is scaled to a device width.
		if (textRecord.apgt.apgz > 0)
		{
			offset = textRecord.apgt.apgz - 2 * MetafileSizes.ots;
			IntPtr spacingPointer = new IntPtr(record.ToInt64() + (long)offset);
			spacing = new int[charCount];
			Marshal.Copy(spacingPointer, spacing, 0, charCount);
			int count = spacing.Length;
			advances = new float[count];
			for (int i = 0; i < count; i++)
			{
				advances[i] = this.LogicalToDeviceDeltaX((float)spacing[i]);
			}
		}
		string text = string.Empty;
		if (unicode)
		{
			text = Encoding.Unicode.GetString(bytes);
		}
		else
		{
			text = Encoding.UTF8.GetString(bytes);
		}
		// Empty text returns before any StringFormat is created, so nothing is left to dispose.
		if (text == null || text.Length == 0)
		{
			return;
		}
		Font font;
		if (this.ownedResource == null)
		{
			font = this.DeviceContext().acmw();
		}
		else
		{
			font = this.ownedResource;
		}
		NativeFontHandle fontHandle = this.CreateFontHandle(font);
		PointF location = pt;
		// location is passed by ref, so CreateStringFormat can move the draw origin, and the
		// drawing rectangle is then shifted to match.
		StringFormat stringFormat = this.CreateStringFormat(text, fontHandle, ref location);
		rectangleF.Location = location;
		ETO etoOptions = (ETO)textRecord.apgt.apgx;
		// Opaque or clipped output lets GDI+ clip to the layout rectangle. Opaque output also
		// fills that rectangle with a solid brush in the acni colour before the text is drawn.
		if ((etoOptions & (ETO.OPAQUE | ETO.CLIPPED)) != 0)
		{
			ImageConverter.aoyo(textRecord.apgt.apgy);
			stringFormat.FormatFlags &= ~StringFormatFlags.NoClip;
			if ((etoOptions & ETO.OPAQUE) != 0)
			{
				Brush solidBrush = new SolidBrush(this.DeviceContext().acni());
				try
				{
					this.oud().wau(solidBrush, new RectangleF[]
					{
						rectangleF
					});
				}
				finally
				{
					if (solidBrush != null)
					{
						solidBrush.Dispose();
					}
				}
			}
		}
		else
		{
			// Without clipping or opaque fill, the text is drawn unclipped on one line and never
			// trimmed.
			stringFormat.FormatFlags |= StringFormatFlags.NoClip;
			stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
			stringFormat.Trimming = StringTrimming.None;
		}
		// With GLYPH_INDEX set, the characters are glyph ids, so MapGlyphs turns them back into
		// characters through the font's metrics.
		if ((etoOptions & ETO.GLYPH_INDEX) != 0 && font != null)
		{
			text = this.MapGlyphs(text, font);
		}
		if ((etoOptions & ETO.RTLREADING) != 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		string trimmed = text.Trim();
		// Whitespace-only runs are not drawn, but the StringFormat is still disposed below.
		if (!string.IsNullOrEmpty(trimmed))
		{
			this.DrawAlignedString(text, stringFormat, rectangleF, fontHandle, advances);
			if (rectangleF.Height > 0f)
			{
				PointF rectLocation = rectangleF.Location;
				LineRange range = new LineRange(rectLocation.Y, rectangleF.Height);
				this.Pen().aaff(range);
			}
			// When bit 1 of acnf is set, the run is also sent to the native DC through ExtTextOut.
			// It uses the record's own logical origin, option flags and spacing pointer, not the
			// mapped values.
			if (((int)this.DeviceContext().acnf() & 1) > 0)
			{
				offset = textRecord.apgt.apgz - 2 * MetafileSizes.ots;
				IntPtr spacingPointer = new IntPtr(record.ToInt64() + (long)offset);
				NativePoint origin = textRecord.apgt.apgu;
				bool result = GdiNative.ExtTextOut(this.DeviceContext().acmt(), origin.aoxv, origin.aoxw, textRecord.apgt.apgx, ref textRecord.apgt.apgy, text, charCount, spacingPointer);
				MetafileSizes.__n4a44dc15364204a80fe80e90(result);
			}
		}
		stringFormat.Dispose();
	}

	private void RenderTextureBrush(IntPtr record)
	{
		BrushRecord brushRecord = (BrushRecord)this.ReadStructure(record, typeof(BrushRecord));
		int offset = brushRecord.aphc - 2 * MetafileSizes.ots;
		IntPtr bits = new IntPtr(record.ToInt64() + (long)offset);
		this.ReadStructure(bits, typeof(BitmapInfo));
		int usage = brushRecord.aphe;
		uint bitsSize = brushRecord.aphf;
		// A null bitmap means no brush is registered under this id.
		Bitmap image = this.CreateBitmapFromDib(usage, bitsSize, record, bits, brushRecord.aphb);
		if (image == null)
		{
			return;
		}
		TextureBrush textureBrush = new TextureBrush(image);
		int id = brushRecord.apha;
		this.DeviceContext().acms().ajyt(textureBrush, id);
	}

	private void SetStretchMode(IntPtr record)
	{
		LayoutRecord layoutRecord = (LayoutRecord)this.ReadStructure(record, typeof(LayoutRecord));
		GdiNative.SetStretchBltMode(this.DeviceContext().acmt(), layoutRecord.aoyi);
	}

	private void ApplyLayout(IntPtr record)
	{
		LayoutRecord layoutRecord = (LayoutRecord)this.ReadStructure(record, typeof(LayoutRecord));
		GdiNative.SetLayout(this.DeviceContext().acmt(), layoutRecord.aoyi);
	}

	private void DrawPenLine(IntPtr record)
	{
		PenRecord penRecord = (PenRecord)this.ReadStructure(record, typeof(PenRecord));
		Color value = ColorTranslator.FromWin32(penRecord.aphh);
		PointF pointF = this.ToDevicePoint(NativePoint.aoxy(penRecord.aphg));
		// Both points are the same device point, so the pen call gets a zero-length line at that
		// one spot.
		PointF[] points = new PointF[]
		{
			pointF,
			pointF
		};
		Pen pen = new Pen(value);
		try
		{
			this.oud().wau(pen, points);
		}
		finally
		{
			if (pen != null)
			{
				pen.Dispose();
			}
		}
	}

	private void ApplyMetaRegion(IntPtr record)
	{
		// The record's contents are not read. Only the native call on the current DC matters.
		GdiNative.SetMetaRgn(this.DeviceContext().acmt());
	}

	private string MapGlyphs(string value, Font font)
	{
		PdfFontWrapper fontWrapper = new PdfFontWrapper(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
		((PdfFontBase2)fontWrapper).__n19581e27de7ced00ff1ce50b();
		FontMetricsSource metrics = fontWrapper.sgb();
		string text = string.Empty;
		string source = value;
		for (int i = 0; i < source.Length; i++)
		{
			char codepoint = source[i];
			// Each character code is looked up on its own and replaced by the aedj value of its
			// entry, so the output has the same length as the input.
			GlyphEntry glyph = metrics.aahd((int)codepoint);
			text = text + (char)glyph.aedj;
		}
		return text;
	}

	private string StripArgumentList(string value)
	{
		// Drops a parenthesised suffix, so "Name (Extra)" becomes "Name". A '(' at index 0, or no
		// '(' at all, returns the value unchanged and untrimmed.
		int index = value.IndexOf('(');
		if (index > 0)
		{
			value = value.Substring(0, index);
			value = value.Trim();
		}
		return value;
	}

	private void ReadByteArray(byte[] data, EmfPlusRecordType recordType)
	{
	}

	private ValueType ReadStructure(IntPtr pointer, Type structureType)
	{
		if (structureType == null)
		{
			// A null type is rejected before marshalling. The structure comes back boxed, and
			// callers cast it.
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		return (ValueType)Marshal.PtrToStructure(pointer, structureType);
	}

	private ValueType ReadStructureFields(IntPtr pointer, ValueType target)
	{
		// Fields are set on this boxed copy, because SetValue on the unboxed struct would change
		// only a temporary. The box is what gets returned.
		object obj = target;
		Type type = target.GetType();
		IntPtr start = new IntPtr(pointer.ToInt64());
		FieldInfo[] fields = type.GetFields();
		uint count = 0U;
		int fieldCount = fields.Length;
		// Fields are read one after another from memory in the order reflection returns them, and
		// each read moves the cursor forward by the field's marshalled size.
		for (int index = 0; index < fieldCount; index++)
		{
			FieldInfo fieldInfo = fields[index];
			Type fieldType = fieldInfo.FieldType;
			if (fieldType.IsArray)
			{
				Type elementType = fieldType.GetElementType();
				int elementSize = Marshal.SizeOf(elementType);
				ArrayList arrayList = new ArrayList();
				// An array field takes its element count from the most recent uint field, so an
				// array that comes before any uint gets zero elements. Example: a uint of 3
				// followed by an array of 8-byte elements reads 3 items and moves the cursor 24
				// bytes.
				for (int j = 0; j < (long)((ulong)count); j++)
				{
					object item = Marshal.PtrToStructure(start, elementType);
					arrayList.Add(item);
					start = new IntPtr(start.ToInt64() + (long)elementSize);
				}
				Array array = arrayList.ToArray(elementType);
				fieldInfo.SetValue(obj, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
			}
			else
			{
				object value = Marshal.PtrToStructure(start, fieldType);
				fieldInfo.SetValue(obj, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
				if (fieldType == typeof(uint))
				{
					count = (uint)value;
				}
				int size = Marshal.SizeOf(fieldType);
				start = new IntPtr(start.ToInt64() + (long)size);
			}
		}
		target = (ValueType)obj;
		return target;
	}

	private PointF ToDevicePoint(PointF value)
	{
		// The point is cut to whole logical units before LPtoDP, so 3.7 becomes 3.
		Point point = Point.Truncate(value);
		NativePoint[] pts = new NativePoint[]
		{
			NativePoint.aoxy(point)
		};
		GdiNative.LPtoDP(this.DeviceContext().acmt(), pts, 1);
		point = NativePoint.aoxx(pts[0]);
		return point;
	}

	public RectangleF ToDeviceRect(RectangleF value)
	{
		RectangleF result = RectangleF.Empty;
		// Only the corner is mapped as a point. Width and height are scaled as deltas, so the
		// viewport origin does not shift the size.
		result.Location = this.ToDevicePoint(value.Location);
		result.Width = this.LogicalToDeviceDeltaX(value.Width);
		result.Height = this.LogicalToDeviceDeltaY(value.Height);
		return result;
	}
}
