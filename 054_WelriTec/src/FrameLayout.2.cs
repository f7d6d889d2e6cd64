/*
 * Computes a width for a run of sibling layout items. It collects the text ranges and the text
 * segment that own the children from this item's index on, prunes their punctuation items by
 * position and neighbour, then sums the segment width and the compressed range widths.
 * MeasureWidth drives the pass. ArrangeSegments handles the collected pieces in order,
 * MergeConsecutiveItems filters each piece's own list, and TrimSegmentEdges and
 * TrimBoundaryPunctuation drop items where two neighbouring pieces meet. Each range's compressed
 * list is refreshed by UpdateCompressedPunctuations before it is merged.
 */
using WelriTec.Fields;
using System;
using System.Collections.Generic;

internal partial class FrameLayout : IDisposable
{
  internal float MeasureWidth(TextRange range, LayoutContext context)
  {
    List<TextRange> ranges = new List<TextRange>();
    TextSegment segment = null;
    // Only children from this item's own index onward are scanned, and a later segment replaces an
    // earlier one, so at most one segment is used.
    for (int index = this.Index(); index < this.Children().Count; ++index)
    {
      FrameLayout child = this.Children().ItemAt(index);
      // Form fields whose Range holds more than two items are left out entirely.
      if (child.Parent() is TextRange && !(child.Parent() is TextFormField && ((TextFormField) child.Parent()).Range.Count > 2))
        ranges.Add((TextRange) child.Parent());
      else if (child.Parent() is TextSegment)
        segment = (TextSegment) child.Parent();
    }
    this.ArrangeSegments(ranges, segment, context);
    // An extra range is merged, then trimmed against the last collected range, or against the
    // segment when no range was collected.
    if (range != null)
    {
      range.UpdateCompressedPunctuations(context, true);
      this.MergeConsecutiveItems(range.CompressedPunctuations, range.TextLength);
      if (ranges.Count > 0)
        this.TrimBoundaryPunctuation(ranges[ranges.Count - 1], range);
      else if (segment != null)
        this.TrimSegmentEdges(segment, range);
    }
    else if (ranges.Count > 0 && segment == null)
    {
      TextRange last = ranges[ranges.Count - 1];
      ContentContainer container = last.LayoutInfo as ContentContainer;
      // With no extra range and no segment, the last range loses its final punctuation item when
      // its text ends in a full-width character.
      if (container.Punctuations().Count > 0 && last.TextLength > 0 && PunctuationHelper.IsFullWidth(last.Text[last.TextLength - 1]))
        container.Punctuations().RemoveAt(container.Punctuations().Count - 1);
    }
    // The result is half the summed width; a segment of 10 plus ranges of 4 and 6 returns 10.
    float width = segment != null ? segment.Width() : 0.0f;
    for (int index = 0; index < ranges.Count; ++index)
      width += ranges[index].GetCompressedWidth();
    return width / 2f;
  }

  private void ArrangeSegments(List<TextRange> ranges, TextSegment segment, LayoutContext context)
  {
    if (segment != null && segment.Punctuations().Count > 0)
    {
      this.MergeConsecutiveItems(segment.Punctuations(), segment.Text().Length);
      if (ranges.Count > 0)
      {
        ranges[0].UpdateCompressedPunctuations(context, true);
        this.MergeConsecutiveItems(ranges[0].CompressedPunctuations, ranges[0].TextLength);
        this.TrimSegmentEdges(segment, ranges[0]);
      }
    }
    // start is read after the merge and trim above, so it is 1 only if the segment still holds
    // punctuation items; otherwise ranges[0] goes through the loop as well.
    int start = segment != null && segment.Punctuations().Count > 0 ? 1 : 0;
    for (int index = start; index < ranges.Count; ++index)
    {
      ranges[index].UpdateCompressedPunctuations(context, true);
      this.MergeConsecutiveItems(ranges[index].CompressedPunctuations, ranges[index].TextLength);
      // Each range after the first is trimmed against its predecessor, in list order.
      if (index > 0)
        this.TrimBoundaryPunctuation(ranges[index - 1], ranges[index]);
    }
  }

  private void TrimSegmentEdges(TextSegment segment, TextRange range)
  {
    if (segment == null)
      return;
    // A segment ending in an opening mark, followed by a character that is not full-width, drops
    // its last punctuation item.
    if (!string.IsNullOrEmpty(segment.Text()) && PunctuationHelper.IsOpening(segment.Text()[segment.Text().Length - 1]) && range.Text.Length > 0 && !PunctuationHelper.IsFullWidth(range.Text[0]) && segment.Punctuations().Count > 0)
      segment.Punctuations().RemoveAt(segment.Punctuations().Count - 1);
    // The range's first item is dropped only when the range starts with a closing mark and the
    // segment does not end in one.
    if (string.IsNullOrEmpty(segment.Text()) || PunctuationHelper.IsClosing(segment.Text()[segment.Text().Length - 1]) || range.Text.Length == 0 || !PunctuationHelper.IsClosing(range.Text[0]))
      return;
    ContentContainer container = range.LayoutInfo as ContentContainer;
    if (container.Punctuations().Count <= 0)
      return;
    container.Punctuations().RemoveAt(0);
  }

  private void TrimBoundaryPunctuation(TextRange previous, TextRange next)
  {
    if (previous == null)
      return;
    ContentContainer previousContainer = previous.LayoutInfo as ContentContainer;
    if (previousContainer.Punctuations().Count > 0)
    {
      // previous loses its last item when it ends full-width and next starts otherwise, or when
      // next has no compressed punctuation.
      if (next.Text.Length > 0 && previous.TextLength > 0 && PunctuationHelper.IsFullWidth(previous.Text[previous.TextLength - 1]) && !PunctuationHelper.IsFullWidth(next.Text[0]))
        previousContainer.Punctuations().RemoveAt(previousContainer.Punctuations().Count - 1);
      else if (PunctuationHelper.IsFullWidth(previous.Text[previous.TextLength - 1]) && next.CompressedPunctuations.Count == 0)
        previousContainer.Punctuations().RemoveAt(previousContainer.Punctuations().Count - 1);
    }
    ContentContainer nextContainer = next.LayoutInfo as ContentContainer;
    if (nextContainer.Punctuations().Count <= 0 || previous.TextLength <= 0 || PunctuationHelper.IsClosing(previous.Text[previous.TextLength - 1]) || !PunctuationHelper.IsClosing(next.Text[0]))
      return;
    nextContainer.Punctuations().RemoveAt(0);
  }

  private void MergeConsecutiveItems(List<ColumnSpec> items, int length)
  {
    // A lone item survives only at the last text position; with length 5, position 4 stays and
    // position 2 is removed.
    if (items.Count == 1)
    {
      if (items[0].Position() != length - 1)
        this.RemoveItem(items[0]);
      return;
    }
    for (int index = 0; index < items.Count; ++index)
    {
      // After a removal the index steps back so the item now in this slot is checked. With '(' at
      // 0 and ')' at 3 and length 4, '(' goes because its neighbour is not at 1. Then ')' becomes
      // first, is not at 0, and goes too.
      if (index == 0 && items[index].Position() != 0 && PunctuationHelper.IsClosing(items[index].Character()))
      {
        this.RemoveItemAt(items, index);
        --index;
      }
      else if (index == items.Count - 1 && items[index].Position() != length - 1 && PunctuationHelper.IsOpening(items[index].Character()))
      {
        this.RemoveItemAt(items, index);
        --index;
      }
      else if (index > 0 && PunctuationHelper.IsClosing(items[index].Character()) && items[index - 1].Position() + 1 != items[index].Position())
      {
        this.RemoveItemAt(items, index);
        --index;
      }
      else if (index < items.Count - 1 && PunctuationHelper.IsOpening(items[index].Character()) && items[index].Position() + 1 != items[index + 1].Position())
      {
        this.RemoveItemAt(items, index);
        --index;
      }
    }
  }

  private void RemoveItemAt(List<ColumnSpec> items, int index)
  {
    ColumnSpec item = items[index];
    // RemoveItem clears the item from its owner's list before it leaves the list being walked.
    this.RemoveItem(item);
    items.Remove(item);
  }

  private void RemoveItem(ColumnSpec item)
  {
    // The owner's type picks the list: a range's container list or a segment's own list. Items
    // with other owners are left in place.
    if (item.Owner() is TextRange && (((TextRange) item.Owner()).LayoutInfo as ContentContainer).Punctuations().Count > 0)
      (((TextRange) item.Owner()).LayoutInfo as ContentContainer).Punctuations().Remove(item);
    else if (item.Owner() is TextSegment && ((TextSegment) item.Owner()).Punctuations().Count > 0)
      ((TextSegment) item.Owner()).Punctuations().Remove(item);
  }
}
