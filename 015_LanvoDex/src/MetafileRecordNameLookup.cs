/*
 * Maps GDI metafile enum values to strings: EMF record types, EMF+ record types, WMF record types
 * and ternary raster operations, with one static switch method per enum. Each method fixes an
 * integer key in a local, then returns the string from PdfNamedAction.b for whichever listed
 * member matches, passing an empty first argument and that key. Values that match no case fall
 * through to a fallback after the switch. That fallback is string.Empty for the three record
 * methods, while the raster-operation method formats the value's integer into a string from b. The
 * methods share no fields and need no call order, and the instance constructor does nothing.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// Holds only static lookups and an empty constructor, so an instance carries no state and is not
/// needed to call any of the methods.
/// </summary>
internal class MetafileRecordNameLookup
{
	/// <summary>
	/// Does nothing, because every lookup below is static and reads no instance data.
	/// </summary>
	public MetafileRecordNameLookup()
	{
	}

	/// <summary>
	/// Returns the string for an EMF record type by matching the exact enum value against the
	/// listed members. A matched member returns at once through b. Any other value, such as an
	/// integer cast to GdiEmfRecordType that equals no listed member, leaves the switch and gets
	/// string.Empty.
	/// </summary>
	public static string GetEmfRecordName(GdiEmfRecordType recordType)
	{
		// Set once and passed unchanged to every b call in this method. Editing it changes all
		// strings this method returns and none of the other methods' strings. The raster-operation
		// method also uses 2, but it holds its own local.
		int key = 2;
		// Each case ends in a return, so none falls through to the next. C# rejects two case
		// labels with the same constant, so if two enum members share an underlying value, only
		// one of them can be listed here.
		switch (recordType)
		{
			// None has its own case, so it is answered through b like a real record type rather
			// than reaching the empty fallback after the switch.
			case GdiEmfRecordType.None:
				// Like every case in this switch, this one calls b with an empty string and the
				// method's key. The text returned is whatever b yields for those two arguments.
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfHeader:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolyBezier:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolygon:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolyline:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolyBezierTo:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolylineTo:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolyPolyline:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolyPolygon:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetWindowExtEx:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetWindowOrgEx:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetViewportExtEx:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetViewportOrgEx:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetBrushOrgEx:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			// The end-of-file member goes through the same b call as the drawing records. Nothing
			// here treats it specially.
			case GdiEmfRecordType.EmfEOF:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetPixelV:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetMapperFlags:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetMapMode:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetBkMode:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetPolyFillMode:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetROP2:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetStretchBltMode:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetTextAlign:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetColorAdjustment:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetTextColor:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetBkColor:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfOffsetClipRgn:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfMoveToEx:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetMetaRgn:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfExcludeClipRect:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfIntersectClipRect:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfScaleViewportExtEx:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfScaleWindowExtEx:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSaveDC:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfRestoreDC:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetWorldTransform:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfModifyWorldTransform:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSelectObject:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfCreatePen:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfCreateBrushIndirect:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfDeleteObject:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfAngleArc:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfEllipse:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfRectangle:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfRoundRect:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfArc:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfChord:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPie:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSelectPalette:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfCreatePalette:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetPaletteEntries:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfResizePalette:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfRealizePalette:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfExtFloodFill:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfLineTo:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfArcTo:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolyDraw:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetArcDirection:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetMiterLimit:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfBeginPath:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfEndPath:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfCloseFigure:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfFillPath:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfStrokeAndFillPath:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfStrokePath:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfFlattenPath:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfWidenPath:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSelectClipPath:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfAbortPath:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			// Reserved members are matched explicitly as well, so they return b's string instead
			// of the empty fallback.
			case GdiEmfRecordType.EmfReserved_069:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfGdiComment:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfFillRgn:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfFrameRgn:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfInvertRgn:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPaintRgn:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfExtSelectClipRgn:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfBitBlt:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfStretchBlt:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfMaskBlt:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPlgBlt:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetDIBitsToDevice:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfStretchDIBits:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfExtCreateFontIndirect:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfExtTextOutA:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfExtTextOutW:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			// The members ending in 16 are separate enum members with their own cases. A value
			// matches them only by exact equality, never through the members of similar name
			// listed earlier.
			case GdiEmfRecordType.EmfPolyBezier16:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolygon16:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolyline16:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolyBezierTo16:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolylineTo16:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolyPolyline16:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolyPolygon16:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolyDraw16:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfCreateMonoBrush:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfCreateDIBPatternBrushPt:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfExtCreatePen:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolyTextOutA:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPolyTextOutW:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetICMMode:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfCreateColorSpace:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetColorSpace:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfDeleteColorSpace:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			// These record types are only named here. The lookup reads no record data, so any
			// record type returns its string without parsing.
			case GdiEmfRecordType.EmfGLSRecord:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfGLSBoundedRecord:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfPixelFormat:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfDrawEscape:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfExtEscape:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfStartDoc:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSmallTextOut:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfForceUFIMapping:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfNamedEscape:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfColorCorrectPalette:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetICMProfileA:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetICMProfileW:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfAlphaBlend:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetLayout:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfTransparentBlt:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfReserved_117:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfGradientFill:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetLinkedUFIs:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfSetTextJustification:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfColorMatchToTargetW:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfRecordType.EmfCreateColorSpaceW:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
		}
		// Reached only when no case matched. An empty string, rather than null, is returned, so
		// callers can concatenate or check the length without a null test.
		return string.Empty;
	}

	/// <summary>
	/// Returns the string for an EMF+ record type through the same pattern, with its own key. This
	/// switch has no None case, so a value equal to no listed member, whatever its number, reaches
	/// the empty fallback.
	/// </summary>
	public static string GetEmfPlusRecordName(GdiEmfPlusRecordType recordType)
	{
		// Differs from the EMF and WMF keys, so this method's b calls get 15 rather than 2 or 1.
		// Changing it affects only EMF+ results.
		int key = 15;
		// Matches on the exact value. A record type number that is not one of the listed members
		// is not rounded or masked into one, and it goes to the fallback.
		switch (recordType)
		{
			// As in every case of this switch, b receives an empty first argument and key 15.
			case GdiEmfPlusRecordType.EmfPlusHeader:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusEndOfFile:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusComment:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusGetDC:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusMultiFormatStart:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusMultiFormatSection:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusMultiFormatEnd:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusObject:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusClear:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusFillRects:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusDrawRects:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusFillPolygon:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusDrawLines:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusFillEllipse:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusDrawEllipse:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusFillPie:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusDrawPie:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusDrawArc:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			// Region, path and curve members each have their own case. Since each returns through
			// the same call form, adding a new member requires only another case with a return.
			case GdiEmfPlusRecordType.EmfPlusFillRegion:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusFillPath:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusDrawPath:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusFillClosedCurve:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusDrawClosedCurve:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusDrawCurve:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusDrawBeziers:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusDrawImage:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusDrawImagePoints:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusDrawString:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSetRenderingOrigin:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSetAntiAliasMode:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSetTextRenderingHint:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSetTextContrast:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSetInterpolationMode:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSetPixelOffsetMode:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSetCompositingMode:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSetCompositingQuality:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSave:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusRestore:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusBeginContainer:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusBeginContainerNoParams:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusEndContainer:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSetWorldTransform:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusResetWorldTransform:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusMultiplyWorldTransform:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusTranslateWorldTransform:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusScaleWorldTransform:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusRotateWorldTransform:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSetPageTransform:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusResetClip:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSetClipRect:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSetClipPath:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSetClipRegion:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusOffsetClip:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusDrawDriverString:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusStrokeFillPath:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSerializableObject:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiEmfPlusRecordType.EmfPlusSetTSGraphics:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			// The last listed member. Any EMF+ value after it in the enum, if one exists, would
			// need its own case to avoid the empty fallback.
			case GdiEmfPlusRecordType.EmfPlusSetTSClip:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
		}
		// Fallback for unmatched EMF+ values. It returns an empty string, as the EMF and WMF
		// methods do.
		return string.Empty;
	}

	/// <summary>
	/// Returns the string for a WMF record type, with its own key and the same exact-match switch.
	/// Unmatched values get string.Empty after the switch.
	/// </summary>
	public static string GetWmfRecordName(GdiWmfRecordType recordType)
	{
		// Used only by this method's b calls, so WMF strings can be changed through it without
		// touching the EMF, EMF+ or raster-operation lookups.
		int key = 1;
		// Each WMF member listed below returns straight from its case. The order of the cases has
		// no effect on the result, since at most one constant can equal the value.
		switch (recordType)
		{
			// None is matched explicitly here too, so it returns b's string rather than the empty
			// fallback.
			case GdiWmfRecordType.None:
				// Every case in this switch passes an empty string and key 1 to b.
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSaveDC:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfRealizePalette:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetPalEntries:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfCreatePalette:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetBkMode:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetMapMode:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			// Members spelled in capitals are matched exactly as they stand in the enum. Their
			// spelling has no effect on the lookup.
			case GdiWmfRecordType.WmfSETROP2:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSETRELABS:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetPolyFillMode:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetStretchBltMode:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetTextCharExtra:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfRestoreDC:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfInvertRegion:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfPaintRegion:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSelectClipRegion:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSelectObject:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetTextAlign:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfResizePalette:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfDibCreatePatternBrush:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSETLAYOUT:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfDeleteObject:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfCreatePatternBrush:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetBkColor:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetTextColor:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetTextJustification:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetWindowOrg:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetWindowExt:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetViewportOrg:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetViewportExt:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfOffsetWindowOrg:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfOffsetViewportOrg:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfLineTo:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfMoveTo:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfOffsetClipRgn:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfFillRegion:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetMapperFlags:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSelectPalette:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfCreatePenIndirect:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfCreateFontIndirect:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfCreateBrushIndirect:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfPolygon:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfPolyline:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfScaleWindowExt:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfScaleViewportExt:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfExcludeClipRect:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfIntersectClipRect:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfEllipse:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfFloodFill:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfRectangle:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetPixel:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfFrameRegion:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfAnimatePalette:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfTextOut:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfPolyPolygon:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfExtFloodFill:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfRoundRect:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfPATBLT:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfEscape:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfCreateRegion:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfArc:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfPie:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfChord:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfBITBLT:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfDibBitBlt:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfExtTextOut:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSTRETCHBLT:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfDibStretchBlt:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfSetDibToDev:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiWmfRecordType.WmfStretchDib:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
		}
		// Fallback for WMF values that no case lists, returning an empty string.
		return string.Empty;
	}

	/// <summary>
	/// Returns the string for a ternary raster operation. Unlike the other three methods, it never
	/// returns string.Empty from its fallback. An unmatched value still yields text, built by
	/// formatting the operation's integer into a string from b.
	/// </summary>
	public static string GetTernaryRasterOperationName(GdiTernaryRasterOperation operation)
	{
		// Same number as the EMF key, but a separate local. It is also used by the fallback format
		// call after the switch, so changing it affects both the matched names and the unmatched
		// format.
		int key = 2;
		// The match is on the whole value, with no bit masking. A value made by combining a listed
		// operation with NoMirrorBitmap or CaptureBlt matches neither case, unless the combined
		// number happens to equal a listed member, and it goes to the fallback.
		switch (operation)
		{
			// Every case here passes an empty string and key 2 to b, the same arguments the
			// fallback uses for its format string.
			case GdiTernaryRasterOperation.Blackness:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			// Listed as a member of its own, so this returns only when the value is exactly this
			// member and not when it is combined with another operation.
			case GdiTernaryRasterOperation.NoMirrorBitmap:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiTernaryRasterOperation.NotSrcErase:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiTernaryRasterOperation.NotSrcCopy:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiTernaryRasterOperation.SrcErase:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiTernaryRasterOperation.DstInvert:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiTernaryRasterOperation.PatInvert:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiTernaryRasterOperation.SrcInvert:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiTernaryRasterOperation.SrcAnd:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiTernaryRasterOperation.NoOperation:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiTernaryRasterOperation.MergePaint:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiTernaryRasterOperation.MergeCopy:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiTernaryRasterOperation.SrcCopy:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiTernaryRasterOperation.SrcPaint:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiTernaryRasterOperation.PatCopy:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiTernaryRasterOperation.PatPaint:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case GdiTernaryRasterOperation.Whiteness:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			// Also matched only by exact value, like the other flag-like member above.
			case GdiTernaryRasterOperation.CaptureBlt:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
		}
		// The string from b is used as a composite format string, with the operation's integer as
		// argument 0. For example, an integer cast to the enum that matches no case is passed as
		// that integer. If the format string has no {0}, the number is left out. If it refers to
		// an index above 0 or has unbalanced braces, string.Format throws FormatException.
		return string.Format(LanvoDex.Actions.PdfNamedAction.b("", key), (int)operation);
	}
}
