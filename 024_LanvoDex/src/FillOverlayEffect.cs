/// <summary>
/// A shape effect that reports FillOverlay and keeps its blend mode and fill in one BlendModeHolder
/// built from the owner's ᜂ() value. The getters and setters read and write that holder, and the
/// one-argument constructor sets the units to Emu.
/// </summary>
internal class FillOverlayEffect : sprᷢ
{
	private BlendModeHolder blend;

	internal FillOverlayEffect(sprᴅ owner)
		: this(owner, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
	{
	}

	internal FillOverlayEffect(sprᴅ A_0, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits A_1)
		: base(A_0, A_1)
	{
		this.blend = new BlendModeHolder(A_0.ᜂ());
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType ShapeEffectType
	{
		get { return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.FillOverlay; }
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode BlendMode
	{
		get { return blend.ᜀ(); }
	}

	internal void SetBlendMode(LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode A_0)
	{
		blend.ᜀ(A_0);
	}

	internal BaseBrush Fill
	{
		get { return blend.ᜁ(); }
	}

	internal void SetFill(BaseBrush A_0)
	{
		blend.ᜀ(A_0);
	}
}
