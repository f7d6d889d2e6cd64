/*
 * Loads the first font of an OpenType or TrueType file or stream, keeps its tables, and turns glyf
 * outlines into GDI+ paths scaled to a pixel size. Loading runs Init_Table, which fetches the
 * tables and computes line metrics through SetDisplayParameters; setting PixelHeight recomputes
 * those metrics. GetGlyph asks GetOutlineGlyph for an outline in font units. For simple glyphs,
 * GetPath makes the coordinates absolute, rotates each contour and converts quadratic curves to
 * cubic Beziers. Composite glyphs are built recursively from their components. GetGlyph then flips
 * and scales the result into pixel space.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.Font.OpenTypeFile;
using OFont = LanvoDex.General.Render.Font.OpenTypeFile.OTFont;

namespace LanvoDex.General.Render.Font.TrueTypeFont
{
	public class TrueTypeFont : IFont
	{
		/// <summary>
		/// Pixel values, each taken from hhea and scaled by pixelHeight / unitsPerEm in
		/// SetDisplayParameters.
		/// </summary>
		private float lineGap;
		private float ascender;
		private float descender;
		private Table_OS2 OS2Table;
		private Table_CFF CFFTable;
		private Table_head headTable;
		private Table_maxp maxpTable;
		private Table_loca locaTable;
		private Table_cmap cmapTable;
		private Table_hmtx hmtxTable;
		private Table_hhea hheaTable;
		private Table_post postTable;
		private Table_glyf glyfTable;
		private OFont font;
		private string m_fontName;
		private bool OpenType;

		string IFont.Name
		{
			get
			{
				return font.GetFontName();
			}
		}
		public TrueTypeFont()
		{
		}
		public TrueTypeFont(string fileName)
		{
			LoadFromFile(fileName);
		}
		/// <summary>
		/// Target em size in pixels. Both stay 0 until PixelHeight is set, so metrics and glyph
		/// scales are zero before that.
		/// </summary>
		float pixelHeight, pixelWidth;

		internal bool Has_Instructions
		{
			get
			{
				return instructrame;
			}
			set
			{
				instructrame = value;
			}
		}
		bool instructrame = false;

		public string FontName
		{
			get
			{
				return m_fontName;
			}
			set
			{
				m_fontName = value;
			}
		}
		public float UnitsPerEm
		{
			get
			{
				return headTable.unitsPerEm;
			}
		}

		public void LoadFromStream(Stream stream)
		{
			OpenTypeFile.OpenTypeFile otFile = new OpenTypeFile.OpenTypeFile();
			otFile.Open(stream);
			// Only face 0 is used, even when the source holds a collection of faces.
			font = otFile.GetFont(0);
			Init_Table();
		}
		public void LoadFromFile(string fileName)
		{
			OpenTypeFile.OpenTypeFile otFile = new OpenTypeFile.OpenTypeFile();
			otFile.Open(fileName);
			font = otFile.GetFont(0);
			Init_Table();
		}

		public float LineGap
		{
			get
			{
				return lineGap;
			}
		}
		public float Ascender
		{
			get
			{
				return ascender;
			}
		}
		public float Descender
		{
			get
			{
				return descender;
			}
		}
		
		#region Private Function Region
		private void Init_Table()
		{
			UInt32[] tags = new UInt32[]
				{
					OpenTypeFileTags.OS2,
					OpenTypeFileTags.CFF,
					OpenTypeFileTags.head,
					OpenTypeFileTags.maxp,
					OpenTypeFileTags.loca,
					OpenTypeFileTags.cmap,
					OpenTypeFileTags.hhea,
					OpenTypeFileTags.hmtx,
					OpenTypeFileTags.post,
					OpenTypeFileTags.glyf
				};
			this.OS2Table = (Table_OS2)font.GetTable(tags[0]);
			this.CFFTable = (Table_CFF)font.GetTable(tags[1]);
			this.headTable = (Table_head)font.GetTable(tags[2]);
			this.maxpTable = (Table_maxp)font.GetTable(tags[3]);
			this.locaTable = (Table_loca)font.GetTable(tags[4]);
			this.cmapTable = (Table_cmap)font.GetTable(tags[5]);
			this.hheaTable = (Table_hhea)font.GetTable(tags[6]);
			this.hmtxTable = (Table_hmtx)font.GetTable(tags[7]);
			this.postTable = (Table_post)font.GetTable(tags[8]);
			this.glyfTable = (Table_glyf)font.GetTable(tags[9]);

			// Runs with the current pixelHeight, so a fresh instance gets zero line metrics until
			// PixelHeight is assigned.
			SetDisplayParameters();
		}

		/// <summary>
		/// True only when a CFF table exists and no glyf table does.
		/// </summary>
		public bool isCFF
		{
			get
			{
				if (CFFTable != null)
				{
					return glyfTable == null;
				}
				return false;
			}
		}
		public bool isOpenType
		{
			get
			{
				return OpenType;
			}
			set
			{
				OpenType = value;
			}
		}
		internal byte[] GetFontBytes()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				OpenTypeFile.OpenTypeFile.WriteSfntFile(stream, font);

				return stream.GetBuffer();
			}
		}
		#endregion
		#region private functoin
		internal OutlineGlyph GetOutlineGlyph(int glyphId, Table_glyf.header glyphHeader)
		{
			return GetOutlineGlyph(glyphId, glyphHeader, new HashSet<int>());
		}
		/// <summary>
		/// Returns the outline in font units with y pointing up. A null header gives an empty path
		/// and zero metrics. activeGlyphs holds the ids on the current recursion chain, so a
		/// component that refers back to one of them ends the walk instead of recursing forever.
		/// </summary>
		private OutlineGlyph GetOutlineGlyph(int glyphId, Table_glyf.header glyphHeader, HashSet<int> activeGlyphs)
		{
			Table_glyf.CompositeGlyph curGlyph = null;

			GraphicsPath path = new GraphicsPath();
			GlyphMatrix matrix = new GlyphMatrix();

			float advance = 0;
			float lsb = 0;
			float bearingY = 0;
			float dx = 0;
			float dy = 0;
			bool isCompositeGlyph = false;

			path.FillMode = FillMode.Winding;

			if (glyphHeader != null)
			{
				if (glyphHeader.numberOfContours > 0)
				{
					// numberOfContours above zero means a simple glyph; zero or negative is
					// handled as composite.
					path = GetPath(glyphHeader, path);
				}
				else
				{
					curGlyph = glyphHeader.GetCompositeGlyph();
					// The id is added before recursing and removed at the end, so the same
					// component can still be reused in a different branch.
					activeGlyphs.Add(glyphId);
					while (curGlyph != null)
					{
						//Stop at a component that refers back to a glyph being built
						if (activeGlyphs.Contains(curGlyph.glyphIndex))
						{
							break;
						}
						Table_glyf.header pHead = glyfTable.GetGlyphHeader(curGlyph.glyphIndex, font);
						OutlineGlyph otgGlyph = GetOutlineGlyph(curGlyph.glyphIndex, pHead, activeGlyphs);

						//Stop at an empty component glyph
						if (otgGlyph.Outline.PointCount == 0)
						{
							// An empty component ends the whole walk, so any components after it
							// are not added.
							break;
						}
						Matrix mtx = curGlyph.Maxtrix;
						// If the offset lies beyond the composite's xMax and the component has a
						// positive xMax, dx becomes the composite's xMin. For example, composite
						// xMax 500, offset 700 and component xMax 300 give dx = composite xMin.
						if (mtx.OffsetX > glyphHeader.xMax && pHead.xMax > 0)
						{
							dx = glyphHeader.xMin;
						}
						else
						{
							dx = mtx.OffsetX;
						}

						if (mtx.OffsetY > glyphHeader.yMax && pHead.yMax > 0)
						{
							dy = glyphHeader.yMin;
						}
						else
						{
							dy = mtx.OffsetY;
						}

						// For a component whose x and y scales are both negative, dy goes back to
						// the raw OffsetY, whatever the bounds check chose.
						if (mtx.Elements[0] < 0 && mtx.Elements[3] < 0)
						{
							dy = mtx.OffsetY;
						}
						// Keeps the component's scale and rotation, but uses the offsets chosen
						// above.
						mtx = new Matrix(
							mtx.Elements[0],
							mtx.Elements[1],
							mtx.Elements[2],
							mtx.Elements[3],
							dx,
							dy);
						otgGlyph.Outline.Transform(mtx);

						// A mirrored x scale gets a second shift right by the raw OffsetX after
						// the first transform.
						if (curGlyph.Maxtrix.Elements[0] < 0)
						{
							otgGlyph.Outline.Transform(new Matrix(1, 0, 0, 1, curGlyph.Maxtrix.OffsetX, 0));
						}
						// Each component is added as its own closed figure, not joined to the
						// previous one.
						path.AddPath(otgGlyph.Outline, false);
						path.CloseFigure();
						curGlyph = curGlyph.GetNextCompositeGlyph();
					}
					activeGlyphs.Remove(glyphId);
					isCompositeGlyph = true;
				}
				bearingY = glyphHeader.yMax;

				// common metrics
				if (glyphId < hmtxTable.numOfHMetrics)
				{
					advance = hmtxTable.GetHMetric((uint)glyphId, font).advanceWidth;
					lsb = hmtxTable.GetHMetric((uint)glyphId, font).lsb;
				}
				else
				{
					lsb = hmtxTable.GetOrLastHMetric((uint)glyphId, font).lsb;
					advance = hmtxTable.GetOrLastHMetric((uint)glyphId, font).advanceWidth;
				}
			}
			matrix.HAdvance = advance;
			matrix.HBearingX = lsb;
			matrix.HBearingY = bearingY;
			if (glyphHeader != null)
			{
				matrix.XMax = glyphHeader.xMax;
				matrix.XMin = glyphHeader.xMin;
				matrix.YMax = glyphHeader.yMax;
				matrix.YMin = glyphHeader.yMin;
			}
			return new OutlineGlyph(path, matrix, !isCompositeGlyph);
		}
		#endregion
		#region IFont 成员
		/// <summary>
		/// Returns null when the font has no glyf table, for example a CFF-only font.
		/// </summary>
		public OutlineGlyph GetGlyph(int glyphId, float width)
		{
			if (glyfTable == null)
			{
				return null;
			}
			Table_glyf.header glyphHeader = glyfTable.GetGlyphHeader((uint)glyphId, font);
			OutlineGlyph outGlyph = GetOutlineGlyph(glyphId, glyphHeader);
			GraphicsPath dpath = (GraphicsPath)outGlyph.Outline.Clone();

			float yScale = pixelHeight / headTable.unitsPerEm;
			float scale = pixelWidth / headTable.unitsPerEm;

			Matrix m = new Matrix();
			// Maps font units to pixels with y pointing down from the top of the line box: y' =
			// Ascender + LineGap - yScale * y. With unitsPerEm 1000, pixelHeight 20 and hhea
			// ascender 800, yScale is 0.02 and p is 800. y = 800 maps to 0, and the baseline maps
			// to 16.
			float p = (Ascender + LineGap) / yScale;
			m.Translate(0, -p);
			m.Scale(scale, -yScale, MatrixOrder.Append);
			dpath.Transform(m);

			GlyphMatrix mtx = new GlyphMatrix();
			mtx.HAdvance = (float)(scale * outGlyph.Matrix.HAdvance);
			mtx.HBearingX = (float)(scale * outGlyph.Matrix.HBearingX);
			mtx.HBearingY = (float)(yScale * outGlyph.Matrix.HBearingY);
			mtx.XMin = 0;
			mtx.YMin = 0;

			if (glyphHeader != null)
			{
				mtx.XMax = scale * glyphHeader.xMax;
				// Gives a non-positive height. For example, yMin -200, yMax 700 and yScale 0.02
				// give -18.
				mtx.YMax = yScale * (glyphHeader.yMin - glyphHeader.yMax);
			}
			return new OutlineGlyph(dpath, mtx, outGlyph.IsComposite);
		}
		/// <summary>
		/// Copies the slice [begin, end). If a contour of two or more points starts with an
		/// off-curve point followed by an on-curve one, it rotates left by one. For example, [offA,
		/// onB, onC] becomes [onB, onC, offA], so drawing starts on the curve.
		/// </summary>
		private Table_glyf.SimpleGlyph.Coordinate[] GetTrueCoordinates(
			Table_glyf.SimpleGlyph.Coordinate[] rel_coords, int begin, int end
			)
		{
			Table_glyf.SimpleGlyph.Coordinate[] same_index_coords = new
				Table_glyf.SimpleGlyph.Coordinate[end - begin];
			System.Array.Copy(rel_coords, begin, same_index_coords, 0,
				(end - begin));

			/*
			 * The implied point belongs to the same contour as the preceding point
			 *     and should not be considered as the beginning of a contour
			 * */
			Table_glyf.SimpleGlyph.Coordinate[] coords =
				new Table_glyf.SimpleGlyph.Coordinate[same_index_coords.Length];
			if (same_index_coords.Length < 2)
			{
				return same_index_coords;
			}
			else
			{
				if ((same_index_coords[0].bOnCurve == false) && (same_index_coords[1].bOnCurve == true))
				{
					System.Array.Copy(same_index_coords, 1, coords, 0, same_index_coords.Length - 1);
					coords[coords.Length - 1] = same_index_coords[0];
					return coords;
				}
				else
				{
					return same_index_coords;
				}
			}
		}
		/// <summary>
		/// Converts deltas to absolute coordinates, then rotates each contour in place. Slice
		/// lengths don't change, so point indices still match endOfContours. Next it feeds the
		/// points to outline_lineTo or outline_splineTo. At each contour end it flushes any pending
		/// control point, closes back to the start and resets the state.
		/// </summary>
		private GraphicsPath GetPath(Table_glyf.header glypId, GraphicsPath path)
		{
			int index;
			GlyphPath outline;
			Table_glyf.SimpleGlyph.Coordinate[] absCoords;
			Table_glyf.SimpleGlyph.Coordinate[] same_coords;
			Table_glyf.SimpleGlyph pSimpleGlypht = glypId.GetSimpleGlyph();

			float xMax = glypId.yMax;
			absCoords = GetTrueCoordinates(pSimpleGlypht.GetDecodedRelativeCoordinates(),
				(short)xMax);
			int[] endOfContours = pSimpleGlypht.GetEndPtOfContours();

			same_coords = null;

			// endOfContours holds the last point index of each contour; [3, 7] means points 0..3
			// and 4..7.
			for (index = 0; index < endOfContours.Length; index++)
			{
				if (index != 0)
				{
					same_coords =
						GetTrueCoordinates(absCoords,
						endOfContours[index - 1] + 1,
						endOfContours[index] + 1);
				}
				else
				{
					same_coords =
						GetTrueCoordinates(absCoords,
						0,
						endOfContours[index] + 1);
				}

				//做索引变换
				if (index != 0)
				{
					for (int j = 0; j < same_coords.Length; j++)
					{
						absCoords[(endOfContours[index - 1] + j) + 1] = same_coords[j];
					}
				}
				else
				{
					for (int j = 0; j < same_coords.Length; j++)
					{
						absCoords[j] = same_coords[j];
					}
				}
			}

			//outline init
			int contour = 0;
			outline = new GlyphPath();
			outline.Path = new GraphicsPath();
			outline.Path.FillMode = FillMode.Winding;

			for (int i = 0; i < absCoords.Length; i++)
			{
				CurvePoint point = new CurvePoint(absCoords, i);
				if (point.OnCurve)
				{
					outline_lineTo(point, outline);
				}
				else
				{
					outline_splineTo(point, outline);
				}

				if (i == endOfContours[contour])
				{
					contour++;
					// ControlPoint is only set when a contour opens with an off-curve point.
					// Replaying it here lets the closing curve pass through that point.
					if (outline.ControlPoint != null)
					{
						outline_splineTo(outline.ControlPoint, outline);
					}
					if (outline.StartPoint != null)
					{
						outline_lineTo(outline.StartPoint, outline);
					}
					outline.StartPoint = null;
					outline.ControlPoint = null;
					outline.EndPoint = null;
				}
			}
			return outline.Path;
		}
		/// <summary>
		/// The first point of a contour starts a figure with a zero-length line, so GetLastPoint
		/// has a point to use. If an off-curve point is pending, it emits the quadratic from the
		/// last path point through that point to coor. Otherwise it draws a straight line.
		/// </summary>
		private void outline_lineTo(CurvePoint coor, GlyphPath outline)
		{
			if (outline.StartPoint == null)
			{
				outline.StartPoint = coor;

				outline.Path.StartFigure();
				outline.Path.AddLine(coor.X, coor.Y, coor.X, coor.Y);
				return;
			}
			if (outline.EndPoint != null)
			{
				//CalcSplineVertices
				PointF[] beizerControl = new PointF[3];
				beizerControl[0] = new PointF(
					outline.Path.GetLastPoint().X,
					outline.Path.GetLastPoint().Y);

				beizerControl[1] = new PointF(
					outline.EndPoint.X,
					outline.EndPoint.Y);

				beizerControl[2] = new PointF(
					coor.X,
					coor.Y);


				outline.Path.AddBeziers(
					CalcSplineVerticesHarf(
					beizerControl)
					);
				outline.EndPoint = null;
				return;
			}
			outline.Path.AddLine(
				outline.Path.GetLastPoint().X,
				outline.Path.GetLastPoint().Y, (float)coor.X, (float)coor.Y);
		}
		/// <summary>
		/// Raises a quadratic (P0, P1, P2) to a cubic, truncating to int. The controls are P0 +
		/// 2/3(P1 - P0) and P1 + 1/3(P2 - P1). For example, (0,0), (30,60), (60,0) give (0,0),
		/// (20,40), (40,40), (60,0).
		/// </summary>
		private Point[] CalcSplineVerticesHarf(PointF[] controlPoints)
		{
			Point[] harfs = new Point[0x04];

			harfs[0] = new Point((int)controlPoints[0].X, (int)controlPoints[0].Y);

			harfs[1].X = (int)(controlPoints[0].X + 2f * (controlPoints[1].X - controlPoints[0].X) / 3f);

			harfs[1].Y = (int)(controlPoints[0].Y + 2f * (controlPoints[1].Y - controlPoints[0].Y) / 3f);

			harfs[2].X = (int)(controlPoints[1].X + 1f * (controlPoints[2].X - controlPoints[1].X) / 3f);

			harfs[2].Y = (int)(controlPoints[1].Y + 1f * (controlPoints[2].Y - controlPoints[1].Y) / 3f);

			harfs[3] = new Point((int)controlPoints[2].X, (int)controlPoints[2].Y);

			return harfs;
		}
		/// <summary>
		/// Two off-curve points in a row imply an on-curve midpoint, which goes through
		/// outline_lineTo to close the previous curve. For example, (10,0) then (20,10) imply
		/// (15,5). The new point always becomes the pending control.
		/// </summary>
		private void outline_splineTo(CurvePoint coor, GlyphPath outline)
		{
			if (outline.EndPoint != null)
			{
				CurvePoint tmp = new CurvePoint(
					(coor.X + outline.EndPoint.X) / 2,
					(coor.Y + outline.EndPoint.Y) / 2,
					true);
				outline_lineTo(tmp, outline);
			}
			else if (outline.StartPoint == null)
			{
				outline.ControlPoint = coor;
			}
			outline.EndPoint = coor;
		}
		/// <summary>
		/// Running sum of the deltas, cast to short, written back into the same array, which is
		/// also returned. The second argument is not read.
		/// </summary>
		private Table_glyf.SimpleGlyph.Coordinate[] GetTrueCoordinates
			(Table_glyf.SimpleGlyph.Coordinate[] relCoord, short y)
		{
			//transform coords;
			Point org = new Point();
			for (int i = 0; i < relCoord.Length; i++)
			{
				Table_glyf.SimpleGlyph.Coordinate c = relCoord[i];
				org.X += c.x;
				org.Y += c.y;
				c.x = (short)org.X;
				c.y = (short)org.Y;
				relCoord[i] = c;
			}
			return relCoord;
		}
		#endregion
		/// <summary>
		/// Returns -1 when the font has no post table.
		/// </summary>
		public int GetGlyphId(string name)
		{
			if (postTable != null)
			{
				return postTable.GetGlyphNameIndex(name);
			}
			return -1;
		}
		public int GetGlyphId(char charCode)
		{
			return (int)font.FastMapCharToGlyphID(charCode, true);
		}
		public bool IsMapCharToGlyphIDDirectyly(char charCode)
		{
			return font.IsMapCharToGlyphIDDirectly(charCode);
		}
		public int GetGlyphIdFromCode(char charCode)
		{
			return (int)font.MapCharToGlyphID(charCode, true);
		}
		#region IDisposable 成员
		public void Dispose()
		{
		}
		#endregion
		/// <summary>
		/// Sets both dimensions and recomputes the line metrics.
		/// </summary>
		public float PixelHeight
		{
			get
			{
				return pixelHeight;
			}
			set
			{
				pixelHeight = value;
				pixelWidth = value;

				SetDisplayParameters();
			}
		}
		public float PixelWidth
		{
			get
			{
				return pixelWidth;
			}
			// A value of zero falls back to pixelHeight. Line metrics are not recomputed here,
			// since they depend only on height.
			set
			{
				pixelWidth = pixelHeight;
				if(value != 0)
				{
					pixelWidth = value;
				}
			}
		}
		/// <summary>
		/// For example, hhea Ascender 800, unitsPerEm 1000 and pixelHeight 20 give 16. A negative
		/// hhea descender stays negative.
		/// </summary>
		private void SetDisplayParameters()
		{
			//Line Gap
			lineGap =  (float)(hheaTable.LineGap) / (float)headTable.unitsPerEm * pixelHeight;

			//Ascender
			ascender = (float)hheaTable.Ascender / (float)headTable.unitsPerEm * pixelHeight ;

			//Descender
			descender = (float)hheaTable.Descender / (float)headTable.unitsPerEm * pixelHeight;
		}
	}
}
