/*
 * Plays back enhanced-metafile records by mirroring each one onto both a native GDI device context
 * and a managed Graphics object. Graphics.EnumerateMetafile receives PlayRecord through
 * CreateEnumerateProc and calls it once per record. PlayRecord picks a handler by record type, and
 * the handlers update shared state: the device context and its HDC, the selected pen and brush,
 * the Graphics transform and the saved graphics state. Save and restore records keep the native DC
 * stack and the Graphics state in step, and ReleaseResources disposes the device context and any
 * owned resource once playback is finished.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

internal partial class EmfPlusRenderer : EmfRecordBase
{
	[SpecialName]
	public override MetafileType GetMetafileType()
	{
		return metafileType;
	}

	[SpecialName]
	private DeviceContext GetDeviceContext()
	{
		return deviceContext;
	}

	/// <summary>
	/// Returns null when the current pen is not a PenObject2, because the cast uses as.
	/// </summary>
	[SpecialName]
	private PenObject2 GetPenObject()
	{
		return GetPen() as PenObject2;
	}

	[SpecialName]
	private BrushObject GetBrushObject()
	{
		return GetBrush() as BrushObject;
	}

	/// <summary>
	/// Creates a default pen, brush and device context of the given size, and records the metafile
	/// type that GetMetafileType later returns.
	/// </summary>
	public EmfPlusRenderer(MetafileType type, SizeF size)
	{
		metafileType = type;
		SetPen(new PenObject2());
		SetBrush(new BrushObject());
		deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Same setup as the public constructor, except metafileType is not assigned and keeps its
	/// default value.
	/// </summary>
	internal EmfPlusRenderer(SizeF size)
	{
		SetPen(new PenObject2());
		SetBrush(new BrushObject());
		deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Passes the context to the base class and creates no pen, brush or device context here.
	/// </summary>
	internal EmfPlusRenderer(RenderContext2 context)
		: base(context)
	{
	}

	/// <summary>
	/// The base cleanup runs first. Each field is set to null after it is disposed, so calling this
	/// again does not dispose anything twice.
	/// </summary>
	public override void ReleaseResources()
	{
		base.ReleaseResources();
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

	/// <summary>
	/// PlayRecord's signature matches Graphics.EnumerateMetafileProc, so the method group converts
	/// directly to the delegate.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
		return PlayRecord;
	}

	/// <summary>
	/// Some handlers get a managed copy of the record data from CopyFromPointer, some read straight
	/// from the unmanaged pointer, and the region handlers get both. Record types with no case do
	/// nothing. Any exception from a handler is caught and discarded, and true is always returned,
	/// so one bad record never stops the rest of the metafile from playing.
	/// </summary>
	internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		try
		{
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				PlayBitmapRecord(CopyFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfPolyBezier:
				DrawPolyBezier(data);
				break;
			case EmfPlusRecordType.EmfPolygon:
				PlayFilledPolygon(data);
				break;
			case EmfPlusRecordType.EmfPolyline:
				PlayPathLines(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo:
				PlayPolyBezierTo(data);
				break;
			case EmfPlusRecordType.EmfPolyLineTo:
				PlayPolylineTo(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline:
				// The boolean separates paired record variants. For example, EmfPolyDraw passes
				// true and EmfPolyDraw16 passes false, EmfExtTextOutW passes true and
				// EmfExtTextOutA passes false, and EmfArcTo passes true while EmfRoundArc passes
				// false.
				BuildPolyPolygonPath(CopyFromPointer(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				PlayPolyPolygon(CopyFromPointer(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetWindowExtEx:
				SetWindowExt(data);
				break;
			case EmfPlusRecordType.EmfSetWindowOrgEx:
				SetWindowOrg(data);
				break;
			case EmfPlusRecordType.EmfSetViewportExtEx:
				SetViewportExt(data);
				break;
			case EmfPlusRecordType.EmfSetViewportOrgEx:
				SetViewportOrg(data);
				break;
			case EmfPlusRecordType.EmfEof:
				ResetTransform();
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				DrawLineRecord(data);
				break;
			case EmfPlusRecordType.EmfSetMapMode:
				SetMapMode(data);
				break;
			case EmfPlusRecordType.EmfSetBkMode:
				PlayBkMode(data);
				break;
			case EmfPlusRecordType.EmfSetPolyFillMode:
				SetPolyFillMode(data);
				break;
			case EmfPlusRecordType.EmfSetStretchBltMode:
				ApplyStretchMode(data);
				break;
			case EmfPlusRecordType.EmfSetTextAlign:
				PlayTextAlign(data);
				break;
			case EmfPlusRecordType.EmfSetTextColor:
				PlayBackgroundColor(data);
				break;
			case EmfPlusRecordType.EmfSetBkColor:
				PlayTextColor(data);
				break;
			case EmfPlusRecordType.EmfOffsetClipRgn:
				PlayMoveToPoint(data);
				break;
			case EmfPlusRecordType.EmfMoveToEx:
				MoveTo(data);
				break;
			case EmfPlusRecordType.EmfSetMetaRgn:
				ResetMetaRegion(data);
				break;
			case EmfPlusRecordType.EmfExcludeClipRect:
				PlayDrawRectangle(data);
				break;
			case EmfPlusRecordType.EmfIntersectClipRect:
				PlayClipRectangle(data);
				break;
			case EmfPlusRecordType.EmfScaleViewportExtEx:
				ScaleViewportExt(data);
				break;
			case EmfPlusRecordType.EmfScaleWindowExtEx:
				ScaleWindowExt(data);
				break;
			case EmfPlusRecordType.EmfSaveDC:
				SaveDeviceContext(CopyFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				RestoreDeviceContext(CopyFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				PlayWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				ModifyWorldTransformRecord(data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				SelectStoredObject(CopyFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				ApplyPenSettings(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				CreateAndSelectBrush(data);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				ApplyRecordObject(CopyFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfAngleArc:
				DrawAngleArc(data);
				break;
			case EmfPlusRecordType.EmfEllipse:
				DrawEllipseShape(data);
				break;
			case EmfPlusRecordType.EmfRectangle:
				DrawRectangleShape(data);
				break;
			case EmfPlusRecordType.EmfRoundRect:
				DrawRoundedRectangle(data);
				break;
			case EmfPlusRecordType.EmfRoundArc:
				DrawArcSegment(data, false);
				break;
			case EmfPlusRecordType.EmfChord:
				DrawArcSector(data);
				break;
			case EmfPlusRecordType.EmfPie:
				DrawPieShape(data);
				break;
			case EmfPlusRecordType.EmfLineTo:
				LineTo(data);
				break;
			case EmfPlusRecordType.EmfArcTo:
				DrawArcSegment(data, true);
				break;
			case EmfPlusRecordType.EmfPolyDraw:
				BuildPathFromPoints(CopyFromPointer(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				PlayAngleDirection(data);
				break;
			case EmfPlusRecordType.EmfSetMiterLimit:
				SetMiterLimitRecord(data);
				break;
			case EmfPlusRecordType.EmfBeginPath:
				BeginPath(data);
				break;
			case EmfPlusRecordType.EmfEndPath:
				EndPath(data);
				break;
			case EmfPlusRecordType.EmfCloseFigure:
				ClosePath(data);
				break;
			case EmfPlusRecordType.EmfFillPath:
				FillPathShape(data);
				break;
			case EmfPlusRecordType.EmfStrokeAndFillPath:
				FillAndStrokePath(data);
				break;
			case EmfPlusRecordType.EmfStrokePath:
				StrokePathShape(data);
				break;
			case EmfPlusRecordType.EmfFlattenPath:
				PlayFlattenPath(data);
				break;
			case EmfPlusRecordType.EmfWidenPath:
				PlayWidenPath(data);
				break;
			case EmfPlusRecordType.EmfSelectClipPath:
				SelectClipPath(data);
				break;
			case EmfPlusRecordType.EmfAbortPath:
				AbortPath(data);
				break;
			case EmfPlusRecordType.EmfFillRgn:
				FillRegion(CopyFromPointer(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				PaintPolyPolygonRegion(CopyFromPointer(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				BuildCombinedRegion(CopyFromPointer(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfBitBlt:
				DrawRasterObject(data);
				break;
			case EmfPlusRecordType.EmfStretchBlt:
				DrawRasterRegion(data);
				break;
			case EmfPlusRecordType.EmfMaskBlt:
				DrawImageObject(data);
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				DrawRasterOperation(data);
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				DrawFont(data);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				DrawGlyphRun(data, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				DrawGlyphRun(data, true);
				break;
			case EmfPlusRecordType.EmfPolyBezier16:
				PlayPathBezier(data);
				break;
			case EmfPlusRecordType.EmfPolygon16:
				DrawPolygon(data);
				break;
			case EmfPlusRecordType.EmfPolyline16:
				PlayStrokedLines(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo16:
				PlayStrokedBezierTo(data);
				break;
			case EmfPlusRecordType.EmfPolylineTo16:
				PlayStrokedPolylineTo(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline16:
				// EmfPolyPolyline16 and EmfPolyPolygon16 take the same call with false.
				PlayPolyPolygon(CopyFromPointer(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				PlayPolyPolygon(CopyFromPointer(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				BuildPathFromPoints(CopyFromPointer(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				CreatePatternBrush(data);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				CreateAndSelectPen(data);
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				SetIcmMode(data);
				break;
			case EmfPlusRecordType.EmfAlphaBlend:
				StretchDibBits(data);
				break;
			case EmfPlusRecordType.EmfSetLayout:
				SetLayout(data);
				break;
			}
		}
		catch (Exception)
		{
		}
		return true;
	}

	/// <summary>
	/// Reads two rectangles from the start of the record. Only the first is kept as the bounds; the
	/// second is read just to move the offset forward.
	/// </summary>
	private void PlayBitmapRecord(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("aoa");
		}
		int offset = 0;
		RectangleF bounds = MetafileBounds.ToRectangleF(ReadRectangle(data, ref offset));
		MetafileBounds.ToRectangleF(ReadRectangle(data, ref offset));
		// Sets the map mode and window origin on the native HDC, then resets the Graphics state,
		// so managed drawing starts from a clean state.
		GdiNative.SetMapMode(GetDeviceContext().GetHdc(), 8);
		IntPoint previousOrigin = default(IntPoint);
		GdiNative.SetWindowOrgEx(GetDeviceContext().GetHdc(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		GetGraphics().ResetState();
		PointF location = bounds.Location;
		float offsetX = Math.Abs(location.X);
		float offsetY = Math.Abs(location.Y);
		// A translation is added only when the bounds do not start at the origin. It uses the
		// absolute value of each coordinate plus one. For example, a location of (-10, 5) appends
		// a translation of (11, 6).
		if (location != PointF.Empty)
		{
			GetGraphics().TranslateTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
		}
	}

	private void ResetTransform()
	{
		GetGraphics().ResetTransform();
	}

	/// <summary>
	/// The record bytes are only checked for null and are otherwise ignored.
	/// </summary>
	private void SaveDeviceContext(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("aoa");
		}
		// Pushes the native DC state with SaveDC, then stores the managed Graphics.Save token in
		// the device context before PushState, so each native save has a matching managed state.
		GdiNative.SaveDC(GetDeviceContext().GetHdc());
		GetDeviceContext().SetState(GetGraphics().Save());
		GetDeviceContext().PushState();
	}

	private void RestoreDeviceContext(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("aoa");
		}
		// Reads a 32-bit value at offset 0 and uses it for both RestoreDC and SetState. A record
		// shorter than four bytes makes BitConverter throw, and PlayRecord catches that exception.
		int num = BitConverter.ToInt32(data, 0);
		GdiNative.RestoreDC(GetDeviceContext().GetHdc(), num);
		// The Graphics state is restored from whatever the device context currently holds, before
		// SetState replaces it with the record value.
		GetGraphics().Restore(GetDeviceContext().GetState());
		GetDeviceContext().SetState(num);
	}

	private void SetMiterLimitRecord(IntPtr recordPointer)
	{
		MiterLimitRecord obj = (MiterLimitRecord)ReadStructure(recordPointer, typeof(MiterLimitRecord));
		// CheckResult handles the native call's return value, and the previous miter limit
		// returned through the out parameter is discarded.
		CheckResult(GdiNative.SetMiterLimit(GetDeviceContext().GetHdc(), obj.MiterLimit, out var _));
		if (GetDeviceContext().GetPen() != null)
		{
			// The pen's miter limit is converted from logical to device units, and only when a pen
			// is selected in the device context.
			GetDeviceContext().GetPen().MiterLimit = LogicalToDeviceX(obj.MiterLimit);
		}
	}

	private void ModifyWorldTransformRecord(IntPtr recordPointer)
	{
		TransformState obj = (TransformState)ReadStructure(recordPointer, typeof(TransformState));
		// The rotation angle is computed from the record before the transform is applied.
		// EnsureAdvancedGraphicsMode runs next, because GDI applies world transforms only in
		// advanced graphics mode.
		rotationAngle = ComputeRotationAngle(obj);
		EnsureAdvancedGraphicsMode();
		CheckResult(GdiNative.ModifyWorldTransform(GetDeviceContext().GetHdc(), ref obj.Transform, (int)obj.Mode));
	}
}
