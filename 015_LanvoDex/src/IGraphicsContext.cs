/// <summary>
/// A path-building graphics context. It applies an affine matrix given as six floats, adds
/// rectangles, moves and translates, and adds QuadTo and AddArc segments that each take two points.
/// It also multiplies by an IGraphicsState, closes and clones itself, and reports pen width, miter
/// limit, fill rule, its matrix, point containment, emptiness and visibility.
/// </summary>
internal interface IGraphicsContext : IGraphicsBase
{
	void ApplyMatrix(float m11, float m12, float m21, float m22, float dx, float dy);

	void AddRectangle(float x, float y, float width, float height);

	void QuadTo(float x1, float y1, float x2, float y2);

	void AddArc(float x1, float y1, float x2, float y2);

	void Translate(float x, float y);

	void MoveTo(float x, float y);

	void Multiply(IGraphicsState state);

	void Close();

	IGraphicsContext Clone();

	[System.Runtime.CompilerServices.SpecialName]
	float PenWidth();

	[System.Runtime.CompilerServices.SpecialName]
	float MiterLimit();

	[System.Runtime.CompilerServices.SpecialName]
	LanvoDex.General.Render.ViewLayer.Entities.FillMode FillRule();

	IFloatMetrics Matrix();

	bool ContainsPoint(float x, float y);

	bool IsEmpty();

	bool IsVisible();
}
