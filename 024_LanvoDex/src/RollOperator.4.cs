/// <summary>
/// Pops a depth n, given as int or double, and requires at least n+1 further items. It pops them,
/// pushes them back in their original order, then pushes a copy of the deepest one. For example, a
/// b c with n = 2 becomes a b c a.
/// </summary>
internal class RollOperator : OpcodeBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        object top = stack.Pop();
        int depth;
        if (top is int) {
            depth = (int)top;
        } else {
            depth = (int)(double)top;
        }
        if (stack.Count < depth + 1) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        object[] popped = new object[depth + 2];
        for (int i = depth; i >= 0; i--) {
            popped[i] = stack.Pop();
        }
        popped[depth + 1] = depth;
        int last = popped.Length - 1;
        int count = (int)popped[last];
        object[] result = new object[count + 2];
        for (int i = 0; i <= count; i++) {
            result[i] = popped[i];
        }
        result[count + 1] = popped[0];
        foreach (object item in result) {
            stack.Push(item);
        }
    }
    public RollOperator() {
    }
}
