/*
 * Processes a Stack<object> passed in by the caller.
 */
using System.Collections.Generic;

internal interface IStackVisitor
{
    void ProcessStack(Stack<object> stack);
}
