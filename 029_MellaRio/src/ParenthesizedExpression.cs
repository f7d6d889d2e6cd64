/*
 * A parenthesized node in an expression tree. Value kind, simplification and area conversion all
 * pass to the right operand, or fall back to a plain value, null or an empty result when it is
 * absent. When rendered, the left operand and then the right operand are written between
 * parentheses.
 */
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class ParenthesizedExpression : ExpressionBase
{
public override byte GetTokenCode()
{
return 21;
}
public bool IsSimple()
{
return(true);
}
public override void AppendOperator(StringBuilder builder, ParseContext context)
{
int key = 9;
builder.Append(CellsColor.Truncate("", 
key));
return;
}
public override int GetPrecedence()
{
return(0);
}
public override ValueKind2 GetValueKind(ParseContext context)
{
Operand inner = GetRight();
if (inner != null)
{
return(inner.GetValueKind(context));
}
return ValueKind2.Value;
}
protected override Operand Compute(ParseContext context)
{
Operand inner = GetRight();
if (inner != null)
{
return inner.Simplify(context);
}
return null;
}
public override AreaTag ToArea(ParseContext context, ValueKind2 kind)
{
Operand inner = GetRight();
if (inner != null)
{
return(inner.ToArea(context, kind));
}
return new EmptyResult(null);
}
public override void AppendTo(StringBuilder builder, ParseContext context)
{
// Each operand is written only if present, so a node with neither renders as "()".
builder.Append('(');
Operand nullable = GetLeft();
if (nullable != null)
{
nullable.AppendTo(builder, context);
}
nullable = GetRight();
if (nullable != null)
{
nullable.AppendTo(builder, context);
}
builder.Append(')');
}
}
