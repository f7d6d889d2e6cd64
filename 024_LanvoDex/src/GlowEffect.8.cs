/*
 * Describes a glow shape effect that carries a geometry and a radius, reports itself as always
 * active, and hands rendering of a part to EffectFactory.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class GlowEffect : sprᮥ
{
	/// <summary>
	/// Without explicit units, the effect is measured in PsUnits.Emu.
	/// </summary>
	internal GlowEffect(DrawingContext context) : this(context, PsUnits.Emu)
	{
	}

	internal GlowEffect(DrawingContext context, PsUnits units) : base(context, units)
	{
	}

	public override AxisPart Render(AxisPart part)
	{
		// Rendering passes this effect and hmp to EffectFactory along with the part.
		return EffectFactory.ᜀ(part, this, hmp);
	}

	public override bool IsActive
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

	internal ShapeModel Geometry
	{
		get
		{
			return this.geometry;
		}
		set
		{
			this.geometry = value;
		}
	}

	internal double Radius
	{
		get
		{
			return this.radius;
		}
		set
		{
			this.radius = value;
		}
	}

	private ShapeModel geometry = null;

	private double radius = 0.0;
}
