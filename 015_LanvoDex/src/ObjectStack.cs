/*
 * Stack of canvas snapshots that can be unwound to a given index.
 */
using System.Collections;

internal class ObjectStack {
    private readonly Stack items = new Stack();

    public void Push(CanvasSnapshot snapshot) {
        items.Push(snapshot);
    }

    /// <summary>
    /// Pops and discards entries until one has the given Index, and returns null once the stack
    /// runs empty.
    /// </summary>
    public CanvasSnapshot PopMatching(int index) {
        while (true) {
            if (items.Count > 0) {
                var snapshot = (CanvasSnapshot) items.Pop();
                if (snapshot.Index == index) {
                    return snapshot;
                }
            } else {
                break;
            }
        }

        return null;
    }
}
