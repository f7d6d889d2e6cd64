/// <summary>
/// Pops two operands; when the lower one is an int, pushes their integer bitwise AND, otherwise
/// casts both to bool and pushes their logical AND.
/// </summary>
internal class BitwiseAndOperation : StackOperation, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> A_0) {
        object a = A_0.Pop();
        object b = A_0.Pop();
        if (b.GetType() == typeof(int)) {
            int c = (int)ToDouble(b);
            int d = (int)ToDouble(a);
            A_0.Push(c & d);
        } else {
            bool e = (bool)b;
            bool f = (bool)a;
            A_0.Push(e && f);
        }
    }
}
