/// <summary>
/// Shifts a quantity's stored number by half, wrapping past 1.0, and can create fresh copies of
/// itself.
/// </summary>
internal class RoundingTransform : FactoryBase, IInstanceFactory
{
    public override Quantity __n4e07408562bedb8b60ce05c1(Quantity value)
    {
        NumericState state = new NumericState(value);
        double num = state.agml() + 0.5;
        // For example, 0.7 becomes 1.2, then 0.2; 0.5 becomes exactly 1.0, which is kept.
        if (num > 1.0)
        {
            num -= 1.0;
        }
        state.agml(num);
        return state.agmn();
    }

    public override IInstanceFactory __n4e07408562bedb8b60ce05c1()
    {
        return new RoundingTransform();
    }
}
