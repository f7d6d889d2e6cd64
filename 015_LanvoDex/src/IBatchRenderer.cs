/// <summary>
/// Extends IRasterBase with Render overloads for points, vectors and compound glyphs, plus Flush.
/// </summary>
internal interface IBatchRenderer : IRasterBase
{
	void Render(MutablePoint point);

	void Render(Vector2 vector);

	void Render(CompoundGlyph glyph);

	void Flush();
}
