/*
 * Reads the first font of a TrueType/OpenType file or stream, keeps its head, maxp, loca, cmap,
 * hhea, hmtx, post and glyf tables, and turns glyphs into scaled vector paths with metrics.
 * Loading must come first: SaveFontTable fetches the tables and derives ascender, descender and
 * line gap from the current PixelHeight. GetGlyph asks glyf for a header, BuildOutlineGlyph builds
 * an unscaled outline, recursing through composite glyphs or tracing simple contours via
 * CreateGlyphPath, DrawContourPoint and DrawCurve, and GetGlyph then sets a transform that scales
 * and flips it to output space. Character codes and glyph names map to glyph ids through the font
 * and the post table.
 */
namespace Spire.PdfViewer.Font
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows;
    using Spire.PdfViewer.Font.OpenType;
    using Spire.PdfViewer.SL.Graphics;
    using Spire.PdfViewer.SL.SLSystem.Text;
    using Matrix = System.Windows.Media.Matrix;

    public class TrueTypeFont : IFont
    {
		#region IFont

		/// <summary>
		/// Read from the loaded font's own data, unlike FontName, which holds only what a caller
		/// assigns.
		/// </summary>
		string IFont.Name
		{
			get 
			{
                return m_font.GetFontName();
			}
		}
		#endregion
        #region Private members
        /// <summary>
        /// Em size in output units along each axis; both start at 0, so until PixelHeight is set
        /// the derived metrics below are 0.
        /// </summary>
        private float       m_fHorzScaling;
        private float       m_fVertScaling;
        /// <summary>
        /// Ascender, descender and line gap from hhea, converted from font units to output units by
        /// GeneratePageMetic.
        /// </summary>
        private float       m_fLineGap       = 0.0f;
        private float       m_fAscender      = 0.0f;
        private float       m_fDescender     = 0.0f;

        private Table_head          m_tableHead      = null;
        private Table_maxp          m_tableMaxp      = null;
        private Table_loca          m_tableLoca      = null;
        private Table_cmap          m_tableCmap      = null;
        private Table_hmtx          m_tableHmtx      = null;
        private Table_hhea          m_tableHhea      = null;
        /// <summary>
        /// Holds the post table, used by GetGlyphId(string) to look glyph names up.
        /// </summary>
        private Table_post          m_tableGpos      = null;
        private Table_glyf          m_tableGlyf      = null;

        private OTFont             m_font       = null;

        private string name;

        #endregion

        #region Public members

        public string FontName
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public float UnitsPerEm
        {
            get
            {

                // Needs a loaded font, since it reads the head table.
                return m_tableHead.unitsPerEm;
            }
        }

        public float LineGap
        {
            get { return m_fLineGap; }
        }

        public float Ascender
        {
            get
            {
                return m_fAscender;
            }
        }
        public float Descender
        {
            get { return m_fDescender; }
        }

        public float PixelHeight
        {
            get { return m_fVertScaling; }
            // Sets both axes to one em size and recomputes the metrics, so set PixelWidth
            // afterwards for a non-uniform scale; a font must already be loaded, as the hhea and
            // head tables are read.
            set
            {
                m_fVertScaling = value;
                m_fHorzScaling = value;
                GeneratePageMetic();
            }
        }

        public float PixelWidth
        {
            get
            {
                return m_fHorzScaling;
            }
            // A width of 0 falls back to the vertical scale. Unlike PixelHeight, this does not
            // recompute the metrics, which depend only on the vertical scale.
            set
            {
                if (value == 0)
                    m_fHorzScaling = m_fVertScaling;
                else
                    m_fHorzScaling = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TrueTypeFont"/> class.
        /// </summary>
        public TrueTypeFont()
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="TrueTypeFont"/> class.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public TrueTypeFont(string fileName)
        {   LoadFromFile(fileName);   }

        #endregion

        #region Operator member functions

        /// <summary>
        /// Loads from stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void LoadFromStream(Stream stream)
        {
            // Index 0 takes the first font in the file; any further fonts are not read.
            OpenTypeFile file = new OpenTypeFile();

            file.Open(stream);

            m_font = file.GetFont(0);

            // Must run after m_font is set, because it pulls every table from it.
            SaveFontTable();
        }

        /// <summary>
        /// Loads from file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void LoadFromFile(string fileName)
        {
            OpenTypeFile file = new OpenTypeFile();

            file.Open(fileName);

            m_font = file.GetFont(0);

            SaveFontTable();
        }

        

        private void SaveFontTable()
        {
            // Each table is cast to its concrete type; the tags are the four-letter OpenType table
            // names.
            m_tableHead = (Table_head)m_font.GetTable(OTTag.CreateFromString("head"));
            m_tableMaxp = (Table_maxp)m_font.GetTable(OTTag.CreateFromString("maxp"));
            m_tableLoca = (Table_loca)m_font.GetTable(OTTag.CreateFromString("loca"));
            m_tableCmap = (Table_cmap)m_font.GetTable(OTTag.CreateFromString("cmap"));
            m_tableHhea = (Table_hhea)m_font.GetTable(OTTag.CreateFromString("hhea"));
            m_tableHmtx = (Table_hmtx)m_font.GetTable(OTTag.CreateFromString("hmtx"));
            m_tableGpos = (Table_post)m_font.GetTable(OTTag.CreateFromString("post"));
            m_tableGlyf = (Table_glyf)m_font.GetTable(OTTag.CreateFromString("glyf"));

            // Uses the current m_fVertScaling, so with no PixelHeight set yet the metrics come out
            // as 0.
            GeneratePageMetic();
        }

        /// <summary>
        /// Здесь получаем данные для рисования глифа.
        /// </summary>
        /// <param name="glyphId">Glyph id.</param>
        /// <param name="width">Width.</param>
        /// <returns></returns>
        public OutlineGlyph GetGlyph(int glyphId, float width)
        {
            Table_glyf.header   glyphHeader = null;
            OutlineGlyph                glyph = null;
            float lsb = 0.0f;
            WPFGraphicsPath     glyphPath = null;
            float                           scale;
            float                           scaleV;
            float                           fBase;
            GlyphMatrix                 matrix;
            Matrix                        newMatrix;
            XMatrix                       matrixTransform;

            //определяем header для глифа
            if (m_tableGlyf != null)
                glyphHeader = m_tableGlyf.GetGlyphHeader((uint)glyphId, m_font);
            else            
                return null;

            // получаем информацию из таблицы hmtx
            glyph = this.BuildOutlineGlyph(glyphId, glyphHeader);

            //получаем рисунок глифа
            glyphPath = glyph.Outline.Clone();
            
            //Определяем матрицы
            float  currentWidth = width;
            // Scale that makes the glyph's advance equal width: width divided by the advance in
            // ems. Example: width 10, HAdvance 1000, unitsPerEm 2000 gives 10 / 0.5 = 20. A zero
            // advance gives infinity under float division, not an exception.
            scale = currentWidth / ((float)((GlyphMatrix)glyph.Matrix).HAdvance / this.m_tableHead.unitsPerEm);
            // Each axis factor is multiplied by its pixel size and divided by unitsPerEm again;
            // with PixelHeight 12 the example gives scaleV = 12 * 20 / 2000 = 0.12. scaleV comes
            // first because the next line overwrites scale.
            scaleV = PixelHeight * scale / this.m_tableHead.unitsPerEm;
            scale = PixelWidth * scale / this.m_tableHead.unitsPerEm;

            newMatrix = new Matrix();

            //translate the glyph up by the Ascent and LineGap
            fBase = (float)Ascender + (float)LineGap;
            // Ascender and LineGap are already in output units, so dividing by scaleV turns the
            // baseline shift into outline units; the Scale call below then uses -scaleV, flipping
            // the font's upward y axis to point down.
            fBase = (fBase / scaleV);

            // The translation and scale are built on an XMatrix and the six values copied across
            // both ways, because SetMatrixTransform takes a WPF Matrix; newMatrix starts as
            // identity.
            matrixTransform = new XMatrix();
            matrixTransform.M11 = newMatrix.M11;
            matrixTransform.M12 = newMatrix.M12;
            matrixTransform.M21 = newMatrix.M21;
            matrixTransform.M22 = newMatrix.M22;
            matrixTransform.OffsetX = newMatrix.OffsetX;
            matrixTransform.OffsetY = newMatrix.OffsetY;
            matrixTransform.TranslatePrepend(0, -fBase);
			
            //then apply the scaling matrix
            matrixTransform.Scale(scale, -scaleV);
            newMatrix.M11 = matrixTransform.M11;
            newMatrix.M12 = matrixTransform.M12;
            newMatrix.M21 = matrixTransform.M21;
            newMatrix.M22 = matrixTransform.M22;
            newMatrix.OffsetX = matrixTransform.OffsetX;
            newMatrix.OffsetY = matrixTransform.OffsetY;
            glyphPath.SetMatrixTransform(newMatrix);

            // создаём метрики для глифа
            matrix = new GlyphMatrix();
            // Metrics are rescaled with the same factors as the outline; XMin and YMin are fixed
            // at 0.
            matrix.HAdvance = scale * ((GlyphMatrix)glyph.Matrix).HAdvance;
            matrix.HBearingX = scale * ((GlyphMatrix)glyph.Matrix).HBearingX;
            matrix.HBearingY = scaleV * ((GlyphMatrix)glyph.Matrix).HBearingY;
            matrix.XMin = 0;
            matrix.YMin = 0;

            if (glyphHeader != null)
            {
                // lsb is 0 here, so XMax is the scaled header xMax. YMax is scaled yMin minus
                // yMax, which is 0 or negative whenever yMin is at most yMax.
                matrix.XMax = scale * (lsb + glyphHeader.xMax);
                matrix.YMax = scaleV * (glyphHeader.yMin - glyphHeader.yMax);
            }

            return new OutlineGlyph(glyphPath, matrix, glyph.IsComposite);
        }

        private WPFGraphicsPath CreateGlyphPath(Table_glyf.header header, WPFGraphicsPath glyphPath)
        {
            int[] contourEndPoint;
            int contourIndex;
            GlyphContour contour;
            ContourPoint point;

            // Only reached for headers with zero or more contours; the simple-glyph data supplies
            // relative coordinates and each contour's last point index.
            Table_glyf.SimpleGlyph glyph = header.GetSimpleGlyph();

            float yMax = (float)header.yMax;

            Table_glyf.SimpleGlyph.Coordinate[] coordinates = ProcessedAbsoluteCoordinates(glyph.GetDecodedRelativeCoordinates(), (short)yMax);

            contourEndPoint = glyph.GetEndPtOfContours();
            contourIndex = 0;
            // One GlyphContour and one path serve every contour of the glyph; resetting StartPoint
            // at each contour end makes the next on-curve point open a new figure.
            contour = new GlyphContour();
            contour.Path = new WPFGraphicsPath();
            contour.Path.FillMode = FillMode.Winding;

            for (int i = 0; i < coordinates.Length; i++)
            {
                point = new ContourPoint(coordinates, i);

                // On-curve points extend the outline; off-curve points are held as quadratic
                // control points until the next on-curve point arrives.
                if (point.OnCurve)
                    DrawContourPoint(point, contour);
                else
                    DrawCurve(point, contour);

                // End indices {3, 7} end contours after points 3 and 7; the bound check keeps
                // points past the last index from reading beyond the array.
                if (contourIndex < contourEndPoint.Length && i == contourEndPoint[contourIndex])
                {
                    contourIndex++;

                    // close the contour back to its first point
                    if (contour.ControlPoint != null)
                        DrawCurve(contour.ControlPoint, contour);
                    if (contour.StartPoint != null)
                        DrawContourPoint(contour.StartPoint, contour);

                    contour.StartPoint = null;
                    contour.ControlPoint = null;
                    contour.EndPoint = null;
                }
            }

            return contour.Path;
        }

        private void DrawContourPoint(ContourPoint point, GlyphContour contour)
        {
            // The first on-curve point of a contour opens a figure with a zero-length line so that
            // GetLastPoint has a point to continue from.
            if (contour.StartPoint == null)
            {
                contour.StartPoint = point;
                contour.Path.StartFigure();
                contour.Path.AddLine(point.X, point.Y, point.X, point.Y);
                return;
            }

            Point previousPoint = contour.Path.GetLastPoint();

            // With no pending control point the segment is a straight line; otherwise the pending
            // off-curve point and this point form a quadratic curve, turned into a cubic Bézier by
            // GenerateBezierPoints.
            if (contour.EndPoint == null)
            {
                contour.Path.AddLine(previousPoint.X, previousPoint.Y, point.X, point.Y);
            }
            else
            {
                Point[] bezierPoints = new Point[] { 
											   previousPoint,
											   new Point(contour.EndPoint.X, contour.EndPoint.Y),
											   new Point(point.X, point.Y)
										   };
                contour.Path.AddBeziers(GenerateBezierPoints(bezierPoints));

                // The figure is closed after each curved segment and the pending control point
                // cleared, so the next off-curve point starts fresh.
                contour.Path.CloseFigure();
                contour.EndPoint = null;
            }
        }

        /// <summary>
        /// Converts quadratic points (start, control, end) to cubic: the first control lies two
        /// thirds of the way from start to control, the second a third of the way from control to
        /// end. Example: (0,0), (30,60), (90,0) gives (0,0), (20,40), (50,40), (90,0). Every
        /// coordinate is truncated to an integer.
        /// </summary>
        private Point[] GenerateBezierPoints(Point[] points)
        {
            Point[] bPoints = new Point[4];
            bPoints[0] = new Point((int)points[0].X, (int)points[0].Y);
            bPoints[1].X = (int)(points[0].X + (2 * (points[1].X - points[0].X) / 3));
            bPoints[1].Y = (int)(points[0].Y + (2 * (points[1].Y - points[0].Y) / 3));
            bPoints[2].X = (int)(points[1].X + ((points[2].X - points[1].X) / 3));
            bPoints[2].Y = (int)(points[1].Y + ((points[2].Y - points[1].Y) / 3));
            bPoints[3] = new Point((int)points[2].X, (int)points[2].Y);

            return bPoints;
        }

        private void DrawCurve(ContourPoint point, GlyphContour contour)
        {
            if (contour.EndPoint != null)
            {
                // two off-curve points in a row imply an on-curve point midway between them
                ContourPoint midPoint = new ContourPoint((point.X + contour.EndPoint.X) / 2,
                                                         (point.Y + contour.EndPoint.Y) / 2, true);
                DrawContourPoint(midPoint, contour);
            }
            else if (contour.StartPoint == null)
            {
                // An off-curve point before any on-curve point of the contour is kept so
                // CreateGlyphPath can replay it at the contour's end.
                contour.ControlPoint = point;
            }

            // Every off-curve point becomes the pending control point; after an implied midpoint,
            // DrawContourPoint has just cleared the previous one.
            contour.EndPoint = point;
        }

        /*
         * The coordinates are stored relative to the previous point;
         * here they are converted to absolute values.
         */
        private Table_glyf.SimpleGlyph.Coordinate[] ProcessedAbsoluteCoordinates(Table_glyf.SimpleGlyph.Coordinate[] coordinates, short yMax)
        {

            // Running total of the deltas, rewriting the array in place and returning it. Example:
            // (10,5), (-3,7) become (10,5), (7,12). Totals are cast to short.
            Point point = new Point();
            // The formula for calculating absolute is new = original + oldvalue
            int count = 0;
            while (count < (coordinates.Length))
            {
                Table_glyf.SimpleGlyph.Coordinate c = coordinates[count];

                point.X += c.x;
                point.Y += c.y;

                c.x = (short)point.X;
                c.y = (short)point.Y;

                coordinates[count] = c;

                count++;
            }
            
            return coordinates;
        }

        /// <summary>
        /// Builds the outline glyph and its metrics by lookup index number.
        /// </summary>
        /// <param name="index">The glyph index.</param>
        /// <param name="glyphHeader">The glyph header.</param>
        /// <returns>OutlineGlyph.</returns>
        internal OutlineGlyph BuildOutlineGlyph(int index, Table_glyf.header glyphHeader)
        {
            return BuildOutlineGlyph(index, glyphHeader, new List<int>());
        }

        /// <summary>
        /// Returns the outline in font units with HAdvance, HBearingX and HBearingY set; a null
        /// header gives an empty path and HBearingY 0 but still the hmtx advance.
        /// </summary>
        private OutlineGlyph BuildOutlineGlyph(int index, Table_glyf.header glyphHeader, List<int> parentGlyphs)
        {
            float advanceWidth;
            float leftSideBearing;
            float yMax = 0.0f;
            Table_glyf.CompositeGlyph cGlyph;
            Table_glyf.header childGlyphHeader;
            OutlineGlyph childGlyphPath;
            Matrix glyphMatrix = Matrix.Identity;
            WPFGraphicsPath gPath;
            GlyphMatrix metrics;
            bool compositeGlyph = false;

            gPath = new WPFGraphicsPath();
            metrics = new GlyphMatrix();
            yMax = 0;
            compositeGlyph = false;

            gPath.FillMode = FillMode.Winding;

            if (glyphHeader != null)
            {
                // A negative contour count marks a composite glyph in the glyf format.
                if (glyphHeader.numberOfContours < 0)
                {
                    // compound glyph -> break it down into individual glyphs
                    cGlyph = glyphHeader.GetCompositeGlyph();
                    // The glyph is pushed before its components and popped after them, so the list
                    // holds only the chain of ancestors: a component may repeat among siblings,
                    // but a cycle is skipped.
                    parentGlyphs.Add(index);

                    while (cGlyph != null)
                    {
                        // a glyph may not contain itself, directly or through its children
                        if (!parentGlyphs.Contains((int)cGlyph.glyphIndex))
                        {
                            // add child recursively to path
                            childGlyphHeader = m_tableGlyf.GetGlyphHeader(cGlyph.glyphIndex, m_font);
                            childGlyphPath = this.BuildOutlineGlyph((int)cGlyph.glyphIndex, childGlyphHeader, parentGlyphs);

                            glyphMatrix = cGlyph.Maxtrix;

                            // A component offset beyond the parent's xMax or yMax is replaced by
                            // the parent's xMin or yMin, only when the child's own maximum is
                            // positive.
                            if (glyphMatrix.OffsetX > glyphHeader.xMax && childGlyphHeader.xMax > 0)
                                glyphMatrix.OffsetX = glyphHeader.xMin;
                            if (glyphMatrix.OffsetY > glyphHeader.yMax && childGlyphHeader.yMax > 0)
                                glyphMatrix.OffsetY = glyphHeader.yMin;

                            childGlyphPath.Outline.SetMatrixTransform(glyphMatrix);
                            gPath.AddPath(childGlyphPath.Outline, false);
                            gPath.CloseFigure();
                            gPath.StartFigure();
                        }

                        cGlyph = cGlyph.GetNextCompositeGlyph();
                    }

                    parentGlyphs.RemoveAt(parentGlyphs.Count - 1);
                    compositeGlyph = true;
                }
                else
                {
                    gPath = CreateGlyphPath(glyphHeader, gPath);
                    compositeGlyph = false;
                }

                yMax = glyphHeader.yMax;
            }

            // get metrics
            if (index < m_tableHmtx.numOfHMetrics)
            {
                advanceWidth = m_tableHmtx.GetHMetric((uint)index, m_font).advanceWidth;
                leftSideBearing = m_tableHmtx.GetHMetric((uint)index, m_font).lsb;
            }
            else
            {
                // handle monospaced fonts
                leftSideBearing = m_tableHmtx.GetOrLastHMetric((uint)index, m_font).lsb;
                // In hmtx, glyphs at or past numOfHMetrics share the last entry's advance width;
                // GetOrLastHMetric serves that case.
                advanceWidth = m_tableHmtx.GetOrLastHMetric((uint)index, m_font).advanceWidth;
            }

            // insert them into the metrics object
            metrics.HAdvance = advanceWidth;     // advance width (what tight you need to show this char)
            metrics.HBearingX = leftSideBearing; // left-size bearing of the charactor shape
            metrics.HBearingY = yMax;            // height of the shape relative to base line

            return new OutlineGlyph(gPath, metrics, !compositeGlyph); 
        }

        /// <summary>
        /// Gets the index of the glyph.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>System.Int32.</returns>
        public int GetGlyphId(string name)
        {
            // Returns -1 when the font has no post table.
            return (m_tableGpos != null) ? m_tableGpos.GetGlyphNameIndex(name) : -1;
        }

        /// <summary>
        /// Gets the index of the glyph.
        /// </summary>
        /// <param name="charCode">The char code.</param>
        /// <returns>System.Int32.</returns>
        public int GetGlyphId(char charCode)
        {
            return (int)m_font.FastMapCharToGlyphID(charCode, true);
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {}

        private void GeneratePageMetic()
        {
            // Font units to output units: value / unitsPerEm * vertical em size. Example: Ascender
            // 1900, unitsPerEm 2048, PixelHeight 12 gives about 11.13.
            m_fLineGap = (float)m_tableHhea.LineGap / (float)m_tableHead.unitsPerEm * m_fVertScaling;
            m_fAscender = (float)m_tableHhea.Ascender / (float)m_tableHead.unitsPerEm * m_fVertScaling;
            m_fDescender = (float)m_tableHhea.Descender / (float)m_tableHead.unitsPerEm * m_fVertScaling;
        }

        #endregion
    }
}
