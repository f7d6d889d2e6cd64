internal class ZeroCheck : UnaryToken {
    public override byte GetId() => 11;
    public override void AppendTo(System.Text.StringBuilder b, ParseContext e) { b.Append("FALSE"); }
    public override int GetPrecedence() => 5;
    protected override bool Test(int v) => v == 0;
}
