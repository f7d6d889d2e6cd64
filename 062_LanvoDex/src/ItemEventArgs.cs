/*
 * Carries the EquatableKey that an ObservableItemList added or removed to the receivers it
 * notifies.
 */
using System;

internal class ItemEventArgs : EventArgs
{
  public EquatableKey Element;

  public ItemEventArgs(EquatableKey element)
  {
    this.Element = element;
  }
}
