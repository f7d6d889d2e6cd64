/*
 * Turns GDI metafile record types and ternary raster operation values into strings, with one
 * static lookup method per enum: EMF records, EMF+ records, WMF records and raster operations.
 * Each method is a single switch in which every listed member returns the result of
 * PdfNamedAction.b, called with one method-local integer constant shared by all of that method's
 * cases. Values that no case lists fall to a default branch. There, the three record methods
 * return string.Empty, while the raster-operation method formats a string from PdfNamedAction.b
 * using the operation's integer value. The class declares no fields, so the methods share no state
 * through it and need no setup or call order.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// Every member declared here is static, so callers use the type name directly and never need an
/// instance.
/// </summary>
internal class MetafileRecordNames {
    /// <summary>
    /// Matches the enum value against the case labels, and each match returns at once, so exactly
    /// one PdfNamedAction.b call runs per listed value and none runs for an unlisted one. Because
    /// recordType is an enum it cannot be null; the only input needing special handling is a value
    /// with no case, which the default branch covers.
    /// </summary>
    public static string GetEmfRecordName(GdiEmfRecordType recordType) {
        // Fixed at compile time and shared by every case below, so changing it changes the
        // argument that every EMF lookup passes to PdfNamedAction.b at once. The EMF+ method
        // declares its own constant, and editing one does not affect the other.
        const int key = 4;
        // C# rejects duplicate case values at compile time, so each enum member listed below has a
        // distinct underlying value. An enum member that aliases the value of an already listed
        // member cannot be given a case of its own here.
        switch (recordType) {
        // None has its own case, so it goes through PdfNamedAction.b like the record types instead
        // of reaching the default branch and yielding string.Empty.
        case GdiEmfRecordType.None:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfHeader:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolyBezier:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolygon:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolyline:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolyBezierTo:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolylineTo:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolyPolyline:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolyPolygon:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetWindowExtEx:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetWindowOrgEx:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetViewportExtEx:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetViewportOrgEx:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetBrushOrgEx:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfEOF:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetPixelV:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetMapperFlags:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetMapMode:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetBkMode:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetPolyFillMode:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetROP2:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetStretchBltMode:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetTextAlign:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetColorAdjustment:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetTextColor:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetBkColor:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfOffsetClipRgn:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfMoveToEx:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetMetaRgn:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfExcludeClipRect:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfIntersectClipRect:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfScaleViewportExtEx:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfScaleWindowExtEx:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSaveDC:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfRestoreDC:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetWorldTransform:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfModifyWorldTransform:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSelectObject:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfCreatePen:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfCreateBrushIndirect:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfDeleteObject:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfAngleArc:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfEllipse:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfRectangle:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfRoundRect:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfArc:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfChord:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPie:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSelectPalette:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfCreatePalette:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetPaletteEntries:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfResizePalette:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfRealizePalette:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfExtFloodFill:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfLineTo:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfArcTo:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolyDraw:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetArcDirection:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetMiterLimit:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfBeginPath:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfEndPath:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfCloseFigure:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfFillPath:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfStrokeAndFillPath:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfStrokePath:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfFlattenPath:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfWidenPath:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSelectClipPath:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfAbortPath:
            return PdfNamedAction.b("", key);
        // Reserved members are listed explicitly, so they also get a PdfNamedAction.b result;
        // removing one of these cases would send that value to the default branch and change its
        // result to string.Empty.
        case GdiEmfRecordType.EmfReserved_069:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfGdiComment:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfFillRgn:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfFrameRgn:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfInvertRgn:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPaintRgn:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfExtSelectClipRgn:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfBitBlt:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfStretchBlt:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfMaskBlt:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPlgBlt:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetDIBitsToDevice:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfStretchDIBits:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfExtCreateFontIndirect:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfExtTextOutA:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfExtTextOutW:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolyBezier16:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolygon16:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolyline16:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolyBezierTo16:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolylineTo16:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolyPolyline16:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolyPolygon16:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolyDraw16:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfCreateMonoBrush:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfCreateDIBPatternBrushPt:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfExtCreatePen:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolyTextOutA:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPolyTextOutW:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetICMMode:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfCreateColorSpace:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetColorSpace:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfDeleteColorSpace:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfGLSRecord:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfGLSBoundedRecord:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfPixelFormat:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfDrawEscape:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfExtEscape:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfStartDoc:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSmallTextOut:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfForceUFIMapping:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfNamedEscape:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfColorCorrectPalette:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetICMProfileA:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetICMProfileW:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfAlphaBlend:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetLayout:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfTransparentBlt:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfReserved_117:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfGradientFill:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetLinkedUFIs:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfSetTextJustification:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfColorMatchToTargetW:
            return PdfNamedAction.b("", key);
        case GdiEmfRecordType.EmfCreateColorSpaceW:
            return PdfNamedAction.b("", key);
        // Reached by any value with no case above, including an integer cast to GdiEmfRecordType
        // that matches no member and any enum member without a matching case. The caller receives
        // string.Empty rather than an exception, so an empty result is the only sign that the
        // record type was not listed.
        default:
            return string.Empty;
        }
    }

    /// <summary>
    /// Has the same shape as GdiEmfRecordType's lookup but for EMF+ record types: one case per
    /// listed member, each returning PdfNamedAction.b with this method's constant, and string.Empty
    /// for any other value.
    /// </summary>
    public static string GetEmfPlusRecordName(GdiEmfPlusRecordType recordType) {
        // Holds the same value as the EMF method's constant but is a separate declaration, so the
        // two methods can be changed independently of each other.
        const int key = 4;
        // Case order has no effect on the result, because each label matches one distinct value,
        // so new cases can be inserted anywhere in the list.
        switch (recordType) {
        // Unlike the EMF and WMF methods, this switch has no case named None, so every value
        // without a listed case, whatever it is, ends in the default branch.
        case GdiEmfPlusRecordType.EmfPlusHeader:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusEndOfFile:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusComment:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusGetDC:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusMultiFormatStart:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusMultiFormatSection:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusMultiFormatEnd:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusObject:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusClear:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusFillRects:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusDrawRects:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusFillPolygon:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusDrawLines:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusFillEllipse:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusDrawEllipse:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusFillPie:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusDrawPie:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusDrawArc:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusFillRegion:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusFillPath:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusDrawPath:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusFillClosedCurve:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusDrawClosedCurve:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusDrawCurve:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusDrawBeziers:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusDrawImage:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusDrawImagePoints:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusDrawString:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSetRenderingOrigin:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSetAntiAliasMode:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSetTextRenderingHint:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSetTextContrast:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSetInterpolationMode:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSetPixelOffsetMode:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSetCompositingMode:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSetCompositingQuality:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSave:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusRestore:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusBeginContainer:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusBeginContainerNoParams:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusEndContainer:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSetWorldTransform:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusResetWorldTransform:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusMultiplyWorldTransform:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusTranslateWorldTransform:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusScaleWorldTransform:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusRotateWorldTransform:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSetPageTransform:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusResetClip:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSetClipRect:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSetClipPath:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSetClipRegion:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusOffsetClip:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusDrawDriverString:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusStrokeFillPath:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSerializableObject:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSetTSGraphics:
            return PdfNamedAction.b("", key);
        case GdiEmfPlusRecordType.EmfPlusSetTSClip:
            return PdfNamedAction.b("", key);
        // An unlisted EMF+ value yields string.Empty, so callers that need to detect such a value
        // must compare the result with string.Empty.
        default:
            return string.Empty;
        }
    }

    /// <summary>
    /// Maps WMF record types with the same switch-and-default shape as the EMF and EMF+ methods,
    /// but with a constant of its own.
    /// </summary>
    public static string GetWmfRecordName(GdiWmfRecordType recordType) {
        // Differs from the constant used by both EMF methods, so every WMF case passes a different
        // integer to PdfNamedAction.b than the EMF cases do; a case moved here from another method
        // picks up this value, not the one it had before.
        const int key = 7;
        switch (recordType) {
        // As in the EMF method, None is listed and therefore returns a PdfNamedAction.b result
        // rather than string.Empty.
        case GdiWmfRecordType.None:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSaveDC:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfRealizePalette:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetPalEntries:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfCreatePalette:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetBkMode:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetMapMode:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSETROP2:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSETRELABS:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetPolyFillMode:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetStretchBltMode:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetTextCharExtra:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfRestoreDC:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfInvertRegion:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfPaintRegion:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSelectClipRegion:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSelectObject:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetTextAlign:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfResizePalette:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfDibCreatePatternBrush:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSETLAYOUT:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfDeleteObject:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfCreatePatternBrush:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetBkColor:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetTextColor:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetTextJustification:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetWindowOrg:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetWindowExt:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetViewportOrg:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetViewportExt:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfOffsetWindowOrg:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfOffsetViewportOrg:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfLineTo:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfMoveTo:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfOffsetClipRgn:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfFillRegion:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetMapperFlags:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSelectPalette:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfCreatePenIndirect:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfCreateFontIndirect:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfCreateBrushIndirect:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfPolygon:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfPolyline:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfScaleWindowExt:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfScaleViewportExt:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfExcludeClipRect:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfIntersectClipRect:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfEllipse:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfFloodFill:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfRectangle:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetPixel:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfFrameRegion:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfAnimatePalette:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfTextOut:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfPolyPolygon:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfExtFloodFill:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfRoundRect:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfPATBLT:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfEscape:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfCreateRegion:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfArc:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfPie:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfChord:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfBITBLT:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfDibBitBlt:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfExtTextOut:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSTRETCHBLT:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfDibStretchBlt:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfSetDibToDev:
            return PdfNamedAction.b("", key);
        case GdiWmfRecordType.WmfStretchDib:
            return PdfNamedAction.b("", key);
        // Same fallback as the other record methods: any WMF value without a case, including an
        // integer cast to the enum that matches no member, yields string.Empty.
        default:
            return string.Empty;
        }
    }

    /// <summary>
    /// Maps a ternary raster operation to a string. It is the only method here whose default branch
    /// builds a string from the input instead of returning string.Empty, so every input, listed or
    /// not, gets a result derived from PdfNamedAction.b.
    /// </summary>
    public static string GetTernaryRasterOperationName(GdiTernaryRasterOperation operation) {
        // Used by every listed case and also by the default branch, where the PdfNamedAction.b
        // result built with it serves as the format string.
        const int key = 18;
        // Switches on the enum's underlying value, so an integer cast to GdiTernaryRasterOperation
        // that equals a listed member's value takes that member's case.
        switch (operation) {
        // In the listed cases operation itself is never passed to PdfNamedAction.b and never
        // reaches string.Format, so its numeric value takes no part in building these results.
        case GdiTernaryRasterOperation.SrcCopy:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.SrcPaint:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.SrcAnd:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.SrcInvert:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.SrcErase:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.NotSrcCopy:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.NotSrcErase:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.MergeCopy:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.MergePaint:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.PatCopy:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.PatPaint:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.PatInvert:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.DstInvert:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.Blackness:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.Whiteness:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.NoMirrorBitmap:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.CaptureBlt:
            return PdfNamedAction.b("", key);
        case GdiTernaryRasterOperation.D:
            return PdfNamedAction.b("", key);
        // Handles any value with no case above, such as an integer cast to the enum that equals no
        // listed member.
        default:
            // The operation's integer value is the single format argument {0}: if operation held 5
            // and 5 matched no case, each {0} in the format text would become 5, while a
            // placeholder index above 0 in that text would make string.Format throw
            // FormatException. The cast to int means the number is formatted as an integer in the
            // current culture, not through the enum's own ToString, so no member name appears.
            return string.Format(PdfNamedAction.b("", key), (int)operation);
        }
    }
}
