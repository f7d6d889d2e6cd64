// Written from its callers (FontResolver.DrawLineNumbers's line numbers): the baseline share of a line's height.
// The twin LayoutElement.8 calls Ratio() LineSpacingFactor() where LayoutBlock.ComputeLineOffset multiplies the line height by Ratio();
// FontResolver.DrawLineNumbers multiplies the same GetLineHeight() by it under the same IsActive() test as LayoutBlock.ComputeLineOffset.
internal partial struct FontMetrics
{
	internal double GetLineSpacingFactor()
	{
		return Ratio();
	}
}
