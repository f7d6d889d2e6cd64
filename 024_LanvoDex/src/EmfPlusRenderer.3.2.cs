/*
 * Replays individual bitmap, text, font, brush and device-state records from a metafile onto the
 * current drawing target. Each Play method marshals its fixed record structure from the record
 * pointer with ReadStructure, then finds any bitmap or string data at offsets stored in that
 * structure. Coordinates go through TransformPoint and TransformRect, which read from the device
 * context returned by pja().acct(). The font and pattern-brush records store objects into the
 * pja().accs() table by index. PlayExtTextOutRecord later draws with the font kept in piz, so the
 * create-font record has to be played before the text that uses it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class EmfPlusRenderer : RenderContextBase
{
	private void PlayBitBltRecord(IntPtr record)
	{
		// The stored bits offset is reduced by twice RenderContextBase.phz before it is added to
		// the record pointer; the other bitmap methods in this class adjust their offsets the same
		// way. Both rectangles are transformed and then truncated to whole pixels before DrawImage
		// gets the raster code and the last structure field.
		BitmapRecord bitmapRecord = (BitmapRecord)ReadStructure(record, typeof(BitmapRecord));
		int offset = bitmapRecord.anqt;
		offset -= 2 * RenderContextBase.phz;
		IntPtr bitsInfo = new IntPtr(record.ToInt64() + (long)offset);
		int infoSize = bitmapRecord.anqv;
		uint dataSize = bitmapRecord.anqw;
		Rectangle source = new Rectangle(bitmapRecord.anqp, bitmapRecord.anqq, bitmapRecord.anqr, bitmapRecord.anqs);
		Rectangle destination = new Rectangle(bitmapRecord.anqn, bitmapRecord.anqo, bitmapRecord.anqz, bitmapRecord.anra);
		destination = Rectangle.Truncate(TransformRect(destination));
		source = Rectangle.Truncate(TransformRect(source));
		DrawImage(infoSize, dataSize, record, bitsInfo, destination, source, (RASTER_CODE)bitmapRecord.anqy, bitmapRecord.anqx);
	}

	private void PlayGlyphBitmapRecord(IntPtr record)
	{
		GlyphBitmapRecord bitmapRecord = (GlyphBitmapRecord)ReadStructure(record, typeof(GlyphBitmapRecord));
		int offset = bitmapRecord.anrm;
		offset -= 2 * RenderContextBase.phz;
		IntPtr bitsInfo = new IntPtr(record.ToInt64() + (long)offset);
		int infoSize = bitmapRecord.anro;
		uint dataSize = bitmapRecord.anrp;
		// Source and destination share the width anre and the Height field, so only their
		// positions differ before the transform.
		Rectangle source = new Rectangle(bitmapRecord.Stride, bitmapRecord.anri, bitmapRecord.anre, bitmapRecord.Height);
		Rectangle destination = new Rectangle(bitmapRecord.anrc, bitmapRecord.anrd, bitmapRecord.anre, bitmapRecord.Height);
		destination = Rectangle.Truncate(TransformRect(destination));
		source = Rectangle.Truncate(TransformRect(source));
		DrawImage(infoSize, dataSize, record, bitsInfo, destination, source, bitmapRecord.anrg, bitmapRecord.anrl);
	}

	private void PlayRasterRecord(IntPtr record)
	{
		RasterRecord rasterRecord = (RasterRecord)ReadStructure(record, typeof(RasterRecord));
		int offset = rasterRecord.ansb;
		offset -= 2 * RenderContextBase.phz;
		IntPtr bitsInfo = new IntPtr(record.ToInt64() + (long)offset);
		int infoSize = rasterRecord.ansd;
		uint dataSize = rasterRecord.anse;
		Rectangle source = new Rectangle(rasterRecord.anrw, rasterRecord.anrx, rasterRecord.ansf, rasterRecord.ansg);
		Rectangle destination = new Rectangle(rasterRecord.anrr, rasterRecord.anrs, rasterRecord.anrt, rasterRecord.anru);
		destination = Rectangle.Truncate(TransformRect(destination));
		source = Rectangle.Truncate(TransformRect(source));
		DrawImage(infoSize, dataSize, record, bitsInfo, destination, source, rasterRecord.anrv, rasterRecord.ansa);
	}

	private void PlayMaskedBitmapRecord(IntPtr record)
	{
		// The record carries two bitmap blocks, an image and a mask, each with its own offset and
		// sizes. A block is turned into a Bitmap only when both its info size and data size are
		// positive, so a zero in either leaves that bitmap null and nothing is drawn for it.
		GlyphBitmapInfo info = (GlyphBitmapInfo)ReadStructure(record, typeof(GlyphBitmapInfo));
		int offset = info.anss;
		offset -= 2 * RenderContextBase.phz;
		IntPtr bitsInfo = new IntPtr(record.ToInt64() + (long)offset);
		int infoSize = info.ansu;
		uint dataSize = info.ansv;
		Bitmap bitmap = null;
		if (infoSize > 0 && dataSize > 0U)
		{
			bitmap = __n4fc82b26aecb47d2868c4efb(infoSize, dataSize, record, bitsInfo, info.ansr);
		}
		offset = info.ansz;
		offset -= 2 * RenderContextBase.phz;
		bitsInfo = new IntPtr(record.ToInt64() + (long)offset);
		infoSize = info.antb;
		dataSize = info.antc;
		Bitmap mask = null;
		if (infoSize > 0 && dataSize > 0U)
		{
			mask = __n4fc82b26aecb47d2868c4efb(infoSize, dataSize, record, bitsInfo, 1);
		}
		Rectangle destination = new Rectangle(info.ansi, info.Y, info.ansk, info.ansl);
		Rectangle source = new Rectangle(info.ansn, info.anso, info.ansk, info.ansl);
		destination = Rectangle.Truncate(TransformRect(destination));
		source = Rectangle.Truncate(TransformRect(source));
		// A band from the destination's Y and height is passed to sps only when the transformed
		// height is positive.
		if (destination.Height > 0)
		{
			Point location = destination.Location;
			FloatRect bounds = new FloatRect((float)location.Y, (float)destination.Height);
			this.pjc().sps(bounds);
		}
		if (bitmap != null)
		{
			// The bitmap is disposed right after it is drawn, so wdv must finish with it during
			// the call.
			this.pil().wdv(bitmap, this.pja().accx(), destination, source, (uint)info.ansm);
			bitmap.Dispose();
		}
		if (mask != null)
		{
			mask.Dispose();
		}
	}

	private void PlayCreateFontRecord(IntPtr record)
	{
		FontStyle fontStyle;
		Font font = null;
		FontRecord fontRecord = (FontRecord)ReadStructure(record, typeof(FontRecord));
		// Builds a GDI+ Font from the logical-font fields and stores it both as the current font
		// in piz and, wrapped with the raw fields, in the object table at the record's index. A
		// non-positive converted size returns early, so neither piz nor the table entry is
		// changed.
		string faceName = TrimFaceName(fontRecord.ants.antq);
		float fontSize = fontRecord.ants.antd;
		fontSize = __n4a44dc15364204a80fe80e90(fontSize);
		if (fontSize <= 0f)
		{
			return;
		}
		fontStyle = FontStyle.Regular;
		if (fontRecord.ants.anti)
		{
			fontStyle |= FontStyle.Italic;
		}
		if (fontRecord.ants.antj)
		{
			fontStyle |= FontStyle.Underline;
		}
		if (fontRecord.ants.antk)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		// Only weights above 600 become bold, so 700 is bold while 600 stays regular.
		if ((int)fontRecord.ants.anth > 600)
		{
			fontStyle |= FontStyle.Bold;
		}
		try
		{
			font = new Font(faceName, fontSize, fontStyle);
		}
		catch (ArgumentException ex)
		{
			// When the constructor rejects the face, the font is retried as italic only if the
			// exception message matches one specific text; otherwise font stays null and a null
			// font is still stored below.
			if (ex.Message == LanvoDex.Actions.PdfNamedAction.b("dlfCEb9Ce4+2845GGGFFAD9396C=:EI=GA;@BEG88A6@GIH;<BCE?;7898:@<KIE6GGIED8IE6IGGFGHA88H?6=93;78;?8;NN;68@H7878:;;>=EH?E77E68:6/;9?;=@DFI3IBB896:HBB896@88=8=>1:8D9<EA8B67/8::76CF5>>:3;;<8@7DA3953:48;>;;:H6C=7:/637=??:66E8?9F:;4?E:=8D/98?F:=;;18@76?:9F>BB/7,:,E;:8GIA%)))49G/EEHGI:E=:/E=BC=GCE?8?>3=3%(EH$5/E:;F8,FIB;C:EG0GE<5/B/;D=BCGH7<5-HA:>9:;8G1D+88():=89?<E898HE4HGG5;;:E8?E:>/=EHGA+)9=(,=;698=*GBH(8G;+:6EB6-GGI38:84),>9CEF2E,*(E8EBEH=A?DA&B1=G;A? =>BA><BF>CH:*EG8A/:::E6/=C7-B)B88AF?B4I>IG=65D4EH3881,%(=>=H=I=78=@/,E;+57ED5%+*.-+1%-%9?@7BDIG*4>103<<#?@==H;9/HEI%*0*7B$>F<E@8)$,)34@/75%%+E+GH>E<;%$I)A:=+D-)48;*8;D+7),/&-,,6566'1*+(-I!E*EB+E?C:)FB/E+)H>:,<*=/7.+I)8B=F27'C/9@B85/,7AageE+,EDC3(C7=C&)/9C1(F7??F?)DH71---E<+ABA+-HE!=97HC34!+E*+*%C:I'61G7F11),H,/,-=;@$FCI;0?E+)8F1',(DI<55GE32&C%/HDH$BB2?$-;9BA%)16@,=(FC9E%(,,H=;C3E45E<F6?9)%'=D5- A5=2*.?62!),$;#%\".*E32E,5B><6,,EA8G3D&2@\",@)07H(E,9?#'!#!!%E.'25:*4+.3:)5>EE\")*!%!())*1%(=AB&E,(%)'?*E+>.81>17/H*BF:::;B+ED(!7=!@)888%I*5)/43 \"/8+?6)(2-A&%'1\")1)(AC$=%#!?&:(7+)6('$% A1BG5#1:1;9)<C*>&+0+*1 ---+')', '(', '%', '.', '-", 7))
			{
				font = new Font(faceName, fontSize, FontStyle.Italic);
			}
		}
		this.piz = font;
		FontHolder fontHolder = new FontHolder(font, fontRecord.ants);
		int index = fontRecord.antr;
		this.pja().accs().aixl(fontHolder, index);
	}

	private void PlayExtTextOutRecord(IntPtr record, bool isUnicode)
	{
		// The reference point is transformed to device units, and the text bytes are copied from
		// the record at the stored string offset.
		TextRecord textRecord = (TextRecord)ReadStructure(record, typeof(TextRecord));
		RectangleF rectangle = RectConverter.anlt(textRecord.antt);
		PointF reference = PointConverter.anlc(textRecord.antx.anty);
		// A negative Y combined with a non-negative X calls accv with the negated acdl value
		// before the point is transformed.
		if (reference.Y < 0f && reference.X >= 0f)
		{
			this.pja().accv(-this.pja().acdl());
		}
		PointF pointF = this.TransformPoint(reference);
		int charCount = textRecord.antx.antz;
		int num = textRecord.antx.anua - 2 * RenderContextBase.phz;
		IntPtr intPtr = new IntPtr(record.ToInt64() + (long)num);
		// Unicode records take two bytes per character, so 5 characters copy 10 bytes; other
		// records copy one byte per character and decode it as UTF-8.
		int byteCount = isUnicode ? charCount * 2 : charCount;
		byte[] array = new byte[byteCount];
		Marshal.Copy(intPtr, array, 0, byteCount);
		float[] spacing = null;
		// When the spacing offset is positive, one int per character is read and each is scaled
		// with pjd, the same conversion TransformRect uses for widths.
		if (textRecord.antx.anud > 0)
		{
			int num2 = textRecord.antx.anud - 2 * RenderContextBase.phz;
			IntPtr intPtr2 = new IntPtr(record.ToInt64() + (long)num2);
			int[] array2 = new int[charCount];
			Marshal.Copy(intPtr2, array2, 0, charCount);
			int num3 = array2.Length;
			spacing = new float[num3];
			for (int i = 0; i < num3; i++)
			{
				spacing[i] = this.pjd((float)array2[i]);
			}
		}
		string text = null;
		if (isUnicode)
		{
			text = Encoding.Unicode.GetString(array);
		}
		else
		{
			text = Encoding.UTF8.GetString(array);
		}
		// An empty decoded string returns before any StringFormat is created, so nothing needs
		// disposing on that path.
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		Font font;
		if (this.piz == null)
		{
			font = this.pja().accw();
		}
		else
		{
			font = this.piz;
		}
		FontMetricsInfo metrics = __n4a44dc15364204a80fe80e90(font);
		PointF pointF2 = pointF;
		// CreateTextFormat may move the text origin through the ref point, and the rectangle is
		// then placed at that adjusted point.
		StringFormat stringFormat = this.CreateTextFormat(text, metrics, ref pointF2);
		rectangle.Location = pointF2;
		ETO eto = (ETO)textRecord.antx.anub;
		// With OPAQUE or CLIPPED set, clipping stays on, and OPAQUE also fills the rectangle with
		// the acdh color before the text is drawn. Without either flag the text may run past the
		// rectangle on a single line.
		if ((eto & (ETO.OPAQUE | ETO.CLIPPED)) != 0)
		{
			stringFormat.FormatFlags &= ~StringFormatFlags.NoClip;
			if ((eto & ETO.OPAQUE) != 0)
			{
				Brush brush = new SolidBrush(this.pja().acdh());
				try
				{
					this.pil().wdv(brush, new RectangleF[]
					{
						rectangle
					});
				}
				finally
				{
					if (brush != null)
					{
						((IDisposable)brush).Dispose();
					}
				}
			}
		}
		else
		{
			stringFormat.FormatFlags |= StringFormatFlags.NoClip;
			stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
			stringFormat.Trimming = StringTrimming.None;
		}
		// Glyph-index mapping needs a font, so it is skipped when both piz and the accw fallback
		// are null.
		if ((eto & ETO.GLYPH_INDEX) != 0 && font != null)
		{
			text = this.MapToGlyphIndices(text, font);
		}
		if ((eto & ETO.RTLREADING) != 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		// Whitespace-only text is not drawn, but the format is still disposed at the end.
		string trimmed = text.Trim();
		if (!string.IsNullOrEmpty(trimmed))
		{
			this.DrawText(text, stringFormat, rectangle, metrics, spacing);
			if (rectangle.Height > 0f)
			{
				PointF lineLocation = rectangle.Location;
				LineRecord lineRecord = new LineRecord(lineLocation.Y, rectangle.Height);
				this.pjb().zwf(lineRecord);
			}
			// When bit 0 of acdf is set, the text is also sent to the native ExtTextOut at the
			// record's anchor. It gets the record's flags, the rectangle field, the original
			// character count and a pointer to the spacing data, and pim receives the result.
			if (((int)this.pja().acdf() & 1) > 0)
			{
				num = textRecord.antx.anud - 2 * RenderContextBase.phz;
				IntPtr intPtr3 = new IntPtr(record.ToInt64() + (long)num);
				PointConverter anchor = textRecord.antx.anty;
				bool flag = GdiNative.ExtTextOut(this.pja().acct(), anchor.ankz, anchor.anla, textRecord.antx.anub, ref textRecord.antx.anuc, text, charCount, intPtr3);
				RenderContextBase.pim(flag);
			}
		}
		stringFormat.Dispose();
	}

	private void PlayCreatePatternBrushRecord(IntPtr record)
	{
		TextureRecord textureRecord = (TextureRecord)ReadStructure(record, typeof(TextureRecord));
		int offset = textureRecord.anug;
		offset -= 2 * RenderContextBase.phz;
		IntPtr bitsInfo = new IntPtr(record.ToInt64() + (long)offset);
		int infoSize = textureRecord.anui;
		uint dataSize = textureRecord.anuj;
		// A pattern brush is stored at the record's table index only when the bitmap could be
		// built; a null bitmap leaves the slot untouched.
		Bitmap bitmap = this.__n4fc82b26aecb47d2868c4efb(infoSize, dataSize, record, bitsInfo, textureRecord.anuf);
		if (bitmap != null)
		{
			TextureBrush textureBrush = new TextureBrush(bitmap);
			int index = textureRecord.anue;
			this.pja().accs().aixl(textureBrush, index);
		}
	}

	private void PlaySetStretchBltModeRecord(IntPtr record)
	{
		LayoutRecord layoutRecord = (LayoutRecord)ReadStructure(record, typeof(LayoutRecord));
		GdiNative.SetStretchBltMode(this.pja().acct(), layoutRecord.anlm);
	}

	private void PlaySetLayoutRecord(IntPtr record)
	{
		LayoutRecord layoutRecord = (LayoutRecord)ReadStructure(record, typeof(LayoutRecord));
		GdiNative.SetLayout(this.pja().acct(), layoutRecord.anlm);
	}

	private void PlaySetPixelRecord(IntPtr record)
	{
		PenRecord penRecord = (PenRecord)ReadStructure(record, typeof(PenRecord));
		Color color = ColorTranslator.FromWin32(penRecord.anul);
		PointF point = this.TransformPoint(PointConverter.anlc(penRecord.anuk));
		// A pixel is drawn as a line whose two end points are the same transformed point, using a
		// pen in the record's Win32 color.
		PointF[] points = new PointF[]
		{
			point,
			point
		};
		Pen pen = new Pen(color);
		try
		{
			this.pil().wdr(pen, points);
		}
		finally
		{
			if (pen != null)
			{
				((IDisposable)pen).Dispose();
			}
		}
	}

	private void PlaySetMetaRgnRecord(IntPtr record)
	{
		GdiNative.SetMetaRgn(this.pja().acct());
	}

	private string MapToGlyphIndices(string text, Font font)
	{
		// Each character is replaced by the admv value of its entry in the encoder's glyph map, so
		// the result has exactly as many characters as the input.
		FontEncoder encoder = new FontEncoder(font, font.Size, CompositeFontType.Type0);
		((FontEncoderBase)encoder).__n19581e27de7ced00ff1ce50b();
		GlyphMap glyphMap = encoder.sqw();
		string result = string.Empty;
		string source = text;
		for (int i = 0; i < source.Length; i++)
		{
			char c = source[i];
			GlyphEntry glyphEntry = glyphMap.zyd((int)c);
			result = result + (char)glyphEntry.admv;
		}
		return result;
	}

	private string TrimFaceName(string faceName)
	{
		// Cuts the face name at the first '(' and trims it, so "Arial (TrueType)" becomes "Arial".
		// A '(' at index 0, or no '(', returns the name unchanged.
		int index = faceName.IndexOf('(');
		if (index > 0)
		{
			faceName = faceName.Substring(0, index);
			faceName = faceName.Trim();
		}
		return faceName;
	}

	private void ScanRecordData(byte[] data, EmfPlusRecordType recordType)
	{
		for (int i = 0; i < data.Length; i++)
		{
		}
	}

	/// <summary>
	/// Marshals a structure of the given type from unmanaged memory and throws
	/// ArgumentNullException when no type is given.
	/// </summary>
	private ValueType ReadStructure(IntPtr pointer, Type structureType)
	{
		int a = 1;
		if ((object)structureType == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("dlfCEb9Ce4+2845GGGFFAD9396C=:EI=GA;@BEG88A6@GIH;<BCE?;7898:@<KIE6GGIED8IE6IGGFGHA88H?6=93;78;?8;NN;6=", a));
		}
		return (ValueType)Marshal.PtrToStructure(pointer, structureType);
	}

	private ValueType ReadStructureFields(IntPtr pointer, ValueType structure)
	{
		// Fills the public fields of the boxed structure in declaration order from consecutive
		// memory, moving the pointer by each field's marshaled size. An array field reads as many
		// elements as the most recent uint field held, so a uint of 3 followed by an int[] reads
		// three ints, and an array before any uint stays empty. The box is changed in place, and
		// that box is what is returned.
		object value = structure;
		Type type = structure.GetType();
		IntPtr intPtr = new IntPtr(pointer.ToInt64());
		FieldInfo[] fields = type.GetFields();
		uint count = 0U;
		for (int i = 0; i < fields.Length; i++)
		{
			FieldInfo fieldInfo = fields[i];
			Type fieldType = fieldInfo.FieldType;
			if (fieldType.IsArray)
			{
				Type elementType = fieldType.GetElementType();
				int elementSize = Marshal.SizeOf(elementType);
				ArrayList arrayList = new ArrayList();
				for (long index = 0L; index < (long)count; index++)
				{
					object element = Marshal.PtrToStructure(intPtr, elementType);
					arrayList.Add(element);
					intPtr = new IntPtr(intPtr.ToInt64() + (long)elementSize);
				}
				Array instance = arrayList.ToArray(elementType);
				fieldInfo.SetValue(value, instance, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
			}
			else
			{
				object fieldValue = Marshal.PtrToStructure(intPtr, fieldType);
				fieldInfo.SetValue(value, fieldValue, BindingFlags.Public, null, CultureInfo.InvariantCulture);
				if (fieldType == typeof(uint))
				{
					count = (uint)fieldValue;
				}
				int size = Marshal.SizeOf(fieldType);
				intPtr = new IntPtr(intPtr.ToInt64() + (long)size);
			}
		}
		return (ValueType)value;
	}

	private PointF TransformPoint(PointF point)
	{
		// The point is truncated to integers before conversion, so 10.7 becomes 10. It goes
		// through a one-element array so the native call can rewrite it, and then it is converted
		// back to a point.
		Point loc = Point.Truncate(point);
		PointConverter[] array = new PointConverter[]
		{
			PointConverter.anlc(loc)
		};
		GdiNative.LPtoDP(this.pja().acct(), array, 1);
		loc = PointConverter.anlb(array[0]);
		return loc;
	}

	public RectangleF TransformRect(RectangleF rectangle)
	{
		// Only the location is mapped through the device context. Width and height are converted
		// separately with pjd and pjf, so the size does not depend on where the rectangle sits.
		RectangleF empty = RectangleF.Empty;
		empty.Location = this.TransformPoint(rectangle.Location);
		empty.Width = this.pjd(rectangle.Width);
		empty.Height = this.pjf(rectangle.Height);
		return empty;
	}
}
