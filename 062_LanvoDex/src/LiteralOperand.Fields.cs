// The other half of the 015 calculator literal LiteralOperand (015 CssExpressionContext.cs, held by no folder): the fields its
// constructor sets and its ProcessStack pushes (the 062 copy, LiteralOperand.cs, declares the same three).
internal partial class LiteralOperand
{
    private bool isBoolean;

    private bool booleanValue;

    private double numericValue;
}
