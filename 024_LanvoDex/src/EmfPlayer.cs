/*
 * Replays classic EMF records onto a drawing target through GDI calls and the base player's state.
 * The enumeration delegate from GetEnumerateMetafileProc hands every record to PlayRecord, which
 * switches on the record type and forwards either a raw pointer or a copied byte array to a
 * handler. Handlers share the DeviceContext in pgm: its native handle (adni()) receives GDI state
 * changes, and it also keeps values saved and restored with SaveDC and RestoreDC. The header
 * record sets the window origin, and the end-of-file record calls pgc().wwj().
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal partial class EmfPlayer : MetafilePlayerBase
{
[System.Runtime.CompilerServices.SpecialName]
public override MetafileType __n6b51d431df5d7f141cbececc()
{
  // Returns the metafile type stored by the public constructor. The other constructors leave it
  // unassigned.
  return pgn;
}

[System.Runtime.CompilerServices.SpecialName]
private DeviceContext CurrentContext() => pgm;

[System.Runtime.CompilerServices.SpecialName]
private PenHandle ResolvePen()
{
  // Uses a soft cast, so this yields null when pgd() returns anything other than a PenHandle.
  return pgd() as PenHandle;
}

[System.Runtime.CompilerServices.SpecialName]
private FontHandle2 ResolveFont()
{
  return pge() as FontHandle2;
}

public EmfPlayer(MetafileType metafileType, SizeF size)
: base(new PenHandle())
{
  // Size-based constructors give the base a PenHandle, pass a FontHandle2 to pgf and create a
  // DeviceContext of the given size. The canvas constructor below does none of this and leaves pgm
  // unassigned.
  pgf(new FontHandle2());
  pgm = new DeviceContext(size);
  pgn = metafileType;
}

internal EmfPlayer(SizeF size)
: base(new PenHandle())
{
  pgf(new FontHandle2());
  pgm = new DeviceContext(size);
}

internal EmfPlayer(GraphicsCanvas canvas)
: base(canvas)
{
}

public override void Dispose2()
{
  // The base is disposed first. The null checks and resets let a second call run without disposing
  // the same objects twice.
  base.Dispose2();
  if (pgm != null)
  {
	pgm.Dispose();
	pgm = null;
  }
  if (pgp != null)
  {
	pgp.Dispose();
	pgp = null;
  }
}

protected override Graphics.EnumerateMetafileProc GetEnumerateMetafileProc()
{
  // Every enumerated record is routed to PlayRecord.
  return PlayRecord;
}

/// <summary>
/// Records of a type not listed below reach the default case and are ignored. Some handlers receive
/// a copy of dataSize bytes made by ReadBytes, others read directly from the data pointer.
/// </summary>
internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, nint data, PlayRecordCallback callback)
{
  try
  {
	switch (recordType)
	{
	  case EmfPlusRecordType.EmfHeader:
		PlayHeader(ReadBytes(data, dataSize));
		break;
	  case EmfPlusRecordType.EmfPolyBezier:
		AppendBezierCurve(data);
		break;
	  case EmfPlusRecordType.EmfPolygon:
		AppendPolygon(data);
		break;
	  case EmfPlusRecordType.EmfPolyline:
		AppendLines(data);
		break;
	  case EmfPlusRecordType.EmfPolyBezierTo:
		AppendBezierPolyTo(data);
		break;
	  case EmfPlusRecordType.EmfPolyLineTo:
		AppendPolylineTo(data);
		break;
	  case EmfPlusRecordType.EmfPolyPolyline:
		ReadGraphicsPath(ReadBytes(data, dataSize), true);
		break;
	  case EmfPlusRecordType.EmfPolyPolygon:
		PlayPolyPolygon(ReadBytes(data, dataSize), true);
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
		PlayDrawLine(data);
		break;
	  case EmfPlusRecordType.EmfSetMapMode:
		SetMapMode(data);
		break;
	  case EmfPlusRecordType.EmfSetBkMode:
		PlaySetBkMode(data);
		break;
	  case EmfPlusRecordType.EmfSetPolyFillMode:
		SetPolyFillMode(data);
		break;
	  case EmfPlusRecordType.EmfSetStretchBltMode:
		PlaySetStretchBltMode(data);
		break;
	  case EmfPlusRecordType.EmfSetTextAlign:
		PlaySetTextAlign(data);
		break;
	  case EmfPlusRecordType.EmfSetTextColor:
		PlaySetBkColor(data);
		break;
	  case EmfPlusRecordType.EmfSetBkColor:
		PlaySetTextColor(data);
		break;
	  case EmfPlusRecordType.EmfOffsetClipRgn:
		DrawTextPosition(data);
		break;
	  case EmfPlusRecordType.EmfMoveToEx:
		MoveToPoint(data);
		break;
	  case EmfPlusRecordType.EmfSetMetaRgn:
		PlaySetMetaRgn(data);
		break;
	  case EmfPlusRecordType.EmfExcludeClipRect:
		DrawRectangle(data);
		break;
	  case EmfPlusRecordType.EmfIntersectClipRect:
		FillRectangle(data);
		break;
	  case EmfPlusRecordType.EmfScaleViewportExtEx:
		ScaleViewportExt(data);
		break;
	  case EmfPlusRecordType.EmfScaleWindowExtEx:
		ScaleWindowExt(data);
		break;
	  case EmfPlusRecordType.EmfSaveDC:
		SaveState(ReadBytes(data, dataSize));
		break;
	  case EmfPlusRecordType.EmfRestoreDC:
		RestoreState(ReadBytes(data, dataSize));
		break;
	  case EmfPlusRecordType.EmfSetWorldTransform:
		PlaySetWorldTransform(data);
		break;
	  case EmfPlusRecordType.EmfModifyWorldTransform:
		PlayModifyWorldTransform(data);
		break;
	  case EmfPlusRecordType.EmfSelectObject:
		SelectObject(ReadBytes(data, dataSize));
		break;
	  case EmfPlusRecordType.EmfCreatePen:
		PlayCreatePen(data);
		break;
	  case EmfPlusRecordType.EmfCreateBrushIndirect:
		CreateBrush(data);
		break;
	  case EmfPlusRecordType.EmfDeleteObject:
		DeleteObject(ReadBytes(data, dataSize));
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
		PlayArcTo(data, false);
		break;
	  case EmfPlusRecordType.EmfChord:
		PlayArcPath(data);
		break;
	  case EmfPlusRecordType.EmfPie:
		PlayPie(data);
		break;
	  case EmfPlusRecordType.EmfLineTo:
		LineToPoint(data);
		break;
	  case EmfPlusRecordType.EmfArcTo:
		PlayArcTo(data, true);
		break;
	  case EmfPlusRecordType.EmfPolyDraw:
		ReadPathPoints(ReadBytes(data, dataSize), true);
		break;
	  case EmfPlusRecordType.EmfSetArcDirection:
		SetAngleDirection(data);
		break;
	  case EmfPlusRecordType.EmfSetMiterLimit:
		PlayMiterLimit(data);
		break;
	  case EmfPlusRecordType.EmfBeginPath:
		BeginPath(data);
		break;
	  case EmfPlusRecordType.EmfEndPath:
		EndPath(data);
		break;
	  case EmfPlusRecordType.EmfCloseFigure:
		PlayCloseFigure(data);
		break;
	  case EmfPlusRecordType.EmfFillPath:
		PlayFillPath(data);
		break;
	  case EmfPlusRecordType.EmfStrokeAndFillPath:
		PlayStrokeAndFillPath(data);
		break;
	  case EmfPlusRecordType.EmfStrokePath:
		PlayFillPath2(data);
		break;
	  case EmfPlusRecordType.EmfFlattenPath:
		FlattenPath(data);
		break;
	  case EmfPlusRecordType.EmfWidenPath:
		WidenPath(data);
		break;
	  case EmfPlusRecordType.EmfSelectClipPath:
		SelectClipPath(data);
		break;
	  case EmfPlusRecordType.EmfAbortPath:
		AbortPath(data);
		break;
	  case EmfPlusRecordType.EmfFillRgn:
		PlayFillRegion(ReadBytes(data, dataSize), data);
		break;
	  case EmfPlusRecordType.EmfPaintRgn:
		ReadClipRegion(ReadBytes(data, dataSize), data);
		break;
	  case EmfPlusRecordType.EmfExtSelectClipRgn:
		PlayRegionRecord(ReadBytes(data, dataSize), data);
		break;
	  case EmfPlusRecordType.EmfBitBlt:
		PlayDrawImagePoints(data);
		break;
	  case EmfPlusRecordType.EmfStretchBlt:
		PlayDrawImageRect(data);
		break;
	  case EmfPlusRecordType.EmfMaskBlt:
		PlayDrawBitmap(data);
		break;
	  case EmfPlusRecordType.EmfStretchDIBits:
		PlayDrawImage(data);
		break;
	  case EmfPlusRecordType.EmfExtCreateFontIndirect:
		PlayCreateFont(data);
		break;
	  case EmfPlusRecordType.EmfExtTextOutA:
		PlayDrawString(data, false);
		break;
	  case EmfPlusRecordType.EmfExtTextOutW:
		PlayDrawString(data, true);
		break;
	  case EmfPlusRecordType.EmfPolyBezier16:
		AppendBezierCurveF(data);
		break;
	  case EmfPlusRecordType.EmfPolygon16:
		PaintPolygon(data);
		break;
	  case EmfPlusRecordType.EmfPolyline16:
		AppendLinesF(data);
		break;
	  case EmfPlusRecordType.EmfPolyBezierTo16:
		AppendBezierPolyToF(data);
		break;
	  case EmfPlusRecordType.EmfPolylineTo16:
		AppendPolylineToF(data);
		break;
	  case EmfPlusRecordType.EmfPolyPolyline16:
		PlayPolyPolygon(ReadBytes(data, dataSize), false);
		break;
	  case EmfPlusRecordType.EmfPolyPolygon16:
		PlayPolyPolygon(ReadBytes(data, dataSize), false);
		break;
	  case EmfPlusRecordType.EmfPolyDraw16:
		ReadPathPoints(ReadBytes(data, dataSize), false);
		break;
	  case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
		PlayCreateTextureBrush(data);
		break;
	  case EmfPlusRecordType.EmfExtCreatePen:
		CreatePen(data);
		break;
	  case EmfPlusRecordType.EmfSetIcmMode:
		SetICMMode(data);
		break;
	  case EmfPlusRecordType.EmfAlphaBlend:
		RenderPageImage(data);
		break;
	  case EmfPlusRecordType.EmfSetLayout:
		PlaySetLayout(data);
		break;
	  default:
		break;
	}
  }
  catch (Exception)
  {
  }
  // Exceptions from any handler are caught and discarded, and true is always returned, so one
  // failing record never stops enumeration of the rest.
  return true;
}

/// <summary>
/// Throws ArgumentNullException when the header bytes are null. Rectangles are read in sequence,
/// and ReadIntRect advances offset past each one it reads.
/// </summary>
private void PlayHeader(byte[] header)
{
  int l = 14;
  if (header == null)
  {
	throw new ArgumentNullException(PdfNamedAction.b("", l));
  }
  int offset = 0;
  RectangleF bounds = GeometryConverter.aqqf(ReadIntRect(header, ref offset));
  GeometryConverter.aqqf(ReadIntRect(header, ref offset));
  GdiNative.SetMapMode(CurrentContext().adni(), 8);
  NativePoint oldOrigin = default(NativePoint);
  // The window origin takes the truncated bounds position while wve receives the exact floats. For
  // bounds at (10.7, 20.2), the origin becomes (10, 20) and wve gets 10.7 and 20.2.
  GdiNative.SetWindowOrgEx(CurrentContext().adni(), (int)bounds.X, (int)bounds.Y, ref oldOrigin);
  pgc().wwi();
  PointF location = bounds.Location;
  float x = location.X;
  float y = location.Y;
  // When bounds start at (0, 0), the wve call is skipped, which leaves only the effect of wwi().
  if (location != PointF.Empty)
  {
	pgc().wve(x, y, MatrixOrder.Append);
  }
}

private void ResetTransform() => pgc().wwj();

/// <summary>
/// Must pair with RestoreState. The GDI SaveDC comes first, then the value from pgc().wwg() is
/// handed to the context through adnk, then adob() runs. Apart from the null check, the record
/// bytes play no part.
/// </summary>
private void SaveState(byte[] record)
{
  int l = 18;
  if (record == null)
  {
	throw new ArgumentNullException(PdfNamedAction.b("", l));
  }
  GdiNative.SaveDC(CurrentContext().adni());
  CurrentContext().adnk(pgc().wwg());
  CurrentContext().adob();
}

private void RestoreState(byte[] record)
{
  if (record == null)
  {
	throw new ArgumentNullException(PdfNamedAction.b("", 10));
  }
  // The first four bytes give the saved-state index. GDI treats a negative value as relative to
  // the current level, so -1 restores the most recent SaveDC.
  int num = BitConverter.ToInt32(record, 0);
  GdiNative.RestoreDC(CurrentContext().adni(), num);
  // After GDI restores its state, the value returned by adnj() is passed to pgc().wve, and then
  // the index is stored through adnk.
  pgc().wve(CurrentContext().adnj());
  CurrentContext().adnk(num);
}

private void PlayMiterLimit(nint data)
{
  Type typeFromHandle = typeof(MiterLimitRecord);
  MiterLimitRecord obj = (MiterLimitRecord)ReadStructure(data, typeFromHandle);
  // The GDI result is passed to the base's static check. The previous limit in oldLimit is not
  // used.
  bool value = GdiNative.SetMiterLimit(CurrentContext().adni(), obj.aqok, out var oldLimit);
  MetafilePlayerBase.__n4a44dc15364204a80fe80e90(value);
  // Only when adnn() returns an object does the limit also go to its MiterLimit, converted with
  // LogicalToDeviceX.
  if (CurrentContext().adnn() != null)
  {
	CurrentContext().adnn().MiterLimit = LogicalToDeviceX((float)obj.aqok);
  }
}

private void PlayModifyWorldTransform(nint data)
{
  Type typeFromHandle = typeof(ModifyTransformRecord);
  ModifyTransformRecord obj = (ModifyTransformRecord)ReadStructure(data, typeFromHandle);
  // The angle from ComputeAngleDegrees is stored in pgo before the GDI transform is changed.
  pgo = ComputeAngleDegrees(obj);
  // GDI's ModifyWorldTransform fails unless the device context is in advanced graphics mode, so
  // EnsureAdvancedGraphicsMode runs first.
  EnsureAdvancedGraphicsMode();
  // The record's matrix field goes by reference, and its mode field is cast to int as the GDI
  // modify mode.
  bool value = GdiNative.ModifyWorldTransform(CurrentContext().adni(), ref obj.aqol, (int)obj.aqom);
  MetafilePlayerBase.__n4a44dc15364204a80fe80e90(value);
}
}
