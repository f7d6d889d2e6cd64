/*
 * Pops two numbers and pushes the second modulo the first. For example, 7 then 3 gives 1.
 */
using System.Collections.Generic;

class ModuloOperation : Operator, IEvaluable
{
    #region IEvaluable 成员

    public override void Apply(Stack<object> A_0)
    {
        double num1 = ᜀ(A_0.Pop());
        double num2 = ᜀ(A_0.Pop());
        A_0.Push(num2 % num1);
    }

    #endregion
}
