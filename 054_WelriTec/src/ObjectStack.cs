using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WelriTec.Documents;
using WelriTec.Interface;

/// <summary>
/// A last-in-first-out collection of objects.
/// </summary>
internal class ObjectStack : ICollection, ICopyable
{
    private object[] items;
    private int count;
    private int version;
    private object syncRoot;

    public ObjectStack()
    {
        items = new object[10];
        count = 0;
        version = 0;
    }
    public ObjectStack(int capacity)
    {
        if (capacity < 0)
            throw new ArgumentOutOfRangeException("capacity", "Capacity must not be negative.");
        if (capacity < 10)
            capacity = 10;
        items = new object[capacity];
        count = 0;
        version = 0;
    }

    /// <summary>
    /// Determines whether the stack contains a specific element.
    /// </summary>
    /// <param name="value">The object to locate in the stack.</param>
    /// <returns>true if obj is found in the stack; otherwise, false.</returns>
    public virtual bool Contains(object value)
    {
        int index = count;
        while (index-- > 0)
        {
            if (value == null)
            {
                if (items[index] == null)
                    return true;
            }
            else if (items[index] != null && items[index].Equals(value))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gets the number of elements contained in the stack.
    /// </summary>
    /// <returns>The number of elements contained in the stack.</returns>
    public virtual int Count
    {
        get
        {
            return count;
        }
    }

    /// <summary>
    /// Inserts an object at the top of the stack.
    /// </summary>
    /// <param name="value">The object to push onto the stack.</param>
    public virtual void Push(object value)
    {
        if (count == items.Length)
        {
            object[] newItems = new object[2 * items.Length];
            Array.Copy(items, 0, newItems, 0, count);
            items = newItems;
        }
        items[count++] = value;
        version++;
    }
    
    /// <summary>
    /// Gets whether access to the collection is synchronized (thread safe).
    /// Returns true if access to the 
    /// collection is synchronized (thread safe); otherwise, false. 
    /// </summary>
    public virtual bool IsSynchronized
    {
        get { return false; }
    }
    
    /// <summary>
    /// Gets an object that can be used to synchronize access to the 
    /// collection.
    /// </summary>
    public virtual object SyncRoot
    {
        get
        {
            if (syncRoot == null) 
            {
                System.Threading.Interlocked.CompareExchange<object>(ref syncRoot, new object(), null);
            }
            return syncRoot;
        }
    }

    /// <summary>  
    /// Retrieves the object at the top of the stack,
    /// without removing it.
    /// </summary>
    /// <returns>The top object on the stack.</returns>
    public virtual object Peek()
    {
        if (count == 0)
            throw new InvalidOperationException("Stack empty.");
        return items[count - 1];
    }
    
    /// <summary>
    /// Removes all the elements off the stack.
    /// </summary>
    public virtual void Clear()
    {
        Array.Clear(items, 0, count);
        count = 0;
        version++;
    }

    /// <summary>
    /// Creates a shallow copy of the stack.
    /// </summary>
    /// <returns>A new stack holding the same elements.</returns>
    public virtual object Clone()
    {
        ObjectStack copy = new ObjectStack(count);
        copy.count = count;
        Array.Copy(items, 0, copy.items, 0, count);
        copy.version = version;
        return copy;
    }

    /// <summary>
    /// Removes and returns the object at the top off the Stack. 
    /// </summary>
    /// <returns>The object removed from the top off the stack.</returns>
    public virtual object Pop()
    {
        if (count == 0)
            throw new InvalidOperationException("Stack empty.");
        version++;
        Object obj = items[--count]; 
        items[count] = null;
        return obj;
    }

    /// <summary>
    /// Returns a synchronized (thread safe) wrapper for the stack.   
    /// </summary>
    /// <param name="stack">The stack to synchronize.</param>
    /// <returns>A synchronized stack</returns>
    public static ObjectStack Synchronized(ObjectStack stack)
    {
        if (stack == null)
            throw new ArgumentNullException("stack");
        return new SynchronizedStack(stack);
    }

    /// <summary>
    /// Copies the Stack to a new array.
    /// </summary>
    /// <returns>A new array holding a copy of the elements of the stack (preserving Stack order).</returns>
    public virtual object[] ToArray()
    {        
        object[] objArray = new Object[count];
        int i = 0;
        while (i < count)
        {
            objArray[i] = items[count - i - 1];
            i++;
        }
        return objArray;
    }
    
    /// <summary>
    /// Copies the stack to an existing one-dimensional System.Array,
    /// starting at the specified array index.
    /// </summary>
    /// <param name="array">The one-dimensional System.Array that is the destination off the elements copied from the stack. The System.Array must have zero-based indexing.</param>
    /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
    public virtual void CopyTo(Array array, int arrayIndex)
    {
        if (array == null)
            throw new ArgumentNullException("array");
        if (array.Rank != 1)
            throw new ArgumentException("Multi dimensional arrays are not supported.");
        if (arrayIndex < 0)
            throw new ArgumentOutOfRangeException("arrayIndex", "Index must not be negative.");             

        if (array.Length - arrayIndex < count)
            throw new ArgumentException("The destination collection is too small."); 
      
        int i = 0;
        if ( array is object[] ) 
        {
            object[] objArray = (object[]) array;
            while (i < count)
            {
                objArray[i + arrayIndex] = items[count - i - 1];
                i++;
            }
        }
        else 
        {
            while (i < count)
            {                    
                array.SetValue(items[count - i - 1], i + arrayIndex);
                i++;
            }                                       
        }        
    }

    /// <summary>
    /// Returns an System.Collections.IEnumerator for the stack.
    /// </summary>
    /// <returns>An System.Collections.IEnumerator for the stack.</returns>
    public virtual IEnumerator GetEnumerator()
    {
        return new StackEnumerator(this);
    }

    internal class ArrayAccessor
    {
        private ObjectStack stack;

        public ArrayAccessor(ObjectStack stack)
        {
            if (stack == null)
                throw new ArgumentNullException("stack");
            this.stack = stack;
        }

        public object[] Items
        {
            get
            {
                return stack.ToArray();
            }
        }
    }
    
    private class StackEnumerator : IEnumerator, ICopyable 
    {
        private ObjectStack stack;
        private int index;
        private int version;
        private object currentElement;
       
         internal StackEnumerator(ObjectStack stack)
        {
            this.stack = stack;
            version = stack.version;
            index = -2;
            currentElement = null;
        }
        
        [System.Security.SecuritySafeCritical]
        public object CloneShallow() 
        {
            return base.MemberwiseClone();
        }
        
        object ICopyable.Clone() 
        {
            return CloneShallow();
        }

        public virtual bool MoveNext() 
        {
          
            if (version != stack.version)
                throw new InvalidOperationException("The collection has changed since GetEnumerator was called.");

            if (index == -2) 
            {  // First call to enumerator.                    
                index = stack.count-1;
                bool hasNext = (index >= 0);
                if (hasNext)
                    currentElement = stack.items[index];
                return hasNext;
            }                
            if (index == -1) 
            {  // End of enumeration.
                return false;
            }

            bool retval = (--index >= 0);
            if (retval)
                currentElement = stack.items[index];
            else
                currentElement = null;
            return retval;
        }
             
        public virtual void Reset() 
        {
            if (version != stack.version)            
                throw new InvalidOperationException("The collection has changed since GetEnumerator was called.");          

            index = -2;
            currentElement = null;
        }

        object IEnumerator.Current 
        {
            get 
            {
                if (index == -2)
                {
                    throw new InvalidOperationException("The enumerator is positioned before the first element of the collection.");
                
                }                    
                if (index == -1) 
                {
                    throw new InvalidOperationException("The enumerator is positioned after the last element of the collection.");
                }
                return currentElement;                
            }
        }
    }

    // Implements a Stack that is synchronized. Wraps an underlying stack
    // by grabbing the SyncRoot when necessary. 
    private class SynchronizedStack : ObjectStack {
        private ObjectStack _s;
        private object _root;
        
        internal SynchronizedStack(ObjectStack stack) {
            _s = stack;
            _root = stack.SyncRoot;
        }

        public override bool Contains(object obj) {             
            lock(_root) {
                return _s.Contains(obj);
            }            
        }    

        public override int Count {
            get { 
                lock(_root) {
                    return _s.Count;
                }
            }
        }

        public override bool IsSynchronized {
            get {
                return true;
            }
        }
    
        public override void Clear() {
            lock(_root) {
                _s.Clear();
            }            
        }

        public override object Clone() {
            lock(_root) {
                return new SynchronizedStack((ObjectStack)_s.Clone());
            }            
        }

        public override void CopyTo(Array array, int arrayIndex) {
            lock(_root) {
                _s.CopyTo(array, arrayIndex);
            }
        }

        public override IEnumerator GetEnumerator() {
            lock(_root) {
                return _s.GetEnumerator();
            }
        }

        public override object Peek() {
            lock(_root) {
                return _s.Peek();
            }
        }

        public override object Pop() {
            lock(_root) {
                return _s.Pop();
            }
        }

        public override void Push(object value)
        {
            lock (_root)
            {
                _s.Push(value);
            }            
        }
        
        public override Object SyncRoot {
            get { 
                return _root;
            }
        }

        public override object[] ToArray() {
            lock(_root) {
                return _s.ToArray();
            }
        }
    }
}
