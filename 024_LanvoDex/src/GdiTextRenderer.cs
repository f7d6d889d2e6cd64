/*
 * Replays the records of an enhanced metafile onto a Graphics surface and mirrors state changes on
 * a native device context. CreateEnumerateProc hands PlayRecord to metafile enumeration, and
 * PlayRecord switches on each record type. It passes each handler either the raw data pointer or a
 * byte array that ReadRecordData builds from the pointer and record size. The handlers shown share
 * state through the device context wrapper (its HDC, selected pen and InitialSetting) and through
 * the Graphics transform and saved state. The header record sets the starting transform, and the
 * end-of-file record flushes the Graphics.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class GdiTextRenderer : GdiRendererBase
{
	#region 属性

	public override MetafileType MetafileType
	{
		get {
            return this.metafileType; }
	}

	private DeviceContext GetDeviceContext()
	{
        return this.deviceContext;
	}

	private GraphicsContext GetGraphicsContext()
	{
        // The `as` cast yields null when the base GraphicsContext property holds an object of
        // another type, so callers must not assume a value.
        return this.GraphicsContext as GraphicsContext;
	}

	private ImageRegionCollection GetRenderTarget()
	{
        // The `as` cast returns null unless Metafile holds an ImageRegionCollection, which the two
        // size-based constructors install.
        return this.Metafile as ImageRegionCollection;
	}
    #endregion

    #region 构造/析构函数

    /// <summary>
    /// Builds a fresh graphics context, region collection and device context of the given size, and
    /// records the metafile type returned by MetafileType.
    /// </summary>
    public GdiTextRenderer(MetafileType type, SizeF size)
	{
		this.metafileType = type;
		this.GraphicsContext = new GraphicsContext();
		this.Metafile = new ImageRegionCollection();
		this.deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Same setup as the public constructor except metafileType is not assigned, so MetafileType
	/// returns that field's default value.
	/// </summary>
	internal GdiTextRenderer(SizeF size)
	{
		this.GraphicsContext = new GraphicsContext();
		this.Metafile = new ImageRegionCollection();
		this.deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Delegates to the base constructor with the metafile graphics and does not itself create a
	/// graphics context, region collection or device context.
	/// </summary>
	internal GdiTextRenderer(MetafileGraphics enhancedMetafile):base(enhancedMetafile)
	{
	}

    #endregion

    #region Dispose

    /// <summary>
    /// The base is disposed first, then the device context and graphics, and each field is nulled
    /// so a repeated Dispose skips them.
    /// </summary>
    public override void Dispose()
	{
        base.Dispose();
        if (this.deviceContext != null)
        {
            this.deviceContext.Dispose();
            this.deviceContext = null;
        }
        if (this.graphics != null)
        {
            this.graphics.Dispose();
            this.graphics = null;
        }
    }

	#endregion

	#region 重载函数

	/// <summary>
	/// Binding the delegate to PlayRecord routes every enumerated record through its record-type
	/// switch.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
        return new Graphics.EnumerateMetafileProc(PlayRecord);
	}

	#endregion

	#region 记录处理

	/// <summary>
	/// Always returns true so enumeration moves on to the next record, and any exception raised by
	/// a handler, including the null-data checks below, is caught and discarded.
	/// </summary>
	internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int recordSize, IntPtr dataPtr, PlayRecordCallback callbackData)
	{
		try
		{
			switch(recordType)
			{
				case EmfPlusRecordType.EmfHeader:
                    this.ApplyHeaderBounds(this.ReadRecordData(dataPtr, recordSize));
					break;
				case EmfPlusRecordType.EmfPolyBezier:
                    this.PolyBezierRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfPolygon:
					this.PolygonRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfPolyline:
					this.PolylineRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfPolyBezierTo:
					this.PolyBezierToRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfPolyLineTo:
                    this.PolyLineToRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfPolyPolyline:
                    // The boolean picks the point format: true for the 32-bit record types here
                    // and false for the 16-bit variants further down.
                    this.PlayPolyPolyline(this.ReadRecordData(dataPtr, recordSize), true);
					break;
				case EmfPlusRecordType.EmfPolyPolygon:
                    this.PlayPolyPolygon(this.ReadRecordData(dataPtr, recordSize), true);
					break;
				case EmfPlusRecordType.EmfSetWindowExtEx:
                    this.SetWindowExtentRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfSetWindowOrgEx:
                    this.SetWindowOriginRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfSetViewportExtEx:
                    this.SetViewportExtentRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfSetViewportOrgEx:
                    this.SetViewportOriginRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfEof:
					this.FinishRendering();
					break;
				case EmfPlusRecordType.EmfSetPixelV:
					this.DrawPenLine(dataPtr);
					break;
				case EmfPlusRecordType.EmfSetMapMode:
                    this.SetMapModeRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfSetBkMode:
					this.SetBkModeRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfSetPolyFillMode:
                    this.SetPolyFillModeRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfSetStretchBltMode:
					this.ApplyStretchBltMode(dataPtr);
					break;
				case EmfPlusRecordType.EmfSetTextAlign:
					this.SetTextAlignRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfSetTextColor:
					this.SetTextColorRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfSetBkColor:
					this.SetBkColorRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfOffsetClipRgn:
                    this.OffsetClipRegionRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfMoveToEx:
					this.MoveToRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfSetMetaRgn:
					this.SetMetaRegionRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfExcludeClipRect:
					this.ExcludeClipRectRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfIntersectClipRect:
					this.IntersectClipRectRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfScaleViewportExtEx:
                    this.ScaleViewportExtentRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfScaleWindowExtEx:
                    this.ScaleWindowExtentRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfSaveDC:
					this.SaveState(this.ReadRecordData(dataPtr, recordSize));
					break;
				case EmfPlusRecordType.EmfRestoreDC:
                    this.RestoreState(this.ReadRecordData(dataPtr, recordSize));
					break;
				case EmfPlusRecordType.EmfSetWorldTransform:
                    this.SetWorldTransformRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfModifyWorldTransform:
					this.ModifyWorldTransform(dataPtr);
					break;
				case EmfPlusRecordType.EmfSelectObject:
					this.SelectObjectFromTable(this.ReadRecordData(dataPtr, recordSize));
					break;
				case EmfPlusRecordType.EmfCreatePen:
					this.CreateSimplePenRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfCreateBrushIndirect:
					this.CreateBrushRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfDeleteObject:
					this.DeleteObjectFromTable(this.ReadRecordData(dataPtr, recordSize));
					break;
				case EmfPlusRecordType.EmfAngleArc:
					this.AngleArcRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfEllipse:
                    this.EllipseRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfRectangle:
					this.RectangleRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfRoundRect:
					this.RoundRectRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfRoundArc:
					// The flag separates the plain arc record (false) from ArcTo (true), which
					// shares the same handler.
					this.ArcRecord(dataPtr, false);
					break;
				case EmfPlusRecordType.EmfChord:
					this.ChordRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfPie:
                    this.PieRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfLineTo:
					this.LineToRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfArcTo:
                    this.ArcRecord(dataPtr, true);
					break;
				case EmfPlusRecordType.EmfPolyDraw:
					this.PlayPolyDraw(this.ReadRecordData(dataPtr, recordSize), true);
					break;
				case EmfPlusRecordType.EmfSetArcDirection:
					this.SetArcDirectionRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfSetMiterLimit:
					this.SetMiterLimit(dataPtr);
					break;
				case EmfPlusRecordType.EmfBeginPath:
                    this.BeginPathRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfEndPath:
                    this.EndPathRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfCloseFigure:
					this.CloseFigureRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfFillPath:
					this.FillPathRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfStrokeAndFillPath:
					this.StrokeAndFillPathRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfStrokePath:
					this.StrokePathRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfFlattenPath:
					this.FlattenPathRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfWidenPath:
					this.WidenPathRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfSelectClipPath:
					this.SelectClipRegionRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfAbortPath:
					this.AbortPathRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfFillRgn:
					this.FillRegion(this.ReadRecordData(dataPtr, recordSize), dataPtr);
					break;
				case EmfPlusRecordType.EmfPaintRgn:
                    this.PaintRegion(this.ReadRecordData(dataPtr, recordSize), dataPtr);
					break;
				case EmfPlusRecordType.EmfExtSelectClipRgn:
					this.ExtSelectClipRegion(this.ReadRecordData(dataPtr, recordSize), dataPtr);
					break;
				case EmfPlusRecordType.EmfBitBlt:
					this.BitBltRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfStretchBlt:
					this.StretchBltRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfMaskBlt:
					this.MaskBltRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfStretchDIBits:
					this.StretchDIBitsRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfExtCreateFontIndirect:
					this.DrawFontRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfExtTextOutA:
					// The flag selects the string encoding: false for the ANSI record, true for
					// the wide-character record.
					this.ExtTextOutRecord(dataPtr, false);
					break;
				case EmfPlusRecordType.EmfExtTextOutW:
					this.ExtTextOutRecord(dataPtr, true);
					break;
				case EmfPlusRecordType.EmfPolyBezier16:
					this.PolyBezier16Record(dataPtr);
					break;
				case EmfPlusRecordType.EmfPolygon16:
					this.PlayPolygon(dataPtr);
					break;
				case EmfPlusRecordType.EmfPolyline16:
					this.Polyline16Record(dataPtr);
					break;
				case EmfPlusRecordType.EmfPolyBezierTo16:
					this.PolyBezierTo16Record(dataPtr);
					break;
				case EmfPlusRecordType.EmfPolylineTo16:
					this.PolylineTo16Record(dataPtr);
					break;
				case EmfPlusRecordType.EmfPolyPolyline16:
					this.PlayPolyPolygon(this.ReadRecordData(dataPtr, recordSize), false);
					break;
				case EmfPlusRecordType.EmfPolyPolygon16:
					this.PlayPolyPolygon(this.ReadRecordData(dataPtr, recordSize), false);
					break;
				case EmfPlusRecordType.EmfPolyDraw16:
					this.PlayPolyDraw(this.ReadRecordData(dataPtr, recordSize), false);
					break;
				case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
					this.DrawTextureBrushRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfExtCreatePen:
					this.CreatePenRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfSetIcmMode:
					this.SetIcmModeRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfAlphaBlend:
					this.PlayBitmapRecord(dataPtr);
					break;
				case EmfPlusRecordType.EmfSetLayout:
					this.ApplyTextLayout(dataPtr);
					break;

				// Record types with no case, such as those not listed above, are skipped without
				// any drawing or state change.
				default:
					break;
			}
		}
		catch (Exception)
		{
		}
		return true;
	}

	/// <summary>
	/// Handles the header record by aligning the device context window origin and the Graphics
	/// transform with the header's bounds rectangle.
	/// </summary>
	private void ApplyHeaderBounds(byte[] data)
	{
		if (data == null)
		{
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("搰", 3));
		}
		
		int offset = 0;

		// ReadRect advances offset past each rectangle, and only the first one is kept as the
		// bounds.
		RectangleF bounds = BoundsReader.ToRectangleF(this.ReadRect(data, ref offset));
		BoundsReader.ToRectangleF(this.ReadRect(data, ref offset));

		// The map mode is set before the window origin so the origin applies in that mapping mode.
		GdiNative.SetMapMode(this.GetDeviceContext().HDC, 8);
		IntPoint ptlWindowOrg = default(IntPoint);

		// The bounds are truncated to integers here, for example X = -10.7 becomes -10.
		GdiNative.SetWindowOrgEx(this.GetDeviceContext().HDC, (int)bounds.X, (int)bounds.Y, ref ptlWindowOrg);

		// Starting from an identity transform keeps an earlier header or transform from adding to
		// the translation below.
		this.GetGraphics().ResetTransform();

		PointF origin = bounds.Location;
		float offsetX = Math.Abs(origin.X);
		float offsetY = Math.Abs(origin.Y);
		// Only a non-zero origin is translated, by its absolute value plus one on each axis: an
		// origin of (-10, 5) appends a translation of (11, 6), while (0, 0) leaves the identity
		// transform untouched.
		if (origin != PointF.Empty)
		{
			this.GetGraphics().TranslateTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
		}
	}

	/// <summary>
	/// Runs on the end-of-file record so drawing still queued on the Graphics is pushed out.
	/// </summary>
	private void FinishRendering()
	{
		this.GetGraphics().Flush();
	}

	/// <summary>
	/// Saves native and managed state together: SaveDC on the HDC, the Graphics.Save result stored
	/// in InitialSetting, then PushState on the device context wrapper.
	/// </summary>
	private void SaveState(byte[] data)
	{
		if (data == null)
		{
            // The array is only null-checked, and its contents are not read here.
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("搰", 12));
		}

		GdiNative.SaveDC(this.GetDeviceContext().HDC);
		this.GetDeviceContext().InitialSetting = this.GetGraphics().Save();
		this.GetDeviceContext().PushState();
	}

	/// <summary>
	/// Reverses SaveState by restoring the HDC to the saved-DC value in the record and the Graphics
	/// to the state held in InitialSetting.
	/// </summary>
	private void RestoreState(byte[] data)
	{
		if (data == null)
		{
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("搰", 2));
		}

		// The first four bytes of the record data hold the saved-DC value, and data shorter than
		// four bytes makes BitConverter throw, which PlayRecord catches.
		int savedDC = BitConverter.ToInt32(data, 0);
		GdiNative.RestoreDC(this.GetDeviceContext().HDC, savedDC);
        this.GetGraphics().Restore(this.GetDeviceContext().InitialSetting);
		// After the Graphics restore, InitialSetting takes the saved-DC value read from the
		// record.
		this.GetDeviceContext().InitialSetting = savedDC;
	}

	/// <summary>
	/// Applies the record's miter limit to the native device context and then to the managed pen
	/// selected there.
	/// </summary>
	private void SetMiterLimit(IntPtr dataPtr)
    {
        Type type;
        MiterLimitRecord miterLimitData;
        float result;
        bool isSuccess;
        type = typeof(MiterLimitRecord);
        miterLimitData = (MiterLimitRecord)this.ReadStructure(dataPtr, type);
        isSuccess = GdiNative.SetMiterLimit(this.GetDeviceContext().HDC, miterLimitData.Limit, out result);

        // CheckResult receives the native call's success flag before the managed pen is touched.
        GdiRendererBase.CheckResult(isSuccess);

        // With no pen selected, only the native limit changes, and the record's limit goes to the
        // pen once converted by LogicalToDeviceX.
        if (this.GetDeviceContext().Pen != null)
        {
            this.GetDeviceContext().Pen.MiterLimit = this.LogicalToDeviceX((float)miterLimitData.Limit);
        }
	}

	/// <summary>
	/// Applies the record's transform change to both the managed copy held in worldTransform and
	/// the native device context.
	/// </summary>
	private void ModifyWorldTransform(IntPtr dataPtr)
	{
		Type type = typeof(ItalicInfo);
		ItalicInfo dataIn = (ItalicInfo)this.ReadStructure(dataPtr, type);
		// The managed matrix is built from the record's data before the native call, so it is
		// updated even when that call fails.
		this.worldTransform = this.ToMatrix(dataIn);
		// Win32 rejects world-transform calls unless the device context is in advanced graphics
		// mode, so the mode is ensured first.
		this.EnsureAdvancedGraphicsMode();
		// The record's Mode value is passed to the native call as an int to choose how the
		// transform is combined with the current one.
		bool isSuccess = GdiNative.ModifyWorldTransform(this.GetDeviceContext().HDC, ref dataIn.Transform, (int)dataIn.Mode);
		GdiRendererBase.CheckResult(isSuccess);
	}
	#endregion
}
