/*
 * Applies a grayscale effect built from the luminance matrix in two ways. Render hands the matrix
 * to the exporter's metadata, and ApplyGrayScale multiplies a brush's matrix by it to make a new
 * brush. The Order property reports the GrayScaleEffect slot.
 */
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;

internal class GrayScaleEffect2 : ContainerBase, IEffectSource
{
	public GrayScaleEffect2(ParentContext2 parent)
		: base(parent)
	{
	}

	public override void Render(ImageExporter exporter, FileFormat format, IChainable chain)
	{
		exporter.Metadata.almi(CreateGrayScaleMatrix());
	}

	LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder IEffectSource.Order
	{
		get
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder.GrayScaleEffect;
		}
	}

	protected override ColorBrush ApplyGrayScale(ColorBrush brush, IChainable chain)
	{
		return new ColorBrush(ColorMatrix2.Multiply(brush.xss(), CreateGrayScaleMatrix()));
	}

	private static ColorMatrix2 CreateGrayScaleMatrix()
	{
		// Every call fetches the matrix again; nothing is cached here.
		return ColorMatrices.GetLuminanceMatrix();
	}
}
