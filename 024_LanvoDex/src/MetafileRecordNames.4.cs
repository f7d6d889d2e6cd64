/*
 * Maps values of three metafile record-type enums and one raster-operation enum to strings, one
 * public static method per enum. Each method switches on its argument, and every listed member
 * returns the result of PdfNamedAction.b called with a string literal and an integer that is fixed
 * for that method: 5 for EMF records, 2 for EMF+ records, 12 for WMF records and 14 for raster
 * operations. The methods share no state and do not call one another, so they can be called in any
 * order and from any number of callers. Values that match no case never throw: the three record
 * methods return string.Empty, and the raster-operation method formats the value's integer into a
 * string obtained the same way.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// The class has no fields, so an instance made with the public constructor carries no state;
/// callers reach every lookup through the type.
/// </summary>
internal class MetafileRecordNames
{
	/// <summary>
	/// The result for a listed EMF record type is whatever PdfNamedAction.b returns for the literal
	/// and 5. Any other value, including an integer cast to GdiEmfRecordType that matches no
	/// member, falls to the default branch.
	/// </summary>
	public static string EmfRecordName(GdiEmfRecordType recordType)
	{
		// Case labels on an enum are compile-time constants compared by underlying value, and C#
		// rejects two labels with the same value. Two enum members that alias one number cannot
		// both appear here. The order of the cases does not affect the result.
		switch (recordType)
		{
		// None has its own case, so it goes through PdfNamedAction.b like any other listed member
		// and does not reach the empty-string default.
		case GdiEmfRecordType.None:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfHeader:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolyBezier:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolygon:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolyline:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolyBezierTo:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolylineTo:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolyPolyline:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolyPolygon:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetWindowExtEx:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetWindowOrgEx:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetViewportExtEx:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetViewportOrgEx:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetBrushOrgEx:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfEOF:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetPixelV:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetMapperFlags:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetMapMode:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetBkMode:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetPolyFillMode:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetROP2:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetStretchBltMode:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetTextAlign:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetColorAdjustment:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetTextColor:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetBkColor:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfOffsetClipRgn:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfMoveToEx:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetMetaRgn:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfExcludeClipRect:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfIntersectClipRect:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfScaleViewportExtEx:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfScaleWindowExtEx:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSaveDC:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfRestoreDC:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetWorldTransform:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfModifyWorldTransform:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSelectObject:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfCreatePen:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfCreateBrushIndirect:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfDeleteObject:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfAngleArc:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfEllipse:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfRectangle:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfRoundRect:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfArc:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfChord:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPie:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSelectPalette:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfCreatePalette:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetPaletteEntries:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfResizePalette:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfRealizePalette:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfExtFloodFill:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfLineTo:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfArcTo:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolyDraw:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetArcDirection:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetMiterLimit:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfBeginPath:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfEndPath:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfCloseFigure:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfFillPath:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfStrokeAndFillPath:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfStrokePath:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfFlattenPath:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfWidenPath:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSelectClipPath:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfAbortPath:
			return PdfNamedAction.b("", 5);
		// A member named as reserved still has an explicit case. Removing it would send that value
		// to the default branch and change its result to string.Empty.
		case GdiEmfRecordType.EmfReserved_069:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfGdiComment:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfFillRgn:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfFrameRgn:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfInvertRgn:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPaintRgn:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfExtSelectClipRgn:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfBitBlt:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfStretchBlt:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfMaskBlt:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPlgBlt:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetDIBitsToDevice:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfStretchDIBits:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfExtCreateFontIndirect:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfExtTextOutA:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfExtTextOutW:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolyBezier16:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolygon16:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolyline16:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolyBezierTo16:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolylineTo16:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolyPolyline16:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolyPolygon16:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolyDraw16:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfCreateMonoBrush:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfCreateDIBPatternBrushPt:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfExtCreatePen:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolyTextOutA:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPolyTextOutW:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetICMMode:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfCreateColorSpace:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetColorSpace:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfDeleteColorSpace:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfGLSRecord:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfGLSBoundedRecord:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfPixelFormat:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfDrawEscape:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfExtEscape:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfStartDoc:
			return PdfNamedAction.b("", 5);
		// The cases follow no enforced order. A new enum member added to GdiEmfRecordType compiles
		// without a case here and silently returns string.Empty until one is added.
		case GdiEmfRecordType.EmfSmallTextOut:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfForceUFIMapping:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfNamedEscape:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfColorCorrectPalette:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetICMProfileA:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetICMProfileW:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfAlphaBlend:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetLayout:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfTransparentBlt:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfReserved_117:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfGradientFill:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetLinkedUFIs:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfSetTextJustification:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfColorMatchToTargetW:
			return PdfNamedAction.b("", 5);
		case GdiEmfRecordType.EmfCreateColorSpaceW:
			return PdfNamedAction.b("", 5);
		// A value with no case returns string.Empty rather than throwing, so a caller that passes
		// an unrecognised record type from a file still gets a non-null string.
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Has the same shape as EmfRecordName, but every listed GdiEmfPlusRecordType member passes 2
	/// as the second argument to PdfNamedAction.b. C# does not require an enum switch to be
	/// exhaustive, so members left out here compile and take the default.
	/// </summary>
	public static string EmfPlusRecordName(GdiEmfPlusRecordType recordType)
	{
		switch (recordType)
		{
		// The header and end-of-file members are matched like any drawing or state record. No case
		// is special-cased or has a different argument.
		case GdiEmfPlusRecordType.EmfPlusHeader:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusEndOfFile:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusComment:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusGetDC:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusMultiFormatStart:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusMultiFormatSection:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusMultiFormatEnd:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusObject:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusClear:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusFillRects:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusDrawRects:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusFillPolygon:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusDrawLines:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusFillEllipse:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusDrawEllipse:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusFillPie:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusDrawPie:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusDrawArc:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusFillRegion:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusFillPath:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusDrawPath:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusFillClosedCurve:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusDrawClosedCurve:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusDrawCurve:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusDrawBeziers:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusDrawImage:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusDrawImagePoints:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusDrawString:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSetRenderingOrigin:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSetAntiAliasMode:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSetTextRenderingHint:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSetTextContrast:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSetInterpolationMode:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSetPixelOffsetMode:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSetCompositingMode:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSetCompositingQuality:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSave:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusRestore:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusBeginContainer:
			return PdfNamedAction.b("", 2);
		// BeginContainer and BeginContainerNoParams are separate enum members with separate cases.
		// If they shared an underlying value, this switch would not compile.
		case GdiEmfPlusRecordType.EmfPlusBeginContainerNoParams:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusEndContainer:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSetWorldTransform:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusResetWorldTransform:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusMultiplyWorldTransform:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusTranslateWorldTransform:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusScaleWorldTransform:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusRotateWorldTransform:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSetPageTransform:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusResetClip:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSetClipRect:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSetClipPath:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSetClipRegion:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusOffsetClip:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusDrawDriverString:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusStrokeFillPath:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSerializableObject:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSetTSGraphics:
			return PdfNamedAction.b("", 2);
		case GdiEmfPlusRecordType.EmfPlusSetTSClip:
			return PdfNamedAction.b("", 2);
		// Unmatched EMF+ values, including out-of-range integers cast to the enum, return
		// string.Empty.
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Handles GdiWmfRecordType values the same way. Each listed member returns PdfNamedAction.b
	/// applied to the literal and 12, and anything else falls to the default branch.
	/// </summary>
	public static string WmfRecordName(GdiWmfRecordType recordType)
	{
		switch (recordType)
		{
		// None is listed explicitly, so it does not share the empty-string result of the default
		// branch.
		case GdiWmfRecordType.None:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSaveDC:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfRealizePalette:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetPalEntries:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfCreatePalette:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetBkMode:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetMapMode:
			return PdfNamedAction.b("", 12);
		// Member names are used exactly as the enum declares them, including mixed capitalisation
		// such as WmfSETROP2. Renaming an enum member requires updating the matching label here.
		case GdiWmfRecordType.WmfSETROP2:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSETRELABS:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetPolyFillMode:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetStretchBltMode:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetTextCharExtra:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfRestoreDC:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfInvertRegion:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfPaintRegion:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSelectClipRegion:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSelectObject:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetTextAlign:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfResizePalette:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfDibCreatePatternBrush:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSETLAYOUT:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfDeleteObject:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfCreatePatternBrush:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetBkColor:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetTextColor:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetTextJustification:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetWindowOrg:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetWindowExt:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetViewportOrg:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetViewportExt:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfOffsetWindowOrg:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfOffsetViewportOrg:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfLineTo:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfMoveTo:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfOffsetClipRgn:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfFillRegion:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetMapperFlags:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSelectPalette:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfCreatePenIndirect:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfCreateFontIndirect:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfCreateBrushIndirect:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfPolygon:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfPolyline:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfScaleWindowExt:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfScaleViewportExt:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfExcludeClipRect:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfIntersectClipRect:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfEllipse:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfFloodFill:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfRectangle:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetPixel:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfFrameRegion:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfAnimatePalette:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfTextOut:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfPolyPolygon:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfExtFloodFill:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfRoundRect:
			return PdfNamedAction.b("", 12);
		// Upper-case members such as WmfPATBLT, WmfBITBLT and WmfSTRETCHBLT are ordinary labels,
		// matched by value like the rest.
		case GdiWmfRecordType.WmfPATBLT:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfEscape:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfCreateRegion:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfArc:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfPie:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfChord:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfBITBLT:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfDibBitBlt:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfExtTextOut:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSTRETCHBLT:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfDibStretchBlt:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfSetDibToDev:
			return PdfNamedAction.b("", 12);
		case GdiWmfRecordType.WmfStretchDib:
			return PdfNamedAction.b("", 12);
		// Any WMF value without a case yields string.Empty, so the method returns for every input.
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Every listed raster operation returns PdfNamedAction.b applied to the literal and 14. Unlike
	/// the three record methods, the default branch does not return an empty string: it builds one
	/// that includes the operation's number.
	/// </summary>
	public static string TernaryRasterOperationName(GdiTernaryRasterOperation operation)
	{
		switch (operation)
		{
		// Because matching is by underlying value, each GdiTernaryRasterOperation member listed
		// here must have a distinct value. Flag-like members such as this one and CaptureBlt are
		// matched only when the argument equals them exactly. A combined value formed by OR-ing
		// one of them with another operation matches no case and goes to the default branch.
		case GdiTernaryRasterOperation.NoMirrorBitmap:
			return PdfNamedAction.b("", 14);
		case GdiTernaryRasterOperation.Blackness:
			return PdfNamedAction.b("", 14);
		case GdiTernaryRasterOperation.NotSrcErase:
			return PdfNamedAction.b("", 14);
		case GdiTernaryRasterOperation.NotSrcCopy:
			return PdfNamedAction.b("", 14);
		case GdiTernaryRasterOperation.SrcErase:
			return PdfNamedAction.b("", 14);
		case GdiTernaryRasterOperation.DstInvert:
			return PdfNamedAction.b("", 14);
		case GdiTernaryRasterOperation.PatInvert:
			return PdfNamedAction.b("", 14);
		case GdiTernaryRasterOperation.SrcInvert:
			return PdfNamedAction.b("", 14);
		case GdiTernaryRasterOperation.SrcAnd:
			return PdfNamedAction.b("", 14);
		case GdiTernaryRasterOperation.D:
			return PdfNamedAction.b("", 14);
		case GdiTernaryRasterOperation.MergePaint:
			return PdfNamedAction.b("", 14);
		case GdiTernaryRasterOperation.MergeCopy:
			return PdfNamedAction.b("", 14);
		// Lookup is a plain equality test, so the argument is never decomposed into parts before
		// matching.
		case GdiTernaryRasterOperation.SrcCopy:
			return PdfNamedAction.b("", 14);
		case GdiTernaryRasterOperation.SrcPaint:
			return PdfNamedAction.b("", 14);
		case GdiTernaryRasterOperation.PatCopy:
			return PdfNamedAction.b("", 14);
		case GdiTernaryRasterOperation.PatPaint:
			return PdfNamedAction.b("", 14);
		case GdiTernaryRasterOperation.Whiteness:
			return PdfNamedAction.b("", 14);
		// After this case, every value not listed here, including combinations of listed values,
		// reaches the default branch below.
		case GdiTernaryRasterOperation.CaptureBlt:
			return PdfNamedAction.b("", 14);
		default:
			// The string returned by PdfNamedAction.b for the literal and 14 is used as a
			// composite format string, and the operation's integer value is argument {0}. For
			// example, (GdiTernaryRasterOperation)123 passes 123 to string.Format, which
			// substitutes it wherever that string holds a {0} item, applying any format specifier
			// given there. If the string has no format item, the number is dropped. If it refers
			// to an index above 0 or has unbalanced braces, string.Format throws FormatException.
			// A null format string makes string.Format throw ArgumentNullException.
			return string.Format(PdfNamedAction.b("", 14), (int)operation);
		}
	}

	/// <summary>
	/// The constructor does nothing and no field needs setting. Removing it leaves the
	/// compiler-supplied public parameterless constructor, which behaves the same.
	/// </summary>
	public MetafileRecordNames()
	{
	}
}
