/*
 * Plays back EMF and EMF+ metafiles by decoding each record's byte payload and forwarding drawing,
 * transform, clipping and state operations to the converter returned by GetConverter. The base
 * player enumerates records through the callback built by CreateEnumerateProc. EnumerateRecord
 * copies each payload into a managed array and lets PlayGdiRecord replay plain GDI records that
 * follow a GetDC record, then dispatches on the record type. Object records decode pens, brushes,
 * paths, regions, images, fonts and string formats into the lazily created ObjectTable, keyed by
 * the low byte of the flags, and later drawing records look them up by that same index. ReadHeader
 * sets scaling and initializes the converter's graphics, and EndOfFile releases them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using Metafiles = LanvoDex.Graphics.Images.Metafiles;

/// <summary>
/// Emf文件的绘制类
/// </summary>
internal class MetafileRenderer : EmfPlayer
{
    /// <summary>
    /// Backing field for ObjectTable. It is created on first access and disposed and nulled in
    /// DisposeResources, so a later access starts a new, empty table.
    /// </summary>
    private ObjectTable objectStore;
    /// <summary>
    /// Unit convertors built from the target width and height passed to either constructor.
    /// </summary>
    private LanvoDex.Graphics.PdfUnitConvertor widthConverter;
    private LanvoDex.Graphics.PdfUnitConvertor heightConverter;
    /// <summary>
    /// Assigned only by the type-and-size constructor. The converter-based constructor leaves the
    /// default value, and PlayGdiRecord's EmfPlusDual test reads this value through MetafileType.
    /// </summary>
    private MetafileType metafileType;
    /// <summary>
    /// True from a GetDC record in a non-dual metafile until the next record outside the GDI record
    /// range. While it is set, PlayGdiRecord replays GDI-range records through PlayRecord.
    /// </summary>
    private bool playGdiRecords;
    /// <summary>
    /// Path of the custom end cap read by the most recent pen definition. ReadPen clears it before
    /// each pen, and DrawCurve passes its points to the converter.
    /// </summary>
    private GraphicsPath penPath;
    /// <summary>
    /// Starts true in both constructors and is read and cleared only by FillRects.
    /// </summary>
    private bool brushColorSupported;

    /// <summary>
    /// Hands the size to the base player and keeps the metafile type that the MetafileType property
    /// reports.
    /// </summary>
    public MetafileRenderer(MetafileType type, SizeF size)
        : base(size)
    {
        brushColorSupported = true;
        metafileType = type;
        widthConverter = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        heightConverter = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Builds on an existing brush converter instead of a size. The metafile type is not set here,
    /// so MetafileType returns the enum's default.
    /// </summary>
    public MetafileRenderer(BrushConverter converter, SizeF size)
        : base(converter)
    {
        brushColorSupported = true;
        widthConverter = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        heightConverter = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    #region 重写
    /// <summary>
    /// 获取此 <see cref="Metafile"/> 的类型。
    /// </summary>
    public override MetafileType MetafileType
    {
        get
        {
            return metafileType;
        }
    }

    /// <summary>
    /// 获取存储对象绘制的对象
    /// </summary>
    private ObjectTable ObjectTable
    {
        // Lazy creation means playback that never defines, saves or containers anything allocates
        // no table.
        get
        {
            if (objectStore == null)
            {
                objectStore = new ObjectTable();
            }
            return objectStore;
        }
    }

    /// <summary>
    /// 释放绘制时使用的资源
    /// </summary>
    public override void DisposeResources()
    {
        // The base player's resources go first, then the object table and the cached cap path.
        // Nulling both fields makes a second call skip them, and the next ObjectTable access
        // builds a fresh table.
        base.DisposeResources();
        if (objectStore != null)
        {
            objectStore.Dispose();
            objectStore = null;
        }
        if (penPath != null)
        {
            penPath.Dispose();
            penPath = null;
        }
    }
    #endregion

    #region 绘制图形的方法

    /// <summary>
    /// 对要呈现的元文件调用 enumerateMetafile 方法的每条记录。
    /// </summary>
    /// <returns>
    /// <see cref="System.Drawing.Graphics.EnumerateMetafileProc"/>。
    /// </returns>
    protected override System.Drawing.Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        // Binds EnumerateRecord as the per-record callback that the base player passes to metafile
        // enumeration.
        return new System.Drawing.Graphics.EnumerateMetafileProc(EnumerateRecord);
    }

    /// <summary>
    /// 绘制图形对象到当前图形设备
    /// </summary>
    /// <param name="recordType">图形对象的类型</param>
    /// <param name="flags">记录的标记</param>
    /// <param name="dataSize">数据的大小</param>
    /// <param name="data">对象数据</param>
    /// <param name="callbackData">整个绘制图形的数据</param>
    /// <returns>true 继续绘制对象</returns>
    private bool EnumerateRecord(EmfPlusRecordType recordType,
                                  int flags,
                                  int dataSize,
                                  IntPtr data,
                                  PlayRecordCallback callbackData)
    {
        // The payload is copied into a managed array of exactly dataSize bytes. When data is
        // IntPtr.Zero the array keeps its zero-filled contents, so handlers always receive a
        // non-null array and their null checks never fire from this path.
        byte[] dataArray = new byte[dataSize];
        bool bSucced = true;

        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, dataArray, 0, dataSize);
        }

        // Runs before the switch for every record. This includes the GetDC record that switches
        // GDI playback on and the first non-GDI record that switches it off.
        PlayGdiRecord(recordType, flags, dataSize, data, callbackData);

        // Any exception from a handler is caught and discarded below. This includes range errors
        // from CheckCount, reads past the payload end, and the exception raised for records
        // PlayRecord refuses. A bad record skips only its own effect, and enumeration continues.
        try
        {
            // Each case hands the copied payload, and the flags word where the record uses it, to
            // exactly one handler. Types without a dedicated case fall through to the base
            // PlayRecord.
            switch (recordType)
            {
                #region Metafile Records

                case EmfPlusRecordType.EmfHeader:
                    // The header handler establishes scaling and initializes the converter
                    // graphics, so it must run before any drawing record reaches the converter.
                    ReadHeader(dataArray);
                    break;

                case EmfPlusRecordType.EmfEof:
                case EmfPlusRecordType.EndOfFile:
                    // The EMF and EMF+ end markers both release the converter graphics.
                    EndOfFile();
                    break;

                case EmfPlusRecordType.Header:
                    ReadPlusHeader(dataArray, flags);
                    break;
                #endregion

                #region State Records

                case EmfPlusRecordType.Object:
                    // Object definitions store decoded pens, brushes, paths and similar objects
                    // under an index. Later drawing records look them up by that index.
                    DefineObject(dataArray, flags);
                    break;

                case EmfPlusRecordType.Clear:
                    Clear(dataArray);
                    break;

                case EmfPlusRecordType.SetPageTransform:
                    // Only the first SetPageTransform record of a playback is applied. After the
                    // converter's flag is set, every later page transform record is ignored.
                    if (!GetConverter().IsPageTransformSet())
                    {
                        GetConverter().SetPageTransformSet(true);
                        SetPageTransform(dataArray, flags);
                    }
                    break;
                #endregion

                #region Object Records
                #region Pen
                //使用当前指定的笔绘制一个椭圆。
                case EmfPlusRecordType.DrawEllipse:
                    DrawEllipse(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawRects:
                    DrawRects(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawLines:
                    DrawLines(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawPie:
                    DrawPie(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawArc:
                    DrawArc(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawPath:
                    DrawPath(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawClosedCurve:
                    DrawClosedCurve(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawCurve:
                    DrawCurve(dataArray, flags);
                    break;

                //使用笔绘制一系列贝塞尔曲线。
                case EmfPlusRecordType.DrawBeziers:
                    DrawBeziers(dataArray, flags);
                    break;
                #endregion

                #region Brush
                //以当前指定的画笔绘制一个矩形集合。
                case EmfPlusRecordType.FillRects:
                    FillRects(dataArray, flags);
                    break;

                //以当前指定的画笔绘制一个字符串。
                case EmfPlusRecordType.DrawString:
                    DrawString(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawDriverString:
                    DrawDriverString(dataArray, flags);
                    break;

                case EmfPlusRecordType.FillEllipse:
                    FillEllipse(dataArray, flags);
                    break;

                case EmfPlusRecordType.FillPie:
                    FillPie(dataArray, flags);
                    break;

                case EmfPlusRecordType.FillPolygon:
                    FillPolygon(dataArray, flags);
                    break;

                case EmfPlusRecordType.FillClosedCurve:
                    FillClosedCurve(dataArray, flags);
                    break;
                #endregion

                #region GraphicsPath
                //使用当前画笔填充一个路径。
                case EmfPlusRecordType.FillPath:
                    FillPath(dataArray, flags);
                    break;
                #endregion

                #region Region
                //使用当前画笔填充一个区域。
                case EmfPlusRecordType.FillRegion:
                    FillRegion(dataArray, flags);
                    break;
                #endregion

                #region BitmapMetafile

                case EmfPlusRecordType.DrawImage:
                    DrawImage(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawImagePoints:
                    DrawImagePoints(dataArray, flags);
                    break;
                #endregion

                #region Transform
                case EmfPlusRecordType.RotateWorldTransform:
                    RotateWorldTransform(dataArray, flags);
                    break;

                case EmfPlusRecordType.ScaleWorldTransform:
                    ScaleWorldTransform(dataArray, flags);
                    break;

                case EmfPlusRecordType.TranslateWorldTransform:
                    TranslateWorldTransform(dataArray, flags);
                    break;

                case EmfPlusRecordType.MultiplyWorldTransform:
                    MultiplyWorldTransform(dataArray, flags);
                    break;

                //为后续绘图定义一个新的世界坐标系。
                case EmfPlusRecordType.SetWorldTransform:
                    SetWorldTransform(dataArray);
                    break;

                case EmfPlusRecordType.ResetWorldTransform:
                    ResetWorldTransform(dataArray);
                    break;
                #endregion

                #region Clipping

                //将旧剪切区域与一个矩形区域组合得到一个新的剪切区域
                case EmfPlusRecordType.SetClipRect:
                    SetClipRect(dataArray, flags);
                    break;

                //将旧的剪切区域与路径组合得到一个新的剪切区域
                case EmfPlusRecordType.SetClipPath:
                    SetClipPath(dataArray, flags);
                    break;

                //将旧的剪切区域与区域组合得到一个新的剪切区域
                case EmfPlusRecordType.SetClipRegion:
                    SetClipRegion(dataArray, flags);
                    break;

                //重置剪切区域为默认区域
                case EmfPlusRecordType.ResetClip:
                    ResetClip(dataArray);
                    break;

                //将剪切区域偏移
                case EmfPlusRecordType.OffsetClip:
                    OffsetClip(dataArray);
                    break;
                #endregion

                #region Render State

                case EmfPlusRecordType.SetTextRenderingHint:
                    SetTextRenderingHint(flags);
                    break;

                case EmfPlusRecordType.SetTextContrast:
                    SetTextContrast(flags);
                    break;

                case EmfPlusRecordType.SetRenderingOrigin:
                    SetRenderingOrigin(dataArray);
                    break;

                case EmfPlusRecordType.SetInterpolationMode:
                    SetInterpolationMode(dataArray, flags);
                    break;

                case EmfPlusRecordType.SetPixelOffsetMode:
                    SetPixelOffsetMode(dataArray, flags);
                    break;

                case EmfPlusRecordType.SetCompositingMode:
                    SetCompositingMode(dataArray, flags);
                    break;

                case EmfPlusRecordType.SetCompositingQuality:
                    SetCompositingQuality(dataArray, flags);
                    break;

                case EmfPlusRecordType.SetAntiAliasMode:
                    SetAntiAliasMode(dataArray, flags);
                    break;

                //将上下文保存到图形缓存中，并指定与此图像相关的一个索引
                case EmfPlusRecordType.Save:
                    Save(dataArray);
                    break;
                //检索之前保存的图形并使之成为当前图形
                case EmfPlusRecordType.Restore:
                    Restore(dataArray);
                    break;

                //开始新的图形容器，并将图形容器与索引相绑定
                case EmfPlusRecordType.BeginContainer:
                    BeginContainer(dataArray, flags);
                    break;

                case EmfPlusRecordType.BeginContainerNoParams:
                    BeginContainerNoParams(dataArray);
                    break;

                case EmfPlusRecordType.EndContainer:
                    EndContainer(dataArray);
                    break;
                #endregion
                #endregion

                //任何应用程序定义的数据都可使用此记录来保存
                case EmfPlusRecordType.Comment:
                case EmfPlusRecordType.GetDC:
                case EmfPlusRecordType.MultiFormatStart:
                case EmfPlusRecordType.MultiFormatSection:
                case EmfPlusRecordType.MultiFormatEnd:
                default:
                    // Comment, GetDC, multi-format and any unlisted record types are given to the
                    // base PlayRecord. A false return raises an exception that the surrounding
                    // catch swallows.
                    if (!PlayRecord(recordType, flags, dataSize, data, callbackData))
                    {
                        throw new Exception(string.Format("record type {0} {1} {2} {3}", recordType, flags, dataSize, data));
                    }
                    break;
            }
        }
        catch
        {
        }
        // bSucced is never changed, so the callback returns true for every record and enumeration
        // always continues.
        return bSucced;
    }

    /// <summary>
    /// 在 GetDC 记录之后播放普通的 EMF 记录
    /// </summary>
    private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // In a dual metafile, GetDC does not start GDI playback. Otherwise it only sets the flag
        // and returns; the GetDC record itself is still dispatched by the switch afterward.
        if (recordType == EmfPlusRecordType.GetDC && MetafileType != MetafileType.EmfPlusDual)
        {
            playGdiRecords = true;
            return;
        }
        if (!playGdiRecords)
        {
            return;
        }
        // Records between EmfMin and EmfMax are replayed while the flag holds. The first record
        // outside that range clears the flag, so GDI playback covers only the unbroken run of GDI
        // records after GetDC.
        bool isGdiRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
        if (isGdiRecord)
        {
            PlayRecord(recordType, flags, dataSize, data, callbackData);
        }
        else
        {
            playGdiRecords = false;
        }
    }
    #endregion

    #region 文件头
    private void ReadPlusHeader(byte[] data, int flags)
    {
        // Page unit and scale from the base player are copied into the converter only when they
        // differ from Display and 1, so default settings leave the converter untouched.
        if (GetPageUnit() != GraphicsUnit.Display)
        {
            GetConverter().SetPageUnit(GetPageUnit());
        }
        if (GetPageScale() != 1f)
        {
            GetConverter().SetPageScale(GetPageScale());
        }
    }

    private void ReadHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        // The header payload starts with the bounds rectangle stored as four Int32 values: x, y,
        // width and height.
        int offset = 0;
        Rectangle bounds = ReadRectangle(data, ref offset);
        PointF origin = bounds.Location;
        // For bounds that do not start at the origin, width and height each grow by one and the
        // location is reset. Size comparisons below then use a zero-based rectangle while origin
        // keeps the offset. Example: bounds (5, 5, 100, 50) become (0, 0, 101, 51) with origin (5,
        // 5).
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        // A nested converter scales against the header's own size, which makes both factors 1.
        // Otherwise the converter's bounds are the target. Example: bounds width 200 and target
        // width 100 give scaleX 0.5, while equal widths give exactly 1.
        SizeF size = GetConverter().IsNested() ? (SizeF)bounds.Size : GetConverter().GetBounds().Size;
        float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
        float scaleY = size.Height + origin.Y == bounds.Height ? 1f : size.Height / bounds.Height;
        PointF patternOffset = PointF.Empty;
        // A negative origin coordinate shrinks the target extent by the amount the picture reaches
        // below zero before dividing. Example: origin.X -10, target width 110 and bounds width 200
        // give (110 - 10) / 200 = 0.5. The pattern offset is the negated origin plus 2 on each
        // axis.
        if (origin != PointF.Empty)
        {
            if (origin.X < 0f)
            {
                scaleX = size.Width + origin.X == bounds.Width ? 1f : (size.Width + origin.X) / bounds.Width;
            }
            if (origin.Y < 0f)
            {
                scaleY = size.Height + origin.Y == bounds.Height ? 1f : (size.Height + origin.Y) / bounds.Height;
            }
            patternOffset = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }
        // The offset and scale are handed to the converter only when neither origin coordinate is
        // negative. For a zero origin, the offset passed is PointF.Empty.
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            GetConverter().SetPatternOffset(patternOffset, new SizeF(scaleX, scaleY));
        }
        // Converter graphics are initialized only here, when the header record is read, and
        // released in EndOfFile.
        InitializeGraphics();
    }

    private void InitializeGraphics()
    {
        GetConverter().InitializeGraphics();
    }

    /// <summary>
    /// 文件结束
    /// </summary>
    private void EndOfFile()
    {
        GetConverter().ReleaseGraphics();
    }
    #endregion

    #region 图形状态方法
    /// <summary>
    /// 保存图形状态并赋予索引
    /// </summary>
    /// <param name="data">图形状态的索引</param>
    private void Save(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        // The first Int32 of the payload is the state index. The saved GraphicsState goes into the
        // same object table, and the same index space, that holds drawing objects and containers.
        int index = BitConverter.ToInt32(data, 0);

        ObjectTable.SetObject(index, GetConverter().SaveState());
    }

    /// <summary>
    /// 检索指定索引的图形状态
    /// </summary>
    /// <param name="data">图形状态索引</param>
    private void Restore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int index = BitConverter.ToInt32(data, 0);

        // The entry is fetched with TakeObject, unlike drawing records, which use GetObject. The
        // as cast yields null for a missing entry or one that is not a GraphicsState, and that
        // null is passed on to RestoreState.
        GraphicsState state = ObjectTable.TakeObject(index) as GraphicsState;

        GetConverter().RestoreState(state);
    }

    private void BeginContainer(byte[] data, int flags)
    {
        // Nested converters ignore BeginContainer records, as EndContainer does for its records.
        if (GetConverter().IsNested())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        int offset = 0;
        int floatSize = RecordPlayerBase.FloatSize;
        // The payload holds a destination rectangle, then a source rectangle, both as floats, then
        // the Int32 container index. The flags word carries the GraphicsUnit of the source
        // rectangle.
        RectangleF destination = ReadRectangleF(data, ref offset, floatSize);
        RectangleF source = ReadRectangleF(data, ref offset, floatSize);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = GetConverter().BeginContainer(destination, source, unit);
        // PeekInt32 does not advance offset. Nothing is read after the index, so that is harmless
        // here.
        int index = PeekInt32(data, ref offset);
        ObjectTable.SetObject(index, container);
    }

    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        // A container opened without a mapping; the payload's only field is the container index at
        // offset 0.
        GraphicsContainer container = GetConverter().BeginContainer();
        int offset = 0;
        int index = PeekInt32(data, ref offset);
        ObjectTable.SetObject(index, container);
    }

    /// <summary>
    /// 检索与图形容器相绑定索引对应的图形
    /// </summary>
    private void EndContainer(byte[] data)
    {
        if (GetConverter().IsNested())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        // The index comes from the first Int32. The container stored by BeginContainer or
        // BeginContainerNoParams is fetched with TakeObject, and null is passed on when the entry
        // is absent or of another type.
        int index = BitConverter.ToInt32(data, 0);
        GraphicsContainer container = ObjectTable.TakeObject(index) as GraphicsContainer;
        GetConverter().RestoreContainer(container);
    }

    private void Clear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        int offset = 0;
        // The clear color is one 4-byte color read in blue, green, red, alpha order by ReadColor.
        Color color = ReadColor(data, ref offset);
        GetConverter().Clear(color);
    }
    #endregion

    #region 图形属性方法
    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
    }

    /// <summary>
    /// 是否重叠还是被覆盖
    /// </summary>
    private void SetCompositingMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// 指定绘制的质量
    /// </summary>
    private void SetCompositingQuality(byte[] data, int flags)
    {
    }

    private void SetInterpolationMode(byte[] data, int flags)
    {
    }

    private void SetPixelOffsetMode(byte[] data, int flags)
    {
    }

    private void SetTextContrast(int flags)
    {
    }

    private void SetTextRenderingHint(int flags)
    {
        // The whole flags word is cast directly to TextRenderingHint and applied to the
        // converter's Graphics object.
        TextRenderingHint hint = (TextRenderingHint)flags;
        GetConverter().GetGraphics().TextRenderingHint = hint;
    }

    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        // The rendering origin is two consecutive Int32 values, x then y, with no scaling applied.
        int offset = 0;
        int intSize = RecordPlayerBase.IntSize;
        int x = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int y = BitConverter.ToInt32(data, offset);
        GetConverter().SetRenderingOrigin(new Point(x, y));
    }

    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        // The flags word is the page unit and the first float of the payload is the page scale. A
        // World unit returns before either is applied.
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        // Every unit except Point is mapped to Pixel, and the record's scale is multiplied by the
        // converter's scale factor. Example: unit Point, scale 2 and a scale factor of 0.75 give a
        // page unit of Point and a page scale of 1.5.
        GetConverter().SetPageUnit(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        GetConverter().SetPageScale(GetConverter().GetScaleFactor() * scale);
    }
    #endregion

    #region 变换方法
    private void SetWorldTransform(byte[] data)
    {
        int offset = 0;
        // Six floats replace the converter's world transform outright, unlike the multiply,
        // translate, scale and rotate records, which combine with it.
        Matrix matrix = ReadMatrix(data, ref offset, RecordPlayerBase.FloatSize);
        GetConverter().SetWorldTransform(matrix);
    }

    private void ResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        GetConverter().ResetTransform2();
    }

    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        int offset = 0;
        Matrix matrix = ReadMatrix(data, ref offset, RecordPlayerBase.FloatSize);
        // Bit 0x2000 of the flags selects Append; without it the matrix is prepended to the
        // current transform.
        MatrixOrder order = GetMatrixOrder(flags);
        GetConverter().MultiplyTransform2(matrix, order);
    }

    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        int offset = 0;
        int floatSize = RecordPlayerBase.FloatSize;
        // The payload holds two consecutive floats, dx then dy, applied in the order chosen by the
        // flags.
        float dx = ReadFloat(data, offset, floatSize);
        offset += floatSize;
        float dy = ReadFloat(data, offset, floatSize);
        MatrixOrder order = GetMatrixOrder(flags);
        GetConverter().TranslateTransform2(dx, dy, order);
    }

    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        int offset = 0;
        int floatSize = RecordPlayerBase.FloatSize;
        // The payload holds horizontal and vertical scale factors as two consecutive floats.
        float sx = ReadFloat(data, offset, floatSize);
        offset += floatSize;
        float sy = ReadFloat(data, offset, floatSize);
        MatrixOrder order = GetMatrixOrder(flags);
        GetConverter().ScaleTransform2(sx, sy, order);
    }

    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        // The rotation angle is the single float at the start of the payload.
        float angle = ReadFloat(data, 0, RecordPlayerBase.FloatSize);
        MatrixOrder order = GetMatrixOrder(flags);
        GetConverter().RotateTransform2(angle, order);
    }
    #endregion

    #region 剪切方法
    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        int offset = 0;
        RectangleF rect = ReadRectangleF(data, ref offset, RecordPlayerBase.FloatSize);
        // The combine mode is bits 8 to 15 of the flags. Example: flags 0x0103 give combine mode
        // 1.
        CombineMode mode = GetCombineMode(flags);
        GetConverter().SetClipRect(rect, mode);
    }

    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        CombineMode mode = GetCombineMode(flags);
        // The clip path is looked up by the low byte of the flags. A missing entry, or one that is
        // not a GraphicsPath, leaves the clip unchanged.
        using (GraphicsPath path = ObjectTable.GetObject(GetObjectIndex(flags)) as GraphicsPath)
        {
            if (path != null)
            {
                GetConverter().SetClipPath(path, mode);
            }
        }
    }

    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        CombineMode mode = GetCombineMode(flags);
        Region region = ObjectTable.GetObject(GetObjectIndex(flags)) as Region;
        // A missing region, one of another type, or a region that is empty when measured against
        // the table's graphics leaves the clip unchanged.
        if (region == null || region.IsEmpty(ObjectTable.GetGraphics()))
        {
            return;
        }
        GetConverter().SetClipRegion(region, mode);
    }

    private void ResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        GetConverter().ResetClip2();
    }

    private void OffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        int offset = 0;
        int floatSize = RecordPlayerBase.FloatSize;
        // The clip is shifted by two floats, dx then dy, read from the start of the payload.
        float dx = ReadFloat(data, offset, floatSize);
        offset += floatSize;
        float dy = ReadFloat(data, offset, floatSize);
        GetConverter().TranslateClip2(dx, dy);
    }
    #endregion

    #region 对象方法
    /// <summary>
    /// 申明(缓存)一个对象
    /// </summary>
    private void DefineObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        // The object type is the second byte of the flags kept in place rather than shifted, and
        // the index is the low byte. Example: flags 0x0203 give type value 0x0200 and index 3.
        Metafiles.ObjectType type = (Metafiles.ObjectType)(flags & 0xFF00);
        int index = GetObjectIndex(flags);
        int offset = 0;
        object value = null;

        switch (type)
        {
            case Metafiles.ObjectType.Brush:
                value = ReadBrush(data, ref offset);
                break;
            case Metafiles.ObjectType.Pen:
                value = ReadPen(data, ref offset);
                break;
            case Metafiles.ObjectType.Path:
                value = ReadPath(data, ref offset);
                break;
            case Metafiles.ObjectType.Region:
                value = ReadRegion(data, ref offset);
                break;
            case Metafiles.ObjectType.Image:
                value = ReadImage(data, ref offset);
                break;
            case Metafiles.ObjectType.Font:
                value = ReadFont(data, ref offset);
                break;
            case Metafiles.ObjectType.StringFormat:
                value = ReadStringFormat(data, ref offset);
                break;
        }

        // Unknown object types and readers that return null, such as an image of unknown format,
        // add nothing, so whatever the table held under that index stays as it was.
        if (value != null)
        {
            ObjectTable.AddObject(index, value);
        }
    }

    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        int intSize = RecordPlayerBase.IntSize;
        int floatSize = RecordPlayerBase.FloatSize;
        // Cleared first so that a pen without a custom end cap does not carry the cap path of the
        // previously defined pen.
        penPath = null;

        // Fixed pen header: version, one skipped Int32, the pen flags, another skipped Int32, then
        // the width as a float. The version value is kept because the custom end cap scan below
        // searches for it.
        int version = BitConverter.ToInt32(data, offset);
        offset += intSize;
        offset += intSize;
        Metafiles.PenFlags penFlags = (Metafiles.PenFlags)BitConverter.ToInt32(data, offset);
        offset += intSize;
        offset += intSize;
        float width = ReadFloat(data, offset, floatSize);
        offset += floatSize;
        // The pen starts with an empty color. The brush read at the end of the record sets its
        // actual fill.
        Pen pen = new Pen(Color.Empty, width);

        // Optional fields follow in this fixed order, each present only when its flag bit is set.
        // Every read advances offset past its own bytes, so reordering these blocks would misread
        // everything after them.
        if ((penFlags & Metafiles.PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(data, ref offset, floatSize);
        }
        if ((penFlags & Metafiles.PenFlags.StartCap) != 0)
        {
            pen.StartCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += intSize;
        }
        if ((penFlags & Metafiles.PenFlags.EndCap) != 0)
        {
            pen.EndCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += intSize;
        }
        if ((penFlags & Metafiles.PenFlags.LineJoin) != 0)
        {
            pen.LineJoin = (LineJoin)BitConverter.ToInt32(data, offset);
            offset += intSize;
        }
        if ((penFlags & Metafiles.PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(data, offset);
            offset += floatSize;
        }
        if ((penFlags & Metafiles.PenFlags.DashStyle) != 0)
        {
            pen.DashStyle = (DashStyle)BitConverter.ToInt32(data, offset);
            offset += intSize;
        }
        if ((penFlags & Metafiles.PenFlags.DashCap) != 0)
        {
            pen.DashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += intSize;
        }
        if ((penFlags & Metafiles.PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(data, offset);
            offset += floatSize;
        }
        // Dash pattern and compound array are count-prefixed float arrays. ReadFloats checks the
        // count against the remaining bytes before allocating.
        if ((penFlags & Metafiles.PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloats(data, ref offset, floatSize);
        }
        if ((penFlags & Metafiles.PenFlags.Alignment) != 0)
        {
            pen.Alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += intSize;
        }
        if ((penFlags & Metafiles.PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloats(data, ref offset, floatSize);
        }
        // Custom start cap data is skipped using its Int32 length prefix; nothing from it is
        // applied to the pen.
        if ((penFlags & Metafiles.PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(data, offset);
            offset += intSize;
            offset += capSize;
        }
        // Custom end cap handling skips four Int32 values and reads the end LineCap from the next
        // one. It then steps one Int32 at a time until it meets a value equal to the pen's
        // version. If none appears, the read past the end throws, and EnumerateRecord's catch
        // drops the whole object record.
        if ((penFlags & Metafiles.PenFlags.CustomEndCap) != 0)
        {
            offset += intSize * 4;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            int value;
            do
            {
                offset += intSize;
                value = BitConverter.ToInt32(data, offset);
            }
            while (value != version);

            // The cap path is read with the point size selected by the pen flags and copied into
            // penPath. Width and end cap are then set again on the pen.
            GraphicsPath capPath = ReadCapPath(data, ref offset, (int)penFlags);
            penPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }

        // The pen's brush record follows all optional fields, so it can only be located after
        // every flagged field has been consumed.
        pen.Brush = ReadBrush(data, ref offset);
        return pen;
    }

    private GraphicsPath ReadCapPath(byte[] data, ref int offset, int flags)
    {
        // Cap path layout: one skipped Int32, the point count, another skipped Int32, count
        // points, then count path-type bytes, one per point.
        offset += RecordPlayerBase.IntSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        offset += RecordPlayerBase.IntSize;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, offset, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        int intSize = RecordPlayerBase.IntSize;
        // The version Int32 is skipped, then the image format is read. An Unknown format returns
        // null, so DefineObject stores nothing for it.
        offset += intSize;
        Image image = null;
        Metafiles.ObjectImageFormat format = (Metafiles.ObjectImageFormat)BitConverter.ToInt32(data, offset);
        offset += intSize;
        if (format == Metafiles.ObjectImageFormat.Unknown)
        {
            return image;
        }

        bool rawPixels = false;
        int length = 0;
        // Bitmap header: width, height, stride, pixel format, then one skipped Int32. Raw pixels
        // are used only when width, height and stride are all non-zero. Otherwise the rest of the
        // payload is treated as an encoded image file for Image.FromStream.
        if (format == Metafiles.ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int height = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int stride = BitConverter.ToInt32(data, offset);
            offset += intSize;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
            offset += intSize;
            rawPixels = width != 0 && height != 0 && stride != 0;
            offset += intSize;

            if (rawPixels)
            {
                // stride times height is computed as a long so large values cannot overflow before
                // being compared with the bytes left. Negative stride or height are rejected.
                // Example: stride 400 and height 300 need 120000 bytes after offset.
                long total = (long)stride * height;
                if (stride < 0 || height < 0 || total > data.Length - offset)
                {
                    throw new ArgumentOutOfRangeException("data");
                }
                length = (int)total;
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                try
                {
                    // Rows are copied one at a time because the bitmap's own stride may differ
                    // from the record's, and each row copies the shorter of the two. Example:
                    // record stride 400 and bitmap stride 408 copy 400 bytes into each 408-byte
                    // row. Math.Abs covers bitmaps whose stride is negative.
                    int rowLength = Math.Min(stride, Math.Abs(bits.Stride));
                    for (int row = 0; row < height; row++)
                    {
                        IntPtr target = new IntPtr(bits.Scan0.ToInt64() + (long)row * bits.Stride);
                        Marshal.Copy(data, offset + row * stride, target, rowLength);
                    }
                }
                finally
                {
                    // UnlockBits sits in finally so the bitmap is never left locked when a copy
                    // throws.
                    bitmap.UnlockBits(bits);
                }
                image = bitmap;
            }
            else
            {
                length = data.Length - offset;
            }
        }
        else if (format == Metafiles.ObjectImageFormat.Metafile)
        {
            // For metafile data, one Int32 is skipped, then the byte length of the embedded
            // metafile is read, and only that many bytes are streamed.
            offset += intSize;
            length = BitConverter.ToInt32(data, offset);
            offset += intSize;
        }

        if (!rawPixels)
        {
            // The stream is not disposed because an Image created by Image.FromStream needs its
            // stream for as long as the image is used.
            MemoryStream stream = new MemoryStream(data, offset, length);
            image = Image.FromStream(stream);
        }
        return image;
    }

    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        // Path header: one skipped Int32, the point count, and the path flags. Bit 0x2000 of the
        // path flags selects the fill mode and bit 0x4000 the coordinate size.
        offset += RecordPlayerBase.IntSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        FillMode fillMode = GetFillMode(pathFlags);

        GraphicsPath path;
        if (count > 0)
        {
            int pointSize = GetPointSize(pathFlags);
            PointF[] points = ReadPoints(data, ref offset, count, pointSize);
            byte[] types = new byte[count];
            // One path-type byte per point follows the point array directly.
            Array.Copy(data, offset, types, 0, count);
            path = new GraphicsPath(points, types);
            offset += count;
            // The type bytes are padded to a 4-byte boundary so the next field starts aligned.
            // Example: 5 points leave 5 % 4 = 1, so 3 padding bytes are skipped, for 8 bytes in
            // total.
            int padding = count % 4;
            if (padding > 0)
            {
                offset += 4 - padding;
            }
        }
        else
        {
            // A zero or negative count produces an empty path that still receives the fill mode.
            path = new GraphicsPath();
        }
        path.FillMode = fillMode;
        return path;
    }

    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        int intSize = RecordPlayerBase.IntSize;
        // One Int32 is skipped, then a node count is read and halved. That many combine modes
        // follow as Int32 values.
        offset += intSize;
        int nodeCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        nodeCount /= 2;
        CheckCount(data, offset, nodeCount, intSize);
        CombineMode[] modes = new CombineMode[nodeCount];
        for (int i = 0; i < nodeCount; i++)
        {
            // Modes are stored in reverse, so the first mode read ends up last. Example: a stored
            // count of 4 gives 2 modes, and the first one read goes to modes[1].
            modes[modes.Length - 1 - i] = (CombineMode)BitConverter.ToInt32(data, offset);
            offset += intSize;
        }

        // The first node is the starting region. Each further node is combined in using modes in
        // array order, stopping when the modes or the payload run out.
        Region region = ReadRegionNode(data, ref offset, intSize);
        if (offset < data.Length && modes.Length > 0)
        {
            for (int i = 0; i < modes.Length; i++)
            {
                if (offset >= data.Length)
                {
                    break;
                }
                Region next = ReadRegionNode(data, ref offset, intSize);
                region = CombineRegion(region, next, modes[i]);
            }
        }
        return region;
    }

    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        Region region = null;
        // An Int32 init state selects the node kind. An unrecognized state returns null, which
        // CombineRegion rejects with an exception.
        Metafiles.ObjectRegionInitState state = (Metafiles.ObjectRegionInitState)BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        switch (state)
        {
            case Metafiles.ObjectRegionInitState.Rectangle:
                region = new Region(ReadRectangleF(data, ref offset, size));
                break;
            case Metafiles.ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadRegionPath(data, ref offset, size);
                if (path != null)
                {
                    region = new Region(path);
                }
                break;
            case Metafiles.ObjectRegionInitState.Empty:
                // An empty node is built from an empty rectangle and then explicitly emptied.
                region = new Region(RectangleF.Empty);
                region.MakeEmpty();
                break;
            case Metafiles.ObjectRegionInitState.Infinity:
                region = new Region();
                region.MakeInfinite();
                break;
        }
        return region;
    }

    private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        // A path node carries an Int32 before the path data; it is skipped before ReadPath takes
        // over.
        offset += RecordPlayerBase.IntSize;
        return ReadPath(data, ref offset);
    }

    private Region CombineRegion(Region region, Region other, CombineMode mode)
    {
        if (region == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        if (other == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        switch (mode)
        {
            // Replace returns a clone of the other region. Every other mode changes the first
            // region in place and returns that same object, and an unlisted mode returns it
            // unchanged.
            case CombineMode.Replace:
                region = other.Clone();
                break;
            case CombineMode.Intersect:
                region.Intersect(other);
                break;
            case CombineMode.Union:
                region.Union(other);
                break;
            case CombineMode.Xor:
                region.Xor(other);
                break;
            case CombineMode.Exclude:
                region.Exclude(other);
                break;
            case CombineMode.Complement:
                region.Complement(other);
                break;
        }
        return region;
    }

    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        int floatSize = RecordPlayerBase.FloatSize;
        // Font layout: one skipped Int32, em size as a float, unit, style, another skipped Int32,
        // the name length in characters, then the UTF-16 name.
        offset += RecordPlayerBase.IntSize;
        float emSize = ReadFloat(data, offset, floatSize);
        offset += floatSize;
        // The em size is divided by the converter's scale factor. Example: em size 12 with a
        // factor of 0.75 gives a font of size 16.
        emSize /= GetConverter().GetScaleFactor();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        offset += RecordPlayerBase.IntSize;
        int length = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        // The length counts UTF-16 characters, so twice as many bytes are decoded. Example: length
        // 5 reads 10 bytes.
        int byteCount = length * 2;
        char[] chars = System.Text.Encoding.Unicode.GetChars(data, offset, byteCount);
        offset += byteCount;
        return new Font(new string(chars), emSize, style, unit);
    }

    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        int intSize = RecordPlayerBase.IntSize;
        int floatSize = RecordPlayerBase.FloatSize;
        // One Int32 is skipped, then the format flags are passed to the constructor. The next
        // Int32 is skipped before alignment, line alignment and digit substitution follow.
        offset += intSize;
        StringFormat format = new StringFormat((StringFormatFlags)BitConverter.ToInt32(data, offset));
        offset += intSize;
        offset += intSize;
        format.Alignment = (StringAlignment)BitConverter.ToInt32(data, offset);
        offset += intSize;
        format.LineAlignment = (StringAlignment)BitConverter.ToInt32(data, offset);
        offset += intSize;
        StringDigitSubstitute digitSubstitute = (StringDigitSubstitute)BitConverter.ToInt32(data, offset);
        offset += intSize;
        // Only the low 16 bits of this field are kept as the digit substitution language.
        int language = BitConverter.ToInt32(data, offset) & 0xFFFF;
        offset += intSize;
        format.SetDigitSubstitution(language, digitSubstitute);
        // The first tab offset is read here but only used if tab stops are present further on.
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += floatSize;
        format.HotkeyPrefix = (HotkeyPrefix)BitConverter.ToInt32(data, offset);
        offset += intSize;
        // Twelve bytes, three 4-byte fields, are skipped between the hotkey prefix and the
        // trimming value.
        offset += 12;
        format.Trimming = (StringTrimming)BitConverter.ToInt32(data, offset);
        offset += intSize;
        int tabStopCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int rangeCount = BitConverter.ToInt32(data, offset);
        offset += intSize;

        if (tabStopCount > 0)
        {
            // Counts are checked against the remaining bytes before allocating, so a corrupt count
            // throws instead of allocating a huge array.
            CheckCount(data, offset, tabStopCount, floatSize);
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(data, offset);
                offset += floatSize;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }

        if (rangeCount > 0)
        {
            CheckCount(data, offset, rangeCount, intSize * 2);
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += intSize;
                int last = BitConverter.ToInt32(data, offset);
                offset += intSize;
                // Ranges are stored as first and last positions, while CharacterRange wants a
                // start and a length. Example: first 2 and last 7 give CharacterRange(2, 5).
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }
    #endregion

    #region 画刷方法
    private Brush ReadBrush(byte[] data, ref int offset)
    {
        // One Int32 is skipped, then the brush type is read. An unrecognized type returns null,
        // which a pen then receives as its brush.
        offset += RecordPlayerBase.IntSize;
        Metafiles.BrushType type = (Metafiles.BrushType)BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        Brush brush = null;
        switch (type)
        {
            case Metafiles.BrushType.SolidBrush:
                brush = new SolidBrush(ReadColor(data, ref offset));
                break;
            case Metafiles.BrushType.HatchBrush:
                brush = ReadHatchBrush(data, ref offset);
                break;
            case Metafiles.BrushType.TextureBrush:
                brush = ReadTextureBrush(data, ref offset);
                break;
            case Metafiles.BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(data, ref offset);
                break;
            case Metafiles.BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(data, ref offset);
                break;
        }
        return brush;
    }

    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        // Hatch layout: the style as an Int32, then the foreground color and the background color.
        HatchStyle style = (HatchStyle)BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        Color foreColor = ReadColor(data, ref offset);
        Color backColor = ReadColor(data, ref offset);
        return new HatchBrush(style, foreColor, backColor);
    }

    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        // Linear gradient layout: flags, wrap mode, rectangle, four colors, then optional matrix,
        // blend and color blend. Only the first two colors become the start and end colors, at
        // angle 0.
        int colorCount = 4;
        int floatSize = RecordPlayerBase.FloatSize;
        Metafiles.GradientBrushFlags gradientFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        RectangleF rect = ReadRectangleF(data, ref offset, floatSize);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = ReadColor(data, ref offset);
        }

        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        // A default Blend is set first so that a brush without the blend flag still has one
        // defined.
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;

        if ((gradientFlags & Metafiles.GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, floatSize);
        }
        if ((gradientFlags & Metafiles.GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            // ReadBlend returns the advanced offset instead of updating it by reference, so the
            // result must be stored back.
            offset = ReadBlend(data, offset, floatSize, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        // The color blend is read only if payload bytes remain after the earlier fields.
        if ((gradientFlags & Metafiles.GradientBrushFlags.ColorBlend) != 0 && offset < data.Length)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, floatSize);
        }
        // Gamma correction is on only when its flag bit is present.
        brush.GammaCorrection = (gradientFlags & Metafiles.GradientBrushFlags.GammaCorrection) != 0;
        return brush;
    }

    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        int floatSize = RecordPlayerBase.FloatSize;
        Metafiles.GradientBrushFlags gradientFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        // Path gradient layout: flags, wrap mode, center color, center point, surround color count
        // with 4-byte colors, one skipped Int32, then the boundary path.
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPoint(data, ref offset, floatSize);
        int count = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        CheckCount(data, offset, count, 4);
        Color[] surroundColors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            surroundColors[i] = ReadColor(data, ref offset);
        }

        offset += RecordPlayerBase.IntSize;
        GraphicsPath boundary = ReadPath(data, ref offset);
        // Only the boundary's points are used to build the brush; its path types are not passed
        // on.
        PathGradientBrush brush = new PathGradientBrush(boundary.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();

        if ((gradientFlags & Metafiles.GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, floatSize);
        }
        if ((gradientFlags & Metafiles.GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, floatSize, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((gradientFlags & Metafiles.GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, floatSize);
        }
        if ((gradientFlags & Metafiles.GradientBrushFlags.FocusScales) != 0)
        {
            // Focus scales are preceded by one skipped Int32 and read as a float pair.
            offset += RecordPlayerBase.IntSize;
            brush.FocusScales = ReadPoint(data, ref offset, floatSize);
        }
        return brush;
    }

    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        int textureFlags = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        // Bit 2 of the texture flags marks a transform matrix placed between the wrap mode and the
        // image data.
        bool hasTransform = (textureFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Matrix transform = null;
        if (hasTransform)
        {
            transform = ReadMatrix(data, ref offset, RecordPlayerBase.FloatSize);
        }
        Image image = ReadImage(data, ref offset);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        // The transform is applied after construction because the constructor used here takes only
        // the image and the wrap mode.
        if (hasTransform)
        {
            brush.Transform = transform;
        }
        return brush;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        return (WrapMode)value;
    }

    private Metafiles.GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        return (Metafiles.GradientBrushFlags)value;
    }

    private int ReadBlend(byte[] data, int start, int size, out float[] positions, out float[] factors)
    {
        int offset = start;
        int floatSize = RecordPlayerBase.FloatSize;
        // Blend layout is a count, then count positions, then count factors. The check therefore
        // reserves two floats per entry.
        int count = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        CheckCount(data, offset, count, floatSize * 2);
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = ReadFloat(data, offset, floatSize);
            offset += floatSize;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = ReadFloat(data, offset, floatSize);
            offset += floatSize;
        }
        // Positions are sorted ascending and their factors move with them. Example: positions [1,
        // 0] with factors [0.2, 0.8] become [0, 1] with [0.8, 0.2].
        Array.Sort<float, float>(positions, factors);
        return offset;
    }

    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
    {
        // Color blend layout is a count, count positions of the given size, then count 4-byte
        // colors. The check reserves size + 4 bytes per entry.
        int count = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        CheckCount(data, offset, count, size + 4);
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = ReadFloat(data, offset, size);
            offset += size;
        }
        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = ReadColor(data, ref offset);
        }
        ColorBlend blend = new ColorBlend(count);
        // Colors are reordered together with their positions so each stop keeps its color after
        // sorting.
        Array.Sort<float, Color>(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;
        return blend;
    }

    /// <summary>
    /// 读取记录中的画刷：颜色或对象表中的画刷
    /// </summary>
    private Brush GetRecordBrush(byte[] data, ref int offset, int flags)
    {
        Brush brush;
        // Flag bit 0x8000 marks the field as an inline color, which yields a new SolidBrush.
        // Otherwise the field is an Int32 object index. Both forms are four bytes, so offset
        // advances by the same amount either way.
        if (HasSolidColor(flags))
        {
            brush = new SolidBrush(ReadColor(data, ref offset));
        }
        else
        {
            int index = BitConverter.ToInt32(data, offset);
            offset += RecordPlayerBase.IntSize;
            brush = ObjectTable.GetBrush(index);
        }
        return brush;
    }

    private Brush GetRecordBrush(byte[] data, ref int offset, int flags, out bool createdBrush)
    {
        Brush brush;
        if (HasSolidColor(flags))
        {
            brush = new SolidBrush(ReadColor(data, ref offset));
            // createdBrush tells the caller that this brush was created for the record, so it is
            // the caller's to dispose. Brushes taken from the object table are reported as not
            // created here.
            createdBrush = true;
        }
        else
        {
            int index = BitConverter.ToInt32(data, offset);
            offset += RecordPlayerBase.IntSize;
            brush = ObjectTable.GetBrush(index);
            createdBrush = false;
        }
        return brush;
    }
    #endregion

    #region 绘制图形方法
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        // The pen comes from the low byte of the flags. Without a pen in that slot the arc is
        // skipped.
        Pen pen = ObjectTable.GetObject(GetObjectIndex(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int floatSize = RecordPlayerBase.FloatSize;
        int offset = 0;
        // Arc layout: start angle and sweep angle as floats, then the bounding rectangle at the
        // coordinate size chosen by flag 0x4000.
        float startAngle = ReadFloat(data, offset, floatSize);
        offset += floatSize;
        float sweepAngle = ReadFloat(data, offset, floatSize);
        offset += floatSize;
        RectangleF rect = ReadRectangleF(data, ref offset, GetPointSize(flags));
        GetConverter().DrawArc(pen, rect, startAngle, sweepAngle);
    }

    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        Pen pen = ObjectTable.GetObject(GetObjectIndex(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        // Bezier layout is an Int32 point count followed by the points at the size chosen by the
        // flags.
        int count = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
        GetConverter().DrawBeziers(pen, points);
    }

    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = ObjectTable.GetObject(GetObjectIndex(flags)) as Pen;
        int offset = 0;
        // Closed curve layout: tension, point count, then points. The fill mode passed to the
        // converter is always Winding, whatever the flags say.
        float tension = ReadFloat(data, offset, RecordPlayerBase.IntSize);
        offset += RecordPlayerBase.IntSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
        LanvoDex.Graphics.PdfFillMode fillMode = LanvoDex.Graphics.PdfFillMode.Winding;
        GetConverter().DrawClosedCurve(pen, points, tension, fillMode);
    }

    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        Pen pen = ObjectTable.GetObject(GetObjectIndex(flags)) as Pen;
        int offset = 0;
        // Curve layout: tension, a segment offset stored as a float and truncated to int, one
        // skipped Int32, the count, then points. The cap path of the last defined pen is passed
        // along when present.
        float tension = ReadFloat(data, offset, RecordPlayerBase.IntSize);
        offset += RecordPlayerBase.IntSize;
        float curveOffset = ReadFloat(data, offset, RecordPlayerBase.IntSize);
        offset += RecordPlayerBase.IntSize;
        offset += RecordPlayerBase.IntSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
        PointF[] pathPoints = null;
        if (penPath != null)
        {
            pathPoints = penPath.PathPoints;
        }
        GetConverter().DrawCurve(pen, points, pathPoints, (int)curveOffset, 1, tension);
    }

    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        Pen pen = ObjectTable.GetObject(GetObjectIndex(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        // The ellipse's bounding rectangle is read at the coordinate size chosen by the flags.
        RectangleF rect = ReadRectangleF(data, ref offset, GetPointSize(flags));
        GetConverter().DrawEllipse(pen, rect);
    }

    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        Image image = ObjectTable.GetObject(GetObjectIndex(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = RecordPlayerBase.IntSize;
        // The attributes index Int32 is skipped. Then come the unit, the source rectangle always
        // as floats, and the destination rectangle at the coordinate size chosen by the flags.
        offset += size;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        RectangleF source = ReadRectangleF(data, ref offset, RecordPlayerBase.FloatSize);
        RectangleF destination = ReadRectangleF(data, ref offset, GetPointSize(flags));

        // Bitmaps other than PNG are re-encoded by EncodeImage and decoded into a fresh copy,
        // which is drawn and disposed before its stream. When EncodeImage returns null, the cached
        // image is drawn directly.
        MemoryStream stream = EncodeImage(image);
        if (stream != null)
        {
            Image copy = Image.FromStream(stream);
            GetConverter().DrawImage(copy, destination, source, unit);
            copy.Dispose();
            stream.Dispose();
            return;
        }
        GetConverter().DrawImage(image, destination, source, unit);
    }

    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        Image image = ObjectTable.GetObject(GetObjectIndex(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = RecordPlayerBase.IntSize;
        int attributesIndex = BitConverter.ToInt32(data, offset);
        offset += size;
        // A negative attributes index means none. A non-negative index whose entry is missing or
        // not ImageAttributes also gives null.
        ImageAttributes attributes = attributesIndex >= 0 ? ObjectTable.GetObject(attributesIndex) as ImageAttributes : null;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = RecordPlayerBase.FloatSize;
        RectangleF source = ReadRectangleF(data, ref offset, size);
        // After the source rectangle, offset advances by FloatSize for the point count, because
        // size was switched to FloatSize above.
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));

        MemoryStream stream = EncodeImage(image);
        if (stream != null)
        {
            Image copy = Image.FromStream(stream);
            GetConverter().DrawTransformedImage(copy, points, source, unit, attributes);
            copy.Dispose();
            stream.Dispose();
            return;
        }
        GetConverter().DrawTransformedImage(image, points, source, unit, attributes);
    }

    /// <summary>
    /// 绘制直线
    /// </summary>
    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        Pen pen = ObjectTable.GetObject(GetObjectIndex(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int count = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        // The points are stroked as one connected polyline.
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
        GetConverter().StrokePolyline(pen, points);
    }

    /// <summary>
    /// 绘制路径
    /// </summary>
    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        // The pen index is the first Int32 of the payload, while the path index comes from the
        // flags. If either is missing, nothing is drawn.
        int penIndex = BitConverter.ToInt32(data, 0);
        Pen pen = ObjectTable.GetObject(penIndex) as Pen;
        GraphicsPath path = ObjectTable.GetObject(GetObjectIndex(flags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        GetConverter().StrokePath(pen, path);
    }

    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        Pen pen = ObjectTable.GetObject(GetObjectIndex(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int floatSize = RecordPlayerBase.FloatSize;
        float startAngle = ReadFloat(data, offset, floatSize);
        offset += floatSize;
        float sweepAngle = ReadFloat(data, offset, floatSize);
        offset += floatSize;
        RectangleF rect = ReadRectangleF(data, ref offset, GetPointSize(flags));
        // Pie layout matches DrawArc: start angle, sweep angle, then the bounding rectangle.
        GetConverter().DrawPieSlice(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// 绘制矩形
    /// </summary>
    private void DrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        Pen pen = ObjectTable.GetObject(GetObjectIndex(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int count = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        int size = GetPointSize(flags);
        // Each rectangle has four coordinates. Example: 3 rectangles with 4-byte coordinates need
        // 48 bytes after the count.
        CheckCount(data, offset, count, size * 4);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangleF(data, ref offset, size);
        }
        GetConverter().DrawRectangles(pen, rects);
    }

    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        int offset = 0;
        int floatSize = RecordPlayerBase.FloatSize;
        bool isDevanagari = false;
        bool createdBrush;
        // The font comes from the low byte of the flags. The brush is either an inline color or an
        // object index, and createdBrush records which. The private-font flag is cleared for each
        // string and set again only when TryUseCachedFont succeeds.
        Font font = ObjectTable.GetFont(GetObjectIndex(flags));
        Brush brush = GetRecordBrush(data, ref offset, flags, out createdBrush);
        GetConverter().SetPrivateFontUsed(false);

        // String layout: format index (negative means none), character count, layout rectangle as
        // floats, then UTF-16 text of twice that many bytes.
        int formatIndex = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        StringFormat format = formatIndex >= 0 ? ObjectTable.GetObject(formatIndex) as StringFormat : null;
        int length = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        RectangleF layout = ReadRectangleF(data, ref offset, floatSize);
        string text = new string(System.Text.Encoding.Unicode.GetChars(data, offset, length * 2));
        string fallbackName = PdfNamedAction.b("", 11);

        // For text that RequiresGlyphCheck selects, the font is tested for the text's glyphs. If
        // they are missing and the text is right-to-left, or the font carries the fallback name
        // with no cached private font, it is replaced by the fallback-named font with a baseline
        // shift. Devanagari detection happens only inside this branch.
        if (FontNameChecker.RequiresGlyphCheck(text))
        {
            LanvoDex.Graphics.PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                bool rightToLeft = format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
                if (rightToLeft || (font.Name.ToLower().Equals(fallbackName) && !TryUseCachedFont(ref font)))
                {
                    Font original = font.Clone() as Font;
                    font = new Font(fallbackName, font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);
                    original.Dispose();
                }
            }
            isDevanagari = ContainsDevanagari(text);
        }

        // A font whose lowercase name equals the fallback name, and which has no cached private
        // font, is recreated under that name with its baseline adjusted.
        if (font.Name.ToLower().Equals(fallbackName) && !TryUseCachedFont(ref font))
        {
            using (Font original = font.Clone() as Font)
            {
                font = new Font(fallbackName, font.Size, font.Style);
                AdjustBaseline(original, font, ref layout);
                SizeF originalSize = MeasureString2(text, original, null);
                SizeF substituteSize = MeasureString2(text, font, null);
                // A bold substitute that is wider than the original by more than 0.75 is shrunk in
                // 0.01 steps until the difference falls below 0.75. Example: original width 100
                // and substitute width 101 shrink until the substitute measures under 100.75.
                if ((font.Style & FontStyle.Bold) == FontStyle.Bold && substituteSize.Width - originalSize.Width > 0.75)
                {
                    float emSize = font.Size;
                    while (substituteSize.Width - originalSize.Width >= 0.75)
                    {
                        emSize -= 0.01f;
                        font = new Font(font.Name, emSize, font.Style);
                        substituteSize = MeasureString2(text, font, null);
                    }
                }
            }
        }

        // Devanagari text is converted to glyph outlines and filled as a path instead of being
        // drawn as text. Otherwise a format and a rectangle without NaN values lead to
        // DrawFormattedText, and no format leads to DrawText.
        if (isDevanagari)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
            GetConverter().FillPath(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRectangle(layout))
        {
            GetConverter().DrawFormattedText(text, font, brush, layout, format);
        }
        else if (font != null && IsValidRectangle(layout))
        {
            // For a zero-size layout with the fallback font, the em size grows by 0.5 until the
            // PDF-measured height reaches the GDI+ measured height minus its leading. The leading
            // is that measured height minus Font.Height.
            if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(fallbackName))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    SizeF gdiSize = graphics.MeasureString(text, font);
                    SizeF pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                    float leading = gdiSize.Height - font.Height;
                    while (gdiSize.Height - leading > pdfSize.Height)
                    {
                        float emSize = font.Size + 0.5f;
                        font = new Font(font.Name, emSize, font.Style);
                        pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                    }
                }
            }
            GetConverter().DrawText(text, font, brush, layout);
        }

        // Only a brush created from an inline color is disposed; brushes from the object table
        // stay cached.
        if (createdBrush)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// 使用缓存的私有字体替换当前字体
    /// </summary>
    private bool TryUseCachedFont(ref Font font)
    {
        // The cache is searched first under the lowercase original name joined with the
        // converter's style name, then under the bare lowercase name. On a hit, the first family
        // of that entry's private collection replaces the font.
        string name = font.OriginalFontName.ToLowerInvariant();
        string styledName = string.Concat(name, GetConverter().GetFontStyleName(font.Style));
        var cache = GetConverter().GetFontCache();
        FontCacheEntry entry = null;
        if (cache.Count > 0 && cache.ContainsKey(styledName))
        {
            entry = cache[styledName];
        }
        else if (cache.Count > 0 && cache.ContainsKey(name))
        {
            entry = cache[name];
        }
        if (entry == null)
        {
            return false;
        }
        PrivateFontCollection collection = entry.GetFontCollection();
        font = new Font(collection.Families[0], font.Size, font.Style);
        GetConverter().SetPrivateFontUsed(true);
        return true;
    }

    internal SizeF MeasureString2(string text, Font font, StringFormat format)
    {
        // A null or empty string measures as SizeF.Empty without creating any graphics.
        if (text == null || text.Length == 0)
        {
            return SizeF.Empty;
        }
        bool ownsFormat = false;
        // One character range covers the whole text. A caller-supplied format has its measurable
        // ranges replaced by this range.
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        RectangleF bounds = default(RectangleF);
        if (format == null)
        {
            ownsFormat = true;
            format = CreateMeasureFormat();
        }
        format.SetMeasurableCharacterRanges(ranges);

        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            // Measuring on a 96-DPI bitmap with PageUnit Point gives results in points,
            // independent of the screen.
            bitmap.SetResolution(96f, 96f);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                Region[] regions = graphics.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
                bounds = regions[0].GetBounds(graphics);
                // The left offset is added twice so the width includes equal space on both sides.
                // Example: bounds X 1.5 and width 40 give 43.
                bounds.Width += 2f * bounds.X;
                if (regions != null)
                {
                    regions[0].Dispose();
                }
            }
        }

        // Only a format created here is disposed; a caller's format stays alive.
        if (ownsFormat)
        {
            format.Dispose();
        }
        return bounds.Size;
    }

    private StringFormat CreateMeasureFormat()
    {
        // Starts from the generic typographic format, counts trailing spaces, disables clipping
        // and trims at word boundaries.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        format.FormatFlags |= StringFormatFlags.NoClip;
        format.Trimming = StringTrimming.Word;
        return format;
    }

    /// <summary>
    /// 按两种字体的基线差调整文本位置
    /// </summary>
    private void AdjustBaseline(Font original, Font substitute, ref RectangleF layout)
    {
        LanvoDex.Graphics.PdfFontBase originalFont = new LanvoDex.Graphics.PdfTrueTypeFont(original);
        LanvoDex.Graphics.PdfFontBase substituteFont = new LanvoDex.Graphics.PdfTrueTypeFont(substitute);
        // The layout moves down by the difference between each font's ascent, taken as height
        // times ascent over line height. Example: an original ascent of 9 against a substitute
        // ascent of 8 adds 1 to Y.
        layout.Y += originalFont.Height * (originalFont.Metrics.Ascent / originalFont.Metrics.Height)
            - substituteFont.Height * (substituteFont.Metrics.Ascent / substituteFont.Metrics.Height);
    }

    private void DrawDriverString(byte[] data, int flags)
    {
        Font font = ObjectTable.GetFont(GetObjectIndex(flags));
        int offset = 0;
        int floatSize = RecordPlayerBase.FloatSize;
        bool createdBrush;
        Brush brush = GetRecordBrush(data, ref offset, flags, out createdBrush);
        // After the brush, two Int32 values are skipped, then the glyph count and that many UTF-16
        // characters follow.
        offset += RecordPlayerBase.IntSize;
        offset += RecordPlayerBase.IntSize;
        int glyphCount = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        char[] glyphs = System.Text.Encoding.Unicode.GetChars(data, offset, glyphCount * 2);
        offset += glyphCount * 2;

        // One position pair per glyph follows the characters. Each glyph is drawn on its own, with
        // the layout top placed one em, in points, above its recorded position.
        foreach (char glyph in glyphs)
        {
            PointF position = ReadPoint(data, ref offset, floatSize);
            RectangleF layout = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            GetConverter().DrawText(glyph.ToString(), font, brush, layout);
        }

        if (createdBrush)
        {
            brush.Dispose();
        }
    }

    private void FillClosedCurve(byte[] data, int flags)
    {
        // The fill mode comes from flag bit 0x2000, the same bit that selects matrix order in
        // transform records.
        FillMode fillMode = GetFillMode(flags);
        int offset = 0;
        Brush brush = GetRecordBrush(data, ref offset, flags);
        // Closed curve fill layout: brush, tension as a float, point count, then points.
        float tension = ReadFloat(data, offset, RecordPlayerBase.FloatSize);
        offset += RecordPlayerBase.FloatSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
        GetConverter().DrawPolygon2(brush, points, fillMode, tension);
    }

    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        int offset = 0;
        Brush brush = GetRecordBrush(data, ref offset, flags);
        RectangleF rect = ReadRectangleF(data, ref offset, GetPointSize(flags));
        // After the brush, the ellipse's bounding rectangle follows at the coordinate size chosen
        // by the flags.
        GetConverter().DrawEllipse2(brush, rect);
    }

    /// <summary>
    /// 使用当前画刷填充一个路径
    /// </summary>
    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        GraphicsPath path = ObjectTable.GetObject(GetObjectIndex(flags)) as GraphicsPath;
        int offset = 0;
        // The brush field is read even when no path exists, so an inline brush is still created
        // for a skipped fill.
        Brush brush = GetRecordBrush(data, ref offset, flags);
        if (path == null)
        {
            return;
        }
        GetConverter().FillPath(brush, path);
    }

    private void FillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        int offset = 0;
        Brush brush = GetRecordBrush(data, ref offset, flags);
        int floatSize = RecordPlayerBase.FloatSize;
        float startAngle = ReadFloat(data, offset, floatSize);
        offset += floatSize;
        float sweepAngle = ReadFloat(data, offset, floatSize);
        offset += floatSize;
        RectangleF rect = ReadRectangleF(data, ref offset, GetPointSize(flags));
        // Pie fill layout: brush, start angle, sweep angle, then the rectangle, which is passed to
        // the converter as separate components.
        GetConverter().FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        int offset = 0;
        Brush brush = GetRecordBrush(data, ref offset, flags);
        // Polygon fill layout is the brush, the point count and the points.
        int count = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
        GetConverter().FillPolygon(brush, points);
    }

    private void FillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        int offset = 0;
        Brush brush = GetRecordBrush(data, ref offset, flags);
        int count = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        int size = GetPointSize(flags);
        // After the brush, the count is checked against four coordinates per rectangle before the
        // array is allocated.
        CheckCount(data, offset, count, size * 4);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangleF(data, ref offset, size);
        }

        if (brushColorSupported)
        {
            SolidBrush solid = brush as SolidBrush;
            if (solid == null || solid.Color.R == 255 || solid.Color.G == 255 || solid.Color.B == 255)
            {
                brushColorSupported = false;
                return;
            }
        }
        GetConverter().FillRectangles(brush, rects);
    }

    /// <summary>
    /// 使用当前画刷填充一个区域
    /// </summary>
    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        int offset = 0;
        // The brush comes from the payload, while the region index comes from the low byte of the
        // flags. A missing region skips the fill.
        Brush brush = GetRecordBrush(data, ref offset, flags);
        Region region = ObjectTable.GetObject(GetObjectIndex(flags)) as Region;
        if (region == null)
        {
            return;
        }
        GetConverter().FillRegion(brush, region);
    }
    #endregion

    #region Helper
    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
    {
        // Each point takes two coordinates of the given size. Example: 10 points at 2 bytes per
        // coordinate need 40 bytes.
        CheckCount(data, offset, count, size * 2);
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = ReadPoint(data, ref offset, size);
        }
        return points;
    }

    private PointF ReadPoint(byte[] data, ref int offset, int size)
    {
        float x = ReadFloat(data, offset, size);
        offset += size;
        float y = ReadFloat(data, offset, size);
        offset += size;
        return new PointF(x, y);
    }

    private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        float x = ReadFloat(data, offset, size);
        offset += size;
        float y = ReadFloat(data, offset, size);
        offset += size;
        float width = ReadFloat(data, offset, size);
        offset += size;
        float height = ReadFloat(data, offset, size);
        offset += size;
        return new RectangleF(x, y, width, height);
    }

    private Rectangle ReadRectangle(byte[] data, ref int offset)
    {
        int intSize = RecordPlayerBase.IntSize;
        int x = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int y = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int width = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int height = BitConverter.ToInt32(data, offset);
        offset += intSize;
        return new Rectangle(x, y, width, height);
    }

    private int PeekInt32(byte[] data, ref int offset)
    {
        return BitConverter.ToInt32(data, offset);
    }

    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        // Colors are stored as blue, green, red, alpha bytes. Example: bytes 0x10, 0x20, 0x30,
        // 0xFF give an opaque color with red 0x30, green 0x20 and blue 0x10.
        byte blue = data[offset];
        offset += 1;
        byte green = data[offset];
        offset += 1;
        byte red = data[offset];
        offset += 1;
        byte alpha = data[offset];
        offset += 1;
        return Color.FromArgb(alpha, red, green, blue);
    }

    private Matrix ReadMatrix(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        // Six values are read in the order the Matrix constructor takes them: m11, m12, m21, m22,
        // dx, dy.
        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = ReadFloat(data, offset, size);
            offset += size;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    private float[] ReadFloats(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        // The Int32 count prefix is checked against the remaining bytes before the array is
        // created.
        int count = BitConverter.ToInt32(data, offset);
        offset += RecordPlayerBase.IntSize;
        CheckCount(data, offset, count, size);
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = ReadFloat(data, offset, size);
            offset += size;
        }
        return values;
    }

    private static void CheckCount(byte[] data, int offset, int count, int elementSize)
    {
        // The product is computed as a long so huge counts cannot wrap around, and negative counts
        // are rejected. A count of 0 always passes. Example: 1000 elements of 8 bytes with 4000
        // bytes left throw ArgumentOutOfRangeException.
        if (count < 0 || (long)count * elementSize > (long)data.Length - offset)
        {
            throw new ArgumentOutOfRangeException("count");
        }
    }

    private int GetPointSize(int flags)
    {
        // Flag bit 0x4000 selects ShortSize coordinates, otherwise FloatSize. The size is handed
        // to ReadFloat, which reads values of that width.
        return (flags & 0x4000) != 0 ? RecordPlayerBase.ShortSize : RecordPlayerBase.FloatSize;
    }

    private CombineMode GetCombineMode(int flags)
    {
        // Bits 8 to 15 of the flags. Example: flags 0x0105 give mode 1, while GetObjectIndex gives
        // 5.
        return (CombineMode)((flags >> 8) & 0xFF);
    }

    private MatrixOrder GetMatrixOrder(int flags)
    {
        if ((flags & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    private int GetObjectIndex(int flags)
    {
        // The low byte of the flags, so object indices range from 0 to 255.
        return flags & 0xFF;
    }

    private bool HasSolidColor(int flags)
    {
        // Bit 0x8000 marks an inline color instead of an object index.
        return (flags & 0x8000) > 0;
    }

    private FillMode GetFillMode(int flags)
    {
        // Bit 0x2000 chooses Winding, otherwise Alternate. The same bit means Append in transform
        // records.
        if ((flags & 0x2000) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    private bool IsValidRectangle(RectangleF target)
    {
        // Only NaN coordinates are rejected; zero, negative and infinite sizes count as valid.
        if (Single.IsNaN(target.X) || Single.IsNaN(target.Y)
            || Single.IsNaN(target.Width) || Single.IsNaN(target.Height))
        {
            return false;
        }

        return true;
    }

    #region mimetype
    private MemoryStream EncodeImage(Image image)
    {
        // Null images, non-bitmaps and bitmaps already stored as PNG return null, which makes
        // callers draw the cached image as it is.
        if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }

        MemoryStream ms = new MemoryStream();
        // Encoding uses quality 100 with the encoder whose MIME type matches a fixed name. If no
        // encoder matches, null is returned.
        EncoderParameter myEncoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters myEncoderParameters = new EncoderParameters(1);
        myEncoderParameters.Param[0] = myEncoderParameter;
        ImageCodecInfo[] myEncoders = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo myImageCodecInfo = null;
        foreach (ImageCodecInfo itenEncoder in myEncoders)
        {
            if (itenEncoder.MimeType == PdfNamedAction.b("", 16))
            {
                myImageCodecInfo = itenEncoder;
                break;
            }
        }

        if (myImageCodecInfo == null)
        {
            ms.Dispose();
            return null;
        }

        try
        {
            // An encoder failure disposes the stream and returns null, so the caller falls back to
            // the unconverted image.
            image.Save(ms, myImageCodecInfo, myEncoderParameters);
        }
        catch
        {
            ms.Dispose();
            ms = null;
        }
        finally
        {
            myEncoderParameter.Dispose();
        }
        return ms;
    }
    #endregion

    private bool ContainsDevanagari(string value)
    {
        foreach (char c in value)
        {
            // Characters from 0x0900 to 0x097F, the Unicode Devanagari block, count. The first
            // match returns true, and an empty string returns false.
            if ((int)c >= 0x0900 && (int)c <= 0x097f)
                return true;
        }
        return false;
    }

    #endregion
}
