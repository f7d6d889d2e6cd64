/*
 * Holds path sources in last-in-first-out order. Pop and Peek return null on an empty stack
 * instead of throwing. Enumeration runs from the most recently pushed item to the oldest.
 */
using System.Collections.Generic;
using System.Collections;

  internal class ItemStack : IEnumerable
  {
      private Stack<IPathSource> stackLists = new Stack<IPathSource>();
        #region function member
      public void Push(IPathSource item)
      {
          stackLists.Push(item);

      }
      public  IPathSource Pop()
      {
          // A pushed null item would look the same to callers as an empty stack.
          if (stackLists.Count == 0) return null;
          return stackLists.Pop();
      }
      public IPathSource Peek()
      {
          if (stackLists.Count == 0) return null;
          return stackLists.Peek();
      }
      public void Clear()
      {
          stackLists.Clear();
      }
      #endregion

      #region IEnumerable Members

      public IEnumerator GetEnumerator()
      {
          return stackLists.GetEnumerator();
      }
      #endregion
      #region property member

      public int GetCount()
      {
          return stackLists.Count;
      }
      #endregion
  }
