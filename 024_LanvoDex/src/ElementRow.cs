/*
 * Collects layout items into a row and measures the vertical spacing of its lines. Add sorts items
 * by type: a TextGroup or ShapeElement that overlaps the row by at least MinOverlapRatio in either
 * direction is merged into an existing TextGroup at nearly the same Y, or stored directly. Nested
 * ElementRows and other ElementCollections are flattened item by item, a TextElement2 is wrapped
 * in a new TextGroup, and any other type is refused with false. The measuring methods read line Y
 * positions through GetLine to build deltas, which feed AverageSpacing and ComputedHeight;
 * ComputedHeight can also fall back to the parent row or to segment heights.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementRow : ElementCollection
{
  internal static float MinOverlapRatio;
  internal static float VerticalTolerance;

  public ElementRow()
  {
  }

  static ElementRow()
  {
    ElementRow.MinOverlapRatio = 0.75f;
    ElementRow.VerticalTolerance = 1.5f;
  }

  internal override void Draw(ElementVisitor visitor)
  {
    base.DrawChildren(visitor);
    // Children are drawn first, so the frame from FramePen is painted on top of them.
    LayoutHelper.DrawFrame(visitor, this.Bounds(), LayoutHelper.FramePen);
  }

  internal override bool Add(ILayoutItem item)
  {
    bool added = true;
    if (item is TextGroup || item is ShapeElement)
    {
      // The overlap is tested both ways, so either a small item inside a wide row or a wide item
      // around a small row passes the 0.75 threshold.
      if (GeometryUtil.OverlapRatio(item, this) >= ElementRow.MinOverlapRatio || GeometryUtil.OverlapRatio(this, item) >= ElementRow.MinOverlapRatio)
      {
        bool merged = false;
        foreach (ElementWrapper wrapper in this)
        {
          PointF location = wrapper.GetItem().Location();
          if (!GeometryUtil.NearlyEqual(location.Y, item.Location().Y))
            continue;
          RectangleF bounds = wrapper.GetItem().Bounds();
          // A candidate must match on Location.Y with the default tolerance and on Bounds.Y within
          // 1.5 before it can absorb the item.
          if (!GeometryUtil.NearlyEqual(bounds.Y, item.Bounds().Y, 1.5))
            continue;
          // Only a TextGroup absorbs the item, and the first match ends the search; matching items
          // of other types are skipped.
          if (wrapper.GetItem() is TextGroup)
          {
            ((TextGroup) wrapper.GetItem()).Add(item);
            merged = true;
            break;
          }
        }
        // An item that no TextGroup took is still stored on its own, and the method reports true
        // either way.
        if (!merged)
          base.Add(item);
        return added;
      }
      base.Add(item);
      return added;
    }

    ElementRow row = item as ElementRow;
    if (row != null)
    {
      foreach (ElementWrapper wrapper in row)
        this.Add(wrapper.GetItem());
      return added;
    }

    TextElement2 textElement = item as TextElement2;
    if (textElement != null)
    {
      TextGroup group = new TextGroup(textElement);
      this.Add((ILayoutItem) group);
      return added;
    }

    ElementCollection collection = item as ElementCollection;
    if (collection == null)
    {
      added = false;
      return added;
    }
    foreach (ElementWrapper wrapper in collection)
      this.Add(wrapper.GetItem());
    return added;
  }

  internal override void AddRange(ArrayList items)
  {
    foreach (ILayoutItem item in items)
      this.Add(item);
  }

  internal float AverageSpacing()
  {
    double spacing;
    if (this.ItemCount() > 2)
    {
      spacing = StatisticsUtil.Average(this.GetConsecutiveDeltas());
      // With Y positions 0, 14 and 28 the deltas are 14 and 14, and their average of 14 is then
      // divided by Padding(); a row of two or fewer lines gives 0.
      spacing /= this.Padding();
    }
    else
    {
      spacing = 0.0;
    }
    return (float) spacing;
  }

  internal ArrayList GetDeltas(int startIndex, int endIndex)
  {
    if (startIndex < 0 || endIndex > this.ItemCount())
      throw new ArgumentException("The startIndex and endIndex beyond range!" + this.ToString());
    ArrayList deltas = new ArrayList();
    // The start index is inclusive and the end index exclusive, so start 1 and end 4 yield the two
    // deltas line2−line1 and line3−line2; if end is at or before start, the loop does not run and
    // the list is empty.
    int count = endIndex - startIndex - 1;
    for (int i = 0; i < count; i++)
    {
      PointF next = this.GetLine(i + startIndex + 1).Position();
      PointF current = this.GetLine(i + startIndex).Position();
      double delta = next.Y - current.Y;
      deltas.Add((object) delta);
    }
    return deltas;
  }

  internal ArrayList GetConsecutiveDeltas()
  {
    ArrayList deltas = new ArrayList();
    // N lines give N−1 boxed double deltas, and 0 or 1 lines give an empty list.
    if (this.ItemCount() <= 1)
      return deltas;
    double previous = this.GetLine(0).Position().Y;
    for (int i = 1; i < this.ItemCount(); i++)
    {
      double current = this.GetLine(i).Position().Y;
      double delta = current - previous;
      deltas.Add((object) delta);
      previous = current;
    }
    return deltas;
  }

  internal int FindPrecedingLineIndex(ILayoutItem item)
  {
    for (int index = 1; index < this.ItemCount(); index++)
    {
      PointF position = this.GetLine(index).Position();
      if ((double) position.Y == (double) item.Location().Y)
        return index - 1;
    }
    return -1;
  }

  internal float ComputedHeight()
  {
    double height = 0.0;
    if (this.ItemCount() > 1)
    {
      ArrayList deltas = this.GetConsecutiveDeltas();
      height = StatisticsUtil.Average(deltas);
      // Doubling, rounding and halving snaps the average to the nearest 0.5, so 13.3 becomes 13.5;
      // Math.Round sends exact midpoints to the even value.
      height *= 2.0;
      height = Math.Round(height);
      height /= 2.0;
    }
    else if (this.Parent() != null)
    {
      ElementRow parentRow = this.Parent() as ElementRow;
      if (parentRow != null)
      {
        ArrayList parentDeltas = parentRow.GetConsecutiveDeltas();
        int index = parentRow.FindPrecedingLineIndex((ILayoutItem) this);
        // If no parent line matches this row's Y, the parent's own ComputedHeight is used, which
        // can in turn climb to its parent.
        if (index <= -1)
          height = parentRow.ComputedHeight();
        else
          height = (double) parentDeltas[index];
        // A height under 6 is replaced by the row's own Bounds height when that is more than 1
        // larger.
        if (height < 6.0)
        {
          RectangleF bounds = this.Bounds();
          if ((double) bounds.Height - height > 1.0)
            height = this.Bounds().Height;
        }
      }
    }
    if (height == 0.0)
    {
      if (this.ItemCount() == 1)
      {
        // For a single line, a segment that is not a ShapeElement counts its height plus 0.5, and
        // a ShapeElement counts 1; the largest value wins.
        for (int i = 0; i < this.GetLine(0).SegmentCount(); i++)
        {
          ShapeElement shape = this.GetLine(0).GetSegment(i) as ShapeElement;
          if (shape == null)
          {
            RectangleF segmentBounds = this.GetLine(0).GetSegment(i).Bounds();
            height = Math.Max(height, (double) segmentBounds.Height + 0.5);
          }
          else
          {
            height = Math.Max(height, 1.0);
          }
        }
      }
      if (height == 0.0)
        height = 12.0;
    }
    if (height < 0.0)
      return 0;
    // The fraction is dropped by the int cast, so 13.5 is returned as 13, and negative values are
    // clamped to 0.
    return (int) height;
  }

  internal HorizontalAlignmentEnum Alignment()
  {
    return this.GetDefaultAlignment();
  }

  private HorizontalAlignmentEnum GetDefaultAlignment()
  {
    // The shown code always returns Left, whatever the row holds.
    return HorizontalAlignmentEnum.Left;
  }

  internal float FirstCellWidth()
  {
    if (this.ItemCount() == 0)
      return 0.0f;
    TextLine2 line = this.GetLine(0);
    // The result is the first line's MeasureHeight, and an empty row returns 0.
    return line.MeasureHeight();
  }
}
