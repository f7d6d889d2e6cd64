namespace LanvoDex.Compatible.Scripting.FunctionHandle.CalculatorFunctions
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Implementation for the 'ceiling' Calculator Operator
  /// </summary>
  internal class CeilingOperator : StackInstruction, IStackEvaluator
  {
    /// <summary>
    /// Execute the OpCode against the given data
    /// </summary>
    /// <param name="stack"></param>
    public override void Apply(Stack<object> stack)
    {
      // Ceiling rounds toward positive infinity, so -2.5 becomes -2 and 2.1 becomes 3. The result
      // is pushed as a double. An empty stack throws.
      stack.Push(Math.Ceiling(ToDouble(stack.Pop())));
    }
  }
}
