/// <summary>
/// A unary token with code 12 and precedence 5, written as "INT", whose test passes for values of
/// zero or more.
/// </summary>
internal class NonNegativeCheck : UnaryToken {
    public override byte GetTokenCode() => 12;
    public override void AppendOperator(System.Text.StringBuilder b, ParseContext e) { b.Append("INT"); }
    public override int GetPrecedence() => 5;
    protected override bool Test(int v) => v >= 0;
}
