/*
 * TextBlock groups text runs into one block made of three lists: the main items it inherits, a
 * trailingRuns list and a leadingRuns list, each with a flag that says it is in use. Constructors,
 * AddChild and the two Flatten methods fill these lists and then call UpdateBounds, which grows a
 * cached rectangle around the side lists. The Style getter works out a font style the first time
 * it is read and keeps it until the contents change. SplitIntoLines uses CollectRuns to turn all
 * three lists into one sorted list of segments and spans, then joins the segments that share a
 * line into single padded strings.
 */
using System;
using System.Drawing;
using System.Text;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
namespace LanvoDex
{
	internal partial class TextBlock : ElementList
  {
    /// <summary>
    /// Copies every item of source into the main list and recomputes the bounds after each one,
    /// then clears the cached style so the next read of Style recomputes it.
    /// </summary>
    internal TextBlock(ElementList source)
    {
      for (int index = 0; index < source.GetCount(); ++index)
      {
        ((IElementCollection) this).Add(source.GetItem(index));
        this.UpdateBounds();
      }
      this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Adds each item's value to the main list and calls Detach on that item before moving on, so
    /// the bounds are rebuilt once per item.
    /// </summary>
    internal TextBlock(ElementItemCollection items)
    {
      foreach (ElementItem item in items)
      {
        ((IElementCollection) this).Add(item.Value);
        item.Detach();
        this.UpdateBounds();
      }
      this.style = FontStyle.Undefined;
    }

    internal TextBlock(ArrayList elements)
      : base(elements)
    {
      this.UpdateBounds();
      this.style = FontStyle.Undefined;
    }

    internal TextBlock(TextElement element)
      : base((Element) element)
    {
      this.UpdateBounds();
      this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main content and its outline first, then draws the trailing and then the leading
    /// runs, each followed by an outline in its own colour; a list whose flag is false is not
    /// drawn.
    /// </summary>
    internal override void Write(RenderContext context)
    {
      base.Write(context);
      RenderHelper.DrawBounds(context, this.Bounds, RenderHelper.BlockColor);
      if (this.hasTrailingRuns)
      {
        ((Element) this.trailingRuns).Write(context);
        RenderHelper.DrawBounds(context, this.trailingRuns.Bounds, RenderHelper.TrailingColor);
      }
      if (!this.hasLeadingRuns)
        return;
      ((Element) this.leadingRuns).Write(context);
      RenderHelper.DrawBounds(context, this.leadingRuns.Bounds, RenderHelper.LeadingColor);
    }

    /// <summary>
    /// Returns false and leaves the block unchanged when the element is none of the accepted kinds.
    /// The TextBlock test must come before the ElementList test: TextBlock derives from
    /// ElementList, so swapping them would copy only a nested block's main items and drop its side
    /// lists.
    /// </summary>
    internal override bool AddChild(Element element)
    {
      bool flag = true;
      if (element is TextElement || element is TextSpan)
      {
        base.AddChild(element);
      }
      else
      {
        // A nested block is merged layer by layer: its main items join this main list, its
        // trailing runs go through FlattenIntoPrimary and its leading runs go through
        // FlattenIntoSecondary.
        TextBlock block = element as TextBlock;
        if (block != null)
        {
          for (int index = 0; index < block.GetCount(); ++index)
            ((IElementCollection) this).Add(block.GetItem(index));
          if (block.hasTrailingRuns)
          {
            for (int index = 0; index < block.trailingRuns.GetCount(); ++index)
              this.FlattenIntoPrimary(block.trailingRuns.GetItem(index));
          }
          if (block.hasLeadingRuns)
          {
            for (int index = 0; index < block.leadingRuns.GetCount(); ++index)
              this.FlattenIntoSecondary(block.leadingRuns.GetItem(index));
          }
        }
        else
        {
          ElementList list = element as ElementList;
          if (list != null)
          {
            foreach (ElementItem item in list)
              ((IElementCollection) this).Add(item.Value);
          }
          else
          {
            ElementGroup group = element as ElementGroup;
            if (group != null)
            {
              foreach (ElementItem item in group)
                ((IElementCollection) this).Add(item.Value);
            }
            else
              flag = false;
          }
        }
      }
      // Any change to the contents invalidates the cached bounds and style, so both are reset
      // here.
      if (flag)
      {
        this.UpdateBounds();
        this.style = FontStyle.Undefined;
      }
      return flag;
    }

    /// <summary>
    /// Adds to leadingRuns and creates that list on first use. A TextElement is added as it is; a
    /// TextBlock gives up its main, trailing and leading items in that order, all placed in this
    /// one list, so nesting is collapsed to a single level. Any other element type throws
    /// InvalidOperationException.
    /// </summary>
    internal void FlattenIntoSecondary(Element element)
    {
      this.hasLeadingRuns = true;
      if (this.leadingRuns == null)
        this.leadingRuns = new ElementList();
      if (element is TextElement)
      {
        ((IElementCollection) this.leadingRuns).Add(element);
      }
      else
      {
        if (!(element is TextBlock))
          throw new InvalidOperationException(PdfNamedAction.b("ஞॕฑఌہ֗झਁஆ໋๑ఞۛཝ؟౦෥ಽ੯ဣड़ਉࠩࢿާ֥਍ࠜळ಍ฦྰၞஶೢᇰम۬", 17));
        TextBlock block = (TextBlock) element;
        for (int index = 0; index < block.GetCount(); ++index)
          ((IElementCollection) this.leadingRuns).Add(block.GetItem(index));
        if (block.hasTrailingRuns)
        {
          for (int index = 0; index < block.trailingRuns.GetCount(); ++index)
            ((IElementCollection) this.leadingRuns).Add(block.trailingRuns.GetItem(index));
        }
        if (block.hasLeadingRuns)
        {
          for (int index = 0; index < block.leadingRuns.GetCount(); ++index)
            ((IElementCollection) this.leadingRuns).Add(block.leadingRuns.GetItem(index));
        }
      }
      this.UpdateBounds();
    }

    /// <summary>
    /// Mirrors FlattenIntoSecondary but fills trailingRuns, again collapsing every layer of a
    /// nested block into that one list before the bounds are recomputed.
    /// </summary>
    internal void FlattenIntoPrimary(Element element)
    {
      this.hasTrailingRuns = true;
      if (this.trailingRuns == null)
        this.trailingRuns = new ElementList();
      if (element is TextElement)
      {
        ((IElementCollection) this.trailingRuns).Add(element);
      }
      else
      {
        if (!(element is TextBlock))
          throw new InvalidOperationException(PdfNamedAction.b("ஞॕฑఌہ֗झਁஆ໋๑ఞۛཝ؟౦෥ಽ੯ဣड़ਉࠩࢿާ֥਍ࠜळ಍ฦྰၞஶೢᇰम۬", 4));
        TextBlock block = (TextBlock) element;
        for (int index = 0; index < block.GetCount(); ++index)
          ((IElementCollection) this.trailingRuns).Add(block.GetItem(index));
        if (block.hasTrailingRuns)
        {
          for (int index = 0; index < block.trailingRuns.GetCount(); ++index)
            ((IElementCollection) this.trailingRuns).Add(block.trailingRuns.GetItem(index));
        }
        if (block.hasLeadingRuns)
        {
          for (int index = 0; index < block.leadingRuns.GetCount(); ++index)
            ((IElementCollection) this.trailingRuns).Add(block.leadingRuns.GetItem(index));
        }
      }
      this.UpdateBounds();
    }

    /// <summary>
    /// Starts from the rectangle GeometryHelper supplies and widens it to take in the side lists.
    /// Leading runs can move the top up and stretch the left and right edges; trailing runs can
    /// push the bottom down and stretch the left and right edges.
    /// </summary>
    private void UpdateBounds()
    {
      base.ResetBounds();
      this.bounds = GeometryHelper.GetEmptyRectangle();
      if (this.hasLeadingRuns)
      {
        for (int index1 = 0; index1 < this.leadingRuns.GetCount(); ++index1)
        {
          // Moving the top keeps the bottom where it is. For example, Y=100 and Height=20 with a
          // run whose top is at 90 gives Height 30 and Y 90, so the bottom stays at 120.
          if (this.bounds.Top > this.leadingRuns.GetItem(index1).Bounds.Top)
          {
            this.bounds.Height += this.bounds.Top - this.leadingRuns.GetItem(index1).Bounds.Top;
            this.bounds.Y = this.leadingRuns.GetItem(index1).Bounds.Y;
          }
          if (this.bounds.Left > this.leadingRuns.GetItem(index1).Bounds.Left)
          {
            this.bounds.Width += this.bounds.Left - this.leadingRuns.GetItem(index1).Bounds.Left;
            this.bounds.X = this.leadingRuns.GetItem(index1).Bounds.X;
          }
          if (this.bounds.Right < this.leadingRuns.GetItem(index1).Bounds.Right)
            this.bounds.Width += this.leadingRuns.GetItem(index1).Bounds.Right - this.bounds.Right;
        }
      }
      if (!this.hasTrailingRuns)
        return;
      for (int index2 = 0; index2 < this.trailingRuns.GetCount(); ++index2)
      {
        // Only the height changes here, because a trailing run can only extend the block downward.
        if (this.bounds.Bottom < this.trailingRuns.GetItem(index2).Bounds.Bottom)
          this.bounds.Height += this.trailingRuns.GetItem(index2).Bounds.Bottom - this.bounds.Bottom;
        if (this.bounds.Left > this.trailingRuns.GetItem(index2).Bounds.Left)
        {
          this.bounds.Width += this.bounds.Left - this.trailingRuns.GetItem(index2).Bounds.Left;
          this.bounds.X = this.trailingRuns.GetItem(index2).Bounds.X;
        }
        if (this.bounds.Right < this.trailingRuns.GetItem(index2).Bounds.Right)
          this.bounds.Width += this.trailingRuns.GetItem(index2).Bounds.Right - this.bounds.Right;
      }
    }

    /// <summary>
    /// Counts characters, not runs. Each main-list item adds its text length to the Regular, Bold
    /// and Italic totals its style flags contain, so a bold italic run counts twice. Each total is
    /// then divided by the overall length. With 100 characters of which 80 are bold, Bold has a
    /// share of 0.8, which is above 0.7, so Bold is set. When no share passes the ratio, the style
    /// becomes Mixed.
    /// </summary>
    private void CalculateStyle()
    {
      float[] numArray = new float[3];
      int total = 0;
      for (int index = 0; index < this.GetCount(); ++index)
      {
        if ((base.GetItem(index).Style & FontStyle.Regular) == FontStyle.Regular)
          numArray[0] += (float) base.GetItem(index).Text.Length;
        if ((base.GetItem(index).Style & FontStyle.Bold) == FontStyle.Bold)
          numArray[1] += (float) base.GetItem(index).Text.Length;
        if ((base.GetItem(index).Style & FontStyle.Italic) == FontStyle.Italic)
          numArray[2] += (float) base.GetItem(index).Text.Length;
        total += base.GetItem(index).Text.Length;
      }
      // When the block holds no characters, total is 0 and every float division gives NaN, which
      // never compares greater than the ratio, so the result is Mixed.
      for (int index = 0; index < 3; ++index)
        numArray[index] /= (float) total;
      bool flag = false;
      for (int index = 0; index < 3; ++index)
      {
        if (numArray[index] > TextBlock.ScriptSizeRatio)
        {
          switch (index)
          {
            case 0:
              this.style |= FontStyle.Regular;
              flag = true;
              break;
            case 1:
              this.style |= FontStyle.Bold;
              flag = true;
              break;
            case 2:
              this.style |= FontStyle.Italic;
              flag = true;
              break;
          }
        }
      }
      if (flag)
        return;
      this.style = FontStyle.Mixed;
    }

    internal override RectangleF Bounds
    {
      get
      {
        return this.bounds;
      }
    }

    /// <summary>
    /// Returns an empty list for an empty block. Otherwise it walks the sorted runs. A TextSpan
    /// ends the segment being built and is emitted as it is. Segments on the same line are joined
    /// with padding, and their combined text is placed in the last segment of that line, which is
    /// the only one emitted; the earlier ones are not added to the result.
    /// </summary>
    internal ArrayList SplitIntoLines(bool keepFormatting, RecognitionMode mode, float startPosition, float spaceWidth)
    {
      ArrayList arrayList = new ArrayList();
      if (this.IsEmpty())
        return arrayList;
      ArrayList runs = this.CollectRuns(keepFormatting);
      StringBuilder stringBuilder1 = new StringBuilder(this.GetCount());
      TextSegment current = (TextSegment) null;
      TextSegment previous = (TextSegment) null;
      int addedLength = 0;
      // carry is passed by reference to every GetPadding call in this method, so any remainder
      // from one padding step is kept for the next.
      float carry = 0.0f;
      for (int index = 0; index < runs.Count; ++index)
      {
        TextSegment segment = runs[index] as TextSegment;
        if (segment == null)
        {
          TextSpan span = runs[index] as TextSpan;
          if (span != null)
          {
            if (current != null)
            {
              stringBuilder1.Append(current.Text);
              if (mode == RecognitionMode.Normal)
              {
                StringBuilder stringBuilder2 = new StringBuilder();
                // Turns the gap up to the span's right edge into a number of spaces, measured in
                // widths of the current segment's characters. For example, a gap of 2.7 characters
                // has floor 2 and a fraction of 0.7, which is above 0.6, so 3 spaces are added;
                // 2.5 gives 2; anything up to 0.6 gives none.
                float distance = span.Bounds.Right - current.Bounds.Right;
                float charWidth = current.CharWidth;
                double gap = (double) (distance / charWidth);
                if (gap > 0.6f)
                {
                  int whole = (int) Math.Floor(gap);
                  int count = gap - (double) whole > 0.6f ? whole + 1 : whole;
                  for (int index1 = 0; index1 < count; ++index1)
                    stringBuilder2.Append(' ');
                }
                stringBuilder1.Append(stringBuilder2.ToString());
              }
              current.Text = stringBuilder1.ToString();
              current.CharCount = current.CharCount + addedLength;
              if (current.State != SuperscriptStateEnum.Regular)
                current.Format = segment.Format;
              arrayList.Add((object) current);
            }
            previous = (TextSegment) null;
            current = (TextSegment) null;
            arrayList.Add((object) span);
            stringBuilder1.Length = 0;
            addedLength = 0;
          }
        }
        else
        {
          // Only the first run in sorted order is indented, with padding measured from
          // startPosition.
          if (index == 0)
          {
            string leading = segment.GetPadding(startPosition, spaceWidth, ref carry);
            if (leading.Length > 0)
              segment.Text = leading + segment.Text;
          }
          if (current != null)
          {
            stringBuilder1.Append(current.Text);
            // The padding is measured from the right edge of the current segment to the next one
            // and is added before the line test. A segment that ends a line therefore keeps that
            // padding at the end of its text.
            string padding = segment.GetPadding(current.Left + current.Size.Width, spaceWidth, ref carry);
            addedLength += padding.Length;
            if (padding.Length > 0)
              stringBuilder1.Append(padding);
            if (!segment.IsSameLine((object) current))
            {
              current.Text = stringBuilder1.ToString();
              current.CharCount = current.CharCount + addedLength;
              stringBuilder1.Length = 0;
              addedLength = 0;
              if (current.State != SuperscriptStateEnum.Regular)
                current.Format = segment.Format;
              arrayList.Add((object) current);
            }
          }
        }
        if (current != null)
          previous = current;
        current = segment;
      }
      // After the loop, the last segment still needs to be emitted. If text is still waiting in
      // the builder, it is put in front of the last segment, with padding computed from the
      // previous segment, and addedLength goes up by one when that padding equals a fixed string.
      if (current == null)
        return arrayList;
      if (stringBuilder1.Length != 0 && previous != null)
      {
        string str = previous.GetPadding(current.Left + current.Size.Width, spaceWidth, ref carry);
        if (str == PdfNamedAction.b("ழഺጟ൸ې߀ࡵऋਖ਑૵ୢఱๅཛྷ࿱၃ꮕান", 10))
          ++addedLength;
        current.CharCount = current.CharCount + addedLength;
        current.Text = stringBuilder1.ToString() + str + current.Text;
      }
      arrayList.Add((object) current);
      return arrayList;
    }

    /// <summary>
    /// Turns leading runs into segments marked Superscript, trailing runs into Subscript and main
    /// text elements into Regular. TextSpans are passed through unchanged and all other items are
    /// skipped. The single list is then sorted with RunComparer, so the order items were added in
    /// does not decide their final position.
    /// </summary>
    private ArrayList CollectRuns(bool keepFormatting)
    {
      ArrayList arrayList = new ArrayList();
      if (this.hasLeadingRuns)
      {
        foreach (ElementItem item in this.leadingRuns)
        {
          TextElement element = item.Value as TextElement;
          if (element != null)
            arrayList.Add((object) new TextSegment(element, keepFormatting, SuperscriptStateEnum.Superscript));
        }
      }
      if (this.hasTrailingRuns)
      {
        foreach (ElementItem item in this.trailingRuns)
        {
          TextElement element = item.Value as TextElement;
          if (element != null)
            arrayList.Add((object) new TextSegment(element, keepFormatting, SuperscriptStateEnum.Subscript));
        }
      }
      foreach (ElementItem item in this)
      {
        TextElement element = item.Value as TextElement;
        if (element != null)
        {
          arrayList.Add((object) new TextSegment(element, keepFormatting, SuperscriptStateEnum.Regular));
        }
        else
        {
          TextSpan span = item.Value as TextSpan;
          if (span != null)
            arrayList.Add((object) span);
        }
      }
      arrayList.Sort(TextBlock.RunComparer);
      return arrayList;
    }

    /// <summary>
    /// Holds only the trailing items followed by the leading items; the main list is left out.
    /// </summary>
    internal ElementItemCollection Elements
    {
      get
      {
        ElementItemCollection collection = new ElementItemCollection();
        if (this.hasTrailingRuns)
        {
          foreach (ElementItem item in this.trailingRuns)
            collection.Add(item);
        }
        if (this.hasLeadingRuns)
        {
          foreach (ElementItem item in this.leadingRuns)
            collection.Add(item);
        }
        return collection;
      }
    }

    /// <summary>
    /// With no side lists this is the base text. Otherwise all items from the three lists are
    /// sorted by position, their texts are joined, and a fixed suffix is added at the end.
    /// </summary>
    internal override string Text
    {
      get
      {
        string str;
        if (!this.hasTrailingRuns && !this.hasLeadingRuns)
        {
          str = base.Text;
        }
        else
        {
          ArrayList list = new ArrayList();
          for (int index = 0; index < this.GetCount(); ++index)
            list.Add((object) base.GetItem(index));
          if (this.hasTrailingRuns)
          {
            for (int index = 0; index < this.trailingRuns.GetCount(); ++index)
              list.Add((object) this.trailingRuns.GetItem(index));
          }
          if (this.hasLeadingRuns)
          {
            for (int index = 0; index < this.leadingRuns.GetCount(); ++index)
              list.Add((object) this.leadingRuns.GetItem(index));
          }
          ElementSorter.SortByPosition(list);
          StringBuilder stringBuilder = new StringBuilder();
          for (int index = 0; index < list.Count; ++index)
            stringBuilder.Append(((Element) list[index]).Text);
          stringBuilder.Append(PdfNamedAction.b("ஞഺ᜻൮", 9));
          str = stringBuilder.ToString();
        }
        return str;
      }
    }

    internal new RectangleF LayoutBounds
    {
      get
      {
        return base.LayoutBounds;
      }
    }

    /// <summary>
    /// Style is computed lazily: a value of Undefined, set by the constructors and by AddChild,
    /// makes the next read recompute it.
    /// </summary>
    internal override FontStyle Style
    {
      get
      {
        if (this.style == FontStyle.Undefined)
          this.CalculateStyle();
        return this.style;
      }
    }

    /// <summary>
    /// Uses the main list's location when it has items; otherwise it falls back to the first
    /// trailing run and then the first leading run, and throws when no list can supply a location.
    /// </summary>
    internal override PointF Location
    {
      get
      {
        PointF pointF;
        if (this.GetCount() != 0)
          pointF = base.Location;
        else if (this.hasTrailingRuns)
          pointF = this.trailingRuns.GetItem(0).Location;
        else if (this.hasLeadingRuns)
          pointF = this.leadingRuns.GetItem(0).Location;
        else
          throw new InvalidOperationException(PdfNamedAction.b("ஞॕฑఌۖ଍஋ీഇ෡ࢼढ़඿෡අה଴଻ߟ଻ࢢ?૓ত๑ઈሩ୶߅๎൮س୍಻ฃ๗ݳۥಡুඳีฮݰ੊ײ᎓૿ธ̽ྲྀߵௌ४¹", 10));
        return pointF;
      }
      set
      {
        // The move is a difference from the main list's location. That same difference is applied
        // to the main list, to both side lists and to the cached bounds, so they stay lined up
        // without calling UpdateBounds again.
        PointF pointF = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
        this.Offset(pointF);
        if (this.hasTrailingRuns)
          this.trailingRuns.Offset(pointF);
        if (this.hasLeadingRuns)
          this.leadingRuns.Offset(pointF);
        this.bounds.X += pointF.X;
        this.bounds.Y += pointF.Y;
      }
    }

    internal bool HasTrailingRuns
    {
      get
      {
        return this.hasTrailingRuns;
      }
    }

    internal bool HasLeadingRuns
    {
      get
      {
        return this.hasLeadingRuns;
      }
    }

    /// <summary>
    /// ScriptSizeRatio is the share threshold used in CalculateStyle, and RunComparer sets the
    /// order used by CollectRuns; both are shared by every instance.
    /// </summary>
    static TextBlock()
    {
      TextBlock.ScriptSizeRatio = 0.7f;
      TextBlock.RunComparer = TextSegment.CreateComparer();
    }
  }
}
