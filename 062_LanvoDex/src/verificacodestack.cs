/*
 * Defines stack operations whose Serialize pops operands from the shared Stack<object> and pushes
 * a result back, so operands must be pushed left to right beforehand. The top of the stack is the
 * right-hand operand: pushing 6 then 3 and running DivideOperation leaves 2. Popping from an empty
 * stack throws.
 */
using System.Collections;
using System.Collections.Generic;

internal class DupOperation : OperationBase, IOperation
{
    #region IOperation Members

    public override void Serialize(Stack<object> st)
    {
        while (true)
        {
            // Popping and then pushing the same reference twice leaves the top value duplicated
            // and the stack one deeper.
            object obj = st.Pop();
            st.Push(obj);
            st.Push(obj);
            break;
        }
    }

    #endregion
}
internal class DivideOperation : OperationBase, IOperation
{
    #region IOperation Members

    public override void Serialize(Stack<object> st)
    {
        while (true)
        {
            // The first pop is the divisor because it was pushed last. A zero divisor gives
            // infinity or NaN under double division rather than an exception.
            double dbInputB = ConvertToDouble(st.Pop());
            double dbInputA = ConvertToDouble(st.Pop());

            st.Push(dbInputA / dbInputB);
            break;
        }
    }

    #endregion
}
internal class AddOperation : OperationBase, IOperation
{
    #region IOperation Members

    public override void Serialize(Stack<object> st)
    {
        double dbInputB = ConvertToDouble(st.Pop());
        double dbInputA = ConvertToDouble(st.Pop());
        st.Push(dbInputA + dbInputB);
    }

    #endregion
}
internal class XorOperation : OperationBase, IOperation
{
    #region IOperation Members

    public override void Serialize(Stack<object> st)
    {
        object objb = st.Pop();
        object obja = st.Pop();
        // Only the left operand's type picks the branch. An int takes the bitwise path, and
        // anything else is unboxed as bool, which throws if either value isn't a bool.
        if (obja.GetType() == typeof(int))
        {
            while (true)
            {
                int b = (int)ConvertToDouble(objb);
                int a = (int)ConvertToDouble(obja);
                // For example, 5 ^ 3 pushes 6.
                st.Push(a ^ b);
                break;
            };
        }
        else
        {
            bool b = (bool)objb;
            bool a = (bool)obja;
            st.Push(a ^ b);
        }
    }

    #endregion
}
internal class OrOperation : OperationBase, IOperation
{
    #region IOperation Members

    public override void Serialize(Stack<object> st)
    {
        int flag = 0;
        bool b = default(bool), a = default(bool);

        object objb = null, obja = null;

        while (true)
        {
            // flag drives a small state machine: 0 pops and classifies, 1 does a bitwise OR on
            // ints, and 2 does a logical OR on bools. Each result case breaks the switch, and the
            // break after it leaves the loop.
            switch (flag)
            {
                case 0:
                    objb = st.Pop();
                    obja = st.Pop();

                    if (obja.GetType() == typeof(int))
                    {
                        flag = 1;
                        continue;
                    }

                    b = (bool)objb;
                    a = (bool)obja;
                    flag = 2;
                    continue;

                case 1:
                    int intb = (int)ConvertToDouble(objb);
                    int inta = (int)ConvertToDouble(obja);
                    st.Push(inta | intb);
                    break;

                case 2:
                    st.Push(a || b);
                    break;
            }
            break;
        }


    }

    #endregion
}
