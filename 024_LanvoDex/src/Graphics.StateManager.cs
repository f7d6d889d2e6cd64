/*
 * Keeps a stack of entries and unwinds it to the most recent entry whose rov() matches a given
 * value.
 */
using System.Collections;

internal class ElementStack
{
    public void Push(StackEntry A_0)
    {
        this.entries.Push(A_0);
    }

    /// <summary>
    /// Entries above the match are dropped; with no match the stack ends empty and null is
    /// returned.
    /// </summary>
    public StackEntry PopTo(int A_0)
    {
        while (this.entries.Count > 0)
        {
            StackEntry result = (StackEntry)this.entries.Pop();
            if (result.rov() == A_0)
            {
                return result;
            }
        }
        return null;
    }

    private readonly Stack entries = new Stack();
}
