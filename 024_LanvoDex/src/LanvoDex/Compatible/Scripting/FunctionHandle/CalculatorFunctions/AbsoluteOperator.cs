namespace LanvoDex.Compatible.Scripting.FunctionHandle.CalculatorFunctions
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Implementation for the 'abs' Calculator Operator
  /// </summary>
  internal class AbsoluteOperator : StackInstruction, IStackEvaluator
  {
    /// <summary>
    /// Execute the OpCode against the given data
    /// </summary>
    /// <param name="stack"></param>
    public override void Apply(Stack<object> stack)
    {
      // Pushes a double whatever the popped type, so -3.5 becomes 3.5 and -4 becomes 4.0. An empty
      // stack throws.
      stack.Push(Math.Abs(ToDouble(stack.Pop())));
    }

  }
}
