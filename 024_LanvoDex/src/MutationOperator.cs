/// <summary>
/// Mutates a value by adding a random offset, and clones into a fresh operator with no copied
/// state.
/// </summary>
internal class MutationOperator : Operator
{
    public override Bounds Mutate(Bounds bounds)
    {
        // The offset is 255 times a random fraction in [0,1), rounded, then added to the current
        // value.
        return new Bounds((double)MathUtil.Round(255.0 * GetRandom().NextDouble()) + bounds.GetValue(), bounds);
    }
    protected override Operator Clone()
    {
        return new MutationOperator();
    }
}
