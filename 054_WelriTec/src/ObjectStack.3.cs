/*
 * Implements a last-in, first-out collection over a growable object array. Items sit in
 * items[0..count-1] with the top at count-1, and ToArray, CopyTo and the enumerator all walk from
 * the top down. Push, Pop and Clear each bump a version counter, and StackEnumerator, which reads
 * the owner's array directly, throws once that counter moves. SynchronizedStack wraps another
 * stack and runs each call under that stack's SyncRoot lock. ArraySnapshot hands out a top-first
 * array of a stack it holds.
 */
using System;
using System.Collections;
using System.Threading;

internal partial class ObjectStack : ICollection, ICopyable
{
    public ObjectStack()
    {
        items = new object[10];
        count = 0;
        version = 0;
    }

    public ObjectStack(int capacity)
    {
        int messageId = 11;
        if (capacity < 0)
        {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", messageId), WelriTec.Collections.ColumnCollection.b("", messageId));
        }
        // Requests below ten are raised to ten, so items.Length is never zero and the doubling in
        // Push always grows the array.
        if (capacity < 10)
        {
            capacity = 10;
        }
        items = new object[capacity];
        count = 0;
        version = 0;
    }

    public virtual void Clear()
    {
        // Only the used slots are cleared, which drops their references; the capacity is kept.
        Array.Clear(items, 0, count);
        count = 0;
        version++;
    }

    public virtual object Clone()
    {
        ObjectStack copy;
        // The copy gets capacity max(count, 10) and the same version; for example, three items
        // give a ten-slot copy holding the same references in the same order.
        ObjectStack created = new ObjectStack(count);
        created.count = count;
        copy = created;
        Array.Copy(items, 0, copy.items, 0, count);
        copy.version = version;
        return copy;
    }

    public virtual bool Contains(object obj)
    {
        int index = count;
        // Scans from the top down. A null argument matches a null slot; otherwise the stored
        // item's Equals decides.
        while (index-- > 0)
        {
            if (obj == null)
            {
                if (items[index] == null)
                {
                    return true;
                }
            }
            else if (items[index] != null && items[index].Equals(obj))
            {
                return true;
            }
        }
        return false;
    }

    public virtual void CopyTo(Array array, int index)
    {
        int messageId = 3;
        if (array == null)
        {
            throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", messageId));
        }
        if (array.Rank != 1)
        {
            throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", messageId));
        }
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", messageId), WelriTec.Collections.ColumnCollection.b("", messageId));
        }
        // The target needs count free slots from index on; for example, a length-5 array at index
        // 3 has room for at most two items.
        if (array.Length - index < count)
        {
            throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", messageId));
        }
        // Items are written top first: after pushing A, B, C, copying at index 0 gives C, B, A.
        int i = 0;
        if (array is object[])
        {
            object[] target = (object[])array;
            while (i < count)
            {
                target[i + index] = items[count - i - 1];
                i++;
            }
            return;
        }
        // Other array types go through SetValue, which throws when an item does not fit the
        // element type.
        while (i < count)
        {
            array.SetValue(items[count - i - 1], i + index);
            i++;
        }
    }

    public virtual IEnumerator GetEnumerator()
    {
        return new ObjectStack.StackEnumerator(this);
    }

    public virtual object Peek()
    {
        int messageId = 4;
        if (count == 0)
        {
            throw new InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", messageId));
        }
        return items[count - 1];
    }

    public virtual object Pop()
    {
        object result;
        int messageId = 18;
        if (count == 0)
        {
            throw new InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", messageId));
        }
        version++;
        count = count - 1;
        result = items[count];
        // The freed slot is set to null so the array no longer references the popped object.
        items[count] = null;
        return result;
    }

    public virtual void Push(object obj)
    {
        // A full array is doubled, for example from 10 slots to 20, before the new item goes in at
        // index count.
        if (count == items.Length)
        {
            object[] grown = new object[2 * items.Length];
            Array.Copy(items, 0, grown, 0, count);
            items = grown;
        }
        items[count++] = obj;
        version++;
    }

    public static ObjectStack Synchronized(ObjectStack stack)
    {
        int messageId = 16;
        if (stack == null)
        {
            throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", messageId));
        }
        return new ObjectStack.SynchronizedStack(stack);
    }

    public virtual object[] ToArray()
    {
        object[] result = new object[count];
        int i = 0;
        while (i < count)
        {
            // Index 0 of the result is the top item, which matches the order Pop would return them
            // in.
            result[i] = items[count - i - 1];
            i++;
        }
        return result;
    }

    int ICollection.Count
    {
        get
        {
            return count;
        }
    }

    bool ICollection.IsSynchronized
    {
        get
        {
            // A plain stack reports false here; SynchronizedStack is the locking variant.
            return false;
        }
    }

    object ICollection.SyncRoot
    {
        get
        {
            if (syncRoot == null)
            {
                // CompareExchange publishes only the first object created when threads race, so
                // every caller gets the same lock object.
                Interlocked.CompareExchange<object>(ref syncRoot, new object(), null);
            }
            return syncRoot;
        }
    }

    internal partial class ArraySnapshot
    {
        public ArraySnapshot(ObjectStack source)
        {
            int messageId = 3;
            if (source == null)
            {
                throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", messageId));
            }
            stack = source;
        }

        public object[] Snapshot
        {
            get
            {
                // Each read builds a new array from the stack's current contents.
                return stack.ToArray();
            }
        }
    }

    private partial class StackEnumerator : IEnumerator, ICopyable
    {
        internal StackEnumerator(ObjectStack stack)
        {
            // expectedVersion records the owner's state at creation; index -2 means not started
            // and -1 means finished.
            owner = stack;
            expectedVersion = owner.version;
            index = -2;
            current = null;
        }

        [System.Security.SecuritySafeCriticalAttribute]
        public object Duplicate()
        {
            // The copy shares the owner and keeps the current position and expected version, so it
            // continues from the same point.
            return MemberwiseClone();
        }

        object ICopyable.Clone()
        {
            return this.Duplicate();
        }

        public virtual bool MoveNext()
        {
            bool result;
            int messageId = 18;
            // The version check runs first, so any change to the stack makes even a finished
            // enumerator throw.
            if (expectedVersion != owner.version)
            {
                throw new InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", messageId));
            }
            if (index == -2)
            {
                // The first call starts at the top. On an empty stack index becomes -1, so this
                // call and every later one return false.
                index = owner.count - 1;
                result = index >= 0;
                if (result)
                {
                    current = owner.items[index];
                }
                return result;
            }
            if (index == -1)
            {
                return false;
            }
            // Stepping below 0 ends the walk with index -1 and clears current.
            index = index - 1;
            result = index >= 0;
            if (result)
            {
                current = owner.items[index];
            }
            else
            {
                current = null;
            }
            return result;
        }

        public virtual void Reset()
        {
            int messageId = 5;
            if (expectedVersion != owner.version)
            {
                throw new InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", messageId));
            }
            // Reset returns to the not-started state after the same version check that MoveNext
            // makes.
            index = -2;
            current = null;
        }

        object IEnumerator.Current
        {
            get
            {
                int messageId = 17;
                // Current can only be read between a successful MoveNext and the end of the walk.
                if (index == -2)
                {
                    throw new InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", messageId));
                }
                if (index == -1)
                {
                    throw new InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", messageId));
                }
                return current;
            }
        }
    }

    private partial class SynchronizedStack : ObjectStack
    {
        internal SynchronizedStack(ObjectStack stack)
        {
            // Every call is forwarded to the wrapped stack while holding its SyncRoot, so this
            // wrapper and any other code locking that root exclude each other.
            inner = stack;
            lockObject = stack.SyncRoot;
        }

        public override void Clear()
        {
            lock (lockObject)
            {
                inner.Clear();
            }
        }

        public override object Clone()
        {
            lock (lockObject)
            {
                // The clone wraps a copy of the inner stack, so it locks on the copy's own
                // SyncRoot, not this one's.
                return new ObjectStack.SynchronizedStack((ObjectStack)inner.Clone());
            }
        }

        public override bool Contains(object obj)
        {
            lock (lockObject)
            {
                return inner.Contains(obj);
            }
        }

        public override void CopyTo2(Array array, int index)
        {
            lock (lockObject)
            {
                inner.CopyTo(array, index);
            }
        }

        public override IEnumerator GetEnumerator()
        {
            lock (lockObject)
            {
                // The lock covers only creating the enumerator. Later MoveNext calls on it run
                // outside the lock and still check the inner stack's version.
                return inner.GetEnumerator();
            }
        }

        public override object Peek()
        {
            lock (lockObject)
            {
                return inner.Peek();
            }
        }

        public override object Pop()
        {
            lock (lockObject)
            {
                return inner.Pop();
            }
        }

        public override void Push(object obj)
        {
            lock (lockObject)
            {
                inner.Push(obj);
            }
        }

        public override object[] ToArray()
        {
            lock (lockObject)
            {
                return inner.ToArray();
            }
        }

        public override int Count
        {
            get
            {
                lock (lockObject)
                {
                    // The count is read from the wrapped stack, not from the wrapper's own base
                    // storage.
                    return inner.Count;
                }
            }
        }

        public override bool IsSynchronized
        {
            get
            {
                return true;
            }
        }

        public override object SyncRoot
        {
            get
            {
                return lockObject;
            }
        }
    }
}
