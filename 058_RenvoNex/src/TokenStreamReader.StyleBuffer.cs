// TokenStreamReader's style-text buffer: style attribute and <style> text are collected here (made
// with 32768 characters on first use) and handed to the CssParser built over it.
internal partial class TokenStreamReader
{
	private CharBuilder wpp;
}
