/*
 * Justifies one line of layout nodes. LayoutParagraph copies the child nodes, trims spaces from
 * text items at the line's first and last positions, and counts the spaces left in each item. It
 * collects the width freed by trimming into sum, widens the node's bounds by that amount (capped
 * by ᜥ()), and then spreads it over the counted spaces from index start onward through
 * DistributeExtraWidth. Each later item is shifted right by the width already handed out.
 * ArrangeWords separately walks a line's strings backwards, strips trailing spaces, shrinks the
 * bounds of the affected items and adds the freed width to sum.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutNode : IDisposable
{
    //adapt the bounds of every item
    public void LayoutParagraph(sprᪿ doc, double sum, ref int start)
    {
        //is a paragraph
        bool isPara = (object)cell is Paragraph;

        // srclength gets one slot per node for its space count, so it stays index-aligned with
        // linetexts.
        List<LayoutNode> linetexts = new List<LayoutNode>((IEnumerable<LayoutNode>)ᜈ());
        int[] srclength = new int[linetexts.Count];
        int spaceNum = 0;
        int trimmed = 0;
        int first = 0;
        int last = 0;
        if (linetexts.Count > 0)
        {
            // first and last are the indices returned by doc.ᜀ for the first and last nodes; on an
            // empty line both stay 0 and the loops below do nothing.
            first = doc.ᜀ(ᜈ(), linetexts[0], true);
            last = doc.ᜀ(ᜈ(), linetexts[linetexts.Count - 1], false);
        }

        //delete the start and end spaces and count the spaces of every item
        for (int a = 0; a < srclength.Length; a++)
        {
            LayoutNode text = linetexts[a];
            sprᷭ txt = text.dpo() as sprᷭ;
            string src = null;
            if (txt != null)
            {
                src = txt.Text;
                TextRange bookMark = text.dpo() as TextRange;
                if (bookMark != null)
                {
                    // An item that is both first and last is trimmed on both sides. Items after
                    // first lose trailing spaces only from last onward. Items at or before first,
                    // other than that case, lose leading spaces.
                    if (a == first && a == last)
                    {
                        src = bookMark.Text.Trim(new char[] { ' ' });
                    }
                    else if (a > first)
                    {
                        if (a >= last)
                        {
                            src = bookMark.Text.TrimEnd(new char[] { ' ' });
                        }
                    }
                    else
                    {
                        src = bookMark.Text.TrimStart(new char[] { ' ' });
                    }

                    // Bounds are only corrected when trimming changed the text and one of the two
                    // checks on the owner node from ᜃ() is false.
                    if (src != bookMark.Text && (!text.ᜃ().ᜤ() || !text.ᜃ().dph()))
                    {
                        if (a == last)
                        {
                            RectangleF ownerBounds = text.ᜃ().dpl();
                            // Width is only reclaimed when t.ᜀ, given both right edges and
                            // 0.0001f, returns zero or more.
                            if (t.ᜀ(ownerBounds.Right, text.dpl().Right, 0.0001f) >= 0)
                            {
                                text.ᜀ(bookMark.Text.TrimEnd(new char[] { ' ' }));
                                SizeF endsize = doc.ᜀ(bookMark, text.dpj());
                                float endwidth = text.dpl().Width - endsize.Width;
                                // The freed width either replaces sum or is added to it, depending
                                // on the flag on dpo().ᜁ(). For example, bounds 50 wide measuring
                                // 44 free 6, so a sum of 10 becomes 16 or 6.
                                sum = text.dpo().ᜁ().__n9ba8e90e2376b82eff7294a5() ? endwidth : endwidth + sum;
                                text.ᜁ(new RectangleF(text.dpl().Location, endsize));
                                text.ᜁ(true);
                            }
                        }
                        else if (a > first)
                        {
                            if (a > last && !string.IsNullOrEmpty(text.dpj()))
                            {
                                text.ᜀ(text.dpj().TrimEnd(new char[] { ' ' }));
                            }
                        }
                        else
                        {
                            // An item at or before first whose text was trimmed moves the
                            // justification start to this index.
                            start = a;
                        }
                    }
                }
            }
            else
            {
                TextRun run = text.dpo() as TextRun;
                if (run != null && run.ᜅ() != null)
                {
                    run.ᜂ();
                    if (a == first && a == last)
                    {
                        int length = run.ᜅ().Length;
                        // Paragraphs keep leading whitespace; TrimStart and TrimEnd with an empty
                        // array remove all whitespace, not only spaces.
                        if (!isPara)
                        {
                            run.ᜀ(run.ᜅ().TrimStart(new char[0]));
                        }
                        run.ᜀ(run.ᜅ().TrimEnd(new char[0]));
                        // trimmed accumulates across items, so once any run has been trimmed,
                        // every later edge run is re-measured.
                        trimmed += length - run.ᜅ().Length;
                        if (trimmed > 0)
                        {
                            SizeF runSize = run.ᜀ(doc);
                            RectangleF runBounds = text.dpl();
                            // The measured shrink goes into sum. For example, a run 80 wide that
                            // measures 72 after trimming adds 8 to sum and narrows its bounds to
                            // 72.
                            sum += runBounds.Width - runSize.Width;
                            text.ᜁ(new RectangleF(runBounds.X, runBounds.Y, runSize.Width, runBounds.Height));
                        }
                    }
                    else if (a > first)
                    {
                        if (a == last)
                        {
                            int length = run.ᜅ().Length;
                            run.ᜀ(run.ᜅ().TrimEnd(new char[0]));
                            trimmed += length - run.ᜅ().Length;
                            if (trimmed > 0)
                            {
                                SizeF runSize = run.ᜀ(doc);
                                RectangleF runBounds = text.dpl();
                                sum += runBounds.Width - runSize.Width;
                                text.ᜁ(new RectangleF(runBounds.X, runBounds.Y, runSize.Width, runBounds.Height));
                            }
                        }
                        else if (a > last)
                        {
                            // Runs beyond last drop trailing spaces and take their newly measured
                            // width, without adding to sum.
                            run.ᜀ(run.ᜅ().TrimEnd(new char[] { ' ' }));
                            text.ᜁ(new RectangleF(text.dpl().Location, new SizeF(run.ᜀ(doc).Width, text.dpl().Height)));
                        }
                    }
                    else if (!isPara)
                    {
                        run.ᜀ(run.ᜅ().TrimStart(new char[0]));
                    }

                    // For runs, src comes from run.ᜁ(); paragraph items up to first ignore leading
                    // spaces when counting.
                    src = run.ᜁ();
                    if (isPara && a <= first)
                    {
                        src = src.TrimStart(new char[] { ' ' });
                    }
                }
                else
                {
                    // Nodes holding neither text nor a run get zero spaces, and src stays null.
                    srclength[a] = 0;
                }
            }

            if (src != null)
            {
                // Spaces are counted as split parts minus one, so "a b  c" gives 3 (each
                // consecutive space counts) and an empty string gives 0.
                string[] txtSplit = src.Split(new char[] { ' ' });
                int howmanyspace = txtSplit.Length - 1;
                srclength[a] = howmanyspace;
                linetexts[a].ᜂ(howmanyspace);
                spaceNum += howmanyspace;
            }
            // A node whose text matches BookmarkStart.b("", 2) resets the space count and restarts
            // justification at this index.
            if (txt != null && txt.Text == BookmarkStart.b("", 2))
            {
                spaceNum = 0;
                start = a;
            }
        }

        // The node grows by the freed width but not past ᜥ(). For example, a right edge of 500
        // against a limit of 480 cuts the width by 20.
        bounds.Width += (float)sum;
        if (bounds.Right > ᜥ())
        {
            bounds.Width -= bounds.Right - ᜥ();
        }

        //spread the free width over the spaces
        float spacing = DistributeExtraWidth(spaceNum, sum, srclength, start);
        double offset = 0d;
        int remaining = spaceNum;
        for (int i = start; i < srclength.Length; i++)
        {
            LayoutNode item = linetexts[i];
            sprᷭ itemText = item.dpo() as sprᷭ;
            TextRun itemRun = null;
            // Every item is shifted by the extra width given to earlier items, even items that are
            // skipped below.
            item.MoveAll(offset, 0d, true);
            if (itemText == null)
            {
                itemRun = item.dpo() as TextRun;
            }
            if (itemText == null && itemRun == null)
            {
                continue;
            }
            RectangleF itemBounds = item.dpl();
            double extra = spacing * srclength[i];
            // When the next node's dpo().ᜁ() is a sprᾫ, this item gets no extra width, and the
            // per-space share is recomputed from the next index using the remaining spaces and the
            // width not yet handed out.
            if (i != srclength.Length - 1
                && ᜈ().ᜀ(i + 1).dpo() != null
                && (object)ᜈ().ᜀ(i + 1).dpo().ᜁ() is sprᾫ)
            {
                extra = 0d;
                remaining -= srclength[i];
                spacing = DistributeExtraWidth(remaining, sum - offset, srclength, i + 1);
            }
            itemBounds.Width += (float)extra;
            item.ᜁ(itemBounds);
            offset += extra;
        }
    }

    /// <summary>
    /// Walks items backwards from caculateCount-1, stopping at the first non-null string that does
    /// not end with BookmarkStart.b("", 14). Trailing spaces removed from an item are subtracted
    /// from av[a], from start and from the node's value stored through ᜂ.
    /// </summary>
    private void ArrangeWords(int caculateCount, string[] src, ref int[] av, ref int start, ref double sum, List<LayoutNode> linetexts, sprᪿ d)
    {
        for (int a = caculateCount - 1; a >= 0; a--)
        {
            if (src[a] == null)
            {
                continue;
            }
            if (!src[a].EndsWith(BookmarkStart.b("", 14)))
            {
                return;
            }
            // length counts trailing spaces; for example, "ab   " gives 3.
            int length = src[a].Length - src[a].TrimEnd(new char[] { ' ' }).Length;
            av[a] -= length;
            start = start - length;
            LayoutNode bookText = linetexts[a];
            bookText.ᜂ(bookText.ᜯ() - length);
            // An all-space item collapses to zero width. When ᜥ() is positive and the item's right
            // edge lies within it, its whole width is added to sum. The walk then moves to the
            // previous item.
            if (length == src[a].Length)
            {
                if (ᜥ() > 0)
                {
                    RectangleF aBounds = linetexts[a].dpl();
                    if (aBounds.Right <= ᜥ())
                    {
                        sum += linetexts[a].dpl().Width;
                    }
                }
                RectangleF emptyBounds = linetexts[a].dpl();
                linetexts[a].ᜁ(new RectangleF(emptyBounds.Location, new SizeF(0f, emptyBounds.Height)));
                continue;
            }
            // Without trailing spaces the item is left unchanged and the walk continues.
            if (length <= 0) continue;
            if (linetexts[a].dpo() is sprᷭ)
            {
                TextRange astext = linetexts[a].dpo() as TextRange;
                linetexts[a].ᜀ(src[a].TrimEnd(new char[] { ' ' }));
                // The freed width is the old width minus the width measured without trailing
                // spaces; it replaces sum or is added to it, as in LayoutParagraph.
                SizeF endsize = d.ᜀ(astext, astext.Text.TrimEnd(new char[] { ' ' }));
                RectangleF endbounds = linetexts[a].dpl();
                float endwidth = endbounds.Width - endsize.Width;
                sum = linetexts[a].dpo().ᜁ().__n9ba8e90e2376b82eff7294a5() ? endwidth : endwidth + sum;
                linetexts[a].ᜁ(new RectangleF(endbounds.Location, new SizeF(endsize.Width, endbounds.Height)));
            }
            else if (linetexts[a].dpo() is TextRun)
            {
                TextRun eq = linetexts[a].dpo() as TextRun;
                eq.ᜀ(src[a].TrimEnd(new char[] { ' ' }));
                SizeF endsize = eq.ᜀ(d);
                RectangleF endbounds = linetexts[a].dpl();
                float endwidth = endbounds.Width - endsize.Width;
                sum = linetexts[a].dpo().ᜁ().__n9ba8e90e2376b82eff7294a5() ? endwidth : endwidth + sum;
                linetexts[a].ᜁ(new RectangleF(endbounds.Location, new SizeF(endsize.Width, endbounds.Height)));
            }
            // The trimmed item is marked with ᜁ(true) and the walk ends, so at most one item that
            // keeps visible text is trimmed.
            linetexts[a].ᜁ(true);
            return;
        }
    }
}
