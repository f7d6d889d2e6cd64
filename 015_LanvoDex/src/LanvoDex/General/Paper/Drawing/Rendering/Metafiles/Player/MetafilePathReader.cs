/*
 * Reads vector path geometry from an EMF+ style binary record stream and turns it into
 * GraphicsPath2 objects made of line and Bezier segments. ReadPath reads the point count and path
 * flags, picks a point encoding (relative, 16-bit integer or float) through ReadPointData, then
 * reads one type byte per point and has SetPathData turn points and types into segments.
 * ReadFigure reads a plain float point list as one closed segment. Readers share the binaryReader
 * cursor, so each call consumes bytes in stream order, and EnsureAvailable checks counts against
 * the remaining stream length before arrays are allocated.
 */
using System.Drawing;
using System.IO;

namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal class MetafilePathReader
    {
        /// <summary>
        /// Shared stream cursor; every read method advances it, so methods must be called in record
        /// order.
        /// </summary>
        private readonly BinaryRecordReader binaryReader;
        /// <summary>
        /// Used only to report warnings for encodings that are not handled.
        /// </summary>
        private readonly RenderContext context;

        /// <summary>
        /// Takes the binary reader from the context's ResourceCache() so both share the same
        /// context.
        /// </summary>
        public MetafilePathReader(RenderContext player)
            : this(player.ResourceCache(), player)
        {
        }

        public MetafilePathReader(BinaryRecordReader binaryReader, RenderContext player)
        {
            this.binaryReader = binaryReader;
            this.context = player;
        }

        public GraphicsPath2 ReadPath()
        {
            PathDataReader pathData;
            PointF[] pts;
            EmfPlusPathPointType[] types;
            EmfPlusPathPointTypeFlags[] flags;

            GraphicsPath2 path = new GraphicsPath2();
            // The header value is read only to advance the stream and is not used.
            binaryReader.ReadInt32(); // header

            int numPts = binaryReader.ReadInt32();
            // A count of zero or one returns an empty path, which also guarantees SetPathData gets
            // at least two points to index.
            if (numPts <= 1)
                return path;

            pathData = new PathDataReader();
            pathData.Read(binaryReader);
            if (pathData.IsRunLengthEncoded())
            {
                ReportUnsupported();
                return path;
            }

            // Two bytes are skipped between the path flags and the point data.
            binaryReader.ReadInt16();
            pts = ReadPointData(numPts, pathData.IsRelative(), pathData.IsCompressed());

            types = new EmfPlusPathPointType[numPts];
            flags = new EmfPlusPathPointTypeFlags[numPts];
            ReadPathTypes(pathData, types, flags);

            // Realigns the stream position after the per-point type bytes, using the remainder
            // modulo 4.
            if (binaryReader.BaseStream.Position % 4 != 0)
                binaryReader.BaseStream.Position += binaryReader.BaseStream.Position % 4;

            SetPathData(path, pts, types, flags);
            return path;
        }

        public GraphicsPath2 ReadFigure()
        {
            int numPts = binaryReader.ReadInt32();
            // Each point is two floats, so 8 bytes per point are checked before allocating.
            EnsureAvailable(numPts, 8);
            PointF[] pts = new PointF[numPts];
            for (int index = 0; index < numPts; index++)
                pts[index] = binaryReader.ReadPointF();

            GraphicsPath2 path = new GraphicsPath2();
            PathSegment3 segment = PathSegment3.CreateClosed(pts, true);
            path.Add(segment);
            return path;
        }

        /// <summary>
        /// Relative encoding wins over the compressed flag when both are set; otherwise compressed
        /// means 16-bit integers and neither means 32-bit floats.
        /// </summary>
        public PointF[] ReadPointData(int count, bool relative, bool twoByteFormat)
        {
            if (relative)
                return ReadRelativePoints(count);
            if (twoByteFormat)
                return ReadInt16Points(count);

            return ReadAbsolutePoints(count);
        }

        /// <summary>
        /// Decodes a 1- or 2-byte value: the high bit of the first byte says a second byte follows.
        /// One byte 0x50 gives 80, above 63, so it returns 63 - 80 = -17. Bytes 0x81, 0x01 give 1 |
        /// (1 &lt;&lt; 7) = 129.
        /// </summary>
        internal static int ReadEncodedInt(BinaryRecordReader binaryReader)
        {
            int result = 0;
            byte value = binaryReader.ReadByte();
            result |= value & 127;

            if ((value & 128) == 0)
            {
                if (result > 63) // sign extension for one byte
                {
                    return 63 - result;
                }

                return result;
            }

            value = binaryReader.ReadByte();
            result |= value << 7;

            // Two-byte values use a 15-bit range; a second byte of 0x80 gives 16384, returned as
            // 16383 - 16384 = -1.
            if (result > 16383)
            {
                return 16383 - result;
            }

            return result;
        }

        private void SetPathData(GraphicsPath2 path, PointF[] pts, EmfPlusPathPointType[] types, EmfPlusPathPointTypeFlags[] flags)
        {
            // The first point only seeds the pen position; its type byte is never examined.
            PointF last = pts[0], bezierStart = pts[0];
            int type = 0;
            PathSegment3 segment = new PathSegment3();
            path.Add(segment);
            int index = 1;
            while (index < pts.Length)
            {
                switch (types[index])
                {
                    case EmfPlusPathPointType.PathPointTypeStart:
                        // A Start point closes the previous segment only when the point just
                        // before it carries the close-subpath flag.
                        if ((flags[index - 1] & EmfPlusPathPointTypeFlags.PathPointTypeCloseSubpath) != 0)
                        {
                            segment.IsClosed(true);
                        }

                        segment = new PathSegment3();
                        path.Add(segment);
                        break;
                    case EmfPlusPathPointType.PathPointTypeLine:
                        segment.AddLine(last, pts[index]);
                        break;
                    case EmfPlusPathPointType.PathPointTypeBezier:
                        // Bezier points are counted in threes; the curve's start is the point
                        // before the first control point, so points A, B, C, D with B–D typed
                        // Bezier yield one curve A-B-C-D.
                        if (type == 0)
                        {
                            bezierStart = last;
                        }

                        type++;
                        if (type == 3)
                        {
                            segment.Add(new BezierSegment(bezierStart, pts[index - 2], pts[index - 1], pts[index]));
                            type = 0;
                        }

                        break;
                    default:
                        // Any type other than start, line or Bezier aborts the whole path.
                        throw new System.ArgumentOutOfRangeException();
                }

                last = pts[index];
                index++;
            }

            // The last subpath has no following Start point, so its close flag is checked here on
            // the final point.
            if ((flags[pts.Length - 1] & EmfPlusPathPointTypeFlags.PathPointTypeCloseSubpath) != 0)
            {
                segment.IsClosed(true);
            }
        }

        private void ReadPathTypes(PathDataReader pathData, EmfPlusPathPointType[] pathPointType,
                                       EmfPlusPathPointTypeFlags[] pathPointTypeFlags)
        {
            if (pathData.IsRunLengthEncoded())
            {
                ReportUnsupported();
                return;
            }

            int index = 0;
            while (index < pathPointType.Length)
            {
                byte value = binaryReader.ReadByte();

                // High nibble holds the flags and low nibble the point type; byte 0x83 gives flags
                // 8 and type 3.
                pathPointTypeFlags[index] = (EmfPlusPathPointTypeFlags)((value & 240) >> 4);
                pathPointType[index] = (EmfPlusPathPointType)(value & 15);

                index++;
            }
        }

        public PointF[] ReadAbsolutePoints(int count)
        {
            EnsureAvailable(count, 8);
            PointF[] pts = new PointF[count];

            int i = 0;

            while (i < count)
            {
                pts[i] = binaryReader.ReadPointF();
                i++;
            }

            return pts;
        }

        public PointF[] ReadInt16Points(int count)
        {
            EnsureAvailable(count, 4);
            PointF[] pts = new PointF[count];

            int i = 0;

            while (i < count)
            {
                // Each coordinate is a signed 16-bit integer widened to float.
                pts[i] = new PointF(binaryReader.ReadInt16(), binaryReader.ReadInt16());
                i++;
            }

            return pts;
        }

        private PointF[] ReadRelativePoints(int count)
        {
            // Two bytes per point is the smallest encoding (one byte per coordinate), so this
            // check is a lower bound.
            EnsureAvailable(count, 2);
            PointF[] pts = new PointF[count];
            PointF pt1 = default(PointF);

            for (int i = 0; i < count; i++)
            {
                SizeF sizeF = Read16BitRelativeCoordinate();
                // The first point is offset from the origin; every later point is the decoded
                // offset added to the first point.
                pts[i] = new PointF(pt1.X + sizeF.Width, pt1.Y + sizeF.Height);
                if (i == 0)
                {
                    pt1 = pts[0];
                }
            }

            return pts;
        }

        private SizeF Read16BitRelativeCoordinate()
        {
            return new SizeF(ReadEncodedInt(binaryReader), ReadEncodedInt(binaryReader));
        }

        private void EnsureAvailable(int count, int bytesPerItem)
        {
            Stream stream = binaryReader.BaseStream;
            // The product is computed as long so a huge count cannot overflow int and slip past
            // the check; negative counts are rejected too.
            if (count < 0 || (long)count * bytesPerItem > stream.Length - stream.Position)
                throw new EndOfStreamException();
        }

        private void ReportUnsupported()
        {
            context.ReportWarning(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
    }
}
