// Written from its callers: the FontResolver renderer's page canvas for PS conversion, its font caches, the range/paragraph being drawn, run measuring and the GDI+ fonts of formats (twin: DocumentPainter.20/.21/.24 of the DocumentLayouter rendering); the format adapter of a character format (sprឌ/sprឋ as the renderers cast to it, lq/sprᲆ as they read it).
global using sprឌ = IContentProvider;
global using sprឋ = IContentProvider;
global using lq = CharacterFormatAdapter;
global using sprᲆ = CharacterFormatAdapter;
// The split piece of a run (its run and its text), the layout piece it is and the run it is cut from, as the 055 layout-info renderings name them (spr᭑/sprᨰ/sprṬ and spr᭘/sprᨻ/sprẂ).
global using spr᭑ = TextSegment;
global using sprᨰ = ISplittable;
global using sprṬ = ITextWidget;
global using spr᭘ = TextSegment;
global using sprᨻ = ISplittable;
global using sprẂ = ITextWidget;
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class FontResolver
{
	private ClipController psCanvas;

	private Dictionary<System.Drawing.FontFamily, FontFamilyMetrics> familyMetricsCache = new Dictionary<System.Drawing.FontFamily, FontFamilyMetrics>();

	/// <summary>
	/// The text range being drawn (FontResolver.RenderTextRange and .RenderShape RenderMergeField set it; .DrawDistributedText/.GetRangeMetrics read its
	/// paragraph and hyperlink).
	/// </summary>
	internal TextRange SelectedRange;

	/// <summary>
	/// The paragraph being laid out and drawn (FontResolver.LayoutParagraph sets it).
	/// </summary>
	internal Paragraph CurrentParagraph;

	/// <summary>
	/// Bounds of the paragraph being laid out (FontResolver.LayoutParagraph sets them); a table-of-contents link takes
	/// them as its source area (FontResolver.BuildTocFromField).
	/// </summary>
	private RectangleF CurrentBounds;

	/// <summary>
	/// Set while the header and footer of a page are laid out (SectionLayouter sets it from its header/footer flag, the
	/// paginator clears it after BuildHeaderFooters); the layouters then leave the header/footer heights out of the
	/// room on the page and mark the floating items they register (as DocumentPainter.IsRunning of the twin rendering).
	/// </summary>
	internal bool IsRunning;

	/// <summary>
	/// The canvas the PS-conversion branches draw on (save/restore, clip, text, fills, pictures, lines), as the
	/// ParagraphLayouter rendering draws on its ClipController: made over the resolver's page Graphics.
	/// </summary>
	internal ClipController GetPsRenderer()
	{
		if (this.psCanvas == null && this.canvas != null)
			this.psCanvas = new ClipController(this.canvas);
		return this.psCanvas;
	}

	/// <summary>
	/// The page Graphics, under the name the drawing pieces and LayoutNode.2 read it by (as FontResolver.GetCanvas).
	/// </summary>
	internal Graphics GetGraphics()
	{
		return this.canvas;
	}

	/// <summary>
	/// The family metrics GetFontMetrics/GetFamilyMetrics (FontResolver.GetRangeMetrics) worked out for each font family.
	/// </summary>
	internal Dictionary<System.Drawing.FontFamily, FontFamilyMetrics> GetFamilyMetricsCache()
	{
		return this.familyMetricsCache;
	}

	/// <summary>
	/// Left and right x of the page border lines (DrawPageBorders/DrawSectionBorders set them; float.MinValue while the
	/// page has none): the cell and paragraph border drawing clips to them.
	/// </summary>
	private float leftBorderX = float.MinValue;

	private float rightBorderX = float.MinValue;

	/// <summary>
	/// The link areas of the page (url or file path and its bounds) CollectHyperlink gathers (FontResolver.BuildTocFromField
	/// AddBoundsGroup); the paginator hands them to the page it exports.
	/// </summary>
	private List<Dictionary<string, RectangleF>> boundsGroups = new List<Dictionary<string, RectangleF>>();

	internal List<Dictionary<string, RectangleF>> GetFloatingBounds()
	{
		return this.boundsGroups;
	}

	// The same list under the name DocumentPaginator.RenderPageRange reads it by.
	internal List<Dictionary<string, RectangleF>> GetPageItems()
	{
		return this.boundsGroups;
	}

	/// <summary>
	/// The layout area of the layouter being run (ColumnBalancer hands its area over before each child layouter runs);
	/// TextMeasurer places the measured text at its origin.
	/// </summary>
	private ClientLayoutArea currentLayoutArea;

	internal ClientLayoutArea GetLayoutArea()
	{
		return this.currentLayoutArea;
	}

	internal void SetLayoutArea(ClientLayoutArea area)
	{
		this.currentLayoutArea = area;
	}

	/// <summary>
	/// Set while a list number is drawn (DrawListNumber sets it, the text drawing clears it): the run font then takes
	/// the underline of the list level.
	/// </summary>
	private bool UseListStyle;

	/// <summary>
	/// The GDI+ font of a character format: the font the resolver picks for the format (ResolveDefaultFont).
	/// </summary>
	internal Font GetFont(CharacterFormat format)
	{
		return this.ResolveDefaultFont(format).GetFont();
	}

	/// <summary>
	/// The GDI+ font of a text range: the run font the resolver picks for it (GetTextRangeFont).
	/// </summary>
	internal Font GetFont(TextRange range)
	{
		return this.GetTextRangeFont(range).GetFont();
	}

	/// <summary>
	/// Size of a text drawn in the font of a text range, as the layouters measure words and pieces of a run: all caps
	/// are measured upper-cased, small caps by character, then the run's width scale and character spacing apply. An
	/// empty run's text measures with its paragraph mark's format.
	/// </summary>
	internal SizeF MeasureText(TextRange range, string text)
	{
		if (text == null)
			text = string.Empty;
		Paragraph paragraph = range.OwnerParagraph;
		CharacterFormat format = range.CharacterFormat;
		if (range.Text.Trim() == string.Empty && paragraph != null && paragraph.Text == range.Text)
			format = paragraph.BreakCharacterFormat;
		CharacterFormatAdapter adapter = ((IContentProvider)format).Format as CharacterFormatAdapter;
		RectangleF bounds = default(RectangleF);
		ResolvedFont font = this.GetTextRangeFont(range, format, ref bounds);
		if (adapter.IsAllCaps())
			return this.MeasureTextWithScaleAndWidth(text.ToUpper(), font, null, false, adapter.GetCharacterSpacing(), adapter.GetTextScale());
		return this.MeasureTextWithScaleAndWidth(text, font, null, adapter.IsSmallCaps(), adapter.GetCharacterSpacing(), adapter.GetTextScale());
	}

	/// <summary>
	/// Line height of the font of a text range (the superscript raise is a tenth of it).
	/// </summary>
	private float GetRangeHeight(TextRange range)
	{
		return (float)this.GetFontMetrics(this.GetFont(range.CharacterFormat)).GetHeight();
	}

	/// <summary>
	/// A GDI+ font by name for a format (the substitute font, a plain font name).
	/// </summary>
	private Font BuildFont(string fontName, float size, FontStyle style, CharacterFormat format)
	{
		return this.CreateFontFromFamily(fontName, fontName, size, style);
	}

	/// <summary>
	/// A GDI+ font of the family name; when the system has no such family, the full font name is tried.
	/// </summary>
	private Font CreateFontFromFamily(string familyName, string fontName, float size, FontStyle style)
	{
		Font font = new Font(familyName, size, style);
		if (!font.Name.Equals(familyName, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(fontName) && !familyName.Equals(fontName))
			font = new Font(fontName, size, style);
		return font;
	}

	/// <summary>
	/// The style part of a font resource key in the style table.
	/// </summary>
	private string GetStyleSuffix(FontStyle style)
	{
		switch (style)
		{
			case FontStyle.Bold:
				return "bold";
			case FontStyle.Italic:
				return "italic";
			case FontStyle.Bold | FontStyle.Italic:
				return "bold_italic";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// The key run fonts are cached by: name, size and style.
	/// </summary>
	private string BuildFontKey(string fontName, float fontSize, FontStyle fontStyle)
	{
		if (fontName == null)
			throw new ArgumentNullException("fontName");
		return fontName.ToLower() + BookmarkStart.b(string.Empty, 11) + fontSize + this.GetStyleSuffix(fontStyle);
	}

	/// <summary>
	/// A plain space: the leading and trailing spaces of a distributed run are drawn as carried text.
	/// </summary>
	private bool IsMarkerChar(char c)
	{
		return c == ' ';
	}

	/// <summary>
	/// Whether the text has a character beyond Latin-1.
	/// </summary>
	internal bool HasWideCharacter(string text)
	{
		foreach (char c in text)
		{
			if (c > '\u00ff')
				return true;
		}
		return false;
	}
}

/// <summary>
/// A format value that can be copied (Shading2 implements it; the character format adapter is one).
/// </summary>
internal interface FormatBase2
{
	FormatBase2 Clone();
}

internal partial class CharacterFormatAdapter
{
	FormatBase2 FormatBase2.Clone()
	{
		return (CharacterFormatAdapter)MemberwiseClone();
	}

	// The format's double strikethrough (FontResolver.ImageEffects draws the run's strike lines by it).
	internal bool IsDoubleStrikeout()
	{
		return this.GetCharacterFormat().DoubleStrike;
	}
}

namespace WelriTec.Fields
{
	public partial class TextRange
	{
		/// <summary>
		/// The script category of the run's text (ascii, East Asian, complex script), which picks the font name the
		/// renderer uses for it: the class of its first character that is neither ascii nor unclassified, as the list
		/// text's category is worked out (ParagraphFormat2: DocumentIoHelpers.ClassifyString).
		/// </summary>
		internal WelriTec.CharacterCategory CharacterCategory
		{
			get { return (WelriTec.CharacterCategory)DocumentIoHelpers.ClassifyString(this.Text); }
		}
	}
}

namespace WelriTec.Formatting
{
	public partial class CharacterFormat : IContentProvider
	{
		/// <summary>
		/// The adapter the renderers read the run font from (name per script, size, style, caps, scale, spacing);
		/// made over this format, so it reads its current values.
		/// </summary>
		FormatBase2 IContentProvider.Format
		{
			get { return new CharacterFormatAdapter(this); }
		}
	}
}
