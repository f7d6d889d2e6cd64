/*
 * Replays the records of an EMF or EMF+ metafile by parsing each record's bytes and forwarding the
 * results to calls on oka(). CreateEnumerateProc hands EnumerateRecord to the enumeration.
 * EnumerateRecord copies each record into a managed buffer, lets PlayGdiRecord pass GDI records
 * through while a GetDC section is open, and then picks one handler per record type. Object
 * records build pens, brushes, paths, regions, images, fonts and string formats and give them to
 * the cache under the low byte of their flags, where drawing records look them up; Save and
 * BeginContainer store entries under a stack index that Restore and EndContainer read back. Every
 * reader walks the buffer with a running index, so fields must be read in record order, and flag
 * 0x4000 chooses ojq or ojr as the size of each coordinate.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using Metafiles = LanvoDex.Graphics.Images.Metafiles;

    /// <summary>
    /// Turns enumerated metafile records into calls on oka(). It keeps state that spans records:
    /// cached objects, the last pen's cap path, the GDI passthrough flag and the rectangle-fill
    /// check.
    /// </summary>
    internal class MetafileRenderer : EmfTextRenderer
    {
        /// <summary>
        /// Created on first use by Cache. It holds objects by id, and saved states and containers
        /// by stack index; Dispose2 disposes it and sets it to null.
        /// </summary>
        private ObjectCache objectCache;
        private LanvoDex.Graphics.PdfUnitConvertor widthConvertor;
        private LanvoDex.Graphics.PdfUnitConvertor heightConvertor;
        /// <summary>
        /// Only the first constructor sets this. The GraphicsContext constructor leaves it at the
        /// enum's default, and PlayGdiRecord compares it against EmfPlusDual.
        /// </summary>
        private MetafileType metafileType;
        /// <summary>
        /// A GetDC record turns this on, and the first record outside the EmfMin..EmfMax range
        /// turns it off; while it is on, GDI records go to __n6b51d431df5d7f141cbececc.
        /// </summary>
        private bool playGdiRecords;
        /// <summary>
        /// Cap path of the most recent pen that had a custom end cap. ReadPen clears it first, so
        /// after a pen without one it is null; DrawCurve passes its points on.
        /// </summary>
        private GraphicsPath currentPath;
        /// <summary>
        /// Starts true. FillRects clears it on the first record whose brush fails its colour check,
        /// and after that no rectangle fill is checked.
        /// </summary>
        private bool canUseColor;

        public override MetafileType EmfType
        {
            get { return metafileType; }
        }

        /// <summary>
        /// Creates the cache on first use, so a metafile with no object or state records never
        /// allocates one.
        /// </summary>
        private ObjectCache Cache
        {
            get
            {
                if (objectCache == null)
                {
                    objectCache = new ObjectCache();
                }
                return objectCache;
            }
        }

        /// <summary>
        /// Used when the metafile type is known. Each unit convertor takes the matching frame
        /// dimension, width or height.
        /// </summary>
        public MetafileRenderer(MetafileType type, SizeF frameSize)
            : base(frameSize)
        {
            canUseColor = true;
            metafileType = type;
            widthConvertor = new LanvoDex.Graphics.PdfUnitConvertor(frameSize.Width);
            heightConvertor = new LanvoDex.Graphics.PdfUnitConvertor(frameSize.Height);
        }

        /// <summary>
        /// metafileType is not assigned here, so EmfType reports the enum's default value for
        /// renderers built this way.
        /// </summary>
        public MetafileRenderer(GraphicsContext context, SizeF frameSize)
            : base(context)
        {
            canUseColor = true;
            widthConvertor = new LanvoDex.Graphics.PdfUnitConvertor(frameSize.Width);
            heightConvertor = new LanvoDex.Graphics.PdfUnitConvertor(frameSize.Height);
        }

        /// <summary>
        /// Each field is set to null after it is disposed, so a second call skips it.
        /// </summary>
        public override void Dispose2()
        {
            base.Dispose2();
            if (objectCache != null)
            {
                objectCache.Dispose();
                objectCache = null;
            }
            if (currentPath != null)
            {
                currentPath.Dispose();
                currentPath = null;
            }
        }

        /// <summary>
        /// The delegate points at EnumerateRecord, so every record of the enumeration goes through
        /// the dispatch below.
        /// </summary>
        protected override System.Drawing.Graphics.EnumerateMetafileProc CreateEnumerateProc()
        {
            return new System.Drawing.Graphics.EnumerateMetafileProc(EnumerateRecord);
        }

        /// <summary>
        /// Called once per record and always returns true, so enumeration never stops, even after a
        /// record fails. The unmanaged bytes are copied into a managed array of dataSize bytes
        /// first; when data is IntPtr.Zero the array stays zero-filled. PlayGdiRecord sees every
        /// record before the switch, so the passthrough state is updated even for records the
        /// switch also handles.
        /// </summary>
        private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
        {
            byte[] buffer = new byte[dataSize];
            if (data != IntPtr.Zero)
            {
                Marshal.Copy(data, buffer, 0, dataSize);
            }
            PlayGdiRecord(recordType, flags, dataSize, data, callbackData);
            // Any exception from a handler is caught by the empty catch below and that record is
            // dropped. This includes the null-argument checks and the exception raised in the
            // default branch.
            try
            {
                switch (recordType)
                {
                    case EmfPlusRecordType.EmfHeader:
                        ReadEmfHeader(buffer);
                        break;
                    case EmfPlusRecordType.EmfEof:
                    case EmfPlusRecordType.EndOfFile:
                        EndOfFile();
                        break;
                    case EmfPlusRecordType.Header:
                        ApplyHeader(buffer, flags);
                        break;
                    case EmfPlusRecordType.Object:
                        ReadObject(buffer, flags);
                        break;
                    case EmfPlusRecordType.Clear:
                        Clear(buffer);
                        break;
                    case EmfPlusRecordType.FillRects:
                        FillRects(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawRects:
                        DrawRects(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillPolygon:
                        FillPolygon(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawLines:
                        DrawLines(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillEllipse:
                        FillEllipse(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawEllipse:
                        DrawEllipse(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillPie:
                        FillPie(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawPie:
                        DrawPie(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawArc:
                        DrawArc(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillRegion:
                        FillRegion(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillPath:
                        FillPath(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawPath:
                        DrawPath(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillClosedCurve:
                        FillClosedCurve(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawClosedCurve:
                        DrawClosedCurve(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawCurve:
                        DrawCurve(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawBeziers:
                        DrawBeziers(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawImage:
                        DrawImage(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawImagePoints:
                        DrawImagePoints(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawString:
                        DrawString(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetRenderingOrigin:
                        SetRenderingOrigin(buffer);
                        break;
                    case EmfPlusRecordType.SetTextRenderingHint:
                        SetTextRenderingHint(flags);
                        break;
                    // These quality and mode settings are accepted and ignored. Listing them keeps
                    // them out of the default branch.
                    case EmfPlusRecordType.SetAntiAliasMode:
                    case EmfPlusRecordType.SetTextContrast:
                    case EmfPlusRecordType.SetInterpolationMode:
                    case EmfPlusRecordType.SetPixelOffsetMode:
                    case EmfPlusRecordType.SetCompositingMode:
                    case EmfPlusRecordType.SetCompositingQuality:
                        break;
                    case EmfPlusRecordType.Save:
                        Save(buffer);
                        break;
                    case EmfPlusRecordType.Restore:
                        Restore(buffer);
                        break;
                    case EmfPlusRecordType.BeginContainer:
                        BeginContainer(buffer, flags);
                        break;
                    case EmfPlusRecordType.BeginContainerNoParams:
                        BeginContainerNoParams(buffer);
                        break;
                    case EmfPlusRecordType.EndContainer:
                        EndContainer(buffer);
                        break;
                    case EmfPlusRecordType.SetWorldTransform:
                        SetWorldTransform(buffer);
                        break;
                    case EmfPlusRecordType.ResetWorldTransform:
                        ResetWorldTransform(buffer);
                        break;
                    case EmfPlusRecordType.MultiplyWorldTransform:
                        MultiplyWorldTransform(buffer, flags);
                        break;
                    case EmfPlusRecordType.TranslateWorldTransform:
                        TranslateWorldTransform(buffer, flags);
                        break;
                    case EmfPlusRecordType.ScaleWorldTransform:
                        ScaleWorldTransform(buffer, flags);
                        break;
                    case EmfPlusRecordType.RotateWorldTransform:
                        RotateWorldTransform(buffer, flags);
                        break;
                    // Handled only while oka().vbh() is false; oka().vav(true) is called before
                    // the page transform is applied.
                    case EmfPlusRecordType.SetPageTransform:
                        if (!oka().vbh())
                        {
                            oka().vav(true);
                            SetPageTransform(buffer, flags);
                        }
                        break;
                    case EmfPlusRecordType.ResetClip:
                        ResetClip(buffer);
                        break;
                    case EmfPlusRecordType.SetClipRect:
                        SetClipRect(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetClipPath:
                        SetClipPath(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetClipRegion:
                        SetClipRegion(buffer, flags);
                        break;
                    case EmfPlusRecordType.OffsetClip:
                        OffsetClip(buffer);
                        break;
                    case EmfPlusRecordType.DrawDriverString:
                        DrawDriverString(buffer, flags);
                        break;
                    // Record types without a handler go to __n6b51d431df5d7f141cbececc. A false
                    // return raises an exception, which the surrounding catch swallows.
                    default:
                        if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData))
                        {
                            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 9));
                        }
                        break;
                }
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// Ignores both arguments. It passes okh() to oka().vav only when it isn't
        /// GraphicsUnit.Display, and passes okf() to oka().vaq only when it isn't 1.
        /// </summary>
        private void ApplyHeader(byte[] data, int flags)
        {
            if (okh() != GraphicsUnit.Display)
            {
                oka().vav(okh());
            }
            if (okf() != 1f)
            {
                oka().vaq(okf());
            }
        }

        /// <summary>
        /// Reads the bounds rectangle at the start of the record, works out an offset and a scale
        /// from it, then starts playback through BeginPlayback. Example: bounds (10, 20, 100, 50)
        /// become (0, 0, 101, 51) with origin (10, 20). If oka().vbi() is true the target size is
        /// 101 by 51, so scaleX is 1. Because 51 + 20 is not 51, scaleY is computed as 51 / 51 = 1.
        /// The offset is (-8, -18).
        /// </summary>
        private void ReadEmfHeader(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            Rectangle bounds = ReadRectangle(data, ref index);
            PointF origin = bounds.Location;
            // A non-zero origin widens the bounds by one unit in each direction and moves them to
            // (0, 0); the old origin is still held in origin.
            if (origin != PointF.Empty)
            {
                bounds.Width += 1;
                bounds.Height += 1;
                bounds.Location = Point.Empty;
            }
            // With oka().vbi() true, the header's own bounds size is the target; otherwise the
            // size of oka().vaz() is used.
            SizeF size = oka().vbi() ? (SizeF)bounds.Size : oka().vaz().Size;
            float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
            // The height test adds origin.Y to the target height before comparing. When the values
            // differ, the ratio still uses the target height alone.
            float scaleY = size.Height + origin.Y == bounds.Height ? 1f : size.Height / bounds.Height;
            PointF offset = PointF.Empty;
            if (origin != PointF.Empty)
            {
                // This offset moves the original origin to the point (2, 2).
                offset = new PointF(-origin.X + 2f, -origin.Y + 2f);
            }
            // The offset and scale are applied only when neither origin coordinate is negative.
            // Otherwise playback begins without this header transform.
            if (origin.X >= 0f && origin.Y >= 0f)
            {
                oka().vaq(offset, new SizeF(scaleX, scaleY));
            }
            BeginPlayback();
        }

        /// <summary>
        /// Called once, at the end of ReadEmfHeader; EndOfFile makes the matching oka().vbw() call.
        /// </summary>
        private void BeginPlayback()
        {
            oka().vbv();
        }

        private void EndOfFile()
        {
            oka().vbw();
        }

        /// <summary>
        /// Does nothing while oka().vbi() is true. Otherwise it reads the destination and source
        /// rectangles and takes the unit from the whole flags value. It opens the container through
        /// oka().vaq and stores it under the record's stack index, where EndContainer finds it.
        /// </summary>
        private void BeginContainer(byte[] data, int flags)
        {
            if (oka().vbi())
            {
                return;
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            int floatSize = EmfRenderBase.ojr;
            RectangleF destRect = ReadRectangleF(data, ref index, floatSize);
            RectangleF srcRect = ReadRectangleF(data, ref index, floatSize);
            GraphicsUnit unit = (GraphicsUnit)flags;
            GraphicsContainer container = oka().vaq(destRect, srcRect, unit);
            // ReadInt32 does not move index, but this is the last field read, so nothing after it
            // is misread.
            int stackIndex = ReadInt32(data, ref index);
            Cache.__nd4735e3a265e16eee03f5971(stackIndex, container);
        }

        /// <summary>
        /// The container comes from oka().vbq() and is stored under the stack index that
        /// EndContainer later looks up.
        /// </summary>
        private void BeginContainerNoParams(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            GraphicsContainer container = oka().vbq();
            int index = 0;
            int stackIndex = ReadInt32(data, ref index);
            Cache.__nd4735e3a265e16eee03f5971(stackIndex, container);
        }

        /// <summary>
        /// The record holds one colour in the byte order ReadColor expects.
        /// </summary>
        private void Clear(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            Color color = ReadColor(data, ref index);
            oka().vaq(color);
        }

        /// <summary>
        /// The two angles always use the size ojr; only the rectangle follows the point size chosen
        /// by flag 0x4000. If the pen id is missing or holds another kind of object, the record is
        /// skipped.
        /// </summary>
        private void DrawArc(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Pen pen = Cache.ter(GetObjectId(flags)) as Pen;
            if (pen == null)
            {
                return;
            }
            int size = EmfRenderBase.ojr;
            int index = 0;
            float startAngle = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
            float sweepAngle = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
            size = GetPointSize(flags);
            RectangleF rect = ReadRectangleF(data, ref index, size);
            oka().vav(pen, rect, startAngle, sweepAngle);
        }

        /// <summary>
        /// Layout is a point count followed by that many points. The pen comes from the object id
        /// in the low byte of flags.
        /// </summary>
        private void DrawBeziers(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Pen pen = Cache.ter(GetObjectId(flags)) as Pen;
            if (pen == null)
            {
                return;
            }
            int index = 0;
            int size = EmfRenderBase.ojp;
            int count = BitConverter.ToInt32(data, index);
            index += size;
            size = GetPointSize(flags);
            PointF[] points = ReadPoints(data, ref index, count, size);
            oka().vax(pen, points);
        }

        /// <summary>
        /// Reads the tension and the count, then the points. The fill mode passed on is always
        /// Winding, whatever the flags say.
        /// </summary>
        private void DrawClosedCurve(byte[] data, int flags)
        {
            Pen pen = Cache.ter(GetObjectId(flags)) as Pen;
            int index = 0;
            float tension = __n4a44dc15364204a80fe80e90(data, index, EmfRenderBase.ojp);
            index += EmfRenderBase.ojp;
            int count = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            PointF[] points = ReadPoints(data, ref index, count, GetPointSize(flags));
            LanvoDex.Graphics.PdfFillMode fillMode = LanvoDex.Graphics.PdfFillMode.Winding;
            oka().vaq(pen, points, tension, fillMode);
        }

        /// <summary>
        /// Layout is tension, offset, one skipped field, count, then points. The offset is
        /// truncated to int and the segment count passed on is fixed at 1. The cap path left by the
        /// last ReadPen, if any, is passed along with the points.
        /// </summary>
        private void DrawCurve(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Pen pen = Cache.ter(GetObjectId(flags)) as Pen;
            int index = 0;
            float tension = __n4a44dc15364204a80fe80e90(data, index, EmfRenderBase.ojp);
            index += EmfRenderBase.ojp;
            float offset = __n4a44dc15364204a80fe80e90(data, index, EmfRenderBase.ojp);
            index += EmfRenderBase.ojp;
            index += EmfRenderBase.ojp;
            int count = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            PointF[] points = ReadPoints(data, ref index, count, GetPointSize(flags));
            PointF[] pathPoints = null;
            if (currentPath != null)
            {
                pathPoints = currentPath.PathPoints;
            }
            oka().vaq(pen, points, pathPoints, (int)offset, 1, tension);
        }

        private void DrawEllipse(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Pen pen = Cache.ter(GetObjectId(flags)) as Pen;
            if (pen == null)
            {
                return;
            }
            int index = 0;
            int size = GetPointSize(flags);
            RectangleF rect = ReadRectangleF(data, ref index, size);
            oka().vaq(pen, rect);
        }

        /// <summary>
        /// The record holds an attributes id, a unit, a source rectangle and a destination
        /// rectangle. Source fields always have size ojr; destination fields follow flag 0x4000.
        /// The attributes object is looked up but not passed on.
        /// </summary>
        private void DrawImage(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Image image = Cache.ter(GetObjectId(flags)) as Image;
            if (image == null)
            {
                return;
            }
            int index = 0;
            int size = EmfRenderBase.ojp;
            int attributesId = BitConverter.ToInt32(data, index);
            if (attributesId >= 0)
            {
                Cache.ter(attributesId);
            }
            index += size;
            GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
            index += size;
            size = EmfRenderBase.ojr;
            RectangleF srcRect = ReadRectangleF(data, ref index, size);
            size = GetPointSize(flags);
            RectangleF destRect = ReadRectangleF(data, ref index, size);
            // ConvertImage re-encodes bitmaps other than PNG. The re-decoded copy is drawn, then
            // disposed along with its stream; the cached original is left untouched. A null stream
            // means the original is drawn.
            MemoryStream stream = ConvertImage(image);
            if (stream == null)
            {
                oka().vaq(image, destRect, srcRect, unit);
                return;
            }
            Image converted = Image.FromStream(stream);
            oka().vaq(converted, destRect, srcRect, unit);
            converted.Dispose();
            stream.Dispose();
        }

        /// <summary>
        /// Works like DrawImage, but the destination is a list of points. The ImageAttributes
        /// stored under attributesId is passed on; a negative id or another kind of object gives
        /// null.
        /// </summary>
        private void DrawImagePoints(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Image image = Cache.ter(GetObjectId(flags)) as Image;
            if (image == null)
            {
                return;
            }
            int index = 0;
            int size = EmfRenderBase.ojp;
            int attributesId = BitConverter.ToInt32(data, index);
            index += size;
            ImageAttributes attributes = attributesId >= 0 ? Cache.ter(attributesId) as ImageAttributes : null;
            GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
            index += size;
            size = EmfRenderBase.ojr;
            RectangleF srcRect = ReadRectangleF(data, ref index, size);
            // At this point size holds ojr, so index moves forward by ojr after the count.
            int count = BitConverter.ToInt32(data, index);
            index += size;
            size = GetPointSize(flags);
            PointF[] points = ReadPoints(data, ref index, count, size);
            MemoryStream stream = ConvertImage(image);
            if (stream == null)
            {
                oka().vaq(image, points, srcRect, unit, attributes);
                return;
            }
            Image converted = Image.FromStream(stream);
            oka().vaq(converted, points, srcRect, unit, attributes);
            converted.Dispose();
            stream.Dispose();
        }

        /// <summary>
        /// Draws a polyline from a count and that many points. A missing pen skips the record.
        /// </summary>
        private void DrawLines(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Pen pen = Cache.ter(GetObjectId(flags)) as Pen;
            if (pen == null)
            {
                return;
            }
            int index = 0;
            int size = EmfRenderBase.ojp;
            int count = BitConverter.ToInt32(data, index);
            index += size;
            size = GetPointSize(flags);
            PointF[] points = ReadPoints(data, ref index, count, size);
            oka().vaq(pen, points);
        }

        /// <summary>
        /// Both objects are looked up by id: the path from the low byte of flags, the pen from the
        /// first int of the data. If either is missing, the record is skipped.
        /// </summary>
        private void DrawPath(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int penId = BitConverter.ToInt32(data, 0);
            Pen pen = Cache.ter(penId) as Pen;
            GraphicsPath path = Cache.ter(GetObjectId(flags)) as GraphicsPath;
            if (pen == null || path == null)
            {
                return;
            }
            oka().vaq(pen, path);
        }

        /// <summary>
        /// Same layout as DrawArc; only the oka() call differs.
        /// </summary>
        private void DrawPie(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Pen pen = Cache.ter(GetObjectId(flags)) as Pen;
            if (pen == null)
            {
                return;
            }
            int index = 0;
            int size = EmfRenderBase.ojr;
            float startAngle = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
            float sweepAngle = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
            size = GetPointSize(flags);
            RectangleF rect = ReadRectangleF(data, ref index, size);
            oka().vaq(pen, rect, startAngle, sweepAngle);
        }

        /// <summary>
        /// Reads count rectangles, each made of four fields sized by flag 0x4000. A count of 2
        /// therefore uses eight fields after the count.
        /// </summary>
        private void DrawRects(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Pen pen = Cache.ter(GetObjectId(flags)) as Pen;
            if (pen == null)
            {
                return;
            }
            int index = 0;
            int size = EmfRenderBase.ojp;
            int count = BitConverter.ToInt32(data, index);
            index += size;
            size = GetPointSize(flags);
            RectangleF[] rects = new RectangleF[count];
            for (int i = 0; i < count; i++)
            {
                rects[i] = ReadRectangleF(data, ref index, size);
            }
            oka().vaq(pen, rects);
        }

        /// <summary>
        /// Reads the font by object id, then the brush, format id, character count, layout
        /// rectangle and UTF-16 text. It may then swap the font for the one named by
        /// replacementFontName, or for a private font from oka().vbl(), and draws by one of three
        /// routes. Only a brush created from an inline colour is disposed at the end; brushes from
        /// the cache stay with the cache.
        /// </summary>
        private void DrawString(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            int floatSize = EmfRenderBase.ojr;
            bool drawAsPath = false;
            Font font = Cache.tep(GetObjectId(flags));
            bool ownsBrush;
            Brush brush = GetBrush(data, ref index, flags, out ownsBrush);
            // Reset before any substitution; each branch that loads a private font calls
            // oka().vax(true).
            oka().vax(false);
            int formatId = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            StringFormat format = formatId >= 0 ? Cache.ter(formatId) as StringFormat : null;
            int length = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            RectangleF layoutRect = ReadRectangleF(data, ref index, floatSize);
            // length counts UTF-16 code units, so the text takes length * 2 bytes.
            char[] chars = System.Text.Encoding.Unicode.GetChars(data, index, length * 2);
            string text = new string(chars);
            string replacementFontName = LanvoDex.Actions.PdfNamedAction.b("", 18);
            // Substitution in this block happens only when FontNameHelper reports true for the
            // text and GetLineInFont reports that the PDF font cannot show it.
            if (FontNameHelper.__ne7f6c011776e8db7cd330b54(text))
            {
                LanvoDex.Graphics.PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);
                if (!pdfFont.GetLineInFont(text))
                {
                    // Right-to-left text always moves to the replacement font. The layout
                    // rectangle is shifted by AdjustBaseline.
                    if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                    {
                        Font original = font.Clone() as Font;
                        font = new Font(replacementFontName, font.Size, font.Style);
                        AdjustBaseline(original, font, ref layoutRect);
                        original.Dispose();
                    }
                    else if (font.Name.ToLower().Equals(replacementFontName))
                    {
                        // Private fonts are looked up first under the lowercased original name
                        // plus the suffix that oka().vav gives for the style, then under the name
                        // alone. A match uses the collection's first family at the same size and
                        // style.
                        string fontName = font.OriginalFontName.ToLowerInvariant();
                        string styledName = string.Concat(fontName, oka().vav(font.Style));
                        if (oka().vbl().Count > 0 && oka().vbl().ContainsKey(styledName))
                        {
                            FontResource resource = oka().vbl()[styledName];
                            PrivateFontCollection collection = resource.afyt();
                            font = new Font(collection.Families[0], font.Size, font.Style);
                            oka().vax(true);
                        }
                        else if (oka().vbl().Count > 0 && oka().vbl().ContainsKey(fontName))
                        {
                            FontResource resource = oka().vbl()[fontName];
                            PrivateFontCollection collection = resource.afyt();
                            font = new Font(collection.Families[0], font.Size, font.Style);
                            oka().vax(true);
                        }
                        else
                        {
                            Font original = font.Clone() as Font;
                            font = new Font(replacementFontName, font.Size, font.Style);
                            AdjustBaseline(original, font, ref layoutRect);
                            original.Dispose();
                        }
                    }
                }
                // Set whether or not the font changed. Text containing any Devanagari character is
                // later filled as a path.
                drawAsPath = ContainsDevanagari(text);
            }
            // This check runs for all text. A font already named replacementFontName is resolved
            // to a private font here even when the block above did nothing.
            if (font.Name.ToLower().Equals(replacementFontName))
            {
                string fontName = font.OriginalFontName.ToLowerInvariant();
                string styledName = string.Concat(fontName, oka().vav(font.Style));
                if (oka().vbl().Count > 0 && oka().vbl().ContainsKey(styledName))
                {
                    FontResource resource = oka().vbl()[styledName];
                    PrivateFontCollection collection = resource.afyt();
                    font = new Font(collection.Families[0], font.Size, font.Style);
                    oka().vax(true);
                }
                else if (oka().vbl().Count > 0 && oka().vbl().ContainsKey(fontName))
                {
                    FontResource resource = oka().vbl()[fontName];
                    PrivateFontCollection collection = resource.afyt();
                    font = new Font(collection.Families[0], font.Size, font.Style);
                    oka().vax(true);
                }
                else
                {
                    Font original = font.Clone() as Font;
                    try
                    {
                        font = new Font(replacementFontName, font.Size, font.Style);
                        AdjustBaseline(original, font, ref layoutRect);
                        SizeF originalSize = MeasureString2(text, original, null);
                        SizeF newSize = MeasureString2(text, font, null);
                        // A bold replacement that is more than 0.75 wider than the original is
                        // shrunk in steps of 0.01 until the gap is below 0.75. Example: original
                        // width 100 and replacement width 101.2; the loop lowers the size and
                        // remeasures until the width drops below 100.75.
                        if ((font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - originalSize.Width > 0.75)
                        {
                            float size = font.Size;
                            while (newSize.Width - originalSize.Width >= 0.75)
                            {
                                size -= 0.01f;
                                font = new Font(font.Name, size, font.Style);
                                newSize = MeasureString2(text, font, null);
                            }
                        }
                    }
                    finally
                    {
                        if (original != null)
                        {
                            original.Dispose();
                        }
                    }
                }
            }
            // The path route passes font.Size as the em size to AddString, along with the format,
            // which may be null.
            if (drawAsPath)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layoutRect, format);
                oka().vaq(brush, path);
                path.Dispose();
            }
            else if (format != null && font != null && IsValidRect(layoutRect))
            {
                oka().vaq(text, font, brush, layoutRect, format);
            }
            else if (font != null && IsValidRect(layoutRect))
            {
                // For a zero-size layout rectangle with the replacement font, the font grows in
                // steps of 0.5 until its PDF-measured height reaches the GDI+ height minus the
                // leading. Example: GDI+ height 20 and font.Height 18 give leading 2 and a target
                // of 18. A PDF height of 16 makes the loop grow the font until that height is at
                // least 18. The GDI+ height is measured only once.
                if (layoutRect.Width == 0f && layoutRect.Height == 0f && font.Name.ToLower().Equals(replacementFontName))
                {
                    using (Bitmap bitmap = new Bitmap(1, 1))
                    {
                        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                        {
                            SizeF gdiSize = graphics.MeasureString(text, font);
                            SizeF pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                            float leading = gdiSize.Height - font.Height;
                            while (gdiSize.Height - leading > pdfSize.Height)
                            {
                                float newSize = font.Size + 0.5f;
                                font = new Font(font.Name, newSize, font.Style);
                                pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                            }
                        }
                    }
                }
                oka().vaq(text, font, brush, layoutRect);
            }
            if (ownsBrush)
            {
                brush.Dispose();
            }
        }

        /// <summary>
        /// Measures the whole text as one character range, on a 1 by 1 bitmap at 96 DPI in points,
        /// inside an effectively unbounded rectangle. A null or empty string returns SizeF.Empty. A
        /// format passed in has its measurable ranges replaced; a format created here is disposed
        /// afterwards.
        /// </summary>
        internal SizeF MeasureString2(string text, Font font, StringFormat format)
        {
            if (text == null || text.Length == 0)
            {
                return SizeF.Empty;
            }
            bool ownsFormat = false;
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
                bitmap.SetResolution(96f, 96f);
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    graphics.PageUnit = GraphicsUnit.Point;
                    Region[] regions = graphics.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
                    bounds = regions[0].GetBounds(graphics);
                    // The left inset is added twice, to cover padding on both sides: X 1.5 and
                    // width 40 give 43.
                    bounds.Width += 2f * bounds.X;
                    regions[0].Dispose();
                }
            }
            if (ownsFormat)
            {
                format.Dispose();
            }
            return bounds.Size;
        }

        /// <summary>
        /// A GenericTypographic copy that counts trailing spaces and never clips. It is used only
        /// when the caller passes no format.
        /// </summary>
        private StringFormat CreateMeasureFormat()
        {
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.Trimming = StringTrimming.Word;
            return format;
        }

        /// <summary>
        /// Shifts rect.Y by the difference between each font's height times vcc / vcl. Example: 12
        /// × 0.8 = 9.6 for the original and 12 × 0.75 = 9 for the replacement move Y down by 0.6.
        /// </summary>
        private void AdjustBaseline(Font original, Font replacement, ref RectangleF rect)
        {
            LanvoDex.Graphics.PdfFontBase originalFont = new LanvoDex.Graphics.PdfTrueTypeFont(original);
            LanvoDex.Graphics.PdfFontBase replacementFont = new LanvoDex.Graphics.PdfTrueTypeFont(replacement);
            rect.Y += originalFont.Height * (originalFont.Metrics.vcc / originalFont.Metrics.vcl) - replacementFont.Height * (replacementFont.Metrics.vcc / replacementFont.Metrics.vcl);
        }

        /// <summary>
        /// Reads the font and brush, skips two int fields, then reads the text followed by one
        /// position per character. Each character is drawn on its own, with a zero-size rectangle
        /// and its position raised by font.SizeInPoints. The positions follow directly after the
        /// text bytes.
        /// </summary>
        private void DrawDriverString(byte[] data, int flags)
        {
            Font font = Cache.tep(GetObjectId(flags));
            int index = 0;
            int floatSize = EmfRenderBase.ojr;
            bool ownsBrush;
            Brush brush = GetBrush(data, ref index, flags, out ownsBrush);
            index += EmfRenderBase.ojp;
            index += EmfRenderBase.ojp;
            int length = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            char[] chars = System.Text.Encoding.Unicode.GetChars(data, index, length * 2);
            index += length * 2;
            foreach (char ch in chars)
            {
                PointF position = ReadPoint(data, ref index, floatSize);
                RectangleF rect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
                oka().vaq(ch.ToString(), font, brush, rect);
            }
            if (ownsBrush)
            {
                brush.Dispose();
            }
        }

        /// <summary>
        /// Looks up what BeginContainer or BeginContainerNoParams stored under the stack index; a
        /// missing entry, or one that is not a container, passes null. Skipped while oka().vbi() is
        /// true.
        /// </summary>
        private void EndContainer(byte[] data)
        {
            if (oka().vbi())
            {
                return;
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int stackIndex = BitConverter.ToInt32(data, 0);
            GraphicsContainer container = Cache.tes(stackIndex) as GraphicsContainer;
            oka().vaq(container);
        }

        /// <summary>
        /// The fill mode comes from flag 0x2000. The tension is read with size ojr, followed by the
        /// count and the points.
        /// </summary>
        private void FillClosedCurve(byte[] data, int flags)
        {
            FillMode fillMode = GetFillMode(flags);
            int index = 0;
            Brush brush = GetBrush(data, ref index, flags);
            float tension = __n4a44dc15364204a80fe80e90(data, index, EmfRenderBase.ojr);
            index += EmfRenderBase.ojr;
            int count = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            int size = GetPointSize(flags);
            PointF[] points = ReadPoints(data, ref index, count, size);
            oka().vaq(brush, points, fillMode, tension);
        }

        private void FillEllipse(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            // GetBrush reads either an inline colour (flag 0x8000) or a brush id, and moves index
            // past whichever it read.
            Brush brush = GetBrush(data, ref index, flags);
            int size = GetPointSize(flags);
            RectangleF rect = ReadRectangleF(data, ref index, size);
            oka().vaq(brush, rect);
        }

        /// <summary>
        /// The brush is read before the path is checked. If no path is stored under the id, the
        /// record is dropped.
        /// </summary>
        private void FillPath(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            GraphicsPath path = Cache.ter(GetObjectId(flags)) as GraphicsPath;
            int index = 0;
            Brush brush = GetBrush(data, ref index, flags);
            if (path == null)
            {
                return;
            }
            oka().vaq(brush, path);
        }

        /// <summary>
        /// Same angle-then-rectangle layout as DrawPie, with a brush from GetBrush in front.
        /// </summary>
        private void FillPie(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            Brush brush = GetBrush(data, ref index, flags);
            int size = EmfRenderBase.ojr;
            float startAngle = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
            float sweepAngle = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
            size = GetPointSize(flags);
            RectangleF rect = ReadRectangleF(data, ref index, size);
            oka().vaq(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
        }

        /// <summary>
        /// Layout is the brush, a count, then that many points; the point size follows flag 0x4000.
        /// </summary>
        private void FillPolygon(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            Brush brush = GetBrush(data, ref index, flags);
            int size = EmfRenderBase.ojp;
            int count = BitConverter.ToInt32(data, index);
            index += size;
            size = GetPointSize(flags);
            PointF[] points = ReadPoints(data, ref index, count, size);
            oka().vaq(brush, points);
        }

        private void FillRects(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            Brush brush = GetBrush(data, ref index, flags);
            int size = EmfRenderBase.ojp;
            int count = BitConverter.ToInt32(data, index);
            index += size;
            size = GetPointSize(flags);
            RectangleF[] rects = new RectangleF[count];
            for (int i = 0; i < count; i++)
            {
                rects[i] = ReadRectangleF(data, ref index, size);
            }
            // While canUseColor is true, each rectangle fill is checked. A brush that isn't a
            // SolidBrush, or that has any of R, G or B at 255, drops this record and clears the
            // flag; later fills draw without the check. Example: a first fill in colour (255, 0,
            // 0) is dropped, and a second fill in the same colour is drawn.
            if (canUseColor)
            {
                SolidBrush solidBrush = brush as SolidBrush;
                if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
                {
                    canUseColor = false;
                    return;
                }
            }
            oka().vaq(brush, rects);
        }

        /// <summary>
        /// The brush is read before the region lookup. A missing region drops the record.
        /// </summary>
        private void FillRegion(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            Brush brush = GetBrush(data, ref index, flags);
            Region region = Cache.ter(GetObjectId(flags)) as Region;
            if (region == null)
            {
                return;
            }
            oka().vaq(brush, region);
        }

        /// <summary>
        /// Six matrix elements of size ojr, combined in the order chosen by flag 0x2000.
        /// </summary>
        private void MultiplyWorldTransform(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            int size = EmfRenderBase.ojr;
            Matrix matrix = ReadMatrix(data, ref index, size);
            MatrixOrder order = GetMatrixOrder(flags);
            oka().vaq(matrix, order);
        }

        /// <summary>
        /// Object records carry the object type in bits 8 to 15 of flags and the id in the low
        /// byte. The parsed object is passed to Cache.teq with that id, so later drawing records
        /// can find it. Types not listed here, and readers that return null, leave the cache
        /// unchanged.
        /// </summary>
        private void ReadObject(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // The type bits are masked but not shifted down, so ObjectType values are compared
            // with the bits where they sit.
            Metafiles.ObjectType type = (Metafiles.ObjectType)(flags & 0xFF00);
            int id = GetObjectId(flags);
            int index = 0;
            object value = null;
            switch (type)
            {
                case Metafiles.ObjectType.Brush:
                    value = ReadBrush(data, ref index);
                    break;
                case Metafiles.ObjectType.Pen:
                    value = ReadPen(data, ref index);
                    break;
                case Metafiles.ObjectType.Path:
                    value = ReadPath(data, ref index);
                    break;
                case Metafiles.ObjectType.Region:
                    value = ReadRegion(data, ref index);
                    break;
                case Metafiles.ObjectType.Image:
                    value = ReadImage(data, ref index);
                    break;
                case Metafiles.ObjectType.Font:
                    value = ReadFont(data, ref index);
                    break;
                case Metafiles.ObjectType.StringFormat:
                    value = ReadStringFormat(data, ref index);
                    break;
            }
            if (value != null)
            {
                Cache.teq(id, value);
            }
        }

        /// <summary>
        /// Two floats of size ojr give the horizontal and vertical clip offsets.
        /// </summary>
        private void OffsetClip(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            int size = EmfRenderBase.ojr;
            float dx = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
            float dy = __n4a44dc15364204a80fe80e90(data, index, size);
            oka().vaq(dx, dy);
        }

        private void ResetClip(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            oka().vbr();
        }

        private void ResetWorldTransform(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            oka().vbs();
        }

        /// <summary>
        /// Reads the stack index written by Save. An entry that isn't a GraphicsState passes null.
        /// </summary>
        private void Restore(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int stackIndex = BitConverter.ToInt32(data, 0);
            GraphicsState state = Cache.tes(stackIndex) as GraphicsState;
            oka().vaq(state);
        }

        private void RotateWorldTransform(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            int size = EmfRenderBase.ojr;
            float angle = __n4a44dc15364204a80fe80e90(data, index, size);
            MatrixOrder order = GetMatrixOrder(flags);
            oka().vaq(angle, order);
        }

        /// <summary>
        /// The state returned by oka().vbt() is stored under the record's stack index for Restore
        /// to read.
        /// </summary>
        private void Save(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int stackIndex = BitConverter.ToInt32(data, 0);
            Cache.__nd4735e3a265e16eee03f5971(stackIndex, oka().vbt());
        }

        /// <summary>
        /// Two floats of size ojr are the x and y scale factors; flag 0x2000 chooses the order.
        /// </summary>
        private void ScaleWorldTransform(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            int size = EmfRenderBase.ojr;
            float sx = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
            float sy = __n4a44dc15364204a80fe80e90(data, index, size);
            MatrixOrder order = GetMatrixOrder(flags);
            oka().vav(sx, sy, order);
        }

        /// <summary>
        /// The combine mode comes from bits 8 to 15 of flags and the path from the low byte. A
        /// missing path changes nothing.
        /// </summary>
        private void SetClipPath(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            CombineMode mode = GetCombineMode(flags);
            GraphicsPath path = Cache.ter(GetObjectId(flags)) as GraphicsPath;
            try
            {
                if (path != null)
                {
                    oka().vaq(path, mode);
                }
            }
            finally
            {
                if (path != null)
                {
                    path.Dispose();
                }
            }
        }

        /// <summary>
        /// The rectangle fields always have size ojr, whatever flag 0x4000 says.
        /// </summary>
        private void SetClipRect(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            int size = EmfRenderBase.ojr;
            RectangleF rect = ReadRectangleF(data, ref index, size);
            CombineMode mode = GetCombineMode(flags);
            oka().vaq(rect, mode);
        }

        /// <summary>
        /// A missing region, or one that IsEmpty reports as empty against Cache.tep(), leaves the
        /// clip unchanged.
        /// </summary>
        private void SetClipRegion(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            CombineMode mode = GetCombineMode(flags);
            Region region = Cache.ter(GetObjectId(flags)) as Region;
            if (region == null || region.IsEmpty(Cache.tep()))
            {
                return;
            }
            oka().vaq(region, mode);
        }

        /// <summary>
        /// The unit is the whole flags value and the scale is the first float. A World unit returns
        /// before anything changes. Any unit other than Point is applied as Pixel, and the scale
        /// multiplies oka().vbd(), the same value ReadFont divides font sizes by.
        /// </summary>
        private void SetPageTransform(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            GraphicsUnit unit = (GraphicsUnit)flags;
            float scale = BitConverter.ToSingle(data, 0);
            if (unit == GraphicsUnit.World)
            {
                return;
            }
            oka().vav(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
            oka().vaq(oka().vbd() * scale);
        }

        /// <summary>
        /// The origin is stored as two ints, not floats.
        /// </summary>
        private void SetRenderingOrigin(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            int size = EmfRenderBase.ojp;
            int x = BitConverter.ToInt32(data, index);
            index += size;
            int y = BitConverter.ToInt32(data, index);
            oka().vaq(new Point(x, y));
        }

        /// <summary>
        /// The flags value itself is the hint; it is written straight onto the object returned by
        /// oka().vba().
        /// </summary>
        private void SetTextRenderingHint(int flags)
        {
            TextRenderingHint hint = (TextRenderingHint)flags;
            oka().vba().TextRenderingHint = hint;
        }

        /// <summary>
        /// Six elements of size ojr are passed to oka().vav as the new world transform.
        /// </summary>
        private void SetWorldTransform(byte[] data)
        {
            int index = 0;
            int size = EmfRenderBase.ojr;
            Matrix matrix = ReadMatrix(data, ref index, size);
            oka().vav(matrix);
        }

        /// <summary>
        /// Two floats of size ojr are the offsets; flag 0x2000 chooses the order.
        /// </summary>
        private void TranslateWorldTransform(byte[] data, int flags)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int index = 0;
            int size = EmfRenderBase.ojr;
            float dx = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
            float dy = __n4a44dc15364204a80fe80e90(data, index, size);
            MatrixOrder order = GetMatrixOrder(flags);
            oka().vaq(dx, dy, order);
        }

        /// <summary>
        /// Reads the pen header (version, a skipped field, the pen flags, a skipped field, the
        /// width), then each optional field, then the brush that gives the pen its colour. The flag
        /// tests must stay in this order, because each one moves index past its own field.
        /// </summary>
        private Pen ReadPen(byte[] data, ref int index)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // Cleared first, so the cap path always belongs to the pen just read.
            currentPath = null;
            int version = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            index += EmfRenderBase.ojp;
            int floatSize = EmfRenderBase.ojr;
            Metafiles.PenFlags penFlags = (Metafiles.PenFlags)BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            index += EmfRenderBase.ojp;
            float width = __n4a44dc15364204a80fe80e90(data, index, floatSize);
            index += floatSize;
            // Color.Empty is used only until ReadBrush sets pen.Brush at the end.
            Pen pen = new Pen(Color.Empty, width);
            if ((penFlags & Metafiles.PenFlags.Transform) != 0)
            {
                pen.Transform = ReadMatrix(data, ref index, EmfRenderBase.ojr);
            }
            if ((penFlags & Metafiles.PenFlags.StartCap) != 0)
            {
                pen.StartCap = (LineCap)BitConverter.ToInt32(data, index);
                index += EmfRenderBase.ojp;
            }
            if ((penFlags & Metafiles.PenFlags.EndCap) != 0)
            {
                pen.EndCap = (LineCap)BitConverter.ToInt32(data, index);
                index += EmfRenderBase.ojp;
            }
            if ((penFlags & Metafiles.PenFlags.LineJoin) != 0)
            {
                pen.LineJoin = (LineJoin)BitConverter.ToInt32(data, index);
                index += EmfRenderBase.ojp;
            }
            if ((penFlags & Metafiles.PenFlags.MiterLimit) != 0)
            {
                pen.MiterLimit = BitConverter.ToSingle(data, index);
                index += EmfRenderBase.ojr;
            }
            if ((penFlags & Metafiles.PenFlags.DashStyle) != 0)
            {
                pen.DashStyle = (DashStyle)BitConverter.ToInt32(data, index);
                index += EmfRenderBase.ojp;
            }
            if ((penFlags & Metafiles.PenFlags.DashCap) != 0)
            {
                pen.DashCap = (DashCap)BitConverter.ToInt32(data, index);
                index += EmfRenderBase.ojp;
            }
            if ((penFlags & Metafiles.PenFlags.DashOffset) != 0)
            {
                pen.DashOffset = BitConverter.ToSingle(data, index);
                index += EmfRenderBase.ojr;
            }
            if ((penFlags & Metafiles.PenFlags.DashPattern) != 0)
            {
                pen.DashPattern = ReadFloats(data, ref index, EmfRenderBase.ojr);
            }
            if ((penFlags & Metafiles.PenFlags.Alignment) != 0)
            {
                pen.Alignment = (PenAlignment)BitConverter.ToInt32(data, index);
                index += EmfRenderBase.ojp;
            }
            if ((penFlags & Metafiles.PenFlags.CompoundArray) != 0)
            {
                pen.CompoundArray = ReadFloats(data, ref index, EmfRenderBase.ojr);
            }
            // A custom start cap is skipped by its declared byte size.
            if ((penFlags & Metafiles.PenFlags.CustomStartCap) != 0)
            {
                int capSize = BitConverter.ToInt32(data, index);
                index += EmfRenderBase.ojp;
                index += capSize;
            }
            if ((penFlags & Metafiles.PenFlags.CustomEndCap) != 0)
            {
                // After four int fields the end cap value is read. index then steps forward one
                // int at a time until it reaches an int equal to the pen's version value, and the
                // cap path is read from there.
                index += 4 * EmfRenderBase.ojp;
                LineCap endCap = (LineCap)BitConverter.ToInt32(data, index);
                int marker;
                do
                {
                    index += EmfRenderBase.ojp;
                    marker = BitConverter.ToInt32(data, index);
                }
                while (marker != version);
                // penFlags is passed as the flags, so bit 0x4000 of the pen flags sets the point
                // size. A copy of the cap path's points and types becomes currentPath.
                GraphicsPath capPath = ReadCapPath(data, ref index, (int)penFlags);
                currentPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
                pen.Width = width;
                pen.EndCap = endCap;
            }
            pen.Brush = ReadBrush(data, ref index);
            return pen;
        }

        /// <summary>
        /// Skips one int, reads the count, skips one more int, then reads count points and count
        /// type bytes.
        /// </summary>
        private GraphicsPath ReadCapPath(byte[] data, ref int index, int flags)
        {
            index += EmfRenderBase.ojp;
            int count = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            index += EmfRenderBase.ojp;
            PointF[] points = ReadPoints(data, ref index, count, GetPointSize(flags));
            byte[] types = new byte[count];
            Array.Copy(data, index, types, 0, count);
            GraphicsPath path = new GraphicsPath(points, types);
            index += count;
            return path;
        }

        /// <summary>
        /// Skips the version, reads the image type and returns null for Unknown. Raw bitmaps are
        /// copied row by row into a new Bitmap; encoded bitmaps and metafiles are decoded from the
        /// record bytes.
        /// </summary>
        private Image ReadImage(byte[] data, ref int index)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            index += EmfRenderBase.ojp;
            int intSize = EmfRenderBase.ojp;
            Image image = null;
            Metafiles.ObjectImageFormat format = (Metafiles.ObjectImageFormat)BitConverter.ToInt32(data, index);
            index += intSize;
            if (format == Metafiles.ObjectImageFormat.Unknown)
            {
                return image;
            }
            int length = 0;
            if (format == Metafiles.ObjectImageFormat.Bitmap)
            {
                int width = BitConverter.ToInt32(data, index);
                index += intSize;
                int height = BitConverter.ToInt32(data, index);
                index += intSize;
                int stride = BitConverter.ToInt32(data, index);
                index += intSize;
                PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, index);
                index += intSize;
                // A zero width, height or stride means the remaining bytes hold an encoded image
                // rather than raw pixels.
                bool isRaw = width != 0 && height != 0 && stride != 0;
                index += EmfRenderBase.ojp;
                if (isRaw)
                {
                    // The product is computed as a long so stride * height cannot wrap. Stride
                    // 40000 and height 60000 give 2,400,000,000, which is above int.MaxValue; the
                    // check rejects it before the cast.
                    long total = (long)stride * height;
                    if (width < 0 || height < 0 || stride < 0 || index > data.Length || total > data.Length - index)
                    {
                        throw new ArgumentOutOfRangeException("data");
                    }
                    length = (int)total;
                    byte[] pixels = new byte[length];
                    Array.Copy(data, index, pixels, 0, length);
                    Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                    BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                    try
                    {
                        int targetStride = bitmapData.Stride;
                        // Each row copies the smaller of the source stride and the absolute locked
                        // stride in bytes. The destination offset uses the signed locked stride,
                        // so a bottom-up bitmap is still filled one row at a time.
                        int rowBytes = Math.Min(stride, Math.Abs(targetStride));
                        for (int row = 0; row < height; row++)
                        {
                            Marshal.Copy(pixels, row * stride, IntPtr.Add(bitmapData.Scan0, row * targetStride), rowBytes);
                        }
                    }
                    finally
                    {
                        bitmap.UnlockBits(bitmapData);
                    }
                    return bitmap;
                }
                // For an encoded bitmap, everything left in the record is the image data.
                length = data.Length - index;
            }
            else if (format == Metafiles.ObjectImageFormat.Metafile)
            {
                // One int is skipped before the metafile's byte length.
                index += EmfRenderBase.ojp;
                length = BitConverter.ToInt32(data, index);
                index += EmfRenderBase.ojp;
            }
            // The stream is left open because Image.FromStream needs it for as long as the image
            // lives.
            MemoryStream stream = new MemoryStream(data, index, length);
            image = Image.FromStream(stream);
            return image;
        }

        /// <summary>
        /// Skips the version, then reads the count and the path flags (0x2000 selects winding fill,
        /// 0x4000 the point size). Then come the points and one type byte per point. A count of
        /// zero or less gives an empty path, which still gets the fill mode.
        /// </summary>
        private GraphicsPath ReadPath(byte[] data, ref int index)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            index += EmfRenderBase.ojp;
            GraphicsPath path;
            int count = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            int pathFlags = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            FillMode fillMode = GetFillMode(pathFlags);
            if (count <= 0)
            {
                path = new GraphicsPath();
            }
            else
            {
                int size = GetPointSize(pathFlags);
                PointF[] points = ReadPoints(data, ref index, count, size);
                byte[] types = new byte[count];
                Array.Copy(data, index, types, 0, count);
                path = new GraphicsPath(points, types);
                index += count;
                // The type bytes are padded to a multiple of four: a count of 5 leaves a remainder
                // of 1, so 3 bytes are skipped.
                int padding = count % 4;
                if (padding > 0)
                {
                    index += 4 - padding;
                }
            }
            path.FillMode = fillMode;
            return path;
        }

        /// <summary>
        /// Flattens the node list into a chain: the first node, then each following node combined
        /// in with one mode. Example: a count of 5 gives two modes. The first mode read is stored
        /// last, so the second mode read is the one that combines node one with node two.
        /// </summary>
        private Region ReadRegion(byte[] data, ref int index)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Region region = null;
            index += EmfRenderBase.ojp;
            int intSize = EmfRenderBase.ojp;
            int count = BitConverter.ToInt32(data, index);
            index += intSize;
            count /= 2;
            CombineMode[] modes = new CombineMode[count];
            for (int i = 0; i < count; i++)
            {
                modes[modes.Length - 1 - i] = (CombineMode)BitConverter.ToInt32(data, index);
                index += intSize;
            }
            region = ReadRegionNode(data, ref index, intSize);
            // The loop also stops once index reaches the end of the data.
            for (int i = 0; i < modes.Length && index < data.Length; i++)
            {
                Region node = ReadRegionNode(data, ref index, intSize);
                region = CombineRegion(region, node, modes[i]);
            }
            return region;
        }

        /// <summary>
        /// The size is divided by oka().vbd(). The family name follows as length UTF-16 code units,
        /// so a length of 5 takes 10 bytes (length &lt;&lt; 1).
        /// </summary>
        private Font ReadFont(byte[] data, ref int index)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            index += EmfRenderBase.ojp;
            int floatSize = EmfRenderBase.ojr;
            float emSize = __n4a44dc15364204a80fe80e90(data, index, floatSize);
            index += floatSize;
            emSize /= oka().vbd();
            GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            FontStyle style = (FontStyle)BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            index += EmfRenderBase.ojp;
            int length = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            int byteCount = length << 1;
            char[] chars = System.Text.Encoding.Unicode.GetChars(data, index, byteCount);
            index += byteCount;
            string familyName = new string(chars);
            return new Font(familyName, emSize, style, unit);
        }

        /// <summary>
        /// Fields are read in this order: version (skipped), format flags, a skipped field,
        /// alignment, line alignment, digit substitution, language, first tab offset, hotkey
        /// prefix, 12 skipped bytes, trimming, tab stop count and range count. The tab stops and
        /// the ranges come after that.
        /// </summary>
        private StringFormat ReadStringFormat(byte[] data, ref int index)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            index += EmfRenderBase.ojp;
            int intSize = EmfRenderBase.ojp;
            int value = BitConverter.ToInt32(data, index);
            index += intSize;
            StringFormat format = new StringFormat((StringFormatFlags)value);
            index += intSize;
            value = BitConverter.ToInt32(data, index);
            index += intSize;
            format.Alignment = (StringAlignment)value;
            value = BitConverter.ToInt32(data, index);
            index += intSize;
            format.LineAlignment = (StringAlignment)value;
            value = BitConverter.ToInt32(data, index);
            index += intSize;
            StringDigitSubstitute substitute = (StringDigitSubstitute)value;
            // Only the low 16 bits are used as the language for SetDigitSubstitution.
            int language = BitConverter.ToInt32(data, index) & 0xFFFF;
            index += intSize;
            format.SetDigitSubstitution(language, substitute);
            float firstTabOffset = BitConverter.ToSingle(data, index);
            index += EmfRenderBase.ojr;
            value = BitConverter.ToInt32(data, index);
            index += intSize;
            format.HotkeyPrefix = (HotkeyPrefix)value;
            index += 12;
            value = BitConverter.ToInt32(data, index);
            index += intSize;
            format.Trimming = (StringTrimming)value;
            int tabStopCount = BitConverter.ToInt32(data, index);
            index += intSize;
            int rangeCount = BitConverter.ToInt32(data, index);
            index += intSize;
            if (tabStopCount > 0)
            {
                float[] tabStops = new float[tabStopCount];
                for (int i = 0; i < tabStopCount; i++)
                {
                    tabStops[i] = BitConverter.ToSingle(data, index);
                    index += EmfRenderBase.ojr;
                }
                format.SetTabStops(firstTabOffset, tabStops);
            }
            if (rangeCount > 0)
            {
                CharacterRange[] ranges = new CharacterRange[rangeCount];
                for (int i = 0; i < rangeCount; i++)
                {
                    int first = BitConverter.ToInt32(data, index);
                    index += EmfRenderBase.ojp;
                    int last = BitConverter.ToInt32(data, index);
                    index += EmfRenderBase.ojp;
                    // Ranges are stored as first and last positions, so first 2 and last 7 give a
                    // range of length 5.
                    ranges[i] = new CharacterRange(first, last - first);
                }
                format.SetMeasurableCharacterRanges(ranges);
            }
            return format;
        }

        /// <summary>
        /// Skips a version int, reads the brush type and calls the matching reader. An unknown type
        /// returns null, so ReadObject stores nothing. The solid case reads a single colour.
        /// </summary>
        private Brush ReadBrush(byte[] data, ref int index)
        {
            index += EmfRenderBase.ojp;
            Metafiles.BrushType type = (Metafiles.BrushType)BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            Brush brush = null;
            switch (type)
            {
                case Metafiles.BrushType.SolidBrush:
                    Color color = ReadColor(data, ref index);
                    brush = new SolidBrush(color);
                    break;
                case Metafiles.BrushType.HatchBrush:
                    brush = ReadHatchBrush(data, ref index);
                    break;
                case Metafiles.BrushType.TextureBrush:
                    brush = ReadTextureBrush(data, ref index);
                    break;
                case Metafiles.BrushType.PathGradientBrush:
                    brush = ReadPathGradientBrush(data, ref index);
                    break;
                case Metafiles.BrushType.LienarGradientBrush:
                    brush = ReadLinearGradientBrush(data, ref index);
                    break;
            }
            return brush;
        }

        /// <summary>
        /// Layout is the hatch style, then the foreground and background colours.
        /// </summary>
        private Brush ReadHatchBrush(byte[] data, ref int index)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int intSize = EmfRenderBase.ojp;
            HatchStyle style = (HatchStyle)BitConverter.ToInt32(data, index);
            index += intSize;
            Color foreColor = ReadColor(data, ref index);
            Color backColor = ReadColor(data, ref index);
            return new HatchBrush(style, foreColor, backColor);
        }

        /// <summary>
        /// Reads the flags, wrap mode, rectangle and four colours. Only the first two colours start
        /// the gradient, at angle 0. Bit 2 adds a transform, bit 8 a blend, bit 4 interpolation
        /// colours if any data remains, and bit 128 turns on gamma correction. The optional parts
        /// must be read in this order.
        /// </summary>
        private Brush ReadLinearGradientBrush(byte[] data, ref int index)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int colorCount = 4;
            int size = EmfRenderBase.ojp;
            Metafiles.GradientBrushFlags brushFlags = ReadGradientFlags(data, ref index);
            WrapMode wrapMode = ReadWrapMode(data, ref index);
            size = EmfRenderBase.ojr;
            RectangleF rect = ReadRectangleF(data, ref index, size);
            Color[] colors = new Color[colorCount];
            for (int i = 0; i < colorCount; i++)
            {
                colors[i] = ReadColor(data, ref index);
            }
            LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
            // A new Blend is set first, so a brush without bit 8 still has one.
            brush.Blend = new Blend();
            brush.WrapMode = wrapMode;
            if (((int)brushFlags & 2) > 0)
            {
                brush.Transform = ReadMatrix(data, ref index, size);
            }
            if (((int)brushFlags & 8) > 0)
            {
                float[] positions;
                float[] factors;
                index = ReadBlend(data, index, EmfRenderBase.ojr, out positions, out factors);
                Blend blend = new Blend();
                blend.Factors = factors;
                blend.Positions = positions;
                brush.Blend = blend;
            }
            if (((int)brushFlags & 4) > 0 && index < data.Length)
            {
                brush.InterpolationColors = ReadColorBlend(data, ref index, EmfRenderBase.ojr);
            }
            brush.GammaCorrection = ((int)brushFlags & 128) > 0;
            return brush;
        }

        /// <summary>
        /// Reads the flags, wrap mode, centre colour and centre point, and the surround colours. It
        /// then skips an int and reads the boundary path, whose points shape the brush. The
        /// optional transform, blend, colour blend and focus scales follow in that order, each
        /// gated by its GradientBrushFlags bit.
        /// </summary>
        private Brush ReadPathGradientBrush(byte[] data, ref int index)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Metafiles.GradientBrushFlags brushFlags = ReadGradientFlags(data, ref index);
            WrapMode wrapMode = ReadWrapMode(data, ref index);
            Color centerColor = ReadColor(data, ref index);
            PointF centerPoint = ReadPoint(data, ref index, EmfRenderBase.ojr);
            int count = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            Color[] surroundColors = new Color[count];
            for (int i = 0; i < count; i++)
            {
                surroundColors[i] = ReadColor(data, ref index);
            }
            index += EmfRenderBase.ojp;
            GraphicsPath path = ReadPath(data, ref index);
            PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
            brush.CenterColor = centerColor;
            brush.CenterPoint = centerPoint;
            brush.SurroundColors = surroundColors;
            brush.Blend = new Blend();
            if ((brushFlags & Metafiles.GradientBrushFlags.Matrix) != 0)
            {
                brush.Transform = ReadMatrix(data, ref index, EmfRenderBase.ojr);
            }
            if ((brushFlags & Metafiles.GradientBrushFlags.Blend) != 0)
            {
                float[] positions;
                float[] factors;
                index = ReadBlend(data, index, EmfRenderBase.ojr, out positions, out factors);
                Blend blend = new Blend();
                blend.Factors = factors;
                blend.Positions = positions;
                brush.Blend = blend;
            }
            if ((brushFlags & Metafiles.GradientBrushFlags.ColorBlend) != 0)
            {
                brush.InterpolationColors = ReadColorBlend(data, ref index, EmfRenderBase.ojr);
            }
            if ((brushFlags & Metafiles.GradientBrushFlags.FocusScales) != 0)
            {
                // One int comes before the focus scale point.
                index += EmfRenderBase.ojp;
                brush.FocusScales = ReadPoint(data, ref index, EmfRenderBase.ojr);
            }
            return brush;
        }

        /// <summary>
        /// Bit 2 of the first int means a transform sits between the wrap mode and the image.
        /// </summary>
        private Brush ReadTextureBrush(byte[] data, ref int index)
        {
            int brushFlags = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            bool hasTransform = (brushFlags & 2) != 0;
            WrapMode wrapMode = ReadWrapMode(data, ref index);
            Matrix transform = null;
            if (hasTransform)
            {
                transform = ReadMatrix(data, ref index, EmfRenderBase.ojr);
            }
            Image image = ReadImage(data, ref index);
            TextureBrush brush = new TextureBrush(image, wrapMode);
            if (hasTransform)
            {
                brush.Transform = transform;
            }
            return brush;
        }

        /// <summary>
        /// Flag 0x4000 switches each coordinate to ojq bytes instead of ojr. Callers use this for
        /// points and rectangles only, never for counts or angles.
        /// </summary>
        private int GetPointSize(int flags)
        {
            if ((flags & 0x4000) != 0)
            {
                return EmfRenderBase.ojq;
            }
            return EmfRenderBase.ojr;
        }

        private WrapMode ReadWrapMode(byte[] data, ref int index)
        {
            int value = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            return (WrapMode)value;
        }

        private Metafiles.GradientBrushFlags ReadGradientFlags(byte[] data, ref int index)
        {
            int value = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            return (Metafiles.GradientBrushFlags)value;
        }

        /// <summary>
        /// Returns the new index instead of taking it by ref. Positions come before factors in the
        /// data, and the sort keeps each factor with its position: positions (1, 0) with factors
        /// (0.2, 0.8) become (0, 1) with (0.8, 0.2).
        /// </summary>
        private int ReadBlend(byte[] data, int start, int size, out float[] positions, out float[] factors)
        {
            int index = start;
            int count = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            positions = new float[count];
            factors = new float[count];
            for (int i = 0; i < count; i++)
            {
                positions[i] = __n4a44dc15364204a80fe80e90(data, index, EmfRenderBase.ojr);
                index += EmfRenderBase.ojr;
            }
            for (int i = 0; i < count; i++)
            {
                factors[i] = __n4a44dc15364204a80fe80e90(data, index, EmfRenderBase.ojr);
                index += EmfRenderBase.ojr;
            }
            Array.Sort<float, float>(positions, factors);
            return index;
        }

        /// <summary>
        /// Same layout as ReadBlend, but with colours in place of factors; the two arrays are
        /// sorted together by position.
        /// </summary>
        private ColorBlend ReadColorBlend(byte[] data, ref int index, int size)
        {
            int count = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            float[] positions = new float[count];
            for (int i = 0; i < count; i++)
            {
                float position = __n4a44dc15364204a80fe80e90(data, index, size);
                index += size;
                positions[i] = position;
            }
            Color[] colors = new Color[count];
            for (int i = 0; i < count; i++)
            {
                colors[i] = ReadColor(data, ref index);
            }
            ColorBlend blend = new ColorBlend(count);
            Array.Sort<float, Color>(positions, colors);
            blend.Positions = positions;
            blend.Colors = colors;
            return blend;
        }

        /// <summary>
        /// A count of zero gives an empty array and leaves index where it was.
        /// </summary>
        private PointF[] ReadPoints(byte[] data, ref int index, int count, int size)
        {
            PointF[] points = new PointF[count];
            for (int i = 0; i < count; i++)
            {
                points[i] = ReadPoint(data, ref index, size);
            }
            return points;
        }

        /// <summary>
        /// Reads x, then y, each of the given size.
        /// </summary>
        private PointF ReadPoint(byte[] data, ref int index, int size)
        {
            float x = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
            float y = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
            return new PointF(x, y);
        }

        /// <summary>
        /// Reads x, y, width and height in that order, each of the given size.
        /// </summary>
        private RectangleF ReadRectangleF(byte[] data, ref int index, int size)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            float x = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
            float y = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
            float width = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
            float height = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
            return new RectangleF(x, y, width, height);
        }

        /// <summary>
        /// Does not advance index, despite the ref parameter.
        /// </summary>
        private int ReadInt32(byte[] data, ref int index)
        {
            return BitConverter.ToInt32(data, index);
        }

        /// <summary>
        /// Bytes are blue, green, red, alpha, so 10, 20, 30, 255 give Color.FromArgb(255, 30, 20,
        /// 10).
        /// </summary>
        private Color ReadColor(byte[] data, ref int index)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            byte blue = data[index];
            index += 1;
            byte green = data[index];
            index += 1;
            byte red = data[index];
            index += 1;
            byte alpha = data[index];
            index += 1;
            return Color.FromArgb(alpha, red, green, blue);
        }

        /// <summary>
        /// The six elements are in Matrix constructor order: m11, m12, m21, m22, dx, dy.
        /// </summary>
        private Matrix ReadMatrix(byte[] data, ref int index, int size)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            float[] elements = new float[6];
            for (int i = 0; i < elements.Length; i++)
            {
                elements[i] = __n4a44dc15364204a80fe80e90(data, index, size);
                index += size;
            }
            return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
        }

        /// <summary>
        /// Bits 8 to 15 hold the mode: flags 0x0100 give 1, which is Intersect.
        /// </summary>
        private CombineMode GetCombineMode(int flags)
        {
            return (CombineMode)(flags >> 8 & 0xFF);
        }

        /// <summary>
        /// Flag 0x2000 selects Append; without it the matrix is prepended.
        /// </summary>
        private MatrixOrder GetMatrixOrder(int flags)
        {
            if ((flags & 0x2000) != 0)
            {
                return MatrixOrder.Append;
            }
            return MatrixOrder.Prepend;
        }

        /// <summary>
        /// Reads a count, then that many values of the given size; a count of 0 gives an empty
        /// array.
        /// </summary>
        private float[] ReadFloats(byte[] data, ref int index, int size)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int count = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            float[] values = new float[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = __n4a44dc15364204a80fe80e90(data, index, size);
                index += size;
            }
            return values;
        }

        /// <summary>
        /// Skips one int before the path; size is not used.
        /// </summary>
        private GraphicsPath ReadRegionPath(byte[] data, ref int index, int size)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            index += EmfRenderBase.ojp;
            return ReadPath(data, ref index);
        }

        /// <summary>
        /// Reads the node type and builds a rectangle, path, empty or infinite region. Any other
        /// type returns null, which CombineRegion rejects.
        /// </summary>
        private Region ReadRegionNode(byte[] data, ref int index, int size)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Region region = null;
            Metafiles.ObjectRegionInitState state = (Metafiles.ObjectRegionInitState)BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            switch (state)
            {
                case Metafiles.ObjectRegionInitState.Rectangle:
                    RectangleF rect = ReadRectangleF(data, ref index, size);
                    region = new Region(rect);
                    break;
                case Metafiles.ObjectRegionInitState.GraphpicsPath:
                    GraphicsPath path = ReadRegionPath(data, ref index, size);
                    if (path != null)
                    {
                        region = new Region(path);
                    }
                    break;
                case Metafiles.ObjectRegionInitState.Empty:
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

        /// <summary>
        /// Replace returns a clone of other. The other modes change region in place and return it,
        /// and a mode outside these leaves region unchanged.
        /// </summary>
        private Region CombineRegion(Region region, Region other, CombineMode mode)
        {
            if (region == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
            }
            if (other == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
            }
            switch (mode)
            {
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

        /// <summary>
        /// Ids fall in the range 0 to 255.
        /// </summary>
        private int GetObjectId(int flags)
        {
            return flags & 0xFF;
        }

        /// <summary>
        /// Flag 0x8000 means the record carries an inline colour instead of a brush id.
        /// </summary>
        private bool IsColor(int flags)
        {
            return (flags & 0x8000) > 0;
        }

        /// <summary>
        /// The same 0x2000 bit selects Append in GetMatrixOrder; here it selects Winding.
        /// </summary>
        private FillMode GetFillMode(int flags)
        {
            if ((flags & 0x2000) != 0)
            {
                return FillMode.Winding;
            }
            return FillMode.Alternate;
        }

        /// <summary>
        /// Returns either a new SolidBrush from an inline colour or the brush found by Cache.teq
        /// under the id; in both cases index moves past the field.
        /// </summary>
        private Brush GetBrush(byte[] data, ref int index, int flags)
        {
            if (IsColor(flags))
            {
                Color color = ReadColor(data, ref index);
                return new SolidBrush(color);
            }
            int brushId = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            return Cache.teq(brushId);
        }

        /// <summary>
        /// Same as the other overload, and ownsBrush tells the caller whether it created the brush
        /// and must dispose it.
        /// </summary>
        private Brush GetBrush(byte[] data, ref int index, int flags, out bool ownsBrush)
        {
            if (IsColor(flags))
            {
                Color color = ReadColor(data, ref index);
                ownsBrush = true;
                return new SolidBrush(color);
            }
            int brushId = BitConverter.ToInt32(data, index);
            index += EmfRenderBase.ojp;
            ownsBrush = false;
            return Cache.teq(brushId);
        }

        /// <summary>
        /// Four ints in the order x, y, width, height.
        /// </summary>
        private Rectangle ReadRectangle(byte[] data, ref int index)
        {
            int intSize = EmfRenderBase.ojp;
            int x = BitConverter.ToInt32(data, index);
            index += intSize;
            int y = BitConverter.ToInt32(data, index);
            index += intSize;
            int width = BitConverter.ToInt32(data, index);
            index += intSize;
            int height = BitConverter.ToInt32(data, index);
            index += intSize;
            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// A GetDC record turns passthrough on unless the type is EmfPlusDual. From then on, each
        /// record between EmfMin and EmfMax goes to __n6b51d431df5d7f141cbececc, and the first
        /// record outside that range turns passthrough off again. While it is off, nothing happens
        /// here.
        /// </summary>
        private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
        {
            if (recordType == EmfPlusRecordType.GetDC && EmfType != MetafileType.EmfPlusDual)
            {
                playGdiRecords = true;
                return;
            }
            if (!playGdiRecords)
            {
                return;
            }
            bool isGdiRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
            if (isGdiRecord)
            {
                __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
            }
            else
            {
                playGdiRecords = false;
            }
        }

        /// <summary>
        /// Only NaN is rejected; infinite and negative values pass.
        /// </summary>
        private bool IsValidRect(RectangleF rect)
        {
            return !float.IsNaN(rect.X) && !float.IsNaN(rect.Y) && !float.IsNaN(rect.Width) && !float.IsNaN(rect.Height);
        }

        /// <summary>
        /// Returns null, which tells the caller to draw the original, in four cases: the image is
        /// not a bitmap, it is a PNG, no encoder matches the MIME type from PdfNamedAction.b, or
        /// saving fails. Otherwise the bitmap is re-encoded into a new stream at quality 100.
        /// </summary>
        private MemoryStream ConvertImage(Image image)
        {
            if (image == null || !(image is Bitmap))
            {
                return null;
            }
            if (image.RawFormat.Equals(ImageFormat.Png))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            EncoderParameter quality = new EncoderParameter(Encoder.Quality, (byte)100);
            EncoderParameters parameters = new EncoderParameters(1);
            parameters.Param[0] = quality;
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo encoder = null;
            foreach (ImageCodecInfo codec in encoders)
            {
                if (codec.MimeType == LanvoDex.Actions.PdfNamedAction.b("", 16))
                {
                    encoder = codec;
                    break;
                }
            }
            if (encoder == null)
            {
                stream.Dispose();
                return null;
            }
            try
            {
                try
                {
                    image.Save(stream, encoder, parameters);
                }
                catch
                {
                    stream.Dispose();
                    stream = null;
                }
            }
            finally
            {
                quality.Dispose();
            }
            return stream;
        }

        /// <summary>
        /// Any character from U+0900 to U+097F counts; an empty string returns false.
        /// </summary>
        private bool ContainsDevanagari(string text)
        {
            foreach (char ch in text)
            {
                if (ch >= '\u0900' && ch <= '\u097f')
                {
                    return true;
                }
            }
            return false;
        }
    }
