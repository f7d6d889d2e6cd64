/*
 * Decodes EMF+ metafile records and hands the resulting drawing and state calls to methods on the
 * object returned by ply(), as a MetafileRenderer subclass. The base class enumerates the metafile
 * through the delegate from CreateEnumerateProc. EnumerateRecord copies each record's bytes into a
 * managed array, lets PlayEmfRecord forward legacy GDI records that follow a GetDC record, and
 * then dispatches on the record type to one handler. Object records build pens, brushes, paths,
 * regions, images, fonts and string formats and store them in a lazily created ResourceStore under
 * the index in the low byte of the flags, where later drawing records look them up. Save,
 * BeginContainer and BeginContainerNoParams store state objects in the same store under a stack
 * index that Restore and EndContainer look up again. Most readers advance a shared offset, so the
 * order of reads must follow the record layout exactly.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Holds per-playback state: the metafile type that decides GDI passthrough, the passthrough
/// switch, the object and state store, the end-cap outline of the last pen read, and the first-fill
/// flag used by FillRects. Handlers share this state, so record order matters: a drawing record
/// only finds objects that earlier Object records stored.
/// </summary>
internal class MetafileCanvas : MetafileRenderer
{
    #region private variable

    /// <summary>
    /// Set only by the first constructor; the second leaves the enum default, which is then what
    /// the override returns and what PlayEmfRecord compares with EmfPlusDual.
    /// </summary>
    private MetafileType metafileType;
    /// <summary>
    /// Turned on by a GetDC record when the metafile is not EmfPlusDual, and kept on until the
    /// first record outside EmfMin..EmfMax. While it is on, PlayEmfRecord forwards each GDI record.
    /// </summary>
    private bool playGdiRecords;
    /// <summary>
    /// Created on first use by GetResources, then disposed and set to null by ReleaseHandles. Code
    /// must go through GetResources, not this field, so that it never meets the null left after a
    /// release.
    /// </summary>
    private ResourceStore resources = null;
    /// <summary>
    /// Copy of the custom end-cap outline of the most recently read pen, or null. ReadPen clears it
    /// for every pen, and DrawCurve reads it, so it reflects the last pen Object record rather than
    /// necessarily the pen being drawn.
    /// </summary>
    private GraphicsPath penPath = null;
    private PdfUnitConvertor heightConvertor;
    private PdfUnitConvertor widthConvertor;
    /// <summary>
    /// Starts true and is cleared by FillRects the first time that method meets a non-solid brush
    /// or a color with a channel at 255; see FillRects for the full rule.
    /// </summary>
    private bool isFirstFill = true;

    #endregion

    /// <summary>
    /// Lazy accessor: it creates the store on the first call and again after ReleaseHandles has
    /// cleared it, so playback after a release starts with an empty store.
    /// </summary>
    private ResourceStore GetResources()
    {
        if (this.resources == null)
        {
            this.resources = new ResourceStore();
        }
        return this.resources;
    }

    #region public method
    /// <summary>
    /// Returns the type passed to the first constructor. PlayEmfRecord uses it to decide whether a
    /// GetDC record starts GDI passthrough.
    /// </summary>
    public override MetafileType __n6b51d431df5d7f141cbececc()
    {
        return metafileType;
    }

    /// <summary>
    /// Records the metafile type and builds unit converters from the image width and the image
    /// height.
    /// </summary>
    public MetafileCanvas(MetafileType aType, SizeF aImgSize)
        : base(aImgSize)
    {
        metafileType = aType;
        widthConvertor = new PdfUnitConvertor(aImgSize.Width);
        heightConvertor = new PdfUnitConvertor(aImgSize.Height);
    }

    /// <summary>
    /// Takes its settings from a PdfCanvas2 through the base constructor and builds the same
    /// converters. metafileType keeps its default value here.
    /// </summary>
    public MetafileCanvas(PdfCanvas2 aGraphicsInfo, SizeF aImgSize)
        : base(aGraphicsInfo)
    {
        widthConvertor = new PdfUnitConvertor(aImgSize.Width);
        heightConvertor = new PdfUnitConvertor(aImgSize.Height);
    }

    /// <summary>
    /// Releases the base handles first, then the store and the pen path. Both fields are set to
    /// null, so a second call disposes nothing more and GetResources can build a fresh store.
    /// </summary>
    public override void ReleaseHandles()
    {
        base.ReleaseHandles();
        if (this.resources != null)
        {
            this.resources.Dispose();
            this.resources = null;
        }

        if (this.penPath != null)
        {
            this.penPath.Dispose();
            this.penPath = null;
        }
    }

    /// <summary>
    /// Supplies the base class with the callback it runs for each record, so every enumerated
    /// record reaches EnumerateRecord.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(EnumerateRecord);
    }

    /// <summary>
    /// Measures text in points on a 1x1 bitmap at 96 DPI by asking for the bounds of one character
    /// range that covers the whole string. Null or empty text returns SizeF.Empty without
    /// measuring. When no format is given, a typographic one is built here and disposed before
    /// returning. A format passed by the caller is left with this measurable range set on it.
    /// </summary>
    internal SizeF MeasureText(string aText, Font aFont, StringFormat aFormat)
    {
        if (aText == null || aText.Length == 0)
        {
            return SizeF.Empty;
        }

        bool tmpDisposeFormat = false;
        // One range from index 0 over the whole string, so MeasureCharacterRanges returns a single
        // region whose bounds cover every character.
        CharacterRange[] tmpRanges = new CharacterRange[] { new CharacterRange(0, aText.Length) };
        RectangleF tmpBounds = default(RectangleF);
        if (aFormat == null)
        {
            tmpDisposeFormat = true;
            aFormat = this.CreateTypographicFormat();
        }
        aFormat.SetMeasurableCharacterRanges(tmpRanges);

        using (Bitmap tmpBitmap = new Bitmap(1, 1))
        {
            tmpBitmap.SetResolution(96f, 96f);
            using (Graphics tmpGraphics = Graphics.FromImage(tmpBitmap))
            {
                // Point page units make the result comparable with font sizes in points. The
                // int.MaxValue layout box keeps wrapping and clipping out of the measurement.
                tmpGraphics.PageUnit = GraphicsUnit.Point;
                Region[] tmpRegions = tmpGraphics.MeasureCharacterRanges(aText, aFont,
                    new Rectangle(0, 0, int.MaxValue, int.MaxValue), aFormat);
                tmpBounds = tmpRegions[0].GetBounds(tmpGraphics);
                // The left offset is added twice so the width also covers the matching gap on the
                // right: bounds X 1.5 and width 40 give a width of 43.
                tmpBounds.Width += 2f * tmpBounds.X;
                if (tmpRegions != null)
                {
                    tmpRegions[0].Dispose();
                    tmpRegions = null;
                }
            }
        }

        if (tmpDisposeFormat)
        {
            aFormat.Dispose();
            aFormat = null;
        }
        return tmpBounds.Size;
    }
    #endregion

    #region private method

    /// <summary>
    /// Runs once for each record during enumeration. It returns true in every path, including after
    /// an exception, so enumeration goes on to the last record.
    /// </summary>
    private bool EnumerateRecord(EmfPlusRecordType aRecordType, Int32 aFlags, Int32 aDataSize,
            IntPtr aData, PlayRecordCallback aCallback)
    {
        // Handlers read from this managed copy by offset. When the pointer is zero, the array
        // keeps its zero-filled bytes at the given size, so readers see zeros rather than a null
        // array.
        byte[] tmpData = new byte[aDataSize];
        if (aData != IntPtr.Zero)
        {
            Marshal.Copy(aData, tmpData, 0, aDataSize);
        }
        // Runs before the dispatch below, so this record updates the passthrough switch first. A
        // GetDC record turns passthrough on here and then also reaches the default branch of the
        // switch.
        this.PlayEmfRecord(aRecordType, aFlags, aDataSize, aData, aCallback);

        try
        {
            // The plain EMF header and end records are handled outside the switch. Both the EMF
            // and the EMF+ end-of-file records lead to ProcessEndOfFile.
            if (aRecordType == EmfPlusRecordType.EmfHeader)
            {
                this.ProcessEmfHeader(tmpData);
            }
            else if (aRecordType == EmfPlusRecordType.EmfEof)
            {
                this.ProcessEndOfFile();
            }
            else
            {
                switch (aRecordType)
                {
                    case EmfPlusRecordType.Header:
                        this.ProcessEmfPlusHeader(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.EndOfFile:
                        this.ProcessEndOfFile();
                        break;
                    case EmfPlusRecordType.Object:
                        this.ProcessObject(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.Clear:
                        this.Clear(tmpData);
                        break;
                    case EmfPlusRecordType.FillRects:
                        this.FillRects(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.DrawRects:
                        this.DrawRects(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.FillPolygon:
                        this.FillPolygon(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.DrawLines:
                        this.DrawLines(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.FillEllipse:
                        this.FillEllipse(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.DrawEllipse:
                        this.DrawEllipse(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.FillPie:
                        this.FillPie(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.DrawPie:
                        this.DrawPie(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.DrawArc:
                        this.DrawArc(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.FillRegion:
                        this.FillRegion(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.FillPath:
                        this.FillPath(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.DrawPath:
                        this.DrawPath(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.FillClosedCurve:
                        this.FillClosedCurve(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.DrawClosedCurve:
                        this.DrawClosedCurve(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.DrawCurve:
                        this.DrawCurve(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.DrawBeziers:
                        this.DrawBeziers(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.DrawImage:
                        this.DrawImage(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.DrawImagePoints:
                        this.DrawImagePoints(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.DrawString:
                        this.DrawString(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.SetRenderingOrigin:
                        this.SetRenderingOrigin(tmpData);
                        break;
                    case EmfPlusRecordType.SetAntiAliasMode:
                        this.SetAntiAliasMode(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.SetTextRenderingHint:
                        this.SetTextRenderingHint(aFlags);
                        break;
                    case EmfPlusRecordType.SetTextContrast:
                        this.SetTextContrast(aFlags);
                        break;
                    case EmfPlusRecordType.SetInterpolationMode:
                        this.SetInterpolationMode(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.SetPixelOffsetMode:
                        this.SetPixelOffsetMode(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.SetCompositingMode:
                        this.SetCompositingMode(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.SetCompositingQuality:
                        this.SetCompositingQuality(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.Save:
                        this.Save(tmpData);
                        break;
                    case EmfPlusRecordType.Restore:
                        this.Restore(tmpData);
                        break;
                    case EmfPlusRecordType.BeginContainer:
                        this.BeginContainer(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.BeginContainerNoParams:
                        this.BeginContainerNoParams(tmpData);
                        break;
                    case EmfPlusRecordType.EndContainer:
                        this.EndContainer(tmpData);
                        break;
                    case EmfPlusRecordType.SetWorldTransform:
                        this.SetWorldTransform(tmpData);
                        break;
                    case EmfPlusRecordType.ResetWorldTransform:
                        this.ResetWorldTransform(tmpData);
                        break;
                    case EmfPlusRecordType.MultiplyWorldTransform:
                        this.MultiplyWorldTransform(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.TranslateWorldTransform:
                        this.TranslateWorldTransform(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.ScaleWorldTransform:
                        this.ScaleWorldTransform(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.RotateWorldTransform:
                        this.RotateWorldTransform(tmpData, aFlags);
                        break;
                    // The page transform is applied only while the flag read through ply().xdq()
                    // is unset. Setting that flag through ply().xde(true) before the call makes
                    // later page-transform records skip, unless something else resets the flag.
                    case EmfPlusRecordType.SetPageTransform:
                        if (!this.ply().xdq())
                        {
                            this.ply().xde(true);
                            this.SetPageTransform(tmpData, aFlags);
                        }
                        break;
                    case EmfPlusRecordType.ResetClip:
                        this.ResetClip(tmpData);
                        break;
                    case EmfPlusRecordType.SetClipRect:
                        this.SetClipRect(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.SetClipPath:
                        this.SetClipPath(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.SetClipRegion:
                        this.SetClipRegion(tmpData, aFlags);
                        break;
                    case EmfPlusRecordType.OffsetClip:
                        this.OffsetClip(tmpData);
                        break;
                    case EmfPlusRecordType.DrawDriverString:
                        this.DrawDriverString(tmpData, aFlags);
                        break;
                    // Comment, GetDC, the multi-format records and any type not listed go to the
                    // overload that takes the raw record arguments. If that overload returns
                    // false, the exception thrown here is caught below, and the record still
                    // returns true.
                    case EmfPlusRecordType.Comment:
                    case EmfPlusRecordType.GetDC:
                    case EmfPlusRecordType.MultiFormatStart:
                    case EmfPlusRecordType.MultiFormatSection:
                    case EmfPlusRecordType.MultiFormatEnd:
                    default:
                        if (!this.__n6b51d431df5d7f141cbececc(aRecordType, aFlags, aDataSize, aData, aCallback))
                        {
                            throw new Exception("Metafile has an invalid " +
                                "format. \r\n EMF+ files cannot contain GetDC records.");
                        }
                        break;
                }
            }
            return true;
        }
        catch
        {
            // An exception from any handler ends up here, including one from reading past the end
            // of the record data, and the record counts as handled.
            return true;
        }
    }

    /// <summary>
    /// Ignores the record bytes and copies two base values to ply(): the unit from pmf() unless it
    /// is GraphicsUnit.Display, and the value from pmd() unless it equals 1.
    /// </summary>
    private void ProcessEmfPlusHeader(byte[] aData, Int32 aFlags)
    {
        if (this.pmf() != GraphicsUnit.Display)
        {
            this.ply().xde(this.pmf());
        }
        if (this.pmd() != 1f)
        {
            this.ply().xda(this.pmd());
        }
    }

    /// <summary>
    /// Derives a scale and a translation from the frame at the start of the header and passes them
    /// to ply().xda when neither origin coordinate is negative. It then finishes the header.
    /// </summary>
    private void ProcessEmfHeader(byte[] aData)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("lG/1v6a8RsSOBAfFkX4aEQ3rHBrp8+GOHRoJ+PPr7Qw=", 17));

        int tmpOffset = 0;
        // Four Int32 values are read from offset 0 and taken as x, y, width and height.
        Rectangle tmpFrame = this.ReadIntRectangle(aData, ref tmpOffset);
        PointF tmpBounds = tmpFrame.Location;
        // A frame with a nonzero origin is moved to (0, 0) and grown by one unit each way, so the
        // scales below divide by width + 1 and height + 1.
        if (tmpBounds != PointF.Empty)
        {
            tmpFrame.Width += 1;
            tmpFrame.Height += 1;
            tmpFrame.Location = Point.Empty;
        }

        // The target size is the frame's own size when ply().xdr() is true, which gives scales of
        // 1 for a zero origin; otherwise it is the size from ply().xdi().
        SizeF tmpFrameSize = this.ply().xdr() ?
            (SizeF)tmpFrame.Size : this.ply().xdi().Size;
        float tmpScaleX;
        float tmpScaleY;
        PointF tmpTranslate;
        // Equal sizes give exactly 1; otherwise the scale is the target over the frame. With
        // origin (0, 0), a frame 200 wide and a target 100 wide give scaleX = 100 / 200 = 0.5.
        if (tmpFrameSize.Width == tmpFrame.Width)
        {
            tmpScaleX = 1f;
        }
        else
        {
            tmpScaleX = tmpFrameSize.Width / tmpFrame.Width;
        }
        if (tmpFrameSize.Height + tmpBounds.Y == tmpFrame.Height)
        {
            tmpScaleY = 1f;
        }
        else
        {
            tmpScaleY = tmpFrameSize.Height / tmpFrame.Height;
        }
        tmpTranslate = PointF.Empty;

        if (tmpBounds != PointF.Empty)
        {
            if (tmpBounds.X < 0)
            {
                tmpScaleX = tmpFrameSize.Width + tmpBounds.X == tmpFrame.Width ?
                    1f : (tmpFrameSize.Width + tmpBounds.X) / tmpFrame.Width;
            }
            if (tmpBounds.Y < 0)
            {
                tmpScaleY = tmpFrameSize.Width + tmpBounds.Y == tmpFrame.Height ?
                    1f : (tmpFrameSize.Height + tmpBounds.Y) / tmpFrame.Height;
            }
            // The translation removes the origin and adds 2 on each axis: origin (10, 20) gives
            // (-8, -18).
            tmpTranslate = new PointF(-tmpBounds.X + 2, -tmpBounds.Y + 2);
        }

        // The scale and the translation reach ply() only when neither origin coordinate is
        // negative.
        if (tmpBounds.X >= 0 && tmpBounds.Y >= 0)
        {
            this.ply().xda(tmpTranslate, new SizeF(tmpScaleX, tmpScaleY));
        }

        // Runs for every EMF header, whether or not a transform was passed above.
        CompleteHeader();
    }

    private void CompleteHeader()
    {
        this.ply().xee();
    }

    private void ProcessEndOfFile()
    {
        this.ply().xef();
    }

    /// <summary>
    /// Skipped entirely when ply().xdr() is true, the same test EndContainer makes. It reads the
    /// destination and source rectangles at plp width, opens a container through ply().xda, and
    /// stores the container under the stack index that follows, where EndContainer finds it.
    /// </summary>
    private void BeginContainer(byte[] aData, int aFlags)
    {
        if (this.ply().xdr())
        {
            return;
        }
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("rpmm1xs049JzkvAl2Lcrk7449dVCoXgQ2/d6PN36kmo=", 15));

        int tmpOffset = 0;
        RectangleF tmpFrame = ReadRectangle(aData, ref tmpOffset,
              GdiDeviceBase.plp);
        RectangleF tmpSrcRect = ReadRectangle(aData, ref tmpOffset,
                GdiDeviceBase.plp);
        // The whole flags word is cast to the unit, so the unit value is taken exactly as the
        // record stores it.
        GraphicsUnit tmpUnit = (GraphicsUnit)aFlags;
        GraphicsContainer tmpContainer = this.ply().xda(
              tmpFrame, tmpSrcRect, tmpUnit);

        // ReadIndex leaves tmpOffset where it is, and nothing is read after the index here.
        int tmpStackIndex = ReadIndex(aData, ref tmpOffset);
        this.GetResources().__nd4735e3a265e16eee03f5971(tmpStackIndex,
                tmpContainer);
    }

    /// <summary>
    /// Opens a container through ply().xdz() and stores it under the stack index in the first Int32
    /// of the data. Unlike BeginContainer, it is not skipped when ply().xdr() is true.
    /// </summary>
    private void BeginContainerNoParams(byte[] aData)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("qPdqOR23PO5IECuRrx4gF9ZL+lmPOH5oP+QvQUcozYE=", 3));

        int tmpOffset = 0;
        GraphicsContainer tmpContainer = this.ply().xdz();
        int tmpStackIndex = ReadIndex(aData, ref tmpOffset);
        this.GetResources().__nd4735e3a265e16eee03f5971(tmpStackIndex,
                tmpContainer);
    }

    /// <summary>
    /// Reads one color (four bytes, see ReadColor) and passes it to ply().xda.
    /// </summary>
    private void Clear(byte[] aData)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("wi98ru30OrpgAn7qDT44JwtMxIdCgwhIUrONzWlQ3BY=", 9));

        int tmpOffset = 0;
        Color tmpColor = this.ReadColor(aData, ref tmpOffset);
        this.ply().xda(tmpColor);
    }

    /// <summary>
    /// The pen comes from the store by the low byte of the flags, and a missing or non-pen object
    /// skips the record. The start and sweep angles are read at plp width, then the bounding
    /// rectangle at the width chosen by bit 0x4000 of the flags.
    /// </summary>
    private void DrawArc(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("EF0tqo7f9dt4HAtQ8CprG9zIsOHxhy6r+odrR97ocYicE2uzZJy946b4cnbRE3DMCmVbr5ENvuBRas1/", 12));
        Pen tmpPen = this.GetResources().vds(GetObjectIndex(aFlags)) as Pen;
        if (tmpPen == null)
        {
            return;
        }
        int tmpStructSize = GdiDeviceBase.plp;
        int tmpOffset = 0;
        float tmpStartAngle = this.__n4a44dc15364204a80fe80e90(aData, tmpOffset,
                tmpStructSize);
        tmpOffset += tmpStructSize;
        float tmpSweepAngle = this.__n4a44dc15364204a80fe80e90(aData, tmpOffset,
                tmpStructSize);
        tmpOffset += tmpStructSize;
        tmpStructSize = this.GetPointSize(aFlags);
        RectangleF tmpArcRect = this.ReadRectangle(aData, ref tmpOffset, tmpStructSize);

        this.ply().xde(tmpPen, tmpArcRect, tmpStartAngle, tmpSweepAngle);
    }

    /// <summary>
    /// Layout: a point count, then that many points. The count is read as an Int32 and the offset
    /// then moves by pln. The points use the width from bit 0x4000, and a missing pen skips the
    /// record.
    /// </summary>
    private void DrawBeziers(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("kJ+apkJWqs+4eBT935lmLwF91TgEuLngo1rVXOFdjm+N/eCQa3kxzhZmQ/b3tbhk1z98LamTLY1W0yGN174NoQ==", 10));
        Pen tmpPen = this.GetResources().vds(GetObjectIndex(aFlags)) as Pen;
        if (tmpPen == null)
        {
            return;
        }

        int tmpOffset = 0;
        int tmpStructSize = GdiDeviceBase.pln;
        int tmpPointsNum = BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += tmpStructSize;
        tmpStructSize = GetPointSize(aFlags);
        PointF[] tmpPoints = this.ReadPoints(aData, ref tmpOffset,
              tmpPointsNum, tmpStructSize);
        this.ply().xdg(tmpPen, tmpPoints);
    }

    /// <summary>
    /// Reads the tension at pln width, the point count and then the points. The fill mode passed on
    /// is Winding whatever the flags hold.
    /// </summary>
    private void DrawClosedCurve(byte[] aData, int aFlags)
    {
        Pen tmpPen = this.GetResources().vds(GetObjectIndex(aFlags)) as Pen;
        int tmpOffset = 0;
        float tmpTension = __n4a44dc15364204a80fe80e90(aData, tmpOffset,
                GdiDeviceBase.pln);
        tmpOffset += GdiDeviceBase.pln;
        int tmpPointsNum = BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += GdiDeviceBase.pln;
        PointF[] tmpPoints = this.ReadPoints(aData, ref tmpOffset,
                tmpPointsNum, GetPointSize(aFlags));
        PdfFillMode tmpFillMode = PdfFillMode.Winding;

        this.ply().xda(tmpPen, tmpPoints, tmpTension, tmpFillMode);
    }

    /// <summary>
    /// Reads the tension and a start offset ahead of the count and the points. The offset is
    /// truncated to an int when passed, so 2.9 becomes 2.
    /// </summary>
    private void DrawCurve(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("YrAXhdUkc4XD8Fw6Dh47yqvukEPQciWcCqmAgIMPTWqbDuxt1giic7SPd7FJ3tLTEBaPI7KtsSTWTKN3", 6));

        Pen tmpPen = GetResources().vds(GetObjectIndex(aFlags)) as Pen;

        int tmpOffset = 0;
        float tmpTension = this.__n4a44dc15364204a80fe80e90(aData, tmpOffset,
                GdiDeviceBase.pln);
        tmpOffset += GdiDeviceBase.pln;
        float tmpOffset1 = this.__n4a44dc15364204a80fe80e90(aData, tmpOffset,
                GdiDeviceBase.pln);
        tmpOffset += GdiDeviceBase.pln;
        this.__n4a44dc15364204a80fe80e90(aData, tmpOffset, GdiDeviceBase.pln);
        tmpOffset += GdiDeviceBase.pln;
        int tmpPointsNum = BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += GdiDeviceBase.pln;
        PointF[] tmpPoints = this.ReadPoints(aData, ref tmpOffset,
                tmpPointsNum, GetPointSize(aFlags));

        // penPath holds the end-cap outline of the last pen read. When no pen with a custom end
        // cap was read last, null is passed in its place.
        PointF[] tmpPathPoints = null;
        if (penPath != null)
        {
            tmpPathPoints = penPath.PathPoints;
        }

        ply().xda(tmpPen, tmpPoints, tmpPathPoints,
            (int)tmpOffset1, 1, tmpTension);
    }

    /// <summary>
    /// The pen comes from the low byte of the flags, followed by one bounding rectangle at the
    /// point width from bit 0x4000. Without a pen nothing is drawn.
    /// </summary>
    private void DrawEllipse(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 7));

        int tmpOffset = 0;
        int tmpStructSize;
        Pen tmpPen = this.GetResources().vds(GetObjectIndex(aFlags)) as Pen;
        if (tmpPen == null)
        {
            return;
        }
        tmpStructSize = GetPointSize(aFlags);
        RectangleF tmpRect = this.ReadRectangle(aData, ref tmpOffset, tmpStructSize);

        this.ply().xda(tmpPen, tmpRect);
    }

    /// <summary>
    /// The image comes from the low byte of the flags. The layout is an attributes index, the
    /// source unit, the source rectangle at plp width, then the destination rectangle at the point
    /// width.
    /// </summary>
    private void DrawImage(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("qRDJ+De3l1cVpwNhQbgzifZijX+67Xzn9iHEmT/odo2n0n5Yu8x2UtnSvJyH63StawKrrIfqIh04+icr", 3));

        Image tmpImg
            = this.GetResources().vds(GetObjectIndex(aFlags)) as Image;
        if (tmpImg == null)
        {
            return;
        }

        int tmpOffset = 0;
        int tmpStructSize = GdiDeviceBase.pln;
        int tmpAttributesIndex
            = BitConverter.ToInt32(aData, tmpOffset);
        if (tmpAttributesIndex >= 0)
        {
            this.GetResources().vds(tmpAttributesIndex);
        }
        tmpOffset += tmpStructSize;
        GraphicsUnit tmpUnit
            = (GraphicsUnit)BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += tmpStructSize;
        tmpStructSize = GdiDeviceBase.plp;
        RectangleF tmpSrcRect = this.ReadRectangle(aData, ref tmpOffset, tmpStructSize);
        tmpStructSize = this.GetPointSize(aFlags);
        RectangleF tmpDestRect = this.ReadRectangle(aData, ref tmpOffset, tmpStructSize);
        // ToPngStream re-encodes bitmaps that are not PNG. A null stream means the stored image is
        // drawn as it is; otherwise a decoded copy is drawn, and both the copy and its stream are
        // disposed right after, while the stored image stays in the store.
        MemoryStream tmpStream = this.ToPngStream(tmpImg);

        if (tmpStream == null)
        {
            ply().xda(tmpImg, tmpDestRect, tmpSrcRect, tmpUnit);
            return;
        }

        Image tmpImage = Image.FromStream(tmpStream);
        ply().xda(tmpImage, tmpDestRect, tmpSrcRect, tmpUnit);
        tmpImage.Dispose();
        tmpStream.Dispose();
        tmpImage = null;
        tmpStream = null;
    }

    /// <summary>
    /// Works like DrawImage, but the destination is a point count followed by the points. Image
    /// attributes are passed on when the index is not negative and names an ImageAttributes object;
    /// otherwise null is passed.
    /// </summary>
    private void DrawImagePoints(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("2erw371sO+jAzSNQldbJzlE8GHdfWGCAJJNEvA6ZAo91bMJiWHmxbriB+5/xKtyfU96Te9YssAjqOZxB", 3));

        Image tmpImg
            = this.GetResources().vds(GetObjectIndex(aFlags)) as Image;

        if (tmpImg == null)
        {
            return;
        }

        int tmpOffset = 0;
        int tmpStructSize = GdiDeviceBase.pln;
        int tmpAttributesIndex = BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += tmpStructSize;
        ImageAttributes tmpAttributes = null;
        if (tmpAttributesIndex >= 0)
        {
            tmpAttributes = this.GetResources().vds(tmpAttributesIndex) as ImageAttributes;
        }
        int tmpFlags = BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += tmpStructSize;
        GraphicsUnit tmpUnit = (GraphicsUnit)tmpFlags;
        tmpStructSize = GdiDeviceBase.plp;
        RectangleF tmpSrcRect = this.ReadRectangle(aData, ref tmpOffset, tmpStructSize);
        int tmpPointsNum = BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += tmpStructSize;
        tmpStructSize = GetPointSize(aFlags);
        PointF[] tmpPoints = this.ReadPoints(aData, ref tmpOffset,
                tmpPointsNum, tmpStructSize);
        // The same PNG re-encoding and disposal rule as DrawImage applies, with the points and
        // attributes passed unchanged.
        MemoryStream tmpStream = this.ToPngStream(tmpImg);

        if (tmpStream == null)
        {
            ply().xda(tmpImg, tmpPoints, tmpSrcRect,
                    tmpUnit, tmpAttributes);
            return;
        }

        Image tmpImage = Image.FromStream(tmpStream);
        ply().xda(tmpImage, tmpPoints, tmpSrcRect,
                tmpUnit, tmpAttributes);
        tmpImage.Dispose();
        tmpStream.Dispose();

        tmpImage = null;
        tmpStream = null;
    }

    /// <summary>
    /// A point count, then the points at the width from bit 0x4000. The pen comes from the low byte
    /// of the flags, and a missing pen skips the record.
    /// </summary>
    private void DrawLines(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("8Yd2l/3iRkTOWno5soGhIZiT29kNRvlHU3NQR3jsP0Y=", 11));
        Pen tmpPen = this.GetResources().vds(GetObjectIndex(aFlags)) as Pen;
        if (tmpPen == null)
        {
            return;
        }

        int tmpOffset = 0;
        int tmpStructSize = GdiDeviceBase.pln;
        int tmpPointsNum = BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += tmpStructSize;
        tmpStructSize = GetPointSize(aFlags);
        PointF[] tmpPoints = this.ReadPoints(aData, ref tmpOffset,
                tmpPointsNum, tmpStructSize);
        this.ply().xda(tmpPen, tmpPoints);
    }

    /// <summary>
    /// The pen index is the first Int32 of the data, while the path index is the low byte of the
    /// flags. Both must resolve to the right type, or nothing is drawn.
    /// </summary>
    private void DrawPath(byte[] aData, int aFlags)
    {
        int tmpPenIndex = 0;
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("GX3210zPfguymeEd8NB6QNu7h8zTCEG3NDV2vZfabIfelJAwJZPgH77k3tBlJQCHoBp/LCzG3al7uZE4", 11));

        tmpPenIndex = BitConverter.ToInt32(aData, 0);
        Pen tmpPen = this.GetResources().vds(tmpPenIndex) as Pen;

        int tmpPathIndex = GetObjectIndex(aFlags);
        GraphicsPath tmpPath = this.GetResources().vds(tmpPathIndex) as GraphicsPath;

        if (tmpPen == null)
        {
            return;
        }
        if (tmpPath == null)
        {
            return;
        }

        this.ply().xda(tmpPen, tmpPath);
    }

    /// <summary>
    /// Uses the same layout as DrawArc: both angles at plp width, then the rectangle at the point
    /// width from the flags.
    /// </summary>
    private void DrawPie(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("WucGGmuq5lxdg2w/X6SubegFTUvK06q3qCahfHo36nPh3991HQ9IFslJ0qCwdtT8KsldgTSee696PoZ5", 14));
        Pen tmpPen = this.GetResources().vds(GetObjectIndex(aFlags)) as Pen;
        if (tmpPen == null)
        {
            return;
        }

        int tmpOffset = 0;
        int tmpStructSize = GdiDeviceBase.plp;
        float tmpStartAngle = this.__n4a44dc15364204a80fe80e90(aData, tmpOffset,
                tmpStructSize);
        tmpOffset += tmpStructSize;
        float tmpSweepAngle = this.__n4a44dc15364204a80fe80e90(aData, tmpOffset,
                tmpStructSize);
        tmpOffset += tmpStructSize;
        tmpStructSize = GetPointSize(aFlags);
        RectangleF tmpArcRect = this.ReadRectangle(aData, ref tmpOffset, tmpStructSize);
        this.ply().xda(tmpPen, tmpArcRect, tmpStartAngle, tmpSweepAngle);
    }

    /// <summary>
    /// A rectangle count, then that many rectangles at the point width. A count of zero passes an
    /// empty array to ply().xda.
    /// </summary>
    private void DrawRects(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("W141fVDqWk5XsnxuSyIKCuQo7+0O1f3BWyDzfR4sBjaN/eCQa3kxzhZmQ/b3tblpgleW0iso20Dds+e6", 13));

        Pen tmpPen = this.GetResources().vds(GetObjectIndex(aFlags)) as Pen;
        if (tmpPen == null)
        {
            return;
        }

        int tmpOffset = 0;
        int tmpStructSize = GdiDeviceBase.pln;
        int tmpRectsNum = BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += tmpStructSize;
        tmpStructSize = GetPointSize(aFlags);
        RectangleF[] tmpRects = new RectangleF[tmpRectsNum];
        for (int i = 0; i < tmpRectsNum; ++i)
        {
            RectangleF tmpRect = this.ReadRectangle(aData, ref tmpOffset, tmpStructSize);
            tmpRects[i] = tmpRect;
        }

        this.ply().xda(tmpPen, tmpRects);
    }

    /// <summary>
    /// Reads the font (low byte of the flags), the brush, the format index, the text length, the
    /// layout rectangle and then the UTF-16 text. The font may be replaced by one from ply().xdu()
    /// or by the family named through PdfNamedAction.b, with the baseline kept in place. The text
    /// is drawn as a filled path when it holds Devanagari characters, otherwise as text with or
    /// without the format.
    /// </summary>
    private void DrawString(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 15));

        int tmpOffset = 0;
        int tmpStructSize = GdiDeviceBase.plp;
        bool tmpIsPathText = false;
        bool tmpIsSolidColor;
        Font tmpFont = this.GetResources().vdq(GetObjectIndex(aFlags));

        Brush tmpBrush = this.ReadBrushOrColor(aData, ref tmpOffset, aFlags,
              out tmpIsSolidColor);
        // ply().xdg(false) runs before any font lookup; the branches below call ply().xdg(true)
        // each time they take a font from a private collection.
        this.ply().xdg(false);
        Int32 tmpStringFormatIndex = BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += GdiDeviceBase.pln;
        // A negative index means no format. A stored object that is not a StringFormat also gives
        // null.
        StringFormat tmpStringFormat = tmpStringFormatIndex >= 0
            ? this.GetResources().vds(tmpStringFormatIndex) as StringFormat
            : null;
        int tmpLength = BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += GdiDeviceBase.pln;
        RectangleF tmpLayoutRect = this.ReadRectangle(aData, ref tmpOffset, tmpStructSize);
        // The length counts UTF-16 characters, so 5 characters take 10 bytes starting right after
        // the layout rectangle.
        char[] tmpChars = System.Text.Encoding.Unicode.GetChars(aData, tmpOffset, tmpLength * 2);
        string tmpText = new string(tmpChars);

        if (CosName.__ne7f6c011776e8db7cd330b54(tmpText))
        {
            // Substitution is only considered when the PDF font built from the GDI font reports,
            // through GetLineInFont, that it cannot hold the text.
            PdfFontBase tmpPdfFont = new PdfTrueTypeFont(tmpFont);
            if (!tmpPdfFont.GetLineInFont(tmpText))
            {
                // For right-to-left formats, the font is replaced outright by the family named
                // through PdfNamedAction.b, and the layout rectangle is moved so the baseline
                // stays where the old font had it.
                if (tmpStringFormat != null
                    && (tmpStringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font tmpOldFont = tmpFont.Clone() as Font;
                    tmpFont = new Font(PdfNamedAction.b("0ICQKc5DBGTalLESI7ooETEcLM21v6Vl/TDMjvfPNqcP0yx9HuDV6hsIkGbWgFWN", 15), tmpFont.Size, tmpFont.Style);
                    this.AdjustBaseline(tmpOldFont, tmpFont, ref tmpLayoutRect);
                    tmpOldFont.Dispose();
                    tmpOldFont = null;
                }
                else if (tmpFont.Name.ToLower().Equals(PdfNamedAction.b("0ICQKc5DBGTalLESI7ooETEcLM21v6Vl/TDMjvfPNqcP0yx9HuDV6hsIkGbWgFWN", 15)))
                {
                    // Private fonts are keyed by the lowercase original name: first with the style
                    // suffix from ply().xde(style), then without it. A hit builds the font from
                    // the first family of that collection at the same size and style.
                    string tmpFontKey = tmpFont.OriginalFontName.ToLowerInvariant();
                    string tmpStyledFontKey = string.Concat(tmpFontKey, this.ply().xde(tmpFont.Style));
                    if (this.ply().xdu().Count > 0 && this.ply().xdu().ContainsKey(tmpStyledFontKey))
                    {
                        FontEntry tmpEntry = this.ply().xdu()[tmpStyledFontKey];
                        PrivateFontCollection tmpCollection = tmpEntry.ajmt();
                        tmpFont = new Font(tmpCollection.Families[0], tmpFont.Size, tmpFont.Style);
                        this.ply().xdg(true);
                    }
                    else if (this.ply().xdu().Count > 0 && this.ply().xdu().ContainsKey(tmpFontKey))
                    {
                        FontEntry tmpEntry = this.ply().xdu()[tmpFontKey];
                        PrivateFontCollection tmpCollection = tmpEntry.ajmt();
                        tmpFont = new Font(tmpCollection.Families[0], tmpFont.Size, tmpFont.Style);
                        this.ply().xdg(true);
                    }
                    else
                    {
                        // When no private font matches, the family named through PdfNamedAction.b
                        // is used, and the baseline is adjusted to the old font.
                        Font tmpOldFont = tmpFont.Clone() as Font;
                        tmpFont = new Font(PdfNamedAction.b("0ICQKc5DBGTalLESI7ooETEcLM21v6Vl/TDMjvfPNqcP0yx9HuDV6hsIkGbWgFWN", 15), tmpFont.Size, tmpFont.Style);
                        this.AdjustBaseline(tmpOldFont, tmpFont, ref tmpLayoutRect);
                        tmpOldFont.Dispose();
                        tmpOldFont = null;
                    }
                }
            }
            // Path drawing is chosen only for text with a character in U+0900..U+097F; other text
            // keeps the normal text path.
            tmpIsPathText = this.ContainsDevanagari(tmpText);
        }

        // This second pass runs for every string, not only those matching the test above. It
        // repeats the private-font lookup whenever the current font's name matches the name from
        // PdfNamedAction.b, including a font substituted just above.
        if (tmpFont.Name.ToLower().Equals(PdfNamedAction.b("0ICQKc5DBGTalLESI7ooETEcLM21v6Vl/TDMjvfPNqcP0yx9HuDV6hsIkGbWgFWN", 15)))
        {
            string tmpFontKey = tmpFont.OriginalFontName.ToLowerInvariant();
            string tmpStyledFontKey = string.Concat(tmpFontKey, this.ply().xde(tmpFont.Style));
            if (this.ply().xdu().Count > 0 && this.ply().xdu().ContainsKey(tmpStyledFontKey))
            {
                FontEntry tmpEntry = this.ply().xdu()[tmpStyledFontKey];
                PrivateFontCollection tmpCollection = tmpEntry.ajmt();
                tmpFont = new Font(tmpCollection.Families[0], tmpFont.Size, tmpFont.Style);
                this.ply().xdg(true);
            }
            else if (this.ply().xdu().Count > 0 && this.ply().xdu().ContainsKey(tmpFontKey))
            {
                FontEntry tmpEntry = this.ply().xdu()[tmpFontKey];
                PrivateFontCollection tmpCollection = tmpEntry.ajmt();
                tmpFont = new Font(tmpCollection.Families[0], tmpFont.Size, tmpFont.Style);
                this.ply().xdg(true);
            }
            else
            {
                using (Font tmpOldFont = tmpFont.Clone() as Font)
                {
                    tmpFont = new Font(PdfNamedAction.b("0ICQKc5DBGTalLESI7ooETEcLM21v6Vl/TDMjvfPNqcP0yx9HuDV6hsIkGbWgFWN", 15), tmpFont.Size, tmpFont.Style);
                    this.AdjustBaseline(tmpOldFont, tmpFont, ref tmpLayoutRect);
                    SizeF tmpOldSize = this.MeasureText(tmpText, tmpOldFont, null);
                    SizeF tmpNewSize = this.MeasureText(tmpText, tmpFont, null);
                    // Only bold substitutes are narrowed. While the substitute measures at least
                    // 0.75 points wider than the original, its size drops by 0.01 and it is
                    // measured again; a width gap of 1.2 keeps shrinking until it falls under
                    // 0.75.
                    if ((tmpFont.Style & FontStyle.Bold) == FontStyle.Bold
                        && tmpNewSize.Width - tmpOldSize.Width > 0.75)
                    {
                        float tmpFontSize = tmpFont.Size;
                        while (tmpNewSize.Width - tmpOldSize.Width >= 0.75)
                        {
                            tmpFontSize -= 0.01f;
                            tmpFont = new Font(tmpFont.Name, tmpFontSize, tmpFont.Style);
                            tmpNewSize = this.MeasureText(tmpText, tmpFont, null);
                        }
                    }
                }
            }
        }

        if (tmpIsPathText)
        {
            // The path is built from the font's family, style and size and filled with the brush,
            // so the glyph outlines come from GDI+ rather than from the PDF font.
            GraphicsPath tmpPath = new GraphicsPath();
            tmpPath.AddString(tmpText, tmpFont.FontFamily, (int)tmpFont.Style, tmpFont.Size, tmpLayoutRect, tmpStringFormat);
            ply().xda(tmpBrush, tmpPath);
            tmpPath.Dispose();
        }
        else if (tmpStringFormat != null && tmpFont != null && this.IsValidRectangle(tmpLayoutRect))
        {
            // A format together with a layout rectangle that has no NaN field selects the
            // formatted overload.
            ply().xda(tmpText, tmpFont, tmpBrush, tmpLayoutRect, tmpStringFormat);
        }
        else if (tmpFont != null && this.IsValidRectangle(tmpLayoutRect))
        {
            // For a zero-size rectangle with the family named through PdfNamedAction.b, the size
            // grows by 0.5 until the PDF font's measured height reaches the GDI height minus its
            // gap over font.Height.
            if (tmpLayoutRect.Width == 0f && tmpLayoutRect.Height == 0f
                && tmpFont.Name.ToLower().Equals(PdfNamedAction.b("0ICQKc5DBGTalLESI7ooETEcLM21v6Vl/TDMjvfPNqcP0yx9HuDV6hsIkGbWgFWN", 15)))
            {
                using (Bitmap tmpBitmap = new Bitmap(1, 1))
                {
                    using (Graphics tmpGraphics = Graphics.FromImage(tmpBitmap))
                    {
                        SizeF tmpGdiSize = tmpGraphics.MeasureString(tmpText, tmpFont);
                        SizeF tmpPdfSize = new PdfTrueTypeFont(tmpFont).MeasureString(tmpText);
                        float tmpGap = tmpGdiSize.Height - tmpFont.Height;
                        while (tmpGdiSize.Height - tmpGap > tmpPdfSize.Height)
                        {
                            float tmpFontSize = tmpFont.Size + 0.5f;
                            tmpFont = new Font(tmpFont.Name, tmpFontSize, tmpFont.Style);
                            tmpPdfSize = new PdfTrueTypeFont(tmpFont).MeasureString(tmpText);
                        }
                    }
                }
            }
            // The unformatted overload is used here, with the grown font if the loop above ran.
            ply().xda(tmpText, tmpFont, tmpBrush, tmpLayoutRect);
        }

        // Only brushes created here from an inline color are disposed; brushes taken by index
        // belong to the resource store.
        if (tmpIsSolidColor)
        {
            tmpBrush.Dispose();
            tmpBrush = null;
        }
    }

    /// <summary>
    /// A copy of GenericTypographic, so the shared instance is not changed. Trailing spaces count
    /// toward the measured width, and clipping is off. The caller must dispose the result.
    /// </summary>
    private StringFormat CreateTypographicFormat()
    {
        StringFormat tmpFormat = new StringFormat(StringFormat.GenericTypographic);
        tmpFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        tmpFormat.FormatFlags |= StringFormatFlags.NoClip;
        tmpFormat.Trimming = StringTrimming.Word;
        return tmpFormat;
    }

    /// <summary>
    /// Moves the top of the layout by the difference between the two fonts' heights, each scaled by
    /// its metrics' xey over xfh, which keeps the baseline where the old font had it. Example: old
    /// 12 x 0.8 = 9.6 and new 12 x 0.75 = 9.0, so Y grows by 0.6.
    /// </summary>
    private void AdjustBaseline(Font aOldFont, Font aNewFont, ref RectangleF aLayoutRect)
    {
        PdfFontBase tmpOldFont = new PdfTrueTypeFont(aOldFont);
        PdfFontBase tmpNewFont = new PdfTrueTypeFont(aNewFont);
        aLayoutRect.Y += tmpOldFont.Height * (tmpOldFont.Metrics.xey / tmpOldFont.Metrics.xfh)
            - tmpNewFont.Height * (tmpNewFont.Metrics.xey / tmpNewFont.Metrics.xfh);
        tmpOldFont = null;
        tmpNewFont = null;
    }

    /// <summary>
    /// DrawDriverString only obtain the location of the string, never the size.
    /// </summary>
    /// <param name="aData"></param>
    /// <param name="aFlags"></param>
    private void DrawDriverString(byte[] aData, int aFlags)
    {
        // The font comes from the low byte of the flags, and the brush follows the same
        // inline-color-or-index rule as in DrawString.
        Font tmpFont = this.GetResources().vdq(GetObjectIndex(aFlags));

        int tmpOffset = 0;
        int tmpStructSize = GdiDeviceBase.plp;
        bool tmpIsSolidColor;

        Brush tmpBrush = this.ReadBrushOrColor(aData, ref tmpOffset, aFlags,
                out tmpIsSolidColor);

        // driver string options
        tmpOffset += GdiDeviceBase.pln;
        // matrix present flag
        tmpOffset += GdiDeviceBase.pln;
        // Glyph values are read as UTF-16 characters: 3 glyphs take 6 bytes, and then 3 positions
        // follow, one for each character in order.
        int tmpGlyphCount = BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += GdiDeviceBase.pln;
        char[] tmpChars = System.Text.Encoding.Unicode.GetChars(aData, tmpOffset, tmpGlyphCount * 2);
        tmpOffset += tmpGlyphCount * 2;

        PointF tmpPoint = new PointF();
        foreach (char tmpCharacter in tmpChars)
        {
            // Each character is drawn by itself at its own position, with the top placed
            // SizeInPoints above the point and a zero-size rectangle, so no layout width applies.
            tmpPoint = this.ReadPoint(aData, ref tmpOffset, tmpStructSize);
            RectangleF tmpLayoutRect = new RectangleF(tmpPoint.X,
                    tmpPoint.Y - tmpFont.SizeInPoints, 0, 0);
            ply().xda(tmpCharacter.ToString(), tmpFont,
                    tmpBrush, tmpLayoutRect);
        }

        // An inline-color brush was created by this method and is disposed here; an indexed brush
        // stays in the store.
        if (tmpIsSolidColor)
        {
            tmpBrush.Dispose();
            tmpBrush = null;
        }
    }

    /// <summary>
    /// Skipped when ply().xdr() is true, the same test BeginContainer makes. The first Int32 is the
    /// stack index under which BeginContainer or BeginContainerNoParams stored the container; a
    /// non-container object gives null, which is still passed on.
    /// </summary>
    private void EndContainer(byte[] aData)
    {
        GraphicsContainer tmpContainer;
        if (ply().xdr())
        {
            return;
        }
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("IopN3iC9sM28iFxQ8nsSmqvukEPQciWcCqmAgIMPTWqbDuxt1giic7SPd7FJ3tLTAROh70+OLKKc3jmb", 18));

        int tmpStackIndex = System.BitConverter.ToInt32(aData, 0);
        tmpContainer = this.GetResources().vdt(tmpStackIndex)
            as System.Drawing.Drawing2D.GraphicsContainer;
        ply().xda(tmpContainer);
    }

    /// <summary>
    /// The fill mode comes from bit 0x2000 of the flags. The brush, the tension at plp width, the
    /// point count and the points follow in that order.
    /// </summary>
    private void FillClosedCurve(byte[] aData, int aFlags)
    {
        int tmpOffset = 0;

        FillMode tmpFillMode = GetFillMode(aFlags);
        Brush tmpBrush = this.ReadBrushOrColor(aData, ref tmpOffset, aFlags);
        float tmpTension = this.__n4a44dc15364204a80fe80e90(aData, tmpOffset,
              GdiDeviceBase.plp);
        tmpOffset += GdiDeviceBase.plp;

        Int32 tmpPoints = BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += GdiDeviceBase.pln;
        int tmpStructSize = GetPointSize(aFlags);
        PointF[] tmpSourcePointF = this.ReadPoints(aData, ref tmpOffset,
                tmpPoints, tmpStructSize);
        this.ply().xda(tmpBrush, tmpSourcePointF, tmpFillMode, tmpTension);
    }

    /// <summary>
    /// The brush is read first, then one bounding rectangle at the point width from bit 0x4000.
    /// </summary>
    private void FillEllipse(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 19));

        int tmpOffset = 0;
        Brush tmpBrush = this.ReadBrushOrColor(aData, ref tmpOffset, aFlags);
        int tmpStructSize = GetPointSize(aFlags);
        RectangleF tmpRect = this.ReadRectangle(aData, ref tmpOffset, tmpStructSize);
        this.ply().xda(tmpBrush, tmpRect);
    }

    /// <summary>
    /// The path comes from the low byte of the flags and the brush from the data. A missing path or
    /// a non-path object skips the fill.
    /// </summary>
    private void FillPath(byte[] aData, int aFlags)
    {
        System.Drawing.Drawing2D.GraphicsPath tmpPath = null;
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("j1Kd7Xzi7VkS3J7p+3CJtFLM65ENa1vFFkhIYKErubY=", 14));

        tmpPath = this.GetResources().vds(GetObjectIndex(aFlags)) as GraphicsPath;

        int tmpOffset = 0;
        Brush tmpBrush = this.ReadBrushOrColor(aData, ref tmpOffset, aFlags);
        if (tmpPath == null)
        {
            return;
        }
        ply().xda(tmpBrush, tmpPath);
    }

    /// <summary>
    /// The brush comes first, then the start and sweep angles at plp width, then the rectangle at
    /// the point width; the rectangle goes on as four separate values.
    /// </summary>
    private void FillPie(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("0l3oleu3RoqQAAzWwR8S0un8D0UzFmcDRNpa3AF8lM87WyMBS9d724Wo+SUpSBiCRkAC66EwnXiphps6", 5));

        int tmpOffset = 0;
        Brush tmpBrush = this.ReadBrushOrColor(aData, ref tmpOffset, aFlags);
        int tmpStructSize = GdiDeviceBase.plp;
        float tmpStartAngle = this.__n4a44dc15364204a80fe80e90(aData, tmpOffset,
                tmpStructSize);
        tmpOffset += tmpStructSize;
        float tmpSweepAngle = this.__n4a44dc15364204a80fe80e90(aData, tmpOffset,
                tmpStructSize);
        tmpOffset += tmpStructSize;
        tmpStructSize = GetPointSize(aFlags);
        RectangleF tmpRect = this.ReadRectangle(aData, ref tmpOffset, tmpStructSize);
        this.ply().xda(tmpBrush, tmpRect.X, tmpRect.Y, tmpRect.Width, tmpRect.Height, tmpStartAngle, tmpSweepAngle);
    }

    /// <summary>
    /// The brush comes first, then a point count and that many points at the width from bit 0x4000.
    /// </summary>
    private void FillPolygon(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("858FfUMB438Kpd31ePiy4fVgh+8nx5F72n0jJ/RiBuo=", 19));

        int tmpOffset = 0;
        Brush tmpBrush = this.ReadBrushOrColor(aData, ref tmpOffset, aFlags);
        int tmpStructSize = GdiDeviceBase.pln;
        int tmpPointsNum = BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += tmpStructSize;
        tmpStructSize = GetPointSize(aFlags);
        PointF[] tmpPoints = this.ReadPoints(aData, ref tmpOffset,
                tmpPointsNum, tmpStructSize);
        ply().xda(tmpBrush, tmpPoints);
    }

    /// <summary>
    /// The brush comes first, then a rectangle count and that many rectangles at the width from bit
    /// 0x4000.
    /// </summary>
    private void FillRects(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("YBGxu4P5Ec219CWZ9XDSOICqytnZ3rbi8xValxYzF7M=", 1));

        int tmpOffset = 0;
        Brush tmpBrush = this.ReadBrushOrColor(aData, ref tmpOffset, aFlags);
        int tmpStructSize = GdiDeviceBase.pln;
        int tmpRectsNum = System.BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += tmpStructSize;
        tmpStructSize = GetPointSize(aFlags);
        System.Drawing.RectangleF[] tmpRects = new RectangleF[tmpRectsNum];
        for (int i = 0; i < tmpRectsNum; ++i)
        {
            System.Drawing.RectangleF tmpRect = this.ReadRectangle(aData, ref tmpOffset, tmpStructSize);
            tmpRects[i] = tmpRect;
        }

        // While isFirstFill is true, a non-solid brush or a color with any channel at 255 drops
        // this record and clears the flag; other colors are drawn and leave it set. Example: if
        // the first fill is white (255, 255, 255), it is skipped, and every later fill is drawn.
        if (this.isFirstFill)
        {
            if (!(tmpBrush is SolidBrush))
            {
                this.isFirstFill = false;
                return;
            }
            Color tmpBrushColor = (tmpBrush as SolidBrush).Color;
            if (tmpBrushColor.R == 255)
            {
                this.isFirstFill = false;
                return;
            }
            if (tmpBrushColor.G == 255)
            {
                this.isFirstFill = false;
                return;
            }
            if (tmpBrushColor.B == 255)
            {
                this.isFirstFill = false;
                return;
            }
        }
        this.ply().xda(tmpBrush, tmpRects);
    }

    /// <summary>
    /// The brush comes from the data and the region from the low byte of the flags. A missing
    /// region or a non-region object skips the fill.
    /// </summary>
    private void FillRegion(byte[] aData, int aFlags)
    {
        System.Drawing.Region tmpRegion = null;
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("b0tPvduOF/8k/B/b+yZ0EEXpiPdhUuT/cCG4SyGIwM8=", 15));

        int tmpOffset = 0;
        Brush tmpBrush = this.ReadBrushOrColor(aData, ref tmpOffset, aFlags);
        tmpRegion = this.GetResources().vds(GetObjectIndex(aFlags)) as Region;
        if (tmpRegion == null)
        {
            return;
        }

        this.ply().xda(tmpBrush, tmpRegion);
    }

    /// <summary>
    /// Six matrix values at plp width; bit 0x2000 of the flags selects Append, otherwise Prepend.
    /// </summary>
    private void MultiplyWorldTransform(byte[] aData, Int32 aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 3));

        int tmpOffset = 0;
        int tmpStructSize = GdiDeviceBase.plp;
        Matrix tmpMatrix = this.ReadMatrix(aData, ref tmpOffset, tmpStructSize);
        MatrixOrder tmpMatrixOrder = GetMatrixOrder(aFlags);
        this.ply().xda(tmpMatrix, tmpMatrixOrder);
    }

    /// <summary>
    /// Builds one object from an Object record and stores it under the index in the low byte of the
    /// flags, with the type taken from the next byte. A type not listed, or a reader that returns
    /// null, stores nothing.
    /// </summary>
    private void ProcessObject(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 18));

        // Masking with 0xFF00 keeps the type bits in place without shifting, so ObjectType is
        // compared in that shifted form: flags 0x0203 give type bits 0x0200 and index 3.
        LanvoDex.Graphics.Images.Metafiles.ObjectType tmpType
            = (LanvoDex.Graphics.Images.Metafiles.ObjectType)(aFlags & 0xFF00);
        int tmpObjectIndex = GetObjectIndex(aFlags);
        int tmpOffset = 0;
        object tmpObject = null;

        switch (tmpType)
        {
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Brush:
                tmpObject = this.ReadBrush(aData, ref tmpOffset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Pen:
                tmpObject = this.ReadPen(aData, ref tmpOffset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Path:
                tmpObject = this.ReadPath(aData, ref tmpOffset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Region:
                tmpObject = this.ReadRegion(aData, ref tmpOffset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Image:
                tmpObject = this.ReadImage(aData, ref tmpOffset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Font:
                tmpObject = this.ReadFont(aData, ref tmpOffset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.StringFormat:
                tmpObject = this.ReadStringFormat(aData, ref tmpOffset);
                break;
        }

        if (tmpObject != null)
        {
            this.GetResources().vdr(tmpObjectIndex, tmpObject);
        }
    }

    /// <summary>
    /// Two offsets, x then y, each read at plp width.
    /// </summary>
    private void OffsetClip(byte[] aData)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 0));

        int tmpOffset = 0;
        int tmpStructSize = GdiDeviceBase.plp;
        float tmpOffsetX = __n4a44dc15364204a80fe80e90(aData, tmpOffset, tmpStructSize);
        tmpOffset += tmpStructSize;
        float tmpOffsetY = __n4a44dc15364204a80fe80e90(aData, tmpOffset, tmpStructSize);
        tmpOffset += tmpStructSize;
        this.ply().xda(tmpOffsetX, tmpOffsetY);
    }

    /// <summary>
    /// Checks the data and then calls ply().xea(); the record has no other content.
    /// </summary>
    private void ResetClip(byte[] aData)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("opLz4OgGJu3TX/8p6jaHxA==", 5));

        this.ply().xea();
    }

    /// <summary>
    /// Checks the data and then calls ply().xeb(); the record has no other content.
    /// </summary>
    private void ResetWorldTransform(byte[] aData)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("vthaXxK/lprAxJALR/KF1A==", 2));

        this.ply().xeb();
    }

    /// <summary>
    /// Looks up the state that Save stored under the stack index in the first Int32. A non-state
    /// object gives null, which is still passed on.
    /// </summary>
    private void Restore(byte[] aData)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("5sPblMnXfoXlOksA7OVk/w==", 3));

        GraphicsState tmpState;
        int tmpStackIndex = BitConverter.ToInt32(aData, 0);
        tmpState = this.GetResources().vdt(tmpStackIndex)
            as System.Drawing.Drawing2D.GraphicsState;

        this.ply().xda(tmpState);
    }

    /// <summary>
    /// One angle at plp width; the matrix order comes from bit 0x2000 of the flags.
    /// </summary>
    private void RotateWorldTransform(byte[] aData, Int32 aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 6));

        int tmpOffset = 0;
        int tmpStructSize = GdiDeviceBase.plp;
        float tmpAngle = __n4a44dc15364204a80fe80e90(aData, tmpOffset, tmpStructSize);
        MatrixOrder tmpMatrixOrder = GetMatrixOrder(aFlags);
        this.ply().xda(tmpAngle, tmpMatrixOrder);
    }

    /// <summary>
    /// Stores the state returned by ply().xec() under the stack index from the data, where Restore
    /// finds it later.
    /// </summary>
    private void Save(byte[] aData)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 15));

        int tmpStackIndex = BitConverter.ToInt32(aData, 0);
        this.GetResources().__nd4735e3a265e16eee03f5971(tmpStackIndex,
                this.ply().xec());
    }

    /// <summary>
    /// Scale factors x then y at plp width; the matrix order comes from bit 0x2000 of the flags.
    /// </summary>
    private void ScaleWorldTransform(byte[] aData, Int32 aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));

        int tmpOffset = 0;
        int tmpStructSize = GdiDeviceBase.plp;
        float tmpScaleX = __n4a44dc15364204a80fe80e90(aData, tmpOffset, tmpStructSize);
        tmpOffset += tmpStructSize;
        float tmpScaleY = __n4a44dc15364204a80fe80e90(aData, tmpOffset, tmpStructSize);
        tmpOffset += tmpStructSize;
        MatrixOrder tmpMatrixOrder = GetMatrixOrder(aFlags);
        this.ply().xde(tmpScaleX, tmpScaleY, tmpMatrixOrder);
    }

    /// <summary>
    /// Only checks the data; antialias records change nothing in the output.
    /// </summary>
    private void SetAntiAliasMode(byte[] aData, Int32 aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
    }

    /// <summary>
    /// The combine mode comes from bits 8-15 of the flags and the path from the low byte. A missing
    /// path leaves the clip as it is.
    /// </summary>
    private void SetClipPath(byte[] aData, Int32 aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 16));

        CombineMode tmpCombineMode = GetCombineMode(aFlags);
        using (GraphicsPath tmpPath = this.GetResources().vds(GetObjectIndex(aFlags)) as GraphicsPath)
        {
            if (tmpPath != null)
            {
                this.ply().xda(tmpPath, tmpCombineMode);
            }
        }
    }

    /// <summary>
    /// The rectangle is read at plp width whatever bit 0x4000 says; the combine mode comes from
    /// bits 8-15 of the flags.
    /// </summary>
    private void SetClipRect(byte[] aData, Int32 aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 16));

        int tmpOffset = 0;
        int tmpStructSize = GdiDeviceBase.plp;
        RectangleF tmpRect = this.ReadRectangle(aData, ref tmpOffset, tmpStructSize);
        CombineMode tmpCombineMode = GetCombineMode(aFlags);
        this.ply().xda(tmpRect, tmpCombineMode);
    }

    /// <summary>
    /// A missing region, or one that IsEmpty reports empty against the object from the store's
    /// parameterless vdq(), leaves the clip unchanged.
    /// </summary>
    private void SetClipRegion(byte[] aData, int aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("+9IfIeKTaze/yqRk+F7r2g==", 1));

        CombineMode tmpCombineMode = GetCombineMode(aFlags);
        Region tmpRegion = this.GetResources().vds(GetObjectIndex(aFlags)) as Region;
        if (tmpRegion == null)
        {
            return;
        }
        if (tmpRegion.IsEmpty(this.GetResources().vdq()))
        {
            return;
        }
        this.ply().xda(tmpRegion, tmpCombineMode);
    }

    /// <summary>
    /// Compositing mode, compositing quality, interpolation, pixel offset and text contrast records
    /// are all consumed here with no effect.
    /// </summary>
    private void SetCompositingMode(byte[] aData, Int32 aFlags)
    {
        return;
    }

    private void SetCompositingQuality(byte[] aData, Int32 aFlags)
    {
        return;
    }

    private void SetInterpolationMode(byte[] aData, int aFlags)
    {
        return;
    }

    /// <summary>
    /// The unit is the whole flags value, and the scale is the first float of the data. A World
    /// unit changes nothing; Point stays Point, any other unit becomes Pixel, and the ply().xdm()
    /// value is multiplied by the scale, so Millimeter with scale 2 sets Pixel and doubles that
    /// value.
    /// </summary>
    private void SetPageTransform(byte[] aData, Int32 aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("j/yrgVj5+z+/vatMjhKcxg==", 5));

        GraphicsUnit tmpUnit = (GraphicsUnit)aFlags;
        float tmpSourceUnit = BitConverter.ToSingle(aData, 0);
        if (tmpUnit != GraphicsUnit.World)
        {
            this.ply().xde(tmpUnit == GraphicsUnit.Point
                    ? tmpUnit : GraphicsUnit.Pixel);
            ply().xda(ply().xdm() * tmpSourceUnit);
        }
    }

    private void SetPixelOffsetMode(byte[] aData, Int32 aFlags)
    {
        return;
    }

    /// <summary>
    /// Two Int32 values, x then y, form the origin.
    /// </summary>
    private void SetRenderingOrigin(byte[] aData)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("gg8TDSpZ+KuAeQpw/jykJA==", 2));

        int tmpOffset = 0;
        Int32 x;
        Int32 y;
        Point tmpOrigin;
        x = System.BitConverter.ToInt32(aData, tmpOffset);
        tmpOffset += GdiDeviceBase.pln;
        y = System.BitConverter.ToInt32(aData, tmpOffset);
        tmpOrigin = new Point(x, y);
        this.ply().xda(tmpOrigin);
        return;
    }

    private void SetTextContrast(Int32 aAA)
    {
        return;
    }

    /// <summary>
    /// The flags value is cast straight to TextRenderingHint and set on ply().xdj().
    /// </summary>
    private void SetTextRenderingHint(Int32 aTextRenderingHint)
    {
        TextRenderingHint tmpHint = (TextRenderingHint)aTextRenderingHint;
        this.ply().xdj().TextRenderingHint = tmpHint;
        return;
    }

    /// <summary>
    /// Reads six matrix values at plp width and passes the matrix to ply().xde.
    /// </summary>
    private void SetWorldTransform(byte[] aData)
    {
        int tmpOffset = 0;
        Int32 tmpStructSize = GdiDeviceBase.plp;
        Matrix tmpMatrix = ReadMatrix(aData, ref tmpOffset, tmpStructSize);
        this.ply().xde(tmpMatrix);
        return;
    }

    /// <summary>
    /// Two offsets at plp width, with the matrix order from bit 0x2000 of the flags.
    /// </summary>
    private void TranslateWorldTransform(byte[] aData, Int32 aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("i+DtUlMbaSqvik966rvdFQ==", 2));

        int tmpOffset = 0;
        float tmpOffsetX;
        float tmpOffsetY;
        int tmpStructSize = GdiDeviceBase.plp;
        tmpOffsetX = __n4a44dc15364204a80fe80e90(aData, tmpOffset,
              tmpStructSize);
        tmpOffset += tmpStructSize;
        tmpOffsetY = __n4a44dc15364204a80fe80e90(aData, tmpOffset,
              tmpStructSize);
        tmpOffset += tmpStructSize;
        MatrixOrder tmpMatrixOrder = GetMatrixOrder(aFlags);

        this.ply().xda(tmpOffsetX, tmpOffsetY, tmpMatrixOrder);
    }

    /// <summary>
    /// Reads the version, a skipped Int32, the optional-field flags, another skipped Int32 and the
    /// width, then each optional field in flag order, and finally the pen's brush. The order of the
    /// flag tests is the order of the data, so moving one shifts every later read.
    /// </summary>
    private System.Drawing.Pen ReadPen(byte[] aData, ref int aOffset)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));

        // Cleared for every pen so that penPath can only belong to the last pen read.
        this.penPath = null;
        Pen tmpPen1 = null;
        // Kept for the custom end-cap scan below, which looks for this same value in the data.
        int tmpPenVersion = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        aOffset = aOffset + GdiDeviceBase.pln;
        int tmpStructSize = GdiDeviceBase.plp;
        LanvoDex.Graphics.Images.Metafiles.PenFlags tmpPenFilesFlags
            = (LanvoDex.Graphics.Images.Metafiles.PenFlags)BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        aOffset = aOffset + GdiDeviceBase.pln;
        float tmpWidth = __n4a44dc15364204a80fe80e90(aData, aOffset, tmpStructSize);
        aOffset = aOffset + tmpStructSize;
        // Color.Empty is only a placeholder until the brush read at the end is assigned.
        tmpPen1 = new System.Drawing.Pen(System.Drawing.Color.Empty, tmpWidth);

        if ((tmpPenFilesFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.Transform) != 0)
        {
            Matrix pTrans = this.ReadMatrix(aData, ref aOffset,
               GdiDeviceBase.plp);
            tmpPen1.Transform = pTrans;
        }
        if ((tmpPenFilesFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.StartCap) != 0)
        {
            int tmpLineCap = BitConverter.ToInt32(aData, aOffset);
            aOffset = aOffset + GdiDeviceBase.pln;
            LineCap tmplinCap = (LineCap)tmpLineCap;
            tmpPen1.StartCap = tmplinCap;
        }
        if ((tmpPenFilesFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.EndCap) != 0)
        {
            int tmpLineCap = BitConverter.ToInt32(aData, aOffset);
            aOffset = aOffset + GdiDeviceBase.pln;
            LineCap tmpLinCap = (LineCap)tmpLineCap;
            tmpPen1.EndCap = tmpLinCap;
        }
        if ((tmpPenFilesFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.LineJoin) != 0)
        {
            int tmpLineJoiln = BitConverter.ToInt32(aData, aOffset);
            aOffset += GdiDeviceBase.pln;
            LineJoin tmpLineJoin = (LineJoin)tmpLineJoiln;
            tmpPen1.LineJoin = tmpLineJoin;
        }
        if ((tmpPenFilesFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.MiterLimit) != 0)
        {
            float tmpMiterLimit = BitConverter.ToSingle(aData, aOffset);
            aOffset = aOffset + GdiDeviceBase.plp;
            tmpPen1.MiterLimit = tmpMiterLimit;
        }
        if ((tmpPenFilesFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashStyle) != 0)
        {
            int tmpdashStyle = BitConverter.ToInt32(aData, aOffset);
            aOffset = aOffset + GdiDeviceBase.pln;
            DashStyle tmpDashStyle = (DashStyle)tmpdashStyle;
            tmpPen1.DashStyle = tmpDashStyle;
        }
        if ((tmpPenFilesFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashCap) != 0)
        {
            DashCap tmpDashCap1 = (DashCap)BitConverter.ToInt32(aData, aOffset);
            aOffset = aOffset + GdiDeviceBase.pln;
            tmpPen1.DashCap = tmpDashCap1;
        }
        if ((tmpPenFilesFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashOffset) != 0)
        {
            float tmpDashOffset = BitConverter.ToSingle(aData, aOffset);
            aOffset = aOffset + GdiDeviceBase.plp;
            tmpPen1.DashOffset = tmpDashOffset;
        }
        if ((tmpPenFilesFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashPattern) != 0)
        {
            float[] pTrans = this.ReadFloatArray(aData, ref aOffset,
               GdiDeviceBase.plp);
            tmpPen1.DashPattern = pTrans;
        }
        if ((tmpPenFilesFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.Alignment) != 0)
        {
            PenAlignment tmpAlignment =
                (PenAlignment)BitConverter.ToInt32(aData, aOffset);

            aOffset = aOffset + GdiDeviceBase.pln;
            tmpPen1.Alignment = tmpAlignment;
        }
        if ((tmpPenFilesFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CompoundArray) != 0)
        {
            float[] tcompoundArr = ReadFloatArray(aData, ref aOffset,
               GdiDeviceBase.plp);
            tmpPen1.CompoundArray = tcompoundArr;
        }
        // Custom start-cap data is skipped by its length prefix without being applied to the pen.
        if ((tmpPenFilesFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CustomStartCap) != 0)
        {
            int tmpCapSize = BitConverter.ToInt32(aData, aOffset);
            aOffset = aOffset + GdiDeviceBase.pln;
            aOffset = aOffset + tmpCapSize;
        }
        // Skips four Int32 values and reads the cap value. It then moves one Int32 at a time until
        // it meets an Int32 equal to the pen version, parses the cap outline from there, and
        // copies it into penPath.
        if ((tmpPenFilesFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CustomEndCap) != 0)
        {
            aOffset = aOffset + GdiDeviceBase.pln;
            aOffset = aOffset + GdiDeviceBase.pln;
            aOffset = aOffset + GdiDeviceBase.pln;
            aOffset = aOffset + GdiDeviceBase.pln;
            LineCap tmpEndCap = (LineCap)BitConverter.ToInt32(aData, aOffset);
            int tmpMarker = 0;
            do
            {
                aOffset = aOffset + GdiDeviceBase.pln;
                tmpMarker = BitConverter.ToInt32(aData, aOffset);
            }
            while (tmpMarker != tmpPenVersion);

            GraphicsPath tmpGraphicsPath = ReadPenPath(aData, ref aOffset, (int)tmpPenFilesFlags);
            this.penPath = new GraphicsPath(tmpGraphicsPath.PathPoints, tmpGraphicsPath.PathTypes);
            tmpPen1.Width = tmpWidth;
            tmpPen1.EndCap = tmpEndCap;
        }
        // The brush data follows the optional fields and is parsed in place by ReadBrush.
        Brush tBrsh = this.ReadBrush(aData, ref aOffset);
        tmpPen1.Brush = tBrsh;

        return tmpPen1;
    }

    /// <summary>
    /// Skips one Int32, reads the point count, skips another Int32, then reads the points and one
    /// type byte per point; aOffset ends just after the type bytes.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath ReadPenPath(byte[] aData, ref int aOffset, int aFlag)
    {
        GraphicsPath tmpPath = null;
        PointF[] tmpPoints = null;
        int tmpCount = 0;
        byte[] tmpTypes = null;

        aOffset = aOffset + GdiDeviceBase.pln;

        tmpCount = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        tmpPoints = new PointF[tmpCount];

        aOffset = aOffset + GdiDeviceBase.pln;
        tmpPoints = this.ReadPoints(aData, ref aOffset, tmpCount,
            GetPointSize(aFlag));

        tmpTypes = new byte[tmpCount];
        Array.Copy(aData, aOffset, tmpTypes, 0, tmpCount);
        tmpPath = new GraphicsPath(tmpPoints, tmpTypes);
        aOffset = aOffset + tmpCount;
        return tmpPath;
    }

    /// <summary>
    /// Skips the version, reads the image type and returns null for Unknown. A bitmap with nonzero
    /// width, height and stride is rebuilt from raw pixels; any other bitmap treats the rest of the
    /// data as an encoded image, and a metafile uses a length-prefixed block.
    /// </summary>
    private Image ReadImage(byte[] aData, ref int aOffset)
    {
        Image tmpImage = null;
        LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat tmpObjectType;
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("ka/OSMpZ8FCobEX+ZWb5cZb8j5+zmwxBhbHkA333pxE=", 12));

        aOffset = aOffset + GdiDeviceBase.pln;
        int tmpStructSize = GdiDeviceBase.pln;

        Int32 tmpType = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + tmpStructSize;
        tmpObjectType = (LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat)tmpType;

        if (tmpObjectType == LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat.Unknown)
        {
            return tmpImage;
        }

        bool tmpIsRawBitmap = false;
        int tmpLenght = 0;
        if (tmpObjectType == LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(aData, aOffset);
            aOffset = aOffset + tmpStructSize;
            int height = BitConverter.ToInt32(aData, aOffset);
            aOffset = aOffset + tmpStructSize;
            int tmpStride = BitConverter.ToInt32(aData, aOffset);
            aOffset = aOffset + tmpStructSize;
            int tmpPixformat = BitConverter.ToInt32(aData, aOffset);
            PixelFormat tmpPixelformat = (PixelFormat)tmpPixformat;
            aOffset = aOffset + tmpStructSize;

            // Width, height or stride at zero means the pixels are stored in an encoded format
            // rather than raw.
            tmpIsRawBitmap = width != 0 && height != 0 && tmpStride != 0;
            aOffset = aOffset + GdiDeviceBase.pln;

            if (tmpIsRawBitmap)
            {
                // Negative sizes, or a pixel block longer than the bytes left, throw. The long
                // math keeps stride times height from overflowing: stride 12 with height 3 needs
                // 36 bytes after the offset.
                if (width < 0 || height < 0 || tmpStride < 0
                    || (long)tmpStride * height > (long)aData.Length - aOffset)
                {
                    throw new ArgumentOutOfRangeException("aData");
                }
                tmpLenght = tmpStride * height;
                byte[] tmpSrcDataBytes = new byte[tmpLenght];
                Array.Copy(aData, aOffset, tmpSrcDataBytes, 0, tmpLenght);
                Bitmap tmpBmp = new Bitmap(width, height, tmpPixelformat);
                BitmapData tmpBmpData = tmpBmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, tmpPixelformat);
                System.IntPtr tmpScan0 = tmpBmpData.Scan0;
                // Rows are copied one at a time because the stride GDI+ picks can differ from the
                // stored one. Each row copies the smaller of the two, so a stored stride of 12
                // against a locked stride of 16 copies 12 bytes.
                int tmpRowLength = Math.Min(tmpStride, Math.Abs(tmpBmpData.Stride));
                for (int tmpRow = 0; tmpRow < height; ++tmpRow)
                {
                    System.IntPtr tmpRowPtr = new System.IntPtr(tmpScan0.ToInt64() + (long)tmpRow * tmpBmpData.Stride);
                    Marshal.Copy(tmpSrcDataBytes, tmpRow * tmpStride, tmpRowPtr, tmpRowLength);
                }
                tmpBmp.UnlockBits(tmpBmpData);
                tmpImage = tmpBmp;
                tmpSrcDataBytes = null;
            }
            else
            {
                tmpLenght = aData.Length - aOffset;
            }
        }
        else if (tmpObjectType == LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat.Metafile)
        {
            // Metafile data has one more Int32 skipped before its byte length.
            aOffset = aOffset + GdiDeviceBase.pln;
            tmpLenght = BitConverter.ToInt32(aData, aOffset);
            aOffset = aOffset + GdiDeviceBase.pln;
        }

        if (!tmpIsRawBitmap)
        {
            // The stream wraps the record buffer from the current offset. Image.FromStream needs
            // its stream to stay open for the life of the image, and this one is left open.
            MemoryStream ms = new MemoryStream(aData, aOffset, tmpLenght);
            tmpImage = Image.FromStream(ms);
        }
        return tmpImage;
    }

    /// <summary>
    /// Skips the version, then reads the count and the path flags; the fill mode comes from bit
    /// 0x2000 and the point width from bit 0x4000. Points and one type byte per point follow, and
    /// the offset is padded to a multiple of four. A count of zero gives an empty path with the
    /// fill mode still set.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath ReadPath(byte[] aData, ref int aOffset)
    {
        System.Drawing.Drawing2D.GraphicsPath tmpPath = null;
        int tmpCount = 0, tmpFlags = 0;
        Int32 tmpMultipleOf4 = 0;
        System.Drawing.Drawing2D.FillMode tmpFillMode = FillMode.Alternate;

        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("trtoQEMFrPkHUg8WP8xHW+Ef07F02BkWl4IPrB/pKN3ILYRqVa00au/0ia3CLJw/", 18));

        aOffset = aOffset + GdiDeviceBase.pln;
        tmpCount = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;

        tmpFlags = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        tmpFillMode = this.GetFillMode(tmpFlags);

        if (tmpCount > 0)
        {
            int tmpStructSize = this.GetPointSize(tmpFlags);
            PointF[] tmpPoints
              = this.ReadPoints(aData, ref aOffset, tmpCount, tmpStructSize);

            byte[] tmpTypes = new byte[tmpCount];
            Array.Copy(aData, aOffset, tmpTypes, 0, tmpCount);
            tmpPath = new GraphicsPath(tmpPoints, tmpTypes);

            aOffset = aOffset + tmpCount;
            // Type bytes are padded to four-byte alignment: 5 points use 5 bytes and skip 3 more,
            // while 8 points skip none.
            tmpMultipleOf4 = tmpCount % 4;
            if (tmpMultipleOf4 > 0)
            {
                aOffset = aOffset + (4 - tmpMultipleOf4);
            }
        }
        else
        {
            tmpPath = new GraphicsPath();
        }
        tmpPath.FillMode = tmpFillMode;
        return tmpPath;
    }

    /// <summary>
    /// Skips the version, reads a node count and halves it to get the number of combine steps, then
    /// reads that many combine modes. It reads the first node and folds each further node into it
    /// with its mode.
    /// </summary>
    private System.Drawing.Region ReadRegion(byte[] aData, ref int aOffset)
    {
        System.Drawing.Region tmpRegion = null;
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("F8TMN7ZZW1dQ+4Ez2GUjXPXhLRWsx2zRFmGpxLUfChBE10xvbqjUAk/frrUrr0xA", 17));

        aOffset = aOffset + GdiDeviceBase.pln;
        int tmpStructSize = GdiDeviceBase.pln;
        Int32 tmpRegionData = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + tmpStructSize;
        // Integer halving: a count of 5 gives 2 steps, and 4 also gives 2.
        tmpRegionData = tmpRegionData / 2;
        CombineMode[] tmpCombineMode = new CombineMode[tmpRegionData];

        for (int tmpIndex = 0; tmpIndex < tmpRegionData; ++tmpIndex)
        {
            CombineMode tmpcombineMode
                            = (CombineMode)BitConverter.ToInt32(aData, aOffset);
            aOffset = aOffset + tmpStructSize;
            // Modes are stored from the back: with modes A then B in the data, B combines the
            // second node and A the third.
            tmpCombineMode[tmpCombineMode.Length - 1 - tmpIndex]
                    = tmpcombineMode;
        }

        tmpRegion = this.ReadRegionNode(aData, ref aOffset, tmpStructSize);
        // The loop stops once the offset reaches the end of the data, so missing trailing nodes
        // leave the region as combined so far.
        for (int tmpIndex = 0; tmpIndex < tmpCombineMode.Length && aOffset < aData.Length; ++tmpIndex)
        {
            Region tmpNewRegion = this.ReadRegionNode(aData, ref aOffset,
                tmpStructSize);
            tmpRegion = this.CombineRegions(tmpRegion, tmpNewRegion,
                   tmpCombineMode[tmpIndex]);
        }
        return tmpRegion;
    }

    /// <summary>
    /// Skips the version and reads the em size, divided by the ply().xdm() value. It then reads the
    /// unit, the style, a skipped Int32, the name length in characters and the UTF-16 family name;
    /// a length of 5 reads 10 bytes.
    /// </summary>
    private System.Drawing.Font ReadFont(byte[] aData, ref int aOffset)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("4gNE8zK83smuE6w84Db7t6045yzmwKjLXtbhZWKDbeQ=", 15));
        aOffset = aOffset + GdiDeviceBase.pln;
        int tmpStructSize = GdiDeviceBase.plp;
        float emSize = __n4a44dc15364204a80fe80e90(aData, aOffset, tmpStructSize);
        aOffset = aOffset + tmpStructSize;
        emSize = emSize / ply().xdm();
        int gUnit = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        GraphicsUnit graphicsUnit = (GraphicsUnit)gUnit;
        int gStyle = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        FontStyle fontStyle = (FontStyle)gStyle;
        aOffset = aOffset + GdiDeviceBase.pln;
        int tmpFontLength = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        int tmpDataLengthInByte = tmpFontLength * 2;
        char[] tmpChars = System.Text.Encoding.Unicode.GetChars(aData,
              aOffset, tmpDataLengthInByte);
        aOffset = aOffset + tmpDataLengthInByte;
        String tmpFamilyName = new String(tmpChars);
        return new System.Drawing.Font(tmpFamilyName, emSize, fontStyle, graphicsUnit);
    }

    /// <summary>
    /// Skips the version, then reads in order: the format flags, a skipped Int32, alignment, line
    /// alignment, digit substitution method and language, first tab offset, hotkey prefix, three
    /// skipped values, trimming, the tab-stop and range counts, and finally the tab stops and the
    /// ranges.
    /// </summary>
    private System.Drawing.StringFormat ReadStringFormat(byte[] aData, ref int aOffset)
    {
        System.Drawing.StringFormat tmpStringFormat = null;
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("9mdQDAD7gPEMKJPPnX6L8iJyPIkUXaU/hv85muKnqWE=", 9));

        aOffset = aOffset + GdiDeviceBase.pln;

        int tmpStructSize = GdiDeviceBase.pln;
        int tmpFormatFlags = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + tmpStructSize;

        tmpStringFormat = new StringFormat((StringFormatFlags)tmpFormatFlags);

        aOffset = aOffset + tmpStructSize;
        int tmpAlignment = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + tmpStructSize;
        StringAlignment stringAlignment = (StringAlignment)tmpAlignment;
        tmpStringFormat.Alignment = stringAlignment;

        int tmpLineAlign = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + tmpStructSize;
        StringAlignment stringLineAlignment = (StringAlignment)tmpLineAlign;
        tmpStringFormat.LineAlignment = stringLineAlignment;

        int tmpDigitSubstitutionMethod = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + tmpStructSize;
        StringDigitSubstitute stringDigitSubstitutionMethod = (StringDigitSubstitute)tmpDigitSubstitutionMethod;
        // Only the low 16 bits are kept as the language: 0x00010409 becomes 0x0409.
        Int32 tmpDigitSubstitutionLanguage = BitConverter.ToInt32(aData, aOffset) & 0x0000FFFF;
        aOffset = aOffset + tmpStructSize;
        tmpStringFormat.SetDigitSubstitution(tmpDigitSubstitutionLanguage, stringDigitSubstitutionMethod);

        float tmpFirsetTabOffset = BitConverter.ToSingle(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.plp;
        int tmpHotkeyPrefix = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + tmpStructSize;
        System.Drawing.Text.HotkeyPrefix hotkeyPrefix = (System.Drawing.Text.HotkeyPrefix)tmpHotkeyPrefix;
        tmpStringFormat.HotkeyPrefix = hotkeyPrefix;

        aOffset = aOffset + sizeof(Int32) * 3;//LeadingMargin TrailingMargin Tracking
        int tmpTrimming = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + tmpStructSize;
        StringTrimming trimming = (StringTrimming)tmpTrimming;
        tmpStringFormat.Trimming = trimming;

        Int32 tmpTabStopCount = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + tmpStructSize;
        Int32 tmpCharacterRangeCount = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + tmpStructSize;

        if (tmpTabStopCount > 0)
        {
            float[] TabStops = new float[tmpTabStopCount];
            for (Int32 j = 0; j < tmpTabStopCount; ++j)
            {
                TabStops[j] = BitConverter.ToSingle(aData, aOffset);
                aOffset = aOffset + GdiDeviceBase.plp;
            }
            // The first tab offset read earlier is applied only when at least one tab stop is
            // present.
            tmpStringFormat.SetTabStops(tmpFirsetTabOffset, TabStops);
        }
        if (tmpCharacterRangeCount > 0)
        {
            CharacterRange[] aCharRange = new CharacterRange[tmpCharacterRangeCount];
            for (Int32 k = 0; k < tmpCharacterRangeCount; ++k)
            {
                Int32 startIndex = BitConverter.ToInt32(aData, aOffset);
                aOffset = aOffset + GdiDeviceBase.pln;
                Int32 endIndex = BitConverter.ToInt32(aData, aOffset);
                aOffset = aOffset + GdiDeviceBase.pln;
                // Ranges are stored as a start and an end and become a start and a length: 2 and 7
                // give CharacterRange(2, 5).
                aCharRange[k] = new CharacterRange(startIndex, (endIndex - startIndex));
            }
            tmpStringFormat.SetMeasurableCharacterRanges(aCharRange);
        }
        return tmpStringFormat;
    }

    /// <summary>
    /// Skips the version, reads the brush type and hands the rest to the matching reader. An
    /// unlisted type returns null, which ProcessObject then does not store.
    /// </summary>
    private System.Drawing.Brush ReadBrush(byte[] aData, ref int aOffset)
    {
        LanvoDex.Graphics.Images.Metafiles.BrushType tmpBrushTypes;
        System.Drawing.Brush brush = null;
        int tmpType;
        aOffset = aOffset + GdiDeviceBase.pln;
        tmpType = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        tmpBrushTypes = (LanvoDex.Graphics.Images.Metafiles.BrushType)tmpType;

        switch (tmpBrushTypes)
        {
            case LanvoDex.Graphics.Images.Metafiles.BrushType.SolidBrush:
                Color tmpSolidBrushColor = this.ReadColor(aData, ref aOffset);
                brush = new System.Drawing.SolidBrush(tmpSolidBrushColor);
                break;
            case LanvoDex.Graphics.Images.Metafiles.BrushType.HatchBrush:
                brush = ReadHatchBrush(aData, ref aOffset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.BrushType.TextureBrush:
                brush = ReadTextureBrush(aData, ref aOffset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(aData, ref aOffset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(aData, ref aOffset);
                break;
        }

        return brush;
    }

    /// <summary>
    /// Reads the hatch style, then the foreground color and the background color, each as four
    /// bytes.
    /// </summary>
    private System.Drawing.Brush ReadHatchBrush(byte[] aData, ref int aOffset)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("AhiowYjdwsjhxo6WoY4NyRPCAFSuyDN32nfSjjmMwgFuGWHYi8XeBGQHatzxywnJOcdMGO5wh6fPN21E", 12));

        int tmpstructSize = GdiDeviceBase.pln;
        Int32 tmpHatchStyle = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + tmpstructSize;
        HatchStyle tmpHatchStyle1 = (HatchStyle)tmpHatchStyle;
        Color tmpHatchColorForegroung = this.ReadColor(aData, ref aOffset);
        Color tmpHatchColorBackgroung = this.ReadColor(aData, ref aOffset);
        HatchBrush tmpHatchBrush = new HatchBrush(tmpHatchStyle1, tmpHatchColorForegroung, tmpHatchColorBackgroung);
        return tmpHatchBrush;
    }

    /// <summary>
    /// Reads the flags, the wrap mode, a rectangle at plp width and four colors, of which the first
    /// two become the start and end colors at angle 0. An optional transform, blend and color blend
    /// follow in that order as the flags say, and the color blend is read only while data remains.
    /// Gamma correction follows its flag.
    /// </summary>
    private System.Drawing.Brush ReadLinearGradientBrush(byte[] aData, ref int aOffset)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 9));

        LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags gradientBrushFlags;
        Int32 tmpColorCount = 4;
        Int32 tmpStructSize = GdiDeviceBase.pln;
        System.Drawing.Drawing2D.WrapMode tmpWrapMode;
        Color[] tmpColors;
        RectangleF tmpRect;
        Color tmpColorsPresent;

        gradientBrushFlags = this.ReadGradientFlags(aData, ref aOffset);

        tmpWrapMode = this.ReadWrapMode(aData, ref aOffset);

        tmpStructSize = GdiDeviceBase.plp;
        tmpRect = this.ReadRectangle(aData, ref aOffset, tmpStructSize);

        tmpColors = new Color[tmpColorCount];
        for (int i = 0; i < tmpColorCount; ++i)
        {
            tmpColorsPresent = this.ReadColor(aData, ref aOffset);
            tmpColors[i] = tmpColorsPresent;
        }

        System.Drawing.Drawing2D.LinearGradientBrush tmpLinearGradientBrush
              = new System.Drawing.Drawing2D.LinearGradientBrush(tmpRect, tmpColors[0], tmpColors[1], 0.0F);
        // A fresh Blend is set first, so a brush without blend data keeps that default.
        System.Drawing.Drawing2D.Blend tmpBlend = new System.Drawing.Drawing2D.Blend();
        tmpLinearGradientBrush.Blend = tmpBlend;
        tmpLinearGradientBrush.WrapMode = tmpWrapMode;

        if ((gradientBrushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Matrix) != 0)
        {
            Matrix trans = this.ReadMatrix(aData, ref aOffset, tmpStructSize);
            tmpLinearGradientBrush.Transform = trans;
        }

        if ((gradientBrushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Blend) != 0)
        {
            float[] tmpPositions;
            float[] tmpFactors;
            aOffset = this.ReadBlend(aData, aOffset, GdiDeviceBase.plp, out tmpPositions, out tmpFactors);
            Blend blend = new Blend();
            blend.Factors = tmpFactors;
            blend.Positions = tmpPositions;
            tmpLinearGradientBrush.Blend = blend;
        }

        if ((gradientBrushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.ColorBlend) != 0
            && aOffset < aData.Length)
        {
            ColorBlend tmpColorBlend = this.ReadColorBlend(aData, ref aOffset, GdiDeviceBase.plp);
            tmpLinearGradientBrush.InterpolationColors = tmpColorBlend;
        }

        tmpLinearGradientBrush.GammaCorrection
            = (gradientBrushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.GammaCorrection) != 0;
        return tmpLinearGradientBrush;
    }

    /// <summary>
    /// Reads the flags, wrap mode, center color and center point, then the surround colors with
    /// their count, then the boundary path. The brush is built from the path's points; optional
    /// transform, blend, color blend and focus scales follow in that order.
    /// </summary>
    private System.Drawing.Brush ReadPathGradientBrush(byte[] aData, ref int aOffset)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));

        System.Drawing.Drawing2D.PathGradientBrush tmpPathBrush;
        LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags gradientBrushFlag;
        System.Drawing.Drawing2D.WrapMode tmpWrapMode;
        Color tmpCenterColor;
        PointF tmpCentrePoint;
        Color[] tmpSurroundColors;
        int tmpLength;
        PointF tmpFocusScales;

        gradientBrushFlag = this.ReadGradientFlags(aData, ref aOffset);

        tmpWrapMode = this.ReadWrapMode(aData, ref aOffset);

        tmpCenterColor = this.ReadColor(aData, ref aOffset);
        tmpCentrePoint = this.ReadPoint(aData, ref aOffset, GdiDeviceBase.plp);
        tmpLength = System.BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        tmpSurroundColors = new System.Drawing.Color[tmpLength];
        for (Int32 i = 0; i < tmpLength; i++)
        {
            System.Drawing.Color clr = this.ReadColor(aData, ref aOffset);
            tmpSurroundColors[i] = clr;
        }

        // boundary path size
        aOffset = aOffset + GdiDeviceBase.pln;
        GraphicsPath tmpPath = this.ReadPath(aData, ref aOffset);
        tmpPathBrush = new PathGradientBrush(tmpPath.PathPoints, tmpWrapMode);
        tmpPathBrush.CenterColor = tmpCenterColor;
        tmpPathBrush.CenterPoint = tmpCentrePoint;
        tmpPathBrush.SurroundColors = tmpSurroundColors;

        Blend tmpBlend = new Blend();
        tmpPathBrush.Blend = tmpBlend;

        if ((gradientBrushFlag & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Matrix) != 0)
        {
            Matrix trans = this.ReadMatrix(aData, ref aOffset,
               GdiDeviceBase.plp);
            tmpPathBrush.Transform = trans;
        }

        if ((gradientBrushFlag & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Blend) != 0)
        {
            float[] tmpPositions;
            float[] tmpFactors;
            aOffset = this.ReadBlend(aData, aOffset,
                GdiDeviceBase.plp, out tmpPositions,
                out tmpFactors);
            Blend blend = new Blend();
            blend.Factors = tmpFactors;
            blend.Positions = tmpPositions;
            tmpPathBrush.Blend = blend;
        }

        if ((gradientBrushFlag & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.ColorBlend) != 0)
        {
            ColorBlend tmpColorBlend = this.ReadColorBlend(aData, ref aOffset,
               GdiDeviceBase.plp);
            tmpPathBrush.InterpolationColors = tmpColorBlend;
        }

        if ((gradientBrushFlag & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.FocusScales) != 0)
        {
            // One Int32 is skipped before the two focus-scale values.
            aOffset = aOffset + GdiDeviceBase.pln;
            tmpFocusScales = this.ReadPoint(aData, ref aOffset, GdiDeviceBase.plp);
            tmpPathBrush.FocusScales = tmpFocusScales;
        }

        return tmpPathBrush;
    }

    /// <summary>
    /// Reads the flags, where bit 2 means a transform follows, then the wrap mode, the optional
    /// matrix and the image through ReadImage.
    /// </summary>
    private System.Drawing.Brush ReadTextureBrush(byte[] aData, ref int aOffset)
    {
        TextureBrush tmpTextureBrush = null;
        int flags;
        bool tmpHasTransform;
        System.Drawing.Drawing2D.WrapMode tmpWrapMode;
        System.Drawing.Drawing2D.Matrix tmpTransform = null;
        Image tmpImage;

        flags = System.BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        tmpHasTransform = ((flags & 2) != 0);
        tmpWrapMode = this.ReadWrapMode(aData, ref aOffset);
        if (tmpHasTransform)
        {
            tmpTransform = this.ReadMatrix(aData, ref aOffset,
                   GdiDeviceBase.plp);
        }
        tmpImage = this.ReadImage(aData, ref aOffset);
        tmpTextureBrush = new TextureBrush(tmpImage, tmpWrapMode);
        if (tmpHasTransform)
        {
            tmpTextureBrush.Transform = tmpTransform;
        }
        return tmpTextureBrush;
    }

    /// <summary>
    /// Bit 0x4000 of the flags selects GdiDeviceBase.plo as the width of each coordinate; otherwise
    /// plp is used. Flags 0x4003 read coordinates at plo width, and 0x0003 at plp.
    /// </summary>
    private int GetPointSize(Int32 aFlags)
    {
        if ((aFlags & 0x4000) != 0)
        {
            return GdiDeviceBase.plo;
        }
        return GdiDeviceBase.plp;
    }

    /// <summary>
    /// Reads one Int32 and casts it to WrapMode.
    /// </summary>
    private System.Drawing.Drawing2D.WrapMode ReadWrapMode(byte[] aData, ref int aOffset)
    {
        int tmpWrapMode = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        return (System.Drawing.Drawing2D.WrapMode)tmpWrapMode;
    }

    /// <summary>
    /// Reads one Int32 and casts it to GradientBrushFlags.
    /// </summary>
    private LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags ReadGradientFlags(byte[] aData, ref int aOffset)
    {
        int tmpGradientBrushFlagsInt = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags tmpGrdFlags = (LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags)tmpGradientBrushFlagsInt;
        return tmpGrdFlags;
    }

    /// <summary>
    /// Unlike the other readers, it takes the offset by value and returns the new one. It reads a
    /// count, that many positions, then that many factors, and sorts both by position together:
    /// positions 1, 0 with factors 0.2, 0.9 become 0, 1 with 0.9, 0.2.
    /// </summary>
    private int ReadBlend(byte[] aData, int aOffset, Int32 aSize, out float[] aPositions, out float[] aFactors)
    {
        int tmpTemp = System.BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        aPositions = new Single[tmpTemp];
        aFactors = new Single[tmpTemp];

        for (Int32 i = 0; i < tmpTemp; ++i)
        {
            aPositions[i] = this.__n4a44dc15364204a80fe80e90(aData, aOffset, GdiDeviceBase.plp);
            aOffset = aOffset + GdiDeviceBase.plp;
        }

        for (int i = 0; i < tmpTemp; ++i)
        {
            aFactors[i] = this.__n4a44dc15364204a80fe80e90(aData, aOffset, GdiDeviceBase.plp);
            aOffset = aOffset + GdiDeviceBase.plp;
        }

        Array.Sort(aPositions, aFactors);

        return aOffset;
    }

    /// <summary>
    /// Reads a count, the positions at aFloatArraySize width, then one color per position.
    /// Array.Sort moves each color along with its position, so positions stored out of order stay
    /// paired with their colors.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] aData, ref int aOffset, int aFloatArraySize)
    {
        Color[] tmpColorsFade;
        int tmpPositionNum = 0;
        Int32 tmpIndex = 0;
        Int32 tmpPositionArrayNum;
        float[] tmpPositions;
        System.Drawing.Drawing2D.ColorBlend tmpSrcColorBlend;

        tmpPositionArrayNum = System.BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        tmpPositions = new float[tmpPositionArrayNum];

        for (; tmpPositionNum < tmpPositionArrayNum; ++tmpPositionNum)
        {
            float tmpPosition = this.__n4a44dc15364204a80fe80e90(aData, aOffset, aFloatArraySize);
            aOffset = aOffset + aFloatArraySize;
            tmpPositions[tmpPositionNum] = tmpPosition;
        }

        tmpColorsFade = new Color[tmpPositionArrayNum];

        for (; tmpIndex < tmpPositionArrayNum; ++tmpIndex)
        {
            System.Drawing.Color tmpColorFade = this.ReadColor(aData, ref aOffset);
            tmpColorsFade[tmpIndex] = tmpColorFade;
        }

        tmpSrcColorBlend = new System.Drawing.Drawing2D.ColorBlend(tmpPositionArrayNum);
        Array.Sort(tmpPositions, tmpColorsFade);
        tmpSrcColorBlend.Positions = tmpPositions;
        tmpSrcColorBlend.Colors = tmpColorsFade;
        return tmpSrcColorBlend;
    }

    /// <summary>
    /// Reads aPointsNum points in a row at the given width; a count of zero gives an empty array
    /// and leaves the offset unchanged.
    /// </summary>
    private System.Drawing.PointF[] ReadPoints(byte[] aData, ref int aOffset,
              Int32 aPointsNum, Int32 ptrStruSize)
    {
        System.Drawing.PointF[] aPoints = new PointF[aPointsNum];
        for (Int32 i = 0; i < aPointsNum; ++i)
        {
            aPoints[i] = this.ReadPoint(aData, ref aOffset, ptrStruSize);
        }
        return aPoints;
    }

    /// <summary>
    /// Reads x then y, each aFormat wide, and advances the offset by twice that width.
    /// </summary>
    private System.Drawing.PointF ReadPoint(byte[] aData, ref int aOffset
              , Int32 aFormat)
    {
        float tmpPointsX = this.__n4a44dc15364204a80fe80e90(aData, aOffset,
              aFormat);
        aOffset = aOffset + aFormat;
        float tmpPointsY = this.__n4a44dc15364204a80fe80e90(aData, aOffset,
              aFormat);
        aOffset = aOffset + aFormat;
        System.Drawing.PointF tmpaPoints = new PointF(tmpPointsX, tmpPointsY);
        return tmpaPoints;
    }

    /// <summary>
    /// Reads x, y, width and height in that order, each aStructSize wide, and advances the offset
    /// by four times aStructSize.
    /// </summary>
    private System.Drawing.RectangleF ReadRectangle(byte[] aData, ref int aOffset,
           Int32 aStructSize)
    {
        float x, y, w, h;
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("uJMCmny2hXF6/HLOeJ5GVsQSTABu+3O+nuSBF1SsSJw=", 7));

        x = this.__n4a44dc15364204a80fe80e90(aData, aOffset, aStructSize);
        aOffset = aOffset + aStructSize;
        y = this.__n4a44dc15364204a80fe80e90(aData, aOffset, aStructSize);
        aOffset = aOffset + aStructSize;
        w = this.__n4a44dc15364204a80fe80e90(aData, aOffset, aStructSize);
        aOffset = aOffset + aStructSize;
        h = this.__n4a44dc15364204a80fe80e90(aData, aOffset, aStructSize);
        aOffset = aOffset + aStructSize;

        return new RectangleF(x, y, w, h);
    }

    /// <summary>
    /// Reads an Int32 at aOffset but leaves aOffset unchanged, so a caller that reads more after it
    /// must advance the offset itself.
    /// </summary>
    private Int32 ReadIndex(byte[] aData, ref int aOffset)
    {
        int tmpStackIndex = System.BitConverter.ToInt32(aData, aOffset);
        return tmpStackIndex;
    }

    /// <summary>
    /// Reads four bytes as blue, green, red and alpha: bytes 10, 20, 30, 255 give an opaque color
    /// with red 30, green 20 and blue 10.
    /// </summary>
    private System.Drawing.Color ReadColor(byte[] aData, ref int aOffset)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("bPC6gOgFtJwtYVDKoVMGGQ==", 1));

        byte tmpColorValue1 = aData[aOffset];
        aOffset++;
        byte tmpColorValue2 = aData[aOffset];
        aOffset++;
        byte tmpColorValue3 = aData[aOffset];
        aOffset++;
        byte tmpColorValue4 = aData[aOffset];
        aOffset++;
        Color tmpResultColor = Color.FromArgb(tmpColorValue4, tmpColorValue3, tmpColorValue2, tmpColorValue1);
        return tmpResultColor;
    }

    /// <summary>
    /// Six values in Matrix constructor order (m11, m12, m21, m22, dx, dy), each aFormat wide.
    /// </summary>
    private System.Drawing.Drawing2D.Matrix ReadMatrix(byte[] aData, ref int aOffset, Int32 aFormat)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("aPl1qkSJ6cO2SAoPH6x44VnPGnq59i5cecNSaZtEXH0=", 18));

        float[] tmpMatrixEntries = new float[6];
        for (int i = 0; i < tmpMatrixEntries.Length; ++i)
        {
            tmpMatrixEntries[i]
                    = this.__n4a44dc15364204a80fe80e90(aData, aOffset, aFormat);
            aOffset = aOffset + aFormat;
        }
        Matrix tmpMatrix = new Matrix(tmpMatrixEntries[0], tmpMatrixEntries[1],
                tmpMatrixEntries[2], tmpMatrixEntries[3],
                tmpMatrixEntries[4], tmpMatrixEntries[5]);
        return tmpMatrix;
    }

    /// <summary>
    /// Takes bits 8-15 of the flags as a CombineMode: flags 0x0105 give 1, which is Intersect.
    /// </summary>
    private System.Drawing.Drawing2D.CombineMode GetCombineMode(Int32 aFlag)
    {
        int tmpflag;
        tmpflag = aFlag >> 8 & 0xFF;
        System.Drawing.Drawing2D.CombineMode combineMode = (System.Drawing.Drawing2D.CombineMode)tmpflag;
        return combineMode;
    }

    /// <summary>
    /// Bit 0x2000 set means Append; clear means Prepend.
    /// </summary>
    private System.Drawing.Drawing2D.MatrixOrder GetMatrixOrder(Int32 aFlag)
    {
        if ((aFlag & 0x2000) != 0)
            return System.Drawing.Drawing2D.MatrixOrder.Append;
        else
            return System.Drawing.Drawing2D.MatrixOrder.Prepend;
    }

    /// <summary>
    /// Reads an Int32 count followed by that many values of aFormat width; a count of zero gives an
    /// empty array.
    /// </summary>
    private float[] ReadFloatArray(byte[] aData, ref int aOffset, Int32 aFormat)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        float[] tmpDashpatternnum;
        int tmpShort = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        tmpDashpatternnum = new float[tmpShort];
        for (int i = 0; i < tmpShort; ++i)
        {
            float x = this.__n4a44dc15364204a80fe80e90(aData, aOffset, aFormat);
            aOffset = aOffset + aFormat;
            tmpDashpatternnum[i] = x;
        }
        return tmpDashpatternnum;
    }

    /// <summary>
    /// Skips one Int32 before the path data, then parses the path with ReadPath, which also skips
    /// its own leading Int32.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] aData, ref int tmpOffset
              , Int32 aFlags)
    {
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("xHLdfMAiM6GEaIy7kEGLxA==", 8));

        tmpOffset = tmpOffset + GdiDeviceBase.pln;
        System.Drawing.Drawing2D.GraphicsPath path = this.ReadPath(aData, ref tmpOffset);
        return path;
    }

    /// <summary>
    /// Reads the node type and builds a region from a rectangle (with aFlag used as the coordinate
    /// width), from a path, or as the empty or the infinite region. An unlisted type returns null,
    /// which makes CombineRegions throw.
    /// </summary>
    private Region ReadRegionNode(byte[] aData, ref int aOffset, Int32 aFlag)
    {
        Region tmpRegion = null;
        LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState tmpState;
        if (aData == null)
            throw new ArgumentNullException(PdfNamedAction.b("ZeFFvZ13U8j70xqKzAEsxn7vEMC9k7AcOyl1u3B9+Yc=", 9));

        Int32 tmpInitState = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + GdiDeviceBase.pln;
        tmpState = (LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState)tmpInitState;

        switch (tmpState)
        {
            case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.Rectangle:
                RectangleF tmpRect = this.ReadRectangle(aData, ref aOffset, aFlag);
                tmpRegion = new Region(tmpRect);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.GraphpicsPath:
                {
                    GraphicsPath tmpPath = this.ReadRegionPath(aData, ref aOffset, aFlag);
                    if (tmpPath != null)
                    {
                        tmpRegion = new Region(tmpPath);
                    }
                }
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.Empty:
                tmpRegion = new Region(RectangleF.Empty);
                tmpRegion.MakeEmpty();
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.Infinity:
                tmpRegion = new Region();
                tmpRegion.MakeInfinite();
                break;
        }
        return tmpRegion;
    }

    /// <summary>
    /// Replace returns a clone of the new region. Each other listed mode changes aFromRegion in
    /// place and returns it, and an unlisted mode returns it unchanged.
    /// </summary>
    private System.Drawing.Region CombineRegions(
             System.Drawing.Region aFromRegion,
             System.Drawing.Region aToRegion,
             System.Drawing.Drawing2D.CombineMode aCombinMode)
    {
        if (aFromRegion == null)
            throw new ArgumentNullException(PdfNamedAction.b("lTv7wHTYU375T+TIHPFx6cIpweUExmswOPGU/tjwuuQ=", 16));
        if (aToRegion == null)
            throw new ArgumentNullException(PdfNamedAction.b("lTv7wHTYU375T+TIHPFx6cIpweUExmswOPGU/tjwuuQ=", 16));

        CombineMode tmpCombine = aCombinMode;

        switch (tmpCombine)
        {
            case CombineMode.Replace:
                aFromRegion = aToRegion.Clone();
                break;
            case CombineMode.Intersect:
                aFromRegion.Intersect(aToRegion);
                break;
            case CombineMode.Complement:
                aFromRegion.Complement(aToRegion);
                break;
            case CombineMode.Union:
                aFromRegion.Union(aToRegion);
                break;
            case CombineMode.Xor:
                aFromRegion.Xor(aToRegion);
                break;
            case CombineMode.Exclude:
                aFromRegion.Exclude(aToRegion);
                break;
            default:
                break;
        }

        return aFromRegion;
    }

    /// <summary>
    /// Returns the low byte of the flags: 0x8203 gives 3.
    /// </summary>
    private Int32 GetObjectIndex(Int32 aExtraInformation)
    {
        int tmpType = aExtraInformation & 0xFF;
        return tmpType;
    }

    /// <summary>
    /// Bit 0x8000 marks an inline color in place of a brush index.
    /// </summary>
    private bool IsSolidColor(Int32 aFlags)
    {
        return ((aFlags & 0x8000) > 0);
    }

    /// <summary>
    /// Bit 0x2000 set gives Winding and clear gives Alternate. GetMatrixOrder reads the same bit as
    /// Append, so the meaning of that bit depends on the record type.
    /// </summary>
    private System.Drawing.Drawing2D.FillMode GetFillMode(Int32 aFlags)
    {
        FillMode fillMode;

        if ((aFlags & 0x2000) != 0)
        {
            fillMode = FillMode.Winding;
        }
        else
        {
            fillMode = FillMode.Alternate;
        }
        return fillMode;
    }

    /// <summary>
    /// With bit 0x8000, the four color bytes become a new SolidBrush. Otherwise an Int32 brush
    /// index is read and resolved through the store's vdr. Callers of this overload cannot tell
    /// which case happened.
    /// </summary>
    private Brush ReadBrushOrColor(byte[] aData, ref int aOffset, Int32 aFlag)
    {
        System.Drawing.Brush tmpBrush = null;
        System.Drawing.Color tmpSolidColor;
        if (this.IsSolidColor(aFlag))
        {
            tmpSolidColor = this.ReadColor(aData, ref aOffset);
            tmpBrush = new System.Drawing.SolidBrush(tmpSolidColor);
        }
        else
        {
            int tmpBrushIndex = BitConverter.ToInt32(aData, aOffset);
            aOffset = aOffset + GdiDeviceBase.pln;

            tmpBrush = this.GetResources().vdr(tmpBrushIndex);
        }

        return tmpBrush;
    }

    /// <summary>
    /// Reads the same way as the overload above and reports through aIsSolidColor whether the brush
    /// was created here, and so whether the caller must dispose it.
    /// </summary>
    private System.Drawing.Brush ReadBrushOrColor(byte[] aData, ref int aOffset,
              Int32 aFlag, out bool aIsSolidColor)
    {
        System.Drawing.Brush tmpBrush = null;
        System.Drawing.Color tmpSolidBursh;
        if (this.IsSolidColor(aFlag))
        {
            tmpSolidBursh = this.ReadColor(aData, ref aOffset);
            tmpBrush = new System.Drawing.SolidBrush(tmpSolidBursh);
            aIsSolidColor = true;
        }
        else
        {
            int tmpBrushIndex = BitConverter.ToInt32(aData, aOffset);
            aOffset = aOffset + GdiDeviceBase.pln;
            tmpBrush = this.GetResources().vdr(tmpBrushIndex);
            aIsSolidColor = false;
        }

        return tmpBrush;
    }

    /// <summary>
    /// Reads four Int32 values as x, y, width and height.
    /// </summary>
    private System.Drawing.Rectangle ReadIntRectangle(byte[] aData, ref int aOffset)
    {
        int tmpStructSize = GdiDeviceBase.pln;
        int x = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + tmpStructSize;
        int y = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + tmpStructSize;
        int w = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + tmpStructSize;
        int h = BitConverter.ToInt32(aData, aOffset);
        aOffset = aOffset + tmpStructSize;
        System.Drawing.Rectangle tmpTest1 = new System.Drawing.Rectangle(x, y, w, h);
        return tmpTest1;
    }

    /// <summary>
    /// Turns GDI passthrough on at a GetDC record unless the metafile type is EmfPlusDual. It then
    /// forwards each following record in EmfMin..EmfMax to the five-argument overload, and the
    /// first record outside that range turns passthrough off without being forwarded.
    /// </summary>
    private void PlayEmfRecord(EmfPlusRecordType aRecordType, Int32 aFlags, Int32 aSize,
                   IntPtr aData, PlayRecordCallback aCallback)
    {
        if (aRecordType == EmfPlusRecordType.GetDC
            && __n6b51d431df5d7f141cbececc() != MetafileType.EmfPlusDual)
        {
            this.playGdiRecords = true;
            return;
        }

        if (!this.playGdiRecords)
        {
            return;
        }

        bool tmpIsGdiRecord = aRecordType >= EmfPlusRecordType.EmfMin
            && aRecordType <= EmfPlusRecordType.EmfMax;
        if (tmpIsGdiRecord)
        {
            this.__n6b51d431df5d7f141cbececc(aRecordType, aFlags, aSize, aData, aCallback);
        }
        else
        {
            this.playGdiRecords = false;
        }
    }

    /// <summary>
    /// Rejects only NaN fields; zero, negative and infinite values pass.
    /// </summary>
    private bool IsValidRectangle(RectangleF aRect)
    {
        if (Single.IsNaN(aRect.X))
        {
            return false;
        }
        if (Single.IsNaN(aRect.Y))
        {
            return false;
        }
        if (Single.IsNaN(aRect.Width))
        {
            return false;
        }
        return !Single.IsNaN(aRect.Height);
    }

    /// <summary>
    /// Returns null for a null image, a non-bitmap or one already in PNG format. It also returns
    /// null when no encoder has the MIME type returned by PdfNamedAction.b, or when saving fails.
    /// Otherwise it returns the image re-encoded with quality 100.
    /// </summary>
    private MemoryStream ToPngStream(Image image)
    {
        if (image == null)
        {
            return null;
        }
        if (!(image is Bitmap))
        {
            return null;
        }
        if (image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }

        MemoryStream ms = new MemoryStream();
        EncoderParameter iVP = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters eps = new EncoderParameters(1);
        eps.Param[0] = iVP;
        ImageCodecInfo[] icInfos = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo myIci = null;
        foreach (ImageCodecInfo item in icInfos)
        {
            if (item.MimeType == PdfNamedAction.b("8TyqM+jD8/Y9JpKatnjXYmSqerQQ2KK+rH5Q7pyiSs+P0R0cRnFWtubJ3+RvvI1P", 19))
            {
                myIci = item;
                break;
            }
        }

        if (myIci == null)
        {
            ms.Dispose();
            ms = null;
            return ms;
        }

        try
        {
            try
            {
                image.Save(ms, myIci, eps);
            }
            catch
            {
                ms.Dispose();
                ms = null;
            }
        }
        finally
        {
            iVP.Dispose();
            iVP = null;
            myIci = null;
        }

        return ms;
    }

    /// <summary>
    /// Returns true at the first character in U+0900..U+097F; an empty string gives false.
    /// </summary>
    private bool ContainsDevanagari(string aText)
    {
        bool returnValue = false;
        foreach (char c in aText)
        {
            if (c >= (char)0x0900 && c <= (char)0x097F)
            {
                returnValue = true;
                break;
            }
        }
        return returnValue;
    }
    #endregion
}
