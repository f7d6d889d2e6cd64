/*
 * Plays back the records of an enhanced metafile as GDI+ enumerates them, driving both a native
 * device context and the Owner drawing surface. GetEnumerateProc hands PlayRecord to the
 * enumeration, and PlayRecord switches on each record type and passes either the raw record
 * pointer or a copied byte array to a handler; many record types are accepted and ignored. The
 * header record sets the mapping mode and window origin and starts Owner capture, and the
 * end-of-file record ends it, so the header must be played first. Save and restore records keep
 * the native DC, Owner and Gdi state in step, and Release disposes the device context and render
 * target.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal partial class MetafileRenderer3:MetafileRenderContext
{
	/// <summary>
	/// Value of the GDI anisotropic mapping mode, in which window and viewport extents scale each
	/// axis separately; DrawMetafile selects it before setting the window origin from the header
	/// bounds.
	/// </summary>
	private const int MM_ANISOTROPIC = 8;

	public override MetafileType MetafileType
	{
		get {return metafileType;}
	}

	private DeviceContext Gdi
	{
		get {return deviceContext;}
	}

	/// <summary>
	/// Returns null when Tag holds an object of any other type, because the cast uses "as".
	/// </summary>
	private IntervalCollection Pen
	{
		get {return Tag as IntervalCollection;}
	}

	/// <summary>
	/// Returns null when UserData is not an ElementCollection4, for the same reason as Pen.
	/// </summary>
	private ElementCollection4 Brush
	{
		get {return UserData as ElementCollection4;}
	}

	/// <summary>
	/// constructor
	/// </summary>
	/// <param name="type">metafile type</param>
	/// <param name="sz">image pixel size</param>
	public MetafileRenderer3(MetafileType type, SizeF sz)
	{
		// The type passed here is what the MetafileType property returns for this instance.
		this.metafileType = type;
		this.Tag = new IntervalCollection();
		this.UserData = new ElementCollection4();
		this.deviceContext = new DeviceContext(sz);
	}

	internal MetafileRenderer3(SizeF sz)
	{
		// This constructor leaves metafileType unset, so MetafileType returns that field's
		// default; it still creates the Tag and UserData collections and the device context sized
		// to sz.
		this.Tag = new IntervalCollection();
		this.UserData = new ElementCollection4();
		this.deviceContext = new DeviceContext(sz);
	}
  
	/// <summary>
	/// Creates no collections or device context itself; whatever Tag, UserData and deviceContext
	/// hold comes from the base constructor, so Pen and Brush may return null.
	/// </summary>
	internal MetafileRenderer3(GdiToZalviTraer mfm):base(mfm)
	{
	}
 
	/// <summary>
	/// dispose the object.
	/// </summary>
	public override void Release()
	{
		// Base resources are released first, then the ones held here.
		base.Release();
		
		#region dispose managed

		// Each field is nulled after disposal, so a second Release call skips it instead of
		// disposing it twice.
		if(this.deviceContext!=null)
		{
			deviceContext.Dispose();
			deviceContext=null;
		}


		if(this.renderTarget!=null)
		{
			renderTarget.Dispose();
			renderTarget=null;
		}


		#endregion
	}

	#region events responsing
	/// <summary>
	/// event handler for GDI+ enumeration
	/// </summary>
	protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
	{
		// A new delegate around PlayRecord is created on each call; the enumeration invokes it
		// once per record.
		return new Graphics.EnumerateMetafileProc(this.PlayRecord);
	}

	/// <summary>
	/// Routes one metafile record to its handler by record type; data points to the record's
	/// parameters and dataSize is their length in bytes, and callbackData is not used here.
	/// </summary>
	internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data,
		PlayRecordCallback callbackData)
	{
		// An exception thrown by any handler is caught below, so one bad record does not stop
		// playback of the rest.
		try
		{
			switch (recordType)
			{
					#region EmfPlusRecordType.EmfHeader
				// The header must arrive before drawing records, because DrawMetafile sets the
				// mapping mode and window origin and calls BeginCapture on Owner.
				case EmfPlusRecordType.EmfHeader:
					DrawMetafile(CopyToByteArray(data, dataSize));
					break;
					#endregion
					#region EmfPlusRecordType.EmfEof
				// Pairs with the BeginCapture done for the header; a metafile without this record
				// leaves Owner capturing.
				case EmfPlusRecordType.EmfEof :
					FinishPlayback();
					break;
					#endregion
					#region EmfPlusRecordType.EmfRectangle
				case EmfPlusRecordType.EmfRectangle :
					PlayRectangle(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPaintRgn
				case EmfPlusRecordType.EmfPaintRgn :	
					FillRegion(CopyToByteArray(data, dataSize), data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfStretchDIBits 
				case EmfPlusRecordType.EmfStretchDIBits : 
					DrawRasterBitsRecord(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfExtCreatePen
				case EmfPlusRecordType.EmfExtCreatePen : 
					CreatePenObject(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfEllipse
				case EmfPlusRecordType.EmfEllipse :
					PlayEllipse(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetStretchBltMode
				case EmfPlusRecordType.EmfSetStretchBltMode :
					SetStretchBltModeRecord(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfExtSelectClipRgn
				case EmfPlusRecordType.EmfExtSelectClipRgn:
					// Handlers that take both the copied bytes and the pointer can read fields
					// from either; the copy is made from exactly dataSize bytes.
					ReadRecordFromBuffer(CopyToByteArray(data, dataSize), data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetViewportOrgEx
				case EmfPlusRecordType.EmfSetViewportOrgEx :
					ApplyViewportOrigin(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfExtTextOutW
				case EmfPlusRecordType.EmfExtTextOutW:
					DrawExtTextRecord(data, true);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetPixelV 
				case EmfPlusRecordType.EmfSetPixelV :
					DrawPenLineRecord(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolyline
				case EmfPlusRecordType.EmfPolyline :
					PlayPolyline16(data);
					break;
				#endregion
				
					#region EmfPlusRecordType.EmfCreateColorSpace
				// Record types whose case only breaks are accepted and produce no drawing or state
				// change.
				case EmfPlusRecordType.EmfCreateColorSpace :
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolyLineTo 
				case EmfPlusRecordType.EmfPolyLineTo : 
					PlayPolylineTo16(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolyPolygon
				case EmfPlusRecordType.EmfPolyPolygon :
					PlayPolyPolygon(CopyToByteArray(data, dataSize), true);
					break;
					#endregion
					#region EmfPlusRecordType.EmfRoundRect
				case EmfPlusRecordType.EmfRoundRect :
					PlayRoundRect(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfMaskBlt
				case EmfPlusRecordType.EmfMaskBlt :
					DrawTextOutRecord(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetWindowOrgEx 
				case EmfPlusRecordType.EmfSetWindowOrgEx : 
					ApplyWindowOrigin(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfCloseFigure
				case EmfPlusRecordType.EmfCloseFigure :
					PlayCloseFigure(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfDeleteObject
				case EmfPlusRecordType.EmfDeleteObject : 
					DeleteObjectRecord(CopyToByteArray(data, dataSize));
					break;
					#endregion

					#region EmfPlusRecordType.EmfCreatePalette
				case EmfPlusRecordType.EmfCreatePalette :
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetPaletteEntries
				case EmfPlusRecordType.EmfSetPaletteEntries :
					break;
					#endregion


					#region EmfPlusRecordType.EmfSetWindowExtEx
				case EmfPlusRecordType.EmfSetWindowExtEx :
					ApplyWindowExtent(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetViewportExtEx
				case EmfPlusRecordType.EmfSetViewportExtEx :
					ApplyViewportExtent(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolyBezier
				case EmfPlusRecordType.EmfPolyBezier : 
					PlayPolyBezier16(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfAbortPath
				case EmfPlusRecordType.EmfAbortPath :
					AbortPathRecord(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfRealizePalette
				case EmfPlusRecordType.EmfRealizePalette : 
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetMetaRgn
				case EmfPlusRecordType.EmfSetMetaRgn :
					ResetMetaRegion(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfChord 
				case EmfPlusRecordType.EmfChord : 
					PlayChord(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfRoundArc 
				case EmfPlusRecordType.EmfRoundArc : 
					PlayArcOrArcTo(data, false);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPie
				case EmfPlusRecordType.EmfPie :
					PlayPie(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfBitBlt
				case EmfPlusRecordType.EmfBitBlt :
					DrawDibBitsRecord(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfArcTo
				case EmfPlusRecordType.EmfArcTo :
					PlayArcOrArcTo(data, true);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolygon16
				case EmfPlusRecordType.EmfPolygon16 :
					DrawPolygonRecord(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolyBezier16
				case EmfPlusRecordType.EmfPolyBezier16 :
					PlayPolyBezier32(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfStretchBlt
				case EmfPlusRecordType.EmfStretchBlt :
					DrawDibStretchRecord(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSelectClipPath
				case EmfPlusRecordType.EmfSelectClipPath : 
					ApplyClipRegion(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetROP2
				case EmfPlusRecordType.EmfSetROP2 : 
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetPolyFillMode
				case EmfPlusRecordType.EmfSetPolyFillMode :
					SetPolyFillMode(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfAlphaBlend
				case EmfPlusRecordType.EmfAlphaBlend : 
					DrawImageRecord(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfGlsBoundedRecord
				case EmfPlusRecordType.EmfGlsBoundedRecord :
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetDIBitsToDevice
				case EmfPlusRecordType.EmfSetDIBitsToDevice :
					break;
					#endregion
					#region EmfPlusRecordType.EmfStrokePath 
				case EmfPlusRecordType.EmfStrokePath :
					PlayStrokePath(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetColorSpace
				case EmfPlusRecordType.EmfSetColorSpace :
					break;
					#endregion
					#region EmfPlusRecordType.EmfPlgBlt
				case EmfPlusRecordType.EmfPlgBlt :
					break;
					#endregion
					#region EmfPlusRecordType.EmfReserved069
				case EmfPlusRecordType.EmfReserved069 :
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetLayout
				case EmfPlusRecordType.EmfSetLayout :
					PlaySetLayout(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfCreateMonoBrush
				case EmfPlusRecordType.EmfCreateMonoBrush :
					break;
					#endregion

					#region EmfPlusRecordType.EmfMoveToEx
				case EmfPlusRecordType.EmfMoveToEx :
					ApplyMoveTo(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfLineTo
				case EmfPlusRecordType.EmfLineTo :
					DrawLineTo(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfFillRgn
				case EmfPlusRecordType.EmfFillRgn :
					FillRegionWithBrush(CopyToByteArray(data, dataSize), data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfFlattenPath
				case EmfPlusRecordType.EmfFlattenPath :
					FlattenPath(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSelectPalette
				case EmfPlusRecordType.EmfSelectPalette :
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetMapperFlags 
				case EmfPlusRecordType.EmfSetMapperFlags :
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetArcDirection
				case EmfPlusRecordType.EmfSetArcDirection :
					SetArcDirection(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetMiterLimit
				case EmfPlusRecordType.EmfSetMiterLimit :
					ApplyMiterLimit(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfBeginPath
				case EmfPlusRecordType.EmfBeginPath :
					BeginPathRecord(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfEndPath
				case EmfPlusRecordType.EmfEndPath :
					EndPathRecord(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetBkMode
				case EmfPlusRecordType.EmfSetBkMode :
					PlaySetBkMode(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfGlsRecord
				case EmfPlusRecordType.EmfGlsRecord :
					break;
					#endregion

					#region EmfPlusRecordType.EmfPolyBezierTo
				case EmfPlusRecordType.EmfPolyBezierTo :
					PlayPolyBezierTo16(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolygon
				case EmfPlusRecordType.EmfPolygon :
					PlayPolyPolygon16(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfAngleArc
				case EmfPlusRecordType.EmfAngleArc :
					PlayAngleArc(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolyDraw
				case EmfPlusRecordType.EmfPolyDraw : 
					PlayPathData(CopyToByteArray(data, dataSize), true);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolyPolygon16
				case EmfPlusRecordType.EmfPolyPolygon16 :
					PlayPolyPolygon(CopyToByteArray(data, dataSize), false);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolyPolyline16
				case EmfPlusRecordType.EmfPolyPolyline16 :
					PlayPolyPolygon(CopyToByteArray(data, dataSize), false);
					break;
					#endregion
					#region EmfPlusRecordType.EmfColorCorrectPalette
				case EmfPlusRecordType.EmfColorCorrectPalette :
					break;
					#endregion
					#region EmfPlusRecordType.EmfFrameRgn
				case EmfPlusRecordType.EmfFrameRgn :
					break;
					#endregion
					#region EmfPlusRecordType.EmfInvertRgn
				case EmfPlusRecordType.EmfInvertRgn :
					break;
					#endregion
					#region EmfPlusRecordType.EmfGdiComment
				case EmfPlusRecordType.EmfGdiComment :
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetBrushOrgEx
				case EmfPlusRecordType.EmfSetBrushOrgEx :
					break;
					#endregion
					#region EmfPlusRecordType.EmfFillPath
				case EmfPlusRecordType.EmfFillPath : 
					PlayFillPath(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfStrokeAndFillPath 
				case EmfPlusRecordType.EmfStrokeAndFillPath :
					PlayFillAndStrokePath(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfRestoreDC 
				case EmfPlusRecordType.EmfRestoreDC :
					RestoreState(CopyToByteArray(data, dataSize));
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetWorldTransform
				case EmfPlusRecordType.EmfSetWorldTransform :
					PlaySetWorldTransform(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfModifyWorldTransform
				case EmfPlusRecordType.EmfModifyWorldTransform : 
					ApplyWorldTransform(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSelectObject
				case EmfPlusRecordType.EmfSelectObject :
					SelectObjectRecord(CopyToByteArray(data, dataSize));
					break;
					#endregion
					#region EmfPlusRecordType.EmfCreatePen
				case EmfPlusRecordType.EmfCreatePen : 
					PlayCreatePen(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfCreateBrushIndirect 
				case EmfPlusRecordType.EmfCreateBrushIndirect : 
					CreateBrushObject(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfCreateDibPatternBrushPt
				case EmfPlusRecordType.EmfCreateDibPatternBrushPt : 
					DrawTextureBrushRecord(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfExtCreateFontIndirect
				case EmfPlusRecordType.EmfExtCreateFontIndirect : 
					SelectFontRecord(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfExtTextOutA
				case EmfPlusRecordType.EmfExtTextOutA : 
					DrawExtTextRecord(data, false);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolyline16
				case EmfPlusRecordType.EmfPolyline16 :
					PlayPolyline32(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetMapMode
				case EmfPlusRecordType.EmfSetMapMode :
					ApplyMapMode(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetTextColor
				case EmfPlusRecordType.EmfSetTextColor :
					PlaySetTextColor(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetBkColor
				case EmfPlusRecordType.EmfSetBkColor :
					PlaySetBkColor(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetTextAlign
				case EmfPlusRecordType.EmfSetTextAlign : 
					PlaySetTextAlign(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfExcludeClipRect
				case EmfPlusRecordType.EmfExcludeClipRect : 
					ClipRectangle(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfOffsetClipRgn
				case EmfPlusRecordType.EmfOffsetClipRgn : 
					SetViewportOrigin(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfIntersectClipRect
				case EmfPlusRecordType.EmfIntersectClipRect : 
					SetClipRectangle(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfScaleViewportExtEx
				case EmfPlusRecordType.EmfScaleViewportExtEx :
					ApplyViewportScale(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfScaleWindowExtEx
				case EmfPlusRecordType.EmfScaleWindowExtEx :
					ApplyWindowScale(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetColorAdjustment
				case EmfPlusRecordType.EmfSetColorAdjustment :
					break;
					#endregion
					#region EmfPlusRecordType.EmfDeleteColorSpace
				case EmfPlusRecordType.EmfDeleteColorSpace :
					break;
					#endregion
					#region EmfPlusRecordType.EmfSaveDC
				case EmfPlusRecordType.EmfSaveDC :
					SaveState(CopyToByteArray(data, dataSize));
					break;
					#endregion
					#region EmfPlusRecordType.EmfPixelFormat 
				case EmfPlusRecordType.EmfPixelFormat :
					break;
					#endregion
					#region EmfPlusRecordType.EmfDrawEscape 
				case EmfPlusRecordType.EmfDrawEscape :
					break;
					#endregion
					#region EmfPlusRecordType.EmfWidenPath
				case EmfPlusRecordType.EmfWidenPath : 
					WidenPath(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolyPolyline
				case EmfPlusRecordType.EmfPolyPolyline : 
					PlayPolyPolyline(CopyToByteArray(data, dataSize), true);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolyTextOutW
				case EmfPlusRecordType.EmfPolyTextOutW :
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetIcmProfileA
				case EmfPlusRecordType.EmfSetIcmProfileA :
					break;
					#endregion
					#region EmfPlusRecordType.EmfExtEscape
				case EmfPlusRecordType.EmfExtEscape : 
					break;
					#endregion
					#region EmfPlusRecordType.EmfForceUfiMapping
				case EmfPlusRecordType.EmfForceUfiMapping : 
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetIcmMode
				case EmfPlusRecordType.EmfSetIcmMode : 
					ApplyIcmMode(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfNamedEscpae
				case EmfPlusRecordType.EmfNamedEscpae : 
					break;
					#endregion
					#region EmfPlusRecordType.EmfStartDoc
				case EmfPlusRecordType.EmfStartDoc : 
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolyTextOutA
				case EmfPlusRecordType.EmfPolyTextOutA :
					break;
					#endregion
					#region EmfPlusRecordType.EmfSmallTextOut 
				case EmfPlusRecordType.EmfSmallTextOut :
					break;
					#endregion
					#region EmfPlusRecordType.EmfResizePalette
				case EmfPlusRecordType.EmfResizePalette :
					break;
					#endregion
					#region EmfPlusRecordType.EmfSetIcmProfileW
				case EmfPlusRecordType.EmfSetIcmProfileW :
					break;
					#endregion
					#region EmfPlusRecordType.EmfExtFloodFill
				case EmfPlusRecordType.EmfExtFloodFill :
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolyDraw16
				case EmfPlusRecordType.EmfPolyDraw16 :
					PlayPathData(CopyToByteArray(data, dataSize), false);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolyBezierTo16
				case EmfPlusRecordType.EmfPolyBezierTo16 :
					PlayPolyBezierTo32(data);
					break;
					#endregion
					#region EmfPlusRecordType.EmfPolylineTo16
				case EmfPlusRecordType.EmfPolylineTo16 :
					PlayPolylineTo32(data);
					break;
					#endregion
				default :
				break;
			}

			// Returning true tells GDI+ to continue with the next record; false would stop the
			// enumeration.
			return true;
		}
		catch (Exception)
		{
			// The exception is swallowed, and the method falls through to return true so
			// enumeration goes on.
			;
		}
		
		return true;
	} 

	#endregion
	
	/// <summary>
	/// Handles the header record: reads its bounds rectangle, prepares the native mapping mode and
	/// window origin, starts Owner capture and shifts the Owner transform so content off the origin
	/// is moved into view.
	/// </summary>
	void DrawMetafile(byte[] header)
	{
		int offset = 0;
		RectangleF iBounds = RectangleF.Empty;
		float xOffset;
		float yOffset;
		if(header == null)
			throw new ArgumentNullException(PdfNamedAction.b("􏋟", 18));

		// ReadNativeRect reads the bounds from the start of the header and advances offset past
		// them; offset is not used afterwards.
		iBounds= IntRectangle.ToRectangleF(ReadNativeRect(header, ref offset));

		// Anisotropic mode lets the window and viewport extent records that follow scale X and Y
		// independently.
		NativeGdi.SetMapMode(Gdi.Hdc, MM_ANISOTROPIC);
		
		PackedPoint prevWindowOrgEx = new PackedPoint();
		
		// The window origin is set to the integer part of the bounds' top-left corner; the
		// previous origin is returned in prevWindowOrgEx and not used further.
		NativeGdi.SetWindowOrgEx(Gdi.Hdc,(int) iBounds.X , (int)iBounds.Y, ref prevWindowOrgEx);
		// Capture starts before the translation below is appended, and FinishPlayback ends it when
		// the end-of-file record arrives.
		this.Owner.BeginCapture();

		PointF location = iBounds.Location;
		// Absolute values are taken, so a bounds origin of (-10, 5) gives offsets of 10 and 5, and
		// the translation below becomes (11, 6).
		xOffset = Math.Abs(location.X);
		yOffset = Math.Abs(location.Y);
		// A header whose bounds start exactly at (0, 0) adds no translation.
		if(location != PointF.Empty)
		{
			// The extra 1 on each axis is added to both offsets; the translation is appended after
			// the transform Owner already holds.
			this.Owner.TranslateTransform2(xOffset + 1, yOffset + 1,
				System.Drawing.Drawing2D.MatrixOrder.Append);
		}
	}
	/// <summary>
	/// Handles the end-of-file record by ending the Owner capture begun in DrawMetafile.
	/// </summary>
	void FinishPlayback()
	{
			Owner.EndCapture();
			return;
	}
	/// <summary>
	/// Handles a save record by saving three layers of state together: the native DC, the Owner
	/// surface and the Gdi wrapper.
	/// </summary>
	void SaveState(byte[] data)
	{
		if(data == null)
			throw new ArgumentNullException(PdfNamedAction.b("􏋟", 14));

		// The native save is made first so that RestoreDC on the same handle can return to it.
		NativeGdi.SaveDC(Gdi.Hdc);
		// Gdi.SavedState is a single slot, so a later save replaces the Owner state stored by an
		// earlier one.
		Gdi.SavedState = Owner.SaveState();
		Gdi.Save();
	}
	/// <summary>
	/// Handles a restore record, restoring the native DC, the Owner surface and the Gdi wrapper in
	/// the same order that SaveState saved them.
	/// </summary>
	void RestoreState(byte[] data)
	{
		if(data == null)
			throw new ArgumentNullException(PdfNamedAction.b("􏋟", 0));
		
		int depth;
		// The first four bytes of the record are read as the restore depth; a record shorter than
		// four bytes makes BitConverter throw, and PlayRecord catches that exception.
		depth = BitConverter.ToInt32(data, 0);
		
		// GDI treats a negative depth as relative to the current state, so -1 returns to the most
		// recent save.
		NativeGdi.RestoreDC(Gdi.Hdc, depth);
		// Owner is restored from the one saved slot whatever the depth, while the native DC and
		// Gdi receive the depth itself.
		this.Owner.RestoreState(Gdi.SavedState);
		Gdi.Restore(depth);
	}
	/// <summary>
	/// Handles a set-miter-limit record by applying the limit to the native DC and, when a pen is
	/// selected, to that pen.
	/// </summary>
	void ApplyMiterLimit(IntPtr iPtr)
	{
		System.Type type1 = typeof(MiterLimitRecord);
		MiterLimitRecord miterLimit = (MiterLimitRecord) ReadStructure(iPtr, type1);
		float oldLimit = 0f;
		// The previous limit comes back in oldLimit and is not used; the boolean result goes to
		// CheckLastError.
		bool flag1 = NativeGdi.SetMiterLimit(Gdi.Hdc, miterLimit.MiterLimit, out oldLimit);
		MetafileRenderContext.CheckLastError(flag1);
		// Without a selected pen only the native DC receives the new limit.
		if(this.Gdi.Pen != null)
		{
			// The limit is converted with LogicalToDeviceX before it is stored on the pen.
			this.Gdi.Pen.MiterLimit = this.LogicalToDeviceX((float)miterLimit.MiterLimit);
		}
	}
	/// <summary>
	/// Handles a modify-world-transform record by updating the stored rotation angle and then
	/// applying the record's matrix to the native DC.
	/// </summary>
	void ApplyWorldTransform(IntPtr iPtr)
	{
		System.Type type1 = typeof(MwtRecord);
		MwtRecord xformMatrix = (MwtRecord) ReadStructure(iPtr, type1);
		// The rotation angle is computed from the record's matrix before the native call is made,
		// so it is updated even when that call fails.
		this.rotationAngle = GetAngleDegrees(xformMatrix);
		// GDI applies world transforms only in advanced graphics mode, so that mode is ensured
		// before ModifyWorldTransform is called.
		this.EnsureAdvancedGraphicsMode();
		// Header holds the matrix and Data holds the combine mode, cast to int for the native
		// call.
		bool flag1 = NativeGdi.ModifyWorldTransform(Gdi.Hdc, ref xformMatrix.Header,
			(int)xformMatrix.Data);
		MetafileRenderContext.CheckLastError(flag1);
	}

}
