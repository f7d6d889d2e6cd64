/// <summary>
/// Text and graphics state for content. It extends IEditableContent, so it is also cloneable and
/// disposable and can be duplicated or snapshotted. It reads line width, leading, kerning, font,
/// font size, render mode, rise and horizontal scale. It sets line width, miter limit, flatness,
/// opacity, render mode, character and word spacing, a clip region from an IFontDefinition, and an
/// untyped tag. TextMatrix and LineMatrix expose two IGraphicsState matrices with no setters
/// declared for them, and Transform takes one IGraphicsState and returns another.
/// </summary>
internal interface ITextStyle : IEditableContent
{
	[System.Runtime.CompilerServices.SpecialName]
	double GetLineWidth();

	[System.Runtime.CompilerServices.SpecialName]
	void SetLineWidth(double value);

	[System.Runtime.CompilerServices.SpecialName]
	double Leading();

	[System.Runtime.CompilerServices.SpecialName]
	void SetMiterLimit(double value);

	[System.Runtime.CompilerServices.SpecialName]
	double Kerning();

	[System.Runtime.CompilerServices.SpecialName]
	void SetFlatness(double value);

	[System.Runtime.CompilerServices.SpecialName]
	IFontDefinition Font();

	[System.Runtime.CompilerServices.SpecialName]
	void SetClipRegion(IFontDefinition value);

	[System.Runtime.CompilerServices.SpecialName]
	double FontSize();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOpacity(double value);

	[System.Runtime.CompilerServices.SpecialName]
	LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode RenderMode();

	[System.Runtime.CompilerServices.SpecialName]
	void SetRenderMode(LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode value);

	[System.Runtime.CompilerServices.SpecialName]
	double Rise();

	[System.Runtime.CompilerServices.SpecialName]
	void SetCharacterSpacing(double value);

	[System.Runtime.CompilerServices.SpecialName]
	double HorizontalScale();

	[System.Runtime.CompilerServices.SpecialName]
	void SetWordSpacing(double value);

	[System.Runtime.CompilerServices.SpecialName]
	IGraphicsState TextMatrix();

	[System.Runtime.CompilerServices.SpecialName]
	IGraphicsState LineMatrix();

	[System.Runtime.CompilerServices.SpecialName]
	object Tag();

	[System.Runtime.CompilerServices.SpecialName]
	void SetTag(object value);

	IGraphicsState Transform(IGraphicsState state);
}
