/*
 * Pops a count n, then duplicates the n items beneath it in order, so a b c 2 becomes a b c b c.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;

class PSOperators : StackInstruction, IStackEvaluator
{
    public override void Execute(Stack<object> operateStack)
    {
        object top = operateStack.Pop();
        // A double count is truncated by the cast, and other types fail to unbox.
        int iteration = top is int ? (int)top : (int)(double)top;

        int count = operateStack.Count;

        // Having fewer than n remaining items raises an exception.
        if (count < iteration)
            throw new System.ArgumentException(PdfNamedAction.GetString("DefaultJavaScript"));

        object[] proc = new object[iteration+1];
        // Filling backward leaves the deepest item at proc[0].
        for (int k = iteration - 1; k >= 0; k-- )
        {
            proc[k] = operateStack.Pop();

        }

        int index = 0;
        int value = 0;
        proc[iteration] = iteration;
        value = (int)proc[iteration];

        object[] stackArray = new object[value*2];
        index = iteration-1;
        while (index >= 0)
        {
            stackArray[index] = proc[index];
            // Each item lands at index and at index plus n, giving two ordered copies.
            stackArray[value + index] = proc[index];
            index--;
        }

        object[] tmpStack = stackArray;
        for (int jok = 0; jok < value * 2; jok++)
        {
            object popobj = tmpStack[jok];
            operateStack.Push(popobj);
        
        }
       
    }
}
