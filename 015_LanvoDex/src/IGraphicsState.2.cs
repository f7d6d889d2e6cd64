/*
 * Graphics state holding rendering intent, blend mode, stroke settings, dash pattern, flatness,
 * colours and their colour spaces, plus transform, clip and texture inputs.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal interface IGraphicsState : IStateBase
{
	/// <summary>
	/// Most settings appear as a getter and a setter overload of the same name.
	/// </summary>
	[SpecialName]
	RenderingIntents RenderingIntent();

	[SpecialName]
	void RenderingIntent(RenderingIntents value);

	[SpecialName]
	BlendModes BlendMode();

	[SpecialName]
	void BlendMode(BlendModes value);

	[SpecialName]
	double LineWidth();

	[SpecialName]
	void LineWidth(double value);

	/// <summary>
	/// LineCap, TransformMatrix, ClipRegion and Texture appear here only as setters, and Smoothness
	/// only as a getter.
	/// </summary>
	[SpecialName]
	void LineCap(LineCap value);

	[SpecialName]
	LineJoin LineJoin();

	[SpecialName]
	void LineJoin(LineJoin value);

	/// <summary>
	/// The dash pattern is a float array of lengths, and DashPhase is a separate float value.
	/// </summary>
	[SpecialName]
	float[] DashPattern();

	[SpecialName]
	void DashPattern(float[] value);

	[SpecialName]
	float DashPhase();

	[SpecialName]
	void DashPhase(float value);

	/// <summary>
	/// MiterLimit and StrokeAdjust complete the stroke settings alongside line width, cap and join.
	/// </summary>
	[SpecialName]
	float MiterLimit();

	[SpecialName]
	void MiterLimit(float value);

	[SpecialName]
	bool StrokeAdjust();

	[SpecialName]
	void StrokeAdjust(bool value);

	[SpecialName]
	float Flatness();

	[SpecialName]
	float Smoothness();

	[SpecialName]
	void Flatness(float value);

	[SpecialName]
	void TransformMatrix(MatrixValue value);

	/// <summary>
	/// Fill and stroke each keep their own colour value and their own colour space, set
	/// independently.
	/// </summary>
	[SpecialName]
	ColorValue FillColor();

	[SpecialName]
	void FillColor(ColorValue value);

	[SpecialName]
	ColorValue StrokeColor();

	[SpecialName]
	void StrokeColor(ColorValue value);

	[SpecialName]
	IColorSpace FillColorSpace();

	[SpecialName]
	void FillColorSpace(IColorSpace value);

	[SpecialName]
	IColorSpace StrokeColorSpace();

	[SpecialName]
	void StrokeColorSpace(IColorSpace value);

	/// <summary>
	/// The clip region is supplied as a whole render context.
	/// </summary>
	[SpecialName]
	void ClipRegion(IRenderContext value);

	[SpecialName]
	void Texture(System.Drawing.TextureBrush value);
}
