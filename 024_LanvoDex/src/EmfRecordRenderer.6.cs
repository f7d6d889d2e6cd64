internal partial class EmfRecordRenderer : DataSizes
{
	/// <summary>
	/// Overrides a base member by returning the metafile type held in yrm. Only the public
	/// constructor sets yrm, so renderers built with the other two constructors return its default
	/// value.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override System.Drawing.Imaging.MetafileType __n6b51d431df5d7f141cbececc()
	{
		return yrm;
	}

	/// <summary>
	/// Every record handler reaches the native device context through this accessor, usually as
	/// GetDeviceContext().aeai(). After Dispose2 has run, it returns null.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	private DeviceContext GetDeviceContext()
	{
		return yrl;
	}

	/// <summary>
	/// The "as" cast yields null rather than throwing if the object returned by knb() is not a
	/// PenCache. The size-based constructors store a fresh PenCache through
	/// __n4a44dc15364204a80fe80e90.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	private PenCache GetPenCache()
	{
		return knb() as PenCache;
	}

	/// <summary>
	/// Like GetPenCache, this uses an "as" cast on the object from knc() and returns null for any
	/// other type. The size-based constructors store a fresh BrushCache through knd.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	private BrushCache GetBrushCache()
	{
		return knc() as BrushCache;
	}

	/// <summary>
	/// Creates new pen and brush caches, then a DeviceContext of the given size that the handlers
	/// below draw through. This is the only constructor that records the metafile type.
	/// </summary>
	public EmfRecordRenderer(System.Drawing.Imaging.MetafileType type, System.Drawing.SizeF size)
	{
		yrm = type;
		__n4a44dc15364204a80fe80e90(new PenCache());
		knd(new BrushCache());
		yrl = new DeviceContext(size);
	}

	/// <summary>
	/// Builds the same caches and DeviceContext as the public constructor but leaves yrm at its
	/// default value.
	/// </summary>
	internal EmfRecordRenderer(System.Drawing.SizeF size)
	{
		__n4a44dc15364204a80fe80e90(new PenCache());
		knd(new BrushCache());
		yrl = new DeviceContext(size);
	}

	/// <summary>
	/// Hands the surface to the base constructor and creates no caches or DeviceContext itself. Any
	/// handler reached through GetDeviceContext depends on yrl being non-null.
	/// </summary>
	internal EmfRecordRenderer(GraphicsSurface surface)
		: base(surface)
	{
	}

	/// <summary>
	/// Base cleanup runs first, then yrl and yro are each disposed and set to null. Because of the
	/// null checks, a second call does nothing further.
	/// </summary>
	public override void Dispose2()
	{
		base.Dispose2();
		if (yrl != null)
		{
			yrl.Dispose();
			yrl = null;
		}
		if (yro != null)
		{
			yro.Dispose();
			yro = null;
		}
	}

	/// <summary>
	/// Supplies EnumerateRecord as the callback, so every record of an enumerated metafile passes
	/// through its switch.
	/// </summary>
	protected override System.Drawing.Graphics.EnumerateMetafileProc GetEnumerateMetafileProc()
	{
		return EnumerateRecord;
	}

	/// <summary>
	/// Dispatches one record by its type. Some handlers read directly from the unmanaged pointer,
	/// while others get a managed copy of dataSize bytes from ReadBytes. Any exception a handler
	/// throws is caught and discarded, so a malformed record is skipped and enumeration moves on to
	/// the next one.
	/// </summary>
	internal bool EnumerateRecord(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, System.IntPtr data, System.Drawing.Imaging.PlayRecordCallback callbackData)
	{
		try
		{
			switch (recordType)
			{
			// Handling the header copy in PlayMetafile sets the map mode and window origin on the
			// native context before any drawing record in the same enumeration is played.
			case System.Drawing.Imaging.EmfPlusRecordType.EmfHeader:
				PlayMetafile(ReadBytes(data, dataSize));
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier:
				ysq(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon:
				yss(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline:
				yst(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo:
				ysv(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyLineTo:
				ysx(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline:
				// For the poly-poly and poly-draw handlers, the bool is true for the 32-bit point
				// record types here and false for the 16-bit types further down.
				__n4fc82b26aecb47d2868c4efb(ReadBytes(data, dataSize), true);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon:
				__n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), true);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowExtEx:
				SetWindowExt(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowOrgEx:
				SetWindowOrg(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportExtEx:
				SetViewportExt(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportOrgEx:
				SetViewportOrg(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfEof:
				EndRecording();
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPixelV:
				DrawPenLine(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMapMode:
				SetMapMode(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkMode:
				SetBackgroundMode(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPolyFillMode:
				SetPolyFillMode(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetStretchBltMode:
				SetStretchModeRecord(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextAlign:
				SetTextAlign(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextColor:
				SetTextColor(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkColor:
				SetBkColor(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfOffsetClipRgn:
				ysz(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfMoveToEx:
				MoveTo(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMetaRgn:
				SetMetaRegion(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfExcludeClipRect:
				yta(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfIntersectClipRect:
				ytb(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfScaleViewportExtEx:
				ScaleViewportExt(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfScaleWindowExtEx:
				ScaleWindowExt(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSaveDC:
				// SaveDC and RestoreDC receive managed copies. RestoreState reads its saved-state
				// value as an int at offset 0 of the copy.
				SaveState(ReadBytes(data, dataSize));
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfRestoreDC:
				RestoreState(ReadBytes(data, dataSize));
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWorldTransform:
				SetWorldTransform(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfModifyWorldTransform:
				ModifyWorldTransformRecord(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectObject:
				SelectObject(ReadBytes(data, dataSize));
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePen:
				CreateAndSelectPen(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateBrushIndirect:
				CreateBrush(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfDeleteObject:
				DeleteObject(ReadBytes(data, dataSize));
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfAngleArc:
				DrawAngleArc(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfEllipse:
				DrawEllipse(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfRectangle:
				DrawRectangle(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfRoundRect:
				DrawRoundRect(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfRoundArc:
				DrawArcSegment(data, false);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfChord:
				DrawArcPath(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPie:
				DrawPie(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfLineTo:
				LineTo(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfArcTo:
				DrawArcSegment(data, true);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw:
				__n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize), true);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetArcDirection:
				ytc(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMiterLimit:
				SetMiterLimitRecord(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfBeginPath:
				BeginPath(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfEndPath:
				EndPath(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfCloseFigure:
				CloseFigure2(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfFillPath:
				FillPath(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokeAndFillPath:
				StrokeAndFillPath(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokePath:
				StrokePath(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfFlattenPath:
				ytd(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfWidenPath:
				yte(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectClipPath:
				SelectClipPath(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfAbortPath:
				AbortPath(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfFillRgn:
				// Region records receive both the copied bytes and the original pointer.
				__n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPaintRgn:
				__n4fc82b26aecb47d2868c4efb(ReadBytes(data, dataSize), data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfExtSelectClipRgn:
				ExtSelectClipRegion(ReadBytes(data, dataSize), data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfBitBlt:
				DrawBitmapAltRecord(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchBlt:
				DrawBitmapRectRecord(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfMaskBlt:
				DrawTiledImage(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchDIBits:
				DrawBitmapRecord(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreateFontIndirect:
				RenderFontRecord(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutA:
				RenderTextRecord(data, false);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutW:
				RenderTextRecord(data, true);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier16:
				ysr(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon16:
				DrawPolygon(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline16:
				ysu(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo16:
				ysw(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolylineTo16:
				ysy(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline16:
				__n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), false);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon16:
				__n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), false);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw16:
				__n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize), false);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				DrawTextureBrushRecord(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreatePen:
				CreatePen(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmMode:
				SetIcmMode(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfAlphaBlend:
				ysp(data);
				break;
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetLayout:
				__n6b51d431df5d7f141cbececc(data);
				break;
			// Each record type listed here is accepted but has no effect on the output.
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBrushOrgEx:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMapperFlags:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetROP2:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetColorAdjustment:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectPalette:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePalette:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPaletteEntries:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfResizePalette:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfRealizePalette:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfExtFloodFill:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfReserved069:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfGdiComment:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfFrameRgn:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfInvertRgn:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPlgBlt:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetDIBitsToDevice:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateMonoBrush:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyTextOutA:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyTextOutW:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateColorSpace:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetColorSpace:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfDeleteColorSpace:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfGlsRecord:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfGlsBoundedRecord:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfPixelFormat:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfDrawEscape:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfExtEscape:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfStartDoc:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSmallTextOut:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfForceUfiMapping:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfNamedEscpae:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfColorCorrectPalette:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmProfileA:
			case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmProfileW:
				break;
			}
		}
		catch (System.Exception)
		{
		}
		// Returning true on every path, including after a caught exception, keeps the enumeration
		// running through the last record.
		return true;
	}

	/// <summary>
	/// Reads two integer quads from the start of the header, with ReadIntQuad advancing offset
	/// after each one, and keeps only the first rectangle as bounds. It then sets the native map
	/// mode and window origin and calls kna().adzl(). If the bounds location is not (0,0), it
	/// passes the absolute X and Y, each plus one, to kna().adyh with Append order. For example, a
	/// location of (-20, 5) passes 21 and 6.
	/// </summary>
	private void PlayMetafile(byte[] header)
	{
		if (header == null)
		{
			// A null copy throws with an empty parameter name, and EnumerateRecord's catch absorbs
			// the exception.
			throw new System.ArgumentNullException("");
		}
		int offset = 0;
		System.Drawing.RectangleF bounds = BoundsReader.ybf(ReadIntQuad(header, ref offset));
		// The second quad is converted, but its result is discarded.
		BoundsReader.ybf(ReadIntQuad(header, ref offset));
		GdiNative.SetMapMode(GetDeviceContext().aeai(), 8);
		NativePoint previousOrigin = default(NativePoint);
		// The int casts truncate toward zero, so 12.7 becomes 12 and -3.9 becomes -3. The previous
		// origin written into previousOrigin is never read.
		GdiNative.SetWindowOrgEx(GetDeviceContext().aeai(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		kna().adzl();
		System.Drawing.PointF origin = bounds.Location;
		float offsetX = System.Math.Abs(origin.X);
		float offsetY = System.Math.Abs(origin.Y);
		// The test uses exact equality, so any non-zero component triggers the call. A negative
		// component contributes its magnitude plus one.
		if (origin != System.Drawing.PointF.Empty)
		{
			kna().adyh(offsetX + 1f, offsetY + 1f, System.Drawing.Drawing2D.MatrixOrder.Append);
		}
	}

	/// <summary>
	/// Called for the end-of-file record, after every earlier record has been dispatched.
	/// </summary>
	private void EndRecording()
	{
		kna().adzm();
	}

	/// <summary>
	/// Only the record's nullness is checked; its contents are never read. The native SaveDC runs
	/// first, then the result of kna().adzj() goes to aeak, and aebb() is called last.
	/// </summary>
	private void SaveState(byte[] record)
	{
		if (record == null)
		{
			throw new System.ArgumentNullException("");
		}
		GdiNative.SaveDC(GetDeviceContext().aeai());
		GetDeviceContext().aeak(kna().adzj());
		GetDeviceContext().aebb();
	}

	/// <summary>
	/// Reads the first four bytes as an int in machine byte order and passes that value unchanged
	/// to the native RestoreDC. It then hands the DeviceContext's aeaj() result to kna().adyh and
	/// passes the same saved-state number to aeak. A record shorter than four bytes makes ToInt32
	/// throw, and EnumerateRecord swallows that exception.
	/// </summary>
	private void RestoreState(byte[] record)
	{
		if (record == null)
		{
			throw new System.ArgumentNullException("");
		}
		int savedState = System.BitConverter.ToInt32(record, 0);
		GdiNative.RestoreDC(GetDeviceContext().aeai(), savedState);
		kna().adyh(GetDeviceContext().aeaj());
		GetDeviceContext().aeak(savedState);
	}

	/// <summary>
	/// Marshals a MiterLimitRecord from the pointer and applies its xzk value to the native
	/// context. The success flag from SetMiterLimit is passed to
	/// DataSizes.__n4a44dc15364204a80fe80e90, and the limit returned through previousLimit is not
	/// used.
	/// </summary>
	private void SetMiterLimitRecord(System.IntPtr data)
	{
		System.Type recordType = typeof(MiterLimitRecord);
		MiterLimitRecord record = (MiterLimitRecord)ReadStructure(data, recordType);
		float previousLimit;
		bool succeeded = GdiNative.SetMiterLimit(GetDeviceContext().aeai(), record.xzk, out previousLimit);
		DataSizes.__n4a44dc15364204a80fe80e90(succeeded);
		// Only when aean() returns an object does that object's MiterLimit get set, using xzk
		// converted through LogicalToDeviceX rather than the raw logical value.
		if (GetDeviceContext().aean() != null)
		{
			GetDeviceContext().aean().MiterLimit = LogicalToDeviceX(record.xzk);
		}
	}

	/// <summary>
	/// Marshals a GlyphSlope record and stores the angle that ComputeAngle derives from it in yrn
	/// before the native transform changes. EnableAdvancedGraphicsMode runs before
	/// ModifyWorldTransform because GDI rejects world-transform changes unless the advanced
	/// graphics mode is set.
	/// </summary>
	private void ModifyWorldTransformRecord(System.IntPtr data)
	{
		System.Type recordType = typeof(GlyphSlope);
		GlyphSlope record = (GlyphSlope)ReadStructure(data, recordType);
		this.yrn = ComputeAngle(record);
		EnableAdvancedGraphicsMode();
		// The matrix field xzl is passed by reference, and the mode field xzm is cast to int for
		// the native call. The success flag goes to the same DataSizes check used in
		// SetMiterLimitRecord.
		bool succeeded = GdiNative.ModifyWorldTransform(GetDeviceContext().aeai(), ref record.xzl, (int)record.xzm);
		DataSizes.__n4a44dc15364204a80fe80e90(succeeded);
	}
}
