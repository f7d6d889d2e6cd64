// FontMetrics under the names the cj/ck renderings and ParagraphLayouter call (WT34 S21): forwarders (twins FontResolver.28 GetRunFontMetrics, ParagraphLayouter.8, FontResolver.27.2 MeasureText).
internal partial struct FontMetrics
{
	internal void ᜆ(double value) { SetHeight(value); }

	internal void ᜁ(double value) { SetAscent(value); }

	internal void ᜄ(double value) { SetDescent(value); }

	internal void ᜀ(double value) { SetSize(value); }

	internal void ᜀ(int value) { SetEmSize(value); }

	internal void ᜇ(double value) { SetLineSpacing(value); }

	internal double ᜎ() { return GetHeight(); }

	internal double ᜇ() { return GetAscent(); }

	internal double ᜈ() { return GetDescent(); }

	internal double ᜂ() { return GetLineSpacing(); }
}
