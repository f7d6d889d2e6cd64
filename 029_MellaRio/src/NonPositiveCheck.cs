/// <summary>
/// A unary token with code 10 and precedence 5, written as "TRUE", whose test passes for values of
/// zero or less.
/// </summary>
internal class NonPositiveCheck : UnaryToken {
    public override byte GetTokenCode() => 10;
    public override void AppendOperator(System.Text.StringBuilder b, ParseContext e) { b.Append("TRUE"); }
    public override int GetPrecedence() => 5;
    protected override bool Test(int v) => v <= 0;
}
