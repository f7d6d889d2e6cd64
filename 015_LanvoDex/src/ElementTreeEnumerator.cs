/*
 * Groups distinct content elements into one composite element whose geometry and style are derived
 * from its members. Adding an element marks the group dirty, and the next geometry or style getter
 * runs Recalculate once. That call sorts the list and refills every cached value, which stays
 * valid until the next addition. Two separate positions are kept: the IEnumerator members walk the
 * list through one enumerator, and the IElementCursor members walk it through a cursor created by
 * MoveToFirst. Text and Average are recomputed on every read rather than cached.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class ElementTreeEnumerator : ElementBase, IEnumerator, IElementCursor, IEnumerable
{
  internal ElementTreeEnumerator()
  {
    this.elements = new ElementList();
  }

  internal ElementTreeEnumerator(ContentElement element)
    : this()
  {
    this.Add(element);
  }

  internal virtual void AddRange(ElementTreeEnumerator other)
  {
    foreach (ContentElement element in other)
      this.Add(element);
  }

  /// <summary>
  /// Duplicates are ignored without marking dirty, so re-adding an element already present leaves
  /// the cached values valid.
  /// </summary>
  internal void Add(ContentElement element)
  {
    if (this.elements.Contains(element))
      return;
    this.elements.Add(element);
    this.MarkDirty();
  }

  internal override void Visit(ElementVisitor visitor)
  {
  }

  /// <summary>
  /// Sets the local flag that makes the next cached getter recalculate, then runs the base
  /// handling.
  /// </summary>
  internal override void MarkDirty()
  {
    this.dirty = true;
    base.MarkDirty();
  }

  public override void Reset()
  {
    this.enumerator = this.elements.GetEnumerator();
  }

  void IEnumerator.Reset() => ((ElementBase) this).Reset();

  public override bool MoveNext()
  {
    return this.enumerator.MoveNext();
  }

  bool IEnumerator.MoveNext() => ((ElementBase) this).MoveNext();

  /// <summary>
  /// Returns this object itself after resetting it, so every enumeration obtained here restarts and
  /// shares the same single position.
  /// </summary>
  public override IEnumerator GetEnumerator2()
  {
    IEnumerator result = (IEnumerator) this;
    result.Reset();
    return result;
  }

  /// <summary>
  /// Must run before MoveToNext, MoveToPrevious or CurrentElement, because it creates the cursor
  /// those members use; calling it again starts a fresh cursor.
  /// </summary>
  void IElementCursor.MoveToFirst()
  {
    this.childEnumerator = this.elements.CreateCursor();
    this.childEnumerator.MoveToFirst();
  }

  bool IElementCursor.MoveToNext()
  {
    return this.childEnumerator.MoveToNext();
  }

  bool IElementCursor.MoveToPrevious()
  {
    return this.childEnumerator.MoveToPrevious();
  }

  /// <summary>
  /// The flag is cleared first because the size step reads Bounds, which would call Recalculate
  /// again while still dirty. cachedBounds is filled before that read, so Bounds returns the fresh
  /// value. The location is that of the first element after sorting, or the default point (0, 0)
  /// when the group is empty.
  /// </summary>
  private void Recalculate()
  {
    this.dirty = false;
    this.elements.Sort(PageElementSortDimensionEnum.Default, false);
    this.cachedBounds = this.ComputeBounds();
    this.cachedSize = ElementGroup.ComputeFillRatio((IEnumerable) this, this.Bounds.Width, this.Bounds.Height);
    this.cachedSpacing = ElementGroup.ComputeAverageHeight((IEnumerable) this);
    this.cachedAnchor = ElementGroup.ComputeCentroid((IEnumerable) this);
    this.cachedStyle = ElementGroup.CommonFontStyle((IEnumerable) this);
    this.cachedLocation = new PointF();
    foreach (ContentElement element in this)
    {
      this.cachedLocation = element.GetElement().Location;
      break;
    }
  }

  /// <summary>
  /// Starts from an empty rectangle and unions each element's bounds into it. While the running
  /// rectangle is empty (zero or negative width or height), the next element's bounds replace it
  /// instead. An empty group yields an empty rectangle. Example: (0,0,10,5) and (20,0,10,5) give
  /// (0,0,30,5).
  /// </summary>
  private RectangleF ComputeBounds()
  {
    RectangleF bounds = new RectangleF();
    foreach (ContentElement element in this.elements)
    {
      if (bounds.IsEmpty)
        bounds = element.GetElement().Bounds;
      else
        bounds = RectangleF.Union(bounds, element.GetElement().Bounds);
    }
    return bounds;
  }

  /// <summary>
  /// Sorts the list in place on every call and concatenates the element texts in that order; an
  /// empty group yields an empty string.
  /// </summary>
  private string BuildText()
  {
    StringBuilder stringBuilder = new StringBuilder();
    this.elements.Sort(PageElementSortDimensionEnum.Default, false);
    foreach (ContentElement element in this.elements)
      stringBuilder.Append(element.GetElement().Text);
    return stringBuilder.ToString();
  }

  internal override PointF Location
  {
    get
    {
      if (this.dirty)
        this.Recalculate();
      return this.cachedLocation;
    }
    set
    {
      // The location can only be read, since it is derived from the members.
      throw new InvalidOperationException(PdfNamedAction.b("", 4));
    }
  }

  internal override RectangleF Bounds
  {
    get
    {
      if (this.dirty)
        this.Recalculate();
      return this.cachedBounds;
    }
  }

  internal override string Text => this.BuildText();

  internal override PointF Anchor
  {
    get
    {
      if (this.dirty)
        this.Recalculate();
      return this.cachedAnchor;
    }
  }

  internal override float Spacing
  {
    get
    {
      if (this.dirty)
        this.Recalculate();
      return this.cachedSpacing;
    }
  }

  internal override FontStyle Style
  {
    get
    {
      if (this.dirty)
        this.Recalculate();
      return this.cachedStyle;
    }
  }

  internal override float Size
  {
    get
    {
      if (this.dirty)
        this.Recalculate();
      return this.cachedSize;
    }
  }

  /// <summary>
  /// Mean of the members' own averages. An empty group returns 0 instead of dividing by zero.
  /// Example: members averaging 10 and 14 give 24 / 2 = 12.
  /// </summary>
  internal override float Average
  {
    get
    {
      float total = 0.0f;
      foreach (ContentElement element in this)
        total += element.GetElement().Average;
      if (this.Count == 0)
        return 0.0f;
      return total / (float) this.Count;
    }
  }

  public override object Current => this.enumerator.Current;

  ContentElement IElementCursor.CurrentElement => this.childEnumerator.CurrentElement;

  internal int Count => this.elements.Count;

  internal override bool IsComposite => true;

  /// <summary>
  /// Reading this throws for every group.
  /// </summary>
  internal override bool IsReadOnly
  {
    get
    {
      throw new InvalidOperationException("");
    }
  }
}
