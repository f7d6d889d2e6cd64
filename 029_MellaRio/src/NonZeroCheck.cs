internal class NonZeroCheck : UnaryToken {
    public override byte GetId() => 14;
    public override void AppendTo(System.Text.StringBuilder b, ParseContext e) { b.Append("COLUMN"); }
    public override int GetPrecedence() => 5;
    protected override bool Test(int v) => v != 0;
}
