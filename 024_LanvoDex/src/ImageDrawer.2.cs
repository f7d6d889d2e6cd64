/*
 * Replays drawing records: each handler reads a fixed structure from the record pointer with
 * _cmnIntPtrReadStruct, turns the record's stored offsets into pointers, and then either stores a
 * new GDI+ object in the device context's object table under the record's index or draws through
 * GetGraphics. Coordinates go from logical to device space through LPtoDP and DPtoLP on the device
 * context's HDC. Any mapping change made by an earlier record therefore affects every later
 * conversion. The byte-array readers advance a shared offset passed by ref, so callers must read
 * fields in the order they are stored.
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

internal partial class ImageDrawer : ImageRenderBase2
{
	/// <summary>
	/// Builds a GDI+ font from a logical-font record. The font becomes both the current text font
	/// (_graph_font) and an object-table entry at the record's index. If the converted size is zero
	/// or negative, the method returns before changing either.
	/// </summary>
	private void CreateFont(IntPtr Params)
	{
		FontStyle fst;

		/* Read record structure */
		Type struct_type = typeof(TextRecord);
		TextRecord lFont = (TextRecord)_cmnIntPtrReadStruct(Params, struct_type);

		// Only the text before a '(' is kept, and only when the parenthesis is not the first
		// character.
		string face = _cmnStrBeforeParenthesis(lFont.LogFont.FaceName);
		float fsz = lFont.LogFont.Height;
		fsz = FontHeightToSize(fsz);

		if (fsz <= 0f)
			return;

		fst = FontStyle.Regular;

		if (lFont.LogFont.Underline)
			fst |= FontStyle.Underline;

		if (lFont.LogFont.Italic)
			fst |= FontStyle.Italic;

		if (lFont.LogFont.StrikeOut)
			fst |= FontStyle.Strikeout;

		// Weights above 600 are treated as bold, so 700 gives Bold while 600 stays Regular.
		if (lFont.LogFont.Weight > 600)
			fst |= FontStyle.Bold;

		Font fnt = null;
		// If the constructor throws and the message does not match, fnt stays null; DrawExtTextOut
		// then falls back to the device context's font.
		try
		{
			fnt = new Font(face, fsz, fst);
		}
		catch (ArgumentException ex)
		{
			if (ex.Message == "ENGCVT001")
			{
				fnt = new Font(face, fsz, FontStyle.Italic);
			}
		}

		_graph_font = fnt;

		StyledFont styled_font = new StyledFont(fnt, lFont.LogFont);
		GetDeviceContext().GetObjectTable().Add(styled_font, lFont.ObjectIndex);
	}

	/// <summary>
	/// Decodes a text-draw record and draws it. The steps are: the string, optional per-character
	/// advances, the reference point mapped to device space, the opaque and clip options, then
	/// DrawText, which also records the vertical span on the pen.
	/// </summary>
	private void DrawExtTextOut(IntPtr Params, bool IsUnicode)
	{
		/* Read record structure */
		Type struct_type = typeof(TextDrawRecord);
		TextDrawRecord CmdParams = (TextDrawRecord)_cmnIntPtrReadStruct(Params, struct_type);

		string _str;
		RectangleF str_rect = IntRect.ToRectangleF(CmdParams.Bounds);
		PointF cPos = NativePoint.ToPointF(CmdParams.Text.Reference);

		// A reference point with negative Y and non-negative X flips the sign of the device
		// context's Y scale before conversion. The change persists for later records.
		if (cPos.Y < 0f && cPos.X >= 0f)
			GetDeviceContext().SetYScale(-GetDeviceContext().GetYScale());

		PointF dev_pos = LogicalToDevicePoint(cPos);
		int num_chars = CmdParams.Text.CharCount;
		// Stored offsets count from two DWORDs before Params, so that amount is subtracted. For
		// example, with 4-byte DWORDs an offset of 76 reads at Params + 68.
		int str_ofs = CmdParams.Text.StringOffset - 2 * SizeOfDWord;
		IntPtr pStr = new IntPtr(Params.ToInt64() + str_ofs);

		// in UTF16 there are two bytes per char
		int len = IsUnicode ? num_chars * 2 : num_chars;
		byte[] bstr = new byte[len];
		Marshal.Copy(pStr, bstr, 0, len);

		float[] str_dx = null;

		// The advance array holds one 32-bit logical value per character. Each value becomes a
		// device distance through the origin-difference conversion below.
		if (CmdParams.Text.DxOffset > 0)
		{
			int szofs = CmdParams.Text.DxOffset - 2 * SizeOfDWord;
			IntPtr pOffs = new IntPtr(Params.ToInt64() + szofs);

			int[] strdx = new int[num_chars];
			Marshal.Copy(pOffs, strdx, 0, num_chars);

			str_dx = new float[strdx.Length];

			for (int i = 0; i < strdx.Length; i++)
			{
				str_dx[i] = LogicalToDeviceDistanceX((float)strdx[i]);
			}
		}

		if (IsUnicode)
			_str = Encoding.Unicode.GetString(bstr);
		else
			_str = Encoding.UTF8.GetString(bstr);

		if (_str == null || _str.Length == 0)
			return;

		Font fnt;
		// A null current font means no font record has set one, so the device context's font is
		// used.
		if (_graph_font == null)
			fnt = GetDeviceContext().GetFont();
		else
			fnt = _graph_font;

		FontDescriptor descriptor = GetFontDescriptor(fnt);
		PointF paint_pos = dev_pos;
		// CreateStringFormat may move paint_pos. The bounds rectangle is moved there but keeps its
		// size.
		StringFormat str_fmt = CreateStringFormat(_str, descriptor, ref paint_pos);
		str_rect.Location = paint_pos;

		ETO fOpt = (ETO)CmdParams.Text.Options;

		// With neither OPAQUE nor CLIPPED set, text is drawn without clipping, wrapping or
		// trimming.
		if ((fOpt & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
		{
			str_fmt.FormatFlags |= StringFormatFlags.NoClip;
			str_fmt.FormatFlags |= StringFormatFlags.NoWrap;
			str_fmt.Trimming = StringTrimming.None;
		}
		else
		{
			str_fmt.FormatFlags &= ~StringFormatFlags.NoClip;

			// if OPAQUE: the background of str_rect is filled with the background color
			if ((fOpt & ETO.OPAQUE) != 0)
			{
				Brush brOpaque = new SolidBrush(GetDeviceContext().GetBackgroundColor());
				try
				{
					GetGraphics().FillRectangles(brOpaque, new RectangleF[] { str_rect });
				}
				finally
				{
					if (brOpaque != null)
						brOpaque.Dispose();
				}
			}
		}

		// Glyph-index text carries glyph ids, so ToGlyphString maps each character before drawing.
		if ((fOpt & ETO.GLYPH_INDEX) != 0 && fnt != null)
			_str = ToGlyphString(_str, fnt);

		if ((fOpt & ETO.RTLREADING) != 0)
			str_fmt.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

		// Strings made only of whitespace draw nothing and add no span.
		if (!string.IsNullOrEmpty(_str.Trim()))
		{
			DrawText(_str, str_fmt, str_rect, descriptor, str_dx);

			if (str_rect.Height > 0f)
			{
				VerticalSpan span = new VerticalSpan(str_rect.Location.Y, str_rect.Height);
				GetPen().AddVerticalSpan(span);
			}

			// When the low bit of the text alignment is set, the text is also sent to native
			// ExtTextOut. That call uses the unmapped reference point, the record's options and
			// rectangle, and the record's advance pointer.
			if (((int)GetDeviceContext().GetTextAlign() & 1) > 0)
			{
				int dx_ofs = CmdParams.Text.DxOffset - 2 * SizeOfDWord;
				IntPtr pDx = new IntPtr(Params.ToInt64() + dx_ofs);
				NativePoint ref_pt = CmdParams.Text.Reference;
				bool result = GdiNative.ExtTextOut(GetDeviceContext().GetHdc(), ref_pt.X, ref_pt.Y, CmdParams.Text.Options, ref CmdParams.Text.Rectangle, _str, num_chars, pDx);
				CheckResult(result);
			}
		}

		// The early return for an empty string happens before the format is created, so this is
		// the only disposal on the normal path.
		str_fmt.Dispose();
	}

	/// <summary>
	/// Builds a bitmap from the record's header and bits, wraps it in a TextureBrush and stores it
	/// under the brush index. Nothing is added when CreateDibBitmap returns null.
	/// </summary>
	private void DrawTexturedRegion(IntPtr Params)
	{
		/* Read record structure */
		Type struct_type = typeof(BitmapRecord);
		BitmapRecord CmdParams = (BitmapRecord)_cmnIntPtrReadStruct(Params, struct_type);

		int DIB_Off = CmdParams.BmiOffset - 2 * SizeOfDWord;

		IntPtr DIB_Head_Ptr = new IntPtr(Params.ToInt64() + DIB_Off);

		Bitmap pat_img = CreateDibBitmap(CmdParams.BitsOffset, CmdParams.BitsSize, Params, DIB_Head_Ptr, CmdParams.Usage);
		if (pat_img == null)
			return;

		Brush br = new TextureBrush(pat_img);

		GetDeviceContext().GetObjectTable().Add(br, CmdParams.BrushIndex);
	}

	/// <summary>
	/// Passes the record's mode to SetStretchBltMode unchanged.
	/// </summary>
	private void SetStretchMode(IntPtr Params)
	{
		/* Read record structure */
		Type struct_type = typeof(StretchModeRecord);
		StretchModeRecord CmdParams = (StretchModeRecord)_cmnIntPtrReadStruct(Params, struct_type);

		GdiNative.SetStretchBltMode(GetDeviceContext().GetHdc(), CmdParams.Mode);
	}

	/// <summary>
	/// Reads the same single-mode record layout and passes its value to SetLayout.
	/// </summary>
	private void SetLayoutRecord(IntPtr Params)
	{
		/* Read record structure */
		Type struct_type = typeof(StretchModeRecord);
		StretchModeRecord CmdParams = (StretchModeRecord)_cmnIntPtrReadStruct(Params, struct_type);

		GdiNative.SetLayout(GetDeviceContext().GetHdc(), CmdParams.Mode);
	}

	/// <summary>
	/// Maps one point from the record to device space and draws a two-point line whose ends are
	/// both at that point, using a pen in the record's color. FromWin32 reads the color as
	/// 0x00BBGGRR.
	/// </summary>
	private void DrawLine(IntPtr Params)
	{
		/* Read record structure */
		Type struct_type = typeof(PenRecord);
		PenRecord CmdParams = (PenRecord)_cmnIntPtrReadStruct(Params, struct_type);

		Color pen_clr = ColorTranslator.FromWin32(CmdParams.Color);

		PointF lp = LogicalToDevicePoint(NativePoint.ToPointF(CmdParams.Width));

		PointF[] pts = new PointF[]{lp, lp};

		Pen nPen = new Pen(pen_clr);
		try
		{
			GetGraphics().DrawLines(nPen, pts);
		}
		finally
		{
			if (nPen != null)
				nPen.Dispose();
		}
	}

	private void SetMetaRegion(IntPtr Params)
	{
		GdiNative.SetMetaRgn(GetDeviceContext().GetHdc());
	}

	/// <summary>
	/// Builds a Type0 composite font from the given font and swaps each character code for its
	/// glyph id. The output always has one character per input character.
	/// </summary>
	private string ToGlyphString(string chars, Font font)
	{
		CompositeFont cf = new CompositeFont(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
		((FontResourceBase)cf).Initialize();

		GlyphMap glyph_map = cf.GetGlyphMap();

		string nchars = string.Empty;
		for (int i = 0; i < chars.Length; i++)
		{
			GlyphInfo glyph = glyph_map.GetGlyph((int)chars[i]);
			nchars = string.Concat(nchars, (char)glyph.GlyphId);
		}

		return nchars;
	}

	/// <summary>
	/// For example, "Arial (TrueType)" becomes "Arial". A string without '(' is returned unchanged
	/// and untrimmed.
	/// </summary>
	private string _cmnStrBeforeParenthesis(string str)
	{
		int chr = str.IndexOf('(');

		if (chr > 0)
			str = str.Substring(0, chr).Trim();

		return str;
	}

	private void DumpStruct(byte[] buff, EmfPlusRecordType cmd)
	{
		for (int index = 0; index < buff.Length; index++)
		{
		}
		return;
	}

	/// <summary>
	/// Marshals the memory at buff into a boxed value of the given type, using that type's
	/// marshaling layout.
	/// </summary>
	private ValueType _cmnIntPtrReadStruct(IntPtr buff, Type type)
	{
		if (type == null)
		{
			throw new ArgumentNullException("ENGCVT001");
		}

		return (ValueType)Marshal.PtrToStructure(buff, type);
	}

	/// <summary>
	/// Fills Param field by field from consecutive memory in the order GetFields returns the
	/// fields. The last uint field read sets the element count of the next array field. For
	/// example, a uint of 3 followed by a Point[] field reads three Points.
	/// </summary>
	private ValueType _cmnWordStructPtr(IntPtr buff, ValueType Param)
	{
		FieldInfo finfo;
		Type finfo_type;

		Type target = Param.GetType();
		// Reflection writes go into this box, not a copy, which is why the boxed object is cast
		// back at the end.
		object target_ref = Param;

		IntPtr ptr_info = new IntPtr(buff.ToInt64());

		FieldInfo[] fields = target.GetFields();
		// An array field met before any uint field gets zero elements.
		uint array_dim = 0;

		for (int f = 0; f < fields.Length; f++)
		{
			finfo = fields[f];

			finfo_type = finfo.FieldType;

			if (finfo_type.IsArray)
			{
				Type array_obj_type = finfo_type.GetElementType();
				int array_obj_size = Marshal.SizeOf(array_obj_type);

				ArrayList list_of_obj = new ArrayList();
				long nLen = 0;

				while (nLen < array_dim)
				{
					object temp = null;

					temp = Marshal.PtrToStructure(ptr_info, array_obj_type);

					list_of_obj.Add(temp);

					ptr_info = new IntPtr(ptr_info.ToInt64() + array_obj_size);

					nLen++;
				}

				Array obj_array = list_of_obj.ToArray(array_obj_type);

				finfo.SetValue(target_ref, obj_array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
				continue;
			}

			// get the value from memory
			object val = Marshal.PtrToStructure(ptr_info, finfo_type);

			// Assign a new value.
			finfo.SetValue(target_ref, val, BindingFlags.Public, null, CultureInfo.InvariantCulture);

			if (finfo_type == typeof(uint))
				array_dim = (uint)val;

			int type_sz = Marshal.SizeOf(finfo_type);

			ptr_info = new IntPtr(ptr_info.ToInt64() + type_sz);
		}

		Param = (ValueType)target_ref;

		return Param;
	}

	/// <summary>
	/// The point is truncated to integers before LPtoDP, so fractions are lost; for example, (2.7,
	/// -1.5) converts as (2, -1).
	/// </summary>
	private PointF LogicalToDevicePoint(PointF pt)
	{
		Point point = Point.Truncate(pt);

		NativePoint[] arrPoints = new NativePoint[] { NativePoint.FromPoint(point) };

		GdiNative.LPtoDP(GetDeviceContext().GetHdc(), arrPoints, 1);

		point = NativePoint.ToPoint(arrPoints[0]);

		return point;
	}

	/// <summary>
	/// The location is mapped as a point, while width and height are mapped as distances so the
	/// origin offset is not added to them.
	/// </summary>
	public RectangleF LogicalToDeviceRect(RectangleF rect)
	{
		RectangleF o_rect = RectangleF.Empty;

		o_rect.Location = LogicalToDevicePoint(rect.Location);

		o_rect.Width = LogicalToDeviceDistanceX(rect.Width);
		o_rect.Height = LogicalToDeviceDistanceY(rect.Height);

		return o_rect;
	}

	/// <summary>
	/// Maps (w, w) as a point, so unlike the distance methods the result includes the origin
	/// offset.
	/// </summary>
	private float LogicalToDeviceWidthX(float wme)
	{
		Point we = new Point((int)wme, (int)wme);

		NativePoint[] origin_len = new NativePoint[] { NativePoint.FromPoint(we) };

		GdiNative.LPtoDP(GetDeviceContext().GetHdc(), origin_len, 1);

		we = NativePoint.ToPoint(origin_len[0]);

		return we.X;
	}

	private float LogicalToDeviceWidthY(float wme)
	{
		Point we = new Point((int)wme, (int)wme);

		NativePoint[] origin_len = new NativePoint[] { NativePoint.FromPoint(we) };

		GdiNative.LPtoDP(GetDeviceContext().GetHdc(), origin_len, 1);

		we = NativePoint.ToPoint(origin_len[0]);

		return we.Y;
	}

	/// <summary>
	/// Subtracting the mapped origin cancels translation and leaves only scale. For example, with
	/// scale 2 and device origin 100, 10 maps to 120 - 100 = 20.
	/// </summary>
	private float LogicalToDeviceDistanceX(float wme)
	{
		PointF we = new PointF(wme, wme);

		PointF pt = LogicalToDevicePoint(we);

		PointF o_pt = LogicalToDevicePoint(PointF.Empty);

		float width = pt.X - o_pt.X;

		return width;
	}

	private float LogicalToDeviceDistanceY(float wme)
	{
		PointF we = new PointF(wme, wme);

		PointF pt = LogicalToDevicePoint(we);

		PointF o_pt = LogicalToDevicePoint(PointF.Empty);

		float height = pt.Y - o_pt.Y;

		return height;
	}

	/// <summary>
	/// Inverse of LogicalToDevicePoint through DPtoLP, with the same truncation.
	/// </summary>
	private PointF DeviceToLogicalPoint(PointF pt)
	{
		Point point = Point.Truncate(pt);

		NativePoint[] arrPoints = new NativePoint[] { NativePoint.FromPoint(point) };

		GdiNative.DPtoLP(GetDeviceContext().GetHdc(), arrPoints, 1);

		point = NativePoint.ToPoint(arrPoints[0]);

		return point;
	}

	private float DeviceToLogicalDistanceX(float wme)
	{
		PointF we = new PointF(wme, wme);

		PointF pt = DeviceToLogicalPoint(we);

		PointF o_pt = DeviceToLogicalPoint(PointF.Empty);

		float width = pt.X - o_pt.X;

		return width;
	}

	private float DeviceToLogicalDistanceY(float wme)
	{
		PointF we = new PointF(wme, wme);

		PointF pt = DeviceToLogicalPoint(we);

		PointF o_pt = DeviceToLogicalPoint(PointF.Empty);

		float height = pt.Y - o_pt.Y;

		return height;
	}

	private RectangleF DeviceToLogicalRect(RectangleF rect)
	{
		RectangleF o_rect = RectangleF.Empty;

		o_rect.Location = DeviceToLogicalPoint(rect.Location);

		o_rect.Width = DeviceToLogicalDistanceX(rect.Width);
		o_rect.Height = DeviceToLogicalDistanceY(rect.Height);

		return o_rect;
	}

	/// <summary>
	/// Reads left, top, right and bottom in that order, so InOutOffset ends four DWORDs further on.
	/// </summary>
	private IntRect _cmnBytesToRect(byte[] rec_list, ref int InOutOffset)
	{
		if (rec_list == null)
		{
			throw new ArgumentNullException("ENGCVT001");
		}

		int sz_int = SizeOfDWord;

		int left = BitConverter.ToInt32(rec_list, InOutOffset);
		InOutOffset = InOutOffset + sz_int;
		int top = BitConverter.ToInt32(rec_list, InOutOffset);
		InOutOffset = InOutOffset + sz_int;
		int right = BitConverter.ToInt32(rec_list, InOutOffset);
		InOutOffset = InOutOffset + sz_int;
		int bottom = BitConverter.ToInt32(rec_list, InOutOffset);
		InOutOffset = InOutOffset + sz_int;

		IntRect ri = new IntRect(left, top, right, bottom);

		return ri;
	}

	private int[] _cmnBytesToInts(byte[] rec_list, int nLen, ref int InOutOffset)
	{
		if (rec_list == null)
		{
			throw new ArgumentNullException("ENGCVT001");
		}

		int[] res = new int[nLen];

		for (int Index = 0; Index < nLen; Index++)
		{
			int val = BitConverter.ToInt32(rec_list, InOutOffset);
			InOutOffset = InOutOffset + SizeOfDWord;
			res[Index] = val;
		}

		return res;
	}

	/// <summary>
	/// Reads nLen x/y pairs with ReadCoordinate and maps each pair to device space unless
	/// keepLogical is set. Even with keepLogical, points are mapped when the window extent width is
	/// above 1 and nLen exceeds 1360. So 2000 points at width 10 are mapped, while 1000 stay
	/// logical.
	/// </summary>
	private Point[] _cmnBytesToPolyPts(byte[] rec_list, int nLen, ref int InOutOffset, bool keepLogical)
	{
		int Index;
		Point point;
		int px;
		int py;

		Point[] arr_pts;

		if (rec_list == null)
		{
			throw new ArgumentNullException("ENGCVT001");
		}

		arr_pts = new Point[nLen];

		for (Index = 0; Index < nLen; Index++)
		{
			px = ReadCoordinate(rec_list, ref InOutOffset, keepLogical);
			py = ReadCoordinate(rec_list, ref InOutOffset, keepLogical);

			point = new Point(px, py);

			if (!keepLogical)
			{
				arr_pts[Index] = Point.Truncate(LogicalToDevicePoint(point));
			}
			else if (GetDeviceContext().GetWindowExtent().Width > 1f && nLen > 1360)
			{
				arr_pts[Index] = Point.Truncate(LogicalToDevicePoint(point));
			}
			else
			{
				arr_pts[Index] = point;
			}
		}
		return arr_pts;
	}
}
