/// <summary>
/// Draws from an IFontFace selected by an int index or an EquatableKey, with overloads that also
/// take a TransformMatrix2.
/// </summary>
internal interface IDrawTarget
{
	void DrawAt(IFontFace font, int index);

	void DrawAtWithStyle(IFontFace font, int index, TransformMatrix2 matrix);

	void DrawToPoint(IFontFace font, EquatableKey key);

	void DrawToPointWithStyle(IFontFace font, EquatableKey key, TransformMatrix2 matrix);
}
