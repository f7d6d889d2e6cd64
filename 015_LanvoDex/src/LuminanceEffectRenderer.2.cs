/*
 * Builds a color matrix from a vertical and a horizontal scale. During export it adds that matrix
 * to the exporter metadata, and during a brush transform it applies the matrix to the brush color.
 * The matrix is rebuilt from the current scales on every call.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class LuminanceEffectRenderer
	:
	ContainerBase, IEffectSource
	{
	private Measurement horizontalScale = new Measurement();
	private Measurement verticalScale = new Measurement();
	public LuminanceEffectRenderer(ParentContext2 context)
		: base(context)
		{
		}

	public Measurement HorizontalScale
		{
		get
			{
			return this.horizontalScale;
			}
		set
			{
			this.horizontalScale = value;
			}
		}

	public Measurement VerticalScale
		{
		get
			{
			return this.verticalScale;
			}
		set
			{
			this.verticalScale = value;
			}
		}

	public override void Render(ImageExporter exporter, FileFormat format, IChainable chain)
		{
		exporter.Metadata.almi(this.GetMatrix());
		}

	DmlEffectOrder IEffectSource.Order
		{
		get
			{
			return DmlEffectOrder.LuminanceEffect;
			}
		}

	protected override ColorBrush Transform(ColorBrush brush, IChainable chain)
		{
		return new ColorBrush(ColorMatrix2.TransformColor(brush.xss(), this.GetMatrix()));
		}

	private ColorMatrix2 GetMatrix()
		{
		// Each scale value v is mapped to (v + 1) / 2, so -1 gives 0, 0 gives 0.5 and 1 gives 1.
		// The vertical value is passed first.
		float vertical = ((float)this.VerticalScale.aezq() + 1f) / 2f;
		float horizontal = ((float)this.HorizontalScale.aezq() + 1f) / 2f;
		return ColorMatrices.CreateEffectMatrix(vertical, horizontal);
		}
	}
