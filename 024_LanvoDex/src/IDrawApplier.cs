/// <summary>
/// Applies drawing to a content stream by index, by index with a graphics state, or by font face.
/// </summary>
internal interface IDrawApplier
{
	void Apply(ContentStream4 stream, int index);

	void Apply(ContentStream4 stream, int index, GraphicsState3 state);
    void Apply(ContentStream4 stream, FontFace2 font);
}
