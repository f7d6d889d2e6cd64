/*
 * Turns a page size and a content rectangle into page settings on the shared DocumentState, and
 * places laid-out elements into the flow with computed position and size formats. ApplyPageLayout
 * compares the requested geometry with the style sheet from DocumentState.lkb(), resets two
 * DocumentState values to zero, may append a trailing paragraph, then adds a new PageSizer through
 * ApplyPageSettings. Subclasses call AddElementToFlow, which pads element bounds by margin factors
 * and records the element's bottom through DocumentState.lke. ApplyFormatRules repeats three rule
 * steps over a container, resolving nested items between passes.
 */
using System;
using System.Drawing;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Word;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal abstract class AbstractPageLayout : ElementVisitor {
  private const float QuarterUnit = .25F;
  /// <summary>
  /// Top and left margins count as unchanged within this many units: a stored top of 40 against a
  /// content top of 65 differs by 25, so it is treated as equal.
  /// </summary>
  private const float MarginTolerance = 30F;
  /// <summary>
  /// The static constructor sets these to 1 and 1.5; BuildElementFormat multiplies an element's
  /// margin by them.
  /// </summary>
  private static readonly float widthMarginFactor;
  private static readonly float heightMarginFactor;
  private bool paused;
  internal AbstractPageLayout(DocumentContext2 context) : base((DocumentContext2)null, context) {}
  internal void ApplyPageLayout(System.Drawing.SizeF pageSize, System.Drawing.RectangleF contentBounds) {
    bool updateMargins;
    updateMargins = this.MarginsDiffer(pageSize, contentBounds);
    DocumentState.lke(0F);
    DocumentState.lkd(0F);
    updateMargins = true;
    this.EnsureTrailingParagraph();
    // Page settings are added again when margins differ, lkd() has no children, the stored size
    // differs, or Paused was set.
    if (updateMargins || DocumentState.lkd().GetChildCount() == 0
        || this.SizeDiffers(pageSize) || paused) {
      this.ApplyPageSettings(pageSize, contentBounds, updateMargins);
    }
  }
  /// <summary>
  /// Adds a new bounded element holding one paragraph to lkb() when the last child of lka() is a
  /// paragraph longer than one character that does not end in '\r'.
  /// </summary>
  private void EnsureTrailingParagraph() {
    BoundedElement last;
    ParagraphElement paragraph;
    int key = 16;
    if (DocumentState.lkd().GetChildCount() == 0)
      return;
    if (DocumentState.lkb().GetChildCount() == 0)
      return;
    last = DocumentState.lka() as BoundedElement;
    if (last == null || last.GetChildCount() == 0)
      return;
    // Only the final child is checked, so earlier paragraphs never trigger the append.
    paragraph = last.__n5feceb66ffc86f38d952786c(last.GetChildCount() - 1) as ParagraphElement;
    if (paragraph == null)
      return;
    if (paragraph.__n5feceb66ffc86f38d952786c().Length <= 1)
      return;
    if (paragraph.__n5feceb66ffc86f38d952786c()[paragraph.__n5feceb66ffc86f38d952786c().Length - 1] == '\r')
      return;
    BoundedElement trailing = new BoundedElement(new ColumnLayout());
    trailing.Add(new ParagraphElement(PdfNamedAction.b("", key),
                     PageElement.SuperscriptStateEnum.Regular, new ColumnLayout(), 0));
    DocumentState.lkb().Add(trailing);
  }
  internal override bool ProcessItem(Element3 item) {
    LayoutBuilder builder;
    bool result;
    ElementGroup2 group;
    builder = item as LayoutBuilder;
    if (item == null) {
      throw new System.ArgumentException("PageElement isn't a Section: " + ToString());
    }
    result = true;
    group = new ElementGroup2();
    result &= this.yga(builder, group);
    return result;
  }
  private bool SizeDiffers(System.Drawing.SizeF pageSize) {
    float width;
    float height;
    // Width and height are compared separately, and a mismatch in either one counts as a size
    // change.
    width = (float)DocumentState.lkb().GetStyleSheet().aoej(FormatAttributeEnum.Width);
    height = (float)DocumentState.lkb().GetStyleSheet().aoej(FormatAttributeEnum.Height);
    if (!BoxRelations.ApproximatelyEqual(width, pageSize.Width))
      return true;
    return !BoxRelations.ApproximatelyEqual(height, pageSize.Height);
  }
  private bool MarginsDiffer(System.Drawing.SizeF pageSize, System.Drawing.RectangleF contentBounds) {
    bool differs;
    float top, left;
    // An empty lkd() or a style sheet without a top margin counts as differing. Otherwise only the
    // top and left margins are compared.
    if (DocumentState.lkd().GetChildCount() == 0)
      return true;
    if (!DocumentState.lkb().GetStyleSheet().aoei(FormatAttributeEnum.TopMargin))
      return true;
    top = (float)DocumentState.lkb().GetStyleSheet().aoej(FormatAttributeEnum.TopMargin);
    differs = !BoxRelations.ApproximatelyEqualWithin(top, contentBounds.Top, (double)MarginTolerance);
    left = (float)DocumentState.lkb().GetStyleSheet().aoej(FormatAttributeEnum.LeftMargin);
    differs |= !BoxRelations.ApproximatelyEqualWithin(left, contentBounds.Left, (double)MarginTolerance);
    return differs;
  }
  private void ApplyPageSettings(System.Drawing.SizeF pageSize, System.Drawing.RectangleF contentBounds, bool updateMargins) {
    ColumnLayout format;
    PageSizer sizer;
    format = new ColumnLayout();
    format.aoeh(FormatAttributeEnum.Width, pageSize.Width);
    format.aoeh(FormatAttributeEnum.Height, pageSize.Height);
    if (updateMargins) {
      // Bottom and right margins are the distance from the content edge to the page edge, clamped
      // at 0. For a page 792 high with bounds from 72 to 720, the bottom margin is 72.
      format.aoeh(FormatAttributeEnum.TopMargin,
             DrawingUtils.Max(contentBounds.Top, 0F));
      format.aoeh(FormatAttributeEnum.BottomMargin,
             DrawingUtils.Max(pageSize.Height - contentBounds.Bottom, 0F));
      format.aoeh(FormatAttributeEnum.LeftMargin,
             DrawingUtils.Max(contentBounds.Left, 0F));
      format.aoeh(FormatAttributeEnum.RightMargin,
             DrawingUtils.Max(pageSize.Width - contentBounds.Right, 0F));
    }
    sizer = new PageSizer(format);
    // The sizer is added as a child of lkd() and then passed to lkd(sizer).
    DocumentState.lkd().Add(sizer);
    DocumentState.lkd(sizer);
  }
  internal static void ApplyFormatRules(ElementContainer container, ElementGroup2 group) {
    bool changed;
    int pass;
    changed = false;
    // The changed flag is never reset. The loop therefore stops early only when the first pass
    // changes nothing; otherwise it runs to the DefaultGap() limit.
    for (pass = 0; pass < PageLayoutHelper.DefaultGap(); pass++) {
      changed |= PageLayoutHelper.LayoutPage(container, group);
      changed |= PolylineSimplifier.CollectMatchingItems(container, group);
      changed |= PageLayoutHelper.CollectElements(container, group);
      if (!changed)
        break;
      container.ResolveNested();
    }
  }
  /// <summary>
  /// When true, ApplyPageLayout applies page settings even if the size and margins match.
  /// </summary>
  internal bool Paused {
    set {
      paused = value;
    }
  }
  protected ColumnLayout BuildElementFormat(Element3 element) {
    ColumnLayout format = new ColumnLayout();
    format.aoeh(FormatAttributeEnum.Y, element.GetBounds().Y);
    // Height is the bounds height plus 1.5 times the margin, and width is the larger of GetWidth()
    // and the bounds width plus the margin. Bounds of 100 by 20 with margin 4 give a width of 104
    // and a height of 26.
    format.aoeh(FormatAttributeEnum.Height,
           element.GetBounds().Height
               + element.GetMargin() * heightMarginFactor);
    format.aoeh(FormatAttributeEnum.X, element.GetBounds().X);
    format.aoeh(FormatAttributeEnum.Width,
           Math.Max(element.GetWidth(),
                    element.GetBounds().Width)
               + element.GetMargin() * widthMarginFactor);
    return format;
  }
  protected void AddElementToFlow(ElementLayout element) {
    ColumnLayout format;
    format = BuildElementFormat(element);
    DocumentState.lkc().Add(new FlowEntry(element, false, true, element.GetSelected(), format));
    // Stores the element's bottom edge after the flow entry is added.
    DocumentState.lke(element.GetBounds().Bottom);
  }
  static AbstractPageLayout() {
    widthMarginFactor = 1F;
    heightMarginFactor = 1.5F;
  }
}
