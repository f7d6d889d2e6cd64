/*
 * Pops the right operand, then the left, and pushes the bool left <= right.
 */
using System;
using System.Collections.Generic;

internal class LessOrEqualOperation : OperationPdfOperator, pdfOperator
{
    public override void Execute(Stack<Object> stack){
        
        double num2 = pop(stack.Pop());
        double num1 = pop(stack.Pop());
        
        stack.Push( num1 <= num2 );
    }
}
