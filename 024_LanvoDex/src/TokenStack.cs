/*
 * Last-in-first-out stack of RenderPath objects built on a non-generic Stack. Pop and Peek return
 * null on an empty stack instead of throwing.
 */
using System.Collections;

internal class TokenStack : IEnumerable {
    public void Push(RenderPath A_0) {
        stack.Push((object)A_0);
    }

    public RenderPath Pop() {
        if (stack.Count == 0) {
            return null;
        }
        return (RenderPath)stack.Pop();
    }

    public RenderPath Peek() {
        if (stack.Count == 0) {
            return null;
        }
        return (RenderPath)stack.Peek();
    }

    public void Clear() {
        stack.Clear();
    }

    /// <summary>
    /// Enumerates from the most recently pushed path down to the oldest.
    /// </summary>
    public IEnumerator GetEnumerator() {
        return stack.GetEnumerator();
    }

    public int Count {
        get { return stack.Count; }
    }

    private Stack stack = new Stack();
    public TokenStack() {
    }
}
