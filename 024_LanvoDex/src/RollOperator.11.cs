/// <summary>
/// Performs a stack roll. It pops a shift from the top and an element count below it, then rotates
/// that many of the remaining top elements by the shift. With a b c on the stack (c on top), count
/// 3 and shift 1 leave c a b, and shift -1 leaves b c a.
/// </summary>
internal class RollOperator : InstructionBase, IStackInstruction{
public override void Execute(System.Collections.Generic.Stack<object> stack){
object obj = stack.Pop();
object obj2 = stack.Pop();
int num;
int num2;
if (obj2 is int)
{
num = (int)obj2;
}
else
{
num = (int)(double)obj2;
}
num2 = obj is int ? (int)obj : (int)(double)obj;
int num4 = stack.Count;
if (num < 0 || num4 < num)
{
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",9));
}
object[] array = new object[num];
for (int num5 = num - 1; num5 >= 0; num5--)
{
array[num5] = stack.Pop();
}
if (num > 0)
{
// Whole turns are dropped, so a shift of 4 with a count of 3 moves the elements one place.
num2 %= num;
}
else
{
num2 = 0;
}
if (num2 < 0)
{
int num3 = System.Math.Abs(num2);
for (int step = 0; step < num3; step++)
{
object first = array[0];
for (int j = 0; j < num - 1; j++)
{
array[j] = array[j + 1];
}
array[num - 1] = first;
}
}
else
{
for (int step = 0; step < num2; step++)
{
object last = array[num - 1];
for (int j = num - 1; j >= 1; j--)
{
array[j] = array[j - 1];
}
array[0] = last;
}
}
for (int k = 0; k < array.Length; k++)
{
object objectTmp = array[k];
stack.Push(objectTmp);
}
}
public RollOperator(){}
}
