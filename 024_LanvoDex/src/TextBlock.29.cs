/*
 * Builds a text block from a main sequence of flow elements plus two optional side containers:
 * startPart, filled by AddToSecond and read as subscript runs, and endPart, filled by AddToFirst
 * and read as superscript runs. Constructors and Absorb append elements, recompute the bounding
 * rectangle so it also covers the side containers, and reset the cached font style so the Style
 * getter recomputes it from character shares. BuildLines sorts all runs and shapes and merges runs
 * that continue each other into single line entries with computed spacing. Shapes sit between
 * those entries in the result. Text, Position and Accept each handle the side containers alongside
 * the main elements.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextBlock : ElementContainer
{
  /// <summary>
  /// Copies each element of the source container, recomputing bounds after every append; style is
  /// left Undefined so it is computed on first read.
  /// </summary>
  internal TextBlock(ElementContainer source)
  {
    for (int index = 0; index < source.GetCount(); ++index)
    {
      ((ElementSequence) this).Append(source.ElementAt(index));
      this.UpdateBounds();
    }
    this.style = FontStyle.Undefined;
  }

  /// <summary>
  /// Moves elements out of an element list: each item's element is appended and the item is
  /// detached before bounds are recomputed.
  /// </summary>
  internal TextBlock(ElementList source)
  {
    foreach (ElementItem item in source)
    {
      ((ElementSequence) this).Append(item.GetElement());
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

  internal TextBlock(TextRun run)
    : base((FlowElement) run)
  {
    this.UpdateBounds();
    this.style = FontStyle.Undefined;
  }

  /// <summary>
  /// Visits the main elements first and marks the whole block's bounds, then visits and marks
  /// startPart and endPart only when their flags show they were filled.
  /// </summary>
  internal override void Accept(LayoutVisitor visitor)
  {
    base.Accept(visitor);
    LayoutMarker.Mark(visitor, this.Bounds, LayoutMarker.Block);
    if (this.started)
    {
      ((FlowElement) this.startPart).Accept(visitor);
      LayoutMarker.Mark(visitor, this.startPart.Bounds, LayoutMarker.StartPart);
    }
    if (!this.ended)
      return;
    ((FlowElement) this.endPart).Accept(visitor);
    LayoutMarker.Mark(visitor, this.endPart.Bounds, LayoutMarker.EndPart);
  }

  /// <summary>
  /// Returns true and resets bounds and cached style only when the element type is recognized; any
  /// other type leaves the block untouched and returns false.
  /// </summary>
  internal override bool Absorb(FlowElement element)
  {
    bool absorbed = true;
    if (element is TextRun || element is ShapeElement)
    {
      base.Absorb(element);
    }
    else
    {
      // TextBlock is tested before the general ElementContainer case because a TextBlock is also a
      // container, and that later branch would copy only its main elements and drop its side
      // parts.
      TextBlock block = element as TextBlock;
      if (block != null)
      {
        for (int index = 0; index < block.GetCount(); ++index)
          ((ElementSequence) this).Append(((ElementContainer) block).ElementAt(index));
        // Side parts keep their role: the absorbed block's startPart goes through AddToSecond and
        // its endPart through AddToFirst, each call recomputing bounds.
        if (block.started)
        {
          for (int index = 0; index < block.startPart.GetCount(); ++index)
            this.AddToSecond(block.startPart.ElementAt(index));
        }
        if (block.ended)
        {
          for (int index = 0; index < block.endPart.GetCount(); ++index)
            this.AddToFirst(block.endPart.ElementAt(index));
        }
      }
      else
      {
        ElementContainer container = element as ElementContainer;
        if (container != null)
        {
          foreach (ElementItem item in container)
            ((ElementSequence) this).Append(item.GetElement());
        }
        else
        {
          ContentElement content = element as ContentElement;
          if (content != null)
          {
            foreach (ElementItem item in content)
              ((ElementSequence) this).Append(item.GetElement());
          }
          else
            absorbed = false;
        }
      }
    }
    if (absorbed)
    {
      this.UpdateBounds();
      this.style = FontStyle.Undefined;
    }
    return absorbed;
  }

  /// <summary>
  /// Sets the ended flag and appends to endPart, creating it on first use. A TextRun is appended
  /// directly. A TextBlock is flattened: its main, start and end elements all land in endPart in
  /// that order. Any other type throws.
  /// </summary>
  internal void AddToFirst(FlowElement element)
  {
    this.ended = true;
    if (this.endPart == null)
      this.endPart = new ElementContainer();
    if (element is TextRun)
    {
      ((ElementSequence) this.endPart).Append(element);
    }
    else
    {
      if (!(element is TextBlock))
        throw new InvalidOperationException("Not support the format of text.");
      TextBlock block = (TextBlock) element;
      for (int index = 0; index < block.GetCount(); ++index)
        ((ElementSequence) this.endPart).Append(((ElementContainer) block).ElementAt(index));
      if (block.started)
      {
        for (int index = 0; index < block.startPart.GetCount(); ++index)
          ((ElementSequence) this.endPart).Append(block.startPart.ElementAt(index));
      }
      if (block.ended)
      {
        for (int index = 0; index < block.endPart.GetCount(); ++index)
          ((ElementSequence) this.endPart).Append(block.endPart.ElementAt(index));
      }
    }
    this.UpdateBounds();
  }

  /// <summary>
  /// Does the same for startPart and the started flag, with the same flattening and rejection
  /// rules.
  /// </summary>
  internal void AddToSecond(FlowElement element)
  {
    this.started = true;
    if (this.startPart == null)
      this.startPart = new ElementContainer();
    if (element is TextRun)
    {
      ((ElementSequence) this.startPart).Append(element);
    }
    else
    {
      if (!(element is TextBlock))
        throw new InvalidOperationException("Not support the format of text.");
      TextBlock block = (TextBlock) element;
      for (int index = 0; index < block.GetCount(); ++index)
        ((ElementSequence) this.startPart).Append(((ElementContainer) block).ElementAt(index));
      if (block.started)
      {
        for (int index = 0; index < block.startPart.GetCount(); ++index)
          ((ElementSequence) this.startPart).Append(block.startPart.ElementAt(index));
      }
      if (block.ended)
      {
        for (int index = 0; index < block.endPart.GetCount(); ++index)
          ((ElementSequence) this.startPart).Append(block.endPart.ElementAt(index));
      }
    }
    this.UpdateBounds();
  }

  /// <summary>
  /// Refreshes the base bounds, starts from a new rectangle and widens it: endPart elements can
  /// push it up, left and right, while startPart elements can push it down, left and right, so
  /// neither part moves the opposite edge.
  /// </summary>
  private void UpdateBounds()
  {
    base.RefreshBounds();
    this.bounds = RectangleFactory.Create();
    if (this.ended)
    {
      for (int index = 0; index < this.endPart.GetCount(); ++index)
      {
        if ((double) this.bounds.Top > (double) this.endPart.ElementAt(index).Bounds.Top)
        {
          // Height grows by the amount Y moves up, which keeps the bottom fixed: Top 10 and Height
          // 20 with an element Top of 4 give Height 26 and Y 4, so the bottom stays at 30.
          this.bounds.Height += this.bounds.Top - this.endPart.ElementAt(index).Bounds.Top;
          this.bounds.Y = this.endPart.ElementAt(index).Bounds.Y;
        }
        if ((double) this.bounds.Left > (double) this.endPart.ElementAt(index).Bounds.Left)
        {
          this.bounds.Width += this.bounds.Left - this.endPart.ElementAt(index).Bounds.Left;
          this.bounds.X = this.endPart.ElementAt(index).Bounds.X;
        }
        // Growing Width alone moves only the right edge: Right 50 with an element Right of 58 adds
        // 8 to Width.
        if ((double) this.bounds.Right < (double) this.endPart.ElementAt(index).Bounds.Right)
          this.bounds.Width += this.endPart.ElementAt(index).Bounds.Right - this.bounds.Right;
      }
    }
    if (!this.started)
      return;
    for (int index = 0; index < this.startPart.GetCount(); ++index)
    {
      // Growing Height alone moves only the bottom edge, leaving Y where it is.
      if ((double) this.bounds.Bottom < (double) this.startPart.ElementAt(index).Bounds.Bottom)
        this.bounds.Height += this.startPart.ElementAt(index).Bounds.Bottom - this.bounds.Bottom;
      if ((double) this.bounds.Left > (double) this.startPart.ElementAt(index).Bounds.Left)
      {
        this.bounds.Width += this.bounds.Left - this.startPart.ElementAt(index).Bounds.Left;
        this.bounds.X = this.startPart.ElementAt(index).Bounds.X;
      }
      if ((double) this.bounds.Right < (double) this.startPart.ElementAt(index).Bounds.Right)
        this.bounds.Width += this.startPart.ElementAt(index).Bounds.Right - this.bounds.Right;
    }
  }

  /// <summary>
  /// Counts each main element's text length toward every flag it carries, so a bold italic element
  /// counts for both, then divides by the total length; side parts are not considered.
  /// </summary>
  private void ComputeStyle()
  {
    float[] shares = new float[3];
    int total = 0;
    for (int index = 0; index < this.GetCount(); ++index)
    {
      if ((base.ElementAt(index).Style & FontStyle.Regular) == FontStyle.Regular)
        shares[0] += (float) base.ElementAt(index).Text.Length;
      if ((base.ElementAt(index).Style & FontStyle.Bold) == FontStyle.Bold)
        shares[1] += (float) base.ElementAt(index).Text.Length;
      if ((base.ElementAt(index).Style & FontStyle.Italic) == FontStyle.Italic)
        shares[2] += (float) base.ElementAt(index).Text.Length;
      total += base.ElementAt(index).Text.Length;
    }
    for (int index = 0; index < 3; ++index)
      shares[index] /= (float) total;
    bool found = false;
    // Every flag whose share exceeds StyleThreshold (0.7) is ORed in, e.g. 80 bold characters out
    // of 100 sets Bold. With no text, total is zero, the shares become NaN, every comparison fails
    // and the result is Mixed.
    for (int index = 0; index < 3; ++index)
    {
      if ((double) shares[index] > (double) TextBlock.StyleThreshold)
      {
        switch (index)
        {
          case 0:
            this.style |= FontStyle.Regular;
            found = true;
            break;
          case 1:
            this.style |= FontStyle.Bold;
            found = true;
            break;
          case 2:
            this.style |= FontStyle.Italic;
            found = true;
            break;
        }
      }
    }
    if (found)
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

  internal ArrayList BuildLines(bool preserveStyle, RecognitionMode mode, float left, float spaceWidth)
  {
    ArrayList lines = new ArrayList();
    if (this.IsEmpty())
      return lines;
    // Runs and shapes come back sorted, so the loop walks them in that order regardless of which
    // part they came from.
    ArrayList runs = this.CollectRuns(preserveStyle);
    StringBuilder stringBuilder = new StringBuilder(this.GetCount());
    // current is the run waiting to be emitted, stringBuilder holds text collected from the
    // earlier runs it continues, and added counts the spacing characters inserted into that text.
    ScriptRun current = (ScriptRun) null;
    ScriptRun previous = (ScriptRun) null;
    int added = 0;
    // offset is passed by reference through every GetSpacing call in turn, so each call sees the
    // value the previous one left.
    float offset = 0.0f;
    for (int index = 0; index < runs.Count; ++index)
    {
      ScriptRun run = runs[index] as ScriptRun;
      if (run == null)
      {
        ShapeElement shape = runs[index] as ShapeElement;
        if (shape != null)
        {
          // A shape closes any pending run, which is finished and emitted before the shape, and
          // the chain restarts after it.
          if (current != null)
          {
            stringBuilder.Append(current.GetText());
            if (mode == RecognitionMode.None)
            {
              StringBuilder padding = new StringBuilder();
              // In RecognitionMode.None the gap from the run's right edge to the shape's right
              // edge is filled with spaces counted in character widths: ratio 3.7 gives 4 spaces,
              // 3.5 gives 3, 0.8 gives 1, and 0.6 or less gives none.
              double ratio = (double) ((shape.Bounds.Right - current.GetBounds().Right) / current.GetCharWidth());
              if (ratio > 0.60000002384185791)
              {
                int whole = (int) Math.Floor(ratio);
                int count = ratio - (double) whole > 0.60000002384185791 ? whole + 1 : whole;
                for (int space = 0; space < count; ++space)
                  padding.Append(' ');
              }
              stringBuilder.Append(padding.ToString());
            }
            current.SetText(stringBuilder.ToString());
            current.SetCharCount(current.GetCharCount() + added);
            if (current.GetScriptState() != SuperscriptStateEnum.Regular)
              current.SetBaseline(run.GetBaseline());
            lines.Add((object) current);
          }
          previous = (ScriptRun) null;
          current = (ScriptRun) null;
          lines.Add((object) shape);
          stringBuilder.Length = 0;
          added = 0;
        }
      }
      else
      {
        // Leading spaces from the left margin are added only when the first sorted entry is a run,
        // and they go in front of its own text.
        if (index == 0)
        {
          string lead = run.GetSpacing(left, spaceWidth, ref offset);
          if (lead.Length > 0)
            run.SetText(lead + run.GetText());
        }
        if (current != null)
        {
          stringBuilder.Append(current.GetText());
          // The gap from the pending run's right edge to this run becomes spaces appended after
          // the pending text before the Continues check, so a finished run's text also ends with
          // that spacing.
          string spacing = run.GetSpacing(current.GetLeft() + current.GetSize().Width, spaceWidth, ref offset);
          added += spacing.Length;
          if (spacing.Length > 0)
            stringBuilder.Append(spacing);
          // If this run does not continue the pending one, the collected text becomes the pending
          // run's text and that run is emitted; a super- or subscript run takes this run's
          // baseline. Otherwise text keeps collecting, and the merged text ends up on the last run
          // of the chain.
          if (!run.Continues((object) current))
          {
            current.SetText(stringBuilder.ToString());
            current.SetCharCount(current.GetCharCount() + added);
            stringBuilder.Length = 0;
            added = 0;
            if (current.GetScriptState() != SuperscriptStateEnum.Regular)
              current.SetBaseline(run.GetBaseline());
            lines.Add((object) current);
          }
        }
      }
      if (current != null)
        previous = current;
      current = run;
    }
    if (current == null)
      return lines;
    // A non-empty builder means the last run continued a chain, so its text becomes the collected
    // prefix, then tail spacing computed from previous, then its own text; an empty tail still
    // adds one to the character count.
    if (stringBuilder.Length != 0 && previous != null)
    {
      string tail = previous.GetSpacing(current.GetLeft() + current.GetSize().Width, spaceWidth, ref offset);
      if (tail == "")
        ++added;
      current.SetCharCount(current.GetCharCount() + added);
      current.SetText(stringBuilder.ToString() + tail + current.GetText());
    }
    lines.Add((object) current);
    return lines;
  }

  /// <summary>
  /// Wraps endPart runs as superscript, startPart runs as subscript and main TextRuns as regular,
  /// and keeps main-sequence shapes as they are. It drops every other element, then sorts with the
  /// shared comparer so the order of adding does not matter.
  /// </summary>
  private ArrayList CollectRuns(bool preserveStyle)
  {
    ArrayList arrayList = new ArrayList();
    if (this.ended)
    {
      foreach (ElementItem item in this.endPart)
      {
        TextRun run = item.GetElement() as TextRun;
        if (run != null)
          arrayList.Add((object) new ScriptRun(run, preserveStyle, SuperscriptStateEnum.Superscript));
      }
    }
    if (this.started)
    {
      foreach (ElementItem item in this.startPart)
      {
        TextRun run = item.GetElement() as TextRun;
        if (run != null)
          arrayList.Add((object) new ScriptRun(run, preserveStyle, SuperscriptStateEnum.Subscript));
      }
    }
    foreach (ElementItem item in this)
    {
      TextRun run = item.GetElement() as TextRun;
      if (run != null)
      {
        arrayList.Add((object) new ScriptRun(run, preserveStyle, SuperscriptStateEnum.Regular));
      }
      else
      {
        ShapeElement shape = item.GetElement() as ShapeElement;
        if (shape != null)
          arrayList.Add((object) shape);
      }
    }
    arrayList.Sort(TextBlock.RunComparer);
    return arrayList;
  }

  /// <summary>
  /// Holds only the side parts' items, startPart first, then endPart; main elements are left out,
  /// and the list is empty when neither part was filled.
  /// </summary>
  internal ElementList Leaves
  {
    get
    {
      ElementList elementList = new ElementList();
      if (this.started)
      {
        foreach (ElementItem item in this.startPart)
          elementList.Add(item);
      }
      if (this.ended)
      {
        foreach (ElementItem item in this.endPart)
          elementList.Add(item);
      }
      return elementList;
    }
  }

  internal override string Text
  {
    get
    {
      // With side parts present, all elements are pooled and ordered by LineSortHelper before
      // their texts are joined, so side text is not simply placed after the main text.
      if (this.started || this.ended)
      {
        ArrayList arrayList = new ArrayList();
        for (int index = 0; index < this.GetCount(); ++index)
          arrayList.Add((object) base.ElementAt(index));
        if (this.started)
        {
          for (int index = 0; index < this.startPart.GetCount(); ++index)
            arrayList.Add((object) this.startPart.ElementAt(index));
        }
        if (this.ended)
        {
          for (int index = 0; index < this.endPart.GetCount(); ++index)
            arrayList.Add((object) this.endPart.ElementAt(index));
        }
        LineSortHelper.Sort(arrayList);
        StringBuilder stringBuilder = new StringBuilder();
        for (int index = 0; index < arrayList.Count; ++index)
          stringBuilder.Append(((FlowElement) arrayList[index]).Text);
        stringBuilder.Append("");
        return stringBuilder.ToString();
      }
      return base.Text;
    }
  }

  internal override FontStyle Style
  {
    get
    {
      // The computed style is cached until a constructor or a successful Absorb sets it back to
      // Undefined.
      if (this.style == FontStyle.Undefined)
        this.ComputeStyle();
      return this.style;
    }
  }

  /// <summary>
  /// Returns the first main element's position when there is one. Otherwise it uses the first
  /// startPart element, then the first endPart element, and throws when all three are empty.
  /// </summary>
  internal override PointF Position
  {
    get
    {
      if (this.GetCount() != 0)
        return base.Position;
      if (this.started)
        return this.startPart.ElementAt(0).Position;
      if (this.ended)
        return this.endPart.ElementAt(0).Position;
      throw new InvalidOperationException("Contains discontinuous text laycontinue;out.");
    }
    set
    {
      // The shift is measured from the main sequence's position and applied to every part; bounds
      // move by the same delta instead of being recomputed.
      PointF delta = new PointF(value.X - base.Position.X, value.Y - base.Position.Y);
      this.Translate(delta);
      if (this.started)
        this.startPart.Translate(delta);
      if (this.ended)
        this.endPart.Translate(delta);
      this.bounds.X += delta.X;
      this.bounds.Y += delta.Y;
    }
  }

  internal bool IsStarted
  {
    get
    {
      return this.started;
    }
  }

  internal bool IsEnded
  {
    get
    {
      return this.ended;
    }
  }

  /// <summary>
  /// StyleThreshold is the fraction of all characters a flag must exceed in ComputeStyle, and one
  /// comparer serves every block's CollectRuns sort.
  /// </summary>
  static TextBlock()
  {
    TextBlock.StyleThreshold = 0.7f;
    TextBlock.RunComparer = ScriptRun.CreateComparer();
  }
}
