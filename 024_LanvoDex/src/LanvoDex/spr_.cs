/*
 * Interprets recorded drawing commands for images, Bézier and line point lists, polygons, typed
 * point paths, single rectangles and regions, each handler receiving a pointer or byte buffer that
 * holds one record. Handlers take the record as a fixed structure and convert its coordinates
 * through the class's mapping helpers. They then either draw through the object returned by ᜏ(),
 * or, when ᜈ().ᜑ() is true, append the geometry to ᜈ().ᜎ() so later commands such as jup and juq
 * can flatten or widen it. Most handlers draw only when ᜈ().ᜂ() or ᜈ().ᜅ() is non-null, so a null
 * value skips the output without error.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

namespace LanvoDex
{
    internal partial class spr᫋ : tx
    {
        #region 图片绘制相关命令解释执行代码

        /// <summary>
        /// Draws an image record. When ᜈ().ᜊ() is non-null, that value is used as the image and
        /// each coordinate is mapped on its own. Otherwise an image is built from the record's bit
        /// count, compression and trailing data, and both rectangles are mapped as whole rectangles
        /// and truncated to integers.
        /// </summary>
        private void ᜩ(IntPtr ump)
        {
            cfq cfq = (cfq) this.ᜀ(ump, typeof (cfq));

            RectangleF rectangleF;
            RectangleF rectangleF1;

            // Because of the early return, the trailing data after the record is never read in
            // this branch.
            if (this.ᜈ().ᜊ() != null)
            {
                rectangleF = RectangleF.Empty;
                rectangleF.X = ᜆ((float) cfq.ᜆ);
                rectangleF.Y = ᜅ((float) cfq.ᜇ);
                rectangleF.Width = ᜄ((float) cfq.ᜏ);
                rectangleF.Height = ᜃ((float) cfq.ᜐ);

                rectangleF1 = RectangleF.Empty;
                rectangleF1.X = ᜆ((float) cfq.ᜁ);
                rectangleF1.Y = ᜅ((float) cfq.ᜂ);
                rectangleF1.Width = ᜄ((float) cfq.ᜃ);
                rectangleF1.Height = ᜃ((float) cfq.ᜄ);
                this.ᜏ().ᜀ((Image) this.ᜈ().ᜊ(), rectangleF1, rectangleF, this.ᜈ().pym().PageUnit);
                return;
            }

            // The second structure sits cfq.ᜋ minus two times tx.jtp bytes past the record start;
            // both that pointer and the sprΩ read from it are handed to the image builder.
            int iSize = cfq.ᜋ - 2*tx.jtp;

            IntPtr ump1 = new IntPtr(ump.ToInt64() + iSize);
            sprΩ gfqCommand = (sprΩ) this.ᜀ(ump1, typeof (sprΩ));

            int iBitCount = cfq.ᜍ;
            uint iCompression = cfq.ᜎ;

            Rectangle destinationRectangle = new Rectangle(cfq.ᜆ, cfq.ᜇ, cfq.ᜏ, cfq.ᜐ);
            Rectangle drSrc = new Rectangle(cfq.ᜁ, cfq.ᜂ, cfq.ᜃ, cfq.ᜄ);

            // Rectangle.Truncate drops fractions toward zero, so a mapped width of 10.9 becomes
            // 10, and small mapped sizes can collapse to zero.
            drSrc = Rectangle.Truncate(this.ᜁ((RectangleF) drSrc));
            destinationRectangle = Rectangle.Truncate(this.ᜁ((RectangleF) destinationRectangle));
            Image image = this.ᜀ(iBitCount, iCompression, ump, ump1, gfqCommand, cfq.ᜊ);

            // This Graphics is used only to read its PageUnit and is disposed after drawing;
            // Graphics.FromImage throws for images with an indexed pixel format.
            Graphics graphics = Graphics.FromImage(image);

            // The offset call is skipped when the source has no height or starts at row zero, for
            // example a source with Y 0 or Height 0.
            if (drSrc.Height > 0 && drSrc.Location.Y != 0)
            {
                Point pt = drSrc.Location;
                avz offset = new avz((float) pt.Y, (float) drSrc.Height);
                this.ᜆ().ᜂ(offset);
            }

            this.ᜏ().ᜀ(image, (RectangleF) drSrc, (RectangleF) destinationRectangle, graphics.PageUnit);
            graphics.Dispose();
        }

        /// <summary>
        /// Bézier handler that reads its points through the sprᩴ overload of ᜀ. Outside ᜈ().ᜑ()
        /// mode the points go to ᜏ().ᜂ together with ᜈ().ᜂ(), and nothing is drawn when that value
        /// is null.
        /// </summary>
        private void ᜨ(IntPtr ump)
        {
            sprᩴ cSetBezier = (sprᩴ) this.ᜀ(ump, (ValueType) default(sprᩴ));
            PointF[] points = this.ᜀ(cSetBezier.ᜂ);
       
            if (!this.ᜈ().ᜑ())
            {
                if (this.ᜈ().ᜂ() != null)
                {
                    this.ᜏ().ᜂ(this.ᜈ().ᜂ(), points);
                }
            }
            else
            {
                this.ᜈ().ᜎ().AddBeziers(points);
            }
        }

        /// <summary>
        /// Same flow as ᜨ, but the record is a sprᡐ and its points are converted by ᜁ instead of ᜀ.
        /// </summary>
        private void ᜧ(IntPtr ump)
        {
            sprᡐ polyCmd = (sprᡐ) this.ᜀ(ump, (ValueType) default(sprᡐ));
            PointF[] points = this.ᜁ(polyCmd.ᜂ);

            if (!this.ᜈ().ᜑ())
            {
                if (this.ᜈ().ᜂ() != null)
                {
                    this.ᜏ().ᜂ(this.ᜈ().ᜂ(), points);
                }
            }
            else
            {
                this.ᜈ().ᜎ().AddBeziers(points);
            }
        }

        /// <summary>
        /// Polygon handler. The path is created with the fill mode from ᜈ().ᜄ() and drawn through
        /// ᜏ().ᜀ twice, first with ᜈ().ᜅ() and then with ᜈ().ᜂ(), each only if non-null.
        /// </summary>
        private void ᜦ(IntPtr ump)
        {
            GraphicsPath path = null;
            sprᩴ cSetBezier = (sprᩴ) this.ᜀ(ump, (ValueType) default(sprᩴ));
            PointF[] points = this.ᜀ(cSetBezier.ᜂ);

            // The empty catch swallows any exception from converting, building or drawing, so a
            // record that fails leaves no output and the caller continues.
            try
            {
                if (!this.ᜈ().ᜑ())
                {
                    path = new GraphicsPath(this.ᜈ().ᜄ());
                    path.AddPolygon(points);
                    if (this.ᜈ().ᜅ() != null)
                    {
                        this.ᜏ().ᜀ(this.ᜈ().ᜅ(), path);
                    }
                    if (this.ᜈ().ᜂ() != null)
                    {
                        this.ᜏ().ᜀ(this.ᜈ().ᜂ(), path);
                    }
                    path.Dispose();
                }
                else
                {
                    this.ᜈ().ᜎ().AddPolygon(points);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Line counterpart of ᜨ: points are passed to ᜏ().ᜀ instead of ᜏ().ᜂ, or appended with
        /// AddLines in ᜈ().ᜑ() mode.
        /// </summary>
        private void ᜥ(IntPtr ump)
        {
            sprᩴ cSetBezier = (sprᩴ) this.ᜀ(ump, (ValueType) default(sprᩴ));
            PointF[] points = this.ᜀ(cSetBezier.ᜂ);

            if (!this.ᜈ().ᜑ())
            {
                if (this.ᜈ().ᜂ() != null)
                {
                    this.ᜏ().ᜀ(this.ᜈ().ᜂ(), points);
                }
            }
            else
            {
                this.ᜈ().ᜎ().AddLines(points);
            }
        }

        /// <summary>
        /// Same as ᜥ for sprᡐ records, with the points converted by ᜁ.
        /// </summary>
        private void ᜤ(IntPtr ump)
        {
            sprᡐ polyCmd = (sprᡐ) this.ᜀ(ump, (ValueType) default(sprᡐ));
            PointF[] points = this.ᜁ(polyCmd.ᜂ);

            if (!this.ᜈ().ᜑ())
            {
                if (this.ᜈ().ᜂ() != null)
                {
                    this.ᜏ().ᜀ(this.ᜈ().ᜂ(), points);
                }
            }
            else
            {
                this.ᜈ().ᜎ().AddLines(points);
            }
        }

        /// <summary>
        /// The raw record points and count are first passed to spr᷈.PolyBezierTo with ᜈ().ᜏ(). The
        /// converted points then go through a second ᜀ step before they are drawn or appended.
        /// </summary>
        private void ᜣ(IntPtr ump)
        {
            sprᩴ cSetBezier = (sprᩴ) this.ᜀ(ump, (ValueType) default(sprᩴ));
            PointF[] points = this.ᜀ(cSetBezier.ᜂ);
            PointF[] points2 = this.ᜀ(points);
            spr᷈.PolyBezierTo(this.ᜈ().ᜏ(), cSetBezier.ᜂ, cSetBezier.ᜁ);
            if (!this.ᜈ().ᜑ())
            {
                if (this.ᜈ().ᜂ() != null)
                {
                    this.ᜏ().ᜂ(this.ᜈ().ᜂ(), points2);
                }
            }
            else
            {
                this.ᜈ().ᜎ().AddBeziers(points2);
            }
        }

        /// <summary>
        /// sprᡐ form of ᜣ. The record points are converted twice: once to PointF for drawing,
        /// through ᜁ and then ᜀ, and once to an sprᦑ array for the spr᷈.PolyBezierTo call.
        /// </summary>
        private void ᜢ(IntPtr ump)
        {
            sprᡐ polyCmd = (sprᡐ) this.ᜀ(ump, (ValueType) default(sprᡐ));
            PointF[] _arrayPointF = this.ᜁ(polyCmd.ᜂ);
            PointF[] newpoints = this.ᜀ(_arrayPointF);
            sprᦑ[] convertPoints = this.ᜀ(polyCmd.ᜂ);
            spr᷈.PolyBezierTo(this.ᜈ().ᜏ(), convertPoints, polyCmd.ᜁ);
            if (!this.ᜈ().ᜑ())
            {
                if (this.ᜈ().ᜂ() != null)
                {
                    this.ᜏ().ᜂ(this.ᜈ().ᜂ(), newpoints);
                }
            }
            else
            {
                this.ᜈ().ᜎ().AddBeziers(newpoints);
            }
        }

        /// <summary>
        /// Line form of ᜣ. It calls spr᷈.PolylineTo, then draws with ᜏ().ᜀ or appends with
        /// AddLines.
        /// </summary>
        private void ᜡ(IntPtr ump)
        {
            sprᩴ cSetBezier = (sprᩴ) this.ᜀ(ump, (ValueType) default(sprᩴ));
            PointF[] points = this.ᜀ(cSetBezier.ᜂ);
            PointF[] newpoints = this.ᜀ(points);
            spr᷈.PolylineTo(this.ᜈ().ᜏ(), cSetBezier.ᜂ, cSetBezier.ᜁ);
            if (!this.ᜈ().ᜑ())
            {
                if (this.ᜈ().ᜂ() != null)
                {
                    this.ᜏ().ᜀ(this.ᜈ().ᜂ(), newpoints);
                }
            }
            else
            {
                this.ᜈ().ᜎ().AddLines(newpoints);
            }
        }

        /// <summary>
        /// sprᡐ form of ᜡ, building both the PointF list and the sprᦑ array from the same record
        /// points.
        /// </summary>
        private void ᜠ(IntPtr ump)
        {
            sprᡐ polyCmd = (sprᡐ) this.ᜀ(ump, (ValueType) default(sprᡐ));
            PointF[] _arrayPointF = this.ᜁ(polyCmd.ᜂ);
            PointF[] newpoints = this.ᜀ(_arrayPointF);
            sprᦑ[] convertPoints = this.ᜀ(polyCmd.ᜂ);
            spr᷈.PolylineTo(this.ᜈ().ᜏ(), convertPoints, polyCmd.ᜁ);
            if (!this.ᜈ().ᜑ())
            {
                if (this.ᜈ().ᜂ() != null)
                {
                    this.ᜏ().ᜀ(this.ᜈ().ᜂ(), newpoints);
                }
            }
            else
            {
                this.ᜈ().ᜎ().AddLines(newpoints);
            }
        }

        /// <summary>
        /// Parses a byte buffer holding a polygon count, a total point count, one point count per
        /// polygon and then all points. Each polygon becomes a closed figure in a single path.
        /// </summary>
        private void ᜁ(byte[] byteStream, bool isUnicode)
        {
            if (byteStream == null)
            {
                throw new ArgumentNullException("byteStream");
            }

            int pos = 0;
            int iPointStart = tx.jtp;
            // After ᜀ consumes the leading part, pos advances by tx.jtp bytes past each count.
            ᜀ(byteStream, ref pos);

            int polygonCount = BitConverter.ToInt32(byteStream, pos);
            pos += iPointStart;
            int totalPointCount = BitConverter.ToInt32(byteStream, pos);
            pos += iPointStart;
            // 获取子路径点数
            int[] polygonPointCounts = ᜀ(byteStream, polygonCount, ref pos);
            Point[] pointList = ᜀ(byteStream, totalPointCount, ref pos, isUnicode);

            int iPoint = 0;
            GraphicsPath subPath = new GraphicsPath(this.ᜈ().ᜄ());
            PointF[] subPointList;

            // Polygons are cut from pointList in order: with counts {3, 4} and seven points, the
            // first figure takes points 0 to 2 and the second 3 to 6. A negative count, or one
            // larger than the points left, stops the loop and keeps the figures already added.
            for (int polygonNum = 0; polygonNum < polygonCount && polygonNum < polygonPointCounts.Length; ++polygonNum)
            {
                int subPointCount = polygonPointCounts[polygonNum];
                if (subPointCount < 0 || subPointCount > pointList.Length - iPoint)
                {
                    break;
                }
                subPointList = new PointF[subPointCount];
                int pointNum = 0;
                int endPos = iPoint + subPointCount;

                for (int i = iPoint; i < endPos; ++i)
                {
                    subPointList[pointNum] = pointList[i];
                    pointNum += 1;
                }

                iPoint += pointNum;

                // Figures are added only when ᜈ().ᜂ() is non-null; otherwise the path stays empty,
                // even in ᜈ().ᜑ() mode.
                if (this.ᜈ().ᜂ() != null)
                {
                    subPath.AddLines(subPointList);
                    subPath.CloseFigure();
                }
            }

            if (this.ᜈ().ᜑ())
            {
                // Passing false keeps the added figures unconnected to the figure already open in
                // the target path.
                this.ᜈ().ᜎ().AddPath(subPath, false);
                return;
            }

            if (this.ᜈ().ᜂ() != null)
            {
                this.ᜏ().ᜀ(this.ᜈ().ᜂ(), subPath);
                subPath.Dispose();
            }
        }

        /// <summary>
        /// Takes two coordinates from the cfr record, maps them with ᜆ and ᜅ, and passes them to
        /// ᜏ().ᜀ.
        /// </summary>
        private void ᜟ(IntPtr ump)
        {
            cfr selectClipPathCmd = (cfr) this.ᜀ(ump, typeof (cfr));
            this.ᜏ().ᜀ(ᜆ((float) selectClipPathCmd.ᜀ.vdk),
                ᜅ((float) selectClipPathCmd.ᜀ.vdl));
        }

        /// <summary>
        /// Maps the record's rectangle with ᜁ and passes it to ᜏ().ᜀ, truncated to integers.
        /// </summary>
        private void jum(IntPtr ump)
        {
            cfs cDrawSpecialClipCmd = (cfs) this.ᜀ(ump, typeof (cfs));
            var cRectf = ᜁ(cfj.ᜁ(cDrawSpecialClipCmd.ᜀ));
            var dr = System.Drawing.Rectangle.Truncate(cRectf);
            this.ᜏ().ᜀ(dr);
        }

        /// <summary>
        /// Like jum, but it first hands the unrounded rectangle to ᜏ().ᜃ. The int casts truncate
        /// toward zero, the same as Rectangle.Truncate.
        /// </summary>
        private void jun(IntPtr ump)
        {
            cfs cDrawSpecialClipCmd = (cfs) this.ᜀ(ump, typeof (cfs));
            var cRectf = ᜁ(cfj.ᜁ(cDrawSpecialClipCmd.ᜀ));
            this.ᜏ().ᜃ(cRectf);
            var dr = new Rectangle((int)cRectf.Left, (int)cRectf.Top, (int)cRectf.Width, (int)cRectf.Height);
            this.ᜏ().ᜀ(dr);
        }

        /// <summary>
        /// Parses a buffer holding a point count, the points and then one type byte per point. The
        /// close, line and Bézier flags of each type byte are mapped onto PathPointType flags, and
        /// one path is built from the points and types.
        /// </summary>
        private void ᜀ(byte[] byteStream, bool isUnicode)
        {
            if (byteStream == null)
            {
                throw new ArgumentNullException("byteStream");
            }

            int iPointStart = tx.jtp;
            int pos = 0;
            ᜀ(byteStream, ref pos);

            int totalPointCount = BitConverter.ToInt32(byteStream, pos);
            pos += iPointStart;
            Point[] pointList = ᜀ(byteStream, totalPointCount, ref pos, isUnicode);
            int ptNum = Math.Min(pointList.Length, byteStream.Length - pos);
            this.ᜈ().ᜃ();

            byte[] pointTypeList = new byte[ptNum];
            PT_POINT_TYPE pointType;
            PathPointType PathType;

            // For example, a type byte with both the line and close flags becomes Line |
            // CloseSubpath, and a byte with none of the three flags stays Start.
            for (int typeList = pos; typeList < ptNum; typeList += iPointStart)
            {
                pointType = (PT_POINT_TYPE) byteStream[typeList];
                PathType = PathPointType.Start;

                if ((byte) (pointType & PT_POINT_TYPE.PT_CLOSEFIGURE) != 0)
                    PathType |= PathPointType.CloseSubpath;
                if ((byte) (pointType & PT_POINT_TYPE.PT_LINETO) != 0)
                    PathType |= PathPointType.Line;
                if ((byte) (pointType & PT_POINT_TYPE.PT_BEZIERTO) != 0)
                    PathType |= PathPointType.Bezier;

                PointF pt = pointList[typeList - pos];
                pointTypeList[typeList] = (byte) PathType;
            }

            // The path's fill mode comes from ᜈ().ᜄ(). In ᜈ().ᜑ() mode the path is appended
            // unconnected to ᜈ().ᜎ(); otherwise it is drawn only when ᜈ().ᜂ() is non-null.
            GraphicsPath graphicsPath = new GraphicsPath(pointList, pointTypeList);
            graphicsPath.FillMode = this.ᜈ().ᜄ();
            if (!this.ᜈ().ᜑ())
            {
                if (this.ᜈ().ᜂ() != null)
                {
                    this.ᜏ().ᜀ(this.ᜈ().ᜂ(), graphicsPath);
                    graphicsPath.Dispose();
                }
            }
            else
            {
                this.ᜈ().ᜎ().AddPath(graphicsPath, false);
            }
        }

        /// <summary>
        /// Converts the record's value to AD_ANGLEDIRECTION and passes it to ᜈ().ᜀ with no range
        /// check.
        /// </summary>
        private void juo(IntPtr ump)
        {
            cft angleDirectionCmd = (cft) this.ᜀ(ump, typeof (cft));
            AD_ANGLEDIRECTION angleDir = (AD_ANGLEDIRECTION) angleDirectionCmd.ᜀ;
            this.ᜈ().ᜀ(angleDir);
        }

        /// <summary>
        /// Flatten replaces the curves in the path with line segments; ump is not read.
        /// </summary>
        private void jup(IntPtr ump)
        {
            if (this.ᜈ().ᜎ() != null)
            {
                this.ᜈ().ᜎ().Flatten();
            }
        }

        /// <summary>
        /// Widen replaces the path with the outline traced by the value from ᜈ().ᜂ(). Nothing
        /// happens when either value is null.
        /// </summary>
        private void juq(IntPtr ump)
        {
            if (this.ᜈ().ᜎ() != null && this.ᜈ().ᜂ() != null)
            {
                this.ᜈ().ᜎ().Widen(this.ᜈ().ᜂ());
            }
        }

        #endregion

        #region 区绘制相关命令解释执行代码

        /// <summary>
        /// Fills a region built from the rectangles stored after the cfu header. The brush is
        /// looked up in ᜈ().ᜇ().ᜂ() by the record's index.
        /// </summary>
        private void ᜂ(byte[] byteStream, IntPtr ump)
        {
            if(byteStream == null)
            {
                throw new ArgumentNullException("byteStream");
            }

            cfu cFillRgnCmd = (cfu) this.ᜀ(ump, typeof (cfu));
            int iSize = Marshal.SizeOf(typeof(cfu));

            int iRegionCount = cFillRgnCmd.ᜃ.ᜀ.ᜂ;

            int iStartPos = iSize;
            // The loop bound is the smaller of iRegionCount times four times tx.jtp and the bytes
            // left after the header. Each pass, nPos advances by the size of cfj while ᜀ advances
            // iStartPos.
            int endPos = Math.Min(iRegionCount*tx.jtp*4,
                                  byteStream.Length - iStartPos);

            object obj;
            // The region starts empty, so the result is the union of the mapped rectangles; with
            // no rectangles it stays empty.
            Region reg = new Region(Rectangle.Empty);

            int nPos = 0;
            int nSize = Marshal.SizeOf(typeof(cfj));
            while (nPos < endPos)
            {
                var rg = cfj.ᜁ(ᜀ(byteStream, ref iStartPos));
                
                rg = ᜁ(rg);
                reg.Union(rg);
                
                nPos += nSize;
            }

            int iBrushIndex = cFillRgnCmd.ᜂ;
            obj = this.ᜈ().ᜇ().ᜂ()[(object) iBrushIndex];

            // An entry that is missing or is not a Brush skips the fill; the region is disposed
            // either way.
            Brush brush = obj as Brush;
            if (brush != null)
            {
                this.ᜏ().ᜀ(brush, reg);
            }
            reg.Dispose();
        }

        /// <summary>
        /// Collects the rectangles the same way as ᜂ, but draws the region through ᜏ().ᜀ with
        /// ᜈ().ᜅ() instead of a looked-up brush, and only when that value is non-null.
        /// </summary>
        private void ᜁ(byte[] byteStream, IntPtr ump)
        {
            if(byteStream == null)
            {
                throw new ArgumentNullException("byteStream");
            }

            cfx cPaintRgnCmd = (cfx) this.ᜀ(ump, typeof (cfx));
            int iSize = Marshal.SizeOf(typeof(cfx));

            int iRegionCount = cPaintRgnCmd.ᜂ.ᜀ.ᜂ;

            int iStartPos = iSize;
            int endPos = Math.Min(iRegionCount*tx.jtp*4,
                                  byteStream.Length - iStartPos);

            Region reg = new Region(Rectangle.Empty);

            int nPos = 0;
            int nSize = Marshal.SizeOf(typeof(cfj));

            while (nPos < endPos)
            {
                var rg = cfj.ᜁ(ᜀ(byteStream, ref iStartPos));

                rg = ᜁ(rg);
                reg.Union(rg);

                nPos += nSize;
            }

            if (this.ᜈ().ᜅ() != null)
            {
                this.ᜏ().ᜀ(this.ᜈ().ᜅ(), reg);
            }
            reg.Dispose();
        }

        #endregion
    }
}
