// Written from its caller GlyphRun: the page canvas's flag whether text runs load the page's embedded font programs (015 TextElement4
// reads it as UseEmbeddedFonts, 024 PageImageEntity as EmbedFonts); no file sets it, so runs take their fonts from the font cache.
internal partial class PageRenderer4
{
	internal bool UseEmbeddedFonts;
}
