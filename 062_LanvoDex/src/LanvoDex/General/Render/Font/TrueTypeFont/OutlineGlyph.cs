// A glyph outline of the render TrueTypeFont: the path, its metrics, and the flag its builder passes
// (GetOutlineGlyph passes !isCompositeGlyph, GetGlyph passes the stored value on unchanged).
using System.Drawing.Drawing2D;

namespace LanvoDex.General.Render.Font.TrueTypeFont
{
	public class OutlineGlyph
	{
		private readonly GraphicsPath outline;
		private readonly GlyphMatrix matrix;
		private readonly bool isComposite;

		public OutlineGlyph(GraphicsPath outline, GlyphMatrix matrix, bool isComposite)
		{
			this.outline = outline;
			this.matrix = matrix;
			this.isComposite = isComposite;
		}

		public GraphicsPath Outline
		{
			get { return outline; }
		}

		public GlyphMatrix Matrix
		{
			get { return matrix; }
		}

		public bool IsComposite
		{
			get { return isComposite; }
		}
	}
}
