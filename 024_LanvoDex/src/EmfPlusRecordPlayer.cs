/*
 * Replays the records of an enhanced metafile by mirroring each one onto a native GDI device
 * context and a managed Graphics surface. The Graphics.EnumerateMetafileProc delegate from
 * GetMetafileCallback points at PlayRecord, which sends each record type to its own handler.
 * Handlers given a byte[] get a managed copy of the record data from ReadMemory, and the others
 * read straight from the native pointer. All handlers share the device context holder, the pen and
 * brush slots and the arc angle. The header record sets the mapping and origin before any drawing
 * record, SaveDC must come before the RestoreDC that uses it, and the end-of-file record flushes
 * the output.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Annotations;

internal partial class EmfPlusRecordPlayer : ByteSizes
{
	public override MetafileType MetafileType
	{
		get
		{
			return metafileType;
		}
	}

	private DeviceContextHolder DeviceContext
	{
		get
		{
			return deviceContext;
		}
	}

	/// <summary>
	/// The `as` cast gives null, not an exception, when the stored slot is not a PenSlot.
	/// </summary>
	private PenSlot CurrentPenSlot
	{
		get
		{
			return GetPenSlot() as PenSlot;
		}
	}

	/// <summary>
	/// The `as` cast gives null, not an exception, when the stored slot is not a BrushSlot.
	/// </summary>
	private BrushSlot CurrentBrushSlot
	{
		get
		{
			return GetBrushSlot() as BrushSlot;
		}
	}

	/// <summary>
	/// Both sizing constructors install fresh pen and brush slots and a device context holder of
	/// the given size, so handlers that read DeviceContext or the current slots have state to work
	/// with.
	/// </summary>
	public EmfPlusRecordPlayer(MetafileType type, SizeF size)
	{
		metafileType = type;
		SetPenSlot(new PenSlot());
		SetBrushSlot(new BrushSlot());
		deviceContext = new DeviceContextHolder(size);
	}

	/// <summary>
	/// Same as the public constructor, but metafileType keeps its default value.
	/// </summary>
	internal EmfPlusRecordPlayer(SizeF size)
	{
		SetPenSlot(new PenSlot());
		SetBrushSlot(new BrushSlot());
		deviceContext = new DeviceContextHolder(size);
	}

	/// <summary>
	/// Sets no pen slot, brush slot or device context, so deviceContext stays null unless the base
	/// constructor sets it; Dispose checks for null before releasing it.
	/// </summary>
	internal EmfPlusRecordPlayer(PdfGraphicsContext context)
		: base(context)
	{
	}

	/// <summary>
	/// Releases base resources first, then the device context holder and any owned resource. Each
	/// field is set to null after it is released, so a second Dispose call skips them.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		if (deviceContext != null)
		{
			deviceContext.Dispose();
			deviceContext = null;
		}
		if (ownedResource != null)
		{
			ownedResource.Dispose();
			ownedResource = null;
		}
	}

	protected override Graphics.EnumerateMetafileProc GetMetafileCallback()
	{
		return new Graphics.EnumerateMetafileProc(PlayRecord);
	}

	/// <summary>
	/// Returns true on every path, including record types with no case and records whose handler
	/// throws, so the enumeration always goes on to the next record.
	/// </summary>
	internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		try
		{
			switch (recordType)
			{
			// The header is copied into a managed buffer because PlayHeaderRecord reads its bounds
			// rectangle by offset.
			case EmfPlusRecordType.EmfHeader:
				PlayHeaderRecord(ReadMemory(data, dataSize));
				break;
			case EmfPlusRecordType.EmfPolyBezier:
				PlayPolyBezier(data);
				break;
			case EmfPlusRecordType.EmfPolygon:
				PlayPolygon(data);
				break;
			case EmfPlusRecordType.EmfPolyline:
				PlayPolyline(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo:
				PlayPolyBezierTo(data);
				break;
			case EmfPlusRecordType.EmfPolyLineTo:
				PlayPolylineTo(data);
				break;
			// The bool argument tells the poly-poly and poly-draw handlers whether the points are
			// 32-bit (true) or 16-bit (false).
			case EmfPlusRecordType.EmfPolyPolyline:
				PlayPolyPolylineRecord(ReadMemory(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				PlayPolyPolygonRecord(ReadMemory(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetWindowExtEx:
				SetWindowExtent(data);
				break;
			case EmfPlusRecordType.EmfSetWindowOrgEx:
				SetWindowOrigin(data);
				break;
			case EmfPlusRecordType.EmfSetViewportExtEx:
				SetViewportExtent(data);
				break;
			case EmfPlusRecordType.EmfSetViewportOrgEx:
				SetViewportOrigin(data);
				break;
			case EmfPlusRecordType.EmfEof:
				PlayEofRecord();
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				PlayDrawLinesRecord(data);
				break;
			case EmfPlusRecordType.EmfSetMapMode:
				SetMapMode(data);
				break;
			case EmfPlusRecordType.EmfSetBkMode:
				SetBackgroundMode(data);
				break;
			case EmfPlusRecordType.EmfSetPolyFillMode:
				SetPolyFillMode(data);
				break;
			case EmfPlusRecordType.EmfSetStretchBltMode:
				PlaySetStretchBltMode(data);
				break;
			case EmfPlusRecordType.EmfSetTextAlign:
				SetTextAlign(data);
				break;
			case EmfPlusRecordType.EmfSetTextColor:
				SetTextColor(data);
				break;
			case EmfPlusRecordType.EmfSetBkColor:
				SetBackgroundColor(data);
				break;
			case EmfPlusRecordType.EmfOffsetClipRgn:
				OffsetClipRegion(data);
				break;
			case EmfPlusRecordType.EmfMoveToEx:
				MoveToPoint(data);
				break;
			case EmfPlusRecordType.EmfSetMetaRgn:
				PlaySetMetaRegion(data);
				break;
			case EmfPlusRecordType.EmfExcludeClipRect:
				ExcludeClipRect(data);
				break;
			case EmfPlusRecordType.EmfIntersectClipRect:
				IntersectClipRect(data);
				break;
			case EmfPlusRecordType.EmfScaleViewportExtEx:
				ScaleViewportExtent(data);
				break;
			case EmfPlusRecordType.EmfScaleWindowExtEx:
				ScaleWindowExtent(data);
				break;
			case EmfPlusRecordType.EmfSaveDC:
				PlaySaveDC(ReadMemory(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				PlayRestoreDC(ReadMemory(data, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				SetWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				PlayModifyWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				SelectObjectRecord(ReadMemory(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				CreatePen(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				CreateAndSelectBrush(data);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				SelectStockObjectRecord(ReadMemory(data, dataSize));
				break;
			case EmfPlusRecordType.EmfAngleArc:
				PlayAngleArc(data);
				break;
			case EmfPlusRecordType.EmfEllipse:
				PlayEllipse(data);
				break;
			case EmfPlusRecordType.EmfRectangle:
				PlayRectangle(data);
				break;
			case EmfPlusRecordType.EmfRoundRect:
				PlayRoundRect(data);
				break;
			case EmfPlusRecordType.EmfRoundArc:
				PlayArcRecord(data, false);
				break;
			case EmfPlusRecordType.EmfChord:
				PlayChord(data);
				break;
			case EmfPlusRecordType.EmfPie:
				PlayPie(data);
				break;
			case EmfPlusRecordType.EmfLineTo:
				LineToPoint(data);
				break;
			case EmfPlusRecordType.EmfArcTo:
				PlayArcRecord(data, true);
				break;
			case EmfPlusRecordType.EmfPolyDraw:
				PlayPolyDrawRecord(ReadMemory(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				SetArcDirection(data);
				break;
			case EmfPlusRecordType.EmfSetMiterLimit:
				PlaySetMiterLimit(data);
				break;
			case EmfPlusRecordType.EmfBeginPath:
				BeginPathRecord(data);
				break;
			case EmfPlusRecordType.EmfEndPath:
				EndPathRecord(data);
				break;
			case EmfPlusRecordType.EmfCloseFigure:
				CloseFigure(data);
				break;
			case EmfPlusRecordType.EmfFillPath:
				PlayFillPath(data);
				break;
			case EmfPlusRecordType.EmfStrokeAndFillPath:
				PlayStrokeAndFillPath(data);
				break;
			case EmfPlusRecordType.EmfStrokePath:
				PlayStrokePath(data);
				break;
			case EmfPlusRecordType.EmfFlattenPath:
				FlattenPath(data);
				break;
			case EmfPlusRecordType.EmfWidenPath:
				WidenPath(data);
				break;
			case EmfPlusRecordType.EmfSelectClipPath:
				SelectClipPathRecord(data);
				break;
			case EmfPlusRecordType.EmfAbortPath:
				AbortPathRecord(data);
				break;
			case EmfPlusRecordType.EmfFillRgn:
				PlayFillRegion(ReadMemory(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				PlayPaintRegion(ReadMemory(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				PlayExtSelectClipRegion(ReadMemory(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfBitBlt:
				PlayBitBltRecord(data);
				break;
			case EmfPlusRecordType.EmfStretchBlt:
				PlayDibBitBltRecord(data);
				break;
			case EmfPlusRecordType.EmfMaskBlt:
				PlayImageRecord(data);
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				PlayStretchDibRecord(data);
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				PlayCreateFontRecord(data);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				PlayTextRecord(data, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				PlayTextRecord(data, true);
				break;
			case EmfPlusRecordType.EmfPolyBezier16:
				PlayPolyBezier16(data);
				break;
			case EmfPlusRecordType.EmfPolygon16:
				FillPathRecord(data);
				break;
			case EmfPlusRecordType.EmfPolyline16:
				PlayPolyline16(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo16:
				PlayPolyBezierTo16(data);
				break;
			case EmfPlusRecordType.EmfPolylineTo16:
				PlayPolylineTo16(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline16:
				PlayPolyPolygonRecord(ReadMemory(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				PlayPolyPolygonRecord(ReadMemory(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				PlayPolyDrawRecord(ReadMemory(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				PlayPatternBrushRecord(data);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				CreateAndSelectPen(data);
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				SetIcmMode(data);
				break;
			case EmfPlusRecordType.EmfAlphaBlend:
				PlayAlphaBlend(data);
				break;
			case EmfPlusRecordType.EmfSetLayout:
				PlaySetLayout(data);
				break;
			}
		}
		catch (Exception)
		{
		}
		return true;
	}

	/// <summary>
	/// Sets the drawing frame from the header bounds. It sets the GDI map mode and moves the window
	/// origin to the truncated top-left of the bounds. It then resets the managed transform and,
	/// unless the origin is exactly (0,0), appends a translation of each coordinate's absolute
	/// value plus one. Example: bounds at (-10, 5.7) give a window origin of (-10, 5) and a
	/// translation of (11, 6.7).
	/// </summary>
	private void PlayHeaderRecord(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.DecryptString("ჸﲻ\u1f89恬잪﴾ⵀ療䎄ᩆ况", 0));
		}
		int offset = 0;
		// ReadRect advances offset past the rectangle it reads, starting from the first byte of
		// the record data.
		RectangleF bounds = BoundingBox.ToRectangle(ReadRect(data, ref offset));
		NativeGdi.SetMapMode(DeviceContext.GetHandle(), 8);
		DevicePoint previousOrigin = default(DevicePoint);
		NativeGdi.SetWindowOrgEx(DeviceContext.GetHandle(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		// Resetting first makes the header translation the only transform in place, whatever
		// earlier playback left behind.
		GetGraphics().ResetTransform();
		PointF origin = bounds.Location;
		float offsetX = Math.Abs(origin.X);
		float offsetY = Math.Abs(origin.Y);
		if (origin != PointF.Empty)
		{
			GetGraphics().TranslateTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
		}
	}

	/// <summary>
	/// Pushes any pending managed drawing to the target once the metafile ends.
	/// </summary>
	private void PlayEofRecord()
	{
		GetGraphics().Flush();
	}

	/// <summary>
	/// The record data is checked only for null and is not read. The native context is saved first,
	/// then the managed Graphics state is stored in the holder and pushed, so both sides keep
	/// matching save levels.
	/// </summary>
	private void PlaySaveDC(byte[] data)
	{
		int key = 14;
		if (data == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.DecryptString("ჸﲻ\u1f89恬잪﴾ⵀ療䎄ᩆ况", key));
		}
		NativeGdi.SaveDC(DeviceContext.GetHandle());
		DeviceContext.SetSavedState(GetGraphics().SaveState());
		DeviceContext.PushState();
	}

	/// <summary>
	/// The first four bytes of the record are read as the save index for the native RestoreDC. The
	/// managed state comes from the holder's saved state, and the index is then stored back into
	/// the holder.
	/// </summary>
	private void PlayRestoreDC(byte[] data)
	{
		int key = 18;
		if (data == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.DecryptString("ჸﲻ\u1f89恬잪﴾ⵀ療䎄ᩆ况", key));
		}
		// BitConverter needs at least four bytes here; a shorter record throws, and PlayRecord
		// discards that exception.
		int savedIndex = BitConverter.ToInt32(data, 0);
		NativeGdi.RestoreDC(DeviceContext.GetHandle(), savedIndex);
		GetGraphics().RestoreState(DeviceContext.GetSavedState());
		DeviceContext.SetSavedState(savedIndex);
	}

	/// <summary>
	/// The limit goes to the native context first, and CheckResult is given the call's success
	/// flag. The current pen gets the limit through ScaleLength only when a pen exists, so a record
	/// that arrives before any pen is selected changes only the native context.
	/// </summary>
	private void PlaySetMiterLimit(IntPtr data)
	{
		MiterLimitRecord record = (MiterLimitRecord)ReadStructure(data, typeof(MiterLimitRecord));
		float previousLimit;
		bool success = NativeGdi.SetMiterLimit(DeviceContext.GetHandle(), record.Limit, out previousLimit);
		ByteSizes.CheckResult(success);
		if (DeviceContext.GetCurrentPen() != null)
		{
			DeviceContext.GetCurrentPen().MiterLimit = ScaleLength((float)record.Limit);
		}
	}

	/// <summary>
	/// The arc angle is computed from the record entry before ApplyWorldTransform runs, so the
	/// managed side is updated before the native ModifyWorldTransform call.
	/// </summary>
	private void PlayModifyWorldTransform(IntPtr data)
	{
		MwtEntry entry = (MwtEntry)ReadStructure(data, typeof(MwtEntry));
		arcAngle = ComputeArcAngle(entry);
		ApplyWorldTransform();
		// The entry's Extent is passed by reference as the transform data, and its Payload is
		// narrowed to int as the mode argument.
		bool success = NativeGdi.ModifyWorldTransform(DeviceContext.GetHandle(), ref entry.Extent, (int)entry.Payload);
		ByteSizes.CheckResult(success);
	}
}
