/// <summary>
/// Plays a Windows Metafile record stream onto a GDI-style device, either to measure bounds
/// (GetBounds, with a PdfCanvas2) or to render a page annotation (RenderPage, with a
/// PdfMetafileRenderer2). Both entry points create the device, initialize it, then call Play, which
/// positions a WmfReader on the source stream and loops over records while DispatchRecord switches
/// on each record type. Handlers read their parameters from the shared WmfReader and forward them
/// to the device for drawing, to the GDI context for state such as colors, clipping and mapping, or
/// to the object table where created pens, brushes, fonts and regions are stored and later selected
/// or deleted by index. Unsupported or unknown records and raster operations only raise warnings.
/// </summary>
internal class WmfPlayer : LayoutStrategy
{
	/// <summary>
	/// Shared by every record handler, so each handler must read exactly its own fields in order;
	/// replaced on each Play call and null before the first one.
	/// </summary>
	private WmfReader pdfWmfStreamReader;
	/// <summary>
	/// Wraps pdfWmfStreamReader; its aiua() value is checked against the stream end in Play and
	/// passed to the bitmap handlers as their byte budget.
	/// </summary>
	private RecordStream pdfWmfRecordReader;
	/// <summary>
	/// Target of every drawing call; GetBounds or RenderPage assigns it before Play, and its jeo()
	/// supplies the context and object table the handlers use.
	/// </summary>
	private GdiDevice device;
	/// <summary>
	/// Uses a fresh default LayoutOptions.
	/// </summary>
	public WmfPlayer(MetafileSource A_0)
		: this(A_0, new LayoutOptions())
	{
	}
	public WmfPlayer(MetafileSource A_0, LayoutOptions A_1)
		: base(A_0, A_1)
	{
	}
	/// <summary>
	/// Returns null until Play has run at least once.
	/// </summary>
	protected WmfReader Reader()
	{
		return pdfWmfStreamReader;
	}
	/// <summary>
	/// Looked up through the current device on every call, so after GetBounds or RenderPage
	/// replaces the device, handlers see the new device's state.
	/// </summary>
	private GdiContext Context()
	{
		return device.jeo().rpu();
	}
	private ObjectTable3 Objects()
	{
		return device.jeo().rpv();
	}
	protected RecordStream Records()
	{
		return pdfWmfRecordReader;
	}
	/// <summary>
	/// Measurement pass: the canvas is built, initialized, fed every record, then asked for its
	/// accumulated rectangle through uqv(). The device must be set before Play because every
	/// handler draws into it.
	/// </summary>
	public System.Drawing.RectangleF GetBounds()
	{
		device = new PdfCanvas2(lwd(), false);
		device.__n4523540f1504cd17100c4835();
		Play();
		return ((PdfCanvas2)device).uqv();
	}
	/// <summary>
	/// Rendering pass in the same order as GetBounds, but with the metafile renderer, whose
	/// PageCanvas is returned.
	/// </summary>
	protected override PdfAnnotation RenderPage()
	{
		device = new PdfMetafileRenderer2(lwd(), lwa(), false, lwc());
		device.__n4523540f1504cd17100c4835();
		Play();
		return ((PdfMetafileRenderer2)device).PageCanvas();
	}
	private void Play()
	{
		// Playback starts at the offset given by aiwm() rather than at the stream's beginning.
		System.IO.Stream stream = lwd().aiwl();
		stream.Position = lwd().aiwm();
		pdfWmfStreamReader = new WmfReader(stream);
		pdfWmfRecordReader = new RecordStream(pdfWmfStreamReader);
		// The loop ends at the stream end, on the lwc()/lwb() stop condition, on a truncated
		// header or body, or when DispatchRecord returns false; none of these throw, so truncated
		// data yields a partial drawing.
		while (stream.Position < stream.Length)
		{
			if (lwc().atcv() && lwb())
			{
				return;
			}
			// Six bytes must remain for the header read; with only four left the loop exits
			// instead of reading past the end.
			if (stream.Position + 6 > stream.Length)
			{
				return;
			}
			pdfWmfRecordReader.aiuc();
			// Example: position 100, aiua() 40, length 130 gives 140 > 130, so the record is
			// dropped and playback ends.
			if (stream.Position + pdfWmfRecordReader.aiua() > stream.Length)
			{
				return;
			}
			if (!DispatchRecord())
			{
				return;
			}
			// Reached only after a record was dispatched successfully.
			pdfWmfRecordReader.aiud();
		}
	}
	/// <summary>
	/// Returns false only for None, which ends playback; every other type, unknown ones included,
	/// returns true so playback continues.
	/// </summary>
	protected virtual bool DispatchRecord()
	{
		switch (pdfWmfRecordReader.aity())
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.None:
			return false;
		// SaveDC and RestoreDC map to rpw and rpx on jeo(); ExtTextOut uses the same pair to
		// bracket its clipping.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSaveDC:
			device.jeo().rpw();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfRestoreDC:
			device.jeo().rpx();
			break;
		// These types only produce a warning; their parameters are not read here.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfRealizePalette:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSETRELABS:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetStretchBltMode:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetMapperFlags:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetDibToDev:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetTextJustification:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfResizePalette:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetPalEntries:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfAnimatePalette:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfExtFloodFill:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSETLAYOUT:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSelectPalette:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfFloodFill:
			WarnUnsupportedRecord(pdfWmfRecordReader.aity());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetBkColor:
		{
			ActionValue color = pdfWmfStreamReader.opt();
			Context().roq(color);
			break;
		}
		// The index refers to the object table that the Create* handlers fill.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSelectObject:
		{
			int gdiObjectIndex = pdfWmfStreamReader.ReadUInt16();
			Context().rog(gdiObjectIndex);
			break;
		}
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetTextAlign:
			Context().roq((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTextAlign)pdfWmfStreamReader.ReadUInt16());
			break;
		// Window and viewport records all go to the mapping object from roh(); origins come from
		// opu, extents and offsets from opw, and scale factors from oqb.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetWindowOrg:
			Context().roh().__n6b86b273ff34fce19d6b804e(pdfWmfStreamReader.opu());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetWindowExt:
			Context().roh().__nd4735e3a265e16eee03f5971(pdfWmfStreamReader.opw());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetViewportOrg:
			Context().roh().__nd4735e3a265e16eee03f5971(pdfWmfStreamReader.opu());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetViewportExt:
			Context().roh().__n6b86b273ff34fce19d6b804e(pdfWmfStreamReader.opw());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfOffsetWindowOrg:
			Context().roh().__ne7f6c011776e8db7cd330b54(pdfWmfStreamReader.opw());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfOffsetViewportOrg:
			Context().roh().__nef2d127de37b942baad06145(pdfWmfStreamReader.opw());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfScaleViewportExt:
			Context().roh().__n6b86b273ff34fce19d6b804e(pdfWmfStreamReader.oqb());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfScaleWindowExt:
			Context().roh().__n4e07408562bedb8b60ce05c1(pdfWmfStreamReader.oqb());
			break;
		// Clip records go to the context: OffsetClipRgn takes a size from opw, while Exclude and
		// Intersect take a rectangle from opy.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfOffsetClipRgn:
			Context().rot(pdfWmfStreamReader.opw());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfLineTo:
			device.jeo().rpx(pdfWmfStreamReader.opu());
			break;
		// MoveTo passes true as the second argument to rpt, whereas LineTo goes through rpx with
		// the point alone.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfMoveTo:
			device.jeo().rpt(pdfWmfStreamReader.opu(), true);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfExcludeClipRect:
			Context().rot(pdfWmfStreamReader.opy());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfIntersectClipRect:
			Context().roq(pdfWmfStreamReader.opy());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfArc:
			Arc();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfEllipse:
			Ellipse();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfPie:
			Pie();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfChord:
			Chord();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfRectangle:
			device.__n6b86b273ff34fce19d6b804e(pdfWmfStreamReader.opy());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfCreatePenIndirect:
			CreatePenIndirect();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfCreateFontIndirect:
			CreateFontIndirect();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfCreateBrushIndirect:
			CreateBrushIndirect();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfPaintRegion:
			PaintRegion();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfPolygon:
			Polygon();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfPolyline:
			Polyline();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSelectClipRegion:
			SelectClipRegion();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfFillRegion:
			FillRegion();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfFrameRegion:
			FrameRegion();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfInvertRegion:
			InvertRegion();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetPixel:
			SetPixel();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfTextOut:
			TextOut();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfExtTextOut:
			ExtTextOut();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfPolyPolygon:
			PolyPolygon();
			break;
		// StretchDib, DibBitBlt and DibStretchBlt receive aiua() so they can work out how many
		// bytes remain for the bitmap after their fixed fields.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfStretchDib:
			StretchDib(pdfWmfRecordReader.aiua());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetTextCharExtra:
			SetTextCharExtra();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetBkMode:
			Context().roq((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBackgroundMode)pdfWmfStreamReader.ReadInt16());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetMapMode:
		{
			LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode mapMode = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode)pdfWmfStreamReader.ReadInt16();
			Context().roh().__n6b86b273ff34fce19d6b804e(mapMode);
			break;
		}
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetTextColor:
			Context().rot(pdfWmfStreamReader.opt());
			break;
		// Removes by index; the Create* handlers add through the object overload of aeyb.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfDeleteObject:
		{
			int gdiObjectIndex = pdfWmfStreamReader.ReadUInt16();
			Objects().aeyb(gdiObjectIndex);
			break;
		}
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfCreatePalette:
			CreatePalette();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfCreatePatternBrush:
			CreatePatternBrush();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfEscape:
			Escape();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfRoundRect:
			RoundRect();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfPATBLT:
			PatBlt();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfCreateRegion:
			CreateRegion();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfDibBitBlt:
			DibBitBlt(pdfWmfRecordReader.aiua());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfDibStretchBlt:
			DibStretchBlt(pdfWmfRecordReader.aiua());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfDibCreatePatternBrush:
			CreateDibPatternBrush();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSETROP2:
			SetRop2();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfSetPolyFillMode:
			SetPolyFillMode();
			break;
		// Unknown types are reported with their numeric value and playback moves on.
		default:
			WarnUnknownRecord(pdfWmfRecordReader.aity());
			break;
		}
		return true;
	}
	/// <summary>
	/// Emits a Layout warning with code 10 carrying the record's name from RecordNames.
	/// </summary>
	private void WarnUnsupportedRecord(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType A_0)
	{
		string text = RecordNames.oqm(A_0);
		int code = 10;
		lwe().__n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Base.WarningTypeCore.Layout, LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, LanvoDex.Actions.PdfNamedAction.b("", code), text);
	}
	/// <summary>
	/// Emits a MainContent warning with code 0 carrying the numeric type instead of a name.
	/// </summary>
	private void WarnUnknownRecord(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType A_0)
	{
		int code = 0;
		lwe().__n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Base.WarningTypeCore.MainContent, LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, LanvoDex.Actions.PdfNamedAction.b("", code), (int)A_0);
	}
	/// <summary>
	/// Reads the region index, then the brush index, and draws the region with no pen and the fill
	/// from rot(brushIndex). The aeya result is cast explicitly, so an entry that is not a
	/// GdiObject raises InvalidCastException.
	/// </summary>
	private void FillRegion()
	{
		int gdiObjectIndex = pdfWmfStreamReader.ReadUInt16();
		int brushIndex = pdfWmfStreamReader.ReadUInt16();
		GdiObject region = (GdiObject)Objects().aeya(gdiObjectIndex);
		device.__n6b86b273ff34fce19d6b804e(region, null, Context().rot(brushIndex));
	}
	private void FrameRegion()
	{
		int gdiObjectIndex = pdfWmfStreamReader.ReadUInt16();
		int brushIndex = pdfWmfStreamReader.ReadUInt16();
		// The first of the two trailing values is discarded; the second becomes the ColorBrush's
		// second argument.
		pdfWmfStreamReader.ReadInt16();
		int height = pdfWmfStreamReader.ReadInt16();
		ColorBrush pen = new ColorBrush(Context().rot(brushIndex), height);
		GdiObject region = (GdiObject)Objects().aeya(gdiObjectIndex);
		device.__n6b86b273ff34fce19d6b804e(region, pen, null);
	}
	/// <summary>
	/// Passes a ColorBrush built from ActionValue.abdb in the pen position, with no fill.
	/// </summary>
	private void InvertRegion()
	{
		int gdiObjectIndex = pdfWmfStreamReader.ReadUInt16();
		GdiObject region = (GdiObject)Objects().aeya(gdiObjectIndex);
		device.__n6b86b273ff34fce19d6b804e(region, new ColorBrush(ActionValue.abdb), null);
	}
	/// <summary>
	/// The fill comes from the context's rom() rather than from a brush named in the record.
	/// </summary>
	private void PaintRegion()
	{
		int gdiObjectIndex = pdfWmfStreamReader.ReadUInt16();
		GdiObject region = (GdiObject)Objects().aeya(gdiObjectIndex);
		device.__n6b86b273ff34fce19d6b804e(region, null, Context().rom());
	}
	/// <summary>
	/// Reads no palette data; it only adds an entry to the object table.
	/// </summary>
	private void CreatePalette()
	{
		PaletteObject palette = new PaletteObject();
		Objects().aeyb(palette);
	}
	/// <summary>
	/// The Create* handlers share one pattern: build an object, let it parse its own fields from
	/// pdfWmfStreamReader, then add it to the table; the reader is left wherever that parser stops.
	/// </summary>
	private void CreateRegion()
	{
		GdiObject region = new GdiObject();
		region.aiui(pdfWmfStreamReader);
		Objects().aeyb(region);
	}
	private void CreatePenIndirect()
	{
		PaletteObject pen = new PaletteObject();
		pen.ador(pdfWmfStreamReader);
		Objects().aeyb(pen);
	}
	private void CreateBrushIndirect()
	{
		BrushObject brush = new BrushObject();
		brush.wpq(pdfWmfStreamReader);
		Objects().aeyb(brush);
	}
	private void CreateFontIndirect()
	{
		FontObject font = new FontObject();
		font.__n5feceb66ffc86f38d952786c(pdfWmfStreamReader);
		Objects().aeyb(font);
	}
	private void CreatePatternBrush()
	{
		BrushObject brush = new BrushObject();
		brush.wpp(pdfWmfStreamReader);
		Objects().aeyb(brush);
	}
	/// <summary>
	/// The leading 32-bit value is skipped before the brush parses the rest.
	/// </summary>
	private void CreateDibPatternBrush()
	{
		pdfWmfStreamReader.ReadInt32();
		BrushObject brush = new BrushObject();
		brush.__nd4735e3a265e16eee03f5971(pdfWmfStreamReader);
		Objects().aeyb(brush);
	}
	private void SetPolyFillMode()
	{
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiFillMode fillMode = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiFillMode)pdfWmfStreamReader.ReadUInt16();
		Context().roq(fillMode);
	}
	private void SetRop2()
	{
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBinaryRasterOperation binaryRasterOperation = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBinaryRasterOperation)pdfWmfStreamReader.ReadUInt16();
		Context().roq(binaryRasterOperation);
	}
	private void SetTextCharExtra()
	{
		int extraSpace = pdfWmfStreamReader.ReadInt16();
		Context().rpb(extraSpace);
	}
	/// <summary>
	/// Reads the count, then that many characters decoded with ron().aiuv(), an optional extra
	/// byte, and finally the origin; the order matters because each read advances the shared
	/// reader.
	/// </summary>
	private void TextOut()
	{
		int num = pdfWmfStreamReader.ReadUInt16();
		string text = pdfWmfStreamReader.opt(num, Context().ron().aiuv());
		if (FontNameHelper.abqi(num))
		{
			pdfWmfStreamReader.BaseStream.Position++;
		}
		System.Drawing.PointF origin = pdfWmfStreamReader.opu();
		DrawText(origin, text, null);
	}
	/// <summary>
	/// Text is always drawn in Compatible graphics mode with roj() and rok() from the context; a
	/// null spacing array means no per-character spacing.
	/// </summary>
	private void DrawText(System.Drawing.PointF A_0, string A_1, System.Drawing.SizeF[] A_2)
	{
		device.__n6b86b273ff34fce19d6b804e(A_0, A_1, A_2, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode.Compatible, Context().roj(), Context().rok());
	}
	/// <summary>
	/// Field order is origin, count and option flags, an optional rectangle, the string or glyph
	/// indices, an optional extra byte, and then the optional spacing array.
	/// </summary>
	private void ExtTextOut()
	{
		System.Drawing.PointF pointF = pdfWmfStreamReader.opu();
		int num = pdfWmfStreamReader.ReadUInt16();
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.WmfExtTextOutOptions wmfExtTextOutOptions = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.WmfExtTextOutOptions)pdfWmfStreamReader.ReadInt16();
		System.Drawing.RectangleF rect = System.Drawing.RectangleF.Empty;
		// The rectangle is present only when Opaque or Clipped is set; otherwise it stays Empty.
		if ((wmfExtTextOutOptions & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.WmfExtTextOutOptions.Opaque) != 0 || (wmfExtTextOutOptions & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.WmfExtTextOutOptions.Clipped) != 0)
		{
			rect = pdfWmfStreamReader.opx();
		}
		string text;
		// Without GlyphIndex the data is decoded as text; with it, the values are read as glyph
		// indices and mapped back to characters through the current font.
		if ((wmfExtTextOutOptions & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.WmfExtTextOutOptions.GlyphIndex) == 0)
		{
			text = pdfWmfStreamReader.opt(num, Context().ron().aiuv());
		}
		else
		{
			int[] glyphs = pdfWmfStreamReader.opt(num);
			text = GlyphsToText(glyphs);
		}
		if (FontNameHelper.abqi(num))
		{
			pdfWmfStreamReader.ReadByte();
		}
		// Must follow the string and the skipped byte, because the spacing values come after them.
		System.Drawing.SizeF[] spacing = ReadSpacing(num, wmfExtTextOutOptions);
		// The opaque fill and the clip are set between this save and the restore below, so they do
		// not outlast this text record.
		device.jeo().rpw();
		if ((wmfExtTextOutOptions & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.WmfExtTextOutOptions.Opaque) != 0)
		{
			device.__nd4735e3a265e16eee03f5971(rect);
		}
		if ((wmfExtTextOutOptions & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.WmfExtTextOutOptions.Clipped) != 0)
		{
			Context().roq(rect);
		}
		DrawText(pointF, text, spacing);
		device.jeo().rpx();
	}
	/// <summary>
	/// Returns an empty string when roo(), zbc() or wyk() is null, so the glyph text draws as
	/// nothing. Otherwise each glyph is mapped through the font info's wws(glyph).ahsp() and then
	/// CharCodeConverter.afke, and the results are appended in order.
	/// </summary>
	private string GlyphsToText(int[] A_0)
	{
		if (Context().roo() == null)
		{
			return string.Empty;
		}
		if (Context().roo().zbc() == null)
		{
			return string.Empty;
		}
		if (Context().roo().zbc().wyk() == null)
		{
			return string.Empty;
		}
		FontInfo fontInfo = Context().roo().zbc().wyk();
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(A_0.Length);
		for (int i = 0; i < A_0.Length; i++)
		{
			int glyph = A_0[i];
			stringBuilder.Append(CharCodeConverter.afke(fontInfo.wws(glyph).ahsp()));
		}
		return stringBuilder.ToString();
	}
	/// <summary>
	/// Returns null when ExtTextOutHelper.abrx rejects the current encoding or when too few bytes
	/// remain. Each character needs 2 bytes, or 4 with Pdy; for example, 5 characters with Pdy need
	/// 20 bytes, and if aiub() reports 18 the method returns null without reading anything.
	/// </summary>
	private System.Drawing.SizeF[] ReadSpacing(int A_0, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.WmfExtTextOutOptions A_1)
	{
		if (!ExtTextOutHelper.abrx(Context().ron().aiuv()))
		{
			return null;
		}
		int num;
		if ((A_1 & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.WmfExtTextOutOptions.Pdy) != 0)
		{
			num = 4 * A_0;
		}
		else
		{
			num = 2 * A_0;
		}
		if (pdfWmfRecordReader.aiub() < num)
		{
			return null;
		}
		System.Drawing.SizeF[] array = new System.Drawing.SizeF[A_0];
		for (int i = 0; i < A_0; i++)
		{
			array[i] = ReadSpacingEntry(A_1);
		}
		return array;
	}
	/// <summary>
	/// The width is a signed 16-bit value negated under RtlReading, so a stored 12 becomes -12.
	/// With Pdy a second value is read and negated as the height; otherwise the height is 0.
	/// </summary>
	private System.Drawing.SizeF ReadSpacingEntry(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.WmfExtTextOutOptions A_0)
	{
		int width = pdfWmfStreamReader.ReadInt16();
		if ((A_0 & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.WmfExtTextOutOptions.RtlReading) != 0)
		{
			width = -width;
		}
		if ((A_0 & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.WmfExtTextOutOptions.Pdy) != 0)
		{
			int height = -pdfWmfStreamReader.ReadInt16();
			return new System.Drawing.SizeF(width, height);
		}
		return new System.Drawing.SizeF(width, 0f);
	}
	/// <summary>
	/// Reads the color before the point.
	/// </summary>
	private void SetPixel()
	{
		ActionValue color = pdfWmfStreamReader.opt();
		System.Drawing.PointF point = pdfWmfStreamReader.opu();
		device.__n6b86b273ff34fce19d6b804e(point, color);
	}
	/// <summary>
	/// Polyline and Polygon read the same point list through zalnenor but call different device
	/// overloads; PolyPolygon reads its list through oqa.
	/// </summary>
	private void Polyline()
	{
		device.__nd4735e3a265e16eee03f5971(pdfWmfStreamReader.zalnenor());
	}
	private void Polygon()
	{
		device.__n6b86b273ff34fce19d6b804e(pdfWmfStreamReader.zalnenor());
	}
	private void PolyPolygon()
	{
		device.__nd4735e3a265e16eee03f5971(pdfWmfStreamReader.oqa());
	}
	/// <summary>
	/// Reads two points and then the bounding rectangle; Arc passes the points in the order they
	/// were read.
	/// </summary>
	private void Arc()
	{
		System.Drawing.PointF point2D = pdfWmfStreamReader.opu();
		System.Drawing.PointF point2D2 = pdfWmfStreamReader.opu();
		System.Drawing.RectangleF rectangle = pdfWmfStreamReader.opy();
		device.__n4e07408562bedb8b60ce05c1(rectangle, point2D, point2D2);
	}
	private void Ellipse()
	{
		device.__n4e07408562bedb8b60ce05c1(pdfWmfStreamReader.opy());
	}
	/// <summary>
	/// Pie and Chord pass the second point before the first, unlike Arc.
	/// </summary>
	private void Pie()
	{
		System.Drawing.PointF point2D = pdfWmfStreamReader.opu();
		System.Drawing.PointF point2D2 = pdfWmfStreamReader.opu();
		System.Drawing.RectangleF rectangle = pdfWmfStreamReader.opy();
		device.__n6b86b273ff34fce19d6b804e(rectangle, point2D2, point2D);
	}
	private void Chord()
	{
		System.Drawing.PointF point2D = pdfWmfStreamReader.opu();
		System.Drawing.PointF point2D2 = pdfWmfStreamReader.opu();
		System.Drawing.RectangleF rectangle = pdfWmfStreamReader.opy();
		device.__nd4735e3a265e16eee03f5971(rectangle, point2D2, point2D);
	}
	/// <summary>
	/// The corner size is read before the rectangle.
	/// </summary>
	private void RoundRect()
	{
		System.Drawing.SizeF corner = pdfWmfStreamReader.opw();
		System.Drawing.RectangleF rectangle = pdfWmfStreamReader.opy();
		device.__n6b86b273ff34fce19d6b804e(rectangle, corner);
	}
	/// <summary>
	/// The fixed fields are a 4-byte operation, a skipped 2-byte value and two 8-byte rectangles,
	/// 22 bytes in all; the rest goes to Blit as the bitmap length. For example, A_0 of 100 leaves
	/// 78. Bitmap presence is always passed as true.
	/// </summary>
	private void StretchDib(int A_0)
	{
		int consumed = 0;
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation gdiTernaryRasterOperation = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation)pdfWmfStreamReader.ReadInt32();
		pdfWmfStreamReader.ReadUInt16();
		consumed += 6;
		System.Drawing.RectangleF source = pdfWmfStreamReader.opz();
		System.Drawing.RectangleF destination = pdfWmfStreamReader.opz();
		consumed += 16;
		Blit(gdiTernaryRasterOperation, source, destination, true, A_0 - consumed);
	}
	/// <summary>
	/// Consumes 20 fixed bytes when a bitmap is present, or 22 without one because an extra 2-byte
	/// value is skipped; the remainder is passed on as the bitmap length.
	/// </summary>
	private void DibStretchBlt(int A_0)
	{
		int num = 0;
		bool hasBitmap = HasBitmap(A_0, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfDibBitBlt);
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation operation = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation)pdfWmfStreamReader.ReadInt32();
		System.Drawing.RectangleF source = pdfWmfStreamReader.opz();
		num += 12;
		if (!hasBitmap)
		{
			pdfWmfStreamReader.ReadInt16();
			num += 2;
		}
		System.Drawing.RectangleF destination = pdfWmfStreamReader.opz();
		num += 8;
		Blit(operation, source, destination, hasBitmap, A_0 - num);
	}
	/// <summary>
	/// The source origin comes from two UInt16 values, the first becoming Y and the second X, and
	/// its size is copied from the destination. Example: reading 10 then 20 with a 50x30
	/// destination gives a source of (20, 10, 50, 30).
	/// </summary>
	private void DibBitBlt(int A_0)
	{
		int num = 0;
		bool hasBitmap = HasBitmap(A_0, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfDibBitBlt);
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation operation = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation)pdfWmfStreamReader.ReadInt32();
		float val = pdfWmfStreamReader.ReadUInt16();
		float val2 = pdfWmfStreamReader.ReadUInt16();
		num += 8;
		if (!hasBitmap)
		{
			pdfWmfStreamReader.ReadInt16();
			num += 2;
		}
		System.Drawing.RectangleF rectangle = pdfWmfStreamReader.opz();
		num += 8;
		System.Drawing.RectangleF rectangle2 = new System.Drawing.RectangleF(val2, val, rectangle.Width, rectangle.Height);
		Blit(operation, rectangle2, rectangle, hasBitmap, A_0 - num);
	}
	/// <summary>
	/// Only SrcCopy with a bitmap, and the four listed Src operations with a bitmap, read and draw
	/// the bitmap; D does nothing, PatCopy fills the destination, and every other case warns.
	/// </summary>
	private void Blit(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation A_0, System.Drawing.RectangleF A_1, System.Drawing.RectangleF A_2, bool A_3, int A_4)
	{
		switch (A_0)
		{
		// Nothing is drawn and no warning is raised.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.D:
			return;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.SrcCopy:
			if (A_3)
			{
				device.__n6b86b273ff34fce19d6b804e(A_1, A_2, PaperFormatLoader.ReadBitmapAt(pdfWmfStreamReader, A_4));
			}
			else
			{
				WarnRasterOperation(A_0);
			}
			return;
		// These draw the bitmap when one is present, but they warn whether or not anything was
		// drawn.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.SrcErase:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.SrcInvert:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.SrcAnd:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.SrcPaint:
			if (A_3)
			{
				device.__n6b86b273ff34fce19d6b804e(A_1, A_2, PaperFormatLoader.ReadBitmapAt(pdfWmfStreamReader, A_4));
			}
			WarnRasterOperation(A_0);
			return;
		// Fills the destination through the same device call that PatBlt uses; no bitmap bytes are
		// read.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.PatCopy:
			device.__n4b227777d4dd1fc61c6f884f(A_2);
			return;
		default:
			WarnRasterOperation(A_0);
			return;
		}
	}
	/// <summary>
	/// Besides emitting warning code 3 with the operation's name, it sets atcr(true) on lwc().
	/// </summary>
	private void WarnRasterOperation(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation A_0)
	{
		int code = 3;
		lwe().__n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Base.WarningTypeCore.MainContent, LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, LanvoDex.Actions.PdfNamedAction.b("", code), RecordNames.oqm(A_0));
		lwc().atcr(true);
	}
	/// <summary>
	/// Reads two 16-bit values and nothing else.
	/// </summary>
	private void Escape()
	{
		pdfWmfStreamReader.ReadInt16();
		pdfWmfStreamReader.ReadUInt16();
	}
	/// <summary>
	/// The leading 32-bit value is skipped, and the rectangle is filled whatever that value was.
	/// </summary>
	private void PatBlt()
	{
		pdfWmfStreamReader.ReadInt32();
		System.Drawing.RectangleF rectangle = pdfWmfStreamReader.opz();
		device.__n4b227777d4dd1fc61c6f884f(rectangle);
	}
	/// <summary>
	/// Builds a System.Drawing.Region as the union of the GdiObject's rectangles, starting from
	/// empty, and installs it as the clip in Copy mode. It does nothing when the entry is not a
	/// GdiObject, and an empty rectangle list yields an empty clip region.
	/// </summary>
	private void SelectClipRegion()
	{
		int gdiObjectIndex = pdfWmfStreamReader.ReadUInt16();
		object obj = Objects().aeya(gdiObjectIndex);
		if (obj is GdiObject)
		{
			GdiObject obj2 = (GdiObject)obj;
			System.Drawing.Region region = new System.Drawing.Region();
			region.MakeEmpty();
			foreach (System.Drawing.RectangleF rectangle in obj2.aiui())
			{
				region.Union(rectangle);
			}
			Context().roq(region, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Copy);
		}
	}
	/// <summary>
	/// The record's total size in 16-bit words, (remaining bytes + 6) / 2, is compared with 3 plus
	/// the type's high byte, which the WMF format uses as the count of fixed parameter words; a
	/// mismatch means extra bitmap data follows. Example: for a high byte of 9, a remaining size of
	/// 18 gives (18 + 6) / 2 = 12 = 9 + 3, so no bitmap is present.
	/// </summary>
	private static bool HasBitmap(int A_0, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType A_1)
	{
		return (A_0 + 6) / 2 != ((int)A_1 >> 8) + 3;
	}
}
