/*
 * Describes a mutable rendering state node. From IChainNode it takes cloning, disposal, validity
 * and dirty checks and change-handler registration. On top of that it adds getter and setter pairs
 * for rendering intent, blend mode, line cap and join, dash pattern, flatness, stroke adjustment,
 * opacity and alpha, fill and stroke paint, fill color, fill and stroke color spaces, a soft mask
 * and a GDI+ brush.
 */
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal interface IRenderState : IChainNode
{
	/// <summary>
	/// The font is returned as an IMatrix, and no setter for it is declared here.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	IMatrix GetFont();

	[System.Runtime.CompilerServices.SpecialName]
	RenderingIntents GetRenderingIntent();

	[System.Runtime.CompilerServices.SpecialName]
	void SetRenderingIntent(RenderingIntents value);

	[System.Runtime.CompilerServices.SpecialName]
	BlendModes GetBlendMode();

	[System.Runtime.CompilerServices.SpecialName]
	void SetBlendMode(BlendModes value);

	/// <summary>
	/// The miter limit is read here; line width, on the next member, is written.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	double GetMiterLimit();

	[System.Runtime.CompilerServices.SpecialName]
	void SetLineWidth(double value);

	[System.Runtime.CompilerServices.SpecialName]
	LineCap GetLineCap();

	[System.Runtime.CompilerServices.SpecialName]
	void SetLineCap(LineCap value);

	[System.Runtime.CompilerServices.SpecialName]
	LineJoin GetLineJoin();

	[System.Runtime.CompilerServices.SpecialName]
	void SetLineJoin(LineJoin value);

	/// <summary>
	/// The dash pattern is split between a float array and a separate float phase, each with its
	/// own getter and setter.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	float[] GetDashArray();

	[System.Runtime.CompilerServices.SpecialName]
	void SetDashArray(float[] value);

	[System.Runtime.CompilerServices.SpecialName]
	float GetDashPhase();

	[System.Runtime.CompilerServices.SpecialName]
	void SetDashPhase(float value);

	[System.Runtime.CompilerServices.SpecialName]
	float GetFlatness();

	[System.Runtime.CompilerServices.SpecialName]
	void SetFlatness(float value);

	[System.Runtime.CompilerServices.SpecialName]
	bool GetStrokeAdjust();

	[System.Runtime.CompilerServices.SpecialName]
	void SetStrokeAdjust(bool value);

	/// <summary>
	/// Opacity and alpha are two separate float values with separate accessors.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	float GetOpacity();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOpacity(float value);

	[System.Runtime.CompilerServices.SpecialName]
	float GetAlphaValue();

	[System.Runtime.CompilerServices.SpecialName]
	void SetAlphaValue(float value);

	/// <summary>
	/// The transform is returned as an IMergeableWriter, and no setter for it is declared here.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	IMergeableWriter GetTransform();

	/// <summary>
	/// Fill paint is a RenderPath, while stroke paint and fill color are ILevelState, so the fill
	/// and stroke paint setters take different types.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	RenderPath GetFillPaint();

	[System.Runtime.CompilerServices.SpecialName]
	void SetFillPaint(RenderPath value);

	[System.Runtime.CompilerServices.SpecialName]
	ILevelState GetStrokePaint();

	[System.Runtime.CompilerServices.SpecialName]
	void SetStrokePaint(ILevelState value);

	[System.Runtime.CompilerServices.SpecialName]
	ILevelState GetFillColor();

	[System.Runtime.CompilerServices.SpecialName]
	void SetFillColor(ILevelState value);

	/// <summary>
	/// The fill and stroke color spaces are separate IColorSpace values, each set on its own.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	IColorSpace GetColorSpace();

	[System.Runtime.CompilerServices.SpecialName]
	void SetColorSpace(IColorSpace value);

	[System.Runtime.CompilerServices.SpecialName]
	IColorSpace GetStrokeColorSpace();

	[System.Runtime.CompilerServices.SpecialName]
	void SetStrokeColorSpace(IColorSpace value);

	/// <summary>
	/// The soft mask is an IColorResource, which exposes transparency, initialization and its own
	/// color space.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	IColorResource GetSoftMask();

	[System.Runtime.CompilerServices.SpecialName]
	void SetSoftMask(IColorResource value);

	/// <summary>
	/// System.Drawing.Brush is a disposable GDI+ object; this interface states no rule about who
	/// disposes it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.Brush GetBrush();

	[System.Runtime.CompilerServices.SpecialName]
	void SetBrush(System.Drawing.Brush value);
}
