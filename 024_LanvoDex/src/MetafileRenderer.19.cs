/*
 * Plays back the records of an EMF metafile by switching on each record type and handing the
 * record to a matching handler. CreateEnumerateProc wraps PlayRecord as the callback that
 * Graphics.EnumerateMetafile calls once per record. Some handlers receive a managed copy of the
 * record bytes made by ReadBytes, while others read straight from the native data pointer. The
 * handlers share the device context held in oqp, reached through GetDeviceContext, and the object
 * returned by oqf(). The header record sets the device context's map mode and window origin before
 * later drawing records run, SaveDC and RestoreDC records save and restore state in pairs, and
 * ReleaseResources disposes oqp and oqs at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal partial class MetafileRenderer : MetafileRecordBase
{
/// <summary>
/// Returns oqq, which only the public constructor assigns; the other two constructors leave it at
/// its default value.
/// </summary>
public override MetafileType __n6b51d431df5d7f141cbececc() { return oqq; }
/// <summary>
/// Returns null on an instance built from a GraphicsContext, because that constructor never creates
/// a device context.
/// </summary>
private spr2326 GetDeviceContext() { return oqp; }
/// <summary>
/// The as cast yields null rather than throwing when oqg() holds some other type, so callers must
/// check the result.
/// </summary>
private TextRegionCollection GetPen() { return oqg() as TextRegionCollection; }
private ImageRegionCollection GetBrush() { return oqh() as ImageRegionCollection; }
/// <summary>
/// Installs a new TextRegionCollection through the base method and a new ImageRegionCollection
/// through oqi, then creates a device context sized to size.
/// </summary>
public MetafileRenderer(MetafileType metafileType, SizeF size)
{ oqq = metafileType; base.__n4a44dc15364204a80fe80e90(new TextRegionCollection()); oqi(new ImageRegionCollection()); oqp = new spr2326(size); }

internal MetafileRenderer(SizeF size)
{ base.__n4a44dc15364204a80fe80e90(new TextRegionCollection()); oqi(new ImageRegionCollection()); oqp = new spr2326(size); }

/// <summary>
/// Hands everything to the base constructor, so oqp stays null here.
/// </summary>
internal MetafileRenderer(GraphicsContext context) : base(context) { }

/// <summary>
/// Runs the base cleanup first, then disposes oqp and oqs and nulls each one, so a second call
/// skips both.
/// </summary>
public override void ReleaseResources()
{
	base.ReleaseResources();

	if (oqp != null)
	{
		oqp.Dispose();
		oqp = null;
	}
	if (oqs != null)
	{
		oqs.Dispose();
		oqs = null;
	}
}

/// <summary>
/// The delegate passed to the enumeration points at PlayRecord, so every record reaches the switch
/// below.
/// </summary>
protected override System.Drawing.Graphics.EnumerateMetafileProc CreateEnumerateProc() { return new System.Drawing.Graphics.EnumerateMetafileProc(PlayRecord); }

internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, nint data, System.Drawing.Imaging.PlayRecordCallback callbackData)
{
	// Nothing below changes result, so every record returns true and enumeration goes on through
	// the whole metafile.
	bool result = true;
	// Any exception a handler throws, such as an ArgumentNullException for a null byte array or a
	// read past a short buffer, is caught and discarded, and playback moves on to the next record.
	try
	{
		switch (recordType)
		{
			case EmfPlusRecordType.EmfHeader:
				// The header record gets a copy of its bytes because ApplyMapping reads two
				// rectangles out of it by index.
				ApplyMapping(ReadBytes(data, dataSize));
				break;

			case EmfPlusRecordType.EmfPolyBezier:
				oru(data);
				break;

			case EmfPlusRecordType.EmfPolygon:
				orw(data);
				break;

			case EmfPlusRecordType.EmfPolyline:
				orx(data);
				break;

			case EmfPlusRecordType.EmfPolyBezierTo:
				orz(data);
				break;

			case EmfPlusRecordType.EmfPolyLineTo:
				osb(data);
				break;

			case EmfPlusRecordType.EmfPolyPolyline:
				// In the poly-poly and PolyDraw cases, the bool is true for the 32-bit record and
				// false for its 16-bit counterpart.
				__n4fc82b26aecb47d2868c4efb(ReadBytes(data, dataSize), true);
				break;

			case EmfPlusRecordType.EmfPolyPolygon:
				__n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), true);
				break;

			case EmfPlusRecordType.EmfSetWindowExtEx:
				SetWindowExtEx(data);
				break;

			case EmfPlusRecordType.EmfSetWindowOrgEx:
				SetWindowOrgEx(data);
				break;

			case EmfPlusRecordType.EmfSetViewportExtEx:
				SetViewportExtEx(data);
				break;

			case EmfPlusRecordType.EmfSetViewportOrgEx:
				SetViewportOrgEx(data);
				break;

			// A case that only breaks ignores that record type; it draws nothing and changes no
			// state.
			case EmfPlusRecordType.EmfSetBrushOrgEx:
				break;

			case EmfPlusRecordType.EmfEof:
				// The end-of-file record is the only one that triggers FlushGraphics.
				FlushGraphics();
				break;

			case EmfPlusRecordType.EmfSetPixelV:
				PlayDrawLineRecord(data);
				break;

			case EmfPlusRecordType.EmfSetMapperFlags:
				break;

			case EmfPlusRecordType.EmfSetMapMode:
				SetMapMode(data);
				break;

			case EmfPlusRecordType.EmfSetBkMode:
				osj(data);
				break;

			case EmfPlusRecordType.EmfSetPolyFillMode:
				SetPolyFillMode(data);
				break;

			case EmfPlusRecordType.EmfSetROP2:
				break;

			case EmfPlusRecordType.EmfSetStretchBltMode:
				SetStretchBltModeRecord(data);
				break;

			case EmfPlusRecordType.EmfSetTextAlign:
				osk(data);
				break;

			case EmfPlusRecordType.EmfSetColorAdjustment:
				break;

			case EmfPlusRecordType.EmfSetTextColor:
				osl(data);
				break;

			case EmfPlusRecordType.EmfSetBkColor:
				osm(data);
				break;

			case EmfPlusRecordType.EmfOffsetClipRgn:
				osd(data);
				break;

			case EmfPlusRecordType.EmfMoveToEx:
				MoveToEx(data);
				break;

			case EmfPlusRecordType.EmfSetMetaRgn:
				SetMetaRgnRecord(data);
				break;

			case EmfPlusRecordType.EmfExcludeClipRect:
				ose(data);
				break;

			case EmfPlusRecordType.EmfIntersectClipRect:
				osf(data);
				break;

			case EmfPlusRecordType.EmfScaleViewportExtEx:
				ScaleViewportExtEx(data);
				break;

			case EmfPlusRecordType.EmfScaleWindowExtEx:
				ScaleWindowExtEx(data);
				break;

			case EmfPlusRecordType.EmfSaveDC:
				SaveState(ReadBytes(data, dataSize));
				break;

			case EmfPlusRecordType.EmfRestoreDC:
				RestoreState(ReadBytes(data, dataSize));
				break;

			case EmfPlusRecordType.EmfSetWorldTransform:
				osn(data);
				break;

			case EmfPlusRecordType.EmfModifyWorldTransform:
				ModifyWorldTransformRecord(data);
				break;

			case EmfPlusRecordType.EmfSelectObject:
				SelectObject(ReadBytes(data, dataSize));
				break;

			case EmfPlusRecordType.EmfCreatePen:
				oso(data);
				break;

			case EmfPlusRecordType.EmfCreateBrushIndirect:
				CreateBrushIndirect(data);
				break;

			case EmfPlusRecordType.EmfDeleteObject:
				DeleteObject(ReadBytes(data, dataSize));
				break;

			case EmfPlusRecordType.EmfAngleArc:
				osp(data);
				break;

			case EmfPlusRecordType.EmfEllipse:
				osq(data);
				break;

			case EmfPlusRecordType.EmfRectangle:
				osr(data);
				break;

			case EmfPlusRecordType.EmfRoundRect:
				oss(data);
				break;

			case EmfPlusRecordType.EmfRoundArc:
				__n4fc82b26aecb47d2868c4efb(data, false);
				break;

			case EmfPlusRecordType.EmfChord:
				ost(data);
				break;

			case EmfPlusRecordType.EmfPie:
				osu(data);
				break;

			case EmfPlusRecordType.EmfSelectPalette:
				break;

			case EmfPlusRecordType.EmfCreatePalette:
				break;

			case EmfPlusRecordType.EmfSetPaletteEntries:
				break;

			case EmfPlusRecordType.EmfResizePalette:
				break;

			case EmfPlusRecordType.EmfRealizePalette:
				break;

			case EmfPlusRecordType.EmfExtFloodFill:
				break;

			case EmfPlusRecordType.EmfLineTo:
				LineTo(data);
				break;

			case EmfPlusRecordType.EmfArcTo:
				__n4fc82b26aecb47d2868c4efb(data, true);
				break;

			case EmfPlusRecordType.EmfPolyDraw:
				__n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize), true);
				break;

			case EmfPlusRecordType.EmfSetArcDirection:
				osg(data);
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
				osv(data);
				break;

			case EmfPlusRecordType.EmfFillPath:
				osw(data);
				break;

			case EmfPlusRecordType.EmfStrokeAndFillPath:
				osx(data);
				break;

			case EmfPlusRecordType.EmfStrokePath:
				FillPath(data);
				break;

			case EmfPlusRecordType.EmfFlattenPath:
				osh(data);
				break;

			case EmfPlusRecordType.EmfWidenPath:
				osi(data);
				break;

			case EmfPlusRecordType.EmfSelectClipPath:
				SelectClipPath(data);
				break;

			case EmfPlusRecordType.EmfAbortPath:
				AbortPath(data);
				break;

			case EmfPlusRecordType.EmfReserved069:
				break;

			case EmfPlusRecordType.EmfGdiComment:
				break;

			case EmfPlusRecordType.EmfFillRgn:
				// The region records pass both the copied bytes and the raw pointer to their
				// handlers.
				__n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), data);
				break;

			case EmfPlusRecordType.EmfFrameRgn:
				break;

			case EmfPlusRecordType.EmfInvertRgn:
				break;

			case EmfPlusRecordType.EmfPaintRgn:
				__n4fc82b26aecb47d2868c4efb(ReadBytes(data, dataSize), data);
				break;

			case EmfPlusRecordType.EmfExtSelectClipRgn:
				__n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize), data);
				break;

			case EmfPlusRecordType.EmfBitBlt:
				PlayDibRecord(data);
				break;

			case EmfPlusRecordType.EmfStretchBlt:
				PlayStretchRecord(data);
				break;

			case EmfPlusRecordType.EmfMaskBlt:
				PlayDrawImageRecord(data);
				break;

			case EmfPlusRecordType.EmfPlgBlt:
				break;

			case EmfPlusRecordType.EmfSetDIBitsToDevice:
				break;

			case EmfPlusRecordType.EmfStretchDIBits:
				PlayBitmapRecord(data);
				break;

			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				CreateFontRecord(data);
				break;

			case EmfPlusRecordType.EmfExtTextOutA:
				// The bool tells PlayExtTextRecord whether the text is ANSI (false) or wide
				// (true).
				PlayExtTextRecord(data, false);
				break;

			case EmfPlusRecordType.EmfExtTextOutW:
				PlayExtTextRecord(data, true);
				break;

			case EmfPlusRecordType.EmfPolyBezier16:
				orv(data);
				break;

			case EmfPlusRecordType.EmfPolygon16:
				FillPolygonPath(data);
				break;

			case EmfPlusRecordType.EmfPolyline16:
				ory(data);
				break;

			case EmfPlusRecordType.EmfPolyBezierTo16:
				osa(data);
				break;

			case EmfPlusRecordType.EmfPolylineTo16:
				osc(data);
				break;

			case EmfPlusRecordType.EmfPolyPolyline16:
				__n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), false);
				break;

			case EmfPlusRecordType.EmfPolyPolygon16:
				__n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), false);
				break;

			case EmfPlusRecordType.EmfPolyDraw16:
				__n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize), false);
				break;

			case EmfPlusRecordType.EmfCreateMonoBrush:
				break;

			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				PlayPatternBrushRecord(data);
				break;

			case EmfPlusRecordType.EmfExtCreatePen:
				ExtCreatePen(data);
				break;

			case EmfPlusRecordType.EmfPolyTextOutA:
				break;

			case EmfPlusRecordType.EmfPolyTextOutW:
				break;

			case EmfPlusRecordType.EmfSetIcmMode:
				SetICMMode(data);
				break;

			case EmfPlusRecordType.EmfCreateColorSpace:
				break;

			case EmfPlusRecordType.EmfSetColorSpace:
				break;

			case EmfPlusRecordType.EmfDeleteColorSpace:
				break;

			case EmfPlusRecordType.EmfGlsRecord:
				break;

			case EmfPlusRecordType.EmfGlsBoundedRecord:
				break;

			case EmfPlusRecordType.EmfPixelFormat:
				break;

			case EmfPlusRecordType.EmfDrawEscape:
				break;

			case EmfPlusRecordType.EmfExtEscape:
				break;

			case EmfPlusRecordType.EmfStartDoc:
				break;

			case EmfPlusRecordType.EmfSmallTextOut:
				break;

			case EmfPlusRecordType.EmfForceUfiMapping:
				break;

			case EmfPlusRecordType.EmfNamedEscpae:
				break;

			case EmfPlusRecordType.EmfColorCorrectPalette:
				break;

			case EmfPlusRecordType.EmfSetIcmProfileA:
				break;

			case EmfPlusRecordType.EmfSetIcmProfileW:
				break;

			case EmfPlusRecordType.EmfAlphaBlend:
				ort(data);
				break;

			case EmfPlusRecordType.EmfSetLayout:
				__n6b51d431df5d7f141cbececc(data);
				break;

			// Record types not listed here are ignored in the same way as the empty cases.
			default:
				break;
		}
	}
	catch (Exception)
	{
	}
	return result;
}

private void ApplyMapping(byte[] header)
{
	PointF origin = PointF.Empty;
	float x = 0; float y = 0;
	// A null header throws here, and PlayRecord swallows the exception.
	if (header == null)
	{
		throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
	}
	int startIndex = 0;
	// The helper reads a rectangle starting at startIndex and advances it by ref;
	// RectangleConverter.anlc turns the result into the bounds used below.
	RectangleF bounds = RectangleConverter.anlc(__n4a44dc15364204a80fe80e90(header, ref startIndex));
	// The second rectangle is read but not kept; the only effect is that startIndex advances past
	// it.
	RectangleConverter.anlc(__n4a44dc15364204a80fe80e90(header, ref startIndex));
	// Sets map mode 8 on the native device context before the window origin is set.
	GdiNative.SetMapMode(GetDeviceContext().abqm(), 8);
	EmfPoint lpPoint = default(EmfPoint);
	// The origin is truncated to whole units, so a bounds X of 12.7 becomes 12.
	GdiNative.SetWindowOrgEx(GetDeviceContext().abqm(), (int)bounds.X, (int)bounds.Y, ref lpPoint);
	oqf().voc();
	origin = bounds.Location;
	x = System.Math.Abs(origin.X);
	y = System.Math.Abs(origin.Y);
	// A nonzero origin such as (-20, 5) leads to vmy(21, 6, Append): the absolute value of each
	// coordinate plus one. At (0, 0) the call is skipped.
	if (origin != PointF.Empty)
	{
		oqf().vmy(x + 1f, y + 1f, MatrixOrder.Append);
	}
}
private void FlushGraphics()
{
// Runs only when the end-of-file record is reached.
oqf().vod();
}
private void SaveState(byte[] record)
{
	int key = 9;
	if (record == null)
	{
		throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}
	// GDI saves the native state first, then the value from oqf().voa() is passed to abqo and abrf
	// is called, so both sides move together.
	GdiNative.SaveDC(GetDeviceContext().abqm());
	GetDeviceContext().abqo(oqf().voa());
	GetDeviceContext().abrf();
}
private void RestoreState(byte[] record)
{
	int key = 18;
	if (record == null)
	{
		throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}
	// The saved-state value is the record's first four bytes; a record shorter than that throws,
	// and PlayRecord swallows the exception.
	int savedState = BitConverter.ToInt32(record, 0);
	GdiNative.RestoreDC(GetDeviceContext().abqm(), savedState);
	// After the native restore, the value from abqn() is passed back to vmy so that object follows
	// the restored state.
	oqf().vmy(GetDeviceContext().abqn());
	// The requested saved-state value, not the result of RestoreDC, is what gets stored through
	// abqo.
	GetDeviceContext().abqo(savedState);
}
private void SetMiterLimitRecord(nint record)
{
	System.Type structureType = typeof(spr2628);
	// ReadStructure marshals the record at the pointer into spr2628; the limit is read from its
	// anjh field.
	spr2628 miterLimit = (spr2628)ReadStructure(record, structureType);
	float oldLimit;
	bool succeeded = GdiNative.SetMiterLimit(GetDeviceContext().abqm(), miterLimit.anjh, out oldLimit);
	// The Boolean result of the GDI call goes to the static base helper whether it succeeded or
	// not.
	MetafileRecordBase.__n4a44dc15364204a80fe80e90(succeeded);
	// The managed pen's miter limit is updated only when abqr() returns an object, and the value
	// is first passed through oqv.
	if (GetDeviceContext().abqr() != null)
	{
		GetDeviceContext().abqr().MiterLimit = oqv((float)miterLimit.anjh);
	}
}
private void ModifyWorldTransformRecord(nint record)
{
System.Type structureType = typeof(GlyphTransform);
GlyphTransform transform = (GlyphTransform)ReadStructure(record, structureType);
// The rotation angle is taken from the record and stored in oqr before oqw runs and before GDI
// applies the transform.
oqr = GetRotationAngle(transform);
oqw();
// The matrix field is passed by ref, and anjj is cast to int as the GDI modify mode.
bool succeeded = GdiNative.ModifyWorldTransform(GetDeviceContext().abqm(), ref transform.anji, (int)transform.anjj);
MetafileRecordBase.__n4a44dc15364204a80fe80e90(succeeded);
}
}
