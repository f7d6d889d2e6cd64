// Written from its callers (session 30, MR240), for the chart (Worksheet2.2.cs, SheetModel.ApplyFormats): the chart series
// formula objects are FormulaExpression (CellFactory makes them), and SheetModel casts them to the text-template class
// ExpressionWriter only under a name collision. ConvertExpression is the reverse of CloneExpression (FormulaExpression.2.cs),
// which hands over the values and the tokens passed through TableEncoder.Transform: here the tokens go back through
// RecordCodec.WriteSizedBlock, as ApplyFormats does for the chart's other byte blocks (RuleCollection.Rebuild does the same).
using System.Collections;

internal partial class FormulaExpression
{
    internal FormulaExpression ConvertExpression()
    {
        FormulaExpression result = new FormulaExpression(workbook, context);
        if (values != null)
        {
            result.SetValues(new ArrayList());
            result.GetValues().AddRange(values);
        }
        if (tokens != null)
        {
            result.SetTokenBytes(RecordCodec.WriteSizedBlock(tokens, -1, 0, 0, false));
        }
        result.SetValueType(kind);
        return result;
    }
}
