internal class PositiveCheck : UnaryToken {
    public override byte GetId() => 13;
    public override void AppendTo(System.Text.StringBuilder b, ParseContext e) { b.Append("ROW"); }
    public override int GetPrecedence() => 5;
    protected override bool Test(int v) => v > 0;
}
