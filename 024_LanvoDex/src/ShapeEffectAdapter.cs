/*
 * Wraps an ape source as a fill-overlay shape effect, in PsUnits.Emu unless other units are given.
 * It builds its sprᾐ data from source.ᜂ(), and BlendMode and EffectSettings read and write through
 * that object.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal partial class ShapeEffectAdapter : sprᮤ
{
	internal ShapeEffectAdapter(ape source) : this(source, PsUnits.Emu)
	{
	}

	internal ShapeEffectAdapter(ape source, PsUnits units) : base(source, units)
	{
		this.effectData = new sprᾐ(source.ᜂ());
	}

	public override DmlShapeEffectType EffectType
	{
		get
		{
			return DmlShapeEffectType.FillOverlay;
		}
	}

	internal DmlEffectBlendMode BlendMode
	{
		get
		{
			return this.effectData.ᜀ();
		}
		set
		{
			this.effectData.ᜀ(value);
		}
	}

	internal ef EffectSettings
	{
		get
		{
			return this.effectData.ᜁ();
		}
		set
		{
			this.effectData.ᜀ(value);
		}
	}
}
