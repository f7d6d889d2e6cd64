/// <summary>
/// A unary token with code 13 and precedence 5, written as "ROW", whose test passes only for
/// positive values.
/// </summary>
internal class PositiveCheck : UnaryToken {
    public override byte GetTokenCode() => 13;
    public override void AppendOperator(System.Text.StringBuilder b, ParseContext e) { b.Append("ROW"); }
    public override int GetPrecedence() => 5;
    protected override bool Test(int v) => v > 0;
}
