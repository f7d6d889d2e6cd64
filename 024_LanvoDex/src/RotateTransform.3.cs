internal partial class RotateTransform : CssNodeBase, IClonableNode
{
    public override ArgbColor Apply(ArgbColor A_0)
    {
        Accumulator asHs = new Accumulator(A_0);
        // The rotation value is divided by 360 and added to the accumulator's ajfk component, so a
        // rotation of 90 adds 0.25; the result keeps the original color's aavi component.
        asHs.ajfk(asHs.ajfk() + Rotation().aojr() / 360.0);
        return new ArgbColor(A_0.aavi(), asHs.ajfm());
    }

    public override IClonableNode Clone()
    {
        RotateTransform asHueChroma = new RotateTransform();
        asHueChroma.SetRotation(Rotation());
        return asHueChroma;
    }

    public RotateTransform()
    {
        // Starts with a fresh RotationTransform so Rotation() is not null before any SetRotation
        // call.
        rotation = new RotationTransform();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public RotationTransform Rotation()
    {
        return rotation;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetRotation(RotationTransform A_0)
    {
        rotation = A_0;
    }
}
