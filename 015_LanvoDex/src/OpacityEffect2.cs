/// <summary>
/// Builds each output Color2 from the input color and a random 0-to-255-scale value.
/// </summary>
internal class OpacityEffect2 : Effect
{
    public override Color2 Apply(Color2 Next)
    {

        return new Color2(AngleMath.ToInt((double)255 * GetRandom().NextDouble()), Next);
    }
    protected override Effect Clone()
    {

        // With no fields to copy, a fresh instance is a full clone.
        return  new OpacityEffect2();
    }
}
