/*
 * Builds page nodes for a flow document and places laid-out elements onto the current page.
 * ApplyPageLayout clears the shared context's bottom and indent, appends a closing break after the
 * last paragraph when needed, then adds a page node carrying size and margin attributes and makes
 * it the current style. RegisterPageElement later adds renderers to that style, with bounds padded
 * by the item's spacing. ProcessDocumentFields runs section, split and collect passes over a group
 * until they stop reporting changes or a pass limit is reached.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal abstract class PageLayoutProcessor : ElementFilter
{
    private const float SmallThreshold = 0.25f;
    /// <summary>
    /// Tolerance handed to AreClose when stored top and left margins are compared with new page
    /// bounds.
    /// </summary>
    private const float MarginTolerance = 30f;
    private static readonly float widthSpacingFactor;
    private static readonly float heightSpacingFactor;
    /// <summary>
    /// When true, the next ApplyPageLayout adds a page even if size and margins match.
    /// </summary>
    private bool suppressed;
    internal PageLayoutProcessor(PageContext pageContext) : base(null, pageContext)
    {
    }
    internal void ApplyPageLayout(SizeF pageSize, RectangleF pageBounds)
    {
        bool newPage = this.PageMarginsChanged(pageSize, pageBounds);
        // Resets the running bottom and indent so content on the next page starts from zero.
        context.Bottom(0f);
        context.Indent(0f);
        newPage = true;
        this.EnsureTrailingBreak();
        if (newPage || context.Document().ChildCount() == 0 || this.PageSizeChanged(pageSize) || this.suppressed)
        {
            this.AddPage(pageSize, pageBounds, newPage);
        }
    }
    /// <summary>
    /// Returns without change for an empty document, an empty last element, a last style that is
    /// not a non-empty BoundsElement, a last child that is not a SectionBreak, or text of one
    /// character or fewer or ending in '\r'; for text "ab" a new paragraph holding an empty
    /// SectionBreak is added, for "a\r" nothing is.
    /// </summary>
    private void EnsureTrailingBreak()
    {
        if (context.Document().ChildCount() == 0 || context.LastElement().ChildCount() == 0)
        {
            return;
        }
        BoundsElement lastParagraph = context.LastStyle() as BoundsElement;
        if (lastParagraph == null || lastParagraph.ChildCount() == 0)
        {
            return;
        }
        SectionBreak lastRun = lastParagraph.GetChild(lastParagraph.ChildCount() - 1) as SectionBreak;
        if (lastRun == null || lastRun.Text().Length <= 1 || lastRun.Text()[lastRun.Text().Length - 1] == '\r')
        {
            return;
        }
        BoundsElement breakElement = new BoundsElement(new FormatAttributes());
        breakElement.Add(new SectionBreak("", SuperscriptStateEnum.Regular, new FormatAttributes(), 0));
        context.LastElement().Add(breakElement);
    }
    /// <summary>
    /// Throws when the item is null; otherwise the result comes from ProcessContainer on the item
    /// cast to FlowContainer, with a fresh element list.
    /// </summary>
    internal override bool ValidateElement(LayoutItem item)
    {
        FlowContainer container = item as FlowContainer;
        if (item == null)
        {
            throw new ArgumentException("" + this.ToString());
        }
        bool result = true;
        ElementList3 elements = new ElementList3();
        result &= this.ProcessContainer(container, elements);
        return result;
    }
    /// <summary>
    /// Width is compared first; a difference in either dimension reports a change.
    /// </summary>
    private bool PageSizeChanged(SizeF pageSize)
    {
        float width = (float)context.LastElement().AttributeSet().GetAttribute(FormatAttributeEnum.Width);
        float height = (float)context.LastElement().AttributeSet().GetAttribute(FormatAttributeEnum.Height);
        if (!GeometryHelper3.AreClose(width, pageSize.Width))
        {
            return true;
        }
        return !GeometryHelper3.AreClose(height, pageSize.Height);
    }
    /// <summary>
    /// An empty document or a last page without TopMargin counts as changed; otherwise only top and
    /// left margins are compared.
    /// </summary>
    private bool PageMarginsChanged(SizeF pageSize, RectangleF pageBounds)
    {
        if (context.Document().ChildCount() == 0)
        {
            return true;
        }
        if (!context.LastElement().AttributeSet().HasAttribute(FormatAttributeEnum.TopMargin))
        {
            return true;
        }
        float top = (float)context.LastElement().AttributeSet().GetAttribute(FormatAttributeEnum.TopMargin);
        bool changed = !GeometryHelper3.AreClose(top, pageBounds.Top, MarginTolerance);
        float left = (float)context.LastElement().AttributeSet().GetAttribute(FormatAttributeEnum.LeftMargin);
        changed |= !GeometryHelper3.AreClose(left, pageBounds.Left, MarginTolerance);
        return changed;
    }
    /// <summary>
    /// Bottom and right margins are distances from the bounds edge to the page edge; for height 792
    /// and bounds bottom 720 the bottom margin is 72, and each margin is passed through
    /// Utilities.Max with 0.
    /// </summary>
    private void AddPage(SizeF pageSize, RectangleF pageBounds, bool withMargins)
    {
        FormatAttributes attributes = new FormatAttributes();
        attributes.SetAttribute(FormatAttributeEnum.Width, pageSize.Width);
        attributes.SetAttribute(FormatAttributeEnum.Height, pageSize.Height);
        if (withMargins)
        {
            attributes.SetAttribute(FormatAttributeEnum.TopMargin, Utilities.Max(pageBounds.Top, 0f));
            attributes.SetAttribute(FormatAttributeEnum.BottomMargin, Utilities.Max(pageSize.Height - pageBounds.Bottom, 0f));
            attributes.SetAttribute(FormatAttributeEnum.LeftMargin, Utilities.Max(pageBounds.Left, 0f));
            attributes.SetAttribute(FormatAttributeEnum.RightMargin, Utilities.Max(pageSize.Width - pageBounds.Right, 0f));
        }
        PaperNode page = new PaperNode(attributes);
        context.Document().Add(page);
        // Becomes the current style, so RegisterPageElement adds its renderers to this page.
        context.Style(page);
    }
    internal static void ProcessDocumentFields(ElementGroup group, ElementList3 elements)
    {
        bool changed = false;
        int pass = 0;
        while (true)
        {
            if (pass >= FlowPageLayout.Limit())
            {
                break;
            }
            // The non-short-circuiting |= lets all three steps run on every pass, even after an
            // earlier step reports a change.
            changed |= FlowPageLayout.ProcessSection(group, elements);
            changed |= ElementSplitter.SplitElements(group, elements);
            changed |= FlowPageLayout.CollectVisibleElements(group, elements);
            if (changed)
            {
                // Children are rearranged before the next pass so that pass sees the updated
                // order.
                group.ArrangeChildren();
                pass++;
                continue;
            }
            break;
        }
    }
    internal void SetSuppressed(bool value)
    {
        this.suppressed = value;
    }
    /// <summary>
    /// Height gets spacing × 1.5 and width gets spacing × 1; for height 10, width 50, margin 60 and
    /// spacing 4 this gives height 16 and width 64.
    /// </summary>
    protected FormatAttributes BuildElementBounds(LayoutItem item)
    {
        FormatAttributes attributes = new FormatAttributes();
        attributes.SetAttribute(FormatAttributeEnum.Y, item.Bounds().Y);
        attributes.SetAttribute(FormatAttributeEnum.Height, item.Bounds().Height + item.Spacing() * heightSpacingFactor);
        attributes.SetAttribute(FormatAttributeEnum.X, item.Bounds().X);
        attributes.SetAttribute(FormatAttributeEnum.Width, Math.Max(item.Margin(), item.Bounds().Width) + item.Spacing() * widthSpacingFactor);
        return attributes;
    }
    protected void RegisterPageElement(LayoutElement element)
    {
        FormatAttributes attributes = this.BuildElementBounds(element);
        context.Style().Add(new ElementRenderer(element, isPreFalled: false, isAddingLine: true, element.IsMarked(), attributes));
        // Moves the running bottom to this element's bottom edge.
        context.Bottom(element.Bounds().Bottom);
    }
    static PageLayoutProcessor()
    {
        widthSpacingFactor = 1f;
        heightSpacingFactor = 1.5f;
    }
}
