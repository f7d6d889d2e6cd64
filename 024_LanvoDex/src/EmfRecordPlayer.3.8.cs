/*
 * Replays metafile records held in native memory by copying each record into a managed structure,
 * turning its offsets and coordinates into pointers and device rectangles, and then drawing
 * through oqh() or calling GDI on the handle from DeviceContext().abqm(). Each Play method takes a
 * pointer to the start of one record and handles it in a single call. Fonts and texture brushes
 * are not drawn; they are stored by object index in DeviceContext().abql(). PlayCreateFont also
 * sets oqu, and PlayExtTextOut uses oqu ahead of the context's font, so a font record must be
 * played before text that uses it.
 */
using System.Drawing;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using LanvoDex.Native;
using System;
using LanvoDex.Graphics;
using LanvoDex.Actions;

internal partial class EmfRecordPlayer : GdiPlayerBase
{
	private void PlayBitBlt(IntPtr recordPtr)
	{
		// In a checked block, any offset or address arithmetic that overflows throws
		// OverflowException instead of wrapping to a wrong pointer.
		checked
		{
			BitBltRecord record = (BitBltRecord)ReadStructure(recordPtr, typeof(BitBltRecord));
			int offset = record.anpz;
			// The offset stored in the record is reduced by twice opw before it is added to the
			// record address. For example, an offset of 100 with opw of 8 points 84 bytes past
			// recordPtr.
			offset -= 2 * opw;
			IntPtr bitsInfoPtr = new IntPtr(recordPtr.ToInt64() + offset);
			ReadStructure(bitsInfoPtr, typeof(BitmapInfoHeader));
			int iUsageSrc = record.anqb;
			uint cbInfo = record.anqc;
			Rectangle destination = new Rectangle(record.anpv, record.anpw, record.anpx, record.anpy);
			Rectangle source = new Rectangle(record.anpt, record.anpu, record.anqf, record.anqg);
			// Both rectangles pass through the same conversion, and Truncate drops fractions
			// toward zero, so 12.9 becomes 12.
			source = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
			destination = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));
			// The colour-usage value and the header size are passed along with both pointers so
			// DrawBitmapRegion can find the bitmap bits relative to the record.
			DrawBitmapRegion(iUsageSrc, cbInfo, recordPtr, bitsInfoPtr, source, destination, (RASTER_CODE)record.anqe, record.anqd);
		}
	}

	private void PlayStretchBlt(IntPtr recordPtr)
	{
		checked
		{
			StretchBltRecord record = (StretchBltRecord)ReadStructure(recordPtr, typeof(StretchBltRecord));
			int offset = record.anqs;
			offset -= 2 * opw;
			IntPtr bitsInfoPtr = new IntPtr(recordPtr.ToInt64() + offset);
			ReadStructure(bitsInfoPtr, typeof(BitmapInfoHeader));
			int iUsageSrc = record.anqu;
			uint cbInfo = record.anqv;
			Rectangle destination = new Rectangle(record.anqn, record.anqo, record.anqk, record.anql);
			// Source and destination take their width and height from the same two fields, so this
			// path copies a region of equal size at both ends.
			Rectangle source = new Rectangle(record.anqi, record.anqj, record.anqk, record.anql);
			source = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
			destination = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));
			DrawBitmapRegion(iUsageSrc, cbInfo, recordPtr, bitsInfoPtr, source, destination, record.anqm, record.anqr);
		}
	}

	private void PlayMaskBlt(IntPtr recordPtr)
	{
		checked
		{
			MaskBltRecord record = (MaskBltRecord)ReadStructure(recordPtr, typeof(MaskBltRecord));
			int offset = record.anrh;
			offset -= 2 * opw;
			IntPtr bitsInfoPtr = new IntPtr(recordPtr.ToInt64() + offset);
			ReadStructure(bitsInfoPtr, typeof(BitmapInfoHeader));
			int iUsageSrc = record.anrj;
			uint cbInfo = record.anrk;
			Rectangle destination = new Rectangle(record.anrc, record.anrd, record.anrl, record.anrm);
			// The source and destination have separate sizes here, unlike the stretch record
			// above.
			Rectangle source = new Rectangle(record.anqx, record.anqy, record.anqz, record.anra);
			source = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
			destination = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));
			DrawBitmapRegion(iUsageSrc, cbInfo, recordPtr, bitsInfoPtr, source, destination, record.anrb, record.anrg);
		}
	}

	private void PlayDrawImage(IntPtr recordPtr)
	{
		Bitmap bitmap = null;
		Bitmap bitmap2 = null;
		DrawImageRecord record = (DrawImageRecord)ReadStructure(recordPtr, typeof(DrawImageRecord));
		IntPtr ptr;
		checked
		{
			int offset = record.anry;
			offset -= 2 * opw;
			ptr = new IntPtr(recordPtr.ToInt64() + offset);
		}
		int offBits = record.ansa;
		uint biSize = record.ansb;
		// A bitmap is built only when both the bits offset and the size are positive. Otherwise
		// bitmap stays null and nothing is drawn from it.
		if (offBits > 0 && biSize > 0)
		{
			bitmap = __n4fc82b26aecb47d2868c4efb(offBits, biSize, recordPtr, ptr, record.anrx);
		}
		checked
		{
			int maskOffset = record.ansf;
			maskOffset -= 2 * opw;
			ptr = new IntPtr(recordPtr.ToInt64() + maskOffset);
		}
		ReadStructure(ptr, typeof(BitmapInfoHeader));
		int maskOffBits = record.ansh;
		uint maskSize = record.ansi;
		if (maskOffBits > 0 && maskSize > 0)
		{
			// The mask is built with a fixed last argument of 1 and is disposed at the end without
			// being drawn.
			bitmap2 = __n4fc82b26aecb47d2868c4efb(maskOffBits, maskSize, recordPtr, ptr, 1);
		}
		// All three rectangles share the width and height anrq and anrr and differ only in their
		// origin.
		Rectangle source = new Rectangle(record.anro, record.anrp, record.anrq, record.anrr);
		Rectangle rectangle = new Rectangle(record.anrt, record.anru, record.anrq, record.anrr);
		Rectangle destination = new Rectangle(record.ansc, record.ansd, record.anrq, record.anrr);
		source = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
		rectangle = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(rectangle));
		destination = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));
		// When the converted source is at least one pixel tall, its vertical span, from Y with
		// length Height, is passed to PaletteTable().ryi.
		if (source.Height > 0)
		{
			Point location = source.Location;
			FloatRange range = new FloatRange((float)location.Y, (float)source.Height);
			PaletteTable().ryi(range);
		}
		if (bitmap != null)
		{
			oqh().vnb((Image)bitmap, DeviceContext().abqq(), (RectangleF)source, (RectangleF)rectangle, (uint)record.anrs);
			// The bitmap is disposed right after the draw call, so vnb must finish with the image
			// before it returns.
			bitmap.Dispose();
		}
		if (bitmap2 != null)
		{
			bitmap2.Dispose();
		}
	}

	private void PlayCreateFont(IntPtr recordPtr)
	{
		FontStyle fontStyle = FontStyle.Regular;
		Font font = null;
		FontRecord record = (FontRecord)ReadStructure(recordPtr, typeof(FontRecord));
		string text = StripArgumentList(record.ansy.answ);
		float fromGdipSize = record.ansy.ansj;
		// The record's size is converted before use. A result of zero or less ends the method, so
		// no font is stored and oqu keeps its old value.
		fromGdipSize = __n4a44dc15364204a80fe80e90(fromGdipSize);
		if (fromGdipSize <= 0f)
		{
			return;
		}
		fontStyle = FontStyle.Regular;
		if (record.ansy.anso)
		{
			fontStyle |= FontStyle.Italic;
		}
		if (record.ansy.ansp)
		{
			fontStyle |= FontStyle.Underline;
		}
		if (record.ansy.ansq)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		// Only weights above 600 become bold, so 700 is bold and 600 stays regular.
		if ((int)record.ansy.ansn > 600)
		{
			fontStyle |= FontStyle.Bold;
		}
		try
		{
			font = new Font(text, fromGdipSize, fontStyle);
		}
		catch (ArgumentException ex)
		{
			// When construction fails, the font is retried as italic only for this one exception
			// message. Any other ArgumentException leaves font null, and that null is still stored
			// below.
			if (ex.Message == PdfNamedAction.b("\u000e=7/9\\m 9=m:5.):9:+3.\u0002\u0014\r%?*3)", 3))
			{
				font = new Font(text, fromGdipSize, FontStyle.Italic);
			}
		}
		// Keeping the font in oqu makes it the one PlayExtTextOut draws with, ahead of the device
		// context's font.
		oqu = font;
		FontState value = new FontState(font, record.ansy);
		int objectIndex = record.ansx;
		// The font and its raw record data are registered under the record's object index, so
		// later records can refer to it by that number.
		DeviceContext().abql().aist(value, objectIndex);
	}

	private void PlayExtTextOut(IntPtr recordPtr, bool unicode)
	{
		TextOutRecord record = (TextOutRecord)ReadStructure(recordPtr, typeof(TextOutRecord));
		RectangleF rectangleF = MetafileHelper.anky(record.ansz);
		PointF point = DevicePoint.anki(record.antd.ante);
		// A negative Y paired with a non-negative X changes the context through abqo, passing the
		// negated value of abre().
		if (point.Y < 0f && point.X >= 0f)
		{
			DeviceContext().abqo(-DeviceContext().abre());
		}
		PointF location = ConvertToDevicePoint(point);
		int length = record.antd.antf;
		byte[] bytes;
		float[] widths = null;
		checked
		{
			int offset = record.antd.antg - 2 * opw;
			IntPtr textPtr = new IntPtr(recordPtr.ToInt64() + offset);
			// Unicode text takes two bytes per character, so a count of 5 copies 10 bytes.
			// Single-byte text is later decoded as UTF-8.
			int byteCount = unicode ? length * 2 : length;
			bytes = new byte[byteCount];
			Marshal.Copy(textPtr, bytes, 0, byteCount);
			if (record.antd.antj > 0)
			{
				offset = record.antd.antj - 2 * opw;
				IntPtr dxPtr = new IntPtr(recordPtr.ToInt64() + offset);
				// One advance is read per character, and each is converted through oqy into a
				// float width for DrawGlyphRun.
				int[] advances = new int[length];
				Marshal.Copy(dxPtr, advances, 0, length);
				widths = new float[advances.Length];
				for (int i = 0; i < advances.Length; i++)
				{
					widths[i] = oqy((float)advances[i]);
				}
			}
		}
		string s = unicode ? Encoding.Unicode.GetString(bytes) : Encoding.UTF8.GetString(bytes);
		// An empty decode returns before any font or string format is created.
		if (string.IsNullOrEmpty(s))
		{
			return;
		}
		Font font;
		if (oqu != null)
		{
			font = oqu;
		}
		else
		{
			font = DeviceContext().abqp();
		}
		FontHandle fontHandle = __n4a44dc15364204a80fe80e90(font);
		PointF origin = location;
		// CreateStringFormat may move origin, and the text rectangle is then placed at that
		// returned origin.
		StringFormat stringFormat2 = CreateStringFormat(s, fontHandle, ref origin);
		rectangleF.Location = origin;
		ETO etoFlags = (ETO)record.antd.anth;
		// With neither OPAQUE nor CLIPPED set, the text may draw outside its rectangle without
		// wrapping or trimming.
		if ((etoFlags & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
		{
			stringFormat2.FormatFlags |= StringFormatFlags.NoClip;
			stringFormat2.FormatFlags |= StringFormatFlags.NoWrap;
			stringFormat2.Trimming = StringTrimming.None;
		}
		else
		{
			MetafileHelper.anky(record.antd.anti);
			stringFormat2.FormatFlags &= ~StringFormatFlags.NoClip;
			if ((etoFlags & ETO.OPAQUE) != 0)
			{
				// OPAQUE fills the text rectangle with the colour from abrb() before the text is
				// drawn over it.
				using (Brush brush = new SolidBrush(DeviceContext().abrb()))
				{
					oqh().vnb(brush, new RectangleF[] { rectangleF });
				}
			}
		}
		if ((etoFlags & ETO.GLYPH_INDEX) != 0 && font != null)
		{
			// With GLYPH_INDEX set, each character is remapped through the font's glyph map before
			// drawing.
			s = EncodeTextForFont(s, font);
		}
		if ((etoFlags & ETO.RTLREADING) != 0)
		{
			stringFormat2.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		string trimmed = s.Trim();
		// Text that is only whitespace is neither drawn nor measured, but the format is still
		// disposed below.
		if (!string.IsNullOrEmpty(trimmed))
		{
			DrawGlyphRun(s, stringFormat2, rectangleF, fontHandle, widths);
			if (rectangleF.Height > 0f)
			{
				PointF boundsLocation = rectangleF.Location;
				ExtentF extent = new ExtentF(boundsLocation.Y, rectangleF.Height);
				// The vertical extent of the drawn text is recorded in ObjectTable() when its
				// height is positive.
				ObjectTable().zjr(extent);
			}
			// When bit 0 of abqy() is set, the text is also sent to the native ExtTextOut on the
			// device handle. The dx pointer is taken from the same advances field used above.
			if (((int)DeviceContext().abqy() & 1) > 0)
			{
				IntPtr spacingPtr;
				checked
				{
					int spacingOffset = record.antd.antj - 2 * opw;
					spacingPtr = new IntPtr(recordPtr.ToInt64() + spacingOffset);
				}
				DevicePoint reference = record.antd.ante;
				bool result = GdiApi.ExtTextOut(DeviceContext().abqm(), reference.ankf, reference.ankg, record.antd.anth, ref record.antd.anti, s, length, spacingPtr);
				GdiPlayerBase.__n4a44dc15364204a80fe80e90(result);
			}
		}
		// The format is disposed only on this path. An early return above happens before it is
		// created.
		stringFormat2.Dispose();
	}

	private void PlayCreateTextureBrush(IntPtr recordPtr)
	{
		TextureBrushRecord record = (TextureBrushRecord)ReadStructure(recordPtr, typeof(TextureBrushRecord));
		IntPtr bitsInfoPtr;
		checked
		{
			int offset = record.antm;
			offset -= 2 * opw;
			bitsInfoPtr = new IntPtr(recordPtr.ToInt64() + offset);
		}
		ReadStructure(bitsInfoPtr, typeof(BitmapInfoHeader));
		int offBits = record.anto;
		uint biSize = record.antp;
		// The bitmap's last argument comes from the record, where PlayDrawImage passes a fixed 1
		// for its mask.
		Bitmap bitmap = __n4fc82b26aecb47d2868c4efb(offBits, biSize, recordPtr, bitsInfoPtr, record.antl);
		if (bitmap != null)
		{
			// A brush is registered only when the bitmap could be built. Otherwise the object
			// index stays unset.
			TextureBrush textureBrush = new TextureBrush((Image)bitmap);
			int objectIndex = record.antk;
			DeviceContext().abql().aist(textureBrush, objectIndex);
		}
	}

	private void PlaySetStretchBltMode(IntPtr recordPtr)
	{
		StretchModeRecord record = (StretchModeRecord)ReadStructure(recordPtr, typeof(StretchModeRecord));
		GdiApi.SetStretchBltMode(DeviceContext().abqm(), record.anks);
	}

	private void PlaySetLayout(IntPtr recordPtr)
	{
		// The layout value is read through the same one-field record structure used for the
		// stretch mode.
		StretchModeRecord record = (StretchModeRecord)ReadStructure(recordPtr, typeof(StretchModeRecord));
		GdiApi.SetLayout(DeviceContext().abqm(), record.anks);
	}

	private void PlayDrawLine(IntPtr recordPtr)
	{
		PenRecord record = (PenRecord)ReadStructure(recordPtr, typeof(PenRecord));
		Color color = ColorTranslator.FromWin32(record.antr);
		PointF point = ConvertToDevicePoint(DevicePoint.anki(record.antq));
		// Both ends of the line are the same converted point taken from antq.
		PointF[] points = new PointF[2] { point, point };
		using (Pen pen = new Pen(color))
		{
			oqh().vnb(pen, points);
		}
	}

	private void PlaySetMetaRgn(IntPtr recordPtr)
	{
		GdiApi.SetMetaRgn(DeviceContext().abqm());
	}

	private string EncodeTextForFont(string text, System.Drawing.Font font)
	{
		CompositeFontBuilder builder = new CompositeFontBuilder(font, font.Size, CompositeFontType.Type0);
		((FontObjectBase)builder).__n19581e27de7ced00ff1ce50b();
		GlyphMap glyphMap = builder.rzm();
		string result = string.Empty;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			// Each character's code is looked up, and the entry's addi value becomes the output
			// character, so the result has the same length as the input.
			GlyphEntry entry = glyphMap.zlp((int)c);
			result = string.Concat(result, (char)entry.addi);
		}
		return result;
	}

	private static string StripArgumentList(string name)
	{
		int index = name.IndexOf('(');
		// A parenthesis at index 0 is left alone. For example, "Arial (Bold)" becomes "Arial", but
		// "(Bold)" is returned unchanged.
		if (index > 0)
		{
			name = name.Substring(0, index).Trim();
		}
		return name;
	}

	private static void ScanRecordBytes(byte[] data, EmfPlusRecordType recordType)
	{
		for (int i = 0; i < data.Length; i++)
		{
		}
	}

	private ValueType ReadStructure(IntPtr ptr, Type type)
	{
		if (type == null)
		{
			// A null type is rejected before any memory is read.
			throw new ArgumentNullException(PdfNamedAction.b("\u0010?7", 8));
		}
		return (ValueType)Marshal.PtrToStructure(ptr, type);
	}

	private ValueType ReadStructureFields(IntPtr ptr, ValueType structure)
	{
		object boxed = structure;
		Type type = structure.GetType();
		IntPtr current = new IntPtr(ptr.ToInt64());
		// Public fields are read back to back from ptr in the order GetFields returns them, with
		// no padding between them.
		FieldInfo[] fields = type.GetFields();
		uint count = 0u;
		checked
		{
			for (int index = 0; index < fields.Length; index++)
			{
				FieldInfo fieldInfo = fields[index];
				Type fieldType = fieldInfo.FieldType;
				if (fieldType.IsArray)
				{
					Type elementType = fieldType.GetElementType();
					int elementSize = Marshal.SizeOf(elementType);
					ArrayList arrayList = new ArrayList();
					// An array field reads as many elements as the last uint field held. For
					// example, a uint of 3 followed by an int array reads 3 ints and moves 12
					// bytes, and with no earlier uint the array is empty.
					for (int i = 0; i < count; i++)
					{
						object element = Marshal.PtrToStructure(current, elementType);
						arrayList.Add(element);
						current = new IntPtr(current.ToInt64() + elementSize);
					}
					Array array = arrayList.ToArray(elementType);
					// SetValue writes into the boxed copy, which is why the boxed object, not the
					// parameter, is returned.
					fieldInfo.SetValue(boxed, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
				}
				else
				{
					object value = Marshal.PtrToStructure(current, fieldType);
					fieldInfo.SetValue(boxed, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
					if (fieldType == typeof(uint))
					{
						count = (uint)value;
					}
					int size = Marshal.SizeOf(fieldType);
					current = new IntPtr(current.ToInt64() + size);
				}
			}
		}
		structure = (ValueType)boxed;
		return structure;
	}

	private PointF ConvertToDevicePoint(System.Drawing.PointF logicalPoint)
	{
		// Coordinates are cut toward zero before conversion, so (3.7, -2.4) becomes (3, -2).
		// LPtoDP then maps the point in place using the device context's current transform.
		Point point = Point.Truncate(logicalPoint);
		DevicePoint[] points = new DevicePoint[1] { DevicePoint.anki(point) };
		GdiApi.LPtoDP(DeviceContext().abqm(), points, 1);
		point = DevicePoint.ankh(points[0]);
		return point;
	}
}
