using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

/// <summary>
///     Plays the records of a Windows enhanced metafile (.emf).
/// </summary>
internal partial class EmfPlayer : ByteSizes
{
	/// <summary>
	///     Gets the type of enhanced metafile.
	/// </summary>
	/// <returns>
	///     One of the <see cref="T:System.Drawing.Imaging.MetafileType" /> values specifying the type of enhanced metafile.
	/// </returns>
	public override MetafileType GetMetafileType()
	{
		return metafileType;
	}

	/// <summary>
	///     Gets the <see cref="T:DeviceContext" /> that holds the GDI state of this metafile.
	/// </summary>
	/// <returns>The device context associated with this metafile.</returns>
	private DeviceContext GetDeviceContext()
	{
		return deviceContext;
	}

	/// <summary>
	///     Gets the <see cref="T:PenHolder" /> for the graphic state.
	/// </summary>
	/// <returns>
	///     The <see cref="T:PenHolder" /> instance.
	/// </returns>
	private PenHolder GetPenHolder()
	{
		return GetPenSource() as PenHolder;
	}

	/// <summary>
	///     Gets the <see cref="T:BrushHolder" /> for the graphic state.
	/// </summary>
	/// <returns>
	///     The <see cref="T:BrushHolder" /> instance.
	/// </returns>
	private BrushHolder GetBrushHolder()
	{
		return GetBrushSource() as BrushHolder;
	}

	/// <summary>
	///     Initializes a new instance of the <see cref="T:EmfPlayer" /> class
	///     with the specified metafile type and frame size.
	/// </summary>
	/// <param name="metafileType">
	///     One of the <see cref="T:System.Drawing.Imaging.MetafileType" />.
	/// </param>
	/// <param name="frameSize">
	///     A <see cref="T:System.Drawing.SizeF" /> that represents the size of the rectangle
	///     that bounds the enhanced metafile.
	/// </param>
	public EmfPlayer(MetafileType metafileType, SizeF frameSize)
	{
		this.metafileType = metafileType;
		SetPenSource(new PenHolder());
		SetBrushSource(new BrushHolder());
		deviceContext = new DeviceContext(frameSize);
	}

	/// <summary>
	///     Initializes a new instance of the <see cref="T:EmfPlayer" />
	///     class with the specified frame size.
	/// </summary>
	/// <param name="frameSize">
	///     A <see cref="T:System.Drawing.SizeF" /> indicating frame size.
	/// </param>
	internal EmfPlayer(SizeF frameSize)
	{
		SetPenSource(new PenHolder());
		SetBrushSource(new BrushHolder());
		deviceContext = new DeviceContext(frameSize);
	}

	/// <summary>
	///     Initializes a new instance of the <see cref="T:EmfPlayer" />
	///     class from the specified metafile source.
	/// </summary>
	/// <param name="source">The metafile source.</param>
	internal EmfPlayer(MetafileSource source) : base(source)
	{
	}

	/// <summary>
	///     Releases the resources of the base class and then the device context.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		if (deviceContext != null)
		{
			deviceContext.Dispose();
			deviceContext = null;
		}
	}

	/// <summary>
	///     Gets the callback procedure used for enumerating
	///     the records in this metafile.
	/// </summary>
	/// <returns>
	///     A delegate to <see cref="M:EmfPlayer.PlayRecord" />.
	/// </returns>
	protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(PlayRecord);
	}

	/// <summary>
	///     Handles a record during enumeration of the metafile. Unsupported
	///     record types and failures while playing a record are ignored.
	/// </summary>
	/// <param name="recordType"></param>
	/// <param name="flags"></param>
	/// <param name="dataSize"></param>
	/// <param name="recordData"></param>
	/// <param name="callbackData"></param>
	/// <returns>Always true, so that enumeration continues.</returns>
	internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr recordData, PlayRecordCallback callbackData)
	{
		try
		{
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				SetupViewport(ReadRecordData(recordData, dataSize));
				break;
			case EmfPlusRecordType.EmfPolyBezier:
				PolyBezierTo(recordData);
				break;
			case EmfPlusRecordType.EmfPolygon:
				PlayPolygon(recordData);
				break;
			case EmfPlusRecordType.EmfPolyline:
				PlayPolyline(recordData);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo:
				PlayPolyBezierTo(recordData);
				break;
			case EmfPlusRecordType.EmfPolyLineTo:
				PlayPolylineTo(recordData);
				break;
			case EmfPlusRecordType.EmfPolyPolyline:
				PlayPolyPolygon(ReadRecordData(recordData, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				DrawPolyPolygon(ReadRecordData(recordData, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetWindowExtEx:
				SetWindowExtent(recordData);
				break;
			case EmfPlusRecordType.EmfSetWindowOrgEx:
				SetWindowOrigin(recordData);
				break;
			case EmfPlusRecordType.EmfSetViewportExtEx:
				SetViewportExtent(recordData);
				break;
			case EmfPlusRecordType.EmfSetViewportOrgEx:
				SetViewportOrigin(recordData);
				break;
			case EmfPlusRecordType.EmfEof:
				EndPage();
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				DrawLineRecord(recordData);
				break;
			case EmfPlusRecordType.EmfSetMapMode:
				SetMapMode(recordData);
				break;
			case EmfPlusRecordType.EmfSetBkMode:
				PlaySetBkMode(recordData);
				break;
			case EmfPlusRecordType.EmfSetPolyFillMode:
				SetPolyFillMode(recordData);
				break;
			case EmfPlusRecordType.EmfSetStretchBltMode:
				SetStretchMode(recordData);
				break;
			case EmfPlusRecordType.EmfSetTextAlign:
				PlaySetTextAlign(recordData);
				break;
			case EmfPlusRecordType.EmfSetTextColor:
				PlaySetBkColor(recordData);
				break;
			case EmfPlusRecordType.EmfSetBkColor:
				PlaySetTextColor(recordData);
				break;
			case EmfPlusRecordType.EmfOffsetClipRgn:
				PlayMoveToEx(recordData);
				break;
			case EmfPlusRecordType.EmfMoveToEx:
				MoveToPoint(recordData);
				break;
			case EmfPlusRecordType.EmfSetMetaRgn:
				PlaySetMetaRgn(recordData);
				break;
			case EmfPlusRecordType.EmfExcludeClipRect:
				PlayFillRect(recordData);
				break;
			case EmfPlusRecordType.EmfIntersectClipRect:
				PlayRectangleWithFill(recordData);
				break;
			case EmfPlusRecordType.EmfScaleViewportExtEx:
				ScaleViewportExtent(recordData);
				break;
			case EmfPlusRecordType.EmfScaleWindowExtEx:
				ScaleWindowExtent(recordData);
				break;
			case EmfPlusRecordType.EmfSaveDC:
				SaveContext(ReadRecordData(recordData, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				RestoreContext(ReadRecordData(recordData, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				PlaySetWorldTransform(recordData);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				ApplyWorldTransform(recordData);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				SelectGdiObject(ReadRecordData(recordData, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				CreateSimplePen(recordData);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				CreateBrush(recordData);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				DeleteGdiObject(ReadRecordData(recordData, dataSize));
				break;
			case EmfPlusRecordType.EmfAngleArc:
				PlayAngleArc(recordData);
				break;
			case EmfPlusRecordType.EmfEllipse:
				PlayEllipse(recordData);
				break;
			case EmfPlusRecordType.EmfRectangle:
				PlayRectangle(recordData);
				break;
			case EmfPlusRecordType.EmfRoundRect:
				PlayRoundRect(recordData);
				break;
			case EmfPlusRecordType.EmfRoundArc:
				PlayArc(recordData, false);
				break;
			case EmfPlusRecordType.EmfChord:
				PlayChord(recordData);
				break;
			case EmfPlusRecordType.EmfPie:
				PlayPie(recordData);
				break;
			case EmfPlusRecordType.EmfLineTo:
				LineToPoint(recordData);
				break;
			case EmfPlusRecordType.EmfArcTo:
				PlayArc(recordData, true);
				break;
			case EmfPlusRecordType.EmfPolyDraw:
				PlayPolyDraw(ReadRecordData(recordData, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				PlaySetArcDirection(recordData);
				break;
			case EmfPlusRecordType.EmfSetMiterLimit:
				ApplyMiterLimit(recordData);
				break;
			case EmfPlusRecordType.EmfBeginPath:
				BeginPath(recordData);
				break;
			case EmfPlusRecordType.EmfEndPath:
				EndPath(recordData);
				break;
			case EmfPlusRecordType.EmfCloseFigure:
				CloseFigure(recordData);
				break;
			case EmfPlusRecordType.EmfFillPath:
				FillPath(recordData);
				break;
			case EmfPlusRecordType.EmfStrokeAndFillPath:
				StrokeAndFillPath(recordData);
				break;
			case EmfPlusRecordType.EmfStrokePath:
				StrokePath(recordData);
				break;
			case EmfPlusRecordType.EmfFlattenPath:
				PlayFlattenPath(recordData);
				break;
			case EmfPlusRecordType.EmfWidenPath:
				PlayWidenPath(recordData);
				break;
			case EmfPlusRecordType.EmfSelectClipPath:
				SelectClipPathWithMode(recordData);
				break;
			case EmfPlusRecordType.EmfAbortPath:
				AbortPath(recordData);
				break;
			case EmfPlusRecordType.EmfFillRgn:
				PlayPaintRegion(ReadRecordData(recordData, dataSize), recordData);
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				PlayFillRegion(ReadRecordData(recordData, dataSize), recordData);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				PlayExtSelectClipRgn(ReadRecordData(recordData, dataSize), recordData);
				break;
			case EmfPlusRecordType.EmfBitBlt:
				PlayBitBlt(recordData);
				break;
			case EmfPlusRecordType.EmfStretchBlt:
				PlayStretchBlt(recordData);
				break;
			case EmfPlusRecordType.EmfMaskBlt:
				PlayMaskBlt(recordData);
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				PlayStretchDIBits(recordData);
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				CreateFont(recordData);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				PlayExtTextOut(recordData, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				PlayExtTextOut(recordData, true);
				break;
			case EmfPlusRecordType.EmfPolyBezier16:
				PlayPolyBezier16(recordData);
				break;
			case EmfPlusRecordType.EmfPolygon16:
				DrawPolygon(recordData);
				break;
			case EmfPlusRecordType.EmfPolyline16:
				PlayPolyline16(recordData);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo16:
				PlayPolyBezierTo16(recordData);
				break;
			case EmfPlusRecordType.EmfPolylineTo16:
				PlayPolylineTo16(recordData);
				break;
			case EmfPlusRecordType.EmfPolyPolyline16:
				DrawPolyPolygon(ReadRecordData(recordData, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				DrawPolyPolygon(ReadRecordData(recordData, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				PlayPolyDraw(ReadRecordData(recordData, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				DrawBitmapRecord(recordData);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				CreatePen(recordData);
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				SetIcmMode(recordData);
				break;
			case EmfPlusRecordType.EmfAlphaBlend:
				DrawBitmap(recordData);
				break;
			case EmfPlusRecordType.EmfSetLayout:
				SetLayoutMode(recordData);
				break;
			case EmfPlusRecordType.EmfSetBrushOrgEx:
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
		return true;
	}

	/// <summary>
	///     Handle the EmfHeader record: sets up the mapping mode, the window origin
	///     and the offset of the picture bounds.
	/// </summary>
	/// <param name="data"></param>
	private void SetupViewport(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		int offset = 0;
		RectangleF bounds = RectangleCodec.ToRectangleF(ReadRect(data, ref offset));
		// 8 is the anisotropic mapping mode.
		GdiFunctions.SetMapMode(GetDeviceContext().GetHandle(), 8);
		IntPoint previousOrigin = default(IntPoint);
		GdiFunctions.SetWindowOrgEx(GetDeviceContext().GetHandle(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		GetGraphics().ResetTransform();
		PointF location = bounds.Location;
		float offsetX = Math.Abs(location.X);
		float offsetY = Math.Abs(location.Y);
		if (location != PointF.Empty)
		{
			GetGraphics().TranslateTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
		}
	}

	/// <summary>
	///     Handle the EmfEof record.
	/// </summary>
	private void EndPage()
	{
		GetGraphics().Flush();
	}

	/// <summary>
	///     Handle the EmfSaveDC record.
	/// </summary>
	/// <param name="data"></param>
	private void SaveContext(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("b\ufa7e낀ꆂ煄擆࢈ࡊࢌஎຐ", 6));
		}
		GdiFunctions.SaveDC(GetDeviceContext().GetHandle());
		GetDeviceContext().PushTransform(GetGraphics().GetTransform());
		GetDeviceContext().SaveState();
	}

	/// <summary>
	///     Handle the EmfRestoreDC record
	/// </summary>
	/// <param name="data"></param>
	private void RestoreContext(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("ㅙ눛팝﯏౑᠓፵ᄷᘹᘻ់ᆾ◁ผ๜௾䶀栂", 19));
		}
		int savedLevel = BitConverter.ToInt32(data, 0);
		GdiFunctions.RestoreDC(GetDeviceContext().GetHandle(), savedLevel);
		GetGraphics().SetTransform(GetDeviceContext().PeekTransform());
		GetDeviceContext().PopTo(savedLevel);
	}

	/// <summary>
	///     Handle the EmfSetMiterLimit record.
	/// </summary>
	/// <param name="recordData"></param>
	private void ApplyMiterLimit(IntPtr recordData)
	{
		MiterLimitRecord record = (MiterLimitRecord)ReadStructure(recordData, typeof(MiterLimitRecord));
		float previousLimit;
		bool result = GdiFunctions.SetMiterLimit(GetDeviceContext().GetHandle(), record.Limit, out previousLimit);
		ByteSizes.CheckResult(result);
		if (GetDeviceContext().GetPen() != null)
		{
			GetDeviceContext().GetPen().MiterLimit = LogicalToDeviceX(record.Limit);
		}
	}

	/// <summary>
	///     Handle the EmfModifyWorldTransform record.
	/// </summary>
	/// <param name="recordData"></param>
	private void ApplyWorldTransform(IntPtr recordData)
	{
		GraphicState record = (GraphicState)ReadStructure(recordData, typeof(GraphicState));
		worldTransform = ToMatrix(record);
		EnsureAdvancedGraphicsMode();
		bool result = GdiFunctions.ModifyWorldTransform(GetDeviceContext().GetHandle(), ref record.Transform, (int)record.Mode);
		ByteSizes.CheckResult(result);
	}
}
