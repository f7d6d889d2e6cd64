// Class held by no folder: the base of the object-model collections (names, formats, charts, shapes, ...), written
// from its subclasses: an XlsObject with an inner list, the list operations they call, the insert and clear hooks
// they override, the Inserted / Removed events they listen to, and cloning onto a new parent.
using System.Collections;
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class CollectionChangeEventArgs<T> : System.EventArgs
    {
        public CollectionChangeEventArgs(int index, T value)
        {
            Index = index;
            Value = value;
        }

        public int Index { get; }

        public T Value { get; }
    }

    public abstract partial class CollectionExtended<T> : XlsObject, IEnumerable<T>
    {
        private List<T> m_list = new List<T>();

        internal CollectionExtended()
        {
        }

        internal CollectionExtended(IApplicationContext application, object parent) : base(application, parent)
        {
        }

        public event System.EventHandler<CollectionChangeEventArgs<T>> Inserted;

        public event System.EventHandler<CollectionChangeEventArgs<T>> Removed;

        protected internal List<T> InnerList => m_list;

        protected IList<T> List => m_list;

        public int Count => m_list.Count;

        public T this[int index]
        {
            get => m_list[index];
            set => m_list[index] = value;
        }

        public void Add(T item)
        {
            Insert(m_list.Count, item);
        }

        public void Insert(int index, T item)
        {
            m_list.Insert(index, item);
            OnInsertComplete(index, item);
        }

        public bool Contains(T item) => m_list.Contains(item);

        public int IndexOf(T item) => m_list.IndexOf(item);

        public bool Remove(T item)
        {
            int index = m_list.IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            T item = m_list[index];
            m_list.RemoveAt(index);
            OnRemoveComplete(index, item);
        }

        public void Clear()
        {
            m_list.Clear();
            OnClearComplete();
        }

        protected virtual void OnInsertComplete(int index, T value)
        {
            Inserted?.Invoke(this, new CollectionChangeEventArgs<T>(index, value));
        }

        protected virtual void OnRemoveComplete(int index, T value)
        {
            Removed?.Invoke(this, new CollectionChangeEventArgs<T>(index, value));
        }

        protected virtual void OnClearComplete()
        {
        }

        // A copy with its own list (the same items) under the new parent; subclasses clone their items.
        public virtual object Clone(object parent)
        {
            CollectionExtended<T> clone = (CollectionExtended<T>)MemberwiseClone();
            clone.m_list = new List<T>(m_list);
            clone.Inserted = null;
            clone.Removed = null;
            clone.SetParent(parent);
            return clone;
        }

        public IEnumerator<T> GetEnumerator() => m_list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
