/// <summary>
/// Plays back EMF drawing records one at a time onto a scaled drawing surface that the constructor
/// creates and owns. The caller leaves the shared reader just past a record's 8-byte header and
/// passes the record type to ProcessRecord. Its switch reads that record's fields in order and does
/// one of three things: updates the render state (transforms, clipping, colors, modes), adds a
/// created pen, brush, font or palette to the object table, or forwards geometry, bitmaps and text
/// to the surface. Skipped and unhandled records are reported through the warning reporter, and
/// some of them also set the flag that HasWarnings returns. Save and restore records are balanced
/// by a depth counter, so a restore never pops more states than were saved.
/// </summary>
internal class MetafilePlayer
{
	/// <summary>
	/// Shared by every handler. Each handler reads the next fields from wherever the previous read
	/// stopped, so the read order inside a handler must follow the record's field order.
	/// </summary>
	private readonly MetafileReader reader;

	/// <summary>
	/// Always a ScaledMetafilePlayer, because the constructor creates it. The casts in
	/// GetPrimaryStack, GetSecondaryStack and ClearCanvas rely on this.
	/// </summary>
	private readonly IGraphicsSurface surface;

	private readonly IWarningReporter warnings;

	/// <summary>
	/// Set by the blit-like records in the ignored group of ProcessRecord and by
	/// ReportUnsupportedRasterOperation. It is never cleared in this class, and plain ignored or
	/// unsupported records leave it unchanged.
	/// </summary>
	private bool hasWarnings;

	/// <summary>
	/// Counts SaveDC pushes that have not yet been matched by a RestoreDC. The push and pop that
	/// DrawTextRecord does around each text run are not counted here, because they are always
	/// paired within that method.
	/// </summary>
	private int savedStateDepth;

	/// <summary>
	/// May be null. MoveToEx treats a null recorder the same as one that is not frozen.
	/// </summary>
	private PageRecorder recorder;

	/// <summary>
	/// Returns the element group that the SetBkColor handler inspects to restyle the most recently
	/// added path. The cast holds because of how the constructor builds the surface.
	/// </summary>
	public ChartSeriesElement GetPrimaryStack()
	{
		return ((ScaledMetafilePlayer)(object)surface).PageTransformGroup();
	}

	/// <summary>
	/// Uses the same cast as GetPrimaryStack, but calls ResetTransform on the surface instead of
	/// PageTransformGroup.
	/// </summary>
	public ChartSeriesElement GetSecondaryStack()
	{
		return ((ScaledMetafilePlayer)(object)surface).ResetTransform();
	}

	public bool HasWarnings()
	{
		return hasWarnings;
	}

	/// <summary>
	/// This accessor and the two below ask the surface on every call instead of caching a
	/// reference. Handlers therefore always act on whatever the surface returns at that moment,
	/// including after a PushState or PopState.
	/// </summary>
	private GraphicsState3 GetGraphicsState()
	{
		return surface.hyt();
	}

	private MetafileRenderState GetRenderState()
	{
		return surface.hyt().State();
	}

	private MetafileObjectTable GetObjectTable()
	{
		return surface.hyt().Output();
	}

	/// <summary>
	/// The warning reporter is assigned last. Nothing between creating the surface and that
	/// assignment reports a warning.
	/// </summary>
	public MetafilePlayer(MetafileImage image, System.Drawing.SizeF size, MetafileReader reader, IWarningReporter warnings, PageRecorder recorder)
	{
		this.reader = reader;
		this.recorder = recorder;
		// The surface receives the same recorder stored in the field above, so the surface and the
		// MoveToEx handler consult one recorder.
		surface = new ScaledMetafilePlayer(image, size, true, recorder);
		// This call runs once on the new surface, before any record can be processed.
		surface.__n4523540f1504cd17100c4835();
		this.warnings = warnings;
	}

	/// <summary>
	/// Delegates to the surface's Reset through the same cast the stack accessors use.
	/// </summary>
	public void ClearCanvas()
	{
		((ScaledMetafilePlayer)(object)surface).Reset();
	}

	/// <summary>
	/// Dispatches one record by type. Each handler reads only the fields it needs, and several
	/// handlers read none at all. The caller must therefore handle any repositioning between
	/// records itself.
	/// </summary>
	public void ProcessRecord(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType recordType)
	{
		switch (recordType)
		{
		// The plain, To and 16-bit variants of each poly record share one handler. The GdiPolyType
		// flags choose between 32-bit and 16-bit point reads, and decide whether the current point
		// is prepended and then updated.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyBezier:
			DrawPolyBezier(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Default);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolygon:
			DrawPolygon(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Default);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyline:
			DrawPolyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Default);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyBezierTo:
			DrawPolyBezier(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolylineTo:
			DrawPolyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyPolyline:
			DrawPolyPolyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Default);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyPolygon:
			DrawPolyPolygon(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Default);
			break;
		// The four window and viewport records each read an integer pair, as a size or a point,
		// and pass it to the page transform. The overload is chosen by the argument's type.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetWindowExtEx:
			GetRenderState().PageTransform().__nd4735e3a265e16eee03f5971(reader.ReadSizeFromInts());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetWindowOrgEx:
			GetRenderState().PageTransform().__n6b86b273ff34fce19d6b804e(reader.ReadPointFromInts());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetViewportExtEx:
			GetRenderState().PageTransform().__n6b86b273ff34fce19d6b804e(reader.ReadSizeFromInts());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetViewportOrgEx:
			GetRenderState().PageTransform().__nd4735e3a265e16eee03f5971(reader.ReadPointFromInts());
			break;
		// Records in this group are only reported as ignored. None of their fields is read, and
		// hasWarnings stays as it was.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetBrushOrgEx:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetArcDirection:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetMiterLimit:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfFlattenPath:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfWidenPath:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfAbortPath:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfGdiComment:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCreateColorSpace:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPixelFormat:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfForceUFIMapping:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetTextJustification:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfColorMatchToTargetW:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCreateColorSpaceW:
			ReportIgnoredRecord(recordType);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetPixelV:
			SetPixel();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetMapMode:
			// The raw 32-bit value is cast to GdiMapMode without a range check. A number with no
			// named member passes through as an undefined enum value.
			GetRenderState().PageTransform().__n6b86b273ff34fce19d6b804e((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode)reader.ReadInt32());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetBkMode:
			GetRenderState().SetBackgroundMode((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBackgroundMode)reader.ReadInt32());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetPolyFillMode:
			ReadPolyFillMode();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetROP2:
			ReadRop2();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetStretchBltMode:
			ReadStretchBltMode();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetTextAlign:
			GetRenderState().SetTextAlign((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTextAlign)reader.ReadInt32());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetTextColor:
			GetRenderState().SetTextColor(reader.ReadRgbColor());
			break;
		// The new background color is always stored in the render state. It is also pushed onto
		// the last drawn element, but only if that element is a ChartSeriesElement holding exactly
		// one PathGeometry2. For example, with three elements on the stack, index 2 is examined.
		// If that element holds two items, nothing is restyled.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetBkColor:
		{
			ArgbColor color = reader.ReadRgbColor();
			GetRenderState().SetBackgroundColor(color);
			// An empty stack has no last element, so index Count - 1 would be -1. The handler
			// stops before indexing.
			if (GetPrimaryStack().hvh() <= 0)
			{
				break;
			}
			ChartSeriesElement lastElement = GetPrimaryStack().hvg(GetPrimaryStack().hvh() - 1) as ChartSeriesElement;
			if (lastElement == null)
			{
				break;
			}
			System.Collections.ArrayList items = lastElement.hvk();
			if (items.Count != 1)
			{
				break;
			}
			PathGeometry2 path = items[0] as PathGeometry2;
			if (path != null)
			{
				path.Style(new SolidPaintBrush(color));
			}
			break;
		}
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfOffsetClipRgn:
			GetRenderState().ClipToSize(reader.ReadSizeFromInts());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfMoveToEx:
			// The second argument is true when there is no recorder or the recorder is not frozen.
			// It is false only while a recorder is present and frozen.
			GetGraphicsState().MoveTo(reader.ReadPointFromInts(), recorder == null || !recorder.IsFrozen());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetMetaRgn:
			SetMetaRegion();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfExcludeClipRect:
			GetRenderState().ExcludeClipRect(reader.ReadRectangleFromInts());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfIntersectClipRect:
			GetRenderState().IntersectClipRect(reader.ReadRectangleFromInts());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfScaleViewportExtEx:
			GetRenderState().PageTransform().__n6b86b273ff34fce19d6b804e(reader.ReadIntRect());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfScaleWindowExtEx:
			GetRenderState().PageTransform().__n4e07408562bedb8b60ce05c1(reader.ReadIntRect());
			break;
		// Each save pushes one graphics state and raises the depth by one.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSaveDC:
			GetGraphicsState().PushState();
			savedStateDepth++;
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfRestoreDC:
			// Reads no fields, so each restore pops exactly one level. When the depth is already
			// 0, an extra restore is ignored instead of popping a state the metafile never saved.
			if (savedStateDepth > 0)
			{
				savedStateDepth--;
				GetGraphicsState().PopState();
			}
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetWorldTransform:
			SetWorldTransform();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfModifyWorldTransform:
			ModifyWorldTransform();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSelectObject:
		{
			// The index refers to an entry added earlier by one of the Create handlers.
			int objectIndex = reader.ReadInt32();
			GetRenderState().SelectObject(objectIndex);
			break;
		}
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCreatePen:
			CreatePen();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCreateBrushIndirect:
			CreateBrushIndirect();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfDeleteObject:
		{
			int objectIndex = reader.ReadInt32();
			GetObjectTable().Remove(objectIndex);
			break;
		}
		// Unlike the first ignored group, this group also sets hasWarnings, so callers checking
		// HasWarnings learn that drawn content was dropped.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfAngleArc:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfExtFloodFill:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfMaskBlt:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPlgBlt:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetDIBitsToDevice:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSmallTextOut:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfAlphaBlend:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfTransparentBlt:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfGradientFill:
		{
			ReportIgnoredRecord(recordType);
			hasWarnings = true;
			break;
		}
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfEllipse:
			DrawEllipse();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfRectangle:
			surface.__n4e07408562bedb8b60ce05c1(reader.ReadRectangleFromInts());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfRoundRect:
			RoundRect();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfArc:
			DrawArc(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Default);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfChord:
			DrawChord();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPie:
			DrawPie();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCreatePalette:
			CreatePalette();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfLineTo:
			GetGraphicsState().LineTo(reader.ReadPointFromInts());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfArcTo:
			DrawArc(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyDraw:
			DrawPolyDraw(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Default);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfBeginPath:
			BeginPath();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfEndPath:
			EndPath();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCloseFigure:
			CloseFigure();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfFillPath:
			FillPath();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfStrokeAndFillPath:
			StrokeAndFillPath();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfStrokePath:
			StrokePath();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSelectClipPath:
			SelectClipPath();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfFillRgn:
			FillRegion();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfFrameRgn:
			FrameRegion();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfInvertRgn:
			InvertRegion();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPaintRgn:
			PaintRegion();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfExtSelectClipRgn:
			ExtSelectClipRegion();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfBitBlt:
			ReadBitBlt();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfStretchBlt:
			ReadStretchBlt();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfStretchDIBits:
			ReadStretchDIBits();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfExtCreateFontIndirect:
			CreateFont();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfExtTextOutA:
			ExtTextOutA();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfExtTextOutW:
			ExtTextOutW();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyBezier16:
			DrawPolyBezier(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolygon16:
			DrawPolygon(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyline16:
			DrawPolyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyBezierTo16:
			DrawPolyBezier(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16 | LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolylineTo16:
			DrawPolyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16 | LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyPolyline16:
			DrawPolyPolyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyPolygon16:
			DrawPolyPolygon(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyDraw16:
			DrawPolyDraw(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCreateMonoBrush:
			CreateMonoBrush();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCreateDIBPatternBrushPt:
			CreateDibPatternBrush();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfExtCreatePen:
			ExtCreatePen();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyTextOutA:
			PolyTextOutA();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyTextOutW:
			PolyTextOutW();
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetICMMode:
			ReadIcmMode();
			break;
		default:
			// Any type not listed above is reported by its numeric value. hasWarnings is not set.
			ReportUnsupportedRecord(recordType);
			break;
		}
	}

	/// <summary>
	/// Reports under the Layout warning type and passes the record's name from MetafileRecordNames.
	/// </summary>
	private void ReportIgnoredRecord(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType recordType)
	{
		warnings.__n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Base.WarningTypeCore.Layout, LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, LanvoDex.Actions.PdfNamedAction.b("", 19), MetafileRecordNames.GetEmfRecordName(recordType));
	}

	/// <summary>
	/// Reports under the MainContent warning type and passes the numeric record type, so unnamed
	/// values can still be reported.
	/// </summary>
	private void ReportUnsupportedRecord(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType recordType)
	{
		warnings.__n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Base.WarningTypeCore.MainContent, LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, LanvoDex.Actions.PdfNamedAction.b("", 4), (int)recordType);
	}

	/// <summary>
	/// Reads the StretchDIBits fields in record order: bounds, destination origin, source
	/// rectangle, header and bit sizes with unused values between them, raster operation, and
	/// finally destination size. A freshly constructed TransformMatrix is passed on, because this
	/// record carries no matrix. For example, destination (10,20) with size 100x50 and source (0,0)
	/// with size 200x100 produce two rectangles of different sizes.
	/// </summary>
	private void ReadStretchDIBits()
	{
		reader.ReadRectangleFromInts();
		int destX = reader.ReadInt32();
		int destY = reader.ReadInt32();
		int sourceX = reader.ReadInt32();
		int sourceY = reader.ReadInt32();
		int sourceWidth = reader.ReadInt32();
		int sourceHeight = reader.ReadInt32();
		// The values read and discarded here and below only advance the stream. Only the two sizes
		// reach DrawBitmap.
		reader.ReadInt32();
		int headerSize = reader.ReadInt32();
		reader.ReadInt32();
		int bitsSize = reader.ReadInt32();
		reader.ReadInt32();
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation rasterOperation = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation)reader.ReadInt32();
		int destWidth = reader.ReadInt32();
		int destHeight = reader.ReadInt32();
		System.Drawing.RectangleF source = new System.Drawing.RectangleF((float)sourceX, (float)sourceY, (float)sourceWidth, (float)sourceHeight);
		System.Drawing.RectangleF destination = new System.Drawing.RectangleF((float)destX, (float)destY, (float)destWidth, (float)destHeight);
		DrawBitmap(source, destination, rasterOperation, new TransformMatrix(), headerSize, bitsSize);
	}

	private void ReadBitBlt()
	{
		ReadBlt(false);
	}

	private void ReadStretchBlt()
	{
		ReadBlt(true);
	}

	/// <summary>
	/// Shared by BitBlt and StretchBlt. Both read the same fields up to the bit size. Only
	/// StretchBlt follows them with a separate source width and height.
	/// </summary>
	private void ReadBlt(bool stretch)
	{
		reader.ReadRectangleFromInts();
		int destX = reader.ReadInt32();
		int destY = reader.ReadInt32();
		int destWidth = reader.ReadInt32();
		int destHeight = reader.ReadInt32();
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation rasterOperation = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation)reader.ReadInt32();
		int sourceX = reader.ReadInt32();
		int sourceY = reader.ReadInt32();
		TransformMatrix matrix = reader.ReadMatrix();
		// The background color and the next three discarded integers are read only to keep the
		// stream aligned with the header-size and bit-size fields that follow.
		reader.ReadRgbColor();
		reader.ReadInt32();
		reader.ReadInt32();
		int headerSize = reader.ReadInt32();
		reader.ReadInt32();
		int bitsSize = reader.ReadInt32();
		// For BitBlt the source size equals the destination size. A 40x30 destination therefore
		// copies a 40x30 source area starting at (sourceX, sourceY).
		int sourceWidth = destWidth;
		int sourceHeight = destHeight;
		if (stretch)
		{
			sourceWidth = reader.ReadInt32();
			sourceHeight = reader.ReadInt32();
		}
		System.Drawing.RectangleF source = new System.Drawing.RectangleF((float)sourceX, (float)sourceY, (float)sourceWidth, (float)sourceHeight);
		System.Drawing.RectangleF destination = new System.Drawing.RectangleF((float)destX, (float)destY, (float)destWidth, (float)destHeight);
		DrawBitmap(source, destination, rasterOperation, matrix, headerSize, bitsSize);
	}

	/// <summary>
	/// Chooses an action by raster operation. Bitmap data is read from the stream, through
	/// ImageFileHelper.ReadSizedBlock, only in the branches that draw and only when bitsSize is
	/// positive. A size of 0 or below draws nothing.
	/// </summary>
	private void DrawBitmap(System.Drawing.RectangleF source, System.Drawing.RectangleF destination, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation rasterOperation, TransformMatrix matrix, int headerSize, int bitsSize)
	{
		bool hasBits = bitsSize > 0;
		switch (rasterOperation)
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.DestinationUnchanged:
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.SrcCopy:
			if (hasBits)
			{
				surface.__n6b86b273ff34fce19d6b804e(source, destination, matrix, ImageFileHelper.ReadSizedBlock(reader, headerSize, bitsSize));
			}
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.PatCopy:
			// PatCopy reads no bitmap data. It hands only the destination rectangle to the
			// surface.
			surface.__nd4735e3a265e16eee03f5971(destination);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.SrcErase:
		// These four combining operations go through the same draw call as SrcCopy and are then
		// reported, which also sets hasWarnings. With no bits, nothing is drawn and nothing is
		// reported.
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.SrcInvert:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.SrcAnd:
		case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.SrcPaint:
			if (hasBits)
			{
				surface.__n6b86b273ff34fce19d6b804e(source, destination, matrix, ImageFileHelper.ReadSizedBlock(reader, headerSize, bitsSize));
				ReportUnsupportedRasterOperation(rasterOperation);
			}
			break;
		default:
			// Any other operation is only reported. Its bitmap data is never read here.
			ReportUnsupportedRasterOperation(rasterOperation);
			break;
		}
	}

	/// <summary>
	/// The warning carries the operation's name from MetafileRecordNames, and it always sets
	/// hasWarnings.
	/// </summary>
	private void ReportUnsupportedRasterOperation(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation rasterOperation)
	{
		warnings.__n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Base.WarningTypeCore.MainContent, LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, LanvoDex.Actions.PdfNamedAction.b("", 17), MetafileRecordNames.GetTernaryRasterOperationName(rasterOperation));
		hasWarnings = true;
	}

	private void ReadStretchBltMode()
	{
		GetRenderState().SetStretchBltMode((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiStretchBltMode)reader.ReadInt32());
	}

	/// <summary>
	/// The matrix is read before the mode because that is their order in the record. The surface is
	/// flushed after the page transform changes, as SetWorldTransform also does.
	/// </summary>
	private void ModifyWorldTransform()
	{
		TransformMatrix matrix = reader.ReadMatrix();
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode gdiTransformMode = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode)reader.ReadInt32();
		GetRenderState().PageTransform().__n6b86b273ff34fce19d6b804e(matrix, gdiTransformMode);
		surface.FlushState();
	}

	private void SetWorldTransform()
	{
		// Same as ModifyWorldTransform, except that no mode is read: GdiTransformMode.Set is
		// always used.
		TransformMatrix matrix = reader.ReadMatrix();
		GetRenderState().PageTransform().__n6b86b273ff34fce19d6b804e(matrix, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode.Set);
		surface.FlushState();
	}

	/// <summary>
	/// The path records map one-to-one onto surface calls. None of these handlers reads a field
	/// from the record.
	/// </summary>
	private void BeginPath()
	{
		surface.__nd4735e3a265e16eee03f5971();
	}

	private void EndPath()
	{
		surface.EndRecording();
	}

	private void CloseFigure()
	{
		surface.Flush();
	}

	private void FillPath()
	{
		surface.__n4e07408562bedb8b60ce05c1();
	}

	private void StrokePath()
	{
		surface.__n7902699be42c8a8e46fbbb45();
	}

	private void StrokeAndFillPath()
	{
		surface.__nef2d127de37b942baad06145();
	}

	private void ReadIcmMode()
	{
		GetRenderState().SetIcmMode((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiIcmMode)reader.ReadInt32());
	}

	/// <summary>
	/// Skips the bounds and one integer, then reads the brush's object index before the region
	/// data. The region is filled with that brush and no pen.
	/// </summary>
	private void FillRegion()
	{
		reader.ReadRectangleFromInts();
		reader.ReadInt32();
		int brushIndex = reader.ReadInt32();
		MfRegionRecord region = ReadRegion();
		surface.__n6b86b273ff34fce19d6b804e(region, (PenSettings)null, GetRenderState().GetBrushFromObject(brushIndex));
	}

	private void FrameRegion()
	{
		reader.ReadRectangleFromInts();
		reader.ReadInt32();
		int brushIndex = reader.ReadInt32();
		// The width becomes the pen width as a float, so 2 becomes 2.0. The next integer is read
		// only to reach the region data.
		int width = reader.ReadInt32();
		reader.ReadInt32();
		PenSettings pen = new PenSettings(GetRenderState().GetBrushFromObject(brushIndex), (float)width);
		MfRegionRecord region = ReadRegion();
		surface.__n6b86b273ff34fce19d6b804e(region, pen, (PsBrush)null);
	}

	private void InvertRegion()
	{
		reader.ReadRectangleFromInts();
		reader.ReadInt32();
		MfRegionRecord region = ReadRegion();
		// Outlines the region with a pen built from a fixed ArgbColor constant. The table and the
		// current brush are not used.
		surface.__n6b86b273ff34fce19d6b804e(region, new PenSettings(ArgbColor.ArgbMinus16777216), (PsBrush)null);
	}

	private void PaintRegion()
	{
		reader.ReadRectangleFromInts();
		reader.ReadInt32();
		MfRegionRecord region = ReadRegion();
		// Unlike FillRegion, no brush index is read. The brush currently selected in the render
		// state fills the region.
		surface.__n6b86b273ff34fce19d6b804e(region, (PenSettings)null, GetRenderState().GetBrush());
	}

	/// <summary>
	/// Each call creates a fresh MfRegionRecord, so no region data carries over from one record to
	/// the next.
	/// </summary>
	private MfRegionRecord ReadRegion()
	{
		MfRegionRecord region = new MfRegionRecord();
		region.ReadFrom(reader);
		return region;
	}

	/// <summary>
	/// A non-zero data size means region data follows. That region is combined with the clip using
	/// the given mode.
	/// </summary>
	private void ExtSelectClipRegion()
	{
		int dataSize = reader.ReadInt32();
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode gdiRegionMode = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode)reader.ReadInt32();
		if (dataSize != 0)
		{
			System.Drawing.Region region = RegionReader.ReadRegion(reader);
			GetRenderState().ApplyClipRegion(region, gdiRegionMode);
		}
		else if (gdiRegionMode == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Copy)
		{
			GetRenderState().ClearClip();
		}
	}

	private void SelectClipPath()
	{
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode gdiRegionMode = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode)reader.ReadInt32();
		surface.__n6b86b273ff34fce19d6b804e(gdiRegionMode);
	}

	private void SetMetaRegion()
	{
		GetRenderState().ResetClip();
	}

	private void ReadPolyFillMode()
	{
		// The mode is stored first and then read back from the render state. The surface therefore
		// receives the value the render state actually holds.
		GetRenderState().SetFillMode((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiFillMode)reader.ReadInt32());
		surface.__n6b86b273ff34fce19d6b804e(GetRenderState().FillMode());
	}

	private void ReadRop2()
	{
		// Read as unsigned and then cast through int. The bit pattern is kept, and any value with
		// the top bit set becomes negative before the enum cast.
		GetRenderState().SetBinaryRasterOperation((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBinaryRasterOperation)(int)reader.ReadUInt32());
	}

	private void ExtTextOutA()
	{
		ExtTextOutW();
	}

	/// <summary>
	/// The string and offset positions in the record are counted from recordStart. With a
	/// recordStart of 1000 and a stringOffset of 76, the text is read at 1076. A zero character
	/// count returns after only the point and count have been read, so nothing is drawn and the
	/// state is neither pushed nor popped.
	/// </summary>
	private void DrawTextRecord(long recordStart, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
	{
		System.Drawing.PointF referencePoint = reader.ReadPointFromInts();
		int charCount = reader.ReadInt32();
		if (charCount == 0)
		{
			return;
		}
		int stringOffset = reader.ReadInt32();
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions emfExtTextOutOption = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions)reader.ReadInt32();
		System.Drawing.RectangleF rectangleF = reader.ReadRectangleFromInts();
		int offsetsOffset = reader.ReadInt32();
		reader.BaseStream.Position = recordStart + stringOffset;
		string str;
		// Without the GlyphIndex flag, charCount UTF-16 units are read as text. With the flag,
		// charCount 16-bit glyph indices are read and mapped back to characters through the
		// selected font.
		if ((emfExtTextOutOption & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions.GlyphIndex) == 0)
		{
			str = reader.ReadUnicodeString(charCount);
		}
		else
		{
			int[] glyphIndices = reader.ReadInt16Array(charCount);
			str = GlyphIndicesToText(glyphIndices);
		}
		// The offsets are read only after seeking, so their position depends on offsetsOffset
		// alone and not on how much text was read.
		reader.BaseStream.Position = recordStart + offsetsOffset;
		System.Drawing.SizeF[] sizeFArray = ReadCharacterOffsets(str, emfExtTextOutOption);
		// The push and pop bracket the opaque fill and the clip intersection, so both apply only
		// to this text run.
		GetGraphicsState().PushState();
		if ((emfExtTextOutOption & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions.Opaque) != 0)
		{
			// When the Opaque flag is set, the rectangle is drawn before the text, so the text
			// lands on top of it.
			surface.__n6b86b273ff34fce19d6b804e(rectangleF);
		}
		if ((emfExtTextOutOption & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions.Clipped) != 0)
		{
			GetRenderState().IntersectClipRect(rectangleF);
		}
		surface.__n6b86b273ff34fce19d6b804e(referencePoint, str, sizeFArray, graphicsMode, scaleX, scaleY);
		GetGraphicsState().PopState();
	}

	/// <summary>
	/// Returns an empty string when no font is selected, or when either lookup in the font's chain
	/// yields null. An empty result makes ReadCharacterOffsets read no offsets at all.
	/// </summary>
	private string GlyphIndicesToText(int[] glyphIndices)
	{
		if (GetRenderState().GetFont() == null)
		{
			return string.Empty;
		}
		if (GetRenderState().GetFont().whr() == null)
		{
			return string.Empty;
		}
		if (GetRenderState().GetFont().whr().uiu() == null)
		{
			return string.Empty;
		}
		HandlerRegistry glyphTable = GetRenderState().GetFont().whr().uiu();
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(glyphIndices.Length);
		// Each glyph index is looked up by ID and turned into one code point. Three indices
		// therefore produce three code points, some of which may take two UTF-16 units.
		for (int i = 0; i < glyphIndices.Length; i++)
		{
			int glyphIndex = glyphIndices[i];
			stringBuilder.Append(CodePoints.FromCodePoint(glyphTable.FindById(glyphIndex).adyr()));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Reads one spacing entry for each code point in the text. A supplementary code point takes
	/// two entries, and they are summed. For example, "a" followed by one supplementary character
	/// reads three entries and returns two sizes, the second being the sum of the second and third
	/// entries.
	/// </summary>
	private System.Drawing.SizeF[] ReadCharacterOffsets(string text, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions options)
	{
		System.Collections.ArrayList arrayLists = new System.Collections.ArrayList();
		System.Collections.IEnumerator enumerator = (new TextCodeEnumerator(text)).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				int current = (int)enumerator.Current;
				System.Drawing.SizeF sizeF = ReadCharacterOffset(options);
				if (CodePoints.IsSupplementary(current))
				{
					sizeF = sizeF + ReadCharacterOffset(options);
				}
				arrayLists.Add(sizeF);
			}
		}
		finally
		{
			// The enumerator is disposed in the finally block only if it implements IDisposable,
			// which matches what a foreach loop would do.
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return (System.Drawing.SizeF[])arrayLists.ToArray(typeof(System.Drawing.SizeF));
	}

	/// <summary>
	/// Reads one horizontal advance. The advance is negated for right-to-left reading. A vertical
	/// advance follows, negated, only when Pdy is set. For example, an advance of 12 and a dy of 5
	/// with both RtlReading and Pdy set give (-12, -5). Without Pdy, dy stays 0 and only one
	/// integer is read.
	/// </summary>
	private System.Drawing.SizeF ReadCharacterOffset(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions options)
	{
		int num = reader.ReadInt32();
		if ((options & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions.RtlReading) != 0)
		{
			num = -num;
		}
		int dy = 0;
		if ((options & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions.Pdy) != 0)
		{
			dy = -reader.ReadInt32();
		}
		return new System.Drawing.SizeF((float)num, (float)dy);
	}

	private void ExtTextOutW()
	{
		// The stream sits 8 bytes past the start of the record. Subtracting 8 gives the base that
		// DrawTextRecord adds the string and offset positions to.
		long position = reader.BaseStream.Position - (long)8;
		reader.ReadRectangleFromInts();
		// The graphics mode and the two scale factors are read in record order after the skipped
		// bounds, and all three are passed to DrawTextRecord.
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode gdiGraphicsMode = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode)reader.ReadInt32();
		float single = reader.ReadSingle();
		float single1 = reader.ReadSingle();
		DrawTextRecord(position, gdiGraphicsMode, single, single1);
	}

	private void PolyTextOutW()
	{
		PolyTextOutA();
	}

	private void PolyTextOutA()
	{
		// Reads the same header as ExtTextOutW, followed by a count of text entries. Every entry
		// uses the same record start for its string and offset seeks. A count of 0 draws nothing.
		long position = reader.BaseStream.Position - (long)8;
		reader.ReadRectangleFromInts();
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode gdiGraphicsMode = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode)reader.ReadInt32();
		float single = reader.ReadSingle();
		float single1 = reader.ReadSingle();
		int num = reader.ReadInt32();
		int num1 = 0;
		while (num1 < num)
		{
			DrawTextRecord(position, gdiGraphicsMode, single, single1);
			num1++;
		}
	}

	private void RoundRect()
	{
		// Reads the bounding rectangle, then the corner size, and passes both to the surface.
		System.Drawing.RectangleF rectangleF = reader.ReadRectangleFromInts();
		System.Drawing.SizeF sizeF = reader.ReadSizeFromInts();
		surface.__n6b86b273ff34fce19d6b804e(rectangleF, sizeF);
	}

	private void SetPixel()
	{
		System.Drawing.PointF point = reader.ReadPointFromInts();
		ArgbColor color = reader.ReadRgbColor();
		surface.__n6b86b273ff34fce19d6b804e(point, color);
	}

	/// <summary>
	/// Builds an array one element longer with the current point first. Three points in give four
	/// points out, with the originals at indices 1 to 3.
	/// </summary>
	private System.Drawing.PointF[] PrependCurrentPoint(System.Drawing.PointF[] points)
	{
		System.Drawing.PointF[] sPointFArray = new System.Drawing.PointF[points.Length + 1];
		sPointFArray[0] = GetGraphicsState().CurrentPoint();
		points.CopyTo(sPointFArray, 1);
		return sPointFArray;
	}

	private void DrawPolyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
	{
		reader.ReadRectangleFromInts();
		System.Drawing.PointF[] sPointFArray = (IsPoly16(polyType) ? reader.ReadPointsInt16() : reader.ReadPointsInt32());
		int length = sPointFArray.Length;
		// An empty point list draws nothing and leaves the current point unchanged.
		if (length >= 1)
		{
			if (IsPolyTo(polyType))
			{
				sPointFArray = PrependCurrentPoint(sPointFArray);
				surface.__n4e07408562bedb8b60ce05c1(sPointFArray);
				// After the current point has been prepended, index length holds the last point
				// read. With two points read, the array has three entries and index 2 becomes the
				// new current point.
				GetGraphicsState().CurrentPoint(sPointFArray[length]);
				return;
			}
			surface.__n4e07408562bedb8b60ce05c1(sPointFArray);
		}
	}

	private void DrawPolyBezier(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
	{
		reader.ReadRectangleFromInts();
		System.Drawing.PointF[] sPointFArray = (IsPoly16(polyType) ? reader.ReadPointsInt16() : reader.ReadPointsInt32());
		int length = sPointFArray.Length;
		if (length >= 1)
		{
			if (IsPolyTo(polyType))
			{
				sPointFArray = PrependCurrentPoint(sPointFArray);
				surface.__n6b86b273ff34fce19d6b804e(sPointFArray);
				// Same indexing as DrawPolyline. The last control point read becomes the current
				// point.
				GetGraphicsState().CurrentPoint(sPointFArray[length]);
				return;
			}
			surface.__n6b86b273ff34fce19d6b804e(sPointFArray);
		}
	}

	private void DrawPolyPolyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
	{
		reader.ReadRectangleFromInts();
		// Reads all point groups, in 16-bit or 32-bit form, and passes them to the surface in a
		// single call.
		System.Drawing.PointF[][] sPointFArray = (!IsPoly16(polyType) ? reader.ReadPointGroupsInt32() : reader.ReadPointGroupsInt16());
		surface.__n6b86b273ff34fce19d6b804e(sPointFArray);
	}

	private void DrawPolygon(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
	{
		reader.ReadRectangleFromInts();
		// Unlike the polyline and Bezier handlers, this one passes the points on without checking
		// for an empty list.
		System.Drawing.PointF[] sPointFArray = (IsPoly16(polyType) ? reader.ReadPointsInt16() : reader.ReadPointsInt32());
		surface.__nd4735e3a265e16eee03f5971(sPointFArray);
	}

	private void DrawPolyPolygon(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
	{
		reader.ReadRectangleFromInts();
		surface.__nd4735e3a265e16eee03f5971((!IsPoly16(polyType) ? reader.ReadPointGroupsInt32() : reader.ReadPointGroupsInt16()));
	}

	private void DrawPolyDraw(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
	{
		reader.ReadRectangleFromInts();
		int num = reader.ReadInt32();
		// The count applies to both arrays. The loop bound then clamps to the shortest of the
		// count and the two array lengths, so a short read cannot index past either array.
		System.Drawing.PointF[] sPointFArray = (!IsPoly16(polyType) ? reader.ReadPointsInt32(num) : reader.ReadPointsInt16(num));
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType[] gdiPolyPointTypeArray = reader.ReadPolyPointTypes(num);
		int count = System.Math.Min(num, System.Math.Min(sPointFArray.Length, gdiPolyPointTypeArray.Length));
		int num1 = 0;
		while (num1 < count)
		{
			int start = num1;
			// Each pass can handle a MoveTo, a LineTo and a BezierTo in that order, each starting
			// from the current index. Flags are tested with masks, so a type carrying extra bits
			// still matches.
			if ((gdiPolyPointTypeArray[num1] & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.MoveTo) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.MoveTo)
			{
				GetGraphicsState().CurrentPoint(sPointFArray[num1]);
				num1++;
			}
			if (num1 < count && (gdiPolyPointTypeArray[num1] & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.LineTo) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.LineTo)
			{
				surface.__n6b86b273ff34fce19d6b804e(sPointFArray[num1]);
				GetGraphicsState().CurrentPoint(sPointFArray[num1]);
				// A CloseFigure bit on a LineTo point ends processing of the whole record.
				if ((gdiPolyPointTypeArray[num1] & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.CloseFigure) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.CloseFigure)
				{
					return;
				}
				num1++;
			}
			if (num1 < count && (gdiPolyPointTypeArray[num1] & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.BezierTo) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.BezierTo)
			{
				// The Bezier segment needs the three points after the current index. With a count
				// of 5 and an index of 2, 2 + 3 >= 5, so the record stops here.
				if (num1 + 3 >= count)
				{
					return;
				}
				System.Drawing.PointF[] sPointFArray1 = new System.Drawing.PointF[4];
				sPointFArray1[0] = GetGraphicsState().CurrentPoint();
				sPointFArray1[1] = sPointFArray[++num1];
				sPointFArray1[2] = sPointFArray[++num1];
				sPointFArray1[3] = sPointFArray[++num1];
				surface.__n6b86b273ff34fce19d6b804e(sPointFArray1);
				GetGraphicsState().CurrentPoint(sPointFArray[num1]);
				if ((gdiPolyPointTypeArray[num1] & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.CloseFigure) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.CloseFigure)
				{
					return;
				}
			}
			// When no branch consumed a point, the index is advanced by hand. This guarantees that
			// each pass moves forward, so the loop always ends.
			if (num1 == start)
			{
				num1++;
			}
		}
	}

	private void DrawArc(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
	{
		// Reads the bounding rectangle and then the start and end points, and passes them to the
		// surface.
		System.Drawing.RectangleF rectangleF = reader.ReadRectangleFromInts();
		System.Drawing.PointF sPointF = reader.ReadPointFromInts();
		System.Drawing.PointF sPointF1 = reader.ReadPointFromInts();
		surface.__n4e07408562bedb8b60ce05c1(rectangleF, sPointF, sPointF1);
		// Only ArcTo moves the current point, and it moves it to the end point read from the
		// record.
		if ((polyType & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo)
		{
			GetGraphicsState().CurrentPoint(sPointF1);
		}
	}

	private void DrawEllipse()
	{
		// The bounding rectangle is passed to the surface unchanged.
		System.Drawing.RectangleF rectangleF = reader.ReadRectangleFromInts();
		rectangleF = new System.Drawing.RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
		surface.__n4b227777d4dd1fc61c6f884f(rectangleF);
	}

	private void DrawChord()
	{
		// Chord and Pie read the same fields. They differ only in which surface overload receives
		// them.
		System.Drawing.RectangleF rectangleF = reader.ReadRectangleFromInts();
		System.Drawing.PointF sPointF = reader.ReadPointFromInts();
		System.Drawing.PointF sPointF1 = reader.ReadPointFromInts();
		surface.__n6b86b273ff34fce19d6b804e(rectangleF, sPointF, sPointF1);
	}

	private void DrawPie()
	{
		System.Drawing.RectangleF rectangleF = reader.ReadRectangleFromInts();
		System.Drawing.PointF sPointF = reader.ReadPointFromInts();
		System.Drawing.PointF sPointF1 = reader.ReadPointFromInts();
		surface.__nd4735e3a265e16eee03f5971(rectangleF, sPointF, sPointF1);
	}

	private void CreateBrushIndirect()
	{
		// Each Create handler reads its object from the stream and adds it to the object table.
		// SelectObject and DeleteObject refer to these entries later by index.
		GdiBrushObject brushObject = new GdiBrushObject();
		brushObject.ReadLogBrush(reader);
		GetObjectTable().Add(brushObject);
	}

	private void CreateDibPatternBrush()
	{
		GdiBrushObject brushObject = new GdiBrushObject();
		brushObject.ReadDibPatternBrush(reader);
		GetObjectTable().Add(brushObject);
	}

	private void CreateMonoBrush()
	{
		GdiBrushObject brushObject = new GdiBrushObject();
		// The mono brush is built from the text color and the effective background color in effect
		// when this record is played.
		brushObject.ReadPatternBrush(reader, GetRenderState().TextColor(), GetRenderState().EffectiveBackgroundColor());
		GetObjectTable().Add(brushObject);
	}

	private void CreateFont()
	{
		MfFontRecord fontObject = new MfFontRecord();
		fontObject.__n5feceb66ffc86f38d952786c(reader);
		GetObjectTable().Add(fontObject);
	}

	private void CreatePen()
	{
		PenObject penObject = new PenObject();
		// CreatePen reads the pen record through ReadPenRecord32, while ExtCreatePen below uses
		// ReadBrushRecord. Both store a PenObject.
		penObject.ReadPenRecord32(reader);
		GetObjectTable().Add(penObject);
	}

	private void ExtCreatePen()
	{
		PenObject penObject = new PenObject();
		penObject.ReadBrushRecord(reader);
		GetObjectTable().Add(penObject);
	}

	private void CreatePalette()
	{
		// A palette is read into a BlankObject and added to the table just as pens and brushes
		// are.
		BlankObject paletteObject = new BlankObject();
		paletteObject.__n5feceb66ffc86f38d952786c(reader);
		GetObjectTable().Add(paletteObject);
	}

	/// <summary>
	/// Tests a single flag, so a combined value such as Poly16 | PolyTo makes both this test and
	/// IsPolyTo return true.
	/// </summary>
	private static bool IsPoly16(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
	{
		return (polyType & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16;
	}

	private static bool IsPolyTo(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
	{
		return (polyType & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo;
	}
}
