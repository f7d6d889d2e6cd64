/// <summary>
/// Applies a stored rotation angle to gradient stops by rebuilding each stop from a Rotator's
/// output, and Clone copies just that angle into a new instance.
/// </summary>
internal class RotateEffect : EffectBase, IEffect
{
    public Angle Rotation
    {
        get
        {
            return ifj;
        }
        set
        {
            ifj = value;
        }
    }

    public override GradientStop Rotate(GradientStop stop)
    {
        Rotator rotator = new Rotator(stop);
        // Dividing by 360 passes a fraction of a full turn, so akzy() returning 90 gives 0.25.
        rotator.agko(Rotation.akzy() / 360.0);
        return new GradientStop(stop.yqx(), rotator.agkq());
    }

    public override IEffect Clone()
    {
        RotateEffect effect = new RotateEffect();
        effect.Rotation = Rotation;
        return effect;
    }
}
