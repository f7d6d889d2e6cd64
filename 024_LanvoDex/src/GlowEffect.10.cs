/*
 * Describes a glow shape effect that always reports itself as solid and as the Glow effect type,
 * and holds a fill style and glow radius through plain accessors. Tick-set transforms go to a
 * static renderer method, which receives this instance.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class GlowEffect : sprᮢ
{
	private ColorEffectBase fillStyle;

	private double glowRadius;

	/// <summary>
	/// With no units given, the effect is built in EMU units.
	/// </summary>
	internal GlowEffect(EffectOptions options) : this(options, PsUnits.Emu)
	{
	}

	internal GlowEffect(EffectOptions options, PsUnits units) : base(options, units)
	{
	}

	public override AxisTickSet Transform(AxisTickSet ticks)
	{
		return EffectRenderer.ᜀ(ticks, this, this.how);
	}

	public override bool IsSolid
	{
		get
		{
			return true;
		}
	}

	public override DmlShapeEffectType EffectType
	{
		get
		{
			return DmlShapeEffectType.Glow;
		}
	}

	internal ColorEffectBase FillStyle
	{
		get
		{
			return this.fillStyle;
		}
		set
		{
			this.fillStyle = value;
		}
	}

	internal double GlowRadius
	{
		get
		{
			return this.glowRadius;
		}
		set
		{
			this.glowRadius = value;
		}
	}
}
