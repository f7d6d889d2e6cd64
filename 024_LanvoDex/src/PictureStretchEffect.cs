/*
 * Stretch fill that sets the texture brush to clamp, then maps the brush onto a target rectangle.
 * Source computes that target from the context's bounds after they are converted from EMU to
 * points.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PictureStretchEffect : FillBase
{
	private PathFillInfo source;

	[System.Runtime.CompilerServices.SpecialName]
	public PathFillInfo Source()
	{
		if (source == null)
		{
			source = new PathFillInfo();
		}
		return source;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Source(PathFillInfo value)
	{
		source = value;
	}

	public FillBase Clone()
	{
		PictureStretchEffect effect = new PictureStretchEffect();
		// Source() creates a default PathFillInfo if none is set, so the clone always receives an
		// ork() copy.
		effect.Source(Source().ork());
		return effect;
	}

	public void Apply(TextureBrush2 brush, StyleContext context, ImageFrame frame)
	{
		brush.rwd(WrapMode.Clamp);
		RectangleF bounds = UnitConverter.RectangleEmuToPoints(context.alad());
		RectangleF target = Source().ori(bounds);
		// For a zero-width or zero-height target, the brush keeps its transform unchanged, though
		// its wrap mode is already Clamp.
		if (target.Width == 0f || target.Height == 0f)
		{
			return;
		}
		TransformMatrix2 matrix = TransformMatrix2.alhe(brush.rwk(), target);
		brush.rwc().alhe(matrix, MatrixOrder.Append);
	}
}
