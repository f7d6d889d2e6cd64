/*
 * Holds one glyph's horizontal metrics and bounding box as mutable floats; TrueTypeFont fills it
 * first in font units, then again with values scaled for output.
 */
namespace Spire.PdfViewer.Font
{
    public struct GlyphMatrix
	{
		#region Private members
		/// <summary>
		/// A new struct has every field at 0, so values a caller never sets read as 0, as XMax and
		/// YMax do when no glyph header exists.
		/// </summary>
		private float hAdvance;
		private float hBearingX;
		private float hBearingY;
		private float xMin;
		private float xMax;
		private float yMin;
		private float yMax;
		#endregion

		#region Public members

		public float HAdvance
		{
			get { return hAdvance; }
			set { hAdvance = value; }
		}

		public float HBearingX
		{
			get { return hBearingX; }
			set { hBearingX = value; }
		}

		public float HBearingY
		{
			get { return hBearingY; }
			set { hBearingY = value; }
		}

		public float XMin
		{
			get { return xMin; }
			set { xMin = value; }
		}
		public float XMax
		{
			get { return xMax; }
			set { xMax = value; }
		}
		public float YMin
		{
			get { return yMin; }
			set { yMin = value; }
		}
		public float YMax
		{
			get { return yMax; }
			set { yMax = value; }
		}

		#endregion
    }
}
