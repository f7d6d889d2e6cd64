/// <summary>
/// Adds the operand's value to the pair's offset via a PairAccessor, returning a new Pair with the
/// same key.
/// </summary>
internal class AddStep : Step {
    public override Pair Apply(Pair A_0) {
        PairAccessor a = new PairAccessor(A_0);
        a.SetOffset(a.GetOffset() + GetOperand().GetValue());
        return new Pair(A_0.GetKey(), a.ToValue());
    }
    protected override Step CreateNew() {
        return new AddStep();
    }
    public AddStep()
    {
    }
}
