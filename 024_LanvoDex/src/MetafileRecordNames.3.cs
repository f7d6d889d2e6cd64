/*
 * Turns metafile record types and raster operation codes into display strings. There is one static
 * method for each of four enums: EMF records, EMF+ records, WMF records and ternary raster
 * operations. Each method switches on its enum value. For a listed member it returns the text
 * produced by PdfNamedAction.b from qUTtQu.nhIhk9 and an integer fixed for that method: 10, 9, 12
 * and 17 in that order. Values without a case give string.Empty in the three record lookups, while
 * the raster operation lookup puts the value's number into a formatted string. The methods keep no
 * state, so they can be called in any order and from any caller without setup.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// Holds only static methods and no fields, so nothing has to be constructed or initialized before
/// a lookup. With no access modifier, this top-level class is internal to its assembly.
/// </summary>
class MetafileRecordNames {
    /// <summary>
    /// Maps an EMF record type to its name text. Each listed member returns the result of
    /// PdfNamedAction.b with qUTtQu.nhIhk9 and 10. Any other value returns string.Empty and never
    /// null, so an empty result can come from a type that has no case here.
    /// </summary>
    public static string GetEmfRecordName(GdiEmfRecordType recordType)
    {
        // A switch on an enum compares its underlying integer. A raw record number cast to
        // GdiEmfRecordType that equals no listed member therefore reaches the default branch
        // instead of throwing. C# requires distinct case constants, so two enum members sharing
        // one number cannot both be listed here.
        switch (recordType)
        {
            // None is listed like any other member, so it yields text from the lookup rather than
            // the empty string of the default branch.
            case GdiEmfRecordType.None:
                // Each case returns directly, so there is no fall-through and no break. The call
                // to PdfNamedAction.b is evaluated again on every lookup, because this method
                // stores nothing between calls.
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfHeader:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolyBezier:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolygon:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolyline:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolyBezierTo:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolylineTo:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolyPolyline:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolyPolygon:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetWindowExtEx:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetWindowOrgEx:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetViewportExtEx:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetViewportOrgEx:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetBrushOrgEx:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfEOF:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetPixelV:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetMapperFlags:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetMapMode:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetBkMode:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetPolyFillMode:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetROP2:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetStretchBltMode:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetTextAlign:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetColorAdjustment:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetTextColor:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetBkColor:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfOffsetClipRgn:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfMoveToEx:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetMetaRgn:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfExcludeClipRect:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfIntersectClipRect:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfScaleViewportExtEx:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfScaleWindowExtEx:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSaveDC:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfRestoreDC:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetWorldTransform:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfModifyWorldTransform:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSelectObject:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfCreatePen:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfCreateBrushIndirect:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfDeleteObject:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfAngleArc:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfEllipse:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfRectangle:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfRoundRect:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfArc:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfChord:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPie:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSelectPalette:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfCreatePalette:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetPaletteEntries:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfResizePalette:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfRealizePalette:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfExtFloodFill:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfLineTo:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfArcTo:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolyDraw:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetArcDirection:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetMiterLimit:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfBeginPath:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfEndPath:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfCloseFigure:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfFillPath:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfStrokeAndFillPath:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfStrokePath:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfFlattenPath:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfWidenPath:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSelectClipPath:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfAbortPath:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            // This reserved member has its own case, so it returns lookup text rather than falling
            // through to string.Empty.
            case GdiEmfRecordType.EmfReserved_069:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfGdiComment:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfFillRgn:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfFrameRgn:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfInvertRgn:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPaintRgn:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfExtSelectClipRgn:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfBitBlt:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfStretchBlt:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfMaskBlt:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPlgBlt:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetDIBitsToDevice:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfStretchDIBits:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfExtCreateFontIndirect:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfExtTextOutA:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfExtTextOutW:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolyBezier16:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolygon16:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolyline16:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolyBezierTo16:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolylineTo16:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolyPolyline16:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolyPolygon16:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolyDraw16:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfCreateMonoBrush:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfCreateDIBPatternBrushPt:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfExtCreatePen:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolyTextOutA:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPolyTextOutW:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetICMMode:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfCreateColorSpace:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetColorSpace:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfDeleteColorSpace:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfGLSRecord:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfGLSBoundedRecord:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfPixelFormat:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfDrawEscape:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfExtEscape:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfStartDoc:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSmallTextOut:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfForceUFIMapping:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfNamedEscape:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfColorCorrectPalette:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetICMProfileA:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetICMProfileW:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfAlphaBlend:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetLayout:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfTransparentBlt:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            // Like the other reserved member above, this value is listed explicitly and so does
            // not reach the default branch.
            case GdiEmfRecordType.EmfReserved_117:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfGradientFill:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetLinkedUFIs:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfSetTextJustification:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfColorMatchToTargetW:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            case GdiEmfRecordType.EmfCreateColorSpaceW:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 10);
            // Reached for any value that matches no case above, including numbers outside the
            // enum's named members. The caller gets an empty string, not an exception.
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Maps an EMF+ record type to its name text. Listed members return PdfNamedAction.b with
    /// qUTtQu.nhIhk9 and 9, and unlisted values return string.Empty.
    /// </summary>
    public static string GetEmfPlusRecordName(GdiEmfPlusRecordType recordType)
    {
        // Matching works on the underlying integer here as well, so a raw EMF+ record code cast to
        // GdiEmfPlusRecordType picks its case only if it equals a listed member exactly.
        switch (recordType)
        {
            // Unlike the EMF and WMF lookups, this switch lists no None member. A zero value
            // therefore reaches the default branch, giving string.Empty, unless some listed member
            // has the value zero.
            case GdiEmfPlusRecordType.EmfPlusHeader:
                // Each listed EMF+ member produces its text through a single call with the
                // argument 9. Nothing is cached, so the call runs on every lookup.
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusEndOfFile:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusComment:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusGetDC:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusMultiFormatStart:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusMultiFormatSection:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusMultiFormatEnd:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusObject:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusClear:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusFillRects:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusDrawRects:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusFillPolygon:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusDrawLines:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusFillEllipse:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusDrawEllipse:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusFillPie:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusDrawPie:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusDrawArc:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusFillRegion:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusFillPath:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusDrawPath:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusFillClosedCurve:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusDrawClosedCurve:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusDrawCurve:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusDrawBeziers:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusDrawImage:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusDrawImagePoints:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusDrawString:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSetRenderingOrigin:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSetAntiAliasMode:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSetTextRenderingHint:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSetTextContrast:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSetInterpolationMode:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSetPixelOffsetMode:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSetCompositingMode:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSetCompositingQuality:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSave:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusRestore:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusBeginContainer:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusBeginContainerNoParams:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusEndContainer:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSetWorldTransform:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusResetWorldTransform:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusMultiplyWorldTransform:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusTranslateWorldTransform:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusScaleWorldTransform:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusRotateWorldTransform:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSetPageTransform:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusResetClip:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSetClipRect:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSetClipPath:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSetClipRegion:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusOffsetClip:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusDrawDriverString:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusStrokeFillPath:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSerializableObject:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSetTSGraphics:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            case GdiEmfPlusRecordType.EmfPlusSetTSClip:
                return PdfNamedAction.b(qUTtQu.nhIhk9,9);
            // Any EMF+ value without a case, for example a record code not named in the enum,
            // returns string.Empty here.
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Maps a WMF record type to its name text. Listed members return PdfNamedAction.b with
    /// qUTtQu.nhIhk9 and 12, and unlisted values return string.Empty.
    /// </summary>
    public static string GetWmfRecordName(GdiWmfRecordType recordType)
    {
        // The switch matches whole underlying values. A WMF function number cast to
        // GdiWmfRecordType that equals no member listed below ends in the default branch.
        switch (recordType)
        {
            // None has its own case here, as in the EMF lookup, so it yields lookup text rather
            // than an empty string.
            case GdiWmfRecordType.None:
                // Each listed WMF member returns the result of one call with the argument 12,
                // evaluated on each lookup.
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSaveDC:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfRealizePalette:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetPalEntries:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfCreatePalette:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetBkMode:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetMapMode:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSETROP2:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSETRELABS:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetPolyFillMode:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetStretchBltMode:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetTextCharExtra:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfRestoreDC:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfInvertRegion:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfPaintRegion:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSelectClipRegion:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSelectObject:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetTextAlign:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfResizePalette:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfDibCreatePatternBrush:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSETLAYOUT:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfDeleteObject:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfCreatePatternBrush:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetBkColor:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetTextColor:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetTextJustification:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetWindowOrg:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetWindowExt:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetViewportOrg:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetViewportExt:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfOffsetWindowOrg:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfOffsetViewportOrg:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfLineTo:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfMoveTo:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfOffsetClipRgn:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfFillRegion:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetMapperFlags:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSelectPalette:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfCreatePenIndirect:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfCreateFontIndirect:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfCreateBrushIndirect:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfPolygon:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfPolyline:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfScaleWindowExt:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfScaleViewportExt:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfExcludeClipRect:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfIntersectClipRect:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfEllipse:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfFloodFill:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfRectangle:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetPixel:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfFrameRegion:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfAnimatePalette:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfTextOut:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfPolyPolygon:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfExtFloodFill:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfRoundRect:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfPATBLT:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfEscape:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfCreateRegion:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfArc:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfPie:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfChord:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfBITBLT:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfDibBitBlt:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfExtTextOut:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSTRETCHBLT:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfDibStretchBlt:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfSetDibToDev:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            case GdiWmfRecordType.WmfStretchDib:
                return PdfNamedAction.b(qUTtQu.nhIhk9,12);
            // Unmatched WMF values produce string.Empty, which keeps this lookup from failing on
            // record numbers it does not name.
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Maps a ternary raster operation to its name text. Listed members return PdfNamedAction.b
    /// with qUTtQu.nhIhk9 and 17. Unlike the three record lookups, an unlisted value still yields a
    /// string built from its number instead of an empty string.
    /// </summary>
    public static string GetTernaryRasterOperationName(GdiTernaryRasterOperation operation)
    {
        // Cases compare the whole underlying value. A value that merges the bits of two members,
        // such as one operation combined with another member, equals neither of them and goes to
        // the default branch.
        switch (operation)
        {
            case GdiTernaryRasterOperation.SrcCopy:
                // Each listed operation returns the result of one call with the argument 17. The
                // text is computed again on every lookup.
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            case GdiTernaryRasterOperation.SrcPaint:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            case GdiTernaryRasterOperation.SrcAnd:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            case GdiTernaryRasterOperation.SrcInvert:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            case GdiTernaryRasterOperation.SrcErase:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            case GdiTernaryRasterOperation.NotSrcCopy:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            case GdiTernaryRasterOperation.NotSrcErase:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            case GdiTernaryRasterOperation.MergeCopy:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            case GdiTernaryRasterOperation.MergePaint:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            case GdiTernaryRasterOperation.PatCopy:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            case GdiTernaryRasterOperation.PatPaint:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            case GdiTernaryRasterOperation.PatInvert:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            case GdiTernaryRasterOperation.DstInvert:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            case GdiTernaryRasterOperation.Blackness:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            case GdiTernaryRasterOperation.Whiteness:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            // Matches only when the whole value equals this member. A value combining its bits
            // with another member's bits matches no case here.
            case GdiTernaryRasterOperation.CaptureBlt:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            // As with the member above, only an exact match selects this case, and any combined
            // value is formatted by the default branch.
            case GdiTernaryRasterOperation.NoMirrorBitmap:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            case GdiTernaryRasterOperation.D:
                return PdfNamedAction.b(qUTtQu.nhIhk9, 17);
            // The text from PdfNamedAction.b is used as a composite format string, with the
            // operation's integer value as argument 0. For example, an unlisted value 42 is passed
            // as the boxed int 42. A {0} item in that text receives the number, and text without
            // one drops the number. The format must be valid and reference no index above 0, or
            // string.Format throws FormatException.
            default:
                return string.Format(PdfNamedAction.b(qUTtQu.nhIhk9, 17), (int)operation);
        }
    }
}
