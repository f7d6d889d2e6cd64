/// <summary>
/// Holds one color fill effect for a shape style, and creates a default spr᳷ fill on first read so
/// ShapeFill never returns null. Evaluation, reader creation, merging and cloning all go through
/// that fill.
/// </summary>
internal class ShapeStyleHolder : EffectStyle, IEffectHolder
{
	private ColorEffectBase fill;

	public ShapeStyleHolder()
	{
	}

	public ShapeStyleHolder(ColorEffectBase fill)
	{
		this.fill = fill;
	}

	public ColorEffectBase ShapeFill
	{
		get
		{
			if (this.fill == null)
			{
				this.fill = new spr᳷();
			}
			return this.fill;
		}
		set
		{
			this.fill = value;
		}
	}

	public override EffectReader CreateReader(EffectSource source)
	{
		ArgbColor color = this.Evaluate(source);
		return new EffectReaderImpl(color);
	}

	public override void Merge(ColorEffectBase other)
	{
		// Going through ShapeFill means merging into a holder with no fill first creates the
		// default fill.
		this.ShapeFill.__ne22aa5195d3e052c35b9387e(other);
	}

	public override EffectStyle Clone()
	{
		ShapeStyleHolder result = new ShapeStyleHolder();
		result.ShapeFill = this.ShapeFill.__nb90eea43b1018d208bd0d121();
		return result;
	}

	public override ArgbColor Evaluate(EffectSource source)
	{
		return this.ShapeFill.ᜀ(source.ᜈ(), source.ᜇ());
	}
}
