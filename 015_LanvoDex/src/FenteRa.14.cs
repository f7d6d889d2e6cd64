/*
 * TextParagraph groups text lines and space elements into a paragraph and derives line offsets,
 * spacing and a line-spacing value from the vertical positions of its lines. Incoming elements are
 * either appended or merged into an existing line with the same baseline, and nested blocks are
 * flattened by re-adding their items one by one. ElementRegistry is a layout element with no
 * visible content, empty bounds by default and zero width; it keeps a Hashtable of registered keys
 * with integer values plus a settings group. Enumerating the registry yields the Hashtable's
 * entries, while its own enumerator members throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextParagraph : TextBlock
{
  public TextParagraph()
  {
  }

  /// <summary>
  /// These shared thresholds are set once, before any paragraph is used; OverlapThreshold is
  /// compared against the overlap ratios in Add.
  /// </summary>
  static TextParagraph()
  {
    OverlapThreshold = 0.75f;
    BaselineTolerance = 1.5f;
  }

  internal override void Render(RenderContext A_0)
  {
    // Draws the contents first, then the paragraph outline over them, so the outline is not
    // hidden.
    base.Render(A_0);
    RenderHelper.DrawBounds(A_0, Bounds, RenderHelper.ParagraphPen);
  }
  
  internal override bool Add(LayoutElement A_0)
  {
    if (A_0 is TextLine || A_0 is SpaceElement)
    {
      // The overlap is tested both ways; when neither ratio reaches 0.75, the element is appended
      // as a separate line without searching for a match.
      if (!(GeometryUtil.OverlapRatio(A_0, this) >= OverlapThreshold) && !(GeometryUtil.OverlapRatio(this, A_0) >= OverlapThreshold))
      {
        base.Add(A_0);
        return true;
      }
      bool b = false;
      IEnumerator enumerator = GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          ElementItem item = (ElementItem) enumerator.Current;
          PointF location = item.Element().Location;
          // A match needs both a close Location.Y and a Bounds.Y within 1.5, so only a TextLine on
          // the same baseline absorbs the element; the first such line wins.
          if (!GeometryUtil.AreClose(location.Y, A_0.Location.Y))
            continue;
          RectangleF rectangleF = item.Element().Bounds;
          if (!GeometryUtil.AreClose(rectangleF.Y, A_0.Bounds.Y, 1.5))
            continue;
          if (item.Element() is TextLine)
          {
            ((TextBlock)(TextLine)item.Element()).Add(A_0);
            b = true;
            break;
          }
        }
      }
      finally
      {
        IDisposable disposable;
        if ((disposable = enumerator as IDisposable) != null)
          disposable.Dispose();
      }
      // With no matching line, an overlapping element is still appended, so Add returns true for
      // every TextLine or SpaceElement.
      if (!b)
        base.Add(A_0);
      return true;
    }

    TextParagraph paragraph = A_0 as TextParagraph;
    if (paragraph != null)
    {
      // Each item is passed back through Add, which flattens nested paragraphs and merges
      // same-baseline lines instead of keeping the block as one child.
      AddItems(paragraph.GetEnumerator());
      return true;
    }

    LayoutPoint point = A_0 as LayoutPoint;
    if (point != null)
    {
      // A lone point is wrapped in a new line and re-added, so it goes through the overlap and
      // baseline checks above.
      Add((LayoutElement) new TextLine(point));
      return true;
    }

    TextBlock block = A_0 as TextBlock;
    // Only elements that are not lines, spaces, points or blocks are rejected.
    if (block == null)
      return false;
    AddItems(block.GetEnumerator());
    return true;
  }

  private void AddItems(IEnumerator enumerator)
  {
    try
    {
      while (enumerator.MoveNext())
      {
        ElementItem item = (ElementItem) enumerator.Current;
        Add(item.Element());
      }
    }
    finally
    {
      IDisposable disposable;
      if ((disposable = enumerator as IDisposable) != null)
        disposable.Dispose();
    }
  }
  
  internal override void AddRange(ArrayList A_0)
  {
    IEnumerator enumerator = A_0.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        Add((LayoutElement) enumerator.Current);
      }
    }
    finally
    {
      if (enumerator is IDisposable)
        ((IDisposable) enumerator).Dispose();
    }
  }
  
  internal float SpacingRatio
  {
    get
    {
      double num;
      // Needs at least three lines; the average gap is divided by Margin, e.g. gaps 12 and 14 with
      // Margin 10 give 1.3.
      if (LineCount() > 2)
      {
        num = MathUtil.Average(GetLineOffsets());
        num = num / (double) Margin;
      }
      else
        num = 0.0;
      return (float) num;
    }
  }
  
  internal ArrayList GetLineOffsets(int a_0, int sprInt)
  {
    if (a_0 < 0 || sprInt > LineCount())
      throw new ArgumentException(PdfNamedAction.DecodeString("", 11) + ToString());
    ArrayList arrayList = new ArrayList();
    int num1 = sprInt - a_0 - 1;
    for (int index = 0; index < num1; ++index)
    {
      PointF sprPointF1 = GetSpan(index + a_0 + 1).Location;
      float num2 = sprPointF1.Y;
      PointF sprPointF2 = GetSpan(index + a_0).Location;
      double num3 = num2 - sprPointF2.Y;
      arrayList.Add((object) num3);
    }
    return arrayList;
  }
  
  internal ArrayList GetLineOffsets()
  {
    ArrayList arrayList = new ArrayList();
    // Gap i holds line i+1's Y minus line i's Y, so n lines give n - 1 entries and fewer than two
    // lines give an empty list.
    if (LineCount() > 1)
    {
      double previous = GetSpan(0).Location.Y;
      for (int index = 1; index < LineCount(); ++index)
      {
        PointF sprPointF1 = GetSpan(index).Location;
        double num1 = (double) sprPointF1.Y;
        double num2 = num1 - previous;
        arrayList.Add((object) num2);
        previous = num1;
      }
    }
    return arrayList;
  }
  
  internal int IndexOfLine(LayoutElement A_0)
  {
    // Returning index - 1 maps a line to its position in GetLineOffsets, the gap that ends at that
    // line.
    for (int index = 1; index < LineCount(); ++index)
    {
      PointF sprPointF = GetSpan(index).Location;
      PointF sprPointF1 = A_0.Location;
      if (sprPointF.Y == sprPointF1.Y)
        return index - 1;
    }
    return -1;
  }
  
  internal float LineSpacing
  {
    get
    {
      double num1 = 0.0;
      if (LineCount() > 1)
      {
        ArrayList arrayList = GetLineOffsets();
        // Doubling, rounding and halving snaps the average to the nearest 0.5, e.g. gaps 12.3 and
        // 12.9 average 12.6, become 25.2, round to 25 and give 12.5. The final int cast then
        // truncates to 12.
        num1 = MathUtil.Average(arrayList);
        num1 *= 2.0;
        num1 = System.Math.Round(num1);
        num1 /= 2.0;
      }
      else if (Parent() != null)
      {
        TextParagraph paragraph = Parent() as TextParagraph;
        if (paragraph != null)
        {
          ArrayList paragraphElements = paragraph.GetLineOffsets();
          // A single-line paragraph nested in another paragraph takes its gap in the parent, or
          // the parent's own spacing when no gap matches.
          int paragraphElementIndex = paragraph.IndexOfLine((LayoutElement) this);
          if (paragraphElementIndex > -1)
            num1 = (double) paragraphElements[paragraphElementIndex];
          else
            num1 = paragraph.LineSpacing;
          // A gap under 6 that is more than 1 smaller than this paragraph's height is replaced by
          // the height.
          if (num1 < 6.0)
          {
            RectangleF rectangleF = Bounds;
            if ((double) rectangleF.Height - num1 > 1.0)
              num1 = (double) Bounds.Height;
          }
        }
      }
      if (num1 == 0.0)
      {
        // As a last estimate, the tallest element of the single line plus 0.5 is used, with spaces
        // counting as 1; if nothing is found, 12 is the default.
        if (LineCount() == 1)
        {
          for (int index = 0; index < GetSpan(0).ElementCount(); ++index)
          {
            if (GetSpan(0).GetSpan(index) is SpaceElement)
            {
              num1 = System.Math.Max(num1, 1.0);
            }
            else
            {
              RectangleF rectangleF = GetSpan(0).GetSpan(index).Bounds;
              num1 = System.Math.Max(num1, (double) rectangleF.Height + 0.5);
            }
          }
        }
        if (num1 == 0.0)
          num1 = 12.0;
      }
      // Negative spacing, from lines ordered upward, is reported as 0.
      if (num1 < 0.0)
        return 0f;
      return (int) num1;
    }
  }
  
  internal HorizontalAlignmentEnum Alignment
  {
    get
    {
      return GetAlignment();
    }
  }
  
  private HorizontalAlignmentEnum GetAlignment()
  {
    return HorizontalAlignmentEnum.Left;
  }
}

internal class ElementRegistry : LayoutElement, IEnumerable, IEnumerator
{
/// <summary>
/// Maps ElementKey objects to integers through Register; Hashtable.Add throws ArgumentException on
/// a duplicate key.
/// </summary>
private Hashtable entries;
private ElementGroup settings;
private RectangleF bounds;
  
  internal ElementRegistry()
  {
    entries = new Hashtable();
    settings = new ElementGroup();
    // Empty bounds put Location and Center at the origin until Location is set.
    bounds = RectangleF.Empty;
  }
  
  internal override PointF Location
  {
    get
    {
      return this.bounds.Location;
    }
    set
    {
      // Only the origin moves; the size stays as it is.
      this.bounds.Location = value;
    }
  }
  
  internal override RectangleF Bounds
  {
    get
    {
      return bounds;
    }
  }
  
  internal override string Label
  {
    get
    {
      return "";
    }
  }
  
  internal override float Rotation
  {
    get
    {
      return 0.0f;
    }
  }
  
  internal override PointF Center
  {
    get
    {
      RectangleF rectangleF = Bounds;
      return new PointF(rectangleF.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
    }
  }
  
  internal override float Margin
  {
    get
    {
      return 0.0f;
    }
  }
  
  internal override FontStyle Style
  {
    get
    {
      return FontStyle.Undefined;
    }
  }
  
  internal override string Tag
  {
    get
    {
      return "";
    }
  }
  
  internal override float Scale
  {
    get
    {
      return 1f;
    }
  }
  
  public override IEnumerator GetEnumerator()
  {
    // Items come from the Hashtable, so callers get DictionaryEntry pairs in no guaranteed order
    // rather than layout elements.
    return Entries.GetEnumerator();
  }
  
  IEnumerator IEnumerable.GetEnumerator()
  {
    return ((LayoutElement)this).GetEnumerator();
  }
  
  /// <summary>
  /// The registry cannot be walked as its own enumerator; MoveNext, Reset and CurrentItem all throw
  /// InvalidOperationException.
  /// </summary>
  public override bool MoveNext()
  {
    throw new InvalidOperationException(PdfNamedAction.DecodeString("", 11));
  }
  
  bool IEnumerator.MoveNext()
  {
    return ((LayoutElement)this).MoveNext();
  }
  
  public override void Reset()
  {
    throw new InvalidOperationException(PdfNamedAction.DecodeString("", 5));
  }
  
  void IEnumerator.Reset()
  {
    ((LayoutElement)this).Reset();
  }
  
  internal override void Render(RenderContext A_0)
  {
  }
  
  internal void Register(ElementKey A_0, int A_1)
  {
    this.Entries.Add((object) A_0, (object) A_1);
  }
  
  internal ElementGroup Settings
  {
    get
    {
      return settings;
    }
    set
    {
      settings = value;
    }
  }
  
  /// <summary>
  /// Reports itself as not visible, and its Render draws nothing, so it adds nothing to the output.
  /// </summary>
  internal override bool IsVisible
  {
    get
    {
      return false;
    }
  }
  
  public override object CurrentItem
  {
    get
    {
      throw new InvalidOperationException(PdfNamedAction.DecodeString("", 0));
    }
  }
  
  internal override float Width
  {
    get
    {
      return 0f;
    }
  }
  
  internal override bool IsHidden
  {
    get
    {
      return false;
    }
  }
  
  internal Hashtable Entries
  {
    get
    {
      return entries;
    }
  }
}
