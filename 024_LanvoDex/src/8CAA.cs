/// <summary>
/// Exposes a fill-overlay shape effect whose BlendMode and Effect both read and write one blend
/// object built from the first constructor argument's ᜂ() value. The one-argument constructor
/// defaults the units to Emu. Below it, a colour filter keeps three components of each colour and
/// recomputes the third from a scaled value.
/// </summary>
internal class FillOverlayEffect : sprᷞ {

    internal FillOverlayEffect(sprᴂ A_0) : this(A_0, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu) { }

    internal FillOverlayEffect(sprᴂ A_0, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits A_1) : base(A_0, A_1) {
        // Built once per instance, so setting BlendMode or Effect changes the same object.
        blendEffect = new ate(A_0.ᜂ());
    }      
    
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType DmlType { 
        get { 
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.FillOverlay; 
        }
    }
    
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode BlendMode { 
        get { 
            return blendEffect.ᜀ();
        }
        set {
            blendEffect.ᜀ(value);
        }
    }
    
    internal ev Effect { 
        get { 
            return blendEffect.ᜁ(); 
        }
        set {
            this.blendEffect.ᜀ(value);
        }
    }    

    private ate blendEffect;
}

internal class ConstantChannelFilter : ColorFilter {

    public override ArgbColor Transform(ArgbColor A_0) {
        // Components ᜁ, ᜃ and ᜄ pass through; the third argument becomes ColorMath.ᜂ of 255 times
        // this.ᜂ().ᜀ(), so 0.5 gives 127.5 before that call.
        return new ArgbColor(A_0.ᜁ(), A_0.ᜃ(), ColorMath.ᜂ(255d * this.ᜂ().ᜀ()), A_0.ᜄ());
    }    

    protected override ColorFilter Clone() { 
        return new ConstantChannelFilter();
    }
}
