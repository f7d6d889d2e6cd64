using System;

internal class DoubleList
{
    private const int MinimumCapacity = 4;
    private double[] items;
    private int size;
    private static readonly double[] EmptyArray;
    private static double defaultValue;

    public static DoubleList Create() {
        return new DoubleList(16);
    }

    public DoubleList() {
        items = EmptyArray;
    }

    //
    // Construct an empty DoubleList with the requested capacity.
    //
    //      IN:
    //          capacity
    //              - number of units of initial storage
    //

    public DoubleList(int capacity) {
        Guard.NotNegative(capacity, "capacity");

        items = new double[capacity];
    }
    
    //
    // Construct a DoubleList and copy the elements of this
    // array into the new one.
    //
    //      IN:
    //          arr
    //              - the source of the initializing elements
    //

    public DoubleList(double[] arr) : this (arr, true) {
    }
    
    //
    // used to construct a DoubleList from a double array
    // the newCollection denotes if a new collection must be created or not.
    //
    // If newCollection is true, create a new array and copy the double array elements
    // to the new array. 
    //
    // If newCollection is false, then the passed double array will be used as the internal store
    // in the DoubleList
    //
    public DoubleList(double[] arr, bool newCollection) {
        Guard.NotNull(arr, "A_0");

        size = arr.Length;

        if (newCollection) {
            items = new double[size];
            arr.CopyTo(items, 0);
        } else {
            items = arr;
        }
    }


    //
    // copy constructor
    //


    public DoubleList(DoubleList collection) {
        Guard.NotNull(collection, "A_0");

        items = collection.ToArray();
        size = collection.size;
    }

    //-----------------------------------------------------
    //
    //  Public Methods
    //
    //-----------------------------------------------------

    #region Public Methods

    #region Data IO

    //
    // Append double to the collection
    //
    //      IN:
    //          val
    //              - the value to append
    //


    public void Add(double val) {
        EnsureCapacity(size + 1);
        items[size++] = val;
    }

    //
    // Append an array of doubles to the end of the collection
    //
    //      IN:
    //          val
    //              - array of values to append
    //

    public void AddRange(double[] val) {
        InsertRange(size, val);
    }

    //
    // Append the value of another DoubleList to the end of this collection.
    //
    //      IN:
    //          val
    //              - collection to append
    //

    public void AddRange(DoubleList val) {
        InsertRange(size, val);
    }

    //
    //  Find the first instance of val in the collection and return its index.
    //  If no instance is found, -1 will be returned.
    //
    //      IN:
    //          val
    //              - the value to locate
    //
    //      RETURN:
    //          -1   if val is not in the collection
    //          ow   the index of the first occurrence
    //

    public int IndexOf2(double val) {
        return IndexOfRange(0, size, val);
    }

    //
    //  Find an instance of val in the range of the collection starting at
    //  startIndex and running for count elements and return its index. If no
    //  instance is found, -1 will be returned.
    //
    //      IN:
    //          startIndex
    //              - starting index of the range
    //          count
    //              - number of elements from startIndex to check for val
    //          val
    //              - the value to find
    //
    //      RETURN:
    //          -1   if val is not in the range 
    //          ow   index of the first occurrence
    //

    public int IndexOfRange(int startIndex, int count, double val) {
        ValidateRange(startIndex, count);

        return ArrayHelper.IndexOf(items, startIndex, count, val);

    }

    //
    // Verify that index refers to a valid portion of the collection.  An exception will be
    // thrown if index is invalid.
    //
    //      IN:
    //          index
    //              - the index into the collection to check
    //

    private void ValidateIndex(int index) {
        Guard.InRange(index, 0, size - 1, "index");
    }

    //
    // validate index
    // This function will validate whether index is a valid index for 
    // inserting into the DoubleList.
    //
    // Index validation rules:
    //   0 <= index <= size
    // 

    private void ValidateInsertIndex(int index) {
        Guard.InRange(index, 0, size, "index");
    }

    //
    // validate index and count
    // This function will validate whether startIndex and count is a valid range
    // in this DoubleList
    //
    // index validation rules:
    //   0 <= index
    //
    // count validation rules:
    //   0 <= count
    //   index + count <= size
    // 

    private void ValidateRange(int index, int count) {
        Guard.NotNegative(index, "index");
        Guard.NotNegative(count, "count");

        if (index + count > size) {
            throw new ArgumentException("index/count");
        }
    }

    //
    // Reinitialize the collection to be empty.
    //

    public void Clear() {
        Array.Clear(items, 0, size);
        size = 0;
    }

    //
    // Find an instance of val in the collection
    //
    //      IN:
    //          val
    //              - the value to find in the collection
    //
    //      RETURN:
    //          true	if val is contained in the collection
    //          false	otherwise
    //

    public bool Contains(double val) {
        if (size == 0) {
            return false;
        } else {
            return IndexOf(val) >= 0;
        }
    }

    //
    //  Copy the contents of this to another array.
    //
    //      IN:
    //          array
    //              - the target array for the copy
    //
    //      ASSERT:
    //          this.Count <= array.Length
    //

    public void CopyTo(double[] array) {
        CopyTo(array, 0);
    }

    //
    //  Copy the contents of this collection to an array, starting at the
    //  indicated index.
    //
    //      IN:
    //          array
    //              - the target array for the copy
    //          index
    //              - the desired starting location in the destination array
    //
    //      ASSERT:
    //          this.Count + index <= array.Length
    //

    public void CopyTo(double[] array, int index) {
        Array.Copy(items, 0, array, index, size);
    }

    //
    //  Copy a range of elements from the list to an external array.
    //
    //      IN:
    //          startIndex
    //              - index to start copying from
    //          array
    //              - the array to copy to
    //          arrayIndex
    //              - starting location in the target array
    //          count
    //              - number of elements to copy
    //

    public void CopyTo(int startIndex, double[] array, int arrayIndex, int count) {
        ValidateRange(startIndex, count);

        Array.Copy(items, startIndex, array, arrayIndex, count);
    }

    //
    //  Ensure that the internal data structure is large enough for the
    //  requested capacity, otherwise reallocate as necessary.
    //  This will not reduce the capacity of the collection ever.
    //      IN:
    //          capacity
    //
    //

    private void EnsureCapacity(int capacity) {
        int newCapacity;

        if ((items.Length >= capacity)) {
            return;
        }

        newCapacity = 4;

        if (items.Length != 0) {
            newCapacity = (items.Length * 2);
        }

        if ((newCapacity < capacity)) {
            newCapacity = capacity;
        }

        SetCapacity(newCapacity);
    }

    //
    //  Return a copy of a range of the collection from startIndex though 
    //  startIndex + count
    //
    //      IN:
    //          startIndex
    //              - starting location in this collection
    //          count
    //              - number of elements to copy
    //
    //      RETURN:
    //          new DoubleList
    //
    //      ASSERT:
    //          Count >= startIndex + count
    //

    public DoubleList GetRange(int startIndex, int count) {
        ValidateRange(startIndex, count);

        // Create and copy into the new collection
        DoubleList newCollection = new DoubleList(count);
        Array.Copy(items, startIndex, newCollection.items, 0, count);

        newCollection.size = count;
        return newCollection;
    }

    //
    // Returns the index of the first occurrence of an element with the
    // specified value.  This is a strict match and no conversion is applied
    // to the element to be searched.
    //
    //      IN:
    //          val
    //              - the value to find
    //      RETURN:
    //          int
    //              - the index if an exist element is found or -1
    //

    public int IndexOf(double val) {
        return IndexOf(val, 0);
    }

    //
    //  Returns the index of the first occurrence of the element searching
    //  from the start of the list.  This is a strict match and no conversion
    //  is applied to the element to be searched.
    //
    //      IN:
    //          val
    //              - the value to search for in the list
    //          startIndex
    //              - the index to start the search at
    //
    //      RETURN:
    //          int
    //              - the index of the found value or -1
    //

    public int IndexOf(double val, int startIndex) {
        return IndexOf(val, startIndex, size - startIndex);
    }

    //
    //  Returns the index of the first occurrence of the element searching
    //  from the start of the list.  This is a strict match and no conversion
    //  is applied to the element to be searched.
    //
    //      IN:
    //          val
    //              - the value to search for in the list
    //          startIndex
    //              - the index to start the search at
    //          count
    //              - the number of items to search
    //
    //      RETURN:
    //          int
    //              - the index of the found value or -1
    //

    public int IndexOf(double val, int startIndex, int count) {
        ValidateRange(startIndex, count);

        return Array.IndexOf(items, val, startIndex, count);
    }

    //
    //  Insert the specified value at this index. At each position including and
    //  following index in the collection, the old value will be replaced with
    //  the value that preceeded it.
    //
    //      IN:
    //          index
    //              - the index to insert at
    //          val
    //              - the value to insert into the collection
    //

    public void Insert(int index, double val) {
        ValidateInsertIndex(index);

        EnsureCapacity(size + 1);

        if (index < size) {
            Array.Copy(items, index, items, index + 1, size - index);
        }

        items[index] = val;
        size++;
    }

    //
    //  Insert the specified values at this index. At each position including and
    //  following index in the collection, the old value will be replaced with
    //  the value that preceeded it.
    //
    //      IN:
    //          index
    //              - the index to insert at
    //          value
    //              - the values to insert into the collection
    //

    public void InsertRange(int index, double[] value) {
        Guard.NotNull(value, "value");
        InsertRange(index, value, value.Length);
    }

    //
    //  Insert the specified collection at this index. At each position
    //  including and following index in the collection, the old value will be
    //  replaced with the value that preceeded it.
    //
    //      IN:
    //          index
    //              - the index to insert at
    //          value
    //              - the collection to insert into the collection
    //

    public void InsertRange(int index, DoubleList value) {
        Guard.NotNull(value, "value");
        InsertRange(index, value.items, value.size);
    }

    //
    //  Insert the specified range at an index. At each position including 
    //  and following index in the collection, the old value will be replaced 
    //  with the value that preceeded it.
    //
    //      IN:
    //          index
    //              - the index to insert at
    //          value
    //              - the values to insert into the collection
    //          count
    //              - the number of values to insert

    private void InsertRange(int index, double[] value, int count) {
        ValidateInsertIndex(index);

        if (count == 0) {
            return;
        }

        EnsureCapacity(size + count);

        if (index < size) {
            Array.Copy(items, index, items, (index + count), (size - index));
        }

        if (items != value) {
            Array.Copy(value, 0, items, index, count);
        } else {
            // inserting the array into itself
            Array.Copy(items, 0, items, index, index);
            Array.Copy(items, (index + count), items, (index * 2), (size - index));
        }

        size += count;
    }

    //
    //  Returns the index of the last occurrence of the element searching
    //  from the end of the list to the begining.  This is a strict match
    //  and no conversion is applied to the element to be searched.
    //
    //      IN:
    //          val
    //              - the value to search for in the list
    //
    //      RETURN:
    //          - the index of the found value or -1
    //

    public int LastIndexOf(double val) {
        return LastIndexOf(val, (size - 1));
    }

    //
    //  Returns the index of the first occurrance of the element searching 
    //  from the startIndex toward the start.  This is a strict match and 
    //  no conversion is applied to the element to be searched.
    //
    //      IN:
    //          val
    //              - the value to search for in the list
    //          startIndex
    //              - the index to start the search at
    //
    //      RETURN:
    //          - the index of the found value or -1
    //

    public int LastIndexOf(double val, int startIndex) {
        return LastIndexOfRange(val, startIndex, (startIndex + 1));
    }

    //
    //  Returns the index of the first occurrance of the element searching 
    //  from the startIndex toward the start.  This is a strict match and 
    //  no conversion is applied to the element to be searched.
    //
    //      IN:
    //          val
    //              - the value to search for in the list
    //          startIndex
    //              - the index to start the search at
    //          count
    //              - the number of items to search
    //
    //      RETURN:
    //          - the index of the found value or -1
    //

    public int LastIndexOfRange(double val, int startIndex, int count) {
        ValidateIndex(startIndex);

        int tmp = ((size - 1) - startIndex);

        ValidateRange(tmp, count);

        return Array.LastIndexOf(items, val, startIndex, count);
    }

    //
    //  Removes the first occurrance of the specified value.
    //
    //      IN:
    //          val
    //              - the value to remove
    //
    //      RETURN:
    //          true if it removed the specified value, false otherwise
    //

    public bool Remove(double val) {
        int index = IndexOf(val);

        if ((index >= 0)) {
            RemoveAt(index);
            return true;
        }

        return false;
    }

    //
    //  Removes the element at the specified index. 
    //
    //      IN:
    //          index
    //              - the index of the element to remove
    //

    public void RemoveAt(int index) {
        ValidateIndex(index);

        size--;

        if (index < size) {
            Array.Copy(items, (index + 1), items, index, (size - index));
        }

        items[size] = defaultValue;
    }

    //
    //  Remove a range of elements from the collection starting at 'index' and
    //  removing 'count' elements.
    //
    //      IN:
    //          index
    //              - the index where the remove should start
    //          count
    //              - the number of elements to remove
    //

    public void RemoveRange(int index, int count) {
        ValidateRange(index, count);

        if (count == 0) {
            return;
        }

        size -= count;

        if ((index < size)) {
            Array.Copy(items, (index + count), items, index, (size - index));
        }

        Array.Clear(items, size, count);
    }
    
	//
	// Reverses the order of the elements in the entire DoubleList
	//
	//

    public void Reverse() {
        Reverse(0, size);
    }

    //
    // Reverses the order of the elements in the specified range
    //
    //      IN:
    //          index
    //              - starting index of the elements to reverse
    //          count
    //              - number of elements to reverse
    //

    public void Reverse(int index, int count) {
        ValidateRange(index, count);

        Array.Reverse(items, index, count);
    }
    
	//
	// Reorders the items in the collection into ascending order.
	//
    
    public void Sort() {
        Sort(0, size);
    }
    
    //
    // Reorders the items in the range specified by index and
    // count into ascending order.
    //
    //      IN:
    //          index
    //              - starting index of the elements to sort
    //          count
    //              - number of elements to sort
    //

    public void Sort(int index, int count) {
        ValidateRange(index, count);
        Array.Sort(items, index, count);
    }

    //
    // Returns a copy of the elements of the collection.
    //
    //      RETURN:
    //          double[]
    //              - copy of a collection 
    //

    public double[] ToArray() {
        double[] array = new double[size];
        Array.Copy(items, 0, array, 0, size);
        return array;
    }

    #endregion Data IO

    //
    //  Return the collection as a delimited string.
    //
    //		RETURN:
    //			the collection as a string
    //

    public override string ToString() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        for (int i = 0; i < size; i++) {
            if (i != 0) {
                builder.Append("Memory::Dynamic01/HashObjects::Table01");
            }

            builder.Append(items[i]);
        }

        return builder.ToString();
    }

    //
    // Shrinks the internal storage to the number of elements when less
    // than 90 percent of the capacity is in use.
    //

    public void TrimToSize() {
        int threshold = (int) (items.Length * 0.9);

        if (size < threshold) {
            SetCapacity(size);
        }
    }

    public int GetCapacity() {
        return items.Length;
    }

    //
    // Resize the internal storage to the specified capacity.  The capacity
    // may not be less than the number of elements in the collection.
    //
    // capacity
    // the new capacity for the collection
    //

    public void SetCapacity(int capacity) {
        if (capacity == items.Length) {
            return;
        }

        Guard.NotNegative(capacity, "capacity");

        if (capacity < size) {
            throw new ArgumentOutOfRangeException("capacity", "capacity");
        }

        if (capacity > 0) {
            double[] newItems = new double[capacity];

            if (size > 0) {
                Array.Copy(items, 0, newItems, 0, size);
            }

            items = newItems;
        } else {
            items = EmptyArray;
        }
    }

    //
    // Number of elements contained in the collection.
    //

    public int GetCount() {
        return size;
    }

    //
    // Indexer to gain access to the element at the specified index.  This
    // validates the index is less than the number of elements in the
    // collection.  If the index is not valid an exception is raised.
    //

    public double this[int index] {
        get {
            ValidateIndex(index);

            return items[index];
        }
        set {
            ValidateIndex(index);

            items[index] = value;
        }
    }

    #endregion Public Methods

    static DoubleList() {
        EmptyArray = new double[0];
    }
}
