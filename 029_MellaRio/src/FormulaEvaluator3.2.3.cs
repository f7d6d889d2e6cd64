/*
 * Evaluates comparison nodes of a formula tree: each of the two children is evaluated by its node
 * kind, then the pair is compared using the operator code in the node's first payload byte. When
 * either side is a jagged array, the comparison runs per element and a new jagged array is
 * returned. CompareOperands resolves errors and null (blank) operands itself and passes two
 * non-null values to ReferenceResolver.Compare. A date-offset evaluator and a condition evaluator
 * share the same child-evaluation pattern, and all use Context2's workbook for serial-date
 * conversion.
 */
using System;

internal partial class FormulaEvaluator3{
/// <summary>
/// Supplies the workbook for date-serial conversion and non-null comparisons, so it must be set
/// before CompareOperands reaches a DateTime or two non-null operands.
/// </summary>
internal EvaluationContext Context2;
private object EvaluateArrayOperands(SpreadsheetNode A_0,EvaluationContext2 A_1){
var leftNode=(SpreadsheetNode)A_0.Children()[0];
var rightNode=(SpreadsheetNode)A_0.Children()[1];
// A child of any other kind leaves its value null, and null is later treated as a blank operand.
object left=null;switch(leftNode.NodeKind()){case NodeKind3.Formula:left=EvaluateFormula(leftNode,A_1);break;case NodeKind3.Operand:left=EvaluateOperand(leftNode,A_1);break;case NodeKind3.Function:left=Dispatch(leftNode,A_1);break;}
object right=null;switch(rightNode.NodeKind()){case NodeKind3.Formula:right=EvaluateFormula(rightNode,A_1);break;case NodeKind3.Operand:right=EvaluateOperand(rightNode,A_1);break;case NodeKind3.Function:right=Dispatch(rightNode,A_1);break;}
// A left array takes priority over a right one and must be a jagged object array; every result row
// gets the first row's width.
if(left is Array){
var rows=(object[][])left;
var result=new object[rows.Length][];
var width=rows[0].Length;
for (int row=0;row<rows.Length;row++){
var cells=rows[row];
result[row]=new object[width];
if(cells!=null){
for (int col=0;col<cells.Length;col++){
result[row][col]=CompareOperands(cells[col],right,A_0.Payload()[0]);
}
}else{
// A null row is compared as blank once, and that single result is copied across the whole row
// width.
var blank=CompareOperands(null,right,A_0.Payload()[0]);
for (int col=0;col<width;col++){
result[row][col]=blank;
}
}}
return result;
}
// Only reached when left is not an array; GetValue accepts any nested Array, and each result row
// keeps its source row's length.
if(right is Array){
var rows=(Array)right;
var result=new object[rows.Length][];
for (int row=0;row<rows.Length;row++){
var cells=(Array)rows.GetValue(row);
result[row]=new object[cells.Length];
for (int col=0;col<cells.Length;col++){
result[row][col]=CompareOperands(left,cells.GetValue(col),A_0.Payload()[0]);
}}
return result;
}
// Applies to the scalar path only: with the option on, whitespace-only text becomes 0d, so "  "
// compared with 5 is evaluated as 0d against 5.
if(A_1!=null&&A_1.GetWorksheet().GetOptions().IsBlankTextZero()){
if(left is string&&((string)left).Trim()=="")left=0d;
if(right is string&&((string)right).Trim()=="")right=0d;
}
return CompareOperands(left,right,A_0.Payload()[0]);
}
private object CompareOperands(object A_0,object A_1,byte A_2){
// Errors short-circuit before any type test, and a left error wins when both sides are errors.
if(A_0 is ErrorValue3)return A_0;
if(A_1 is ErrorValue3)return A_1;
// With two blanks, codes 9, 13 and 14 give false, codes 10, 11 and 12 give true, and any other
// code gives null.
if(A_0==null){
if(A_1==null){
switch(A_2){case 9:
case 13:
case 14:
return false;
case 10:
case 11:
case 12:
return true;}
return null;
}
var rightCode=System.Type.GetTypeCode(A_1.GetType());
switch(A_2){case 9:
if(rightCode==System.TypeCode.Boolean)return (bool)A_1;
switch(rightCode){case System.TypeCode.Double:
return !((double)A_1<=0d);
case System.TypeCode.Decimal:
return true;
case System.TypeCode.DateTime:
return !(DateConverter.ToSerial((System.DateTime)A_1,Context2.GetSheet().GetWorkbook())<=0d);}
return true;
case 10:
switch(rightCode){case System.TypeCode.Double:
return (double)A_1>=0d;
case System.TypeCode.Decimal:
return true;
case System.TypeCode.DateTime:
return DateConverter.ToSerial((System.DateTime)A_1,Context2.GetSheet().GetWorkbook())>=0d;}
return true;
case 11:
if(rightCode==System.TypeCode.Boolean)return !(bool)A_1;
switch(rightCode){case System.TypeCode.Double:
return (double)A_1==0d;
case System.TypeCode.Decimal:
return false;
case System.TypeCode.DateTime:
return DateConverter.ToSerial((System.DateTime)A_1,Context2.GetSheet().GetWorkbook())==0d;
// Only codes 11 and 14 look at strings, matching a blank against the empty string.
case System.TypeCode.String:
return (string)A_1=="";}
return false;
case 12:
if(rightCode==System.TypeCode.Boolean)return !(bool)A_1;
switch(rightCode){case System.TypeCode.Double:
return (double)A_1<=0d;
case System.TypeCode.Decimal:
return false;
case System.TypeCode.DateTime:
return DateConverter.ToSerial((System.DateTime)A_1,Context2.GetSheet().GetWorkbook())<=0d;}
return false;
case 13:
switch(rightCode){case System.TypeCode.Double:
return (double)A_1<0d;
case System.TypeCode.Decimal:
return false;
case System.TypeCode.DateTime:
return DateConverter.ToSerial((System.DateTime)A_1,Context2.GetSheet().GetWorkbook())<0d;}
return false;
case 14:
if(rightCode==System.TypeCode.Boolean)return (bool)A_1;
switch(rightCode){case System.TypeCode.Double:
return (double)A_1!=0d;
case System.TypeCode.Decimal:
return true;
case System.TypeCode.DateTime:
return DateConverter.ToSerial((System.DateTime)A_1,Context2.GetSheet().GetWorkbook())!=0d;
case System.TypeCode.String:
return !((string)A_1=="");}
return true;
}
return null;
}
// Two non-null operands with a known code are passed whole to the resolver together with the
// workbook, and an unknown code gives null.
if(A_1!=null){
switch(A_2){case 9:
case 10:
case 11:
case 12:
case 13:
case 14:
return ReferenceResolver.Compare(A_0,A_1,MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("",2),Context2.GetSheet().GetWorkbook());}
return null;
}
// A blank right is weighed against zero on the left. For example, code 13 with left 2.5 gives true
// and with -1.0 gives false. Strings get no case here and take each code's default.
var leftCode=System.Type.GetTypeCode(A_0.GetType());
switch(A_2){case 9:
switch(leftCode){case System.TypeCode.Double:
return (double)A_0<0d;
case System.TypeCode.Decimal:
return false;
case System.TypeCode.DateTime:
return DateConverter.ToSerial((System.DateTime)A_0,Context2.GetSheet().GetWorkbook())<0d;}
return false;
case 10:
if(leftCode==System.TypeCode.Boolean)return !(bool)A_0;
switch(leftCode){case System.TypeCode.Double:
return (double)A_0<=0d;
case System.TypeCode.Decimal:
return false;
case System.TypeCode.DateTime:
return DateConverter.ToSerial((System.DateTime)A_0,Context2.GetSheet().GetWorkbook())<=0d;}
return false;
case 11:
if(leftCode==System.TypeCode.Boolean)return !(bool)A_0;
switch(leftCode){case System.TypeCode.Double:
return (double)A_0==0d;
case System.TypeCode.Decimal:
return false;
case System.TypeCode.DateTime:
return DateConverter.ToSerial((System.DateTime)A_0,Context2.GetSheet().GetWorkbook())==0d;}
return false;
case 12:
switch(leftCode){case System.TypeCode.Double:
return (double)A_0>=0d;
case System.TypeCode.Decimal:
return true;
case System.TypeCode.DateTime:
return DateConverter.ToSerial((System.DateTime)A_0,Context2.GetSheet().GetWorkbook())>=0d;}
return true;
case 13:
if(leftCode==System.TypeCode.Boolean)return (bool)A_0;
switch(leftCode){case System.TypeCode.Double:
return (double)A_0>0d;
case System.TypeCode.Decimal:
return true;
case System.TypeCode.DateTime:
return DateConverter.ToSerial((System.DateTime)A_0,Context2.GetSheet().GetWorkbook())>0d;}
return true;
case 14:
if(leftCode==System.TypeCode.Boolean)return (bool)A_0;
switch(leftCode){case System.TypeCode.Double:
return !((double)A_0==0d);
case System.TypeCode.Decimal:
return true;
case System.TypeCode.DateTime:
return !(DateConverter.ToSerial((System.DateTime)A_0,Context2.GetSheet().GetWorkbook())==0d);}
return true;
}
return null;
}
/// <summary>
/// Each argument is converted to a number, and any non-double result, such as an error, is returned
/// unchanged before the next step.
/// </summary>
private object EvaluateDateOffset(SpreadsheetNode A_0,EvaluationContext2 A_1){
var serial=ValueConverter.ToNumber(EvaluateArgument((SpreadsheetNode)A_0.Children()[0],A_1),Context2.GetSheet().GetWorkbook());
if(!(serial is double))return serial;
var start=DateConverter.FromSerial((double)serial,Context2.GetSheet().GetWorkbook());
var offset=ValueConverter.ToNumber(EvaluateArgument((SpreadsheetNode)A_0.Children()[1],A_1),Context2.GetSheet().GetWorkbook());
if(!(offset is double))return offset;
// The truncated offset is cast to int, so the shift is a whole count.
int count=(int)NumberConverter.Truncate(offset);
return DateBuilder.Shift(start,count);
}
private object EvaluateCondition(SpreadsheetNode A_0,EvaluationContext2 A_1){
var leftNode=(SpreadsheetNode)A_0.Children()[0];
var rightNode=(SpreadsheetNode)A_0.Children()[1];
object left=null;switch(leftNode.NodeKind()){case NodeKind3.Formula:left=EvaluateFormula(leftNode,A_1);break;case NodeKind3.Operand:left=EvaluateOperand(leftNode,A_1);break;case NodeKind3.Function:left=Dispatch(leftNode,A_1);break;}
object right=null;switch(rightNode.NodeKind()){case NodeKind3.Formula:right=EvaluateFormula(rightNode,A_1);break;case NodeKind3.Operand:right=EvaluateOperand(rightNode,A_1);break;case NodeKind3.Function:right=Dispatch(rightNode,A_1);break;}
if(left!=null){
if(right!=null){
// Array formulas and payload code 97 use the recursive element-wise operator, and everything else
// uses the scalar one.
if(A_1.IsArrayFormula()||A_0.Payload()[0]==97)return ArrayOperations.ApplyRecursive(Context2,left,right);
return BinaryOperators.Apply(Context2,left,right);
}
// When only one side is null, an error on the other side is propagated and otherwise the result is
// false. Two nulls give true.
if(left is ErrorValue3)return left;
return false;
}
if(right!=null){
if(right is ErrorValue3)return right;
return false;
}
return true;
}
}
