/*
 * Models a binary expression whose value is the left operand's result minus the right operand's,
 * both evaluated against the same collection. Its text form is the left operand, then a separator
 * string, then the right operand.
 */
using System.Linq;
using LanvoDex.Actions;

internal class ExpressionRange : BinaryExpression
{
    public ExpressionRange(ValueExpression hun_hung_explosion, ValueExpression mat_thong)
        : base(hun_hung_explosion, mat_thong)
    {
    }

    protected internal override double Evaluate(ItemCollection5 site_index)
    {
        return Left().Evaluate(site_index) - Right().Evaluate(site_index);
    }

    public override string ToString()
    {
        int CUL_LONGEX_EXTENTED_PAGE_STL_LIST_CA_WITHOUT_INLINE_TAG = 14;
        return string.Concat(Left(), PdfNamedAction.b("⬊\u200C⼎", CUL_LONGEX_EXTENTED_PAGE_STL_LIST_CA_WITHOUT_INLINE_TAG), Right());
    }
}
