/*
 * Models one line of laid-out page text: a main run of elements plus optional separate lists for
 * superscripts and subscripts, with cached bounds and a lazily computed dominant font style.
 * Constructors and TryAppend fill the main list, while AppendRegular and AppendScript fill the
 * superscript and subscript lists. Each of these calls UpdateBounds, and the constructors and
 * TryAppend also reset the cached style. BuildRuns merges all three lists into position-sorted
 * TextSegment objects, joins touching segments with generated gap text, and returns them mixed
 * with graphics. Text, Location and Draw also read all three lists.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using PageElement = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class TextLine : ElementList
{
  /// <summary>
  /// Share of a line's characters that a style must exceed to count as dominant in ComputeStyle;
  /// the static constructor sets it to 0.7.
  /// </summary>
  private static float dominantStyleThreshold;
  /// <summary>
  /// Orders the mixed TextSegment and GraphicElement list in CollectSegments; built once by
  /// TextSegment.CreateComparer.
  /// </summary>
  private static IComparer segmentComparer;
  private bool hasSuperscripts;
  private bool hasSubscripts;
  private ElementList superscripts;
  private ElementList subscripts;
  /// <summary>
  /// Cached rectangle returned by Bounds; rebuilt by UpdateBounds and shifted directly by the
  /// Location setter.
  /// </summary>
  private RectangleF bounds;
  /// <summary>
  /// Cached result of ComputeStyle; Undefined means it must be recomputed on the next Style read.
  /// </summary>
  private PageElement.FontStyle style;

  internal TextLine(ElementList A_0)
  {
    // Bounds are recalculated after every element, so each step sees the line as it grows.
    int index = 0;
    while (index < A_0.GetCount())
    {
      ((IPageRenderer) this).Add(A_0.GetAt(index));
      this.UpdateBounds();
      ++index;
    }
    this.style = PageElement.FontStyle.Undefined;
  }

  internal TextLine(EntryList A_0)
  {
    // Each entry's element is taken into this line and the entry is then detached.
    foreach (ElementEntry current in A_0)
    {
      ((IPageRenderer) this).Add(current.GetElement());
      current.Detach();
      this.UpdateBounds();
    }
    this.style = PageElement.FontStyle.Undefined;
  }

  internal TextLine(ArrayList A_0)
    : base(A_0)
  {
    this.UpdateBounds();
    this.style = PageElement.FontStyle.Undefined;
  }

  internal TextLine(TextRunElement A_0)
    : base((LayoutElement) A_0)
  {
    this.UpdateBounds();
    this.style = PageElement.FontStyle.Undefined;
  }

  internal override void Draw(RenderContext A_0)
  {
    base.Draw(A_0);
    DrawHelper.DrawRectangle(A_0, this.Bounds, DrawHelper.LineColor);
    if (this.hasSubscripts)
    {
      ((LayoutElement) this.subscripts).Draw(A_0);
      DrawHelper.DrawRectangle(A_0, this.subscripts.Bounds, DrawHelper.SubscriptColor);
    }
    if (this.hasSuperscripts)
    {
      ((LayoutElement) this.superscripts).Draw(A_0);
      DrawHelper.DrawRectangle(A_0, this.superscripts.Bounds, DrawHelper.SuperscriptColor);
    }
  }

  internal override bool TryAppend(LayoutElement A_0)
  {
    bool appended = true;
    // Text runs and graphics go to the base list; merged lines, lists and groups are flattened
    // element by element instead of being nested.
    if (A_0 is TextRunElement || A_0 is GraphicElement)
    {
      base.TryAppend(A_0);
    }
    else
    {
      TextLine line = A_0 as TextLine;
      if (line != null)
      {
        // A merged line's main elements join the main list, its subscripts go through AppendScript
        // and its superscripts go through AppendRegular, so script roles are kept.
        for (int index = 0; index < line.GetCount(); ++index)
          ((IPageRenderer) this).Add(((ElementList) line).GetAt(index));
        if (line.hasSubscripts)
        {
          for (int index = 0; index < line.subscripts.GetCount(); ++index)
            this.AppendScript(line.subscripts.GetAt(index));
        }
        if (line.hasSuperscripts)
        {
          for (int index = 0; index < line.superscripts.GetCount(); ++index)
            this.AppendRegular(line.superscripts.GetAt(index));
        }
      }
      else
      {
        ElementList list = A_0 as ElementList;
        if (list != null)
        {
          foreach (ElementEntry current in list)
            ((IPageRenderer) this).Add(current.GetElement());
        }
        else
        {
          ElementGroup group = A_0 as ElementGroup;
          if (group != null)
          {
            foreach (ElementEntry current in group)
              ((IPageRenderer) this).Add(current.GetElement());
          }
          else
            appended = false;
        }
      }
    }
    if (appended)
    {
      this.UpdateBounds();
      // Content changed, so the cached style is cleared and recomputed on the next Style read.
      this.style = PageElement.FontStyle.Undefined;
    }
    return appended;
  }

  internal void AppendRegular(LayoutElement A_0)
  {
    // The flag and the list are set before the type check below.
    this.hasSuperscripts = true;
    if (this.superscripts == null)
      this.superscripts = new ElementList();
    if (A_0 is TextRunElement)
    {
      ((IPageRenderer) this.superscripts).Add(A_0);
    }
    else
    {
      if (!(A_0 is TextLine))
        throw new InvalidOperationException(PdfNamedAction.b("", 16));
      // A nested line is flattened: its main, subscript and superscript elements all land in the
      // superscript list.
      TextLine line = (TextLine) A_0;
      for (int index = 0; index < line.GetCount(); ++index)
        ((IPageRenderer) this.superscripts).Add(((ElementList) line).GetAt(index));
      if (line.hasSubscripts)
      {
        for (int index = 0; index < line.subscripts.GetCount(); ++index)
          ((IPageRenderer) this.superscripts).Add(line.subscripts.GetAt(index));
      }
      if (line.hasSuperscripts)
      {
        for (int index = 0; index < line.superscripts.GetCount(); ++index)
          ((IPageRenderer) this.superscripts).Add(line.superscripts.GetAt(index));
      }
    }
    this.UpdateBounds();
  }

  internal void AppendScript(LayoutElement A_0)
  {
    // Mirrors AppendRegular, but every element of a nested line lands in the subscript list.
    this.hasSubscripts = true;
    if (this.subscripts == null)
      this.subscripts = new ElementList();
    if (A_0 is TextRunElement)
    {
      ((IPageRenderer) this.subscripts).Add(A_0);
    }
    else
    {
      if (!(A_0 is TextLine))
        throw new InvalidOperationException(PdfNamedAction.b("", 7));
      TextLine line = (TextLine) A_0;
      for (int index = 0; index < line.GetCount(); ++index)
        ((IPageRenderer) this.subscripts).Add(((ElementList) line).GetAt(index));
      if (line.hasSubscripts)
      {
        for (int index = 0; index < line.subscripts.GetCount(); ++index)
          ((IPageRenderer) this.subscripts).Add(line.subscripts.GetAt(index));
      }
      if (line.hasSuperscripts)
      {
        for (int index = 0; index < line.superscripts.GetCount(); ++index)
          ((IPageRenderer) this.subscripts).Add(line.superscripts.GetAt(index));
      }
    }
    this.UpdateBounds();
  }

  /// <summary>
  /// Rebuilds the cached rectangle: superscripts may pull its top up and widen it left or right,
  /// and subscripts may push its bottom down and widen it left or right.
  /// </summary>
  private void UpdateBounds()
  {
    base.RecalculateBounds();
    this.bounds = GeometryHelper.CreateEmptyRectangle();
    if (this.hasSuperscripts)
    {
      for (int index1 = 0; index1 < this.superscripts.GetCount(); ++index1)
      {
        if (this.bounds.Top > this.superscripts.GetAt(index1).Bounds.Top)
        {
          // Moving the top up by d means adding d to the height so the bottom edge stays put; for
          // example, top 100 and a superscript top of 95 give Y 95 and a height 5 larger.
          this.bounds.Height += this.bounds.Top - this.superscripts.GetAt(index1).Bounds.Top;
          this.bounds.Y = this.superscripts.GetAt(index1).Bounds.Y;
        }
        if (this.bounds.Left > this.superscripts.GetAt(index1).Bounds.Left)
        {
          // Same rule horizontally: X moves left and the width grows by the same amount, so the
          // right edge is kept.
          this.bounds.Width += this.bounds.Left - this.superscripts.GetAt(index1).Bounds.Left;
          this.bounds.X = this.superscripts.GetAt(index1).Bounds.X;
        }
        if (this.bounds.Right < this.superscripts.GetAt(index1).Bounds.Right)
          this.bounds.Width += this.superscripts.GetAt(index1).Bounds.Right - this.bounds.Right;
      }
    }
    if (this.hasSubscripts)
    {
      for (int index2 = 0; index2 < this.subscripts.GetCount(); ++index2)
      {
        if (this.bounds.Bottom < this.subscripts.GetAt(index2).Bounds.Bottom)
          this.bounds.Height += this.subscripts.GetAt(index2).Bounds.Bottom - this.bounds.Bottom;
        if (this.bounds.Left > this.subscripts.GetAt(index2).Bounds.Left)
        {
          this.bounds.Width += this.bounds.Left - this.subscripts.GetAt(index2).Bounds.Left;
          this.bounds.X = this.subscripts.GetAt(index2).Bounds.X;
        }
        if (this.bounds.Right < this.subscripts.GetAt(index2).Bounds.Right)
          this.bounds.Width += this.subscripts.GetAt(index2).Bounds.Right - this.bounds.Right;
      }
    }
  }

  /// <summary>
  /// Counts characters per style, where one run can count toward several styles, and divides by the
  /// total length. A style whose share exceeds the threshold is ORed in. For example, 8 bold and 2
  /// regular characters give shares of 0.8 and 0.2, so only Bold is set.
  /// </summary>
  private void ComputeStyle()
  {
    float[] numArray = new float[3];
    int totalLength = 0;
    for (int index1 = 0; index1 < this.GetCount(); ++index1)
    {
      if ((base.GetAt(index1).Style & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
        numArray[0] += (float) base.GetAt(index1).Text.Length;
      if ((base.GetAt(index1).Style & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
        numArray[1] += (float) base.GetAt(index1).Text.Length;
      if ((base.GetAt(index1).Style & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
        numArray[2] += (float) base.GetAt(index1).Text.Length;
      totalLength += base.GetAt(index1).Text.Length;
    }
    // With no characters this is 0/0, which gives NaN; every comparison below is then false and
    // the style ends up Mixed.
    for (int index2 = 0; index2 < 3; ++index2)
      numArray[index2] /= (float) totalLength;
    bool flag1 = false;
    for (int index2 = 0; index2 < 3; ++index2)
    {
      if (numArray[index2] > dominantStyleThreshold)
      {
        if (index2 == 0)
          this.style |= PageElement.FontStyle.Regular;
        else if (index2 == 1)
          this.style |= PageElement.FontStyle.Bold;
        else
          this.style |= PageElement.FontStyle.Italic;
        flag1 = true;
      }
    }
    // No style passed the threshold, so the line is marked Mixed.
    if (!flag1)
      this.style = PageElement.FontStyle.Mixed;
  }

  internal override RectangleF Bounds
  {
    get
    {
      return this.bounds;
    }
  }

  /// <summary>
  /// Walks the sorted segments one step behind: current holds the segment before the one being
  /// read, and its text and gap text pile up in the builder. When the next segment does not follow
  /// current, the builder's contents become current's text and current is emitted. Graphics flush
  /// the pending segment and are emitted in place. num1 carries state across all GetGapText calls.
  /// </summary>
  internal ArrayList BuildRuns(bool A_0, RecognitionMode A_1, float A_2, float A_3)
  {
    ArrayList arrayList = new ArrayList();
    if (this.IsEmpty())
      return arrayList;
    ArrayList segments = this.CollectSegments(A_0);
    StringBuilder stringBuilder = new StringBuilder(this.GetCount());
    TextSegment current = (TextSegment) null;
    TextSegment previous = (TextSegment) null;
    int length1 = 0;
    float num1 = 0.0f;
    for (int index = 0; index < segments.Count; ++index)
    {
      TextSegment segment = segments[index] as TextSegment;
      if (segment != null)
      {
        // Only the first segment gets leading gap text, measured from A_2.
        if (index == 0)
        {
          string leading = segment.GetGapText(A_2, A_3, ref num1);
          if (leading.Length > 0)
            segment.SetText(leading + segment.GetText());
        }
        if (current != null)
        {
          stringBuilder.Append(current.GetText());
          string gap = segment.GetGapText(current.GetX() + current.GetSize().Width, A_3, ref num1);
          length1 += gap.Length;
          if (gap.Length > 0)
            stringBuilder.Append(gap);
          if (!segment.Follows((object) current))
          {
            current.SetText(stringBuilder.ToString());
            // Gap characters added since the last flush are added to the character count so it
            // matches the longer text.
            current.SetCharCount(current.GetCharCount() + length1);
            stringBuilder.Length = 0;
            length1 = 0;
            if (current.GetScriptState() != PageElement.SuperscriptStateEnum.Regular)
              current.SetAnchor(segment.GetAnchor());
            arrayList.Add((object) current);
          }
        }
      }
      else
      {
        GraphicElement graphic = segments[index] as GraphicElement;
        if (graphic != null)
        {
          if (current != null)
          {
            stringBuilder.Append(current.GetText());
            // Only in the default recognition mode are spaces added to fill the gap up to the
            // graphic.
            if (A_1 == default(RecognitionMode))
            {
              StringBuilder stringBuilder1 = new StringBuilder();
              float gapWidth = graphic.Bounds.Right - current.GetBounds().Right;
              // The gap is measured in space widths and rounded up once the fraction exceeds 0.6;
              // for example, 13.5 / 5 = 2.7 gives 3 spaces, 1.3 gives 1, and 0.5 gives none.
              double num3 = (double) (gapWidth / current.GetSpaceWidth());
              if (num3 > 0.6f)
              {
                int num4 = (int) Math.Floor(num3);
                int num5 = num3 - (double) num4 > 0.6f ? num4 + 1 : num4;
                for (int num6 = 0; num6 < num5; ++num6)
                  stringBuilder1.Append(' ');
              }
              stringBuilder.Append(stringBuilder1.ToString());
            }
            current.SetText(stringBuilder.ToString());
            current.SetCharCount(current.GetCharCount() + length1);
            if (current.GetScriptState() != PageElement.SuperscriptStateEnum.Regular)
              current.SetAnchor(segment.GetAnchor());
            arrayList.Add((object) current);
          }
          // Clearing both references makes the next text segment start a new group after the
          // graphic.
          previous = (TextSegment) null;
          current = (TextSegment) null;
          arrayList.Add((object) graphic);
          stringBuilder.Length = 0;
          length1 = 0;
        }
      }
      if (current != null)
        previous = current;
      current = segment;
    }
    // The loop emits current only when a later segment breaks the run, so the last pending segment
    // is finished here.
    if (current == null)
      return arrayList;
    if (stringBuilder.Length != 0 && previous != null)
    {
      string gap = previous.GetGapText(current.GetX() + current.GetSize().Width, A_3, ref num1);
      // When the gap equals this fixed string, one more character is counted.
      if (gap == PdfNamedAction.b("", 10))
        ++length1;
      current.SetCharCount(current.GetCharCount() + length1);
      current.SetText(string.Concat(stringBuilder.ToString(), gap, current.GetText()));
    }
    arrayList.Add((object) current);
    return arrayList;
  }

  /// <summary>
  /// Wraps every text run in a TextSegment tagged as superscript, subscript or regular. Graphics
  /// are taken from the main list only. The whole list is then sorted by segmentComparer so
  /// BuildRuns sees segments in reading order.
  /// </summary>
  private ArrayList CollectSegments(bool A_0)
  {
    ArrayList arrayList = new ArrayList();
    if (this.hasSuperscripts)
    {
      foreach (ElementEntry entry in this.superscripts)
      {
        TextRunElement run = entry.GetElement() as TextRunElement;
        if (run != null)
          arrayList.Add((object) new TextSegment(run, A_0, PageElement.SuperscriptStateEnum.Superscript));
      }
    }
    if (this.hasSubscripts)
    {
      foreach (ElementEntry entry in this.subscripts)
      {
        TextRunElement run = entry.GetElement() as TextRunElement;
        if (run != null)
          arrayList.Add((object) new TextSegment(run, A_0, PageElement.SuperscriptStateEnum.Subscript));
      }
    }
    foreach (ElementEntry entry in this)
    {
      TextRunElement run = entry.GetElement() as TextRunElement;
      if (run != null)
      {
        arrayList.Add((object) new TextSegment(run, A_0, PageElement.SuperscriptStateEnum.Regular));
      }
      else
      {
        GraphicElement graphic = entry.GetElement() as GraphicElement;
        if (graphic != null)
          arrayList.Add((object) graphic);
      }
    }
    arrayList.Sort(segmentComparer);
    return arrayList;
  }

  /// <summary>
  /// Holds only the subscript entries followed by the superscript entries; the main elements are
  /// not included.
  /// </summary>
  internal EntryList ToEntries
  {
    get
    {
      EntryList entryList = new EntryList();
      if (this.hasSubscripts)
      {
        foreach (ElementEntry e in this.subscripts)
          entryList.Add(e);
      }
      if (this.hasSuperscripts)
      {
        foreach (ElementEntry e in this.superscripts)
          entryList.Add(e);
      }
      return entryList;
    }
  }

  internal override string Text
  {
    get
    {
      string a = (string) null;
      // With scripts present, all three lists are merged and sorted by position so script text
      // sits where it appears on the line, and a newline is added at the end.
      if (this.hasSubscripts || this.hasSuperscripts)
      {
        ArrayList arrayList = new ArrayList();
        for (int index = 0; index < this.GetCount(); ++index)
          arrayList.Add((object) base.GetAt(index));
        if (this.hasSubscripts)
        {
          for (int index = 0; index < this.subscripts.GetCount(); ++index)
            arrayList.Add((object) this.subscripts.GetAt(index));
        }
        if (this.hasSuperscripts)
        {
          for (int index = 0; index < this.superscripts.GetCount(); ++index)
            arrayList.Add((object) this.superscripts.GetAt(index));
        }
        ElementUtil.SortByPosition(arrayList);
        StringBuilder stringBuilder = new StringBuilder();
        for (int index = 0; index < arrayList.Count; ++index)
          stringBuilder.Append(((LayoutElement) arrayList[index]).Text);
        stringBuilder.Append(Environment.NewLine);
        a = stringBuilder.ToString();
      }
      else
        a = base.Text;
      return a;
    }
  }

  internal override PageElement.FontStyle Style
  {
    get
    {
      // Computed on demand and cached until the content changes.
      if (this.style == PageElement.FontStyle.Undefined)
        this.ComputeStyle();
      return this.style;
    }
  }

  internal override PointF Location
  {
    get
    {
      // An empty main list falls back to the first subscript, then the first superscript, and
      // throws if there are none.
      if (this.GetCount() != 0)
        return base.Location;
      if (this.hasSubscripts)
        return this.subscripts.GetAt(0).Location;
      if (this.hasSuperscripts)
        return this.superscripts.GetAt(0).Location;
      throw new InvalidOperationException(PdfNamedAction.b("", 16));
    }
    set
    {
      // The offset is taken from the current main-list location before anything moves, then
      // applied to the main list, both script lists and the cached rectangle, so all of them shift
      // together without a bounds rebuild.
      PointF pointF = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
      this.Offset(pointF);
      if (this.hasSubscripts)
        this.subscripts.Offset(pointF);
      if (this.hasSuperscripts)
        this.superscripts.Offset(pointF);
      this.bounds.X += pointF.X;
      this.bounds.Y += pointF.Y;
    }
  }

  /// <summary>
  /// Reports the subscript flag.
  /// </summary>
  internal bool HasSecondaryRun
  {
    get
    {
      return this.hasSubscripts;
    }
  }

  /// <summary>
  /// Reports the superscript flag.
  /// </summary>
  internal bool HasPrimaryRun
  {
    get
    {
      return this.hasSuperscripts;
    }
  }

  static TextLine()
  {
    dominantStyleThreshold = 0.7f;
    segmentComparer = TextSegment.CreateComparer();
  }
}
