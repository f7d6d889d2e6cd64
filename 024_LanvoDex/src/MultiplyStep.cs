/// <summary>
/// Multiplies the pair's scale by the operand's value via a PairAccessor and returns a new Pair
/// keeping the original key.
/// </summary>
internal class MultiplyStep : Step {
    public override Pair Apply(Pair A_0) {
        PairAccessor a = new PairAccessor(A_0);
        a.SetScale(a.GetScale() * GetOperand().GetValue());
        return new Pair(A_0.GetKey(), a.ToValue());
    }
    protected override Step CreateNew() {
        return new MultiplyStep();
    }
    public MultiplyStep()
    {
    }
}
