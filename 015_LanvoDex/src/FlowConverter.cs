/*
 * Turns a Block into a tree of layout elements and places that tree on a page section. The
 * constructor fixes the recognition mode and builds a matching section: Textbox gets a
 * SectionRenderer and Flow gets an ElementWalker. RenderPage runs ConvertSection, which groups the
 * block's elements, takes the seals out of the block and renders them, then builds the flow
 * layout. In Textbox mode that layout is then flattened and split around pictures. The finished
 * layout's bounds and the block's size set up the page before the layout is placed.
 */
using System;
using System.Text;
using System.Drawing;

internal class FlowConverter
{
    private PageDescriptor2 descriptor;
    private PageSectionBase section;
    private TextSettings settings;

    internal FlowConverter()
        : this(new TextSettings())
    {
    }

    internal FlowConverter(TextSettings settings)
    {
        this.settings = settings;
        // This changes the TextSettings instance the caller passed in, so any other holder of it
        // also sees Visible set to true for every mode other than Flow.
        if (this.settings.Recognition != LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Flow)
        {
            this.settings.Visible = true;
        }
        ConversionContext context = new ConversionContext();
        // The descriptor must exist before CreateSection, because both section types are built
        // from it.
        this.descriptor = new PageDescriptor2(context);
        this.CreateSection();
    }

    /// <summary>
    /// Can be called with any mode. Any mode other than Flow takes the else branch, and only
    /// Textbox is flattened afterwards.
    /// </summary>
    internal static LayoutBuilder ConvertSection(Block block, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode)
    {
        LayoutBuilder resultLines;
        ElementBucket formulaArea = new ElementBucket(block);
        GroupHelper.Prepare(formulaArea);
        ElementBucket seals = ElementBucket.Extract(block);
        ElementRenderer.RenderGroups(seals);
        if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Flow)
        {
            ElementBucket images = CollectImages(formulaArea, seals);
            GroupHelper.Complete(formulaArea);
            resultLines = BuildFlow(formulaArea, seals, images);
        }
        else
        {
            GroupHelper.Complete(formulaArea);
            resultLines = BuildFlow(formulaArea, seals);
            // Only the branch without images gets a trailing ElementCursor.
            resultLines = AppendCursor(resultLines, block);
        }
        if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Textbox)
        {
            resultLines = Flatten(resultLines);
        }
        return resultLines;
    }

    private static LayoutBuilder AppendCursor(LayoutBuilder lines, Block block)
    {
        LayoutBuilder resultLines;
        ElementCursor text = new ElementCursor();
        lines.Add(text);
        resultLines = lines;
        return resultLines;
    }

    private static ElementBucket CollectImages(ElementBucket formulaArea, ElementBucket seals)
    {
        ElementBucket images;
        images = new ElementBucket();
        return images;
    }

    /// <summary>
    /// Order matters here. Seals are marked as overlapped while they are still separate, before
    /// they are merged in. Groups are joined before the image check, and images are merged only
    /// after the groups they overlap have been broken into their members.
    /// </summary>
    private static LayoutBuilder BuildFlow(ElementBucket formulaArea, ElementBucket seals, ElementBucket images)
    {
        LayoutBuilder result;
        GroupHelper.Split(formulaArea);
        MarkOverlapped(seals, formulaArea);
        formulaArea.Merge(seals);
        GroupHelper.Join(formulaArea);
        ExpandOverlapped(formulaArea, images);
        formulaArea.Merge(images);
        PageLayoutBuilder builder = new PageLayoutBuilder();
        LayoutBuilder ret = builder.BuildLayout(formulaArea);
        ElementBuilder.Apply(ret);
        result = ret;
        return result;
    }

    private static void MarkOverlapped(ElementBucket pictures, ElementBucket elements)
    {
        foreach (ListCursor img in pictures)
        {
            PageElementBox pic = img.Current as PageElementBox;
            if (pic != null)
            {
                // Each PageElementBox is tested against the elements with the 0.75 argument. Any
                // non-empty result marks the box, and entries that are not boxes are skipped.
                PageElementList resultLines = elements.LayoutNested(pic.Bounds(), 0.75f);
                if (!resultLines.IsEmpty())
                {
                    pic.SetOverlapped(true);
                }
            }
        }
    }

    private static void ExpandOverlapped(ElementBucket elements, ElementBucket images)
    {
        ElementBucket areas = new ElementBucket();
        // Members are gathered in a separate bucket and merged only after the loop. This way a
        // later image's FindOverlapping query still sees only the elements that were there at the
        // start.
        foreach (ListCursor t1 in images)
        {
            PageElementList seals = elements.FindOverlapping(t1.Current.Bounds());
            foreach (ListCursor t in seals)
            {
                // Only ElementGroup2 matches are expanded. Other overlapping elements stay as they
                // are.
                ElementGroup2 area = t.Current as ElementGroup2;
                if (area != null)
                {
                    foreach (ListCursor t2 in area)
                    {
                        areas.Add(t2.Current);
                    }
                    t.Initialize();
                }
            }
        }
        elements.Merge(areas);
    }

    private static LayoutBuilder BuildFlow(ElementBucket formulaArea, ElementBucket seals)
    {
        LayoutBuilder result;
        result = BuildFlow(formulaArea, seals, new ElementBucket());
        return result;
    }

    private static ColumnList BuildColumns(CellInfo cell, ElementBucket elements, ElementBucket seals)
    {
        ColumnList result;
        ColumnList resultLines = null;
        BuildColumns(cell, elements, seals, ref resultLines);
        result = resultLines;
        return result;
    }

    /// <summary>
    /// Builds the column tree by recursion. The first call, with columns null, makes this cell's
    /// list the root, and later calls attach it as a child. A leaf cell gets one flow built from
    /// the elements and seals that overlap its bounds. For example, a cell with two leaf children
    /// produces a root list that holds two child lists, each with one flow.
    /// </summary>
    private static void BuildColumns(CellInfo cell, ElementBucket elements, ElementBucket seals, ref ColumnList columns)
    {
        ColumnList line = new ColumnList(cell);
        if (columns == null)
        {
            columns = line;
        }
        else
        {
            columns.Add(line);
        }
        if (cell.ChildCount() == 0)
        {
            line.Add(BuildFlow(elements.ExtractOverlapping(cell.GetBounds()), seals.ExtractOverlapping(cell.GetBounds())));
        }
        else
        {
            for (int i = 0; i < cell.ChildCount(); i++)
            {
                // The new line is passed by ref as the parent, so each child list is added to it
                // rather than to the root.
                BuildColumns(cell[i], elements, seals, ref line);
            }
        }
    }

    private void CreateSection()
    {
        switch (this.settings.Recognition)
        {
        case LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Textbox:
            {
                this.section = new SectionRenderer(this.descriptor);
                break;
            }
        case LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Flow:
            {
                this.section = new ElementWalker(this.descriptor);
                break;
            }
        default:
            {
                throw new InvalidOperationException();
            }
        }
        this.section.SkipLayout(this.settings.Visible);
    }

    private LayoutBuilder Convert(Block block)
    {
        LayoutBuilder result;
        result = ConvertSection(block, this.settings.Recognition);
        return result;
    }

    /// <summary>
    /// Nested LayoutBuilders are flattened depth-first and their contents copied in. SplitPictures
    /// therefore runs at every nesting level as well as on the final result.
    /// </summary>
    private static LayoutBuilder Flatten(LayoutBuilder lines)
    {
        LayoutBuilder all;
        all = new LayoutBuilder(false);
        foreach (ListCursor l in lines)
        {
            if (l.Current is LayoutBuilder)
            {
                all.AddAll((ElementGroup2)Flatten((LayoutBuilder)l.Current));
            }
            else
            {
                all.Add(l.Current);
            }
        }
        SplitPictures(all);
        return all;
    }

    private static void SplitPictures(LayoutBuilder lines)
    {
        ElementBucket newLines = new ElementBucket();
        foreach (ListCursor l in lines)
        {
            // Only ElementGroup3 entries can be split. Everything else is left in place.
            ElementGroup3 fixedLines = l.Current as ElementGroup3;
            if (fixedLines == null)
            {
                continue;
            }
            bool thereIsPicture = false;
            foreach (ListCursor word in fixedLines)
            {
                if (word.Current is PageElementBox)
                {
                    thereIsPicture = true;
                    break;
                }
            }
            if (!thereIsPicture)
            {
                continue;
            }
            // Walks every word of every path in order. Words that are not pictures gather into the
            // current line. Each picture first flushes a non-empty line and is then added on its
            // own. For example, A, B, picture P, C gives [A B], P, [C].
            ElementGroup3 line = new ElementGroup3();
            int i = 0;
            while (i < fixedLines.ItemCount())
            {
                PolylinePath c = fixedLines[i];
                int j = 0;
                while (j < c.GetPointCount())
                {
                    LayoutElement word = c[j];
                    if (!(word is PageElementBox))
                    {
                        line.Add(word);
                    }
                    else
                    {
                        if (line.TotalCount() != 0)
                        {
                            newLines.Add(line);
                            line = new ElementGroup3();
                        }
                        newLines.Add(word);
                    }
                    j++;
                }
                i++;
            }
            if (line.TotalCount() != 0)
            {
                newLines.Add(line);
            }
            fixedLines.Trim();
        }
        // The new pieces are appended only after the enumeration has finished, so the loop never
        // visits its own output.
        lines.Normalize();
        lines.AddAll((ElementGroup2)newLines);
    }

    internal void RenderPage(Block block)
    {
        LayoutBuilder layout = this.Convert(block);
        RectangleF bounds = layout.Bounds();
        // The page is laid out from the block's size and the converted layout's bounds before
        // placement. A failed placement throws.
        this.section.LayoutPage(block.GetSize(), bounds);
        if (!this.section.TryPlace(layout))
        {
            throw new InvalidOperationException();
        }
    }

    internal ConversionContext Context
    {
        get
        {
            return this.descriptor.GetSource();
        }
    }
}
