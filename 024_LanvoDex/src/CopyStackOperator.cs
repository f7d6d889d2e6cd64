/// <summary>
/// Duplicates the top n stack items, where n is popped first as an int or as a double truncated
/// toward zero. The n items are popped into an array that keeps their original order, and are then
/// pushed back twice.
/// </summary>
internal class CopyStackOperator: OperatorBase, IStackConsumer
{
    public override void Execute(System.Collections.Generic.Stack<object> A_0)
    {
        object a = A_0.Pop();
        int b;
        if (a is int)
            b = (int)a;
        else
            b = (int)(double)a;

        // Too few items throws ArgumentException; by then only the count has been popped.
        if (A_0.Count < b)
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));

        object[] tempElements = new object[b + 1];
        int tempTop = b - 1;
        for (; tempTop >= 0; tempTop--)
        {
            tempElements[tempTop] = A_0.Pop();
        }

        tempElements[b] = b;
        int elementCount = (int)tempElements[b];
        // For example, x y z with n 2 leaves x y z y z, and n 0 pushes nothing.
        object[] elements = new object[elementCount * 2];

        tempTop = 0;
        for (; tempTop < elementCount; tempTop++)
        {
            elements[tempTop] = tempElements[tempTop];
            elements[elementCount + tempTop] = tempElements[tempTop];
        }

        object[] os = elements;
        for (int i = 0; i < os.Length; i++)
        {
            object obj = os[i];
            A_0.Push(obj);
        }
    }
}
