// Text-drawing state the page renderer passes to its text drawing methods (direction, cell frame and alignment, paddings, scale, spacing, small caps, strikeout, compressed punctuation marks), written from its callers in the FontResolver files.
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Formatting;

internal partial class FontResolver
{
	/// <summary>
	/// State of one text drawing call. Nested here so the renderer's RenderState does not meet the metafile header
	/// struct of the same name (InternalStructs.cs).
	/// </summary>
	internal class RenderState
	{
		/// <summary>
		/// Text flow of the run (cell or section text direction, right-to-left paragraph).
		/// </summary>
		internal WelriTec.Rendering.DrawingTextDirection erw;

		/// <summary>
		/// Frame the rotated or right-to-left text is aligned in (the cell bounds, the run bounds).
		/// </summary>
		internal RectangleF erx;

		/// <summary>
		/// Vertical alignment of the cell holding the text.
		/// </summary>
		internal WelriTec.Documents.VerticalAlignment ery;

		/// <summary>
		/// Horizontal alignment of the paragraph holding the text.
		/// </summary>
		internal WelriTec.Documents.HorizontalAlignment erz;

		/// <summary>
		/// Page setup of the section of a right-to-left paragraph.
		/// </summary>
		internal PageSetup esa;

		/// <summary>
		/// Small capitals: lower-case letters are drawn as smaller upper-case ones.
		/// </summary>
		internal bool esb;

		/// <summary>
		/// Extra spacing between characters, in points.
		/// </summary>
		internal float esc;

		/// <summary>
		/// Paddings of the cell holding the text.
		/// </summary>
		internal Paddings esd;

		/// <summary>
		/// Horizontal scale of the characters (1 = 100%; 0 or 1 draws them unscaled).
		/// </summary>
		internal float ese;

		/// <summary>
		/// Compressed punctuation marks of the run, where the text is split.
		/// </summary>
		internal List<MarkerState> esf;

		internal bool Strikeout;

		internal bool DoubleStrikeout;

		internal WelriTec.Rendering.DrawingTextDirection WrapSide
		{
			get { return erw; }
			set { erw = value; }
		}

		internal WelriTec.Rendering.DrawingTextDirection Direction
		{
			get { return erw; }
			set { erw = value; }
		}

		internal bool SmallCaps
		{
			get { return esb; }
			set { esb = value; }
		}

		internal float CharacterSpacing
		{
			get { return esc; }
			set { esc = value; }
		}

		internal float Scale
		{
			get { return ese; }
			set { ese = value; }
		}

		internal List<MarkerState> Markers
		{
			get { return esf; }
			set { esf = value; }
		}
	}
}
