// HtmlRtfConverter's style-text buffer: the style attribute and <style> text are collected here
// (made with 32768 or 524288 characters on first use) and handed to the CssParser built over it.
internal partial class HtmlRtfConverter
{
	private ChunkStore chunkStore;
}
