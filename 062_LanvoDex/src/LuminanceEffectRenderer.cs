/*
 * Adjusts brightness and contrast through one colour matrix built from the Brightness and Contrast
 * values. Apply runs the matrix over the whole exported image and ApplyEffect over a single brush
 * colour, and each call builds a new matrix from the current values.
 */
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class LuminanceEffectRenderer : EffectRendererBase, IEffectRenderer
{
	private ScaledValue brightness = new ScaledValue();

	private ScaledValue contrast = new ScaledValue();

	public LuminanceEffectRenderer(Theme theme)
		: base(theme)
	{
	}

	public ScaledValue Brightness
	{
		get
		{
			return brightness;
		}
		set
		{
			brightness = value;
		}
	}

	public ScaledValue Contrast
	{
		get
		{
			return contrast;
		}
		set
		{
			contrast = value;
		}
	}

	DmlEffectOrder IEffectRenderer.Order
	{
		get
		{
			return DmlEffectOrder.LuminanceEffect;
		}
	}

	public override void Apply(ImageExporter exporter, FileFormat format, RenderState state)
	{
		exporter.Image.ApplyColorMatrix(CreateMatrix());
	}

	protected override SolidBrush2 ApplyEffect(SolidBrush2 brush, RenderState state)
	{
		return new SolidBrush2(ColorTransformMatrix.Transform(brush.CreateDefault(), CreateMatrix()));
	}

	private ColorTransformMatrix CreateMatrix()
	{
		// Each value v becomes (v + 1) / 2, so -1 gives 0, 0 gives 0.5 and 1 gives 1.
		float contrastFactor = ((float)Contrast.Value + 1f) / 2f;
		float brightnessFactor = ((float)Brightness.Value + 1f) / 2f;
		return ColorMatrices.CreateToneMatrix(contrastFactor, brightnessFactor);
	}
}
