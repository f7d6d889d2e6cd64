/*
 * Fill-overlay shape effect that keeps its blend mode and effect node in a wrapped sprᾑ. The sprᾑ
 * is built from the shape properties, and every accessor here reads from it or writes to it.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal partial class EffectRenderer : sprᮦ
{
	/// <summary>
	/// When no units are given, they default to EMU.
	/// </summary>
	internal EffectRenderer(ShapeProperties properties) : this(properties, PsUnits.Emu)
	{
	}

	internal EffectRenderer(ShapeProperties properties, PsUnits units) : base(properties, units)
	{
		// The sprᾑ built from properties.ᜂ() holds all the state, so the getters and setters below
		// only forward to it.
		this.effectRenderer = new sprᾑ(properties.ᜂ());
	}

	public override DmlShapeEffectType ShapeEffectType()
	{
		return DmlShapeEffectType.FillOverlay;
	}

	internal DmlEffectBlendMode BlendMode()
	{
		return this.effectRenderer.ᜀ();
	}

	internal void SetBlendMode(DmlEffectBlendMode blendMode)
	{
		this.effectRenderer.ᜀ(blendMode);
	}

	internal Node Effects()
	{
		return this.effectRenderer.ᜁ();
	}

	internal void SetEffects(Node effects)
	{
		this.effectRenderer.ᜀ(effects);
	}
}
