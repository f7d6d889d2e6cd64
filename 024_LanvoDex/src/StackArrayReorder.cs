/*
 * Pops a depth n and pushes a copy of the item n places below the top, counting the top as zero,
 * so depth 0 duplicates the top.
 */
using System;
using System.Collections.Generic;

using LanvoDex.Annotations;

internal class StackArrayReorder : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        object value = stack.Pop();
        int depth = value is int ? (int)value : (int)(double)value;
        if (stack.Count < depth + 1)
        {
            throw new ArgumentException(Pdf3DRendermode.b("臸전蝃랽唌계", 16));
        }

        object[] array = new object[depth + 1];
        // Filling from the end keeps stack order, so array[0] is the deepest item: a b c with
        // depth 2 becomes a b c a.
        for (int i = depth; i >= 0; i--)
        {
            array[i] = stack.Pop();
        }

        object[] result = new object[depth + 2];
        for (int i = 0; i <= depth; i++)
        {
            result[i] = array[i];
        }
        result[depth + 1] = array[0];

        foreach (object item in result)
        {
            stack.Push(item);
        }
    }
}
