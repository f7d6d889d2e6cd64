/*
 * Lays out a page's content items. LayoutContents first calls RegroupRows, which splits widely
 * spaced single-row text into separate lists. It then handles each item not in the excluded set by
 * type: element lists go through LayoutList, layout items become page breaks, and blocks are
 * wrapped into the current span container. LayoutList swaps the context's current container for a
 * new wrapper, processes the elements, restores the container and then emits the deferred page
 * breaks.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class PageLayoutWriter : PageLayoutBase
{
    /// <summary>
    /// Enabled in the constructor; LayoutList runs each element that is not a LayoutItem2 through
    /// it.
    /// </summary>
    private ElementProcessor processor;

    internal PageLayoutWriter(LayoutContext2 a)
        : base(a)
    {
        processor = new ElementProcessor(a);
        processor.SetEnabled(true);
    }

    /// <summary>
    /// The three type checks below are independent, so an item matching more than one type is
    /// handled by each matching branch.
    /// </summary>
    protected override bool LayoutContents(PageLayoutBuilder pars, ElementCollection3 ex)
    {
        ElementList3 content;
        LayoutItem2 line;
        LayoutBlock drawCell;

        bool b = true;

        RegroupRows(pars);
        foreach (ItemLocation subNode in pars)
        {
            if (ex.ContainsItem(subNode))
                continue;

            content = subNode.Item as ElementList3;
            if (content != null)
            {
                LayoutList(content);
            }

            line = subNode.Item as LayoutItem2;
            if (line != null)
            {
                this.AddPageBreak(line);
            }

            drawCell = subNode.Item as LayoutBlock;
            if (drawCell != null)
            {
                this.AddBlock(drawCell);
            }
        }
        return b;
    }

    /// <summary>
    /// Splits a list only when it has exactly one row, that row's first element is a linkless
    /// TextLine with more than one element, and some gap between neighbouring runs reaches a width
    /// threshold.
    /// </summary>
    private static void RegroupRows(PageLayoutBuilder pars)
    {
        TextFlowLayout cells = new TextFlowLayout();
        TextMeasurer g = new TextMeasurer();
        TextLine line;
        ElementList3 item;
        ElementList3 fAndMt;

        foreach (ItemLocation subNode in pars)
        {
            fAndMt = subNode.Item as ElementList3;
            if (fAndMt == null)
                continue;
            if (fAndMt.Count() != 1)
                continue;

            line = fAndMt.ItemAt(0).ElementAt(0) as TextLine;
            if (line == null)
                continue;
            if (line.FlatCount() == 1)
                continue;
            if (line.ContainsLink())
                continue;

            float width;
            SizeF size;
            size = g.MeasureText(PdfNamedAction.b("j\f;", 19), ((PageElementSequence)((RowCollection)line).ElementAt(0)).Font2());
            // The threshold is the measured sample width times the list weight; a width of 6 and a
            // weight of 2 give 12, so any gap of 12 or more splits the line.
            width = size.Width * fAndMt.Weight();
            bool overFlag = false;
            // Starts at 1 because each step compares element i-1 with element i.
            int i = 1;
            while (true)
            {
                if (i >= line.FlatCount())
                    break;
                PageElementSequence previous = (PageElementSequence)((RowCollection)line).ElementAt(i - 1);
                PageElementSequence current = (PageElementSequence)((RowCollection)line).ElementAt(i);
                if (GeometryComparer.Gap(previous, current) >= width)
                {
                    overFlag = true;
                    break;
                }
                else
                    i++;
            }
            if (!overFlag)
                continue;

            foreach (ItemLocation cell in line)
            {
                item = new ElementList3();
                item.Add(cell.Item);

                cells.Add(item);
            }

            foreach (ItemLocation cell in line.Elements())
            {
                item = new ElementList3();
                item.Add(cell.Item);

                cells.Add(item);
            }

            // The node is reset only after its replacement one-element lists have been queued in
            // cells.
            subNode.Reset();
        }
        g.Dispose();
        // The nested groups are applied before the collected flow is appended as a new group.
        pars.ApplyNested();
        pars.AppendGroup((ContentNode2)cells);
    }

    void LayoutList(ElementList3 element)
    {
        // Saved so the outer container can be restored once the list's elements are processed.
        FormatContainer root = LayoutContext.Spans();

        AttributeCollection outline = CreateBounds((LayoutElement)element);

        Wrapper insert = new Wrapper(outline);
        LayoutContext.Spans().Add(insert);
        // Adding the wrapper to the outer container and then making it current makes processed
        // elements land inside the wrapper.
        LayoutContext.Spans((FormatContainer)insert);
        ArrayList list = new ArrayList();
        int i = 0;
        RowCollection subList;
        LayoutElement cnt;
        while (true)
        {
            if (i >= element.Count())
                break;
            subList = element.ItemAt(i);
            int j = 0;
            while (true)
            {
                if (j >= subList.FlatCount())
                    break;
                cnt = subList.ElementAt(j);
                if (cnt is LayoutItem2)
                {
                    // Deferred until the outer container is restored, so the page breaks go to the
                    // outer level.
                    list.Add(cnt);
                }
                else
                {
                    ElementList3 tmpList = new ElementList3();
                    tmpList.Add(cnt);
                    // Each element is wrapped in a temporary list parented to the original, so the
                    // processor sees it in list context.
                    tmpList.Parent(element);

                    if (!processor.TryProcess((LayoutElement)tmpList))
                        throw new InvalidOperationException(PdfNamedAction.b("", 2));
                }
                j++;
            }
            i++;
        }

        LayoutContext.Spans(root);
        // Moves the baseline past the list; a height of 40 and a top Y of 100 give 140.
        LayoutContext.Baseline((float)outline.GetAttribute(FormatAttributeEnum.Height) + element.Bounds().Y);

        foreach (LayoutItem2 line in list)
        {
            this.AddPageBreak(line);
        }
    }

    private void AddBlock(LayoutBlock wide)
    {
        LayoutContext.Spans().Add(new ElementAcceptor(wide));
    }
}
