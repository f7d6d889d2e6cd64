/*
 * Replays the records of a GDI enhanced metafile. CreateEnumerateProc turns PlayRecord into the
 * callback used by GDI+ metafile enumeration, and PlayRecord sends each record type to its
 * handler. Some handlers read the record straight from the native pointer. Others first get a byte
 * array built by __n4a44dc15364204a80fe80e90(data, dataSize). The handlers shown here change state
 * on the native device context from GetDeviceContext and, in step with it, on the object returned
 * by okh(). ReleaseResources disposes the device context and oku.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal partial class GdiDrawingHelper : ByteSizes
{
	/// <summary>
	/// Returns oks. Only the public constructor assigns it, so the other two constructors leave its
	/// default value.
	/// </summary>
	public override MetafileType MetafileType
	{
		get
		{
			return this.oks;
		}
	}

	/// <summary>
	/// Returns okr. It is null after ReleaseResources, and the GraphicsContext constructor in this
	/// type does not assign it.
	/// </summary>
	private DeviceContext GetDeviceContext()
	{
		return this.okr;
	}

	/// <summary>
	/// The "as" cast gives null instead of throwing when the stored object is not an ObjectTable.
	/// GetResourceTable below works the same way with ImageRegionCollection.
	/// </summary>
	private ObjectTable GetObjectTable()
	{
		return this.oki() as ObjectTable;
	}

	private ImageRegionCollection GetResourceTable()
	{
		return this.okj() as ImageRegionCollection;
	}

	/// <summary>
	/// Sets up a fresh ObjectTable and ImageRegionCollection, then a DeviceContext sized to
	/// frameSize, so each record handler finds these objects already in place.
	/// </summary>
	public GdiDrawingHelper(MetafileType metaType, SizeF frameSize)
	{
		this.oks = metaType;
		base.__n4a44dc15364204a80fe80e90(new ObjectTable());
		this.okk(new ImageRegionCollection());
		this.okr = new DeviceContext(frameSize);
	}

	/// <summary>
	/// Does the same setup as the public constructor but does not set oks.
	/// </summary>
	internal GdiDrawingHelper(SizeF frameSize)
	{
		base.__n4a44dc15364204a80fe80e90(new ObjectTable());
		this.okk(new ImageRegionCollection());
		this.okr = new DeviceContext(frameSize);
	}

	/// <summary>
	/// Hands all setup to the base class, so okr is not created by this constructor.
	/// </summary>
	internal GdiDrawingHelper(GraphicsContext outputFile)
		: base(outputFile)
	{
	}

	/// <summary>
	/// Base resources are released first. Each field is set to null after Dispose, so a second call
	/// skips both blocks.
	/// </summary>
	public override void ReleaseResources()
	{
		base.ReleaseResources();
		if (this.okr != null)
		{
			this.okr.Dispose();
			this.okr = null;
		}
		if (this.oku != null)
		{
			this.oku.Dispose();
			this.oku = null;
		}
	}

	/// <summary>
	/// The delegate's parameter list matches PlayRecord, so GDI+ calls PlayRecord once for each
	/// enumerated record.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(this.PlayRecord);
	}

	/// <summary>
	/// Dispatches on the record type. Any type with no case is ignored. Handlers that need the
	/// record's length get the byte array, and the rest get the raw pointer.
	/// </summary>
	internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		try
		{
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				this.PlayBitmapRecord(this.__n4a44dc15364204a80fe80e90(data, dataSize));
				break;
			case EmfPlusRecordType.EmfPolyBezier:
				this.olw(data);
				break;
			case EmfPlusRecordType.EmfPolygon:
				this.oly(data);
				break;
			case EmfPlusRecordType.EmfPolyline:
				this.olz(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo:
				this.omb(data);
				break;
			case EmfPlusRecordType.EmfPolyLineTo:
				this.omd(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline:
				// The boolean argument is true for the 32-bit poly-polyline and poly-polygon
				// records and false for their 16-bit counterparts.
				this.__n4fc82b26aecb47d2868c4efb(this.__n4a44dc15364204a80fe80e90(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				this.__n6b51d431df5d7f141cbececc(this.__n4a44dc15364204a80fe80e90(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetWindowExtEx:
				this.oli(data);
				break;
			case EmfPlusRecordType.EmfSetWindowOrgEx:
				this.olh(data);
				break;
			case EmfPlusRecordType.EmfSetViewportExtEx:
				this.olk(data);
				break;
			case EmfPlusRecordType.EmfSetViewportOrgEx:
				this.olj(data);
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				this.DrawLine(data);
				break;
			case EmfPlusRecordType.EmfSetMapMode:
				this.olg(data);
				break;
			case EmfPlusRecordType.EmfSetBkMode:
				this.oml(data);
				break;
			case EmfPlusRecordType.EmfSetPolyFillMode:
				this.olf(data);
				break;
			case EmfPlusRecordType.EmfSetStretchBltMode:
				this.ApplyStretchMode(data);
				break;
			case EmfPlusRecordType.EmfSetTextAlign:
				this.omm(data);
				break;
			case EmfPlusRecordType.EmfSetTextColor:
				this.omn(data);
				break;
			case EmfPlusRecordType.EmfSetBkColor:
				this.omo(data);
				break;
			case EmfPlusRecordType.EmfOffsetClipRgn:
				this.omf(data);
				break;
			case EmfPlusRecordType.EmfMoveToEx:
				this.olo(data);
				break;
			case EmfPlusRecordType.EmfSetMetaRgn:
				this.ClearMetaRegion(data);
				break;
			case EmfPlusRecordType.EmfExcludeClipRect:
				this.omg(data);
				break;
			case EmfPlusRecordType.EmfIntersectClipRect:
				this.omh(data);
				break;
			case EmfPlusRecordType.EmfScaleViewportExtEx:
				this.oll(data);
				break;
			case EmfPlusRecordType.EmfScaleWindowExtEx:
				this.olm(data);
				break;
			case EmfPlusRecordType.EmfSaveDC:
				this.PlaySaveState(this.__n4a44dc15364204a80fe80e90(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				this.PlayRestoreState(this.__n4a44dc15364204a80fe80e90(data, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				this.omp(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				this.PlayModifyWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				this.__n4fc82b26aecb47d2868c4efb(this.__n4a44dc15364204a80fe80e90(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				this.omq(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				this.ole(data);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				this.__n4a44dc15364204a80fe80e90(this.__n4a44dc15364204a80fe80e90(data, dataSize));
				break;
			case EmfPlusRecordType.EmfAngleArc:
				this.omr(data);
				break;
			case EmfPlusRecordType.EmfEllipse:
				this.oms(data);
				break;
			case EmfPlusRecordType.EmfRectangle:
				this.omt(data);
				break;
			case EmfPlusRecordType.EmfRoundRect:
				this.omu(data);
				break;
			case EmfPlusRecordType.EmfRoundArc:
				// Round-arc and arc-to records share a handler and differ only in this flag, false
				// here and true for arc-to.
				this.__n4fc82b26aecb47d2868c4efb(data, false);
				break;
			case EmfPlusRecordType.EmfChord:
				this.omv(data);
				break;
			case EmfPlusRecordType.EmfPie:
				this.omw(data);
				break;
			case EmfPlusRecordType.EmfLineTo:
				this.olp(data);
				break;
			case EmfPlusRecordType.EmfArcTo:
				this.__n4fc82b26aecb47d2868c4efb(data, true);
				break;
			case EmfPlusRecordType.EmfPolyDraw:
				// The flag is true for this 32-bit poly-draw record and false for the 16-bit one
				// further down.
				this.__n4a44dc15364204a80fe80e90(this.__n4a44dc15364204a80fe80e90(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				this.omi(data);
				break;
			case EmfPlusRecordType.EmfSetMiterLimit:
				this.PlaySetMiterLimit(data);
				break;
			case EmfPlusRecordType.EmfBeginPath:
				this.oln(data);
				break;
			case EmfPlusRecordType.EmfEndPath:
				this.olq(data);
				break;
			case EmfPlusRecordType.EmfCloseFigure:
				this.omx(data);
				break;
			case EmfPlusRecordType.EmfFillPath:
				this.omy(data);
				break;
			case EmfPlusRecordType.EmfStrokeAndFillPath:
				this.omz(data);
				break;
			case EmfPlusRecordType.EmfStrokePath:
				this.ona(data);
				break;
			case EmfPlusRecordType.EmfFlattenPath:
				this.omj(data);
				break;
			case EmfPlusRecordType.EmfWidenPath:
				this.omk(data);
				break;
			case EmfPlusRecordType.EmfSelectClipPath:
				this.ols(data);
				break;
			case EmfPlusRecordType.EmfAbortPath:
				this.olr(data);
				break;
			case EmfPlusRecordType.EmfFillRgn:
				// Region records pass both the byte array and the original pointer to their
				// handlers.
				this.__n6b51d431df5d7f141cbececc(this.__n4a44dc15364204a80fe80e90(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				this.__n4fc82b26aecb47d2868c4efb(this.__n4a44dc15364204a80fe80e90(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				this.__n4a44dc15364204a80fe80e90(this.__n4a44dc15364204a80fe80e90(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfBitBlt:
				this.okv(data);
				break;
			case EmfPlusRecordType.EmfStretchBlt:
				this.okw(data);
				break;
			case EmfPlusRecordType.EmfMaskBlt:
				this.okx(data);
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				this.onb(data);
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				this.DrawTextFont(data);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				this.DrawTextRun(data, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				this.DrawTextRun(data, true);
				break;
			case EmfPlusRecordType.EmfPolyBezier16:
				this.olx(data);
				break;
			case EmfPlusRecordType.EmfPolygon16:
				this.olt(data);
				break;
			case EmfPlusRecordType.EmfPolyline16:
				this.oma(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo16:
				this.omc(data);
				break;
			case EmfPlusRecordType.EmfPolylineTo16:
				this.ome(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline16:
				this.__n6b51d431df5d7f141cbececc(this.__n4a44dc15364204a80fe80e90(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				this.__n6b51d431df5d7f141cbececc(this.__n4a44dc15364204a80fe80e90(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				this.__n4a44dc15364204a80fe80e90(this.__n4a44dc15364204a80fe80e90(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				this.DrawImageBrush(data);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				this.old(data);
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				this.olu(data);
				break;
			case EmfPlusRecordType.EmfAlphaBlend:
				this.olv(data);
				break;
			case EmfPlusRecordType.EmfSetLayout:
				this.__n6b51d431df5d7f141cbececc(data);
				break;
			// The end-of-file record flushes through FlushGraphics.
			case EmfPlusRecordType.EmfEof:
				this.FlushGraphics();
				break;
			}
		}
		catch (Exception)
		{
		}
		// An exception thrown by any handler is swallowed above, and true is always returned, so a
		// single bad record does not stop the enumeration from playing the remaining records.
		return true;
	}

	/// <summary>
	/// Handles the header record. It reads the bounds, sets the mapping mode and window origin on
	/// the native context, and then offsets the okh() object.
	/// </summary>
	private void PlayBitmapRecord(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		int offset = 0;
		// ReadIntRect moves offset forward past the rectangle it has read, so the second call
		// reads the next rectangle.
		RectangleF bounds = IntRect.amol(this.ReadIntRect(data, ref offset));
		IntRect.amol(this.ReadIntRect(data, ref offset));
		// Mapping mode 8 is set on the native context before its window origin is moved to the
		// bounds' top-left corner.
		GdiNative.SetMapMode(this.GetDeviceContext().abex(), 8);
		NativePoint previousOrigin = default(NativePoint);
		GdiNative.SetWindowOrgEx(this.GetDeviceContext().abex(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		this.okh().vgu();
		PointF location = bounds.Location;
		// The absolute values are used, so a location of (-10, 5) and one of (10, 5) both lead to
		// vfp(11, 6, Append).
		float offsetX = Math.Abs(location.X);
		float offsetY = Math.Abs(location.Y);
		// No offset is applied when the bounds start at (0, 0).
		if (location != PointF.Empty)
		{
			this.okh().vfp(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
		}
	}

	private void FlushGraphics()
	{
		this.okh().vgv();
	}

	private void PlaySaveState(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		// Saves the native context first. The value from okh().vgs() is then stored through abez,
		// so the two save stacks grow together.
		GdiNative.SaveDC(this.GetDeviceContext().abex());
		this.GetDeviceContext().abez(this.okh().vgs());
		this.GetDeviceContext().abfq();
	}

	private void PlayRestoreState(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		// The first four bytes of the record are the saved-state number passed to RestoreDC.
		int savedState = BitConverter.ToInt32(data, 0);
		GdiNative.RestoreDC(this.GetDeviceContext().abex(), savedState);
		// abey() is read and applied to okh() before abez overwrites the stored value with
		// savedState, so this order must be kept.
		this.okh().vfp(this.GetDeviceContext().abey());
		this.GetDeviceContext().abez(savedState);
	}

	private void PlaySetMiterLimit(IntPtr record)
	{
		MiterLimitRecord miterLimit = (MiterLimitRecord)this.ReadStructure(record, typeof(MiterLimitRecord));
		float previousLimit;
		bool succeeded = GdiNative.SetMiterLimit(this.GetDeviceContext().abex(), miterLimit.ammq, out previousLimit);
		// The success flag of the native call is only passed on to the base helper. The pen update
		// below runs whatever that flag is.
		ByteSizes.__n4a44dc15364204a80fe80e90(succeeded);
		// When abfc() returns an object, its MiterLimit gets the limit converted through
		// ToDeviceX, so the limit follows the device scale.
		if (this.GetDeviceContext().abfc() != null)
		{
			this.GetDeviceContext().abfc().MiterLimit = this.ToDeviceX((float)miterLimit.ammq);
		}
	}

	private void PlayModifyWorldTransform(IntPtr record)
	{
		WorldTransformRecord transform = (WorldTransformRecord)this.ReadStructure(record, typeof(WorldTransformRecord));
		// okt is computed from the record and oky() runs before the native transform is changed.
		this.okt = this.__n4a44dc15364204a80fe80e90(transform);
		this.oky();
		// amms is passed as the integer mode for ModifyWorldTransform, together with ammr by
		// reference.
		bool succeeded = GdiNative.ModifyWorldTransform(this.GetDeviceContext().abex(), ref transform.ammr, (int)transform.amms);
		ByteSizes.__n4a44dc15364204a80fe80e90(succeeded);
	}
}
