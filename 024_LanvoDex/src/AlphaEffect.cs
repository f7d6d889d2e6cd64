/*
 * Effect that carries an opacity ScaleValue, zero until replaced through the Opacity property.
 */
using LanvoDex.General.Paper.Base;

internal class AlphaEffect : EffectProcessorBase {
    private ScaleValue opacity = new ScaleValue(0d);

    public AlphaEffect(ParentContext context) : base(context) {
    }

    public ScaleValue Opacity {
        get { return opacity; }
        set { opacity = value; }
    }
}
