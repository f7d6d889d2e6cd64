/// <summary>
/// Wraps a System.Drawing.Font with size, style and scaled metrics, and exposes Prepare and
/// Release. It reports integer widths for characters and strings, whether it supports them, and
/// whether it is compatible with a PdfFontBase.
/// </summary>
internal interface IFontMetrics
{
	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.Font SystemFont();

	[System.Runtime.CompilerServices.SpecialName]
	float Size();

	[System.Runtime.CompilerServices.SpecialName]
	TextMetrics2 Style();

	[System.Runtime.CompilerServices.SpecialName]
	ScaledFont Metrics();

	IFlagHolder Flags();

	bool IsCompatible(LanvoDex.Graphics.PdfFontBase font);

	void Prepare();

	int GetCharWidth(char character);

	int GetTextWidth(string text);

	bool Supports(char character);

	bool Supports(string text);

	void Release();
}
