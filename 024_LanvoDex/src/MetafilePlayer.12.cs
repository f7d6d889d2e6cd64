/*
 * Replays EMF records onto a GDI device context. A GDI+ EnumerateMetafileProc delegate bound to
 * PlayRecord receives each record, and PlayRecord switches on the record type to pass either the
 * raw data pointer or a byte array from ReadMemory to a handler. The handlers shown here do three
 * jobs: set the window origin and a translation from the header, save and restore device context
 * state for SaveDC and RestoreDC records, and apply miter limit and world-transform changes. Each
 * of these changes goes both to the native DC through GdiNative and to the objects held by the
 * DrawingSurface in oph. The handlers reach the DC through GetDrawingSurface().abju(), so oph has
 * to be set before records arrive. Dispose2 releases oph and opk.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;

internal partial class MetafilePlayer : ByteSizes
{
    [global::System.Runtime.CompilerServices.SpecialName]
    public override System.Drawing.Imaging.MetafileType __n6b51d431df5d7f141cbececc() => opi;

    [global::System.Runtime.CompilerServices.SpecialName]
    private DrawingSurface GetDrawingSurface() => oph;

    [global::System.Runtime.CompilerServices.SpecialName]
    private GraphicsStateStack GetCurrentState() => ooy() as GraphicsStateStack;

    [global::System.Runtime.CompilerServices.SpecialName]
    private ImageRegionCollection GetSecondaryState() => ooz() as ImageRegionCollection;

    /// <summary>
    /// Creates a fresh GraphicsStateStack and ImageRegionCollection for each player, then a
    /// DrawingSurface of size sz, which the record handlers draw through.
    /// </summary>
    public MetafilePlayer(System.Drawing.Imaging.MetafileType typ, System.Drawing.SizeF sz) : base()
    {
        opi = typ;

        base.__n4a44dc15364204a80fe80e90(new GraphicsStateStack());
        opa(new ImageRegionCollection());
        
        oph = new DrawingSurface(sz);
    }

    /// <summary>
    /// Same setup as the public constructor except that opi is not assigned.
    /// </summary>
    internal MetafilePlayer(System.Drawing.SizeF sz) : base()
    {
        base.__n4a44dc15364204a80fe80e90(new GraphicsStateStack());
        opa(new ImageRegionCollection());

        oph = new DrawingSurface(sz);
    }

    /// <summary>
    /// Hands the GraphicsContext to the base constructor; this body creates no DrawingSurface, so
    /// oph stays unassigned here, and Dispose2's null checks cover that.
    /// </summary>
    internal MetafilePlayer(GraphicsContext a_0) : base(a_0)
    {

    }

    /// <summary>
    /// Runs the base cleanup first, then disposes oph and opk.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();

        if (oph != null)
        {
            oph.Dispose();
            // Nulling each field after disposal makes a repeated Dispose2 call skip objects
            // already released.
            oph = null;
        }
        if (opk != null)
        {
            opk.Dispose();
            opk = null;
        }
    }

    /// <summary>
    /// Builds a delegate bound to this instance's PlayRecord, so each enumerated record reaches the
    /// switch below.
    /// </summary>
    protected override System.Drawing.Graphics.EnumerateMetafileProc GetEnumerateMetafileProc() => 
        new System.Drawing.Graphics.EnumerateMetafileProc(this.PlayRecord);

    /// <summary>
    /// Follows the GDI+ EnumerateMetafileProc signature: a_0 is the record type, a_1 the flags, a_2
    /// the data size in bytes, a_3 a pointer to the record data, and a_4 the play callback; only
    /// a_0, a_2 and a_3 are read.
    /// </summary>
    internal bool PlayRecord(
        System.Drawing.Imaging.EmfPlusRecordType a_0,
        int a_1,
        int a_2,
        IntPtr a_3,
        System.Drawing.Imaging.PlayRecordCallback a_4)
    {
        try 
        {
            // Most handlers take the pointer a_3 directly; the cases that call ReadMemory(a_3,
            // a_2) pass a byte array instead. Several cases share one overloaded method and differ
            // only by a bool or extra argument. Record types not listed fall to default and are
            // skipped.
            switch (a_0)
            {
            case System.Drawing.Imaging.EmfPlusRecordType.EmfHeader:
                DrawMetafile(ReadMemory(a_3, a_2));
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier:
                oqm(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon:
                oqo(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline:
                oqp(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo:
                oqr(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyLineTo:
                oqt(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline:
                __n4fc82b26aecb47d2868c4efb(ReadMemory(a_3, a_2), true);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon:
                __n6b51d431df5d7f141cbececc(ReadMemory(a_3, a_2), true);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowExtEx:
                opy(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowOrgEx:
                opx(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportExtEx:
                oqa(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportOrgEx:
                opz(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfEof:
                FinishDrawing();
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPixelV:
                DrawLine(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMapMode:
                opw(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkMode:
                orb(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPolyFillMode:
                opv(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetStretchBltMode:
                SetStretchMode(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextAlign:
                orc(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextColor:
                ord(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkColor:
                ore(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfOffsetClipRgn:
                oqv(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfMoveToEx:
                oqe(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMetaRgn:
                ResetMetaRegion(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfExcludeClipRect:
                oqw(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfIntersectClipRect:
                oqx(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfScaleViewportExtEx:
                oqb(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfScaleWindowExtEx:
                oqc(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSaveDC:
                SaveDeviceState(ReadMemory(a_3, a_2));
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfRestoreDC:
                RestoreDeviceState(ReadMemory(a_3, a_2));
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWorldTransform:
                orf(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfModifyWorldTransform:
                ModifyWorldTransform(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectObject:
                __n4fc82b26aecb47d2868c4efb(ReadMemory(a_3, a_2));
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePen:
                org(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateBrushIndirect:
                opu(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfDeleteObject:
                __n4a44dc15364204a80fe80e90(ReadMemory(a_3, a_2));
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfAngleArc:
                orh(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfEllipse:
                ori(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfRectangle:
                orj(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfRoundRect:
                ork(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfRoundArc:
                // RoundArc and ArcTo go to the same overload, told apart by the bool.
                __n4fc82b26aecb47d2868c4efb(a_3, false);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfChord:
                orl(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPie:
                orm(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfLineTo:
                oqf(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfArcTo:
                __n4fc82b26aecb47d2868c4efb(a_3, true);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw:
                __n4a44dc15364204a80fe80e90(ReadMemory(a_3, a_2), true);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetArcDirection:
                oqy(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMiterLimit:
                SetMiterLimit(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfBeginPath:
                oqd(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfEndPath:
                oqg(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfCloseFigure:
                orn(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfFillPath:
                oro(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokeAndFillPath:
                orp(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokePath:
                orq(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfFlattenPath:
                oqz(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfWidenPath:
                ora(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectClipPath:
                oqi(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfAbortPath:
                oqh(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfFillRgn:
                // FillRgn, PaintRgn and ExtSelectClipRgn pass both the byte array and the original
                // pointer.
                __n6b51d431df5d7f141cbececc(ReadMemory(a_3, a_2), a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPaintRgn:
                __n4fc82b26aecb47d2868c4efb(ReadMemory(a_3, a_2), a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfExtSelectClipRgn:
                __n4a44dc15364204a80fe80e90(ReadMemory(a_3, a_2), a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfBitBlt:
                opl(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchBlt:
                opm(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfMaskBlt:
                opn(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchDIBits:
                orr(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreateFontIndirect:
                SelectFont(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutA:
                // The bool separates the ANSI record from the wide-character one that follows.
                DrawExtText(a_3, false);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutW:
                DrawExtText(a_3, true);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier16:
                oqn(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon16:
                oqj(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline16:
                oqq(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo16:
                oqs(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolylineTo16:
                oqu(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline16:
                __n6b51d431df5d7f141cbececc(ReadMemory(a_3, a_2), false);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon16:
                __n6b51d431df5d7f141cbececc(ReadMemory(a_3, a_2), false);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw16:
                __n4a44dc15364204a80fe80e90(ReadMemory(a_3, a_2), false);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                DrawBitmap(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreatePen:
                opt(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmMode:
                oqk(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfAlphaBlend:
                oql(a_3);
                break;
            case System.Drawing.Imaging.EmfPlusRecordType.EmfSetLayout:
                __n6b51d431df5d7f141cbececc(a_3);
                break;
            default:
                break;
            }
        }
        catch (System.Exception)
        {
        }

        // Any exception from a handler is caught above and dropped, and returning true asks GDI+
        // to continue with the next record.
        return true;
    }

    /// <summary>
    /// Handles the header record. It reads two rectangles from the start of the byte array and uses
    /// only the first as clipBox. It then puts the DC in map mode 8 and moves the window origin to
    /// clipBox's corner. It ends by applying a translation through oox() when that corner is not at
    /// zero.
    /// </summary>
    private void DrawMetafile(byte[] a_0)
    {
        PointF prevClipBoxLocation = System.Drawing.PointF.Empty;
        float waterMarkXOffset = 0f;
        float waterMarkYOffset = 0f;

        if (a_0 == null)
        {
            // The exception carries an empty parameter name; PlayRecord catches it like any other
            // handler failure.
            throw new ArgumentNullException("");
        }

        int pos = 0;

        // pos is passed by reference to each read, so the second read below starts wherever this
        // one left it.
        RectangleF clipBox = IntRect.amtj(ReadIntRect(a_0, ref pos));

        //Retrieve the Source Rectangle but ignore it
        IntRect.amtj(ReadIntRect(a_0, ref pos));

        //Set the mapmode to MM_ANISOTROPIC, other wise window ext and viewport ext setting will be ignored
        GdiNative.SetMapMode(this.GetDrawingSurface().abju(), 8);
        IntPoint prevWinOrg = new IntPoint();

        // With a clipBox at X = -20, Y = 5, logical point (-20, 5) is set as the window origin;
        // the fractional parts of X and Y are cut off by the int casts. prevWinOrg receives the
        // origin that was in place before.
        GdiNative.SetWindowOrgEx(this.GetDrawingSurface().abju(), (int)clipBox.X, (int)clipBox.Y, ref prevWinOrg);

        oox().vlk();

        prevClipBoxLocation = clipBox.Location;

        // Math.Abs makes the offsets sign-free, so a corner at (-20, 5) and one at (20, -5) give
        // the same offsets 20 and 5.
        waterMarkXOffset = Math.Abs(prevClipBoxLocation.X);
        waterMarkYOffset = Math.Abs(prevClipBoxLocation.Y);

        // At a corner of (-20, 5) this calls vkg(21, 6, Append). A corner of exactly (0, 0) adds
        // no translation at all.
        if (prevClipBoxLocation != PointF.Empty)
        {
            oox().vkg(waterMarkXOffset + 1f, waterMarkYOffset + 1f, MatrixOrder.Append);
        }
    }

    /// <summary>
    /// Runs on the end-of-file record, so oox().vll() is reached once the last record has been
    /// enumerated.
    /// </summary>
    private void FinishDrawing()
    {
        
        oox().vll();
    }
    
    /// <summary>
    /// The byte array is only checked for null and never read. The native SaveDC call comes first,
    /// then the value from oox().vli() is handed to the surface through abjw, and then abkn runs on
    /// the surface.
    /// </summary>
    private void SaveDeviceState(byte[] a_0)
    {
        if (a_0 == null)
        {
            throw new ArgumentNullException("");
        }

        GdiNative.SaveDC(
            this.GetDrawingSurface().abju());

        this.GetDrawingSurface().abjw(
            this.oox().vli());

        this.GetDrawingSurface().abkn();
    }
    
    /// <summary>
    /// Mirrors SaveDeviceState. It restores the native DC, passes the value from the surface's abjv
    /// to oox().vkg, and then stores the restore argument through abjw.
    /// </summary>
    private void RestoreDeviceState(byte[] a_0)
    {
        if (a_0 == null)
        {
            throw new ArgumentNullException("");
        }

        // The first four bytes of the record data are read as the RestoreDC argument in machine
        // byte order; under Win32 rules, -1 restores the most recently saved state. Data shorter
        // than four bytes makes BitConverter throw, and PlayRecord swallows that.
        int v1 = BitConverter.ToInt32(a_0, 0);
        GdiNative.RestoreDC(
            this.GetDrawingSurface().abju(), v1);

        // abjv is read before abjw is given v1, so vkg receives the value that was in place before
        // this restore.
        oox().vkg(this.GetDrawingSurface().abjv());
        this.GetDrawingSurface().abjw(v1);
    }
    
    private void SetMiterLimit(IntPtr a_0)
    {
        var v1 = typeof(MiterLimitRecord);
        // The record data at a_0 is read as a MiterLimitRecord, and its amro value is the new
        // limit in logical units.
        var v2 = (MiterLimitRecord)this.ReadStructure(a_0, v1);
        bool v3 = GdiNative.SetMiterLimit(this.GetDrawingSurface().abju(),
            v2.amro, out _);
        // The bool returned by the native SetMiterLimit is handed to
        // ByteSizes.__n4a44dc15364204a80fe80e90.
        ByteSizes.__n4a44dc15364204a80fe80e90(v3);
        if (this.GetDrawingSurface().abjz() != null)
        {
            // The same limit is converted with LogicalToDeviceX before it is stored, so abjz()
            // keeps device units while the DC keeps logical ones. The update is skipped when
            // abjz() returns null.
            this.GetDrawingSurface().abjz().MiterLimit = this.LogicalToDeviceX(v2.amro);
        }
    }
    
    private void ModifyWorldTransform(IntPtr a_0)
    {
        // amrp is passed by ref as the transform and amrq, cast to int, as the combine mode of the
        // native call below.
        RotationInfo a4344 = (RotationInfo)ReadStructure(a_0, typeof(RotationInfo));

        // opj is computed from the record before the DC transform changes.
        opj = ComputeArcAngle(a4344);

        // GDI only accepts ModifyWorldTransform on a DC in GM_ADVANCED mode, so this call comes
        // before the native transform change.
        EnableAdvancedGraphics();

        bool v3 = GdiNative.ModifyWorldTransform(this.GetDrawingSurface().abju(),
            ref a4344.amrp, (int)a4344.amrq);
        // The native result goes to the same ByteSizes helper as in SetMiterLimit.
        ByteSizes.__n4a44dc15364204a80fe80e90(v3);
    }
}
