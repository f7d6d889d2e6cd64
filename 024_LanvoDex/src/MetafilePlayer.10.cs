/*
 * Replays EMF records onto an offscreen GDI surface, one record per callback from
 * Graphics.EnumerateMetafile, and keeps some managed drawing state in step with the native device
 * context. PlayRecord is the entry point: it switches on the record type and passes the record to
 * a handler. Most handlers take the raw data pointer, but some first get a managed byte copy made
 * by CopyBitmapBytes from the record's data size. The constructors set up the resource table, the
 * region collection and the surface before any record is played, and DisposeResources releases the
 * surface and the scratch resource afterwards. The save and restore handlers pair each native
 * SaveDC/RestoreDC call with values kept on the surface, so the managed transform follows the
 * native state.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

internal partial class MetafilePlayer : MetafilePlayerBase
{
    /// <summary>
    /// Returns the type stored by the public constructor; the other two constructors shown here
    /// never assign it.
    /// </summary>
    [SpecialName]
    public override MetafileType GetMetafileType()
    {
        return metafileType;
    }

    [SpecialName]
    private OffscreenSurface GetDeviceContext()
    {
        return deviceContext;
    }

    /// <summary>
    /// Uses 'as', so this yields null instead of throwing when the stored table is not a
    /// ResourceTable2.
    /// </summary>
    [SpecialName]
    private ResourceTable2 GetResourceTable()
    {
        return ouu() as ResourceTable2;
    }

    /// <summary>
    /// Like the resource table getter, this returns null when the stored collection has a different
    /// type.
    /// </summary>
    [SpecialName]
    private ImageRegionCollection GetPathTable()
    {
        return ouv() as ImageRegionCollection;
    }

    /// <summary>
    /// Setup order is resource table through the base, then region collection, then a surface sized
    /// from A_1; the handlers later read all three.
    /// </summary>
    public MetafilePlayer(MetafileType A_0, SizeF A_1)
    {
        metafileType = A_0;
        base.__n4a44dc15364204a80fe80e90(new ResourceTable2());
        ouw(new ImageRegionCollection());
        deviceContext = new OffscreenSurface(A_1);
    }

    /// <summary>
    /// Same setup as the public constructor, except that metafileType keeps its default value.
    /// </summary>
    internal MetafilePlayer(SizeF A_0)
    {
        base.__n4a44dc15364204a80fe80e90(new ResourceTable2());
        ouw(new ImageRegionCollection());
        deviceContext = new OffscreenSurface(A_0);
    }

    /// <summary>
    /// All setup is passed to the base constructor with the canvas; this constructor assigns no
    /// fields itself.
    /// </summary>
    internal MetafilePlayer(MetafileCanvas A_0)
        : base(A_0)
    {
    }

    /// <summary>
    /// Base resources are released first, then each owned disposable; setting the fields to null
    /// makes a repeated call skip them.
    /// </summary>
    public override void DisposeResources()
    {
        base.DisposeResources();
        if (deviceContext != null)
        {
            deviceContext.Dispose();
            deviceContext = null;
        }
        if (scratchResource != null)
        {
            scratchResource.Dispose();
            scratchResource = null;
        }
    }

    /// <summary>
    /// Graphics.EnumerateMetafile calls this delegate once for each record, so every record goes
    /// through PlayRecord.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return PlayRecord;
    }

    /// <summary>
    /// A_0 is the record type, A_2 the data size in bytes and A_3 the data pointer; A_1 and A_4 are
    /// not read here.
    /// </summary>
    internal bool PlayRecord(EmfPlusRecordType A_0, int A_1, int A_2, nint A_3, PlayRecordCallback A_4)
    {
        // Any exception from a handler is caught and discarded, so one record that fails to play
        // does not stop the records after it.
        try
        {
            switch (A_0)
            {
                case EmfPlusRecordType.EmfHeader:
                    ApplyDibRecord(CopyBitmapBytes(A_3, A_2));
                    break;
                case EmfPlusRecordType.EmfPolyBezier:
                    PlayPolyBezier(A_3);
                    break;
                case EmfPlusRecordType.EmfPolygon:
                    PlayPolygon(A_3);
                    break;
                case EmfPlusRecordType.EmfPolyline:
                    PlayPolyline(A_3);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo:
                    PlayPolyBezierTo(A_3);
                    break;
                case EmfPlusRecordType.EmfPolyLineTo:
                    PlayPolylineTo(A_3);
                    break;
                // The boolean is true for the 32-bit poly-point records and false for the 16-bit
                // forms handled further down.
                case EmfPlusRecordType.EmfPolyPolyline:
                    PlayPolyPolyline(CopyBitmapBytes(A_3, A_2), true);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon:
                    PlayPolyPolygon(CopyBitmapBytes(A_3, A_2), true);
                    break;
                case EmfPlusRecordType.EmfSetWindowExtEx:
                    SetWindowExt(A_3);
                    break;
                case EmfPlusRecordType.EmfSetWindowOrgEx:
                    SetWindowOrg(A_3);
                    break;
                case EmfPlusRecordType.EmfSetViewportExtEx:
                    SetViewportExt(A_3);
                    break;
                case EmfPlusRecordType.EmfSetViewportOrgEx:
                    SetViewportOrg(A_3);
                    break;
                case EmfPlusRecordType.EmfEof:
                    FlushRecords();
                    break;
                case EmfPlusRecordType.EmfSetPixelV:
                    PlayCreatePen(A_3);
                    break;
                case EmfPlusRecordType.EmfSetMapMode:
                    SetMapMode(A_3);
                    break;
                case EmfPlusRecordType.EmfSetBkMode:
                    PlaySetBkMode(A_3);
                    break;
                case EmfPlusRecordType.EmfSetPolyFillMode:
                    SetPolyFillMode(A_3);
                    break;
                case EmfPlusRecordType.EmfSetStretchBltMode:
                    PlaySetStretchMode(A_3);
                    break;
                case EmfPlusRecordType.EmfSetTextAlign:
                    PlaySetTextAlign(A_3);
                    break;
                case EmfPlusRecordType.EmfSetTextColor:
                    PlaySetTextColor(A_3);
                    break;
                case EmfPlusRecordType.EmfSetBkColor:
                    PlaySetBkColor(A_3);
                    break;
                case EmfPlusRecordType.EmfOffsetClipRgn:
                    PlayOffsetClipRgn(A_3);
                    break;
                case EmfPlusRecordType.EmfMoveToEx:
                    MoveTo(A_3);
                    break;
                case EmfPlusRecordType.EmfSetMetaRgn:
                    PlaySetMetaRgn(A_3);
                    break;
                case EmfPlusRecordType.EmfExcludeClipRect:
                    PlayExcludeClipRect(A_3);
                    break;
                case EmfPlusRecordType.EmfIntersectClipRect:
                    PlayIntersectClipRect(A_3);
                    break;
                case EmfPlusRecordType.EmfScaleViewportExtEx:
                    ScaleViewportExt(A_3);
                    break;
                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    ScaleWindowExt(A_3);
                    break;
                case EmfPlusRecordType.EmfSaveDC:
                    SaveDeviceState(CopyBitmapBytes(A_3, A_2));
                    break;
                case EmfPlusRecordType.EmfRestoreDC:
                    RestoreDeviceState(CopyBitmapBytes(A_3, A_2));
                    break;
                case EmfPlusRecordType.EmfSetWorldTransform:
                    PlaySetWorldTransform(A_3);
                    break;
                case EmfPlusRecordType.EmfModifyWorldTransform:
                    PlayModifyWorldTransform(A_3);
                    break;
                case EmfPlusRecordType.EmfSelectObject:
                    SelectObjectByIndex(CopyBitmapBytes(A_3, A_2));
                    break;
                case EmfPlusRecordType.EmfCreatePen:
                    PlayCreatePenIndirect(A_3);
                    break;
                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    ApplyBrush(A_3);
                    break;
                case EmfPlusRecordType.EmfDeleteObject:
                    DeleteObjectByIndex(CopyBitmapBytes(A_3, A_2));
                    break;
                case EmfPlusRecordType.EmfAngleArc:
                    PlayAngleArc(A_3);
                    break;
                case EmfPlusRecordType.EmfEllipse:
                    PlayEllipse(A_3);
                    break;
                case EmfPlusRecordType.EmfRectangle:
                    PlayRectangle(A_3);
                    break;
                case EmfPlusRecordType.EmfRoundRect:
                    PlayRoundRect(A_3);
                    break;
                // PlayArc gets true only for ArcTo, so the same routine serves both arc records.
                case EmfPlusRecordType.EmfRoundArc:
                    PlayArc(A_3, false);
                    break;
                case EmfPlusRecordType.EmfChord:
                    PlayChord(A_3);
                    break;
                case EmfPlusRecordType.EmfPie:
                    PlayPie(A_3);
                    break;
                case EmfPlusRecordType.EmfLineTo:
                    LineTo(A_3);
                    break;
                case EmfPlusRecordType.EmfArcTo:
                    PlayArc(A_3, true);
                    break;
                case EmfPlusRecordType.EmfPolyDraw:
                    PlayPolyDraw(CopyBitmapBytes(A_3, A_2), true);
                    break;
                case EmfPlusRecordType.EmfSetArcDirection:
                    PlaySetArcDirection(A_3);
                    break;
                case EmfPlusRecordType.EmfSetMiterLimit:
                    PlaySetMiterLimit(A_3);
                    break;
                case EmfPlusRecordType.EmfBeginPath:
                    BeginPath(A_3);
                    break;
                case EmfPlusRecordType.EmfEndPath:
                    EndPath(A_3);
                    break;
                case EmfPlusRecordType.EmfCloseFigure:
                    PlayCloseFigure(A_3);
                    break;
                case EmfPlusRecordType.EmfFillPath:
                    PlayFillPath(A_3);
                    break;
                case EmfPlusRecordType.EmfStrokeAndFillPath:
                    PlayStrokeAndFillPath(A_3);
                    break;
                case EmfPlusRecordType.EmfStrokePath:
                    PlayDrawPath(A_3);
                    break;
                case EmfPlusRecordType.EmfFlattenPath:
                    PlayFlattenPath(A_3);
                    break;
                case EmfPlusRecordType.EmfWidenPath:
                    PlayWidenPath(A_3);
                    break;
                case EmfPlusRecordType.EmfSelectClipPath:
                    SelectClipPath(A_3);
                    break;
                case EmfPlusRecordType.EmfAbortPath:
                    AbortPath(A_3);
                    break;
                // Region records get both the managed copy and the original pointer.
                case EmfPlusRecordType.EmfFillRgn:
                    PlayFillRgn(CopyBitmapBytes(A_3, A_2), A_3);
                    break;
                case EmfPlusRecordType.EmfPaintRgn:
                    PlayPaintRgn(CopyBitmapBytes(A_3, A_2), A_3);
                    break;
                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    PlayExtSelectClipRgn(CopyBitmapBytes(A_3, A_2), A_3);
                    break;
                case EmfPlusRecordType.EmfBitBlt:
                    PlayPatBlt(A_3);
                    break;
                case EmfPlusRecordType.EmfStretchBlt:
                    PlayMaskBlt(A_3);
                    break;
                case EmfPlusRecordType.EmfMaskBlt:
                    PlayDrawImage(A_3);
                    break;
                case EmfPlusRecordType.EmfStretchDIBits:
                    PlayBitBlt(A_3);
                    break;
                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    PlayCreateFont(A_3);
                    break;
                // The flag selects the text encoding: false for the ANSI record, true for the
                // wide-character record.
                case EmfPlusRecordType.EmfExtTextOutA:
                    PlayDrawString(A_3, false);
                    break;
                case EmfPlusRecordType.EmfExtTextOutW:
                    PlayDrawString(A_3, true);
                    break;
                case EmfPlusRecordType.EmfPolyBezier16:
                    PlayPolyBezier16(A_3);
                    break;
                case EmfPlusRecordType.EmfPolygon16:
                    PaintPolygon(A_3);
                    break;
                case EmfPlusRecordType.EmfPolyline16:
                    PlayPolyline16(A_3);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo16:
                    PlayPolyBezierTo16(A_3);
                    break;
                case EmfPlusRecordType.EmfPolylineTo16:
                    PlayPolylineTo16(A_3);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline16:
                    PlayPolyPolygon(CopyBitmapBytes(A_3, A_2), false);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon16:
                    PlayPolyPolygon(CopyBitmapBytes(A_3, A_2), false);
                    break;
                case EmfPlusRecordType.EmfPolyDraw16:
                    PlayPolyDraw(CopyBitmapBytes(A_3, A_2), false);
                    break;
                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    PlayCreateBrush(A_3);
                    break;
                case EmfPlusRecordType.EmfExtCreatePen:
                    ApplyPen(A_3);
                    break;
                case EmfPlusRecordType.EmfSetIcmMode:
                    SetIcmMode(A_3);
                    break;
                case EmfPlusRecordType.EmfAlphaBlend:
                    PlayAlphaBlend(A_3);
                    break;
                case EmfPlusRecordType.EmfSetLayout:
                    PlaySetLayout(A_3);
                    break;
                // Record types without a case are skipped without any effect.
                default:
                    break;
            }
        }
        catch (Exception)
        {
        }
        // Always true, so enumeration continues even after a handler has thrown.
        return true;
    }

    /// <summary>
    /// Reads two rectangles one after another from the buffer, with offset moving forward past each
    /// one. Only the first is used: it sets the window origin and, when its location is not (0,0),
    /// a shift by the absolute location plus one. Example: location (-20.5, 10) sets the window
    /// origin to (-20, 10), because the int cast truncates toward zero, and calls wbg(21.5, 11).
    /// </summary>
    private void ApplyDibRecord(byte[] A_0)
    {
        int a = 11;
        if (A_0 != null)
        {
            PointF pointF;
            int offset = 0;
            RectangleF rectangleF = RectangleConverter.aoyq(ReadRectangle(A_0, ref offset));
            // The second rectangle is read only to move offset forward; its value is discarded.
            RectangleConverter.aoyq(ReadRectangle(A_0, ref offset));
            Gdi32.SetMapMode(GetDeviceContext().acnj(), 8);
            NativePoint previousOrigin = default(NativePoint);
            // The previous origin returned by GDI is not used afterwards.
            Gdi32.SetWindowOrgEx(GetDeviceContext().acnj(), (int)rectangleF.X, (int)rectangleF.Y, ref previousOrigin);
            ous().wck();
            pointF = rectangleF.Location;
            float num = Math.Abs(pointF.X);
            float num2 = Math.Abs(pointF.Y);
            // At the (0,0) location the extra shift is skipped, so wck() is the only change to the
            // managed state.
            if (pointF != PointF.Empty)
            {
                ous().wbg(num + 1f, num2 + 1f, MatrixOrder.Append);
            }
        }
        else
        {
            // A null buffer throws ArgumentNullException; PlayRecord catches it, so the header
            // record then has no effect.
            throw new ArgumentNullException(PdfNamedAction.b("", a));
        }
    }

    /// <summary>
    /// Called for the end-of-file record, after all drawing records have been played.
    /// </summary>
    private void FlushRecords()
    {
        ous().wcl();
    }

    /// <summary>
    /// The buffer is only checked for null; its contents are never read here.
    /// </summary>
    private void SaveDeviceState(byte[] A_0)
    {
        int a = 14;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", a));
        }
        // The native state is pushed first, and then the surface stores the value from
        // ous().wci(), so a later restore can bring back the managed side as well.
        Gdi32.SaveDC(GetDeviceContext().acnj());
        GetDeviceContext().acnl(ous().wci());
        GetDeviceContext().acoc();
    }

    private void RestoreDeviceState(byte[] A_0)
    {
        int a;
        int b = 3;
        if (A_0 != null)
        {
            // The first four bytes give the level passed to RestoreDC; a buffer shorter than four
            // bytes makes ToInt32 throw, and PlayRecord catches that. RestoreDC treats a negative
            // value as relative to the current state, for example -1 for the most recent save.
            a = BitConverter.ToInt32(A_0, 0);
            Gdi32.RestoreDC(GetDeviceContext().acnj(), a);
        }
        else
        {
            throw new ArgumentNullException(PdfNamedAction.b("", b));
        }
        // acnk() is read before acnl(a) overwrites the stored value, so the managed side gets back
        // what the earlier save kept; swapping the two lines would apply the new level instead.
        ous().wbg(GetDeviceContext().acnk());
        GetDeviceContext().acnl(a);
    }

    /// <summary>
    /// Applies the miter limit to the native context and, when the surface has an active pen, to
    /// that pen as well.
    /// </summary>
    private void PlaySetMiterLimit(nint A_0)
    {
        Type typeFromHandle = typeof(MiterLimitData);
        MiterLimitData data = (MiterLimitData)ReadStructure(A_0, typeFromHandle);
        float previousLimit;
        bool a = Gdi32.SetMiterLimit(GetDeviceContext().acnj(), data.aowv, out previousLimit);
        // The GDI success flag goes to the base class; the managed pen update below runs whatever
        // that flag is.
        MetafilePlayerBase.__n4a44dc15364204a80fe80e90(a);
        if (GetDeviceContext().acno() != null)
        {
            // The record's limit is scaled with ScaleLength before it is given to the managed pen,
            // so it matches the current mapping.
            GetDeviceContext().acno().MiterLimit = ScaleLength((float)data.aowv);
        }
    }

    /// <summary>
    /// Reads the transform record, updates the stored tilt angle and applies it on the managed
    /// side, then applies the record's matrix and mode to the native context.
    /// </summary>
    private void PlayModifyWorldTransform(nint A_0)
    {
        Type typeFromHandle = typeof(TiltState);
        TiltState tilt = (TiltState)ReadStructure(A_0, typeFromHandle);
        // tiltAngle must be updated before ApplyTilt, which runs next; the native call comes after
        // both.
        tiltAngle = ComputeTiltAngle(tilt);
        ApplyTilt();
        // The matrix field is passed by reference as GDI expects, and the mode field is cast to
        // int for the native call.
        bool a = Gdi32.ModifyWorldTransform(GetDeviceContext().acnj(), ref tilt.aoww, (int)tilt.aowx);
        MetafilePlayerBase.__n4a44dc15364204a80fe80e90(a);
    }
}
