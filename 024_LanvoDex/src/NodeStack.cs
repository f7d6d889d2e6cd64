/*
 * Keeps PathBuilder2 nodes last-in first-out over a non-generic Stack; Pop and Peek return null
 * when empty rather than throwing.
 */
using System.Collections;

internal class NodeStack : IEnumerable
    {
        public void Push(PathBuilder2 A_0)
        {
          this.stack.Push((object) A_0);
        }

        public PathBuilder2 Pop()
        {
          // A pushed null also comes back as null here, so use Count to tell it from an empty
          // stack.
          return this.stack.Count != 0 ? (PathBuilder2) this.stack.Pop() : (PathBuilder2) null;
        }

        public PathBuilder2 Peek()
        {
          return this.stack.Count != 0 ? (PathBuilder2) this.stack.Peek() : (PathBuilder2) null;
        }

        public void Clear()
        {
          this.stack.Clear();
        }

        public IEnumerator GetEnumerator()
        {
          // Yields nodes from the newest pushed down to the oldest.
          return this.stack.GetEnumerator();
        }

        /// <summary>
        /// Returns number of items in the collection.
        /// </summary>
        public int Count()
        {
          return this.stack.Count;
        }

        private System.Collections.Stack stack = new System.Collections.Stack();
    }
