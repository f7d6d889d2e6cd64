/*
 * Loads the first font of an OpenType or TrueType file or stream, keeps its tables in fields, and
 * turns glyph outlines into WPF paths scaled to a pixel size. Loading reads the tables and then
 * calls getMetrics, which converts the hhea line metrics into pixels using the current
 * PixelHeight; setting PixelHeight runs that conversion again. GetGlyph fetches a glyf header and
 * passes it to BuildGlyphOutline, which builds simple glyphs point by point through addOutline,
 * ContourPoint and OffCurvePoint, and builds composite glyphs by recursing over their components.
 * GetGlyph then flips the y axis and scales the outline to pixels. Glyph ids are looked up through
 * the font's cmap-based mapping or, by name, through the post table.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
namespace LanvoDex.General.Render.Font.TrueTypeFont
{
    /// <summary>
    /// Implements IFont over a parsed OpenType font object, which must be loaded with LoadFromFile
    /// or LoadFromStream before any other member is used.
    /// </summary>
    public class TrueTypeFont : IFont
    {
        #region fields
        /// <summary>
        /// 产生PDF用到的字体高度
        /// </summary>
        private float gftPdfPixelHeight;

        /// <summary>
        /// 产生PDF用到的字体宽度
        /// </summary>
        private float gftPdfPixelWidth;
        /// <summary>
        /// 行距
        /// </summary>
        private float gftLineGap;

        /// <summary>
        /// 上部越界的度量
        /// </summary>
        private float gftAscender;
        /// <summary>
        /// 下部越界的度量
        /// </summary>
        private float gftDescender;

        /// <summary>
        /// 字体名称数据，数组
        /// </summary>
        private string[] gftNames;
        /// <summary>
        /// 字体的OS/2表
        /// </summary>
        private OpenTypeFile.Table_OS2 gftOS2;
        /// <summary>
        /// 对于ttf字体，是空的；对于otf字体，是有数据的
        /// </summary>
        private OpenTypeFile.Table_CFF gftCFF;
        /// <summary>
        /// 字体基本属性
        /// </summary>
        private OpenTypeFile.Table_head gftHEAD;
        /// <summary>
        /// maximum profile
        /// </summary>
        private OpenTypeFile.Table_maxp gftMAXP;
        /// <summary>
        /// 字体的loca表
        /// </summary>
        private OpenTypeFile.Table_loca gftLOCA;
        /// <summary>
        /// 字体的cmap表
        /// </summary>
        private OpenTypeFile.Table_cmap gftCMAP;
        /// <summary>
        /// 水平度量表
        /// </summary>
        private OpenTypeFile.Table_hmtx gftHMTX;
        /// <summary>
        /// 字体的hhea表
        /// </summary>
        private OpenTypeFile.Table_hhea gftHHEA;

        /// <summary>
        /// Post table, used only by GetGlyphId(string) to look up glyph names; null when the font
        /// has no post table.
        /// </summary>
        private OpenTypeFile.Table_post gftPost;
        /// <summary>
        /// units per em
        /// </summary>
        private float m_unitsPerEm;

        /// <summary>
        /// 字体的glyf表
        /// </summary>
        private OpenTypeFile.Table_glyf gftGlyf;

        /// <summary>
        /// Parsed font that every table field is read from, and that ToSfntBytes serializes; set by
        /// LoadFromFile or LoadFromStream.
        /// </summary>
        private OpenTypeFile.OTFont m_ftFont;

        private bool m_bReserved;
        /// <summary>
        /// 字体名称
        /// </summary>
        private string m_ftName;

        /// <summary>
        /// 存储子集化字体向原始字体映射关系的数组
        /// </summary>
        private int[] cffEncodMapTab;

        /// <summary>
        /// 重排过的table.loca数据表
        /// </summary>
        private bool[] m_newLoca;

        /// <summary>
        /// 重排过的table.GSUB数据表
        /// </summary>
        private string[] m_GSUB_ReArrangeOTLIndex;

        /// <summary>
        /// 是否ttf格式字体
        /// </summary>
        private bool m_bIsOpenType;

        /// <summary>
        /// 字体中是否含有指令
        /// </summary>
        private bool m_has_instructions;

        /// <summary>
        /// 该字体对象对应的ToUnicode映射表
        /// </summary>
        private IDictionary<string, string> m_pdf_ToUnicode;

        private FontDescriptor m_fontDescriptor;
        #endregion

        #region properties
        #region IFont member
        string IFont.Name
        {
            get
            {
                // Reads the name stored in the font data, so it can differ from FontName, which
                // returns whatever was last assigned to it.
                return m_ftFont.GetFontName();
            }
        }
        #endregion

        # region internal font properties
        /// <summary>
        /// Whether have instructions
        /// </summary>
        internal bool Has_Instructions
        {
            get
            {
                return m_has_instructions;
            }
            set
            {
                m_has_instructions = value;
            }
        }
        /// <summary>
        /// map tounicode
        /// </summary>
        internal IDictionary<string, string> ToUnicode
        {
            get { return m_pdf_ToUnicode; }
            set { m_pdf_ToUnicode = value; }
        }
        #endregion

        #region public font properties
        /// <summary>
        /// Font name.
        /// </summary>
        public string FontName
        {
            get
            {
                return m_ftName;
            }
            set
            {
                m_ftName = value;
            }
        }

        /// <summary>
        /// Font unitsPerEm
        /// </summary>
        public float UnitsPerEm
        {
            get
            {
                // Read straight from the head table, not from the m_unitsPerEm field.
                return gftHEAD.unitsPerEm;
            }
        }

        /// <summary>
        /// Linegap for Use_Typo_Metrics
        /// </summary>
        public float LineGap
        {
            get
            {
                // In pixels, not font units; it is zero until PixelHeight has been set, because
                // getMetrics scales by gftPdfPixelHeight.
                return gftLineGap;
            }
        }

        /// <summary>
        /// Ascender for Use_Typo_Metrics
        /// </summary>
        public float Ascender
        {
            get
            {
                return gftAscender;
            }
        }

        /// <summary>
        /// Descender for Use_Typo_Metrics
        /// </summary>
        public float Descender
        {
            get
            {
                return gftDescender;
            }
        }

        /// <summary>
        /// Font pdf pixel height
        /// </summary>
        public float PixelHeight
        {
            get
            {
                return gftPdfPixelHeight;
            }
            set
            {
                // Setting the height also resets the width to the same value, so set PixelWidth
                // after PixelHeight when the two differ.
                gftPdfPixelHeight = value;
                this.gftPdfPixelWidth = value;
                // Recomputes LineGap, Ascender and Descender for the new pixel height.
                getMetrics();
            }
        }
        /// <summary>
        /// Font pdf pixel width
        /// </summary>
        public float PixelWidth
        {
            get
            {
                return this.gftPdfPixelWidth;
            }
            set
            {
                // A width of 0 falls back to the current height, so setting PixelWidth to 0 gives
                // square scaling.
                this.gftPdfPixelWidth = value == 0 ? this.gftPdfPixelHeight : value;
            }
        }
        #endregion

        #region check font ttf or otf
        /// <summary>
        /// whether font is opentype font.
        /// </summary>
        public bool isCFF
        {
            get
            {
                // True only when a CFF table exists and no glyf table exists; GetGlyph returns
                // null for such fonts because it reads outlines from glyf alone.
                return null != this.gftCFF && null == this.gftGlyf;
            }
        }
        #endregion

        #region 其他内部属性
        /// <summary>
        /// whether ttf or otf
        /// </summary>
        public bool isOpenType
        {
            get
            {
                return m_bIsOpenType;
            }
            set
            {
                m_bIsOpenType = value;
            }
        }
        #endregion

        #endregion
        #region constructors
        /// <summary>
        /// default constructor
        /// </summary>
        public TrueTypeFont()
        {
        }

        /// <summary>
        /// Initialize font from file name.
        /// </summary>
        /// <param name="fileName">Font file name.</param>
        public TrueTypeFont(string fileName)
        {
            // Parses the file and reads its tables at once, so the instance is ready to use as
            // soon as it is constructed.
            LoadFromFile(fileName);
        }
        #endregion

        #region public methods
        /// <summary>
        /// Build TTF font from stream.
        /// </summary>
        /// <param name="stream">Data stream.</param>
        public void LoadFromStream(System.IO.Stream stream)
        {
            // Parse OpenType file.
            OpenTypeFile.OpenTypeFile otFile = new OpenTypeFile.OpenTypeFile();
            otFile.Open(stream);
            // Select first font in files.
            m_ftFont = otFile.GetFont(0);
            // Read tables.
            initializeTTFont();
        }

        public void LoadFromFile(string fileName)
        {
            // Parse OpenType file.
            OpenTypeFile.OpenTypeFile otFile = new OpenTypeFile.OpenTypeFile();
            otFile.Open(fileName);

            // Select first font in files.
            m_ftFont = otFile.GetFont(0);

            // Read tables.
            initializeTTFont();
        }

        /// <summary>
        /// 将字体重新写入内存流并返回其字节
        /// </summary>
        /// <returns></returns>
        internal byte[] ToSfntBytes()
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // Serializes the current m_ftFont, so any change made to its tables after loading
                // is included in the bytes.
                OpenTypeFile.OpenTypeFile.WriteSfntFile(ms, this.m_ftFont);
                return ms.GetBuffer();
            }
        }

        /// <summary>
        /// 装载字体表
        /// </summary>
        private void initializeTTFont()
        {
            // Each cast yields null when the font lacks that table; getMetrics dereferences hhea
            // and head, so both of those tables must exist.
            this.gftOS2 = (OpenTypeFile.Table_OS2)m_ftFont.GetTable(OpenTypeFile.OTTag.OS_2);
            this.gftCFF = (OpenTypeFile.Table_CFF)m_ftFont.GetTable(OpenTypeFile.OTTag.CFF_);
            this.gftHEAD = (OpenTypeFile.Table_head)m_ftFont.GetTable(OpenTypeFile.OTTag.head);
            this.gftMAXP = (OpenTypeFile.Table_maxp)m_ftFont.GetTable(OpenTypeFile.OTTag.maxp);
            this.gftLOCA = (OpenTypeFile.Table_loca)m_ftFont.GetTable(OpenTypeFile.OTTag.loca);
            this.gftCMAP = (OpenTypeFile.Table_cmap)m_ftFont.GetTable(OpenTypeFile.OTTag.cmap);
            this.gftHHEA = (OpenTypeFile.Table_hhea)m_ftFont.GetTable(OpenTypeFile.OTTag.hhea);
            this.gftHMTX = (OpenTypeFile.Table_hmtx)m_ftFont.GetTable(OpenTypeFile.OTTag.hmtx);
            this.gftPost = (OpenTypeFile.Table_post)m_ftFont.GetTable(OpenTypeFile.OTTag.post);
            this.gftGlyf = (OpenTypeFile.Table_glyf)m_ftFont.GetTable(OpenTypeFile.OTTag.glyf);

            // At this point PixelHeight is still 0 for a new instance, so the metrics come out as
            // 0 until PixelHeight is set.
            this.getMetrics();
        }

        #region internal font method
        /// <summary>
        /// 构建字形的轮廓路径及度量信息（支持简单字形和复合字形）
        /// </summary>
        /// <param name="glyphIndex">glyphId</param>
        /// <param name="glyphHeader">glyph header</param>
        /// <returns></returns>
        internal OutlineGlyph BuildGlyphOutline(int glyphIndex, OpenTypeFile.Table_glyf.header glyphHeader)
        {
            // A fresh set for each top-level call tracks the composite glyphs currently being
            // expanded on the recursion stack.
            return BuildGlyphOutline(glyphIndex, glyphHeader, new HashSet<int>());
        }

        /// <summary>
        /// Returns the outline in unscaled font units with a y-up axis, plus metrics taken from the
        /// glyph header and hmtx; a null header yields an empty path and zero metrics.
        /// </summary>
        private OutlineGlyph BuildGlyphOutline(int glyphIndex, OpenTypeFile.Table_glyf.header glyphHeader, HashSet<int> pendingGlyphs)
        {
            LanvoDex.General.Render.Graphics.WPFGraphicsPath obj_wPath = new LanvoDex.General.Render.Graphics.WPFGraphicsPath();
            GlyphMatrix obj_gmatrixInfo = new GlyphMatrix();
            float hAdvance = 0, hBearingX = 0, hBearingY = 0;
            bool composite = false;
            obj_wPath.FillMode = General.Render.Graphics.FillMode.Winding;

            if (glyphHeader != null)
            {
                // A positive contour count marks a simple glyph; any other count goes down the
                // composite path.
                if (glyphHeader.numberOfContours > 0)
                {
                    obj_wPath = this.addOutline(glyphHeader, obj_wPath);
                    composite = false;
                }
                else
                {
                    // Marking this glyph before visiting its components lets a component that
                    // loops back to an ancestor be skipped instead of recursing without end.
                    pendingGlyphs.Add(glyphIndex);
                    var obj_holder = glyphHeader.GetCompositeGlyph();
                    while (obj_holder != null)
                    {
                        // Each component is built recursively, so nested composites resolve to
                        // their simple glyphs before being placed.
                        int glyphId = (int)obj_holder.glyphIndex;
                        if (pendingGlyphs.Contains(glyphId))
                        {
                            // A component may not refer back to a glyph that is still being built.
                            obj_holder = obj_holder.GetNextCompositeGlyph();
                            continue;
                        }
                        OpenTypeFile.Table_glyf.header headerTmp = this.gftGlyf.GetGlyphHeader(
                            obj_holder.glyphIndex, m_ftFont);
                        OutlineGlyph glyph = BuildGlyphOutline(glyphId, headerTmp, pendingGlyphs);
                        System.Windows.Media.Matrix matrix = obj_holder.Maxtrix;
                        //右边这里 是为了修正 fonts embed.pdf stream 中的字形宽度不正确的情况
                        matrix.OffsetX = matrix.OffsetX > glyphHeader.xMax && headerTmp.xMax > 0 ? glyphHeader.xMin : matrix.OffsetX;
                        matrix.OffsetY = matrix.OffsetY > glyphHeader.yMax && headerTmp.yMax > 0 ? glyphHeader.yMin : matrix.OffsetY;
                        glyph.Outline.SetMatrixTransform(matrix);

                        var obj_m = obj_holder.Maxtrix;
                        // A negative x scale (a horizontally mirrored component) has its transform
                        // replaced by a plain translation along x only, so the component is drawn
                        // unmirrored and without its y offset.
                        if (obj_m.M11 < 0)
                        {
                            glyph.Outline.SetMatrixTransform(new System.Windows.Media.Matrix(1, 0, 0, 1, obj_m.OffsetX, 0));
                        }

                        obj_wPath.AddPath(glyph.Outline, false);

                        // Add CloseFigure() here is very important since WPF/MS schema doesn't work well in
                        // some TrueType fonts when the last point of the last contour connects back to the
                        // moveto point of the first contour. If CloseFigure() action is not performed, such
                        // contour may break.
                        // for more information, please see http://social.msdn.microsoft.com/Forums/vstudio/en-US/c45f5aeb-e38e-48fe-8689-11c002101cb6/wpf-and-closed-path?forum=wpf
                        obj_wPath.CloseFigure();
                        obj_wPath.StartFigure();

                        obj_holder = obj_holder.GetNextCompositeGlyph();
                    }
                    // Removing the mark after the loop lets the same glyph be used again as a
                    // component in another branch; only cycles are refused.
                    pendingGlyphs.Remove(glyphIndex);

                    composite = true;
                }

                // The top of the bounding box is used as the vertical bearing, for simple and
                // composite glyphs alike.
                hBearingY = glyphHeader.yMax;
            }

            if (null != glyphHeader && null != this.gftHMTX)
            {
                // hmtx stores full metrics only for the first numOfHMetrics glyphs; for higher ids
                // GetOrLastHMetric is used, since in that format later glyphs repeat the last
                // advance width.
                if (glyphIndex < this.gftHMTX.numOfHMetrics)
                {
                    hAdvance = this.gftHMTX.GetHMetric((uint)glyphIndex, m_ftFont).advanceWidth;
                    hBearingX = this.gftHMTX.GetHMetric((uint)glyphIndex, m_ftFont).lsb;
                }
                else
                {
                    hBearingX = this.gftHMTX.GetOrLastHMetric(
                        (uint)glyphIndex, m_ftFont).lsb;
                    hAdvance = this.gftHMTX.GetOrLastHMetric(
                        (uint)glyphIndex, m_ftFont).advanceWidth;
                }
            }

            obj_gmatrixInfo.HAdvance = hAdvance;
            obj_gmatrixInfo.HBearingX = hBearingX;
            obj_gmatrixInfo.HBearingY = hBearingY;

            if (null != glyphHeader)
            {
                obj_gmatrixInfo.XMax = glyphHeader.xMax;
                obj_gmatrixInfo.XMin = glyphHeader.xMin;
                obj_gmatrixInfo.YMax = glyphHeader.yMax;
                obj_gmatrixInfo.YMin = glyphHeader.yMin;

            }

            // Metrics stay in font units here; GetGlyph scales them to pixels.
            OutlineGlyph glyphRetDel = new OutlineGlyph(obj_wPath, obj_gmatrixInfo, !composite);
            return glyphRetDel;
        }
        #endregion


        /// <summary>
        /// Get glyph for specified glyph id.
        /// </summary>
        /// <param name="glyphId">Glyph id.</param>
        /// <param name="width">Wanted glyph size.</param>
        /// <returns>OutlineGlyph object.</returns>
        public OutlineGlyph GetGlyph(int glyphId, float width)
        {
            // Only glyf outlines are supported, so CFF-only fonts yield null.
            if (this.gftGlyf == null)
                return null;

            OpenTypeFile.Table_glyf.header m_ftHeader = this.gftGlyf.GetGlyphHeader((uint)glyphId, m_ftFont);
            OutlineGlyph m_ftGlyph = BuildGlyphOutline(glyphId, m_ftHeader);

            float transform = 0.0f;
            // The built outline is cloned before the transform is applied, so the transform is set
            // on the copy.
            LanvoDex.General.Render.Graphics.WPFGraphicsPath clonePath = m_ftGlyph.Outline.Clone();
            float scaleWidth = 1, scaleHeight = 1;

            // Single.Equals treats NaN as equal to NaN, so an unspecified width falls back to a
            // scale of 1.
            if (width.Equals(float.NaN))
            {
                width = 1;
            }

            // Converts font units to pixels; for example, a pixel height of 12, width 1 and 1000
            // units per em give a factor of 0.012.
            scaleHeight = this.gftPdfPixelHeight * width / this.gftHEAD.unitsPerEm;
            scaleWidth = this.gftPdfPixelWidth * width / this.gftHEAD.unitsPerEm;

            System.Windows.Media.Matrix orgMatrix = new System.Windows.Media.Matrix();
            // Ascender and LineGap are already in pixels, so dividing by the scale turns their sum
            // back into font units; with width 1 this equals the hhea ascender plus line gap.
            float offset = (this.Ascender + this.LineGap) / scaleHeight;
            // The translation is prepended so it acts in font units before the scale, giving y' =
            // (offset − y)·scale: the baseline lands at (ascender + gap)·scale and y grows
            // downward.
            orgMatrix.TranslatePrepend(0, -offset);
            orgMatrix.Scale(scaleWidth, -scaleHeight);
            clonePath.SetMatrixTransform(orgMatrix);

            GlyphMatrix info = new GlyphMatrix();
            info.HAdvance = scaleWidth * m_ftGlyph.Matrix.HAdvance;
            info.HBearingX = scaleWidth * m_ftGlyph.Matrix.HBearingX;
            info.HBearingY = scaleHeight * m_ftGlyph.Matrix.HBearingY;
            // The box is reported from the origin: XMax is the scaled right edge, and YMax is the
            // scaled height negated to match the flipped axis.
            info.XMin = 0;
            info.YMin = 0;

            if (null != m_ftHeader)
            {
                info.XMax = scaleWidth * (transform + m_ftHeader.xMax);
                // For example, with yMin −200, yMax 800 and a scale of 0.012, YMax is −12.
                info.YMax = scaleHeight * (m_ftHeader.yMin - m_ftHeader.yMax);
            }

            return new OutlineGlyph(clonePath, info, m_ftGlyph.IsComposite);
        }

        /// <summary>
        /// Extract one contour; when it starts off the curve and the next point is on it,
        /// rotate the contour so that it starts with an on-curve point.
        /// </summary>
        /// <param name="coordinates"></param>
        /// <param name="startPtOfContours"></param>
        /// <param name="endPtOfContours"></param>
        /// <returns></returns>
        private OpenTypeFile.Table_glyf.SimpleGlyph.Coordinate[] AppendDbusCoordinate(
            OpenTypeFile.Table_glyf.SimpleGlyph.Coordinate[] coordinates, int startPtOfContours, int endPtOfContours)
        {
            // The end index is exclusive, so callers pass the contour's last point index plus one.
            OpenTypeFile.Table_glyf.SimpleGlyph.Coordinate[] endPtOfContour =
                new OpenTypeFile.Table_glyf.SimpleGlyph.Coordinate[endPtOfContours - startPtOfContours];
            System.Array.Copy(coordinates, startPtOfContours, endPtOfContour, 0, endPtOfContours - startPtOfContours);

            OpenTypeFile.Table_glyf.SimpleGlyph.Coordinate[] newEndPtOfContour =
                new OpenTypeFile.Table_glyf.SimpleGlyph.Coordinate[endPtOfContour.Length];

            // Only the case of an off-curve first point followed by an on-curve point is rotated,
            // so the path can start on the curve; for example, [off A, on B, on C] becomes [B, C,
            // A]. Other contours are returned as copies unchanged.
            if (endPtOfContour.Length >= 2)
            {
                if (!endPtOfContour[0].bOnCurve)
                {
                    if (endPtOfContour[1].bOnCurve)
                    {
                        System.Array.Copy(endPtOfContour, 1, newEndPtOfContour, 0, endPtOfContour.Length - 1);
                        newEndPtOfContour[newEndPtOfContour.Length - 1] = endPtOfContour[0];
                        return newEndPtOfContour;
                    }
                }
            }

            return endPtOfContour;
        }

        /// <summary>
        /// 生成简单字形的轮廓路径
        /// </summary>
        /// <param name="headerObj"></param>
        /// <param name="wPath"></param>
        /// <returns></returns>
        private LanvoDex.General.Render.Graphics.WPFGraphicsPath addOutline(
            OpenTypeFile.Table_glyf.header headerObj, LanvoDex.General.Render.Graphics.WPFGraphicsPath wPath)
        {
            // Returns a new path built from the glyph's contours; the incoming wPath is returned
            // unchanged only when the contour end points fail validation.
            OpenTypeFile.Table_glyf.SimpleGlyph obj_sGlyph = headerObj.GetSimpleGlyph();

            float f_sum_yMax = headerObj.yMax;

            // The relative deltas stored in glyf are summed into absolute positions here, and the
            // array is updated in place.
            OpenTypeFile.Table_glyf.SimpleGlyph.Coordinate[]
                coordinates = decodeCoordinateVector(obj_sGlyph.GetDecodedRelativeCoordinates(), (short)f_sum_yMax);

            int[] endPtOfContours = obj_sGlyph.GetEndPtOfContours();

            // Stops before any indexing if the end points are out of range or descending, because
            // the loops below index coordinates with those values.
            if (!AreContourEndPointsValid(endPtOfContours, coordinates.Length))
            {
                return wPath;
            }

            OpenTypeFile.Table_glyf.SimpleGlyph.Coordinate[] endPtOfContour = null;

            // Each contour spans from the previous end point plus one through its own end point;
            // the rotated copy is written back over the same range of coordinates, so later steps
            // see the rotated order.
            for (int triCon = 0; triCon < endPtOfContours.Length; triCon++)
            {
                if (0 != triCon)
                {
                    endPtOfContour = AppendDbusCoordinate(
                         coordinates, endPtOfContours[triCon - 1] + 1, endPtOfContours[triCon] + 1);
                    for (int tri_i = 0; tri_i < endPtOfContour.Length; tri_i++)
                    {
                        coordinates[endPtOfContours[triCon - 1] + tri_i + 1] = endPtOfContour[tri_i];
                    }
                }
                else
                {
                    endPtOfContour = AppendDbusCoordinate(
                        coordinates, 0, endPtOfContours[triCon] + 1);
                    for (int tri_i = 0; tri_i < endPtOfContour.Length; tri_i++)
                    {
                        coordinates[tri_i] = endPtOfContour[tri_i];
                    }
                }
            }

            int contour = 0;
            PathContext prop_cPath = new PathContext();
            prop_cPath.Path = new LanvoDex.General.Render.Graphics.WPFGraphicsPath();
            prop_cPath.Path.FillMode = General.Render.Graphics.FillMode.Winding;

            // A single pass over all points feeds on-curve points to ContourPoint and off-curve
            // points to OffCurvePoint, which share state through prop_cPath.
            for (int ind = 0; ind < coordinates.Length; ind++)
            {
                GlyphPoint cori = new GlyphPoint(coordinates, ind);
                if (cori.OnCurve)
                {
                    ContourPoint(cori, prop_cPath);
                }
                else
                {
                    OffCurvePoint(cori, prop_cPath);
                }

                // The contour counter advances only when the current index equals the next end
                // point, which validation guarantees are ascending and within range.
                if (contour < endPtOfContours.Length && ind == endPtOfContours[contour])
                {
                    contour++;

                    // Close the contour back to its first point.
                    if (prop_cPath.EndPoint != null)
                    {
                        // A leading off-curve point, saved in EndPoint before any on-curve point
                        // arrived, is replayed first so the closing curve bends through it.
                        OffCurvePoint(prop_cPath.EndPoint, prop_cPath);
                    }
                    if (prop_cPath.StartPoint != null)
                    {
                        // Passing the first on-curve point again draws the closing segment back to
                        // where the contour began.
                        ContourPoint(prop_cPath.StartPoint, prop_cPath);
                    }

                    // Clearing the state makes the next point start a new figure.
                    prop_cPath.StartPoint = null;
                    prop_cPath.EndPoint = null;
                    prop_cPath.ControlPoint = null;
                }
            }

            return prop_cPath.Path;
        }

        /// <summary>
        /// Check that contour end points are ascending and lie within the coordinates.
        /// </summary>
        private static bool AreContourEndPointsValid(int[] endPtOfContours, int coordinateCount)
        {
            if (endPtOfContours == null)
            {
                return false;
            }
            int previous = -1;
            for (int i = 0; i < endPtOfContours.Length; i++)
            {
                // Equal neighbouring end points pass this check, and so does an empty array; both
                // leave the loops in addOutline valid.
                if (endPtOfContours[i] < previous || endPtOfContours[i] >= coordinateCount)
                {
                    return false;
                }
                previous = endPtOfContours[i];
            }
            return true;
        }

        /// <summary>
        /// 重绘轮廓路径
        /// </summary>
        /// <param name="endP"></param>
        /// <param name="prop_cPath"></param>
        private void ContourPoint(GlyphPoint endP, PathContext prop_cPath)
        {
            // The first on-curve point of a contour only opens a figure, using a zero-length line
            // to set the path's last point; later points connect from that last point.
            if (null != prop_cPath.StartPoint)
            {
                // A pending control point means the segment is a quadratic curve, which is
                // converted to a cubic because the path accepts cubic Béziers; the control point
                // is then consumed.
                if (prop_cPath.ControlPoint != null)
                {
                    System.Windows.Point pt = prop_cPath.Path.GetLastPoint();


                    prop_cPath.Path.AddBeziers(
                        transFromQuadraticToCurve(new System.Windows.Point[]{ 
                                                    pt,
                                                new System.Windows.Point(prop_cPath.ControlPoint.X,prop_cPath.ControlPoint.Y),
                                                    new System.Windows.Point(endP.X,endP.Y)
                                                    }

                                                  ));
                    prop_cPath.Path.CloseFigure();

                    prop_cPath.ControlPoint = null;
                }
                else
                {
                    System.Windows.Point pt = prop_cPath.Path.GetLastPoint();

                    prop_cPath.Path.AddLine(pt.X, pt.Y,
                       endP.X, endP.Y);

                }
            }
            else
            {
                prop_cPath.StartPoint = endP;
                prop_cPath.Path.StartFigure();

                prop_cPath.Path.AddLine(endP.X, endP.Y,
                    endP.X, endP.Y);
            }


        }

        /// <summary>
        /// 二次曲线到三次曲线的变换
        /// </summary>
        /// <param name="qPts"></param>
        /// <returns></returns>
        private System.Windows.Point[] transFromQuadraticToCurve(System.Windows.Point[] qPts)
        {
            System.Windows.Point[] retPts = new System.Windows.Point[4];

            // Standard degree elevation: C1 = P0 + 2/3·(Q − P0) and C2 = Q + 1/3·(P2 − Q). For
            // example, P0 (0,0), Q (30,60) and P2 (90,0) give C1 (20,40) and C2 (50,40). Every
            // coordinate is truncated to an integer.
            retPts[0] = new System.Windows.Point((int)qPts[0].X, (int)qPts[0].Y);
            retPts[1].X = (int)(qPts[0].X + 2d * (qPts[1].X - qPts[0].X) / 3);
            retPts[1].Y = (int)(qPts[0].Y + 2d * (qPts[1].Y - qPts[0].Y) / 3);
            retPts[2].X = (int)(qPts[1].X + 1d * (qPts[2].X - qPts[1].X) / 3);
            retPts[2].Y = (int)(qPts[1].Y + 1d * (qPts[2].Y - qPts[1].Y) / 3);
            retPts[3] = new System.Windows.Point((int)qPts[2].X, (int)qPts[2].Y);

            return retPts;
        }

        /// <summary>
        /// 处理不在曲线上的控制点
        /// </summary>
        private void OffCurvePoint(GlyphPoint endP, PathContext prop_cPath)
        {
            // Two off-curve points in a row imply an on-curve point at their midpoint; for
            // example, a control point at (10,20) followed by one at (30,40) yields (20,30), which
            // ends the previous curve.
            if (prop_cPath.ControlPoint != null)
            {
                // Two consecutive control points imply an on-curve point between them.
                GlyphPoint mid = new GlyphPoint(
                    (endP.X + prop_cPath.ControlPoint.X) / 2,
                    (endP.Y + prop_cPath.ControlPoint.Y) / 2,
                    true);
                ContourPoint(mid, prop_cPath);
            }
            else if (prop_cPath.StartPoint == null)
            {
                // An off-curve point that arrives before any on-curve point is saved so it can
                // close the contour at its end.
                prop_cPath.EndPoint = endP;
            }

            // The latest off-curve point always becomes the pending control point for the next
            // on-curve point.
            prop_cPath.ControlPoint = endP;
        }

        /// <summary>
        /// Convert relative coordinates into absolute coordinates.
        /// </summary>
        /// <param name="coordinates"></param>
        /// <param name="yMax"></param>
        /// <returns></returns>
        private OpenTypeFile.Table_glyf.SimpleGlyph.Coordinate[] decodeCoordinateVector(
            OpenTypeFile.Table_glyf.SimpleGlyph.Coordinate[] coordinates, short yMax)
        {
            // Running sum of the deltas; for example, the deltas (10,0), (5,20) and (−15,−20)
            // become (10,0), (15,20) and (0,0).
            System.Windows.Point lastPoint = new System.Windows.Point();

            int index = 0;
            for (; index < coordinates.Length; index++)
            {
                OpenTypeFile.Table_glyf.SimpleGlyph.Coordinate tmpCoor = coordinates[index];

                // Accumulate the relative offsets.
                lastPoint.X += tmpCoor.x;
                lastPoint.Y += tmpCoor.y;

                // Results are cast back to short, the range of the glyf coordinate fields.
                tmpCoor.x = (short)lastPoint.X;
                tmpCoor.y = (short)lastPoint.Y;

                // Update coordinate array.
                coordinates[index] = tmpCoor;
            }

            // The input array itself is returned, now holding absolute coordinates.
            return coordinates;
        }
        public int GetGlyphId(string name)
        {
            // Returns −1 when the font has no post table, since glyph names come only from there.
            if (gftPost == null)
                return -1;

            return gftPost.GetGlyphNameIndex(name);
        }

        public int GetGlyphId(char charCode)
        {
            // Goes through the faster mapping path and passes the ToUnicode map, unlike
            // GetGlyphIdFromCode, which maps the character code alone.
            return (int)m_ftFont.FastMapCharToGlyphID(charCode, true, this.ToUnicode);
        }
        /// <summary>
        /// 检测直接映射型字符集
        /// </summary>
        /// <param name="charCode"></param>
        /// <returns></returns>
        public bool IsMapCharToGlyphIDDirectyly(char charCode)
        {
            return m_ftFont.IsMapCharToGlyphIDDirectly(charCode);
        }
        /// <summary>
        /// 检测是否是windows unicode映射表
        /// </summary>
        /// <returns></returns>
        public bool IsMicrosoftUnicodeCmap()
        {
            // Reads cmap from the font again instead of using the cached gftCMAP field.
            OpenTypeFile.Table_cmap cmap =
             this.m_ftFont.GetTable(OpenTypeFile.OTTag.cmap) as OpenTypeFile.Table_cmap;
            if (cmap == null)
            {
                return false;
            }

            // Platform 3, encoding 1 is the Windows Unicode BMP subtable; platform 0, encoding 1
            // is checked as a Unicode-platform fallback. Either one counts as a Unicode cmap.
            OpenTypeFile.Table_cmap.EncodingTableEntry encodeTabUniCode =
                cmap.GetEncodingTableEntry(3, 1);
            if (encodeTabUniCode != null)
            {
                return true;
            }
            else
            {
                OpenTypeFile.Table_cmap.EncodingTableEntry encodeTabPlatformUniCode =
                    cmap.GetEncodingTableEntry(0, 1);
                if (encodeTabPlatformUniCode != null)
                {
                    return true;
                }
            }
            return false;
        }
        public int GetGlyphIdFromCode(char charCode)
        {

            // Maps the code through cmap alone, without the ToUnicode dictionary used by
            // GetGlyphId(char).
            return (int)m_ftFont.MapCharToGlyphID(charCode, true);
        }



        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            
        }

        /// <summary>
        /// Get hhea metrics.
        /// </summary>
        private void getMetrics()
        {
            // Converts hhea values from font units to pixels; for example, an ascender of 1854
            // with 2048 units per em at a pixel height of 12 gives about 10.86.
            gftLineGap = (float)gftHHEA.LineGap
                / gftHEAD.unitsPerEm * gftPdfPixelHeight;

            gftAscender = (float)gftHHEA.Ascender
                / gftHEAD.unitsPerEm * gftPdfPixelHeight;

            // The hhea descender is normally negative, so the pixel Descender keeps that sign.
            gftDescender = (float)gftHHEA.Descender
                / gftHEAD.unitsPerEm * gftPdfPixelHeight;

        }
        
        #endregion
    }
}
