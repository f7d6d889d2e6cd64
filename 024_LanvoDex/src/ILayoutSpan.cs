using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

/// <summary>
/// Contract for a single layout span; the SpecialName members act as property accessors for start,
/// width, height and span type.
/// </summary>
internal interface ILayoutSpan
{
	[System.Runtime.CompilerServices.SpecialName]
	void SetStart(double value);

	[System.Runtime.CompilerServices.SpecialName]
	double Width();

	[System.Runtime.CompilerServices.SpecialName]
	BasicLayoutSpanType SpanType();

	[System.Runtime.CompilerServices.SpecialName]
	double Height();

	[System.Runtime.CompilerServices.SpecialName]
	void SetWidth(double value);

	LayoutBox Layout();
}
