using System;
using System.Text;
namespace LanvoDex.General.Paper.Drawing.Rendering.Common
{
    /// <summary>
    /// Represents an array that can contain integers.
    /// </summary>
    public class IntList
    {
        private const int DefaultCapacity = 4;
        private int[] _items;
        private int _count;
        private static readonly int[] Empty = new int[0];
        private static int System_Reference;
        /// <summary>
        /// Creates a new instance of IntList class with an allocated capacity.
        /// </summary>
        /// <returns>Created object.</returns>
        public static IntList CreateAllocated()
        {
            return new IntList(IntList.DefaultCapacity * 4);
        }
        /// <summary>
        /// Creates a new instance of IntList class. 
        /// </summary>
        public IntList()
        {
            _items = IntList.Empty;
        }
        /// <summary>
        /// Creates a new instance of IntList class with given capacity.
        /// </summary>
        /// <param name="capacity">Capacity of the IntList.</param>
        public IntList(int capacity)
        {
            PdfExceptionManager.CheckNonNegative(capacity, "capacity");
            _items = new int[capacity];
        }
        /// <summary>
        /// Creates a new instance of IntList class with given array.
        /// </summary>
        /// <param name="array">Init capacity and content.</param>
        public IntList(int[] array)
            : this(array, true)
        {
        }
        /// <summary>
        /// Creates a new instance of IntList class with given array.
        /// </summary>
        /// <param name="array">Array to init capacity and content.</param>
        /// <param name="needCopy">If set to false,then set the given array to _items directly; if set
        /// to true,then first copy the original content of given array to _items.</param>
        public IntList(int[] array, bool needCopy)
        {
            PdfExceptionManager.CheckNotNull(array, "array");
            _count = array.Length;
            if (needCopy)
            {
                _items = new int[_count];
                array.CopyTo(_items, 0);
            }
            else
            {
                _items = array;
            }
        }
        /// <summary>
        /// Creates a new instance of IntList class with the given IntList object.
        /// </summary>
        /// <param name="list">IntList object to init the capacity and elements.</param>
        public IntList(IntList list)
        {
            PdfExceptionManager.CheckNotNull(list, "list");
            _items = list.ToArray();
            _count = list._count;
        }
        /// <summary>
        /// Adds an element to the list.
        /// </summary>
        /// <param name="item">Element needed to add.</param>
        public void Add(int item)
        {
            EnsureCapacity(_count + 1);
            _items[_count++] = item;
        }
        /// <summary>
        /// Add elements in int array to the list.
        /// </summary>
        /// <param name="array">Elements needed to add.</param>
        public void AddRange(int[] array)
        {
            InsertRange(_count, array);
        }
        /// <summary>
        /// Add elements in another IntList object to the current list.
        /// </summary>
        /// <param name="list">Another IntList needed to add.</param>
        public void AddRange(IntList list)
        {
            InsertRange(_count, list);
        }
        /// <summary>
        /// Returns the zero-based index of the element.
        /// </summary>
        /// <param name="item">Element needed to search.</param>
        /// <returns>Returned element index.</returns>
        public int BinarySearch(int item)
        {
            return BinarySearch(0, _count, item);
        }
        /// <summary>
        /// Search an element in a specified range.
        /// </summary>
        /// <param name="index">Init index of the search.</param>
        /// <param name="count">Length of the search range.</param>
        /// <param name="item">Element searched for.</param>
        /// <returns>Returned the element index.</returns>
        public int BinarySearch(int index, int count, int item)
        {
            CheckRange(index, count);
            return ArraySearchHelper.BinarySearch(_items, index, count, item);
        }
        private void CheckIndex(int index)
        {
            PdfExceptionManager.CheckInRange(index, 0, _count - 1, "index");
        }
        private void CheckInsertIndex(int index)
        {
            PdfExceptionManager.CheckInRange(index, 0, _count, "index");
        }
        private void CheckRange(int index, int count)
        {
            PdfExceptionManager.CheckNonNegative(index, "index");
            PdfExceptionManager.CheckNonNegative(count, "count");
            if (index + count > _count)
            {
                throw new ArgumentException("index and count exceed length of list");
            }
        }
        /// <summary>
        /// Empties the list.
        /// </summary>
        public void Clear()
        {
            System.Array.Clear(_items, 0, _count);
            _count = 0;
        }
        /// <summary>
        /// Returns is the list contain a specified element.
        /// </summary>
        /// <param name="item">Element searched for.</param>
        /// <returns>Contained or not.</returns>
        public bool Contains(int item)
        {
            if (_count == 0)
            {
                return false;
            }
            return IndexOf(item) >= 0;
        }
        /// <summary>
        /// Copy all elements in the current list to the target array.
        /// </summary>
        /// <param name="array">A target int array.</param>
        public void CopyTo(int[] array)
        {
            CopyTo(array, 0);
        }
        /// <summary>
        /// Copy all elements in the current list to the target array.
        /// </summary>
        /// <param name="array">A target int array.</param>
        /// <param name="arrayIndex">Index of the target array where the copy begins.</param>
        public void CopyTo(int[] array, int arrayIndex)
        {
            System.Array.Copy(_items, 0, array, arrayIndex, _count);
        }
        /// <summary>
        /// Copy a range of elements in the current list to the target array.
        /// </summary>
        /// <param name="index">Starting index of the copy.</param>
        /// <param name="array">A target array.</param>
        /// <param name="arrayIndex">Index of the target array wher the copy begins.</param>
        /// <param name="count">Number of elements copied.</param>
        public void CopyTo(int index, int[] array, int arrayIndex, int count)
        {
            CheckRange(index, count);
            System.Array.Copy(_items, index, array, arrayIndex, count);
        }
        void EnsureCapacity(int min)
        {
            if (_items.Length < min)
            {
                int num = _items.Length == 0 ? DefaultCapacity : _items.Length * 2;
                if (num < min)
                {
                    num = min;
                }
                Capacity = num;
            }
        }
        /// <summary>
        /// Gets the range.
        /// </summary>
        /// <param name="index">The range start index.</param>
        /// <param name="count">The counted range.</param>
        /// <returns>Returns the new list of selected range.</returns>
        public IntList GetRange(int index, int count)
        {
            CheckRange(index, count);
            IntList list = new IntList(count);
            System.Array.Copy(_items, index, list._items, 0, count);
            list._count = count;
            return list;
        }
        /// <summary>
        /// Searches for a specified element and returns the zero-based index of the element.
        /// </summary>
        /// <param name="item">The element searched for.</param>
        /// <returns>If find it,then return the index of the element,else return -1.</returns>
        public int IndexOf(int item)
        {
            return IndexOf(item, 0);
        }
        /// <summary>
        /// Searches for a specified element and returns the zero-based index of the element.
        /// </summary>
        /// <param name="item">The element searched for.</param>
        /// <param name="index">The start index to search.</param>
        /// <returns>If find it,then return the index of the element,else return -1.</returns>
        public int IndexOf(int item, int index)
        {
            return IndexOf(item, index, _count - index);
        }
        /// <summary>
        /// Searches for a specified element and returns the zero-based index of the element.
        /// </summary>
        /// <param name="item">The element searched for.</param>
        /// <param name="index">The start index to search.</param>
        /// <param name="count">The length of the range to search.</param>
        /// <returns>If find it,then return the index of the element,else return -1.</returns>
        public int IndexOf(int item, int index, int count)
        {
            CheckRange(index, count);
            return System.Array.IndexOf<int>(_items, item, index, count);
        }
        /// <summary>
        /// Inserts an element into the current list at the specified index.
        /// </summary>
        /// <param name="index">The index where the item will be insert.</param>
        /// <param name="item">The object will be inserted.</param>
        public void Insert(int index, int item)
        {
            CheckInsertIndex(index);
            EnsureCapacity(_count + 1);
            if (index < _count)
            {
                System.Array.Copy(_items, index, _items, index + 1, _count - index);
            }
            _items[index] = item;
            _count++;
        }
        /// <summary>
        /// Inserts an element into the current list at the specified index.
        /// </summary>
        /// <param name="index">The index where the item will be insert.</param>
        /// <param name="array">The int array where the items to insert.</param>
        public void InsertRange(int index, int[] array)
        {
            PdfExceptionManager.CheckNotNull(array, "array");
            InsertRange(index, array, array.Length);
        }
        /// <summary>
        /// Inserts an element into the current list at the specified index. 
        /// </summary>
        /// <param name="index">The index where the item will be insert.</param>
        /// <param name="list">The IntList where the items to insert.</param>
        public void InsertRange(int index, IntList list)
        {
            PdfExceptionManager.CheckNotNull(list, "list");
            InsertRange(index, list._items, list._count);
        }
        private void InsertRange(int index, int[] note, int length)
        {
            CheckInsertIndex(index);
            if (length == 0)
            {
                return;
            }
            EnsureCapacity(_count + length);
            if (index < _count)
            {
                System.Array.Copy(_items, index, _items, index + length, _count - index);
            }
            if (_items != note)
            {
                System.Array.Copy(note, 0, _items, index, length);
            }
            else
            {
                System.Array.Copy(_items, 0, _items, index, index);
                System.Array.Copy(_items, index + length, _items, index * 2, _count - index);
            }
            _count += length;
        }
        /// <summary>
        /// Returns the zero-based index of the last occurrence of a value in the current list.
        /// </summary>
        /// <param name="item">Element searched for.</param>
        /// <returns>If find it,then return the index of the element,else return -1.</returns>
        public int LastIndexOf(int item)
        {
            return LastIndexOf(item, _count - 1);
        }
        /// <summary>
        /// Returns the zero-based index of the last occurrence of a value in the current list,
        /// </summary>
        /// <param name="item">Element searched for.</param>
        /// <param name="index">Starting index of the search.</param>
        /// <returns>If find it,then return the index of the element,else return -1.</returns>
        public int LastIndexOf(int item, int index)
        {
            return LastIndexOf(item, index, index + 1);
        }
        /// <summary>
        /// Returns the zero-based index of the last occurrence of a value in the current list,
        /// </summary>
        /// <param name="item">Element searched for.</param>
        /// <param name="index">Starting index of the search.</param>
        /// <param name="count">Length of range.</param>
        /// <returns>If find it,then return the index of the element,else return -1.</returns>
        public int LastIndexOf(int item, int index, int count)
        {
            CheckIndex(index);
            int num = _count - 1 - index;
            CheckRange(num, count);
            return System.Array.LastIndexOf<int>(_items, item, index, count);
        }
        /// <summary>
        /// Removes the first occurrence of a given element from the current list.
        /// </summary>
        /// <param name="item">Element string for.</param>
        /// <returns>True if find,else false.</returns>
        public bool Remove(int item)
        {
            int num = IndexOf(item);
            if (num >= 0)
            {
                RemoveAt(num);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Removes an element from the list at the specified index.
        /// </summary>
        /// <param name="index">Index of the element to remove.</param>
        public void RemoveAt(int index)
        {
            CheckIndex(index);
            _count--;
            if (index < _count)
            {
                System.Array.Copy(_items, index + 1, _items, index, _count - index);
            }
            _items[_count] = System_Reference;
        }
        /// <summary>
        /// Removes a range of elements from the list.
        /// </summary>
        /// <param name="index">Starting index of the range.</param>
        /// <param name="count">Number of elements to remove.</param>
        public void RemoveRange(int index, int count)
        {
            CheckRange(index, count);
            if (count == 0)
            {
                return;
            }
            _count -= count;
            if (index < _count)
            {
                System.Array.Copy(_items, index + count, _items, index, _count - index);
            }
            System.Array.Clear(_items, _count, count);
        }
        /// <summary>
        /// Reverses the order of the elements in the current list.
        /// </summary>
        public void Reverse()
        {
            Reverse(0, _count);
        }
        // The reverse range of elements.
        /// <summary>
        /// Reverses the order of the elements in the specified range.
        /// </summary>
        /// <param name="index">Index of the range.</param>
        /// <param name="count">Number of elements to reverse.</param>
        public void Reverse(int index, int count)
        {
            CheckRange(index, count);
            System.Array.Reverse(_items, index, count);
        }
        /// <summary>
        /// Sorts the elements in the current list.
        /// </summary>
        public void Sort()
        {
            Sort(0, _count);
        }
        // The sorted range of elements
        // <summary>
        //Sorts the elements in the specified range.
        // </summary>
        // <param name="index">Index of the range.</param>
        //<param name="count">Number of elements to sort.</param>
        public void Sort(int index, int count)
        {
            CheckRange(index, count);
            System.Array.Sort<int>(_items, index, count);
        }
        /// <summary>
        /// Copies the elements to a new array.
        /// </summary>
        /// <returns>Returns the new array that contains the elements.</returns>
        public int[] ToArray()
        {
            int[] sourceArray = new int[_count];
            System.Array.Copy(_items, 0, sourceArray, 0, _count);
            return sourceArray;
        }
        /// <summary>
        /// Returns the string of the elements.
        /// </summary>
        /// <returns>Returned string.</returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            for (int num = 0; num < _count; num++)
            {
                if (num != 0)
                {
                    builder.Append(", ");
                }
                builder.Append(_items[num]);
            }
            return builder.ToString();
        }
        /// <summary>
        /// Sets the capacity of the list to the actual number elements.
        /// </summary>
        public void TrimExcess()
        {
            int num = (int)(_items.Length * 0.9);
            if (_count < num)
            {
                Capacity = _count;
            }
        }
        /// <summary>
        /// Gets or sets the total number of elements the internal data structure can hold.
        /// </summary>
        public int Capacity
        {
            get
            {
                return _items.Length;
            }
            set
            {
                if (value == _items.Length)
                {
                    return;
                }
                PdfExceptionManager.CheckNonNegative(value, "capacity");
                if (value < _count)
                {
                    throw new ArgumentOutOfRangeException("value", "capacity was less than the current size.");
                }
                if (value > 0)
                {
                    int[] destinationArray = new int[value];
                    if (_count > 0)
                    {
                        System.Array.Copy(_items, 0, destinationArray, 0, _count);
                    }
                    _items = destinationArray;
                }
                else
                {
                    _items = Empty;
                }
            }
        }
        /// <summary>
        /// Gets the number of elements contained in the list.
        /// </summary>
        public int Count
        {
            get
            {
                return _count;
            }
        }
        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        public int this[int index]
        {
            get
            {
                CheckIndex(index);
                return _items[index];
            }
            set
            {
                CheckIndex(index);
                _items[index] = value;
            }
        }
    }
}
