/*
 * Applies a duotone effect built from two stored color schemes. For images and paths, it first
 * passes the same input to a new EffectOrderRenderer. It then applies a color matrix that
 * ToneCurveFactory builds from the modifier, the host context and both colors. Solid brushes are
 * recolored by transforming their color through that same matrix.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class DuotoneEffectPainter : EffectRenderer, IEffectSink
{
	private IColorScheme firstColor;

	private IColorScheme secondColor;

	public IColorScheme FirstColor()
	{
		return firstColor;
	}

	public void FirstColor(IColorScheme A_0)
	{
		firstColor = A_0;
	}

	public IColorScheme SecondColor()
	{
		return secondColor;
	}

	public void SecondColor(IColorScheme A_0)
	{
		secondColor = A_0;
	}

	public DuotoneEffectPainter(IThemeResolver A_0) : base(A_0)
	{
	}

	public override void AttachEffect(PngImage A_0, LanvoDex.General.Paper.Base.FileFormat A_1, ColorModifier A_2)
	{
		// A new sink is made on each call, so no effect state carries over between images.
		IEffectSink effectSink = new EffectOrderRenderer(hostContext);
		effectSink.Export(A_0, A_1, A_2);
		// The matrix is built again from the two current colors each time, so color changes take
		// effect on the next call.
		A_0.Overlay().ApplyColorMatrix(CreateColorMatrix(A_2));
	}

	public override void RenderEffect(PathGeometry2 A_0, ColorModifier A_1)
	{
		IEffectSink effectSink = new EffectOrderRenderer(hostContext);
		effectSink.ApplyEffects(A_0, A_1);
		base.ApplyEffects(A_0, A_1);
	}

	DmlEffectOrder IEffectSink.EffectOrder()
	{
		return DmlEffectOrder.Duotone;
	}

	protected override SolidPaintBrush ApplyEffects(SolidPaintBrush A_0, ColorModifier A_1)
	{
		return new SolidPaintBrush(ColorMatrix3.TransformColor(A_0.Pattern(), CreateColorMatrix(A_1)));
	}

	private ColorMatrix3 CreateColorMatrix(ColorModifier A_0)
	{
		return ToneCurveFactory.CreateColorTransform(A_0, hostContext, FirstColor(), SecondColor());
	}
}
