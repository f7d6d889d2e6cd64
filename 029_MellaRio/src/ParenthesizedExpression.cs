using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class ParenthesizedExpression : ExpressionBase
{
public override byte CategoryId
{
get
{
return 21;
}
}
public bool IsSimple()
{
return(true);
}
public override void ToString(StringBuilder builder, ParseContext context)
{
int key = 9;
builder.Append(CellsColor.Truncate("", 
key));
return;
}
public override int OperandSpace
{
get
{
return(0);
}
}
public override ValueKind2 ResolveKind(ParseContext context)
{
Operand inner = GetInner();
if (inner != null)
{
return(inner.ResolveKind(context));
}
return ValueKind2.Value;
}
protected override Operand GetCalcResultInner(ParseContext context)
{
Operand inner = GetInner();
if (inner != null)
{
return inner.GetCalcResult(context);
}
return null;
}
public override AreaTag GetResultForFormula(ParseContext context, ValueKind2 kind)
{
Operand inner = GetInner();
if (inner != null)
{
return(inner.GetResultForFormula(context, kind));
}
return new EmptyResult((Operand)null);
}
public override void AppendParenthesized(StringBuilder builder, ParseContext context)
{
builder.Append('(');
Operand nullable = GetOuter();
if (nullable != null)
{
nullable.AppendTo(builder, context);
}
nullable = GetInner();
if (nullable != null)
{
nullable.AppendTo(builder, context);
}
builder.Append(')');
}
}
