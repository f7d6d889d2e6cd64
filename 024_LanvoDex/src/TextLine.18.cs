/*
 * Represents one recognized line of text as an element group with two optional side groups:
 * leading elements, which fragment building tags as superscript, and trailing elements, tagged as
 * subscript. Constructors and CanAccept merge incoming elements into the main group, while
 * AddLeading and AddTrailing route elements into the side groups, and these recalculate the line's
 * bounds as they add elements so the rectangle also covers the side groups. Style is computed
 * lazily from character shares and cached until a constructor or CanAccept resets it to Undefined.
 * BuildRuns turns the position-sorted glyphs and inline elements into a list of runs, inserting
 * spaces for horizontal gaps.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;

internal partial class TextLine : ElementGroup
{
    /// <summary>
    /// Copies the group's elements one by one and recalculates bounds after each add, so an empty
    /// group never triggers a recalculation here.
    /// </summary>
    internal TextLine(ElementGroup group)
    {
      for (int i = 0; i < group.Count(); i++)
      {
        ((IElementSink) this).Add(group.ElementAt(i));
        this.RecalculateBounds();
      }
      // Undefined marks the cached style as stale, so the first Style() call runs ComputeStyle.
      this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextLine(ElementList elements)
    {
      foreach (IElement item in elements)
      {
        ((IElementSink) this).Add(item.Element());
        item.Bounds();
        this.RecalculateBounds();
      }
      this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextLine(ArrayList list)
      : base(list)
    {
      this.RecalculateBounds();
      this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextLine(GlyphElement element)
      : base((LayoutElement) element)
    {
      this.RecalculateBounds();
      this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the line and its side groups, outlining the main bounds, the trailing group and the
    /// leading group in their own colors.
    /// </summary>
    internal override void Draw(Canvas canvas)
    {
      base.Draw(canvas);
      OutlinePainter.DrawOutline(canvas, this.Bounds(), OutlinePainter.LineColor);
      if (this.hasTrailing)
      {
        ((LayoutElement) this.trailingElements).Draw(canvas);
        OutlinePainter.DrawOutline(canvas, this.trailingElements.Bounds(), OutlinePainter.TrailingColor);
      }
      if (!this.hasLeading)
        return;
      ((LayoutElement) this.leadingElements).Draw(canvas);
      OutlinePainter.DrawOutline(canvas, this.leadingElements.Bounds(), OutlinePainter.LeadingColor);
    }
    
    internal override bool CanAccept(LayoutElement element)
    {
      bool accepted = true;
      // Glyphs and inline elements pass straight through with accepted left true.
      if (element is GlyphElement || element is InlineElement)
      {
        base.CanAccept(element);
      }
      else
      {
        // A TextLine is also an ElementGroup, so it must be matched first; the general group
        // branch would enumerate it like a plain group and its leading and trailing groups would
        // not be merged into the matching side groups.
        TextLine line = element as TextLine;
        if (line != null)
        {
          for (int index = 0; index < line.Count(); ++index)
            ((IElementSink) this).Add(((ElementGroup) line).ElementAt(index));
          if (line.hasTrailing)
          {
            for (int index = 0; index < line.trailingElements.Count(); ++index)
              this.AddTrailing(line.trailingElements.ElementAt(index));
          }
          if (line.hasLeading)
          {
            for (int index = 0; index < line.leadingElements.Count(); ++index)
              this.AddLeading(line.leadingElements.ElementAt(index));
          }
        }
        else
        {
          ElementGroup group = element as ElementGroup;
          if (group != null)
          {
            foreach (IElement item in group)
              ((IElementSink) this).Add(item.Element());
          }
          else
          {
            ElementRun run = element as ElementRun;
            if (run != null)
            {
              foreach (IElement item in run)
                ((IElementSink) this).Add(item.Element());
            }
            else
            {
              // Any other element type is refused and the line is left unchanged, with bounds and
              // cached style untouched.
              accepted = false;
            }
          }
        }
      }
      if (!accepted)
        return false;
      // Merged content changes both the extent and the character mix, so bounds are rebuilt and
      // the style cache is invalidated.
      this.RecalculateBounds();
      this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
      return true;
    }

    /// <summary>
    /// Puts an element into the leading group, creating the group on first use and marking the line
    /// as having a leading part.
    /// </summary>
    internal void AddLeading(LayoutElement element)
    {
      this.hasLeading = true;
      if (this.leadingElements == null)
        this.leadingElements = new ElementGroup();
      if (element is GlyphElement)
      {
        ((IElementSink) this.leadingElements).Add(element);
      }
      else
      {
        // Only glyphs and text lines are allowed; any other type throws.
        if (!(element is TextLine))
          throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        // The whole incoming line is flattened into the leading group, its main, trailing and
        // leading elements alike.
        TextLine line = (TextLine) element;
        for (int index = 0; index < line.Count(); ++index)
          ((IElementSink) this.leadingElements).Add(((ElementGroup) line).ElementAt(index));
        if (line.hasTrailing)
        {
          for (int index = 0; index < line.trailingElements.Count(); ++index)
            ((IElementSink) this.leadingElements).Add(line.trailingElements.ElementAt(index));
        }
        if (line.hasLeading)
        {
          for (int index = 0; index < line.leadingElements.Count(); ++index)
            ((IElementSink) this.leadingElements).Add(line.leadingElements.ElementAt(index));
        }
      }
      this.RecalculateBounds();
    }

    /// <summary>
    /// Mirror of AddLeading for the trailing group; an incoming TextLine is flattened entirely into
    /// the trailing group.
    /// </summary>
    internal void AddTrailing(LayoutElement element)
    {
      this.hasTrailing = true;
      if (this.trailingElements == null)
        this.trailingElements = new ElementGroup();
      if (element is GlyphElement)
      {
        ((IElementSink) this.trailingElements).Add(element);
      }
      else
      {
        if (!(element is TextLine))
          throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        TextLine line = (TextLine) element;
        for (int index = 0; index < line.Count(); ++index)
          ((IElementSink) this.trailingElements).Add(((ElementGroup) line).ElementAt(index));
        if (line.hasTrailing)
        {
          for (int index = 0; index < line.trailingElements.Count(); ++index)
            ((IElementSink) this.trailingElements).Add(line.trailingElements.ElementAt(index));
        }
        if (line.hasLeading)
        {
          for (int index = 0; index < line.leadingElements.Count(); ++index)
            ((IElementSink) this.trailingElements).Add(line.leadingElements.ElementAt(index));
        }
      }
      this.RecalculateBounds();
    }

    /// <summary>
    /// Rebuilds the line rectangle, starting from the rectangle RectangleFactory.Create returns and
    /// widening it for the side groups.
    /// </summary>
    private void RecalculateBounds()
    {
      base.UpdateBounds();
      this.bounds = RectangleFactory.Create();
      // Leading elements may extend the rectangle upward, left or right, but never downward; for
      // example a rectangle with Y 10 and Height 20 meeting a leading element whose top is 5
      // becomes Y 5, Height 25.
      if (this.hasLeading)
      {
        for (int index = 0; index < this.leadingElements.Count(); ++index)
        {
          RectangleF elementBounds = this.leadingElements.ElementAt(index).Bounds();
          if (this.bounds.Top > elementBounds.Top)
          {
            this.bounds.Height += this.bounds.Top - elementBounds.Top;
            this.bounds.Y = elementBounds.Y;
          }
          if (this.bounds.Left > elementBounds.Left)
          {
            this.bounds.Width += this.bounds.Left - elementBounds.Left;
            this.bounds.X = elementBounds.X;
          }
          if (this.bounds.Right < elementBounds.Right)
            this.bounds.Width += elementBounds.Right - this.bounds.Right;
        }
      }
      // Trailing elements may extend the rectangle downward, left or right, but never upward; with
      // bottom 30 and a trailing element bottom of 35, Height grows by 5.
      if (!this.hasTrailing)
        return;
      for (int index = 0; index < this.trailingElements.Count(); ++index)
      {
        RectangleF elementBounds = this.trailingElements.ElementAt(index).Bounds();
        if (this.bounds.Bottom < elementBounds.Bottom)
          this.bounds.Height += elementBounds.Bottom - this.bounds.Bottom;
        if (this.bounds.Left > elementBounds.Left)
        {
          this.bounds.Width += this.bounds.Left - elementBounds.Left;
          this.bounds.X = elementBounds.X;
        }
        if (this.bounds.Right < elementBounds.Right)
          this.bounds.Width += elementBounds.Right - this.bounds.Right;
      }
    }

    /// <summary>
    /// Sums the text length of main elements carrying each of Regular, Bold and Italic, divides by
    /// the total length, and sets each flag whose share exceeds mixThreshold; if none does, the
    /// style becomes Mixed.
    /// </summary>
    private void ComputeStyle()
    {
      float[] shares = new float[3];
      int total = 0;
      for (int index = 0; index < this.Count(); ++index)
      {
        // An element with several flags counts toward each of them, so more than one share can
        // pass the threshold.
        if ((base.ElementAt(index).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
          shares[0] += base.ElementAt(index).Text().Length;
        if ((base.ElementAt(index).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
          shares[1] += base.ElementAt(index).Text().Length;
        if ((base.ElementAt(index).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
          shares[2] += base.ElementAt(index).Text().Length;
        total += base.ElementAt(index).Text().Length;
      }
      // With a total of zero every share becomes NaN, every comparison below fails, and the style
      // falls through to Mixed.
      for (int index = 0; index < 3; ++index)
        shares[index] /= total;
      // Example: 10 characters with 8 in bold elements and 2 in italic ones gives 0.8 for bold,
      // above 0.7, so Bold is set; 6 bold and 4 italic passes neither.
      bool found = false;
      for (int index = 0; index < 3; ++index)
      {
        if (shares[index] > mixThreshold)
        {
          switch (index)
          {
            case 0:
              this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
              found = true;
              break;
            case 1:
              this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
              found = true;
              break;
            case 2:
              this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
              found = true;
              break;
          }
        }
      }
      if (found)
        return;
      this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
    }

    [SpecialName]
    internal override RectangleF Bounds()
    {
      return this.bounds;
    }

    /// <summary>
    /// Walks the sorted fragments, joining each glyph fragment with the next when Absorb accepts it
    /// and emitting a finished run when it does not; inline elements end the current run and are
    /// added to the result as they are.
    /// </summary>
    internal ArrayList BuildRuns(
      bool option,
      LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode,
      float lineStart,
      float tolerance)
    {
      ArrayList result = new ArrayList();
      if (this.IsEmpty())
        return result;
      ArrayList fragments = this.CollectFragments(option);
      StringBuilder text = new StringBuilder(this.Count());
      Fragment current = null;
      Fragment previous = null;
      int added = 0;
      float offset = 0.0f;
      int index = 0;
      while (index < fragments.Count)
      {
        Fragment fragment = fragments[index] as Fragment;
        if (fragment != null)
        {
          // Only the first fragment gets spaces for its distance from lineStart, written into its
          // own text.
          if (index == 0)
          {
            string prefix = fragment.LeadingSpaces(lineStart, tolerance, ref offset);
            if (prefix.Length > 0)
              fragment.SetText(prefix + fragment.Text());
          }
          if (current != null)
          {
            // The pending fragment's text goes into the builder before the merge test, so text
            // accumulates across every fragment Absorb accepts until a run is flushed.
            text.Append(current.Text());
            string gap = fragment.LeadingSpaces(current.X() + current.Size().Width, tolerance, ref offset);
            added += gap.Length;
            if (gap.Length > 0)
              text.Append(gap);
            // When Absorb refuses, the accumulated text and gap count are written into the pending
            // fragment, which is emitted as a finished run, and the builder restarts empty.
            if (!fragment.Absorb((object) current))
            {
              current.SetText(text.ToString());
              current.SetCharCount(current.CharCount() + added);
              text.Length = 0;
              added = 0;
              // Superscript and subscript runs take the baseline of the following fragment.
              if (current.State() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                current.SetBaseline(fragment.Baseline());
              result.Add((object) current);
            }
          }
        }
        else
        {
          InlineElement inline = fragments[index] as InlineElement;
          if (inline != null)
          {
            if (current != null)
            {
              text.Append(current.Text());
              // In Conservative mode the gap before an inline element becomes spaces: a 27 wide
              // gap with char width 10 gives ratio 2.7, whole 2, fraction 0.7 above 0.6, so 3
              // spaces, while 25 gives 2.5 and only 2; a ratio of 0.6 or less adds none.
              if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Conservative)
              {
                StringBuilder spaces = new StringBuilder();
                float distance = inline.Bounds().Right - current.Bounds().Right;
                float charWidth = current.CharWidth();
                double ratio = distance / charWidth;
                if (ratio > 0.6f)
                {
                  int whole = (int) Math.Floor(ratio);
                  int count = ratio - whole > 0.6f ? whole + 1 : whole;
                  for (int i = 0; i < count; ++i)
                    spaces.Append(' ');
                }
                text.Append(spaces.ToString());
              }
              current.SetText(text.ToString());
              current.SetCharCount(current.CharCount() + added);
              if (current.State() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                current.SetBaseline(fragment.Baseline());
              result.Add((object) current);
            }
            // An inline element breaks the chain, so the fragments after it start a fresh run with
            // no predecessor.
            previous = null;
            current = null;
            result.Add((object) inline);
            text.Length = 0;
            added = 0;
          }
        }
        // Shifts the window: the pending fragment becomes previous and the current item, which is
        // null after an inline element, becomes pending.
        if (current != null)
          previous = current;
        current = fragment;
        ++index;
      }
      if (current == null)
        return result;
      // The last pending fragment was never appended to the builder, so its text goes after the
      // accumulated text and the computed gap.
      if (text.Length != 0 && previous != null)
      {
        string gap = previous.LeadingSpaces(current.X() + current.Size().Width, tolerance, ref offset);
        if (gap == LanvoDex.Actions.PdfNamedAction.b("", 14))
          ++added;
        current.SetCharCount(current.CharCount() + added);
        current.SetText(text.ToString() + gap + current.Text());
      }
      // The last pending fragment is always emitted, whether or not earlier text was merged into
      // it.
      result.Add((object) current);
      return result;
    }

    /// <summary>
    /// Wraps leading glyphs as superscript, trailing glyphs as subscript and main glyphs as regular
    /// fragments, keeps main inline elements as they are and skips anything else.
    /// </summary>
    private ArrayList CollectFragments(bool option)
    {
      ArrayList arrayList = new ArrayList();
      if (this.hasLeading)
      {
        foreach (IElement item in this.leadingElements)
        {
          GlyphElement glyph = item.Element() as GlyphElement;
          if (glyph != null)
            arrayList.Add((object) new Fragment(glyph, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
        }
      }
      if (this.hasTrailing)
      {
        foreach (IElement item in this.trailingElements)
        {
          GlyphElement glyph = item.Element() as GlyphElement;
          if (glyph != null)
            arrayList.Add((object) new Fragment(glyph, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
        }
      }
      foreach (IElement item in this)
      {
        GlyphElement glyph = item.Element() as GlyphElement;
        if (glyph != null)
        {
          arrayList.Add((object) new Fragment(glyph, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
        }
        else
        {
          InlineElement inline = item.Element() as InlineElement;
          if (inline != null)
            arrayList.Add((object) inline);
        }
      }
      // The list mixes Fragment and InlineElement objects, so the shared comparer has to order
      // both kinds.
      arrayList.Sort(segmentComparer);
      return arrayList;
    }

    /// <summary>
    /// Returns only the trailing elements followed by the leading ones; main elements are not
    /// included, and the list is empty when there are no side groups.
    /// </summary>
    [SpecialName]
    internal ElementList Flatten()
    {
      ElementList elements = new ElementList();
      if (this.hasTrailing)
      {
        foreach (IElement item in this.trailingElements)
          elements.Add(item);
      }
      if (!this.hasLeading)
        return elements;
      foreach (IElement item in this.leadingElements)
        elements.Add(item);
      return elements;
    }

    [SpecialName]
    internal override string Text()
    {
      string str;
      // Without side groups the base text is returned as it is, with no suffix appended.
      if (!(this.hasTrailing | this.hasLeading))
      {
        str = base.Text();
      }
      else
      {
        ArrayList arrayList = new ArrayList();
        for (int index = 0; index < this.Count(); ++index)
          arrayList.Add((object) base.ElementAt(index));
        if (this.hasTrailing)
        {
          for (int index = 0; index < this.trailingElements.Count(); ++index)
            arrayList.Add((object) this.trailingElements.ElementAt(index));
        }
        if (this.hasLeading)
        {
          for (int index = 0; index < this.leadingElements.Count(); ++index)
            arrayList.Add((object) this.leadingElements.ElementAt(index));
        }
        // Main and side elements are put in position order so superscript and subscript text lands
        // where it appears on the page.
        ElementSorter.SortByPosition(arrayList);
        StringBuilder stringBuilder = new StringBuilder();
        for (int index = 0; index < arrayList.Count; ++index)
          stringBuilder.Append(((LayoutElement) arrayList[index]).Text());
        stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 10));
        str = stringBuilder.ToString();
      }
      return str;
    }

    [SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
      // Recomputes only while the cache holds Undefined; AddLeading and AddTrailing leave the
      // cache alone, and ComputeStyle reads only main elements.
      if (this.style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
        this.ComputeStyle();
      return this.style;
    }

    /// <summary>
    /// Uses the main group's location when it has elements, otherwise the first trailing element,
    /// then the first leading one, and throws when all are empty.
    /// </summary>
    [SpecialName]
    internal override PointF Location()
    {
      if (this.Count() != 0)
        return base.Location();
      if (this.hasTrailing)
        return this.trailingElements.ElementAt(0).Location();
      if (this.hasLeading)
        return this.leadingElements.ElementAt(0).Location();
      throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }

    /// <summary>
    /// Moves the main group, both side groups and the cached bounds by the same offset from the
    /// main group's location: from (10, 20) to (15, 18) everything shifts by (5, -2).
    /// </summary>
    [SpecialName]
    internal override void Relocate(PointF location)
    {
      PointF pointF = new PointF(location.X - base.Location().X, location.Y - base.Location().Y);
      this.Offset(pointF);
      if (this.hasTrailing)
        this.trailingElements.Offset(pointF);
      if (this.hasLeading)
        this.leadingElements.Offset(pointF);
      // Bounds are shifted directly rather than recalculated.
      this.bounds.X += pointF.X;
      this.bounds.Y += pointF.Y;
    }

    [SpecialName]
    internal bool HasTrailing()
    {
      return this.hasTrailing;
    }

    [SpecialName]
    internal bool HasLeading()
    {
      return this.hasLeading;
    }

    /// <summary>
    /// mixThreshold is the share ComputeStyle needs to assign a single style, and segmentComparer
    /// is one comparer shared by every line for sorting fragments.
    /// </summary>
    static TextLine()
    {
      mixThreshold = 0.7f;
      segmentComparer = Fragment.CreateComparer();
    }
}
