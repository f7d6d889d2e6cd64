/// <summary>
/// Adds the increment's value to a quantity's value via an Accumulator, returning a new Quantity
/// under the input's key.
/// </summary>
internal class Step : StepBase
{
    public override Quantity Combine(Quantity A_0)
    {
        Accumulator a = new Accumulator(A_0);
        a.SetValue(a.GetValue() + GetIncrement().GetValue());
        return new Quantity(A_0.GetKey(), a.GetResult());
    }

    protected override StepBase Create()
    {
        return new Step();
    }
}
