/*
 * Groups list-item children and accepts only ScaledGroup items. As each item is added, it receives
 * this group's alignment and a spacer for this group's left margin. Rendering opens with this
 * group's attributes, renders the children in order and closes with EndGroup.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ListItemBreakWrapper : ElementList2
{
  internal override void Add(ElementList2 item)
  {
    if (!(item is ScaledGroup))
      throw new ArgumentException(PdfNamedAction.b("E\u000A\u0000f}t\\%\u0006{_b", 0));
    // The alignment is copied only when this group has one, and it overwrites the item's own
    // value.
    if (AttributeSet().HasAttribute(FormatAttributeEnum.HorizontalAlignment))
      item.AttributeSet().SetAttribute(FormatAttributeEnum.HorizontalAlignment, AttributeSet().aodv(FormatAttributeEnum.HorizontalAlignment));
    float leftMargin = 0.0f;
    if (AttributeSet().HasAttribute(FormatAttributeEnum.LeftMargin))
    {
      leftMargin = (float) AttributeSet().aodv(FormatAttributeEnum.LeftMargin);
      // A zero margin adds nothing; a nonzero one becomes a SpacedGroup appended to the item's
      // children before the item joins this group.
      if (leftMargin != 0.0f)
      {
        SpacedGroup spacer = new SpacedGroup(leftMargin, false);
        item.Add((ElementList2) spacer);
      }
    }
    base.Add(item);
  }

  internal override void __n5feceb66ffc86f38d952786c(IPageWriter textRenderer)
  {
    textRenderer.__n6b86b273ff34fce19d6b804e(AttributeSet());
    // The enumerator is disposed in finally when it implements IDisposable.
    IEnumerator enumerator = this.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        ElementList2 current = (ElementList2) enumerator.Current;
        current.__n5feceb66ffc86f38d952786c(textRenderer);
      }
    }
    finally
    {
      IDisposable disposable = enumerator as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
    textRenderer.EndGroup();
  }
}
