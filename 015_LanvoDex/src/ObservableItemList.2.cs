/*
 * Keeps ValueEquatable items in an ArrayList and holds three observer collections, for add, remove
 * and clear. Each change to the list happens first and is then reported to its own collection, so
 * listeners see the updated Count. A collection that is null or empty is skipped.
 */
using System;
using System.Collections;

internal class ObservableItemList : IEnumerable
{
   /// <summary>
   /// Public and replaceable, which is why each notifier checks for null.
   /// </summary>
   public spr664 AddedObservers;

   public spr4493 RemovedObservers;

   public ObserverCollection ClearedObservers;

   private ArrayList items = new ArrayList();

   public ObservableItemList()
   {
       AddedObservers = new spr664();
       RemovedObservers = new spr4493();
       ClearedObservers = new ObserverCollection();
   }

   public void Add(ValueEquatable item)
   {
       items.Add(item);
       NotifyAdded(item);
   }

   public void Remove(ValueEquatable item)
   {
       // ArrayList.Remove does nothing for an absent item, yet removal observers are still
       // notified.
       items.Remove(item);
       NotifyRemoved(item);
   }

   public void Clear()
   {
       items.Clear();
       NotifyCleared();
   }

   public int Count
   {
       get
       {
           return items.Count;
       }
   }

   private void NotifyAdded(ValueEquatable item)
   {
       if (AddedObservers == null || AddedObservers.Count == 0)
       {
           return;
       }
       // foreach casts each entry, so every entry must implement IChangeListener or the cast
       // throws; each listener gets a new ItemEventArgs.
       foreach (IChangeListener listener in AddedObservers)
       {
           listener.__n5feceb66ffc86f38d952786c(this, new ItemEventArgs(item));
       }
   }

   private void NotifyRemoved(ValueEquatable item)
   {
       if (RemovedObservers == null || RemovedObservers.Count == 0)
       {
           return;
       }
       foreach (ICacheable listener in RemovedObservers)
       {
           listener.__n5feceb66ffc86f38d952786c(this, new ItemEventArgs(item));
       }
   }

   private void NotifyCleared()
   {
       if (ClearedObservers == null || ClearedObservers.Count == 0)
       {
           return;
       }
       foreach (IFontCache listener in ClearedObservers)
       {
           listener.__n5feceb66ffc86f38d952786c(this);
       }
   }

   public bool Contains(ValueEquatable item)
   {
       foreach (ValueEquatable current in items)
       {
           // Matching uses the stored item's Equals, so a null stored item would throw.
           if (current.Equals(item))
           {
               return true;
           }
       }
       return false;
   }

   public ValueEquatable this[int index]
   {
       get
       {
           return (ValueEquatable)items[index];
       }
   }

   public IEnumerator GetEnumerator()
   {
       // Adding or removing while this enumerator is in use makes ArrayList throw
       // InvalidOperationException.
       return items.GetEnumerator();
   }
}
