/*
 * A growable list of Single values kept in a backing array, where only the first count slots hold
 * live items. Add and Insert grow the array through EnsureCapacity, which doubles it and resizes
 * through SetCapacity. Removal shifts later items down and zeroes the freed slots. All range
 * operations check index and length against count rather than against the array length before
 * calling the matching System.Array method. Exception messages come from PdfNamedAction.b with a
 * numeric argument.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class FloatList
{
   private const Int32 DefaultCapacity = 16;  // Room allocated for items by default
   private Single[] items;          // The list's items
   private Int32 count;            // The list's count of items

   /// <summary>
   /// Starts with DefaultCapacity slots, so the first 16 Adds need no reallocation.
   /// </summary>
   public FloatList() 
   {
      items = new Single[DefaultCapacity];
   }

   /// <summary>
   /// A capacity of zero is allowed and gives an empty array; the first Add then grows it to 16
   /// through EnsureCapacity.
   /// </summary>
   public FloatList(Int32 capacity) 
   {
      if (capacity < 0) {
	 throw new 
	    ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
      }
      items = new Single[capacity];
   }

   public virtual Int32 Capacity  
   { 
      get { return items.Length; }
   }

   /// <summary>
   /// Reallocates the backing array and copies only the live items. Asking for fewer slots than
   /// count throws. Asking for zero or less resets the array to DefaultCapacity, so TrimToSize on
   /// an empty list leaves 16 slots, not 0.
   /// </summary>
   public virtual void SetCapacity(Int32 capacity) 
   {
      if (capacity != items.Length) 
      {
         if (capacity < count) 
         {
            throw new 
               ArgumentOutOfRangeException(PdfNamedAction.b("", 19));
         }
         if (capacity > 0) 
	   {
	      Single[] newItems = new Single[capacity];
	      if (count > 0) 
	      {
		 Array.Copy(items, 0, newItems, 0, count);
	      }
	      items = newItems;
	   } 
         else 
	   {
	      items = new Single[DefaultCapacity];
	   }
      }
   }

   public virtual Int32 Count
   {
      get { return count; }
   }

   public virtual Boolean IsReadOnly
   {
      get { return false; }
   }

   public virtual Boolean IsFixedSize {
      get { return false; }
   }

   public virtual Boolean IsSynchronized {
      get { return false; }
   }

   /// <summary>
   /// Returns the list itself as the lock object; the list takes no locks of its own, matching
   /// IsSynchronized being false.
   /// </summary>
   public virtual Object SyncRoot {
      get { return this; }
   }

   /// <summary>
   /// Both accessors accept only indexes below count, so the setter can overwrite items but cannot
   /// append; spare capacity past count is never reachable here.
   /// </summary>
   public virtual Single this[Int32 index]
   {
      get
      {
         if (index < 0 || index >= count) {
	    throw new 
	       ArgumentOutOfRangeException(PdfNamedAction.b("", 8));
         }
         return items[index];
      }
      set
      {
         if (index < 0 || index >= count) {
	    throw new 
	       ArgumentOutOfRangeException(PdfNamedAction.b("", 7));
         }
         items[index] = value;
      }
   }
   
   /// <summary>
   /// Returns the index the value landed at, because the post-increment yields the old count. For
   /// example, with 3 items the value goes to slot 3, 3 is returned and count becomes 4.
   /// </summary>
   public virtual Int32 Add(Single value) 
   {
      if (count == items.Length) 
      {
	 EnsureCapacity(count + 1);
      }
      items[count] = value;
      return count++;
   }

   /// <summary>
   /// After checking that index and length stay within count, this hands the slice items[index,
   /// index+length) to ArrayUtil.BinarySearchFloat and returns its result unchanged.
   /// </summary>
   public virtual Single ComputeRange(Int32 index, Int32 length, Single value)
   {
      if (index < 0) {
	 throw new 
	    ArgumentOutOfRangeException(PdfNamedAction.b("", 14));
      }
      if (length < 0) {
	 throw new 
	    ArgumentOutOfRangeException(PdfNamedAction.b("", 14));
      }
      if (count - index < length) {
	 throw new 
	    ArgumentException(PdfNamedAction.b("", 14));
      }
      return ArrayUtil.BinarySearchFloat(items, index, length, value);
   }

   public virtual Single ComputeAll(Single value) 
   {
      return ComputeRange(0, Count, value);
   }

   public virtual void Clear() 
   {
      // Zeroes only the live slots and keeps the array at its current capacity.
      Array.Clear(items, 0, count);
      count = 0;
   }

   /// <summary>
   /// The copy's capacity equals count, not this list's capacity, so an empty list clones to a
   /// zero-length array.
   /// </summary>
   public virtual FloatList Clone() 
   {
      FloatList copy = new FloatList(count);
      copy.count = count;
      Array.Copy(items, 0, copy.items, 0, count);
      return copy;
   }

   public virtual Boolean ContainsValue(Int32 value) 
   {
      for (Int32 i = 0; i < count; i++) {
	 // The Int32 argument is converted to Single for each comparison in this linear scan over the
	 // live items.
	 if (value == items[i]) {
	    return true;
	 }
      }
      return false;
   }

   /// <summary>
   /// Grows only when needed. A zero-length array becomes 16 slots, otherwise the length doubles
   /// (16 to 32), and min wins if it is larger still.
   /// </summary>
   private void EnsureCapacity(Int32 min) 
   {
      if (items.Length < min) 
      {
         Int32 newCapacity;
	 if (items.Length == 0) 
	   {
	      newCapacity = 16;
	   } 
	 else 
	   {
	      newCapacity = items.Length * 2;
	   }
	 if (newCapacity < min) 
	   {
	      newCapacity = min;
	   }
	 SetCapacity(newCapacity);
      }
   }

   public virtual Int32 IndexOf(Single value)
   {
      return (Array.IndexOf(items, value, 0, count));
   }
   
   public virtual Int32 IndexOfFrom(Single value, Int32 startIndex)
   {
      if (startIndex > count) {
	 throw new 
	    ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
      }
      // Searches from startIndex to the end of the live items; startIndex equal to count gives an
      // empty range.
      return (Array.IndexOf(items, value, startIndex, count - startIndex));
   }
       
   public virtual Int32 IndexOfRange(
       Single value, Int32 startIndex, Int32 length) 
   {
      if (startIndex + length > count) {
	 throw new 
	    ArgumentOutOfRangeException(PdfNamedAction.b("", 1));
      }
      return (Array.IndexOf(items, value, startIndex, length));
   }

   public virtual void Insert(Int32 index, Single value) 
   {
      if (index < 0 || index > count) {
	 throw new 
	    ArgumentOutOfRangeException(PdfNamedAction.b("", 6));
      }
      if (count == items.Length) 
      {
	 EnsureCapacity(count + 1);
      }
      if (index < count) 
      {
	 // Shifts the tail right by one to open the slot. For example, with count 5 and index 2, items
	 // 2..4 move to 3..5.
	 Array.Copy(items, index, items, index + 1, count - index);
      }
      items[index] = value;
      count++;
   }

   public virtual Int32 LastIndexOf(Single value) 
   {
      // On an empty list startIndex is -1, and LastIndexOfRange returns -1 instead of throwing.
      return(LastIndexOfRange(value, count - 1, count));
   }

   public virtual Int32 LastIndexOfFrom(Single value, Int32 startIndex) 
   {
      if (startIndex >= count) {
	 throw new 
	    ArgumentOutOfRangeException(PdfNamedAction.b("", 0));
      }
      // Searches backward from startIndex down to slot 0, which is startIndex + 1 items.
      return (LastIndexOfRange(value, startIndex, startIndex + 1));
   }
   
   public virtual Int32 LastIndexOfRange(Single value, Int32 startIndex, Int32 length) 
   {
      if (startIndex < 0 || startIndex >= count)
      {
	 if (count == 0) {
	    return -1;
	 }
	  throw new 
	     ArgumentOutOfRangeException(PdfNamedAction.b("", 5));
      }
      // The backward range must not run below slot 0, so length can be at most startIndex + 1.
      if (length < 0 || length > startIndex + 1) {
	 throw new 
	    ArgumentOutOfRangeException(PdfNamedAction.b("", 5));
      }
      return (Array.LastIndexOf(items, value, startIndex, length));
   }

   public virtual void Remove(Single value)
   {
      Int32 index = IndexOf(value);
      if (index >= 0) 
      {
	 RemoveAt(index);
      }
   }

   public virtual void RemoveAt(Int32 index) 
   {
      if (index < 0 || index >= count)
      {
	 throw new 
	    ArgumentOutOfRangeException(PdfNamedAction.b("", 7));
      }
      // Count is decremented first, so count - index is exactly the number of items after the
      // removed one.
      count--;
      if (index < count) 
      {
	 Array.Copy(items, index + 1, items, index, count - index);
      }
      // Zeroes the vacated last slot so no stale value remains past count.
      items[count] = 0;
   }

   public virtual void RemoveRange(Int32 index, Int32 length) 
   {
      if (index < 0) {
	 throw new 
	    ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
      }
      if (length < 0) {
	 throw new 
	    ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
      }
      if (count - index < length) {
	 throw new 
	    ArgumentException(PdfNamedAction.b("", 11));
      }
      Int32 oldCount = count;
      count -= length;
      if (index < count) {
	 // For example, with count 10, index 2 and length 3, count becomes 7, items 5..9 move to 2..6,
	 // and the loop below zeroes slots 7..9.
	 Array.Copy(items, index + length, items, index, count - index);
      }
      while (count < oldCount) items[--oldCount] = 0;
   }

   public virtual void Reverse() 
   {
      ReverseRange(0, Count);
   }

   public virtual void ReverseRange(Int32 index, Int32 length)
   {
      if (index < 0) {
	 throw new 
	    ArgumentOutOfRangeException(PdfNamedAction.b("", 15));
      }
      if (length < 0) {
	 throw new 
	    ArgumentOutOfRangeException(PdfNamedAction.b("", 15));
      }
      if (count - index < length) {
	 throw new 
	    ArgumentException(PdfNamedAction.b("", 15));
      }
      Array.Reverse(items, index, length);
   }

   public virtual void Sort() 
   {
      SortRange(0, Count);
   }

   public virtual void SortRange(Int32 index, Int32 length) 
   {
      if (index < 0) {
	 throw new 
	    ArgumentOutOfRangeException(PdfNamedAction.b("", 15));
      }
      if (length < 0) {
	 throw new 
	    ArgumentOutOfRangeException(PdfNamedAction.b("", 15));
      }
      if (count - index < length) {
	 throw new 
	    ArgumentException(PdfNamedAction.b("", 15));
      }
      // Sorts only the given slice of live items in ascending order, using the default Single
      // comparison.
      Array.Sort(items, index, length);
   }

   public virtual Single[] ToArray() 
   {
      Single[] result = new Single[count];
      Array.Copy(items, 0, result, 0, count);
      return result;
   }

   public virtual void TrimToSize() 
   {
      // Shrinks the array to exactly count slots, except an empty list, which SetCapacity resets
      // to DefaultCapacity.
      SetCapacity(count);      
   }
   
   public override String ToString() 
   {
      StringBuilder builder = new StringBuilder();
      for (Int32 i = 0; i < Count; i++) 
      {
	 builder.Append(this[i]);
	 // Adds the separator between items only, never after the last one; an empty list yields an
	 // empty string.
	 if (i < Count - 1) 
	   {
	      builder.Append(PdfNamedAction.b("", 6));
	   }
      }
      return builder.ToString();
   }
}
