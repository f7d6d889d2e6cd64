using LanvoDex.General.Paper.Font.Rendering;

/// <summary>
/// Per-glyph data read through property-style accessors: character, owner, metric style, scale,
/// opacity and position.
/// </summary>
internal interface IGlyphInfo
{
	[System.Runtime.CompilerServices.SpecialName]
	char Symbol();

	[System.Runtime.CompilerServices.SpecialName]
	ChangeInfo Owner();

	[System.Runtime.CompilerServices.SpecialName]
	GlyphMetric Style();

	[System.Runtime.CompilerServices.SpecialName]
	double Scale();

	[System.Runtime.CompilerServices.SpecialName]
	double Opacity();

	/// <summary>
	/// Index and Count are both int accessors, kept next to each other.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	int Index();

	[System.Runtime.CompilerServices.SpecialName]
	int Count();
}
