/// <summary>
/// A unary token with code 14 and precedence 5, written as "COLUMN", whose test passes for any
/// nonzero value.
/// </summary>
internal class NonZeroCheck : UnaryToken {
    public override byte GetTokenCode() => 14;
    public override void AppendOperator(System.Text.StringBuilder b, ParseContext e) { b.Append("COLUMN"); }
    public override int GetPrecedence() => 5;
    protected override bool Test(int v) => v != 0;
}
