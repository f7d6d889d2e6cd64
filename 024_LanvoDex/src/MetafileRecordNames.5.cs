/*
 * Maps values of four enumerations (GdiEmfRecordType, GdiEmfPlusRecordType, GdiWmfRecordType and
 * GdiTernaryRasterOperation) to strings through four static lookup methods that share no state.
 * Each method switches on its argument by exact value and, for a matched label, returns whatever
 * PdfNamedAction.b yields for that case's string literal and the method's own integer constant.
 * The three record-type methods return string.Empty for any value that matches no label. The
 * raster-operation method instead uses b's result as a composite format string and inserts the
 * operation's integer value. The class holds no fields and keeps nothing between calls, so the
 * methods can be called in any order and any number of times.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
/// <summary>
/// Holds only static methods and no fields but is declared as a plain class rather than a static
/// one, so C# still gives it an implicit public parameterless constructor; an instance carries no
/// data, and every member is reached through the type name.
/// </summary>
internal class MetafileRecordNames
{
    /// <summary>
    /// Returns a string for an EMF record type by exact match on the enum value. The case list
    /// decides which values get a string from PdfNamedAction.b; every other value, including an
    /// integer cast to GdiEmfRecordType that no member holds, leaves the switch and gets
    /// string.Empty. Because recordType is an enum, a value type, it can never be null, so no null
    /// check is needed.
    /// </summary>
    public static string GetEmfRecordName(GdiEmfRecordType recordType)
    {
        // Local constant passed as the second argument to every b call in this method, 14 here
        // against 19, 18 and 5 in the other three methods. An edit to it reaches every case below
        // at once and none in the other methods, so it can't be changed for a single record type.
        const int stringKey = 14;
        // Case labels must be distinct constant values. If two GdiEmfRecordType members share one
        // underlying value and both are listed, the compiler rejects the switch, so an alias
        // member can't get a label beside the member it aliases. For example, EmfPolygon matches
        // its own label, while (GdiEmfRecordType)100000, if no member holds 100000, matches
        // nothing and returns string.Empty.
        switch (recordType)
        {
            // None is matched explicitly, so it gets its own string from b rather than the
            // string.Empty that unlisted values receive; deleting this label would move None to
            // the empty fallback.
            case GdiEmfRecordType.None:
                return PdfNamedAction.b("", stringKey);
            // Each case ends in return, so control never passes from one label to the next and no
            // break is written. C# refuses a case section that can run off its end, so a new label
            // must likewise end in return, break or throw.
            case GdiEmfRecordType.EmfHeader:
                return PdfNamedAction.b("", stringKey);
            // The order of the labels has no effect on which case is taken, because a switch on
            // constants matches by value, not by position; labels can be regrouped or sorted
            // without changing any result.
            case GdiEmfRecordType.EmfPolyBezier:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolygon:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolyline:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolyBezierTo:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolylineTo:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolyPolyline:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolyPolygon:
                return PdfNamedAction.b("", stringKey);
            // Window and viewport members for extent and origin each have their own label, so a
            // caller can't get one member's string by passing the other, even though their names
            // differ only in the last word.
            case GdiEmfRecordType.EmfSetWindowExtEx:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetWindowOrgEx:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetViewportExtEx:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetViewportOrgEx:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetBrushOrgEx:
                return PdfNamedAction.b("", stringKey);
            // EmfEOF sits among the other members here rather than at the end of the list; since
            // lookup is by value, where it appears has no bearing on what is returned for it.
            case GdiEmfRecordType.EmfEOF:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetPixelV:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetMapperFlags:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetMapMode:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetBkMode:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetPolyFillMode:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetROP2:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetStretchBltMode:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetTextAlign:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetColorAdjustment:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetTextColor:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetBkColor:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfOffsetClipRgn:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfMoveToEx:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetMetaRgn:
                return PdfNamedAction.b("", stringKey);
            // The exclude and intersect clip-rectangle members are separate values and separate
            // labels; the method does not group related members, so each needs its own case to
            // avoid the empty fallback.
            case GdiEmfRecordType.EmfExcludeClipRect:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfIntersectClipRect:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfScaleViewportExtEx:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfScaleWindowExtEx:
                return PdfNamedAction.b("", stringKey);
            // Paired members such as EmfSaveDC and EmfRestoreDC are looked up on their own. The
            // method keeps no count of saves against restores, so the result for either depends
            // only on the value passed in, and an unbalanced sequence of calls still gets a string
            // for each.
            case GdiEmfRecordType.EmfSaveDC:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfRestoreDC:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetWorldTransform:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfModifyWorldTransform:
                return PdfNamedAction.b("", stringKey);
            // No object table is consulted. The create, select and delete members each map
            // straight to a string, with no handle or lifetime tracking between calls.
            case GdiEmfRecordType.EmfSelectObject:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfCreatePen:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfCreateBrushIndirect:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfDeleteObject:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfAngleArc:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfEllipse:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfRectangle:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfRoundRect:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfArc:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfChord:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPie:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSelectPalette:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfCreatePalette:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetPaletteEntries:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfResizePalette:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfRealizePalette:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfExtFloodFill:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfLineTo:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfArcTo:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolyDraw:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetArcDirection:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetMiterLimit:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfBeginPath:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfEndPath:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfCloseFigure:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfFillPath:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfStrokeAndFillPath:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfStrokePath:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfFlattenPath:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfWidenPath:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSelectClipPath:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfAbortPath:
                return PdfNamedAction.b("", stringKey);
            // Members named as reserved, EmfReserved_069 here and EmfReserved_117 further down,
            // are still listed, so they get a string from b instead of string.Empty; dropping
            // either label would send that value to the empty fallback.
            case GdiEmfRecordType.EmfReserved_069:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfGdiComment:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfFillRgn:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfFrameRgn:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfInvertRgn:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPaintRgn:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfExtSelectClipRgn:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfBitBlt:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfStretchBlt:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfMaskBlt:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPlgBlt:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetDIBitsToDevice:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfStretchDIBits:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfExtCreateFontIndirect:
                return PdfNamedAction.b("", stringKey);
            // The A and W variants of the text-output members are distinct values with labels of
            // their own, and neither falls back to the other when a case is missing.
            case GdiEmfRecordType.EmfExtTextOutA:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfExtTextOutW:
                return PdfNamedAction.b("", stringKey);
            // The members ending in 16 are separate labels from their plain counterparts above;
            // each must be kept or added on its own, since a missing 16 label is not routed to the
            // plain one.
            case GdiEmfRecordType.EmfPolyBezier16:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolygon16:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolyline16:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolyBezierTo16:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolylineTo16:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolyPolyline16:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolyPolygon16:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolyDraw16:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfCreateMonoBrush:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfCreateDIBPatternBrushPt:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfExtCreatePen:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolyTextOutA:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPolyTextOutW:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetICMMode:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfCreateColorSpace:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetColorSpace:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfDeleteColorSpace:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfGLSRecord:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfGLSBoundedRecord:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfPixelFormat:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfDrawEscape:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfExtEscape:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfStartDoc:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSmallTextOut:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfForceUFIMapping:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfNamedEscape:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfColorCorrectPalette:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetICMProfileA:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetICMProfileW:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfAlphaBlend:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetLayout:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfTransparentBlt:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfReserved_117:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfGradientFill:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetLinkedUFIs:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfSetTextJustification:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfRecordType.EmfColorMatchToTargetW:
                return PdfNamedAction.b("", stringKey);
            // This is the last label. A member added to GdiEmfRecordType without a case here makes
            // the method return string.Empty for it, and the compiler gives no warning, because a
            // switch statement over an enum need not cover every member.
            case GdiEmfRecordType.EmfCreateColorSpaceW:
                return PdfNamedAction.b("", stringKey);
        }
        // Reached only when no label matched: for declared members that have no case, and for
        // integers cast to the enum that no member holds.
        return string.Empty;
    }

    /// <summary>
    /// Same lookup pattern for GdiEmfPlusRecordType. This is a separate enum from GdiEmfRecordType,
    /// so passing an EMF record value needs an explicit cast, and the cast value is then matched by
    /// its raw number against these labels, not by its member name.
    /// </summary>
    public static string GetEmfPlusRecordName(GdiEmfPlusRecordType recordType)
    {
        // Differs from the constants in the other methods, so this method never passes the same
        // second argument to b as GetEmfRecordName does, even for members whose names share a
        // stem.
        const int stringKey = 19;
        switch (recordType)
        {
            // Unlike the EMF and WMF methods, this list has no None label. The enum's default
            // value, zero, returns string.Empty unless one of the listed members holds that value.
            case GdiEmfPlusRecordType.EmfPlusHeader:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusEndOfFile:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusComment:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusGetDC:
                return PdfNamedAction.b("", stringKey);
            // The three multi-format members are independent labels. No state links a start to its
            // section or end, so each call stands alone and an end without a start still gets its
            // string.
            case GdiEmfPlusRecordType.EmfPlusMultiFormatStart:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusMultiFormatSection:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusMultiFormatEnd:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusObject:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusClear:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusFillRects:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusDrawRects:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusFillPolygon:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusDrawLines:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusFillEllipse:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusDrawEllipse:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusFillPie:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusDrawPie:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusDrawArc:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusFillRegion:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusFillPath:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusDrawPath:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusFillClosedCurve:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusDrawClosedCurve:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusDrawCurve:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusDrawBeziers:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusDrawImage:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusDrawImagePoints:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusDrawString:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusSetRenderingOrigin:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusSetAntiAliasMode:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusSetTextRenderingHint:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusSetTextContrast:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusSetInterpolationMode:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusSetPixelOffsetMode:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusSetCompositingMode:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusSetCompositingQuality:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusSave:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusRestore:
                return PdfNamedAction.b("", stringKey);
            // Container nesting is not tracked: BeginContainer, BeginContainerNoParams and
            // EndContainer each resolve from their value alone, in the same way as the save and
            // restore members above them.
            case GdiEmfPlusRecordType.EmfPlusBeginContainer:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusBeginContainerNoParams:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusEndContainer:
                return PdfNamedAction.b("", stringKey);
            // Each world-transform member (set, reset, multiply, translate, scale, rotate) has its
            // own label. None is treated as a special case of another, so a new transform member
            // would need a case of its own to avoid the empty return.
            case GdiEmfPlusRecordType.EmfPlusSetWorldTransform:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusResetWorldTransform:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusMultiplyWorldTransform:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusTranslateWorldTransform:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusScaleWorldTransform:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusRotateWorldTransform:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusSetPageTransform:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusResetClip:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusSetClipRect:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusSetClipPath:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusSetClipRegion:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusOffsetClip:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusDrawDriverString:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusStrokeFillPath:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusSerializableObject:
                return PdfNamedAction.b("", stringKey);
            case GdiEmfPlusRecordType.EmfPlusSetTSGraphics:
                return PdfNamedAction.b("", stringKey);
            // Last label for this enum; an integer cast to GdiEmfPlusRecordType that matches no
            // member listed above leaves the switch here and reaches the empty-string return.
            case GdiEmfPlusRecordType.EmfPlusSetTSClip:
                return PdfNamedAction.b("", stringKey);
        }
        return string.Empty;
    }

    /// <summary>
    /// Lookup for GdiWmfRecordType following the same pattern. The enum mixes member casing
    /// (WmfSETROP2, WmfSETRELABS, WmfSETLAYOUT, WmfPATBLT, WmfBITBLT and WmfSTRETCHBLT beside
    /// WmfSetBkMode and others), and because C# identifiers are case-sensitive, every label must be
    /// spelled exactly as its member is declared.
    /// </summary>
    public static string GetWmfRecordName(GdiWmfRecordType recordType)
    {
        // Constant for every b call in the WMF lookup, distinct from the 14, 19 and 5 used by the
        // other methods.
        const int stringKey = 18;
        switch (recordType)
        {
            // As in GetEmfRecordName, None has a label of its own and so gets a string from b
            // rather than the empty fallback.
            case GdiWmfRecordType.None:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfRealizePalette:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetPalEntries:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSaveDC:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfCreatePalette:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetBkMode:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetMapMode:
                return PdfNamedAction.b("", stringKey);
            // The upper-case spelling here is the member's declared name; writing WmfSetROP2
            // instead would not compile unless the enum also declared that name, and if it did and
            // the two shared a value, the switch would be rejected as a duplicate label.
            case GdiWmfRecordType.WmfSETROP2:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSETRELABS:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetPolyFillMode:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetStretchBltMode:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetTextCharExtra:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfRestoreDC:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfInvertRegion:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfPaintRegion:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSelectClipRegion:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSelectObject:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetTextAlign:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfResizePalette:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfDibCreatePatternBrush:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSETLAYOUT:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfDeleteObject:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfCreatePatternBrush:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetBkColor:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetTextColor:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetTextJustification:
                return PdfNamedAction.b("", stringKey);
            // The window and viewport set, offset and scale members are spread across the list
            // rather than grouped; each is found by value, so their scattered placement changes
            // nothing.
            case GdiWmfRecordType.WmfSetWindowOrg:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetWindowExt:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetViewportOrg:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetViewportExt:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfOffsetWindowOrg:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfOffsetViewportOrg:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfLineTo:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfMoveTo:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfOffsetClipRgn:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfFillRegion:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetMapperFlags:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSelectPalette:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfCreatePenIndirect:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfCreateFontIndirect:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfCreateBrushIndirect:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfPolygon:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfPolyline:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfScaleWindowExt:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfScaleViewportExt:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfExcludeClipRect:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfIntersectClipRect:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfEllipse:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfFloodFill:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfRectangle:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetPixel:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfFrameRegion:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfAnimatePalette:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfTextOut:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfPolyPolygon:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfExtFloodFill:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfRoundRect:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfPATBLT:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfEscape:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfCreateRegion:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfArc:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfPie:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfChord:
                return PdfNamedAction.b("", stringKey);
            // WmfBITBLT and WmfDibBitBlt are distinct members with separate labels, as are
            // WmfSTRETCHBLT and WmfDibStretchBlt further down, so each of the four resolves to its
            // own case.
            case GdiWmfRecordType.WmfBITBLT:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfDibBitBlt:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfExtTextOut:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSTRETCHBLT:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfDibStretchBlt:
                return PdfNamedAction.b("", stringKey);
            case GdiWmfRecordType.WmfSetDibToDev:
                return PdfNamedAction.b("", stringKey);
            // Last WMF label; a declared member missing from this list, or an integer no member
            // holds, goes on to the empty-string return after the switch.
            case GdiWmfRecordType.WmfStretchDib:
                return PdfNamedAction.b("", stringKey);
        }
        return string.Empty;
    }

    /// <summary>
    /// Unlike the three record methods, an unmatched operation does not produce string.Empty. Its
    /// fallback formats the operation's integer value into a string taken from b, so the result for
    /// an unknown value still depends on b and carries the number.
    /// </summary>
    public static string GetTernaryRasterOperationName(GdiTernaryRasterOperation operation)
    {
        // Constant shared by every b call in this method, including the one whose result becomes
        // the format string in the fallback.
        const int stringKey = 5;
        // Listed values return inside their case, and everything else, with no exception,
        // continues to the formatted return after the block.
        switch (operation)
        {
            // Labels are compared against the whole value. A value made by OR-ing one member onto
            // another matches a case only if the combined number equals some listed member's
            // value; otherwise it goes to the formatted fallback.
            case GdiTernaryRasterOperation.Blackness:
                return PdfNamedAction.b("", stringKey);

            case GdiTernaryRasterOperation.DstInvert:
                return PdfNamedAction.b("", stringKey);

            case GdiTernaryRasterOperation.MergeCopy:
                return PdfNamedAction.b("", stringKey);

            case GdiTernaryRasterOperation.MergePaint:
                return PdfNamedAction.b("", stringKey);

            // NoMirrorBitmap, and CaptureBlt further down, are only matched when passed on their
            // own; combined with another member they reach no case here, as the previous comment
            // traces.
            case GdiTernaryRasterOperation.NoMirrorBitmap:
                return PdfNamedAction.b("", stringKey);

            case GdiTernaryRasterOperation.NotSrcCopy:
                return PdfNamedAction.b("", stringKey);

            case GdiTernaryRasterOperation.NotSrcErase:
                return PdfNamedAction.b("", stringKey);

            case GdiTernaryRasterOperation.PatCopy:
                return PdfNamedAction.b("", stringKey);

            case GdiTernaryRasterOperation.PatInvert:
                return PdfNamedAction.b("", stringKey);

            case GdiTernaryRasterOperation.PatPaint:
                return PdfNamedAction.b("", stringKey);

            case GdiTernaryRasterOperation.SrcAnd:
                return PdfNamedAction.b("", stringKey);

            case GdiTernaryRasterOperation.SrcCopy:
                return PdfNamedAction.b("", stringKey);

            case GdiTernaryRasterOperation.SrcErase:
                return PdfNamedAction.b("", stringKey);

            case GdiTernaryRasterOperation.SrcInvert:
                return PdfNamedAction.b("", stringKey);

            case GdiTernaryRasterOperation.SrcPaint:
                return PdfNamedAction.b("", stringKey);

            // Whiteness is the last named raster operation before the two final labels; adding a
            // member after these without a case leaves it to the formatted fallback rather than to
            // string.Empty.
            case GdiTernaryRasterOperation.Whiteness:
                return PdfNamedAction.b("", stringKey);

            case GdiTernaryRasterOperation.CaptureBlt:
                return PdfNamedAction.b("", stringKey);

            case GdiTernaryRasterOperation.D:
                return PdfNamedAction.b("", stringKey);
        }
        // The string from b is used as a composite format string, with the operation's integer
        // value as argument {0}. For a value that matches no label, such as 7 if no member holds
        // 7, the call is string.Format(format, 7), and the number is written in the current
        // culture. If the format refers to an index above 0 or has an unmatched brace,
        // string.Format throws FormatException; if it has no placeholder, the number is left out
        // of the result.
        return string.Format(PdfNamedAction.b("", stringKey), (int) operation);
    }
}
