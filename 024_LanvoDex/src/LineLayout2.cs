/*
 * Lays out a line of items: Append places each item at the running total width and grows that
 * total by the item's minimum. CreateLayout gathers the items' text elements into a LayoutElement2
 * and shifts it by HorizontalOffset.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using System;
using System.Collections;

abstract class LineLayout2 : LayoutBase
{
  private readonly ArrayList items = new ArrayList ();
  private readonly LayoutItemList childItems = new LayoutItemList ();
  private double currentWidth;
  private double totalWidth;
  private double horizontalOffset;

  public abstract BasicLayoutSpanType SpanType
  {
    get;
  }

  /// <summary>
  /// Returns the live list; items added through it skip the positioning that Append does.
  /// </summary>
  public ArrayList Children
  {
    get
    {
      return this.items;
    }
  }

  public LayoutElement2 CreateLayout ()
  {
    LayoutElement2 element = new LayoutElement2 ();
    IEnumerator enumerator = this.items.GetEnumerator ();
    try
    {
      while (enumerator.MoveNext ())
      {
        IMutableBounds item = (IMutableBounds) enumerator.Current;
        // Items that return null here add nothing to the element.
        TextElement2 text = item.__n4fc82b26aecb47d2868c4efb ();
        if (text != null)
        {
          element.__n454f63ac30c8322997ef025e ((TreeNode) text);
        }
      }
    }
    finally
    {
      IDisposable disposable = enumerator as IDisposable;
      if (disposable != null)
      {
        disposable.Dispose ();
      }
    }
    element.SetParentElement (new TransformMatrix2 ());
    element.Page ().alhe ((float) this.HorizontalOffset, 0f);
    return element;
  }

  public double HorizontalOffset
  {
    get
    {
      return this.horizontalOffset;
    }
    set
    {
      this.horizontalOffset = value;
    }
  }

  public double TotalWidth
  {
    get
    {
      return this.totalWidth;
    }
  }

  public IBoundingBox ChildItems
  {
    get
    {
      return this.childItems;
    }
  }

  public double CurrentWidth
  {
    get
    {
      return this.currentWidth;
    }
    set
    {
      this.currentWidth = value;
    }
  }

  public override string ToString ()
  {
    return string.Concat (this.Children.ToArray ());
  }

  public void Append (IMutableBounds item)
  {
    // Example: appending items with minimums 10 and 5 places them at 0 and 10, leaving TotalWidth
    // and CurrentWidth at 15.
    item.SetLeft (this.TotalWidth);
    this.totalWidth += item.Minimum ();
    // Every append resets CurrentWidth to the total, discarding any value set through its setter.
    this.currentWidth = this.totalWidth;
    this.childItems.alew ((IBoundingBox) item);
    this.items.Add (item);
  }
}
