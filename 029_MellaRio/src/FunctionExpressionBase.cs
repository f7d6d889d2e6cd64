// Class held by no folder: the base of the function calls of the operand formula tree (ItemListExpression),
// written from it: a function is computed by its own Compute and simplifies to what that gives.
internal abstract class FunctionExpressionBase : Operand
{
    protected abstract Operand Compute(ParseContext context);

    public override Operand Simplify(ParseContext context)
    {
        return Compute(context);
    }
}
