/*
 * Drawing state for rendering. It holds the clip, rendering intent, blend mode, flatness
 * tolerance, line cap and join, dash pattern, line width and miter limit. It also holds a stroking
 * flag, overall and fill opacity, transform and matrix, fill and stroke paints and color spaces,
 * and a font entry. Each member is an accessor-style method, and all except Clip and Transform
 * come as a getter and setter pair. The interface extends IClonableSegment, so implementations
 * must also meet that contract.
 */
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal interface IGraphicsState : IClonableSegment
{
	/// <summary>
	/// Read-only through this interface: it is typed as AffineMatrix2, and no setter exists to
	/// replace it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	AffineMatrix2 Clip();

	[System.Runtime.CompilerServices.SpecialName]
	RenderingIntents RenderingIntent();

	[System.Runtime.CompilerServices.SpecialName]
	void RenderingIntent(RenderingIntents value);

	[System.Runtime.CompilerServices.SpecialName]
	BlendModes BlendMode();

	[System.Runtime.CompilerServices.SpecialName]
	void BlendMode(BlendModes value);

	[System.Runtime.CompilerServices.SpecialName]
	double FlatnessTolerance();

	[System.Runtime.CompilerServices.SpecialName]
	void FlatnessTolerance(double value);

	[System.Runtime.CompilerServices.SpecialName]
	LineCap LineCapStyle();

	[System.Runtime.CompilerServices.SpecialName]
	void LineCapStyle(LineCap value);

	[System.Runtime.CompilerServices.SpecialName]
	LineJoin LineJoinStyle();

	[System.Runtime.CompilerServices.SpecialName]
	void LineJoinStyle(LineJoin value);

	[System.Runtime.CompilerServices.SpecialName]
	float[] DashPattern();

	[System.Runtime.CompilerServices.SpecialName]
	void DashPattern(float[] value);

	[System.Runtime.CompilerServices.SpecialName]
	float LineWidth();

	[System.Runtime.CompilerServices.SpecialName]
	void LineWidth(float value);

	[System.Runtime.CompilerServices.SpecialName]
	float MiterLimit();

	[System.Runtime.CompilerServices.SpecialName]
	void MiterLimit(float value);

	/// <summary>
	/// Stroking is a plain flag, separate from the stroke paint and stroke color space declared
	/// further down.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	bool Stroking();

	[System.Runtime.CompilerServices.SpecialName]
	void Stroking(bool value);

	/// <summary>
	/// Opacity and FillOpacity are two independent settable floats, each with its own getter and
	/// setter.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	float Opacity();

	[System.Runtime.CompilerServices.SpecialName]
	void Opacity(float value);

	[System.Runtime.CompilerServices.SpecialName]
	float FillOpacity();

	[System.Runtime.CompilerServices.SpecialName]
	void FillOpacity(float value);

	/// <summary>
	/// Only a getter, returning an IPathBuilder; the settable member is Matrix, typed
	/// IPathGeometry.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	IPathBuilder Transform();

	[System.Runtime.CompilerServices.SpecialName]
	IPathGeometry Matrix();

	[System.Runtime.CompilerServices.SpecialName]
	void Matrix(IPathGeometry value);

	[System.Runtime.CompilerServices.SpecialName]
	IByteProperty FillPaint();

	[System.Runtime.CompilerServices.SpecialName]
	void FillPaint(IByteProperty value);

	[System.Runtime.CompilerServices.SpecialName]
	IByteProperty StrokePaint();

	[System.Runtime.CompilerServices.SpecialName]
	void StrokePaint(IByteProperty value);

	[System.Runtime.CompilerServices.SpecialName]
	IColorSpace FillColorSpace();

	[System.Runtime.CompilerServices.SpecialName]
	void FillColorSpace(IColorSpace value);

	[System.Runtime.CompilerServices.SpecialName]
	IColorSpace StrokeColorSpace();

	[System.Runtime.CompilerServices.SpecialName]
	void StrokeColorSpace(IColorSpace value);

	/// <summary>
	/// Font is read and written as an IColorSpaceInfo value.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	IColorSpaceInfo Font();

	[System.Runtime.CompilerServices.SpecialName]
	void Font(IColorSpaceInfo value);
}
