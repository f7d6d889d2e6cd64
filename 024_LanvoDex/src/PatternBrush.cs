/*
 * Wraps a single BrushElement, made from a color level, texture bytes or a two-color linear
 * gradient, and reports the level it was built from as the current cursor state. Callers read or
 * replace the wrapped brush through GetPaintCore and SetPaintCore.
 */
using System;
using System.Drawing;

internal class PatternBrush : ILevelCursor
{
	#region Fields
	private readonly ILevelState level;
	private BrushElement brush;
	private ClipElement clip;
	#endregion

	#region Contructor
	public PatternBrush(ILevelState level, double opacity)
	{
		this.level = level;

		// Only ColorValue4 levels are accepted; any other level throws before a brush is assigned.
		if (level is ColorValue4)
			brush = new ChildInfo(GraphicsConverter.ToArgbColor(level, opacity));
		else
			throw new NotSupportedException();
	}

	public PatternBrush(ILevelState level, double opacity, IRenderTarget target)
	{
		this.level = level;

		if (level is ColorValue4)
			brush = new ChildInfo(GraphicsConverter.ToArgbColor(level, opacity));
		else
			throw new NotSupportedException();
	}

	/// <summary>
	/// This constructor and the gradient one leave level unset, so Current returns null for those
	/// brushes.
	/// </summary>
	public PatternBrush(byte[] imageData, TransformMatrix2 transform)
	{
		this.brush = new PsTextureBrush(imageData);
		((PsTextureBrush)(this.brush)).rwd(transform);
	}

	/// <summary>
	/// Creates a gradient brush with the specified bounds and colors.
	/// </summary>
	/// <param name="bounds">Gradient bounds.</param>
	/// <param name="startColor">Start color</param>
	/// <param name="endColor">End color</param>
	public PatternBrush(RectangleF bounds, ArgbColor startColor, ArgbColor endColor)
	{
		brush = new LinearGradientBrush2(bounds, startColor, endColor);
	}

	#endregion

	#region Paint Core
	public Object GetPaintCore()
	{
		return brush;
	}

	public void SetPaintCore(object paintCore)
	{
		// A non-null object that is not a BrushElement throws InvalidCastException here.
		this.brush = (BrushElement)paintCore;
	}
	#endregion

	#region ILevelCursor Members
	public ILevelState Current
	{
		get
		{
			return level;
		}
	}

	public void Translate(RenderPath path, float dx, float dy)
	{
		// Moving a path through this cursor is not supported.
		throw new NotSupportedException();
	}
	#endregion

	#region IDisposable Members

	public void Dispose()
	{
	}
	#endregion
}
