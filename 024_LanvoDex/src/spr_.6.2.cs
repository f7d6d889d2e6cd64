/*
 * Replays the records of an enhanced metafile, one at a time, into two targets. The first is a
 * native device context held in jtw, driven through the GDI-named calls on spr᷈. The second is the
 * managed state that ᜏ() returns. ᜁ() hands the enumeration callback ᜂ to the base class, and ᜂ
 * dispatches each record type to a handler. Some handlers read the record straight from its
 * pointer; others get a byte array first copied by ᜀ(data, dataSize). The handlers share the jtw,
 * jty and jtz fields. Save and restore records must pair up, because ᜃ pushes saved state that
 * ᜂ(byte[]) later pops.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

internal partial class spr᫋ : tx
{
	private const int jtu = 72;

	internal const float jtv = 180f;

	/// <summary>
	/// Holds the native drawing surface. It is created only by the two constructors that take a
	/// SizeF and is disposed in ᜀ(). The copy constructor leaves it null, which the null check in
	/// ᜀ() allows for.
	/// </summary>
	private spr᷍ jtw;

	/// <summary>
	/// Set only by the public constructor; the other constructors leave the enum's default value.
	/// </summary>
	private System.Drawing.Imaging.MetafileType jtx;

	/// <summary>
	/// Written by jub from the world-transform record, just before ᜄ() runs and the native
	/// transform is changed.
	/// </summary>
	internal float jty;

	/// <summary>
	/// Never assigned here, but ᜀ() disposes it when set, so this class owns whatever font it
	/// holds.
	/// </summary>
	private Font jtz;

	[SpecialName]
	public override MetafileType ᜂ()
	{
		return jtx;
	}

	[SpecialName]
	private spr᷍ ᜈ()
	{
		return jtw;
	}

	[SpecialName]
	private sprᾈ ᜇ()
	{
		// Returns null, not an exception, when ᜎ() holds some other type.
		return ᜎ() as sprᾈ;
	}

	[SpecialName]
	private aaf ᜆ()
	{
		return ᜉ() as aaf;
	}

	/// <summary>
	/// Installs a fresh sprᾈ and aaf before creating the native surface at the requested size.
	/// </summary>
	public spr᫋(MetafileType metafileType, SizeF size)
	{
		jtx = metafileType;
		ᜀ(new sprᾈ());
		ᜁ(new aaf());
		jtw = new spr᷍(size);
	}

	internal spr᫋(SizeF size)
	{
		ᜀ(new sprᾈ());
		ᜁ(new aaf());
		jtw = new spr᷍(size);
	}

	/// <summary>
	/// Copies through the base constructor only, so jtw stays null and jtx keeps its default.
	/// </summary>
	internal spr᫋(sprᶗ source)
		: base(source)
	{
	}

	public override void ᜀ()
	{
		// Base cleanup runs first; jtw and jtz are then disposed and set to null, so a second call
		// skips them.
		base.ᜀ();
		if (jtw != null)
		{
			jtw.Dispose();
			jtw = null;
		}
		if (jtz != null)
		{
			jtz.Dispose();
			jtz = null;
		}
	}

	protected override Graphics.EnumerateMetafileProc ᜁ()
	{
		// The method group resolves to the five-argument, bool-returning ᜂ overload, the one that
		// matches the EnumerateMetafileProc signature.
		return ᜂ;
	}

	internal bool ᜂ(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		try
		{
			// Each bool argument separates record variants: true goes with the 32-bit point
			// records and false with the 16-bit ones. For text, true means the W record and false
			// the A record; for arcs, true means ArcTo and false RoundArc.
			switch (recordType)
			{
			// Types not named below are skipped at once, and true keeps enumeration going.
			default:
				return true;
			case EmfPlusRecordType.EmfHeader:
				ᜄ(ᜀ(data, dataSize));
				break;
			case EmfPlusRecordType.EmfPolyBezier:
				ᜨ(data);
				break;
			case EmfPlusRecordType.EmfPolygon:
				ᜦ(data);
				break;
			case EmfPlusRecordType.EmfPolyline:
				ᜥ(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo:
				ᜣ(data);
				break;
			case EmfPlusRecordType.EmfPolyLineTo:
				ᜡ(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline:
				ᜁ(ᜀ(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				ᜂ(ᜀ(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetWindowExtEx:
				juh(data);
				break;
			case EmfPlusRecordType.EmfSetWindowOrgEx:
				jug(data);
				break;
			case EmfPlusRecordType.EmfSetViewportExtEx:
				juj(data);
				break;
			case EmfPlusRecordType.EmfSetViewportOrgEx:
				jui(data);
				break;
			case EmfPlusRecordType.EmfEof:
				ᜅ();
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				ᜁ(data);
				break;
			case EmfPlusRecordType.EmfSetMapMode:
				juf(data);
				break;
			case EmfPlusRecordType.EmfSetBkMode:
				jur(data);
				break;
			case EmfPlusRecordType.EmfSetPolyFillMode:
				jue(data);
				break;
			case EmfPlusRecordType.EmfSetStretchBltMode:
				ᜃ(data);
				break;
			case EmfPlusRecordType.EmfSetTextAlign:
				jus(data);
				break;
			case EmfPlusRecordType.EmfSetTextColor:
				jut(data);
				break;
			case EmfPlusRecordType.EmfSetBkColor:
				juu(data);
				break;
			case EmfPlusRecordType.EmfOffsetClipRgn:
				ᜟ(data);
				break;
			case EmfPlusRecordType.EmfMoveToEx:
				ᜰ(data);
				break;
			case EmfPlusRecordType.EmfSetMetaRgn:
				ᜀ(data);
				break;
			case EmfPlusRecordType.EmfExcludeClipRect:
				jum(data);
				break;
			case EmfPlusRecordType.EmfIntersectClipRect:
				jun(data);
				break;
			case EmfPlusRecordType.EmfScaleViewportExtEx:
				juk(data);
				break;
			case EmfPlusRecordType.EmfScaleWindowExtEx:
				jul(data);
				break;
			case EmfPlusRecordType.EmfSaveDC:
				ᜃ(ᜀ(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				ᜂ(ᜀ(data, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				juv(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				jub(data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				ᜁ(ᜀ(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				juw(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				jud(data);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				ᜀ(ᜀ(data, dataSize));
				break;
			case EmfPlusRecordType.EmfAngleArc:
				jux(data);
				break;
			case EmfPlusRecordType.EmfEllipse:
				juy(data);
				break;
			case EmfPlusRecordType.EmfRectangle:
				ᜑ(data);
				break;
			case EmfPlusRecordType.EmfRoundRect:
				ᜐ(data);
				break;
			case EmfPlusRecordType.EmfRoundArc:
				ᜁ(data, false);
				break;
			case EmfPlusRecordType.EmfChord:
				ᜏ(data);
				break;
			case EmfPlusRecordType.EmfPie:
				ᜎ(data);
				break;
			case EmfPlusRecordType.EmfLineTo:
				ᜯ(data);
				break;
			case EmfPlusRecordType.EmfArcTo:
				ᜁ(data, true);
				break;
			case EmfPlusRecordType.EmfPolyDraw:
				ᜀ(ᜀ(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				juo(data);
				break;
			case EmfPlusRecordType.EmfSetMiterLimit:
				jua(data);
				break;
			case EmfPlusRecordType.EmfBeginPath:
				ᜱ(data);
				break;
			case EmfPlusRecordType.EmfEndPath:
				ᜮ(data);
				break;
			case EmfPlusRecordType.EmfCloseFigure:
				ᜍ(data);
				break;
			case EmfPlusRecordType.EmfFillPath:
				ᜌ(data);
				break;
			case EmfPlusRecordType.EmfStrokeAndFillPath:
				ᜋ(data);
				break;
			case EmfPlusRecordType.EmfStrokePath:
				ᜊ(data);
				break;
			case EmfPlusRecordType.EmfFlattenPath:
				jup(data);
				break;
			case EmfPlusRecordType.EmfWidenPath:
				juq(data);
				break;
			case EmfPlusRecordType.EmfSelectClipPath:
				ᜬ(data);
				break;
			case EmfPlusRecordType.EmfAbortPath:
				ᜭ(data);
				break;
			case EmfPlusRecordType.EmfFillRgn:
				ᜂ(ᜀ(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				ᜁ(ᜀ(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				ᜀ(ᜀ(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfBitBlt:
				ᜈ(data);
				break;
			case EmfPlusRecordType.EmfStretchBlt:
				ᜇ(data);
				break;
			case EmfPlusRecordType.EmfMaskBlt:
				ᜆ(data);
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				ᜉ(data);
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				ᜅ(data);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				ᜀ(data, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				ᜀ(data, true);
				break;
			case EmfPlusRecordType.EmfPolyBezier16:
				ᜧ(data);
				break;
			case EmfPlusRecordType.EmfPolygon16:
				ᜫ(data);
				break;
			case EmfPlusRecordType.EmfPolyline16:
				ᜤ(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo16:
				ᜢ(data);
				break;
			case EmfPlusRecordType.EmfPolylineTo16:
				ᜠ(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline16:
				ᜂ(ᜀ(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				ᜂ(ᜀ(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				ᜀ(ᜀ(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				ᜄ(data);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				juc(data);
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				ᜪ(data);
				break;
			case EmfPlusRecordType.EmfAlphaBlend:
				ᜩ(data);
				break;
			case EmfPlusRecordType.EmfSetLayout:
				ᜂ(data);
				break;
			case EmfPlusRecordType.EmfSetBrushOrgEx:
			// These record types are listed and deliberately ignored; they fall through to the
			// final return true.
			case EmfPlusRecordType.EmfSetMapperFlags:
			case EmfPlusRecordType.EmfSetROP2:
			case EmfPlusRecordType.EmfSetColorAdjustment:
			case EmfPlusRecordType.EmfSelectPalette:
			case EmfPlusRecordType.EmfCreatePalette:
			case EmfPlusRecordType.EmfSetPaletteEntries:
			case EmfPlusRecordType.EmfResizePalette:
			case EmfPlusRecordType.EmfRealizePalette:
			case EmfPlusRecordType.EmfExtFloodFill:
			case EmfPlusRecordType.EmfReserved069:
			case EmfPlusRecordType.EmfGdiComment:
			case EmfPlusRecordType.EmfFrameRgn:
			case EmfPlusRecordType.EmfInvertRgn:
			case EmfPlusRecordType.EmfPlgBlt:
			case EmfPlusRecordType.EmfSetDIBitsToDevice:
			case EmfPlusRecordType.EmfCreateMonoBrush:
			case EmfPlusRecordType.EmfPolyTextOutA:
			case EmfPlusRecordType.EmfPolyTextOutW:
			case EmfPlusRecordType.EmfCreateColorSpace:
			case EmfPlusRecordType.EmfSetColorSpace:
			case EmfPlusRecordType.EmfDeleteColorSpace:
			case EmfPlusRecordType.EmfGlsRecord:
			case EmfPlusRecordType.EmfGlsBoundedRecord:
			case EmfPlusRecordType.EmfPixelFormat:
			case EmfPlusRecordType.EmfDrawEscape:
			case EmfPlusRecordType.EmfExtEscape:
			case EmfPlusRecordType.EmfStartDoc:
			case EmfPlusRecordType.EmfSmallTextOut:
			case EmfPlusRecordType.EmfForceUfiMapping:
			case EmfPlusRecordType.EmfNamedEscpae:
			case EmfPlusRecordType.EmfColorCorrectPalette:
			case EmfPlusRecordType.EmfSetIcmProfileA:
			case EmfPlusRecordType.EmfSetIcmProfileW:
				break;
			}
		}
		catch (Exception)
		{
		}
		// The empty catch above lets a record that throws, including the ArgumentNullException
		// from the byte-array handlers, be dropped while enumeration carries on with the next
		// record.
		return true;
	}

	/// <summary>
	/// Header handler. It reads a rectangle from the start of the copied record, passes map mode 8,
	/// sets the native window origin to the rectangle's corner and calls mzo() on the managed
	/// state. The casts truncate toward zero: a corner at (10.7, -3.2) gives a window origin of
	/// (10, -3). The full float location then goes to ᜏ().ᜀ in Append order, but only when it is
	/// not (0, 0).
	/// </summary>
	private void ᜄ(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		int offset = 0;
		RectangleF bounds = cfj.ᜁ(ᜀ(data, ref offset));
		spr᷈.SetMapMode(ᜈ().ᜏ(), 8);
		sprᦑ previousOrigin = default(sprᦑ);
		spr᷈.SetWindowOrgEx(ᜈ().ᜏ(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		ᜏ().mzo();
		PointF location = bounds.Location;
		if (location != PointF.Empty)
		{
			ᜏ().ᜀ(location.X, location.Y, MatrixOrder.Append);
		}
	}

	private void ᜅ()
	{
		// Runs for the end-of-file record and is the last state step of a replay.
		ᜏ().ᜧ();
	}

	/// <summary>
	/// Only the null check reads the payload. The order is: save the native DC, store ᜏ().ᜤ() in
	/// jtw, then call pyp(). ᜂ(byte[]) relies on that order when it restores.
	/// </summary>
	private void ᜃ(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		spr᷈.SaveDC(ᜈ().ᜏ());
		ᜈ().ᜀ(ᜏ().ᜤ());
		ᜈ().pyp();
	}

	private void ᜂ(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		// The first Int32 of the payload is the saved-state index passed to RestoreDC; in GDI a
		// negative value counts back from the most recent save.
		int num = BitConverter.ToInt32(data, 0);
		spr᷈.RestoreDC(ᜈ().ᜏ(), num);
		// Restores the managed state from jtw's ᜆ() and then passes the same index to jtw,
		// mirroring the three steps in ᜃ in reverse.
		ᜏ().ᜀ(ᜈ().ᜆ());
		ᜈ().ᜀ(num);
	}

	private void jua(IntPtr data)
	{
		sprẢ record = (sprẢ)ᜀ(data, typeof(sprẢ));
		// The previous native limit is discarded; only the result of SetMiterLimit goes to tx.ᜀ.
		tx.ᜀ(spr᷈.SetMiterLimit(ᜈ().ᜏ(), record.ᜀ, out float _));
		// A current pen, if there is one, is also updated, so later strokes use the new limit; it
		// goes through ᜆ rather than being copied directly.
		if (ᜈ().ᜂ() != null)
		{
			ᜈ().ᜂ().MiterLimit = ᜆ((float)record.ᜀ);
		}
	}

	private void jub(IntPtr data)
	{
		cfd record = (cfd)ᜀ(data, typeof(cfd));
		// jty is derived from the record and ᜄ() is called before the native call, so both see the
		// state from before the change. The record's matrix is passed by reference and its second
		// field, cast to int, selects how ModifyWorldTransform combines it.
		jty = ᜀ(record);
		ᜄ();
		tx.ᜀ(spr᷈.ModifyWorldTransform(ᜈ().ᜏ(), ref record.ᜀ, (int)record.ᜁ));
	}
}
