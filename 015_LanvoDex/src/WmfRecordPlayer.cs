/*
 * Plays the records of a WMF stream against a renderer, either to measure the drawing's bounds
 * (GetBounds) or to produce page content (CreateContent). Each entry point first builds its
 * renderer and starts it, then calls Play, so the renderer field is always set before any record
 * handler runs. Play seeks to the metafile's data offset, builds a fresh reader and decoder, and
 * loops: read a record header, dispatch it through PlayRecord, then skip whatever payload the
 * handler left unread. Handlers change state in the renderer's device context and its object
 * table, and create calls add regions, pens, brushes and fonts that later records select or draw
 * by index.
 */
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class WmfRecordPlayer : ElementWriter {
	/// <summary>
	/// Set by each Play call and shared by all record handlers; null until the first playback.
	/// </summary>
	private WmfStreamReader reader;
	private RecordDecoder decoder;
	/// <summary>
	/// Null until GetBounds or CreateContent runs; its concrete type decides whether playback
	/// measures or draws.
	/// </summary>
	private MetafileRendererBase renderer;

	/// <summary>
	/// Uses a new PageCache when the caller does not supply one.
	/// </summary>
	public WmfRecordPlayer(ByteReader source)
		: this(source, new PageCache()) {
	}

	public WmfRecordPlayer(ByteReader source, PageCache cache)
		: base(source, cache) {
	}

	/// <summary>
	/// Exposed for subclasses that override PlayRecord; valid only while Play is running or after
	/// it has run.
	/// </summary>
	protected WmfStreamReader Reader {
		get { return reader; }
	}

	/// <summary>
	/// Looked up through the renderer on every access rather than cached, so handlers always act on
	/// whatever context the renderer currently reports.
	/// </summary>
	private GdiContext Context {
		get { return renderer.DeviceContext().Context(); }
	}

	private BrushSelection Objects {
		get { return renderer.DeviceContext().ObjectTable(); }
	}

	protected RecordDecoder Decoder {
		get { return decoder; }
	}

	/// <summary>
	/// Plays the whole metafile through a bounds renderer and returns the rectangle it collected;
	/// the cast holds because the field was assigned just above.
	/// </summary>
	public RectangleF GetBounds() {
		renderer = new MetafileBoundsRenderer(GetMetafile(), false);
		renderer.Start();
		Play();
		return ((MetafileBoundsRenderer)renderer).GetBounds();
	}

	/// <summary>
	/// Same sequence as GetBounds, but with a content renderer bound to the page and status; its
	/// page transform becomes the resulting content.
	/// </summary>
	protected override ContentStream CreateContent() {
		renderer = new MetafileContentRenderer(GetMetafile(), GetPage(), false, GetStatus());
		renderer.Start();
		Play();
		return ((MetafileContentRenderer)renderer).PageTransform();
	}

	/// <summary>
	/// Playback ends quietly in each stop case, such as a truncated stream, so whatever was drawn
	/// before the bad record is kept.
	/// </summary>
	private void Play() {
		Stream stream = GetMetafile().GetStream();
		stream.Position = GetMetafile().DataOffset();
		reader = new WmfStreamReader(stream);
		decoder = new RecordDecoder(reader);
		while (stream.Position < stream.Length) {
			// WarnRasterOperation sets this flag, so with StopOnUnsupported an unhandled raster
			// operation ends playback before the next record; WarnUnsupported does not set it.
			if (GetStatus().HasUnsupported() && StopOnUnsupported()) {
				return;
			}

			// Fewer than 6 bytes left cannot hold a record header (a 4-byte size and a 2-byte
			// type), so the trailing bytes are ignored.
			if (stream.Position + 6L > stream.Length) {
				return;
			}

			decoder.ReadRecordHeader();
			// RecordSize is compared against the bytes after the header, so a record claiming more
			// payload than the stream holds ends playback instead of reading past the end.
			if (stream.Position + decoder.RecordSize() > stream.Length) {
				return;
			}

			if (!PlayRecord()) {
				return;
			}

			// Lets handlers read only the fields they need: Escape, CreatePalette and the ignored
			// records leave most or all of their payload for this call to skip.
			decoder.SkipToRecordEnd();
		}
	}

	/// <summary>
	/// Returns false only for the None record type, which stops Play. Every other type, handled or
	/// not, returns true so playback continues with the next record.
	/// </summary>
	protected virtual bool PlayRecord() {
		GdiWmfRecordType recordType = decoder.RecordType();
		switch (recordType) {
			case GdiWmfRecordType.None:
				return false;
			case GdiWmfRecordType.WmfDeleteObject:
				// The 16-bit argument is an index into the object table filled by the Create
				// records below.
				Objects.DeleteObject(reader.ReadUInt16());
				break;
			case GdiWmfRecordType.WmfSetWindowOrg:
				Context.Mapping().SetWindowOrigin(reader.ReadPoint());
				break;
			case GdiWmfRecordType.WmfSetWindowExt:
				Context.Mapping().SetWindowExtent(reader.ReadSize());
				break;
			case GdiWmfRecordType.WmfOffsetWindowOrg:
				Context.Mapping().OffsetWindowOrigin(reader.ReadSize());
				break;
			case GdiWmfRecordType.WmfScaleWindowExt:
				Context.Mapping().ScaleWindowExtent(reader.ReadScale());
				break;
			case GdiWmfRecordType.WmfSetViewportOrg:
				Context.Mapping().SetViewportOrigin(reader.ReadPoint());
				break;
			case GdiWmfRecordType.WmfSetViewportExt:
				Context.Mapping().SetViewportExtent(reader.ReadSize());
				break;
			case GdiWmfRecordType.WmfOffsetViewportOrg:
				Context.Mapping().OffsetViewportOrigin(reader.ReadSize());
				break;
			case GdiWmfRecordType.WmfScaleViewportExt:
				Context.Mapping().ScaleViewportExtent(reader.ReadScale());
				break;
			case GdiWmfRecordType.WmfSetMapMode:
				// The 16-bit value is cast straight to GdiMapMode without a range check.
				GdiMapMode mapMode = (GdiMapMode)reader.ReadInt16();
				Context.Mapping().SetMapMode(mapMode);
				break;
			case GdiWmfRecordType.WmfExcludeClipRect:
				Context.ExcludeClip(reader.ReadBounds());
				break;
			case GdiWmfRecordType.WmfIntersectClipRect:
				Context.IntersectClip(reader.ReadBounds());
				break;
			case GdiWmfRecordType.WmfOffsetClipRgn:
				Context.OffsetClip(reader.ReadSize());
				break;
			case GdiWmfRecordType.WmfSelectClipRegion:
				SelectClipRegion();
				break;
			case GdiWmfRecordType.WmfLineTo:
				renderer.DeviceContext().LineTo(reader.ReadPoint());
				break;
			case GdiWmfRecordType.WmfMoveTo:
				renderer.DeviceContext().MoveTo(reader.ReadPoint(), true);
				break;
			case GdiWmfRecordType.WmfSaveDC:
				renderer.DeviceContext().Save();
				break;
			case GdiWmfRecordType.WmfRestoreDC:
				renderer.DeviceContext().Restore();
				break;
			case GdiWmfRecordType.WmfSetTextAlign:
				Context.SetTextAlign((GdiTextAlign)reader.ReadUInt16());
				break;
			case GdiWmfRecordType.WmfSetBkColor:
				Context.SetBackgroundColor(reader.ReadColor());
				break;
			case GdiWmfRecordType.WmfSetTextColor:
				Context.SetTextColor(reader.ReadColor());
				break;
			case GdiWmfRecordType.WmfSetBkMode:
				Context.SetBackgroundMode((GdiBackgroundMode)reader.ReadInt16());
				break;
			case GdiWmfRecordType.WmfSelectObject:
				Context.SelectObject(reader.ReadUInt16());
				break;
			case GdiWmfRecordType.WmfSetPolyFillMode:
				SetPolyFillMode();
				break;
			case GdiWmfRecordType.WmfSETROP2:
				SetRop2();
				break;
			case GdiWmfRecordType.WmfSetTextCharExtra:
				SetTextCharExtra();
				break;
			case GdiWmfRecordType.WmfCreateRegion:
				CreateRegion();
				break;
			case GdiWmfRecordType.WmfCreatePenIndirect:
				CreatePenIndirect();
				break;
			case GdiWmfRecordType.WmfCreateBrushIndirect:
				CreateBrushIndirect();
				break;
			case GdiWmfRecordType.WmfCreateFontIndirect:
				CreateFontIndirect();
				break;
			case GdiWmfRecordType.WmfCreatePatternBrush:
				CreatePatternBrush();
				break;
			case GdiWmfRecordType.WmfDibCreatePatternBrush:
				DibCreatePatternBrush();
				break;
			case GdiWmfRecordType.WmfCreatePalette:
				CreatePalette();
				break;
			case GdiWmfRecordType.WmfFillRegion:
				FillRegion();
				break;
			case GdiWmfRecordType.WmfFrameRegion:
				FrameRegion();
				break;
			case GdiWmfRecordType.WmfInvertRegion:
				InvertRegion();
				break;
			case GdiWmfRecordType.WmfPaintRegion:
				PaintRegion();
				break;
			case GdiWmfRecordType.WmfPolygon:
				Polygon();
				break;
			case GdiWmfRecordType.WmfPolyline:
				Polyline();
				break;
			case GdiWmfRecordType.WmfPolyPolygon:
				PolyPolygon();
				break;
			case GdiWmfRecordType.WmfRectangle:
				// The Rectangle record is handed to the renderer's fill call, which receives only
				// the bounds.
				renderer.FillRectangle(reader.ReadBounds());
				break;
			case GdiWmfRecordType.WmfRoundRect:
				RoundRect();
				break;
			case GdiWmfRecordType.WmfEllipse:
				Ellipse();
				break;
			case GdiWmfRecordType.WmfArc:
				Arc();
				break;
			case GdiWmfRecordType.WmfPie:
				Pie();
				break;
			case GdiWmfRecordType.WmfChord:
				Chord();
				break;
			case GdiWmfRecordType.WmfSetPixel:
				SetPixel();
				break;
			case GdiWmfRecordType.WmfTextOut:
				TextOut();
				break;
			case GdiWmfRecordType.WmfExtTextOut:
				ExtTextOut();
				break;
			case GdiWmfRecordType.WmfEscape:
				Escape();
				break;
			case GdiWmfRecordType.WmfPATBLT:
				PatBlt();
				break;
			case GdiWmfRecordType.WmfStretchDib:
				StretchDib(decoder.RecordSize());
				break;
			case GdiWmfRecordType.WmfDibStretchBlt:
				DibStretchBlt(decoder.RecordSize());
				break;
			case GdiWmfRecordType.WmfDibBitBlt:
				DibBitBlt(decoder.RecordSize());
				break;
			case GdiWmfRecordType.WmfSelectPalette:
			case GdiWmfRecordType.WmfRealizePalette:
			case GdiWmfRecordType.WmfSetPalEntries:
			case GdiWmfRecordType.WmfResizePalette:
			case GdiWmfRecordType.WmfAnimatePalette:
			case GdiWmfRecordType.WmfFloodFill:
			case GdiWmfRecordType.WmfExtFloodFill:
			case GdiWmfRecordType.WmfSetDibToDev:
			case GdiWmfRecordType.WmfSetTextJustification:
			case GdiWmfRecordType.WmfSetMapperFlags:
			case GdiWmfRecordType.WmfSETRELABS:
			case GdiWmfRecordType.WmfSetStretchBltMode:
			case GdiWmfRecordType.WmfSETLAYOUT:
				// These record types are recognised but have no effect on output; each one adds a
				// layout warning and its payload is skipped by Play.
				WarnIgnored(recordType);
				break;
			default:
				// Unknown types get a content warning carrying the numeric type, but the
				// unsupported flag checked by Play stays unset.
				WarnUnsupported(recordType);
				break;
		}

		return true;
	}

	private void WarnIgnored(GdiWmfRecordType recordType) {
		string text = GdiNames.ToName(recordType);
		GetWarnings().Add(WarningTypeCore.Layout, WarningSourceCore.Metafile, PdfNamedAction.GetString("", 7),
		                  text);
	}

	private void WarnUnsupported(GdiWmfRecordType recordType) {
		GetWarnings().Add(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.GetString("", 9),
		                  (int)recordType);
	}

	private void FillRegion() {
		int regionIndex = reader.ReadUInt16();
		int brushIndex = reader.ReadUInt16();
		// The cast throws if the index refers to an object that is not a region.
		var region = (BitmapInfo)Objects.GetObject(regionIndex);
		renderer.DrawPathObject(region, null, Context.GetBrush(brushIndex));
	}

	private void FrameRegion() {
		int regionIndex = reader.ReadUInt16();
		int brushIndex = reader.ReadUInt16();
		// The first 16-bit value after the brush index is discarded; only the second becomes the
		// frame's line width.
		reader.ReadInt16();
		int lineWidth = reader.ReadInt16();
		var aPen = new ElementStyle(Context.GetBrush(brushIndex), lineWidth);
		var region = (BitmapInfo)Objects.GetObject(regionIndex);
		renderer.DrawPathObject(region, aPen, null);
	}

	private void InvertRegion() {
		int index = reader.ReadUInt16();
		var region = (BitmapInfo)Objects.GetObject(index);
		// The region is stroked with a black style and not filled.
		renderer.DrawPathObject(region, new ElementStyle(Color2.Black), null);
	}

	private void PaintRegion() {
		int index = reader.ReadUInt16();
		var region = (BitmapInfo)Objects.GetObject(index);
		renderer.DrawPathObject(region, null, Context.CurrentBrush());
	}

	private void CreatePalette() {
		// Adds an entry to the object table without reading the palette payload, so the object
		// indices given to later create records still advance by one for this record.
		var palette = new PenCreateRecord();
		Objects.AddObject(palette);
	}

	private void CreateRegion() {
		var region = new BitmapInfo();
		region.Read(reader);
		Objects.AddObject(region);
	}

	private void CreatePenIndirect() {
		var pen = new PenCreateRecord();
		pen.Read(reader);
		Objects.AddObject(pen);
	}

	private void CreateBrushIndirect() {
		var brush = new BrushCreateRecord();
		brush.ReadIndirect(reader);
		Objects.AddObject(brush);
	}

	private void CreateFontIndirect() {
		var font = new FontCreateRecord();
		font.Read(reader);
		Objects.AddObject(font);
	}

	private void CreatePatternBrush() {
		var brush = new BrushCreateRecord();
		brush.ReadPattern(reader);
		Objects.AddObject(brush);
	}

	private void DibCreatePatternBrush() {
		// A leading 4-byte field is discarded before the pattern data is read.
		reader.ReadInt32();
		var brush = new BrushCreateRecord();
		brush.ReadDibPattern(reader);
		Objects.AddObject(brush);
	}

	private void SetPolyFillMode() {
		Context.SetFillMode((GdiFillMode)reader.ReadUInt16());
	}

	private void SetRop2() {
		Context.SetRop2((GdiBinaryRasterOperation)reader.ReadUInt16());
	}

	private void SetTextCharExtra() {
		int extra = reader.ReadInt16();
		Context.SetCharExtra(extra);
	}

	private void TextOut() {
		// The string length is in bytes, and the text is decoded with the charset of the selected
		// font.
		int length = reader.ReadUInt16();
		string text = reader.ReadString(length, Context.CurrentFont().Charset());
		// WMF records are made of 16-bit words, so an odd-length string is followed by one pad
		// byte; for example, a length of 5 skips 1 byte so the position lands on the point.
		if (NameComparer.IsOdd(length)) {
			reader.BaseStream.Position++;
		}

		PointF position = reader.ReadPoint();
		DrawText(position, text, null);
	}

	private void DrawText(PointF position, string text, SizeF[] advances) {
		renderer.DrawText(position, text, advances, GdiGraphicsMode.Compatible, Context.TextSpacing(),
		                  Context.TextAngle());
	}

	/// <summary>
	/// Field order in the record: reference point, character count, options, an optional clip or
	/// opaque rectangle, the characters or glyph indices, an even-length pad, then optional
	/// per-character advances.
	/// </summary>
	private void ExtTextOut() {
		string text;
		PointF position = reader.ReadPoint();
		int count = reader.ReadUInt16();
		var options = (WmfExtTextOutOptions)reader.ReadInt16();
		RectangleF rectangle = RectangleF.Empty;
		if ((options & WmfExtTextOutOptions.Opaque) != 0 || (options & WmfExtTextOutOptions.Clipped) != 0) {
			rectangle = reader.ReadTextRectangle();
		}

		if ((options & WmfExtTextOutOptions.GlyphIndex) == 0) {
			text = reader.ReadString(count, Context.CurrentFont().Charset());
		} else {
			// With GlyphIndex set, each character is a 16-bit glyph index and is mapped back to
			// text through the font metrics.
			int[] glyphs = reader.ReadInt16Values(count);
			text = GlyphsToString(glyphs);
		}

		if (NameComparer.IsOdd(count)) {
			reader.ReadByte();
		}

		SizeF[] advances = ReadCharAdvances(count, options);
		// Save and Restore bracket the clip changes made below, so the clip set for this text does
		// not stay on later records.
		renderer.DeviceContext().Save();
		if ((options & WmfExtTextOutOptions.Opaque) != 0) {
			renderer.ClipRectangle(rectangle);
		}

		if ((options & WmfExtTextOutOptions.Clipped) != 0) {
			Context.IntersectClip(rectangle);
		}

		DrawText(position, text, advances);
		renderer.DeviceContext().Restore();
	}

	/// <summary>
	/// Returns an empty string when the current font has no metrics, so the text then draws
	/// nothing; otherwise each glyph index is looked up and its character code is appended.
	/// </summary>
	private string GlyphsToString(int[] glyphs) {
		if (Context.FontInfo() == null || Context.FontInfo().Font() == null ||
		    Context.FontInfo().Font().Metrics() == null) {
			return string.Empty;
		}

		FontMetrics metrics = Context.FontInfo().Font().Metrics();
		var stringBuilder = new StringBuilder(glyphs.Length);
		foreach (int glyph in glyphs) {
			stringBuilder.Append(BitMask.ToText(metrics.GlyphAt(glyph).Code()));
		}

		return stringBuilder.ToString();
	}

	/// <summary>
	/// Returns null, so that no advances are passed, when the font's charset is not supported or
	/// the record is too short to hold the whole advance array.
	/// </summary>
	private SizeF[] ReadCharAdvances(int count, WmfExtTextOutOptions options) {
		if (!FontCheck.IsSupported(Context.CurrentFont().Charset())) {
			return null;
		}

		// With Pdy each character has an x and a y advance (4 bytes), otherwise only x (2 bytes);
		// for example, 5 characters need 20 or 10 bytes.
		int required = (options & WmfExtTextOutOptions.Pdy) != 0 ? 4 * count : 2 * count;
		if (decoder.BytesLeft() < required) {
			return null;
		}

		var advances = new SizeF[count];
		for (int i = 0; i < count; i++) {
			advances[i] = ReadCharAdvance(options);
		}

		return advances;
	}

	private SizeF ReadCharAdvance(WmfExtTextOutOptions options) {
		int dx = reader.ReadInt16();
		// Right-to-left reading flips the sign of the horizontal advance.
		if ((options & WmfExtTextOutOptions.RtlReading) != 0) {
			dx = -dx;
		}

		// The vertical advance is read only when Pdy is set and is stored negated; without Pdy it
		// is 0.
		int dy = (options & WmfExtTextOutOptions.Pdy) != 0 ? -reader.ReadInt16() : 0;
		return new SizeF(dx, dy);
	}

	private void SetPixel() {
		Color2 color = reader.ReadColor();
		PointF position = reader.ReadPoint();
		renderer.DrawDot(position, color);
	}

	private void Polyline() {
		renderer.DrawPolyline(reader.ReadPoints());
	}

	private void Polygon() {
		renderer.ClosePolyline(reader.ReadPoints());
	}

	private void PolyPolygon() {
		renderer.FillPolyPolygon(reader.ReadPolyPolygon());
	}

	private void Arc() {
		// The end point comes before the start point in the record; Arc passes them to DrawArc in
		// that read order, while Pie and Chord pass start first.
		PointF endPoint = reader.ReadPoint();
		PointF startPoint = reader.ReadPoint();
		RectangleF ellipseBounds = reader.ReadBounds();
		renderer.DrawArc(ellipseBounds, endPoint, startPoint);
	}

	private void Ellipse() {
		renderer.FillEllipse(reader.ReadBounds());
	}

	private void Pie() {
		PointF endPoint = reader.ReadPoint();
		PointF startPoint = reader.ReadPoint();
		RectangleF pieBounds = reader.ReadBounds();
		renderer.FillArc(pieBounds, startPoint, endPoint);
	}

	private void Chord() {
		PointF endPoint = reader.ReadPoint();
		PointF startPoint = reader.ReadPoint();
		RectangleF chordBounds = reader.ReadBounds();
		renderer.DrawChord(chordBounds, startPoint, endPoint);
	}

	private void RoundRect() {
		SizeF roundCornerSize = reader.ReadSize();
		RectangleF rectBounds = reader.ReadBounds();
		renderer.DrawEllipse(rectBounds, roundCornerSize);
	}

	/// <summary>
	/// Counts the bytes read (6 for raster op and usage, 16 for the two 8-byte rectangles) so that
	/// the remaining payload size, size minus 22, can be passed to DrawBitmap as the bitmap length.
	/// </summary>
	private void StretchDib(int size) {
		int consumed = 0;
		var rasterOp = (GdiTernaryRasterOperation)reader.ReadInt32();
		reader.ReadUInt16();
		consumed += 6;
		RectangleF source = reader.ReadRectangle();
		RectangleF destination = reader.ReadRectangle();
		consumed += 16;
		DrawBitmap(rasterOp, source, destination, true, size - consumed);
	}

	private void DibStretchBlt(int size) {
		int consumed = 0;
		// Checked before any read because it depends only on the record size; without a bitmap an
		// extra 16-bit field sits before the destination rectangle.
		bool hasBitmap = HasBitmap(size, GdiWmfRecordType.WmfDibStretchBlt);
		var rasterOp = (GdiTernaryRasterOperation)reader.ReadInt32();
		RectangleF source = reader.ReadRectangle();
		consumed += 12;
		if (!hasBitmap) {
			reader.ReadInt16();
			consumed += 2;
		}

		RectangleF destination = reader.ReadRectangle();
		consumed += 8;
		DrawBitmap(rasterOp, source, destination, hasBitmap, size - consumed);
	}

	private void DibBitBlt(int size) {
		int consumed = 0;
		bool hasBitmap = HasBitmap(size, GdiWmfRecordType.WmfDibBitBlt);
		var rasterOp = (GdiTernaryRasterOperation)reader.ReadInt32();
		// The source y coordinate comes before x in the record; the source rectangle takes its
		// size from the destination, since this record has no source extent.
		float sourceY = reader.ReadUInt16();
		float sourceX = reader.ReadUInt16();
		consumed += 8;
		if (!hasBitmap) {
			reader.ReadInt16();
			consumed += 2;
		}

		RectangleF destination = reader.ReadRectangle();
		consumed += 8;
		var source = new RectangleF(sourceX, sourceY, destination.Width, destination.Height);
		DrawBitmap(rasterOp, source, destination, hasBitmap, size - consumed);
	}

	/// <summary>
	/// Chooses by raster operation: D returns without drawing or warning; SrcCopy draws the bitmap
	/// if there is one; PatCopy fills the destination rectangle whether or not there is a bitmap;
	/// the four combining operations draw the bitmap if present but still warn; any other value
	/// only warns.
	/// </summary>
	private void DrawBitmap(GdiTernaryRasterOperation rasterOp, RectangleF source, RectangleF destination,
	                        bool hasBitmap, int bitmapSize) {
		switch (rasterOp) {
			case GdiTernaryRasterOperation.D:
				return;
			case GdiTernaryRasterOperation.SrcCopy:
				if (hasBitmap) {
					// bitmapSize is the payload left after the fixed fields, so the image reader
					// is limited to the bytes that belong to this record.
					renderer.DrawImageData(source, destination,
					                       ImageFormatDetector.ReadPlaceableImage(reader, bitmapSize));
				} else {
					WarnRasterOperation(rasterOp);
				}

				return;
			case GdiTernaryRasterOperation.PatCopy:
				renderer.DrawRectangle(destination);
				return;
			case GdiTernaryRasterOperation.SrcAnd:
			case GdiTernaryRasterOperation.SrcPaint:
			case GdiTernaryRasterOperation.SrcInvert:
			case GdiTernaryRasterOperation.SrcErase:
				if (hasBitmap) {
					renderer.DrawImageData(source, destination,
					                       ImageFormatDetector.ReadPlaceableImage(reader, bitmapSize));
				}

				WarnRasterOperation(rasterOp);
				return;
			default:
				WarnRasterOperation(rasterOp);
				return;
		}
	}

	/// <summary>
	/// Besides the warning, this sets the status flag that lets Play stop early when
	/// StopOnUnsupported is true.
	/// </summary>
	private void WarnRasterOperation(GdiTernaryRasterOperation rasterOp) {
		GetWarnings().Add(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.GetString("", 8),
		                  GdiNames.ToName(rasterOp));
		GetStatus().SetHasUnsupported(true);
	}

	/// <summary>
	/// Only two 16-bit fields are read and nothing is drawn; the escape data is skipped by Play.
	/// </summary>
	private void Escape() {
		reader.ReadInt16();
		reader.ReadUInt16();
	}

	private void PatBlt() {
		// The raster operation is read and discarded, so every PatBlt fills its destination
		// rectangle.
		reader.ReadInt32();
		RectangleF destination = reader.ReadRectangle();
		renderer.DrawRectangle(destination);
	}

	private void SelectClipRegion() {
		int index = reader.ReadUInt16();
		object value = Objects.GetObject(index);
		var regionRecord = value as BitmapInfo;
		// An index that does not refer to a region leaves the current clip unchanged.
		if (regionRecord == null) {
			return;
		}

		// Starts from an empty region and adds each rectangle, so a region record with no
		// rectangles gives an empty clip; Copy mode replaces the old clip instead of combining
		// with it.
		var region = new Region();
		region.MakeEmpty();
		foreach (RectangleF rectInRegion in regionRecord.Rectangles()) {
			region.Union(rectInRegion);
		}

		Context.SetClip(region, GdiRegionMode.Copy);
	}

	/// <summary>
	/// size is the payload after the 6-byte header, so (size + 6) / 2 is the record length in
	/// 16-bit words. A record with no bitmap has as many words as the type's high byte plus 3; for
	/// example, a DibStretchBlt with no bitmap has a 22-byte payload (4 + 8 + 2 + 8), and (22 + 6)
	/// / 2 = 14 words, which equals a high byte of 11 plus 3. Any other length means a bitmap
	/// follows.
	/// </summary>
	private static bool HasBitmap(int size, GdiWmfRecordType recordType) {
		return !((size + 6) / 2 == ((int)recordType >> 8) + 3);
	}
}
