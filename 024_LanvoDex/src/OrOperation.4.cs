/*
 * Pops two values, with the top value as the right operand. If the deeper value is an int, both go
 * through cer and are combined with bitwise OR, so 5 and 3 give 7. Otherwise both are cast to bool
 * and combined with logical OR.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Collections;
using LanvoDex;
using LanvoDex.Security;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Exceptions;

class OrOperation : Operation2, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object obj = stack.Pop();
        object obj2 = stack.Pop();
        int num;
        int num2;
        bool flag;
        bool flag2;
        if (obj2.GetType() == typeof(int))
        {
            num = (int)cer(obj2);
            num2 = (int)cer(obj);
            stack.Push((object)(num | num2));
            return;
        }
        flag = (bool)obj2;
        flag2 = (bool)obj;
        // If either value is not a bool, the cast throws an InvalidCastException.
        stack.Push((object)(flag || flag2));
    }
}
