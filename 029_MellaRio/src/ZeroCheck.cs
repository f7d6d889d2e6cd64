/// <summary>
/// A unary token with code 11 and precedence 5, written as "FALSE", whose test passes only for
/// zero.
/// </summary>
internal class ZeroCheck : UnaryToken {
    public override byte GetTokenCode() => 11;
    public override void AppendOperator(System.Text.StringBuilder b, ParseContext e) { b.Append("FALSE"); }
    public override int GetPrecedence() => 5;
    protected override bool Test(int v) => v == 0;
}
