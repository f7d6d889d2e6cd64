/*
 * Event data carrying the one item that list observers are told about.
 */
using System;

internal class ItemEventArgs : EventArgs
{
   public ValueEquatable Item;

   public ItemEventArgs(ValueEquatable item)
   {
       Item = item;
   }
}
