/*
 * Turns a page source into an sprἴ element tree and passes that tree to a layout element chosen by
 * recognition mode. The constructor takes the mode from the options, builds a LayoutContext and
 * picks a WordFlowRenderer for Textbox or an sprᵲ for Flow; any other mode throws. RunRecognition
 * calls the static BuildDocument pipeline, which runs sprᵶ passes over a source list, renders
 * paragraphs, builds the tree by one of two branches and flattens it when the mode equals
 * default(RecognitionMode). The tree's bounds and the page size then go to ApplyLayout, and the
 * run throws if CanHandle rejects the tree.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using System;
using System.Drawing;

internal class FlowConverter
{
    /// <summary>
    /// Created once in the constructor and handed to whichever layout element InitializeLayout
    /// creates; Context exposes its Elements.
    /// </summary>
    private LayoutContext layoutContext;
    private PageLayoutElement layoutElement;
    private sprᩛ options;

    internal FlowConverter()
        : this(new sprᩛ())
    {
    }

    internal FlowConverter(sprᩛ A_0)
    {
        this.options = A_0;
        if (this.options.ᜀ() != RecognitionMode.Flow)
        {
            // This runs before InitializeLayout, which reads the options.
            this.options.ᜃ(true);
        }
        sprỂ a = new sprỂ();
        this.layoutContext = new LayoutContext(a);
        // Must follow the LayoutContext creation, because both layout element constructors take
        // that context.
        this.InitializeLayout();
    }

    internal static sprἴ BuildDocument(sprỎ A_0, RecognitionMode A_1)
    {
        sprἴ document;
        sprῚ source = new sprῚ(A_0);
        sprᵶ.RunDefault(source);
        sprῚ paragraphs = sprῚ.Create(A_0);
        PageRenderer2.RenderParagraphs(paragraphs);
        // The Flow branch builds its region list before RunScaled, so the regions come from the
        // source as RunDefault left it; the other branch scales first and merges no regions.
        if (A_1 != RecognitionMode.Flow)
        {
            sprᵶ.RunScaled(source);
            document = FlowConverter.BuildTree(source, paragraphs);
            document = FlowConverter.AppendCollection(document, A_0);
        }
        else
        {
            sprῚ regions = FlowConverter.CreateRegionList(source, paragraphs);
            sprᵶ.RunScaled(source);
            document = FlowConverter.BuildTree(source, paragraphs, regions);
        }
        // The zero-valued enum member is the only mode that gets flattened.
        if (A_1 == default(RecognitionMode))
        {
            document = FlowConverter.Flatten(document);
        }
        return document;
    }

    private static sprἴ AppendCollection(sprἴ A_0, sprỎ A_1)
    {
        ElementCollection collection = new ElementCollection();
        A_0.AddElement(collection);
        return A_0;
    }

    private static sprῚ CreateRegionList(sprῚ A_0, sprῚ A_1)
    {
        sprῚ regions = new sprῚ();
        return regions;
    }

    private static sprἴ BuildTree(sprῚ A_0, sprῚ A_1, sprῚ A_2)
    {
        // MarkSections queries the source list, so it runs before CopyFrom brings the paragraph
        // items into it.
        sprᵶ.ApplyCursor(A_0);
        FlowConverter.MarkSections(A_1, A_0);
        A_0.CopyFrom(A_1);
        sprᵶ.Execute(A_0);
        // With an empty region list the loop in MergeRegions does nothing, and the source then
        // receives only an empty list.
        FlowConverter.MergeRegions(A_0, A_2);
        A_0.CopyFrom(A_2);
        LayoutEngine engine = new LayoutEngine();
        sprἴ document = engine.Layout(A_0);
        sprᶙ.ArrangeChildren(document);
        return document;
    }

    private static void MarkSections(sprῚ A_0, sprῚ A_1)
    {
        foreach (LayoutItem item in A_0)
        {
            // Only items whose ᜇ() is an sprẎ are tested; the source is searched within the
            // section's bounds using 0.75f, and a non-empty result calls ᜀ(true) on the section.
            sprẎ section = item.ᜇ() as sprẎ;
            if (section != null)
            {
                PageElementList nested = A_1.SelectNested(section.Bounds(), 0.75f);
                if (!nested.IsEmpty())
                {
                    section.ᜀ(true);
                }
            }
        }
    }

    private static void MergeRegions(sprῚ A_0, sprῚ A_1)
    {
        sprῚ merged = new sprῚ();
        foreach (LayoutItem region in A_1)
        {
            // Only ElementGroup2 items inside a region contribute their children; for example, two
            // covered groups holding 3 and 2 children add 5 elements to merged, and each group
            // item then gets ᜆ().
            PageElementList covered = A_0.GetVisibleItems(region.ᜇ().Bounds());
            foreach (LayoutItem item in covered)
            {
                ElementGroup2 group = item.ᜇ() as ElementGroup2;
                if (group != null)
                {
                    foreach (LayoutItem child in group)
                    {
                        merged.AddElement(child.ᜇ());
                    }
                    item.ᜆ();
                }
            }
        }
        A_0.CopyFrom(merged);
    }

    private static sprἴ BuildTree(sprῚ A_0, sprῚ A_1)
    {
        // Passes a new, empty region list, so no regions are merged.
        return FlowConverter.BuildTree(A_0, A_1, new sprῚ());
    }

    private void InitializeLayout()
    {
        switch (this.options.ᜀ())
        {
            case RecognitionMode.Textbox:
                this.layoutElement = new WordFlowRenderer(this.layoutContext);
                break;
            case RecognitionMode.Flow:
                this.layoutElement = new sprᵲ(this.layoutContext);
                break;
            default:
                // Modes other than Textbox and Flow have no layout element.
                throw new InvalidOperationException("");
        }
        this.layoutElement.SetLayoutPending(this.options.ᜆ());
    }

    private sprἴ Recognize(sprỎ A_0)
    {
        return FlowConverter.BuildDocument(A_0, this.options.ᜀ());
    }

    /// <summary>
    /// Recurses into nested sprἴ items, so each level is rebuilt and regrouped before it is added
    /// to its parent with AddGroup; other items are added as they are.
    /// </summary>
    private static sprἴ Flatten(sprἴ A_0)
    {
        sprἴ flattened = new sprἴ(false);
        foreach (LayoutItem item in A_0)
        {
            if (item.ᜇ() is sprἴ)
            {
                flattened.AddGroup(FlowConverter.Flatten((sprἴ)item.ᜇ()));
            }
            else
            {
                flattened.AddElement(item.ᜇ());
            }
        }
        FlowConverter.Regroup(flattened);
        return flattened;
    }

    private static void Regroup(sprἴ A_0)
    {
        sprῚ regrouped = new sprῚ();
        foreach (LayoutItem item in A_0)
        {
            ElementList2 list = item.ᜇ() as ElementList2;
            if (list != null)
            {
                // Lists with no sprẎ child are skipped and keep their columns.
                bool hasSections = false;
                foreach (LayoutItem child in list)
                {
                    if (child.ᜇ() is sprẎ)
                    {
                        hasSections = true;
                        break;
                    }
                }
                if (hasSections)
                {
                    ElementList2 pending = new ElementList2();
                    // Walks columns and then points in order, gathering runs of non-sprẎ elements
                    // into one ElementList2 and emitting each sprẎ alone. For example, [x, S, y,
                    // z] yields [list(x), S, list(y, z)]. A run can continue into the next column,
                    // because pending is not flushed at column ends.
                    for (int i = 0; i < list.ColumnCount(); i++)
                    {
                        PointList column = list.GetItemAt(i);
                        for (int j = 0; j < column.PointCount(); j++)
                        {
                            LayoutElement element = column.GetItemAt(j);
                            if (element is sprẎ)
                            {
                                if (pending.ElementCount() != 0)
                                {
                                    regrouped.AddElement(pending);
                                    pending = new ElementList2();
                                }
                                regrouped.AddElement(element);
                            }
                            else
                            {
                                pending.AddElement(element);
                            }
                        }
                    }
                    if (pending.ElementCount() != 0)
                    {
                        regrouped.AddElement(pending);
                    }
                    list.ClearColumns();
                }
            }
        }
        // The regrouped elements are added as one group after every list has been scanned.
        A_0.Reflow();
        A_0.AddGroup(regrouped);
    }

    internal void RunRecognition(sprỎ A_0)
    {
        sprἴ document = this.Recognize(A_0);
        RectangleF rectangleF = document.Bounds();
        this.layoutElement.ApplyLayout(A_0.Size(), rectangleF);
        // The cast throws InvalidCastException if the layout element is not an ElementHandler.
        if (!((ElementHandler)this.layoutElement).CanHandle(document))
        {
            throw new InvalidOperationException("");
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sprỂ Context()
    {
        return this.layoutContext.Elements();
    }
}
