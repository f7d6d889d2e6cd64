/*
 * Holds elements spread over several sublists of liy and treats them as one flat run of leaves.
 * Every flat index is mapped to a sublist and a position within it. Each TextElement added is
 * snapped to the Y of the first text added, so the text shares one baseline. Group metrics come
 * from the leaves: a gap average, a summed height and the largest measured text height, which also
 * looks inside nested PageCache children.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

[DefaultMember("Item")]
internal partial class ShapeGroup : ElementContainer
{
  internal ShapeGroup()
  {
    // lineY starts at the UnsetY sentinel of -1, so the first text added decides the line.
    this.lineY = ShapeGroup.UnsetY;
  }

  internal ShapeGroup(ArrayList list)
  {
    this.lineY = ShapeGroup.UnsetY;
    this.liy.asrb(list);
  }

  /// <summary>
  /// A ShapeGroup passed in is flattened by copying its leaves. Any other element is added as a
  /// single item.
  /// </summary>
  internal ShapeGroup(ElementBase3 element)
  {
    this.lineY = ShapeGroup.UnsetY;
    ShapeGroup group = element as ShapeGroup;
    if (group != null)
    {
      for (int index = 0; index < group.LeafCount(); ++index)
        this.Add(group.GetElement(index));
    }
    else
      this.Add(element);
  }

  internal ElementHolder GetGroup(int index)
  {
    return new ElementHolder(0, index, this.liy);
  }

  internal override bool Add(ElementBase3 element)
  {
    TextElement text = element as TextElement;
    if (text != null)
      this.AlignToLine(text);
    return base.Add(element);
  }

  /// <summary>
  /// Only the Y coordinate changes and X is kept. A text at (5, 12) added after the line was set to
  /// 10 moves to (5, 10).
  /// </summary>
  private void AlignToLine(TextElement text)
  {
    if (this.lineY == ShapeGroup.UnsetY)
      this.lineY = text.__n4e07408562bedb8b60ce05c1().Y;
    PointF position = text.__n4e07408562bedb8b60ce05c1();
    if ((double) position.Y != (double) this.lineY)
    {
      PointF current = text.__n4e07408562bedb8b60ce05c1();
      text.__n5feceb66ffc86f38d952786c(new PointF(current.X, this.lineY));
    }
  }

  internal void Offset(PointF offset)
  {
    for (int index = 0; index < this.LeafCount(); ++index)
    {
      PointF pointF = this.GetElement(index).__n4e07408562bedb8b60ce05c1();
      this.GetElement(index).__n5feceb66ffc86f38d952786c(new PointF(pointF.X + offset.X, pointF.Y + offset.Y));
    }
  }

  /// <summary>
  /// Averages n leaf gap values together with the n-1 horizontal gaps between neighbours, so the
  /// divisor is 2n-1. With 3 leaves, 5 values are summed and divided by 5.
  /// </summary>
  [SpecialName]
  internal override float AverageGap()
  {
    if (this.LeafCount() == 0)
      return 0.0f;
    float f = this.GetElement(this.LeafCount() - 1).AverageGap();
    for (int index = 0; index < this.LeafCount() - 1; ++index)
    {
      f += (float) GeometryHelper.HorizontalGap(this.GetElement(index), this.GetElement(index + 1));
      f += this.GetElement(index).AverageGap();
    }
    return f / (float) (2 * this.LeafCount() - 1);
  }

  [SpecialName]
  internal RectangleF Bounds()
  {
    return this.ljh();
  }

  /// <summary>
  /// Maps a flat position across the sublists. With sublists of sizes 3 and 2, position 4 skips the
  /// first list, leaving 1, and returns item 1 of the second. Out-of-range positions throw.
  /// </summary>
  [SpecialName]
  internal ElementBase3 GetElement(int position)
  {
    if (this.ChildCount() == 1)
    {
      if (position >= 0)
      {
        if (position < this.liy.asrd(0).Count)
          return (ElementBase3) this.liy.asrd(0)[position];
        throw new InvalidOperationException(PdfNamedAction.b("", 0));
      }
      throw new InvalidOperationException(PdfNamedAction.b("", 0));
    }
    // A count of 0 means there is no element to return.
    if (this.ChildCount() <= 1)
      throw new InvalidOperationException(PdfNamedAction.b("", 0));
    int index;
    for (index = 0; index < this.liy.asrb() && position >= 0 && position >= this.liy.asrd(index).Count; position -= this.liy.asrd(index).Count)
      ++index;
    if (index >= this.liy.asrb() || position < 0)
      throw new InvalidOperationException(PdfNamedAction.b("", 0));
    return (ElementBase3) this.liy.asrd(index)[position];
  }

  [SpecialName]
  internal override float TotalHeight()
  {
    float num1 = 0.0f;
    foreach (ElementHolder holder in this)
    {
      float num2 = holder.nyc().TotalHeight();
      num1 += num2;
    }
    return num1;
  }

  [SpecialName]
  internal int ChildCount()
  {
    if (this.ljs() <= 1)
      return this.ljs();
    return this.ljs();
  }

  /// <summary>
  /// The group's position is that of its first leaf, so reading it on an empty group throws from
  /// GetElement.
  /// </summary>
  [SpecialName]
  internal override PointF __n4e07408562bedb8b60ce05c1()
  {
    return this.GetElement(0).__n4e07408562bedb8b60ce05c1();
  }

  [SpecialName]
  internal override void __n5feceb66ffc86f38d952786c(PointF position)
  {
    this.ljb(position);
  }

  /// <summary>
  /// Sums the sizes of all liy sublists.
  /// </summary>
  [SpecialName]
  internal int LeafCount()
  {
    int num1 = 0;
    if (this.liy.asrb() == 1)
    {
      num1 = this.liy.asrd(0).Count;
    }
    else
    {
      int num2 = 0;
      while (num2 < this.liy.asrb())
      {
        num1 += this.liy.asrd(num2).Count;
        ++num2;
      }
    }
    return num1;
  }

  /// <summary>
  /// Takes the maximum measured height of the direct text children and of the text found in both
  /// enumerations of any PageCache child. Other element types are ignored, and an empty group gives
  /// 0.
  /// </summary>
  [SpecialName]
  internal float ContentHeight()
  {
    float height = 0.0f;
    foreach (ElementHolder holder in this)
    {
      TextElement text = holder.nyc() as TextElement;
      if (text != null)
      {
        SizeF sizeF = text.apvn().zbg(text.Text());
        height = Math.Max(height, sizeF.Height);
      }
      else
      {
        PageCache page = holder.nyc() as PageCache;
        if (page != null)
        {
          foreach (ElementHolder child in page)
            height = ShapeGroup.MaxTextHeight(height, child);
          foreach (ElementHolder child in page.FlatElements())
            height = ShapeGroup.MaxTextHeight(height, child);
        }
      }
    }
    return height;
  }

  private static float MaxTextHeight(float height, ElementHolder holder)
  {
    TextElement text = holder.nyc() as TextElement;
    if (text != null)
    {
      SizeF sizeF = text.apvn().zbg(text.Text());
      height = Math.Max(height, sizeF.Height);
    }
    return height;
  }

  static ShapeGroup()
  {
    ShapeGroup.UnsetY = -1f;
  }
}
