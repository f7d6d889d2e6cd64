/*
 * Positioned text block. Left can be read and set, Top only read, and Indent and IsJustified only
 * set, so callers cannot read those two back through this interface. It also gives an ILayoutSize,
 * a wrapped flag, an alignment setter and LayoutMetrics.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal interface ITextLayout
{
	[System.Runtime.CompilerServices.SpecialName]
	double Left();

	[System.Runtime.CompilerServices.SpecialName]
	void Left(double value);

	[System.Runtime.CompilerServices.SpecialName]
	double Top();

	[System.Runtime.CompilerServices.SpecialName]
	void Indent(double value);

	[System.Runtime.CompilerServices.SpecialName]
	ILayoutSize Size();

	[System.Runtime.CompilerServices.SpecialName]
	bool Wrapped();

	[System.Runtime.CompilerServices.SpecialName]
	void IsJustified(bool value);

	void Alignment(TextAlignment alignment);

	LayoutMetrics Metrics();
}
