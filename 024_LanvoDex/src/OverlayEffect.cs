/// <summary>
/// Fill-overlay shape effect whose blend mode and fill live in an EffectProperties object built
/// from the context's owner. The BlendMode and Fill properties only forward to that object.
/// </summary>
internal class OverlayEffect : ShapeImageRenderer, IShapeEffect
{
	private EffectProperties properties;

	/// <summary>
	/// Uses Emu as the unit when none is given.
	/// </summary>
	internal OverlayEffect(ActionContext A_0
		) : this(A_0
		, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu
		)
	{
	}

	internal OverlayEffect(ActionContext A_0
                            , LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits A_1
                           ) : base(A_0
                                    , A_1
                                   )
	{
		// Created here so that BlendMode and Fill have a backing store from construction on.
		this.properties = new EffectProperties(A_0.GetOwner());
	}

	public override
                LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType
	                                                   EffectType
	{
		get
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects
                        .DmlShapeEffectType.FillOverlay;
		}
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode 
	                                                      BlendMode
	{
		get
		{
			return this.properties.GetBlendMode();
		}
		set
		{
			this.properties.SetBlendMode(value);
		}
	}

	internal AxisDefinition Fill
	{
		get
		{
			return this.properties.GetFill();
		}
		set
		{
			this.properties.SetFill(value);
		}
	}
}
