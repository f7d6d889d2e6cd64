using System.Collections.Generic;
namespace LanvoDex{internal class DivideOperator:StackOperation,IArithmeticOperation{public override void Evaluate(Stack<object>stack){double divisor=ToDouble(stack.Pop());double dividend=ToDouble(stack.Pop());stack.Push(dividend/divisor);}public DivideOperator(){}}}
