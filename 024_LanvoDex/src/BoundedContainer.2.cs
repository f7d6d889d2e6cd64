/*
 * Holds a rectangle as the element's bounds, starting empty, and renders by handing the visitor
 * this element's hpg() value and bounds, letting each child render through the same visitor, then
 * making a closing call on the visitor.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class BoundedContainer : ElementBase
{
  internal RectangleF Bounds
  {
    get
    {
      return this.pin;
    }
    set
    {
      this.pin = value;
    }
  }

  internal BoundedContainer(ContextHost host) : base(host)
  {
    this.pin = RectangleF.Empty;
  }

  internal override void Render(Visitor visitor)
  {
    visitor.__n5feceb66ffc86f38d952786c(this.hpg(), this.Bounds);
    IEnumerator enumerator = this.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        ElementBase element = (ElementBase)enumerator.Current;
        element.__n5feceb66ffc86f38d952786c(visitor);
      }
    }
    finally
    {
      // Disposes the enumerator only when it implements IDisposable, even if a child's render
      // throws.
      IDisposable disposable = enumerator as IDisposable;
      if (disposable != null)
      {
        disposable.Dispose();
      }
    }
    visitor.__ne7f6c011776e8db7cd330b54();
  }
}
