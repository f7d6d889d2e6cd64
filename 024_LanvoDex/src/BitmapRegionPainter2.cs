/*
 * Plays back an enhanced metafile record by record, copying the drawing state onto a native GDI
 * device context that this class owns. The constructors register a ClipState and an
 * ImageRegionCollection with the base player and create the DeviceContext sized to the frame.
 * CreateEnumerateProc hands PlayRecord to GDI+ as the enumeration callback, and PlayRecord routes
 * each record type to its handler. The header record starts the page through kzm().pwf(), and the
 * end-of-file record closes it through kzm().pwg(). Save and restore records keep the native stack
 * and the managed transform state in step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class BitmapRegionPainter2 : EmfPlayerBase
{
    /// <summary>
    /// Set only by the public constructor; the other two constructors leave it at the enum's
    /// default value.
    /// </summary>
    MetafileType metafileType;

    /// <summary>
    /// Created by the two frame-size constructors; the adapter constructor leaves it null, and so
    /// GetDeviceContext then returns null.
    /// </summary>
    DeviceContext context;
#region Properties
    public override MetafileType GetMetafileType()
    {
      return metafileType;
    }

    DeviceContext GetDeviceContext()
    {
      return context;
    }
    /// <summary>
    /// Uses an `as` cast, so this returns null rather than throwing when the base's object is not a
    /// ClipState.
    /// </summary>
    ClipState GetClipState()
    {
      return kzn() as ClipState;
    }
    /// <summary>
    /// Uses an `as` cast, so this returns null when the base's object is not an
    /// ImageRegionCollection.
    /// </summary>
    ImageRegionCollection GetTransformState()
    {
      return kzo() as ImageRegionCollection;
    }
#endregion

#region Constructors
    public BitmapRegionPainter2(MetafileType type, SizeF frameSizeInPixels)
    {
      metafileType = type;

      base.__n5feceb66ffc86f38d952786c(new ClipState());
      kzp(new ImageRegionCollection());

      context = new DeviceContext(frameSizeInPixels);
    }

    /// <summary>
    /// Sets up the same state as the public constructor but does not assign metafileType.
    /// </summary>
    internal BitmapRegionPainter2(SizeF frameSizeInPixels)
    {
      base.__n5feceb66ffc86f38d952786c(new ClipState());
      kzp(new ImageRegionCollection());

      context = new DeviceContext(frameSizeInPixels);
    }

    /// <summary>
    /// Passes the adapter to the base and creates no DeviceContext, so context stays null.
    /// </summary>
    internal BitmapRegionPainter2(PdfGraphicsAdapter adapter) : base(adapter)
    {
    }
#endregion
    /// <summary>
    /// Calls the base first, then releases the device context and the clip state. Each field is set
    /// to null after disposal, so a second call skips both.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
      base.__n5feceb66ffc86f38d952786c();

      if(context!=null)
      {
        context.Dispose();

        context = null;
      }

      if(clipState!=null)
      {
        clipState.Dispose();

        clipState = null;
      }
    }

    /// <summary>
    /// The delegate wraps PlayRecord, so every record GDI+ enumerates goes through the switch
    /// below.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
      return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    /// <summary>
    /// Some handlers read the unmanaged record pointer directly. Others get a byte array that
    /// __n5feceb66ffc86f38d952786c(data, dataSize) copies from it first. Record types not listed
    /// fall through and do nothing.
    /// </summary>
    internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
      // Any exception from a handler is caught and dropped, so one bad record cannot end the
      // playback of the rest.
      try
      {
      switch(recordType)
      {
      case(EmfPlusRecordType.EmfHeader):
        BeginPageRender(__n5feceb66ffc86f38d952786c(data, dataSize));
        break;

      case(EmfPlusRecordType.EmfPolyBezier):
        lbb(data);
        break;

      case(EmfPlusRecordType.EmfPolygon):
        PlayPolygon(data);
        break;

      case(EmfPlusRecordType.EmfPolyline):
        PlayPolyline(data);
        break;

      case(EmfPlusRecordType.EmfPolyBezierTo):
        PlayPolyBezierTo(data);
        break;

      case(EmfPlusRecordType.EmfPolyLineTo):
        PlayPolylineTo(data);
        break;

      case(EmfPlusRecordType.EmfPolyPolyline):
        PlayPolyPolygon16(__n5feceb66ffc86f38d952786c(data, dataSize), true);
        break;

      case(EmfPlusRecordType.EmfPolyPolygon):
        __nd4735e3a265e16eee03f5971(__n5feceb66ffc86f38d952786c(data, dataSize), true);
        break;

      case(EmfPlusRecordType.EmfSetWindowExtEx):
        lan(data);
        break;

      case(EmfPlusRecordType.EmfSetWindowOrgEx):
        lam(data);
        break;

      case(EmfPlusRecordType.EmfSetViewportExtEx):
        lap(data);
        break;

      case(EmfPlusRecordType.EmfSetViewportOrgEx):
        lao(data);
        break;

      case(EmfPlusRecordType.EmfEof):
        FinishDraw();
        break;

      case(EmfPlusRecordType.EmfSetPixelV):
        DrawLineWithPen(data);
        break;

      case(EmfPlusRecordType.EmfSetMapMode):
        lal(data);
        break;

      case(EmfPlusRecordType.EmfSetBkMode):
        PlaySetBkMode(data);
        break;

      case(EmfPlusRecordType.EmfSetPolyFillMode):
        lak(data);
        break;

      case(EmfPlusRecordType.EmfSetStretchBltMode):
        SetStretchMode(data);
        break;

      case(EmfPlusRecordType.EmfSetTextAlign):
        PlaySetTextAlign(data);
        break;

      case(EmfPlusRecordType.EmfSetTextColor):
        PlaySetTextColor(data);
        break;

      case(EmfPlusRecordType.EmfSetBkColor):
        PlaySetBkColor(data);
        break;

      case(EmfPlusRecordType.EmfOffsetClipRgn):
        PlayMoveTo(data);
        break;

      case(EmfPlusRecordType.EmfMoveToEx):
        lat(data);
        break;

      case(EmfPlusRecordType.EmfSetMetaRgn):
        __n5feceb66ffc86f38d952786c(data);
        break;

      case(EmfPlusRecordType.EmfExcludeClipRect):
        PlayFillRect(data);
        break;

      case(EmfPlusRecordType.EmfIntersectClipRect):
        PlayRectangle(data);
        break;

      case(EmfPlusRecordType.EmfScaleViewportExtEx):
        laq(data);
        break;

      case(EmfPlusRecordType.EmfScaleWindowExtEx):
        lar(data);
        break;

      case(EmfPlusRecordType.EmfSaveDC):
        SaveState(__n5feceb66ffc86f38d952786c(data, dataSize));
        break;

      case(EmfPlusRecordType.EmfRestoreDC):
        RestoreState(__n5feceb66ffc86f38d952786c(data, dataSize));
        break;

      case(EmfPlusRecordType.EmfSetWorldTransform):
        PlaySetWorldTransform(data);
        break;

      case(EmfPlusRecordType.EmfModifyWorldTransform):
        ModifyWorldTransformRecord(data);
        break;

      case(EmfPlusRecordType.EmfSelectObject):
        __n6b86b273ff34fce19d6b804e(__n5feceb66ffc86f38d952786c(data, dataSize));
        break;

      case(EmfPlusRecordType.EmfCreatePen):
        lbv(data);
        break;

      case(EmfPlusRecordType.EmfCreateBrushIndirect):
        laj(data);
        break;

      case(EmfPlusRecordType.EmfDeleteObject):
        __n5feceb66ffc86f38d952786c(__n5feceb66ffc86f38d952786c(data, dataSize));
        break;

      case(EmfPlusRecordType.EmfAngleArc):
        lbw(data);
        break;

      case(EmfPlusRecordType.EmfEllipse):
        lbx(data);
        break;

      case(EmfPlusRecordType.EmfRectangle):
        lby(data);
        break;

      case(EmfPlusRecordType.EmfRoundRect):
        lbz(data);
        break;

      case(EmfPlusRecordType.EmfRoundArc):
        // Shares one handler with the ArcTo case below, which passes true instead of false.
        __n6b86b273ff34fce19d6b804e(data, false);
        break;

      case(EmfPlusRecordType.EmfChord):
        lca(data);
        break;

      case(EmfPlusRecordType.EmfPie):
        lcb(data);
        break;

      case(EmfPlusRecordType.EmfLineTo):
        lau(data);
        break;

      case(EmfPlusRecordType.EmfArcTo):
        __n6b86b273ff34fce19d6b804e(data, true);
        break;

      case(EmfPlusRecordType.EmfPolyDraw):
        __n5feceb66ffc86f38d952786c(__n5feceb66ffc86f38d952786c(data, dataSize), true);
        break;

      case(EmfPlusRecordType.EmfSetArcDirection):
        PlaySetArcDirection(data);
        break;

      case(EmfPlusRecordType.EmfSetMiterLimit):
        SetMiterLimitRecord(data);
        break;

      case(EmfPlusRecordType.EmfBeginPath):
        las(data);
        break;

      case(EmfPlusRecordType.EmfEndPath):
        lav(data);
        break;

      case(EmfPlusRecordType.EmfCloseFigure):
        lcc(data);
        break;

      case(EmfPlusRecordType.EmfFillPath):
        lcd(data);
        break;

      case(EmfPlusRecordType.EmfStrokeAndFillPath):
        lce(data);
        break;

      case(EmfPlusRecordType.EmfStrokePath):
        lcf(data);
        break;

      case(EmfPlusRecordType.EmfFlattenPath):
        PlayFlattenPath(data);
        break;

      case(EmfPlusRecordType.EmfWidenPath):
        PlayWidenPath(data);
        break;

      case(EmfPlusRecordType.EmfSelectClipPath):
        lax(data);
        break;

      case(EmfPlusRecordType.EmfAbortPath):
        law(data);
        break;

      case(EmfPlusRecordType.EmfFillRgn):
        PlayPaintRegion(__n5feceb66ffc86f38d952786c(data, dataSize), data);
        break;

      case(EmfPlusRecordType.EmfPaintRgn):
        PlayFillRegion(__n5feceb66ffc86f38d952786c(data, dataSize), data);
        break;

      case(EmfPlusRecordType.EmfExtSelectClipRgn):
        __n5feceb66ffc86f38d952786c(__n5feceb66ffc86f38d952786c(data, dataSize), data);
        break;

      case(EmfPlusRecordType.EmfBitBlt):
        laa(data);
        break;

      case(EmfPlusRecordType.EmfStretchBlt):
        lab(data);
        break;

      case(EmfPlusRecordType.EmfMaskBlt):
        lac(data);
        break;

      case(EmfPlusRecordType.EmfStretchDIBits):
        lcg(data);
        break;

      case(EmfPlusRecordType.EmfExtCreateFontIndirect):
        SelectFont(data);
        break;

      case(EmfPlusRecordType.EmfExtTextOutA):
        // The flag is true only for the wide-character ExtTextOutW record, so this one handler
        // serves both text encodings.
        __n5feceb66ffc86f38d952786c(data, false);
        break;

      case(EmfPlusRecordType.EmfExtTextOutW):
        __n5feceb66ffc86f38d952786c(data, true);
        break;

      case(EmfPlusRecordType.EmfPolyBezier16):
        PlayPolyBezier16(data);
        break;

      case(EmfPlusRecordType.EmfPolygon16):
        lay(data);
        break;

      case(EmfPlusRecordType.EmfPolyline16):
        PlayPolyline16(data);
        break;

      case(EmfPlusRecordType.EmfPolyBezierTo16):
        PlayPolyBezierTo16(data);
        break;

      case(EmfPlusRecordType.EmfPolylineTo16):
        PlayPolylineTo16(data);
        break;

      case(EmfPlusRecordType.EmfPolyPolyline16):
        __nd4735e3a265e16eee03f5971(__n5feceb66ffc86f38d952786c(data, dataSize), false);
        break;

      case(EmfPlusRecordType.EmfPolyPolygon16):
        __nd4735e3a265e16eee03f5971(__n5feceb66ffc86f38d952786c(data, dataSize), false);
        break;

      case(EmfPlusRecordType.EmfPolyDraw16):
        __n5feceb66ffc86f38d952786c(__n5feceb66ffc86f38d952786c(data, dataSize), false);
        break;

      case(EmfPlusRecordType.EmfCreateDibPatternBrushPt):
        ApplyBitmapBrush(data);
        break;

      case(EmfPlusRecordType.EmfExtCreatePen):
        lai(data);
        break;

      case(EmfPlusRecordType.EmfSetIcmMode):
        laz(data);
        break;

      case(EmfPlusRecordType.EmfAlphaBlend):
        lba(data);
        break;

      case(EmfPlusRecordType.EmfSetLayout):
        SetLayoutMode(data);
        break;
      }
      }
      catch (Exception)
      {
      }
      // Always true, so this callback never asks GDI+ to stop enumerating.
      return true;
    }

#region hmetafile

    /// <summary>
    /// Expects the header record as bytes and throws on null. PlayRecord catches that exception
    /// like any other.
    /// </summary>
    void BeginPageRender(byte[] data)
    {
      if (data == null)
      {
        throw new ArgumentNullException();
      }

      int position = 0;
      // The same position cursor is passed by reference, so each read moves past what it consumed.
      // The first rectangle becomes the frame.
      RectangleF frame = EmfRectangle2.aeqf(__n5feceb66ffc86f38d952786c(data, ref position));

      // The second rectangle is read only to move the cursor; its value is thrown away.
      EmfRectangle2.aeqf(__n5feceb66ffc86f38d952786c(data, ref position));

      // Mapping mode 8 and the frame's top-left corner, truncated to integers, are passed straight
      // to the native context before managed playback starts.
      GdiNative.SetMapMode(GetDeviceContext().uuk(), 8);
      FixedPoint temp = default(FixedPoint);

      GdiNative.SetWindowOrgEx(GetDeviceContext().uuk(), (int)frame.X, (int)frame.Y, ref temp);

      // Pairs with kzm().pwg() in FinishDraw, which the end-of-file record triggers.
      kzm().pwf();

      PointF offset = frame.Location;

      float scaleX = Math.Abs(offset.X);
      float scaleY = Math.Abs(offset.Y);

      // The call runs only when the frame origin is not (0,0). For example, a frame at (-10, 5)
      // gives pvb(11, 6, Append).
      if (offset != PointF.Empty)
      {
        kzm().pvb(scaleX + 1f, scaleY + 1f, MatrixOrder.Append);
      }
    }

    void FinishDraw()
    {
      kzm().pwg();
    }

    /// <summary>
    /// The byte contents are only checked for null and never read. The native SaveDC call comes
    /// first, then the value from kzm().pwd() is handed to the context, then uvd() runs.
    /// </summary>
    void SaveState(byte[] data)
    {
      if (data == null)
      {
        throw new ArgumentNullException();
      }

      GdiNative.SaveDC(GetDeviceContext().uuk());

      GetDeviceContext().uum(kzm().pwd());

      GetDeviceContext().uvd();
    }

    void RestoreState(byte[] data)
    {
      if (data == null)
      {
        throw new ArgumentNullException();
      }

      // Reads the first four bytes in the platform's byte order. A record shorter than four bytes
      // makes BitConverter throw, and PlayRecord swallows that exception.
      int nSavedDC = BitConverter.ToInt32(data, 0);
      // In GDI, a negative index restores relative to the latest save, and a positive one names an
      // absolute saved level.
      GdiNative.RestoreDC(GetDeviceContext().uuk(), nSavedDC);

      // The managed state is reset from the context's uul() before the index is stored with uum.
      // Doing this the other way round would read the value after it had been replaced.
      kzm().pvb(GetDeviceContext().uul());
      GetDeviceContext().uum(nSavedDC);
    }
#endregion

    /// <summary>
    /// Marshals the record from the pointer and sends the limit to the native context. The result
    /// goes to the base's static check.
    /// </summary>
    void SetMiterLimitRecord(IntPtr data)
    {
      Type recType = typeof(MiterLimitData);

      MiterLimitData record = (MiterLimitData)__n5feceb66ffc86f38d952786c(data, recType);
      float oldLimit;
      bool success = GdiNative.SetMiterLimit(GetDeviceContext().uuk(), record.aeok, out oldLimit);
      EmfPlayerBase.__n5feceb66ffc86f38d952786c(success);

      // The managed pen, when there is one, gets the limit converted by ToDeviceX, while the
      // native call above gets the raw record value.
      if (GetDeviceContext().uup() != null)
      {
        GetDeviceContext().uup().MiterLimit = ToDeviceX(record.aeok);
      }
    }

    /// <summary>
    /// Marshals the record from the pointer and stores the managed worldTransform before touching
    /// the native context.
    /// </summary>
    void ModifyWorldTransformRecord(IntPtr data)
    {
      Type recType = typeof(RotationSource);

      RotationSource record;
      record = (RotationSource)__n5feceb66ffc86f38d952786c(data, recType);

      worldTransform = __n5feceb66ffc86f38d952786c(record);
      // GDI ignores world transforms unless the context is in advanced graphics mode, so the mode
      // has to be set before the native call.
      EnsureAdvancedGraphicsMode();

      // Passes the record's matrix by reference and its mode field cast to int. The result goes to
      // the same static check used for the miter limit.
      bool success = GdiNative.ModifyWorldTransform(GetDeviceContext().uuk(), ref record.aeol, (int)record.aeom);

      EmfPlayerBase.__n5feceb66ffc86f38d952786c(success);
    }
}
