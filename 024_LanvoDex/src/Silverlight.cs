/// <summary>
/// Per-pixel color effects: one inverts red, green and blue while keeping alpha, the other sets
/// alpha from a parameter; each can create a fresh instance of itself.
/// </summary>
internal class InvertEffect : ColorTransformBase {
    public override ArgbColor Apply(ArgbColor A_0) {
        return new ArgbColor(A_0.GetAlpha(), 255 - A_0.GetRed(), 255 - A_0.GetGreen(), 255 - A_0.GetBlue());
    }

    public override ColorTransform CreateCopy() {
        return new InvertEffect();
    }
}

internal class OpacityEffect : ColorProcessorBase {
    public override ArgbColor Apply(ArgbColor A_0) {
        // The parameter is scaled by 255 and rounded, so 0.5 gives ColorMath.Round(127.5), and the
        // input color is passed alongside it.
        return new ArgbColor(ColorMath.Round(255d * GetParameter().GetValue()), A_0);
    }

    protected override ColorProcessorBase CreateCopy() {
        return new OpacityEffect();
    }
}
