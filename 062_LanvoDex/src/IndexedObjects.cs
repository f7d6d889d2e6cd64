/*
 * Presents a movable window over an ArrayList, described by Offset and Length, so callers can drop
 * items from the front with Skip and from the back with Truncate without copying the list. The
 * setters clamp: Offset never passes End, and Length never runs past Items.Count.
 */
using System;
using System.Collections;

internal class IndexedObjects 
{
   // This constructor takes an ArrayList.
   public IndexedObjects(ArrayList arr)
   {
       if (arr == null)
       {
           throw new ArgumentNullException("arr");
       }
       // Items must be set before Length, because the Length setter reads Items.Count; setting
       // Offset to 0 then runs while Length is still 0.
       Items = arr;
       Offset = 0;
       Length = arr.Count;
   }        

   public object First
   {
       get
       {
           return GetItem(0);
       }
   }

   public bool HasItems
   {
       get
       {
           return Length > 0;
       }
   }

   public object Last
   {
       get
       {
           return GetItem(Length - 1);
       }
   }

   public object GetItem(int index) 
   {
       if (index < 0 || index >= Length)
       {
           throw new ArgumentOutOfRangeException("Index out of Boundary");
       }
       return Items[Offset + index];
   }
               
   public IndexedObjects Clone()
   {
       // Shallow copy: the clone shares the same ArrayList but moves its window independently.
       return (IndexedObjects)this.MemberwiseClone();
   }

   public void Skip(int number)
   {       
       // Example with 10 items: Skip(3) gives Offset 3 and Length 7, keeping End at 10; skipping
       // past End leaves Offset at End and Length 0.
       Offset += number;
   }

   public void Truncate(int number)
   {      
       // Continuing the example, Truncate(2) sets End to 8, so Length becomes 5; cutting below
       // Offset gives Length 0.
       End = End - number;
   }            
       
   public int End
   {
       get
       {
           return Offset + Length;
       }
       set
       {
           if ( value < Offset )
           {
               Length = 0;
           }
           else
           {
               Length = value - m_cap;
           }
       }
   }

   
   public int Offset
   {
       get
       {
           return m_cap;
       }
       set
       {
           int end = End;
           // End is read before m_cap changes, so End stays fixed and Length is recomputed from
           // it.
           m_cap = value < end ? value : end;          
           Length = end - m_cap;
       }
   }
   

   public ArrayList Items
   {
       get
       {
           return m_arr;
       }
       set
       {
           m_arr = value;
       }
   }

   /// <summary>   
   /// Number of visible items
   /// </summary>          
   public int Length
   {
       get
       {
           return m_cnt;
       }
       set
       {
           m_cnt = (Offset + value <= Items.Count) ? value : Items.Count - Offset;
       }
   }         
   
   private int m_cnt;
   private int m_cap;
   private ArrayList m_arr = null;  
}
