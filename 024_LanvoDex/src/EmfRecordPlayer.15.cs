/*
 * Replays enhanced-metafile records onto a GDI device context held in a GraphicsBuffer and onto a
 * managed drawing context obtained from GetContext. GDI+ metafile enumeration calls PlayEmfRecord
 * once per record through the delegate built by CreateEnumerateProc, and its switch hands each
 * record type either the raw record pointer or a byte copy made by ReadRecordData. The header
 * record resets the transform and places the window origin, SaveDC and RestoreDC keep the GDI save
 * stack and a transform stack in the buffer in step, and the end-of-file record flushes the
 * context. The device state and handle table are stored through the base class as plain objects
 * and read back by cast.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class EmfRecordPlayer : EmfRecordBase
{
    /// <summary>
    /// Returns the value stored by the public constructor; the other two constructors shown here do
    /// not assign metafileType.
    /// </summary>
    public override System.Drawing.Imaging.MetafileType GetMetafileType()
    {
        return metafileType;
    }

    private GraphicsBuffer GetGraphicsBuffer()
    {
        return graphicsBuffer;
    }

    /// <summary>
    /// The base class keeps the state as an object, and the cast with as yields null instead of
    /// throwing when the stored object is not a DeviceState.
    /// </summary>
    private DeviceState GetDeviceState()
    {
        return GetStateObject() as DeviceState;
    }

    /// <summary>
    /// Same pattern as GetDeviceState: the as cast returns null, not an exception, if the handle
    /// object is of another type.
    /// </summary>
    private HandleTable GetHandleTable()
    {
        return GetHandleObject() as HandleTable;
    }

    /// <summary>
    /// Sets up the three pieces most handlers rely on: a fresh DeviceState and HandleTable
    /// registered with the base class, and a GraphicsBuffer sized to the given drawing size.
    /// </summary>
    public EmfRecordPlayer(System.Drawing.Imaging.MetafileType type, System.Drawing.SizeF size)
    {
        metafileType = type;
        base.SetStateObject((object)new DeviceState());
        SetHandleObject((object)new HandleTable());
        graphicsBuffer = new GraphicsBuffer(size);
    }

    /// <summary>
    /// Builds the same state, table and buffer as the public constructor but leaves metafileType
    /// unassigned, so GetMetafileType returns whatever the field already holds.
    /// </summary>
    internal EmfRecordPlayer(System.Drawing.SizeF size)
    {
        base.SetStateObject((object)new DeviceState());
        SetHandleObject((object)new HandleTable());
        graphicsBuffer = new GraphicsBuffer(size);
    }

    /// <summary>
    /// Passes the source to the base class and creates no DeviceState, HandleTable or
    /// GraphicsBuffer here, so handlers that reach GetGraphicsBuffer rely on graphicsBuffer being
    /// set some other way.
    /// </summary>
    internal EmfRecordPlayer(ContextSource source)
        : base(source)
    {
    }

    /// <summary>
    /// Disposes the base class first, then the buffer, then ownedResource.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();

        if (graphicsBuffer != null)
        {
            graphicsBuffer.Dispose();
            // Clearing the field after disposal makes a second Dispose call skip the buffer
            // instead of disposing it twice.
            graphicsBuffer = null;
        }

        if (ownedResource != null)
        {
            // ownedResource is disposed only when set, and nulled for the same repeat-call reason
            // as the buffer.
            ownedResource.Dispose();
            ownedResource = null;
        }
    }

    /// <summary>
    /// Graphics.EnumerateMetafile invokes the returned delegate for every record, so PlayEmfRecord
    /// is the single entry point for record playback.
    /// </summary>
    protected override System.Drawing.Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new System.Drawing.Graphics.EnumerateMetafileProc(PlayEmfRecord);
    }

    /// <summary>
    /// Dispatches one record by its type; data points at the record parameters and dataSize gives
    /// their length, which ReadRecordData uses when a handler needs a managed byte copy instead of
    /// the pointer.
    /// </summary>
    internal bool PlayEmfRecord(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, System.IntPtr data, System.Drawing.Imaging.PlayRecordCallback callbackData)
    {
        // Any exception thrown by a handler is caught and discarded, so one record that fails to
        // play does not stop enumeration of the records after it.
        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    {
                        // The header is copied to bytes because ApplyBoundsFromRecord parses it by
                        // offset rather than as a single structure.
                        ApplyBoundsFromRecord(ReadRecordData(data, dataSize));
                    }
                    break;

                case EmfPlusRecordType.EmfPolyBezier:
                    {
                        AppendBeziers(data);
                    }
                    break;

                case EmfPlusRecordType.EmfPolygon:
                    {
                        FillPolygonPath(data);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyline:
                    {
                        AppendLines(data);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyBezierTo:
                    {
                        AppendPolyBezier(data);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyLineTo:
                    {
                        AppendPolyline(data);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyPolyline:
                    {
                        // The 32-bit poly-polyline, poly-polygon and poly-draw cases pass true as
                        // the second argument, while their 16-bit counterparts further down pass
                        // false.
                        ReadPathSegments(ReadRecordData(data, dataSize), true);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyPolygon:
                    {
                        AppendPolyPolygon(ReadRecordData(data, dataSize), true);
                    }
                    break;

                case EmfPlusRecordType.EmfSetWindowExtEx:
                    {
                        PlaySetWindowExt(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSetWindowOrgEx:
                    {
                        PlaySetWindowOrg(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSetViewportExtEx:
                    {
                        PlaySetViewportExt(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSetViewportOrgEx:
                    {
                        PlaySetViewportOrg(data);
                    }
                    break;

                case EmfPlusRecordType.EmfEof:
                    {
                        // End of file is the only point where the drawing context is flushed.
                        FinishPlayback();
                    }
                    break;

                case EmfPlusRecordType.EmfSetPixelV:
                    {
                        PlayDrawLine(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSetMapMode:
                    {
                        PlaySetMapMode(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSetBkMode:
                    {
                        PlaySetBackgroundMode(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSetPolyFillMode:
                    {
                        PlaySetPolyFillMode(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSetStretchBltMode:
                    {
                        PlaySetStretchMode(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSetTextAlign:
                    {
                        PlaySetTextAlign(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSetTextColor:
                    {
                        PlaySetTextColor(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSetBkColor:
                    {
                        PlaySetBackgroundColor(data);
                    }
                    break;

                case EmfPlusRecordType.EmfOffsetClipRgn:
                    {
                        DrawPointOffset(data);
                    }
                    break;

                case EmfPlusRecordType.EmfMoveToEx:
                    {
                        PlayMoveTo(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSetMetaRgn:
                    {
                        PlaySetMetaRegion(data);
                    }
                    break;

                case EmfPlusRecordType.EmfExcludeClipRect:
                    {
                        DrawTruncatedRectangle(data);
                    }
                    break;

                case EmfPlusRecordType.EmfIntersectClipRect:
                    {
                        FillAndOutlineRectangle(data);
                    }
                    break;

                case EmfPlusRecordType.EmfScaleViewportExtEx:
                    {
                        PlayScaleViewportExt(data);
                    }
                    break;

                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    {
                        PlayScaleWindowExt(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSaveDC:
                    {
                        // SaveDC and RestoreDC receive byte copies; SaveState only null-checks its
                        // copy, while RestoreState reads the saved level from it.
                        SaveState(ReadRecordData(data, dataSize));
                    }
                    break;

                case EmfPlusRecordType.EmfRestoreDC:
                    {
                        RestoreState(ReadRecordData(data, dataSize));
                    }
                    break;

                case EmfPlusRecordType.EmfSetWorldTransform:
                    {
                        PlaySetWorldTransform(data);
                    }
                    break;

                case EmfPlusRecordType.EmfModifyWorldTransform:
                    {
                        ModifyWorldTransformRecord(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSelectObject:
                    {
                        PlaySelectObject(ReadRecordData(data, dataSize));
                    }
                    break;

                case EmfPlusRecordType.EmfCreatePen:
                    {
                        PlayCreatePen(data);
                    }
                    break;

                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    {
                        PlayCreateBrushIndirect(data);
                    }
                    break;

                case EmfPlusRecordType.EmfDeleteObject:
                    {
                        PlayDeleteObject(ReadRecordData(data, dataSize));
                    }
                    break;

                case EmfPlusRecordType.EmfAngleArc:
                    {
                        PlayAngleArc(data);
                    }
                    break;

                case EmfPlusRecordType.EmfEllipse:
                    {
                        PlayEllipse(data);
                    }
                    break;

                case EmfPlusRecordType.EmfRectangle:
                    {
                        PlayRectangle(data);
                    }
                    break;

                case EmfPlusRecordType.EmfRoundRect:
                    {
                        PlayRoundRect(data);
                    }
                    break;

                case EmfPlusRecordType.EmfRoundArc:
                    {
                        // Round-arc records and arc-to records share PlayArc; only the arc-to case
                        // passes true.
                        PlayArc(data, false);
                    }
                    break;

                case EmfPlusRecordType.EmfChord:
                    {
                        PlayChord(data);
                    }
                    break;

                case EmfPlusRecordType.EmfPie:
                    {
                        PlayPie(data);
                    }
                    break;

                case EmfPlusRecordType.EmfLineTo:
                    {
                        PlayLineTo(data);
                    }
                    break;

                case EmfPlusRecordType.EmfArcTo:
                    {
                        PlayArc(data, true);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyDraw:
                    {
                        PlayPolyDraw(ReadRecordData(data, dataSize), true);
                    }
                    break;

                case EmfPlusRecordType.EmfSetArcDirection:
                    {
                        SetAngleDirection(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSetMiterLimit:
                    {
                        SetMiterLimitRecord(data);
                    }
                    break;

                case EmfPlusRecordType.EmfBeginPath:
                    {
                        PlayBeginPath(data);
                    }
                    break;

                case EmfPlusRecordType.EmfEndPath:
                    {
                        PlayEndPath(data);
                    }
                    break;

                case EmfPlusRecordType.EmfCloseFigure:
                    {
                        PlayCloseFigure(data);
                    }
                    break;

                case EmfPlusRecordType.EmfFillPath:
                    {
                        PlayFillPath(data);
                    }
                    break;

                case EmfPlusRecordType.EmfStrokeAndFillPath:
                    {
                        PlayStrokeAndFillPath(data);
                    }
                    break;

                case EmfPlusRecordType.EmfStrokePath:
                    {
                        PlayStrokePath(data);
                    }
                    break;

                case EmfPlusRecordType.EmfFlattenPath:
                    {
                        FlattenPath(data);
                    }
                    break;

                case EmfPlusRecordType.EmfWidenPath:
                    {
                        WidenPath(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSelectClipPath:
                    {
                        PlaySelectClipPath(data);
                    }
                    break;

                case EmfPlusRecordType.EmfAbortPath:
                    {
                        PlayAbortPath(data);
                    }
                    break;

                case EmfPlusRecordType.EmfFillRgn:
                    {
                        // The region fill and select-clip handlers receive both the byte copy and
                        // the original pointer.
                        FillRegionFromData(ReadRecordData(data, dataSize), data);
                    }
                    break;

                case EmfPlusRecordType.EmfPaintRgn:
                    {
                        FillRegionFromSegments(ReadRecordData(data, dataSize), data);
                    }
                    break;

                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    {
                        PlaySelectClipRegion(ReadRecordData(data, dataSize), data);
                    }
                    break;

                case EmfPlusRecordType.EmfBitBlt:
                    {
                        PlayStretchBlt(data);
                    }
                    break;

                case EmfPlusRecordType.EmfStretchBlt:
                    {
                        PlayMaskedBlt(data);
                    }
                    break;

                case EmfPlusRecordType.EmfMaskBlt:
                    {
                        PlayDrawImage(data);
                    }
                    break;

                case EmfPlusRecordType.EmfStretchDIBits:
                    {
                        PlayBitBlt(data);
                    }
                    break;

                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    {
                        PlaySelectFont(data);
                    }
                    break;

                case EmfPlusRecordType.EmfExtTextOutA:
                    {
                        // The ANSI and wide text-out records share one handler, told apart by the
                        // boolean: false for the A record, true for the W record.
                        PlayExtTextOut(data, false);
                    }
                    break;

                case EmfPlusRecordType.EmfExtTextOutW:
                    {
                        PlayExtTextOut(data, true);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyBezier16:
                    {
                        AppendBezierPoints(data);
                    }
                    break;

                case EmfPlusRecordType.EmfPolygon16:
                    {
                        PlayPolygon16(data);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyline16:
                    {
                        AppendLinePoints(data);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyBezierTo16:
                    {
                        AppendPolyBezierTo(data);
                    }
                    break;

                case EmfPlusRecordType.EmfPolylineTo16:
                    {
                        AppendPolylineTo(data);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyPolyline16:
                    {
                        // Both the 16-bit poly-polyline and the 16-bit poly-polygon records go to
                        // AppendPolyPolygon with false.
                        AppendPolyPolygon(ReadRecordData(data, dataSize), false);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyPolygon16:
                    {
                        AppendPolyPolygon(ReadRecordData(data, dataSize), false);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyDraw16:
                    {
                        PlayPolyDraw(ReadRecordData(data, dataSize), false);
                    }
                    break;

                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    {
                        PlayPatternBrush(data);
                    }
                    break;

                case EmfPlusRecordType.EmfExtCreatePen:
                    {
                        PlayExtCreatePen(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSetIcmMode:
                    {
                        PlaySetIcmMode(data);
                    }
                    break;

                case EmfPlusRecordType.EmfAlphaBlend:
                    {
                        DrawImageObject(data);
                    }
                    break;

                case EmfPlusRecordType.EmfSetLayout:
                    {
                        PlaySetLayout(data);
                    }
                    break;

                // Record types not listed are ignored without error.
                default:
                    {
                    }
                    break;
            }
        }
        catch (System.Exception)
        {
        }

        // Always true, so enumeration continues to the next record whether the record was played,
        // ignored, or threw.
        return true;
    }

    /// <summary>
    /// Reads the first rectangle of the header as the picture bounds and uses its top-left corner
    /// both as the GDI window origin and, through its absolute values, as a translation on the
    /// managed context.
    /// </summary>
    private void ApplyBoundsFromRecord(byte[] data)
    {
        System.Drawing.PointF location;
        float offsetX;
        float offsetY;
        int offset;
        System.Drawing.RectangleF bounds;
        NativePoint previousOrigin;
        int key = 2;
        if (data == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
        }

        // ReadRectangle advances offset by reference, so successive calls read consecutive
        // rectangles from the header bytes.
        offset = 0;
        bounds = BoundsRecord.ToRectangleF(ReadRectangle(data, ref offset));
        BoundsRecord.ToRectangleF(ReadRectangle(data, ref offset));
        // The GDI context is given map mode 8 before the window origin is set on it.
        GdiNative.SetMapMode(GetGraphicsBuffer().GetHdc(), 8);
        previousOrigin = default(NativePoint);
        // The origin is truncated to whole units by the int casts, for example a bounds X of 12.7
        // becomes 12; the previous origin returned through previousOrigin is not used afterwards.
        GdiNative.SetWindowOrgEx(GetGraphicsBuffer().GetHdc(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
        // The reset makes the translation below absolute, so replaying a header does not stack a
        // second offset on an earlier one.
        GetContext().ResetTransform();
        location = bounds.Location;
        // The absolute values make the shift positive whatever the sign of the corner, so a corner
        // at (-10, 5) and one at (10, -5) both produce offsets 10 and 5.
        offsetX = System.Math.Abs(location.X);
        offsetY = System.Math.Abs(location.Y);
        // Only a non-zero corner triggers a translation; with the corner at (-10, 5) the context
        // is translated by (11, 6), the extra 1 added on each axis, while a corner at (0, 0)
        // leaves the context with the identity transform set just above.
        if (location != System.Drawing.PointF.Empty)
        {
            // Append applies the translation after any existing transform, which right after the
            // reset is the identity.
            GetContext().TranslateTransform(offsetX + 1f, offsetY + 1f, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
    }

    /// <summary>
    /// Pushes pending drawing on the managed context through when the end-of-file record arrives.
    /// </summary>
    private void FinishPlayback()
    {
        GetContext().Flush();
    }

    /// <summary>
    /// Saves the GDI context and the managed transform together so a later RestoreState can bring
    /// both back.
    /// </summary>
    private void SaveState(byte[] data)
    {
        int key = 3;
        if (data == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
        }

        // The GDI save happens first so the GDI stack and the buffer's own stack grow together.
        GdiNative.SaveDC(GetGraphicsBuffer().GetHdc());
        // The current transform is stored in the buffer before PushState, so the pushed entry
        // carries the transform in effect at the time of the save.
        GetGraphicsBuffer().SetCurrentState(GetContext().GetTransform());
        GetGraphicsBuffer().PushState();
    }

    /// <summary>
    /// Reverses SaveState: the GDI context goes back to the requested level and the managed context
    /// takes the transform popped from the buffer.
    /// </summary>
    private void RestoreState(byte[] data)
    {
        int savedLevel;
        int key = 0;
        if (data == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
        }

        // The saved level is the first four bytes of the record data; data shorter than four bytes
        // makes ToInt32 throw, which PlayEmfRecord catches.
        savedLevel = System.BitConverter.ToInt32(data, 0);
        GdiNative.RestoreDC(GetGraphicsBuffer().GetHdc(), savedLevel);
        // One entry is popped per restore, whatever level the record asks for, so the buffer stack
        // moves by one even when GDI restores several levels.
        GetContext().SetTransform(GetGraphicsBuffer().PopState());
        // The level just restored is handed to the buffer after the pop, keeping its notion of the
        // current state in line with the GDI context.
        GetGraphicsBuffer().SetCurrentState(savedLevel);
    }

    /// <summary>
    /// Applies a miter limit record to the GDI context and, when a pen is currently held by the
    /// buffer, to that pen as well.
    /// </summary>
    private void SetMiterLimitRecord(System.IntPtr data)
    {
        System.Type recordType;
        MiterLimitData record;
        float previousLimit;
        bool succeeded;
        recordType = typeof(MiterLimitData);
        // The record is unpacked from the native pointer into a MiterLimitData structure before
        // any value is used.
        record = (MiterLimitData)ReadStructure(data, recordType);
        // The limit before this change comes back in previousLimit and is not kept; the success
        // flag goes to CheckResult.
        succeeded = GdiNative.SetMiterLimit(GetGraphicsBuffer().GetHdc(), record.Limit, out previousLimit);
        EmfRecordBase.CheckResult(succeeded);
        if (GetGraphicsBuffer().GetPen() != null)
        {
            // The limit is converted with LogicalToDeviceX before reaching the managed pen, so the
            // pen gets a device-space value while GDI receives the record value unchanged.
            GetGraphicsBuffer().GetPen().MiterLimit = LogicalToDeviceX((float)record.Limit);
        }
    }

    /// <summary>
    /// Plays a modify-world-transform record: it keeps a managed copy of the transform in
    /// pendingTransform and applies the same matrix and mode to the GDI context.
    /// </summary>
    private void ModifyWorldTransformRecord(System.IntPtr data)
    {
        System.Type recordType = typeof(SineAngleCalc);
        SineAngleCalc record = (SineAngleCalc)ReadStructure(data, recordType);
        // pendingTransform is computed from the record before the GDI call, so it is set even if
        // the GDI call later fails.
        pendingTransform = GetTransformData(record);
        // GDI applies world transforms only in advanced graphics mode, so the mode is switched
        // before ModifyWorldTransform is called.
        SetAdvancedGraphicsMode();
        // The matrix is passed by reference straight from the unpacked record, and the record's
        // mode value is cast to int for the native call.
        bool succeeded = GdiNative.ModifyWorldTransform(GetGraphicsBuffer().GetHdc(), ref record.Transform, (int)record.Mode);
        EmfRecordBase.CheckResult(succeeded);
    }
}
