internal partial class ObjectStack : System.Collections.ICollection, ICloneableStack {
    /// <summary>
    /// Items occupy items[0..itemCount-1] with the top at the highest index, and version counts
    /// changes so enumerators can detect them; the default capacity is 10.
    /// </summary>
    public ObjectStack() {
        items = new object[10];
        itemCount = 0;
        version = 0;
    }
    /// <summary>
    /// Negative capacity throws, and any request below 10 is raised to 10, so new ObjectStack(3)
    /// still allocates 10 slots.
    /// </summary>
    public ObjectStack(int initialCapacity) {
        if (initialCapacity < 0) {
            throw new System.ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 13), WelriTec.Collections.ColumnCollection.b("", 13));
        }
        if (initialCapacity < 10) {
            initialCapacity = 10;
        }
        items = new object[initialCapacity];
        itemCount = 0;
        version = 0;
    }
    public virtual void Clear() {
        // Only the used slots are nulled so the stack drops its references; bumping version makes
        // live enumerators throw.
        System.Array.Clear(items, 0, itemCount);
        itemCount = 0;
        version++;
    }
    /// <summary>
    /// The copy holds the same references in the same order and the same version; its capacity is
    /// itemCount, raised to 10 if smaller.
    /// </summary>
    public virtual object Clone() {
        ObjectStack copy = new ObjectStack(itemCount);
        copy.itemCount = itemCount;
        System.Array.Copy(items, 0, copy.items, 0, itemCount);
        copy.version = version;
        return copy;
    }
    public virtual bool Contains(object obj) {
        // Scans from the top down; a null argument matches a null slot, and otherwise Equals is
        // called on each non-null stored item with obj.
        int i = itemCount;
        while (i-- > 0) {
            if (obj == null) {
                if (items[i] == null) {
                    return true;
                }
            } else if (items[i] != null && items[i].Equals(obj)) {
                return true;
            }
        }
        return false;
    }
    public virtual void CopyTo(System.Array array, int index) {
        if (array == null) {
            throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 6));
        }
        if (array.Rank != 1) {
            throw new System.ArgumentException(WelriTec.Collections.ColumnCollection.b("", 6));
        }
        if (index < 0) {
            throw new System.ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 6), WelriTec.Collections.ColumnCollection.b("", 6));
        }
        // There must be room for every item from index onward; e.g. a 5-element array at index 3
        // takes at most 2 items.
        if (array.Length - index < itemCount) {
            throw new System.ArgumentException(WelriTec.Collections.ColumnCollection.b("", 6));
        }
        // Items are copied top first: after pushing A, B, C the array receives C, B, A starting at
        // index.
        int i = 0;
        // Object arrays are written directly; other one-dimensional arrays go through SetValue,
        // which checks each element's type.
        object[] objectArray = array as object[];
        if (objectArray != null) {
            while (i < itemCount) {
                objectArray[i + index] = items[itemCount - i - 1];
                i++;
            }
        } else {
            while (i < itemCount) {
                array.SetValue(items[itemCount - i - 1], i + index);
                i++;
            }
        }
    }
    public virtual System.Collections.IEnumerator GetEnumerator() {
        return new ObjectStack.StackEnumerator(this);
    }
    public virtual object Peek() {
        if (itemCount == 0) {
            throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 11));
        }
        // Peek leaves version unchanged, so enumerators stay valid.
        return items[itemCount - 1];
    }
    public virtual object Pop() {
        if (itemCount == 0) {
            throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 19));
        }
        // Bumps version and nulls the vacated slot so the stack no longer holds the popped
        // reference.
        version++;
        itemCount--;
        object result = items[itemCount];
        items[itemCount] = null;
        return result;
    }
    public virtual void Push(object obj) {
        // A full array doubles before the store, so the eleventh push into a 10-slot stack moves
        // the items into 20 slots and itemCount never exceeds the length.
        if (itemCount == items.Length) {
            object[] newItems = new object[2 * items.Length];
            System.Array.Copy(items, 0, newItems, 0, itemCount);
            items = newItems;
        }
        items[itemCount++] = obj;
        version++;
    }
    public static ObjectStack Synchronized(ObjectStack stack) {
        if (stack == null) {
            throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 17));
        }
        return new ObjectStack.SynchronizedStack(stack);
    }
    public virtual object[] ToArray() {
        // Builds a new array in pop order, with the top item at index 0.
        object[] result = new object[itemCount];
        for (int i = 0; i < itemCount; i++) {
            result[i] = items[itemCount - i - 1];
        }
        return result;
    }
    public virtual int Count {
        get {
            return itemCount;
        }
    }
    public virtual bool IsSynchronized {
        get {
            return false;
        }
    }
    public virtual object SyncRoot {
        get {
            // Created lazily; CompareExchange installs the object only if the field is still null,
            // so racing threads all return the same object.
            if (syncRoot == null) {
                System.Threading.Interlocked.CompareExchange<object>(ref syncRoot, new object(), null);
            }
            return syncRoot;
        }
    }
    internal partial class StackArrayView {
        public StackArrayView(ObjectStack stack) {
            if (stack == null) {
                throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 2));
            }
            this.stack = stack;
        }
        public object[] Items {
            get {
                // Each read builds a fresh top-first array through ToArray, so changing it does
                // not affect the stack.
                return stack.ToArray();
            }
        }
    }
    private partial class StackEnumerator : System.Collections.IEnumerator, ICloneableStack {
        internal StackEnumerator(ObjectStack owner) {
            this.owner = owner;
            // Records the stack's version at creation; index -2 means not started and -1 means
            // finished.
            expectedVersion = this.owner.version;
            index = -2;
            current = null;
        }
        [System.Security.SecuritySafeCritical]
        public object ShallowCopy() {
            return base.MemberwiseClone();
        }
        object ICloneableStack.Clone() {
            return this.ShallowCopy();
        }
        public virtual bool MoveNext() {
            bool result;
            // Any Push, Pop or Clear after creation changes version and makes every further
            // MoveNext throw.
            if (expectedVersion != owner.version) {
                throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 16));
            }
            // The first call starts at the top slot; on an empty stack index becomes -1 and false
            // is returned.
            if (index == -2) {
                index = owner.itemCount - 1;
                result = index >= 0;
                if (result) {
                    current = owner.items[index];
                }
                return result;
            }
            if (index == -1) {
                return false;
            }
            // Walks down one slot; with three items the calls visit indexes 2, 1, 0 and then reach
            // -1, after which MoveNext keeps returning false.
            index--;
            result = index >= 0;
            if (result) {
                current = owner.items[index];
            } else {
                current = null;
            }
            return result;
        }
        public virtual void Reset() {
            // Reset also throws if the stack changed; otherwise it returns to the not-started
            // state.
            if (expectedVersion != owner.version) {
                throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 9));
            }
            index = -2;
            current = null;
        }
        object System.Collections.IEnumerator.Current {
            get {
                // Current is valid only after a successful MoveNext and before the end is reached.
                if (index == -2) {
                    throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 12));
                }
                if (index == -1) {
                    throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 12));
                }
                return current;
            }
        }
    }
    private partial class SynchronizedStack : ObjectStack {
        internal SynchronizedStack(ObjectStack stack) {
            // Every call is forwarded to inner under inner's SyncRoot, so code that locks that
            // same root is serialized with this wrapper.
            inner = stack;
            lockObject = stack.SyncRoot;
        }
        public override void Clear() {
            lock (lockObject) {
                inner.Clear();
            }
        }
        public override object Clone() {
            lock (lockObject) {
                // The result wraps a copy of inner, so it locks on the copy's own SyncRoot rather
                // than this one.
                return new ObjectStack.SynchronizedStack((ObjectStack)inner.Clone());
            }
        }
        public override bool Contains(object obj) {
            lock (lockObject) {
                return inner.Contains(obj);
            }
        }
        public override void CopyTo(System.Array array, int index) {
            lock (lockObject) {
                inner.CopyTo(array, index);
            }
        }
        public override System.Collections.IEnumerator GetEnumerator() {
            // Only creating the enumerator is under the lock; later MoveNext calls take no lock
            // and throw if another thread changes the stack.
            lock (lockObject) {
                return inner.GetEnumerator();
            }
        }
        public override object Peek() {
            lock (lockObject) {
                return inner.Peek();
            }
        }
        public override object Pop() {
            lock (lockObject) {
                return inner.Pop();
            }
        }
        public override void Push(object obj) {
            lock (lockObject) {
                inner.Push(obj);
            }
        }
        public override object[] ToArray() {
            lock (lockObject) {
                return inner.ToArray();
            }
        }
        public override int Count {
            get {
                lock (lockObject) {
                    return inner.Count;
                }
            }
        }
        public override bool IsSynchronized {
            get {
                return true;
            }
        }
        public override object SyncRoot {
            get {
                // Returns the inner stack's root, the same object the wrapper locks on.
                return lockObject;
            }
        }
    }
}
