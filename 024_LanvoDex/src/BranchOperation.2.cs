/*
 * Pops three values (the else operand on top, then the then operand, then the condition) and runs
 * whichever operand the condition selects, handing it the same stack.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using intPtr = System.IntPtr;
using System.Drawing.Imaging;
internal class BranchOperation:StackOperation,IStackOperation
{

    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        Object p2= A_0.Pop();
        Object p1= A_0.Pop();
        Object p0= A_0.Pop();

        
        // Unboxing the condition throws when it is not a boxed bool; a null condition throws as
        // well.
        bool bFlag = (bool)p0;
        if (bFlag)
        {
             ((StackOperand)p1).__n31489056e0916d59fe3add79(A_0);
                
        }
        else
        {
           ((StackOperand)p2).__n31489056e0916d59fe3add79(A_0);
        }
    }
}
