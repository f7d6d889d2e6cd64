internal partial class GlowEffect : ShapeEffect
{
	private Brush color;

	private double radius;

	/// <summary>
	/// Uses Emu units by chaining to the two-argument constructor.
	/// </summary>
	internal GlowEffect(EffectSettings settings)
		: this(settings, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
	{
	}

	internal GlowEffect(EffectSettings settings, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units)
		: base(settings, units)
	{
	}

	/// <summary>
	/// Passes the element, this effect and options to EffectApplier and returns its result.
	/// </summary>
	public override ChartElement ApplyEffect(ChartElement element)
	{
		return EffectApplier.Apply(element, this, options);
	}

	/// <summary>
	/// Returns true whatever the color and radius hold.
	/// </summary>
	public override bool IsActive()
	{
		return true;
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Glow;
	}

	internal Brush Color()
	{
		return color;
	}

	internal void Color(Brush value)
	{
		color = value;
	}

	internal double Radius()
	{
		return radius;
	}

	/// <summary>
	/// The value is stored exactly as given, with no unit conversion here.
	/// </summary>
	internal void Radius(double value)
	{
		radius = value;
	}
}
