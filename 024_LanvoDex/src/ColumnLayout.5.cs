/*
 * Groups text lines and images into a vertical column. Items that share a row are merged into an
 * existing line, and nested composites are flattened into cells. TryVisit and VisitAll feed
 * elements in. Spacing and line-height values come from the Y differences between consecutive
 * items. When the column alone gives no spacing, LineHeight falls back to the parent column's
 * deltas, then to element heights, then to 12.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics.Parser;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.Graphics;

internal class ColumnLayout : CompositeElement
{
  /// <summary>
  /// Overlap ratio, tested in both directions, at or above which an incoming line or image is
  /// matched against existing rows; static, so every instance shares it.
  /// </summary>
  internal static float SpacingThreshold = 0.75f;
  internal static float ScaleFactor = 1.5f;

  /// <summary>
  /// Base content is painted first so the border is drawn on top of it.
  /// </summary>
  internal override void Paint(RenderContext context)
  {
    base.Paint(context);
    Painter.DrawBorder(context, this.Bounds, Painter.BorderColor);
  }

  /// <summary>
  /// Returns true for every handled kind even when nested calls add nothing; only unrecognised
  /// kinds give false.
  /// </summary>
  internal override bool TryVisit(LayoutElement element)
  {
    bool result = true;
    if (element is TextLine || element is ImageElement)
    {
      if (GeometryUtil.OverlapRatio(element, this) >= SpacingThreshold || GeometryUtil.OverlapRatio(this, element) >= SpacingThreshold)
      {
        bool added = false;
        // A row matches only when both Location.Y and Bounds.Y are close (the latter within 1.5)
        // and its content is a TextLine; the first match wins, otherwise the element is appended
        // as a new cell.
        foreach (Cell cell in (IEnumerable) this)
        {
          if (GeometryUtil.IsClose(cell.Content.Location.Y, element.Location.Y)
              && GeometryUtil.IsClose(cell.Content.Bounds.Y, element.Bounds.Y, 1.5)
              && cell.Content is TextLine)
          {
            ((CompositeElement) (TextLine) cell.Content).TryVisit(element);
            added = true;
            break;
          }
        }
        if (!added)
          base.TryVisit(element);
      }
      else
      {
        base.TryVisit(element);
      }
    }
    else if (element is ColumnLayout)
    {
      foreach (Cell cell in (ColumnLayout) element)
        this.TryVisit(cell.Content);
    }
    else if (element is TextSpan)
      this.TryVisit((LayoutElement) new TextLine((TextSpan) element));
    else if (element is CompositeElement)
    {
      foreach (Cell cell in (CompositeElement) element)
        this.TryVisit(cell.Content);
    }
    else
    {
      result = false;
    }
    return result;
  }

  internal override void VisitAll(ArrayList elements)
  {
    foreach (object obj in elements)
      this.TryVisit((LayoutElement) obj);
  }

  internal float AverageSpacing
  {
    get
    {
      double num = 0.0;
      // Needs more than two items; otherwise the result is 0.
      if (this.ItemCount() > 2)
      {
        num = Statistics.Aggregate(this.ComputeRowDeltas()) / (double) this.TotalElementCount();
      }
      return (float) num;
    }
  }

  internal ArrayList ComputeGaps(int start, int end)
  {
    if (end > this.ItemCount() || start < 0)
      throw new ArgumentException(PdfNamedAction.DecryptString("ᛕ˦ͲҪ\x0538\x2022ݬࠥਃᜯ욱묝롟럡뗣励켥\ue847", 16) + this.ToString());
    ArrayList gaps = new ArrayList();
    // Gaps run between neighbours from start to end-1; for start 2 and end 5 the count is 2: item
    // 3 minus item 2, and item 4 minus item 3.
    int count = end - start - 1;
    for (int index = 0; index < count; ++index)
    {
      double gap = this.GetItem(index + start + 1).Location.Y - this.GetItem(index + start).Location.Y;
      gaps.Add((object) gap);
    }
    return gaps;
  }

  /// <summary>
  /// Entry k is the Y of item k+1 minus the Y of item k, so n items give n-1 deltas.
  /// </summary>
  internal ArrayList ComputeRowDeltas()
  {
    ArrayList deltas = new ArrayList();
    if (this.ItemCount() > 1)
    {
      double previous = this.GetItem(0).Location.Y;
      for (int index = 1; index < this.ItemCount(); ++index)
      {
        double current = this.GetItem(index).Location.Y;
        double delta = current - previous;
        deltas.Add((object) delta);
        previous = current;
      }
    }
    return deltas;
  }

  /// <summary>
  /// Item 0 is never compared. Returning index-1 picks the ComputeRowDeltas entry that ends at the
  /// matched item, and -1 means no exact Y match.
  /// </summary>
  internal int FindLineIndex(LayoutElement element)
  {
    for (int index = 1; index < this.ItemCount(); ++index)
    {
      if (this.GetItem(index).Location.Y == element.Location.Y)
        return index - 1;
    }
    return -1;
  }

  internal float LineHeight
  {
    get
    {
      double height = 0.0;
      if (this.ItemCount() > 1)
      {
        ArrayList deltas = this.ComputeRowDeltas();
        height = Statistics.Aggregate(deltas);
        // Rounds to the nearest half, but the final int cast drops the fraction: 13.3 becomes
        // 13.5, then 13.
        height *= 2.0;
        height = System.Math.Round(height);
        height /= 2.0;
      }
      else if (this.GetParent() != null)
      {
        ColumnLayout parent = this.GetParent() as ColumnLayout;
        if (parent != null)
        {
          ArrayList parentDeltas = parent.ComputeRowDeltas();
          int index = parent.FindLineIndex((LayoutElement) this);
          if (index > -1)
            height = (double) parentDeltas[index];
          else
            height = parent.LineHeight;
          // A delta under 6 is replaced by this column's own height when that height is more than
          // 1 larger.
          if (height < 6.0 && (double) this.Bounds.Height - height > 1.0)
            height = this.Bounds.Height;
        }
      }
      if (height == 0.0)
      {
        if (this.ItemCount() == 1)
        {
          // Each element counts its height plus 0.5, an image counts as 1, and the largest value
          // wins.
          for (int index = 0; index < this.GetItem(0).ElementCount(); ++index)
          {
            ImageElement image = this.GetItem(0).GetElement(index) as ImageElement;
            if (image == null)
            {
              RectangleF bounds = this.GetItem(0).GetElement(index).Bounds;
              height = System.Math.Max(height, (double) bounds.Height + 0.5);
            }
            else
            {
              height = System.Math.Max(height, 1.0);
            }
          }
        }
        if (height == 0.0)
          height = 12.0;
      }
      // A negative height, from items whose Y decreases, is clamped to 0.
      if (height < 0.0)
        return 0;
      return (int) height;
    }
  }

  internal HorizontalAlignmentEnum Alignment
  {
    get
    {
      return this.ComputeAlignment();
    }
  }

  /// <summary>
  /// Returns Left in every case.
  /// </summary>
  private HorizontalAlignmentEnum ComputeAlignment()
  {
    return HorizontalAlignmentEnum.Left;
  }
}
