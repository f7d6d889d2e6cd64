/*
 * Groups page elements into one block that holds a main run of items plus two side lists, mmx and
 * mmy, whose text is tagged Superscript and Subscript when the block is split into lines.
 * Constructors, Append, FillFirstList and FillSecondList add elements and rebuild the bounds mmz,
 * which grow to enclose the side-list items. Constructors and Append also reset the cached style ᜉ
 * to Undefined, so Style recomputes it on the next read. SplitIntoLines takes the fragments from
 * all three sources sorted by FragmentComparer and joins neighbouring fragments into padded text,
 * closing a line at each image and wherever a fragment does not continue the pending one.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

/// <summary>
/// Group of text runs on a page
/// </summary>
internal class TextRunGroup
    : sprḷ
{
    /// <summary>
    /// A style is dominant only when strictly more than 70 percent of the group's characters carry
    /// it; for example 8 bold characters out of 10 gives 0.8 and sets Bold.
    /// </summary>
    private static float DominantStyleRatio = 0.7f;

    /// <summary>
    /// One comparer is shared by all instances; CollectFragments uses it to put fragments and
    /// images in the order that SplitIntoLines walks.
    /// </summary>
    private static IComparer FragmentComparer = TextFragment.ᜀ();

    /// <summary>
    /// Constructor
    /// </summary>
    internal TextRunGroup(sprḷ group)
    {
        // Items are copied by index from the source group into the main content, and bounds are
        // rebuilt after each one, so mmz always covers the items added so far.
        for (int i = 0; i <= group.ᜌ() - 1; i++)
        {
            sprῙ element = group.ᜀ(i);
            base.ᜀ(element);
            RecalculateBounds();
        }
        // Undefined marks the style as not yet computed, so the first read of Style runs
        // CalculateFontStyle.
        ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }


    /// <summary>
    /// Constructor
    /// </summary>
    internal TextRunGroup(sprᤣ items)
    {
        // Each item's element goes into the main content, then ᜆ() is called on the item before
        // the bounds are rebuilt.
        foreach (ElementItem item in items)
        {
            base.ᜀ(item.ᜇ());
            item.ᜆ();
            RecalculateBounds();
        }

        ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }


    /// <summary>
    /// Constructor
    /// </summary>
    internal TextRunGroup(ArrayList elements) : base(elements)
    {
        RecalculateBounds();
        ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }


    /// <summary>
    /// Constructor
    /// </summary>
    internal TextRunGroup(sprẽ element) : base(element)
    {
        RecalculateBounds();
        ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }


    /// <summary>
    /// Draws the group, then the second and the first list with their borders.
    /// </summary>
    internal override void Render(sprᱬ graphics)
    {
        #region FLOW_DOC_14_5
        // The main content and its outline over Bounds are drawn first; Bounds already includes
        // both side lists, and each side list in use is then drawn and outlined on its own.
        base.Render(graphics);
        ElementRenderer.ᜀ(graphics, Bounds, ElementRenderer.lyn);

        if (ᜅ)
        {
            mmy.Render(graphics);
            ElementRenderer.ᜀ(graphics, mmy.Bounds, ElementRenderer.ᜁ);
        }

        if (mmw)
        {
            mmx.Render(graphics);
            ElementRenderer.ᜀ(graphics, mmx.Bounds, ElementRenderer.ᜂ);
        }
        #endregion
    }

    /// <summary>
    /// Merges an element, a group or a list of items into this group.
    /// </summary>
    internal override bool Append(sprῙ element)
    {
        #region FLOW_DOC_14_4
        // merged is cleared only when the element matches none of the handled kinds; the caller
        // then gets false and the contents, bounds and cached style stay as they were.
        bool merged = true;

        // A single text element or an image is handed straight to the base Append.
        if (element is sprẽ || element is sprἉ)
        {
            base.Append(element);
        }
        else
        {
            // The TextRunGroup check must come before the sprḷ check below, because TextRunGroup
            // derives from sprḷ and would otherwise be unpacked as a plain list, losing its side
            // lists.
            TextRunGroup group = element as TextRunGroup;
            if (group != null)
            {
                for (int i = 0; i < group.ᜌ(); i++)
                    base.ᜀ(group.ᜀ(i));

                // The other group's second and first lists go through FillSecondList and
                // FillFirstList, so each side-list item keeps its role in this group.
                if (group.ᜅ)
                {
                    for (int i = 0; i < group.mmy.ᜌ(); i++)
                        FillSecondList(group.mmy.ᜀ(i));
                }

                if (group.mmw)
                {
                    for (int i = 0; i < group.mmx.ᜌ(); i++)
                        FillFirstList(group.mmx.ᜀ(i));
                }
            }
            else
            {
                // Plain lists and spr᷿ sets are unpacked item by item into the main content only.
                sprḷ list = element as sprḷ;
                if (list != null)
                {
                    foreach (ElementItem item in list)
                        base.ᜀ(item.ᜇ());
                }
                else
                {
                    spr᷿ set = element as spr᷿;
                    if (set != null)
                    {
                        foreach (ElementItem item in set)
                            base.ᜀ(item.ᜇ());
                    }
                    else
                    {
                        merged = false;
                    }
                }
            }
        }

        // Bounds and the cached style are refreshed once, after the whole merge.
        if (merged)
        {
            RecalculateBounds();
            ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        return merged;
        #endregion
    }



    /// <summary>
    /// Adds the element, or all items of a group, to the first list.
    /// </summary>
    internal void FillFirstList(sprῙ element)
    {
        // The flag is raised before anything is added, so if the exception below is thrown it
        // stays set while mmx may be empty.
        mmw = true;
        if (mmx == null)
            mmx = new sprḷ();

        // A lone text element is added as it is; anything else must be a TextRunGroup or
        // InvalidOperationException is thrown.
        if (element is sprẽ)
        {
            mmx.ᜀ(element);
        }
        else
        {
            TextRunGroup pn = element as TextRunGroup;
            if (pn == null)
                throw new InvalidOperationException("Can't merge annotation.");

            // A merged group is flattened into mmx: its main items and both of its side lists all
            // land here, so CollectFragments later tags all of them Superscript.
            for (int i = 0; i < pn.ᜌ(); i++)
                mmx.ᜀ(pn.ᜀ(i));

            if (pn.ᜅ)
            {
                for (int i = 0; i < pn.mmy.ᜌ(); i++)
                    mmx.ᜀ(pn.mmy.ᜀ(i));
            }

            if (pn.mmw)
            {
                for (int i = 0; i < pn.mmx.ᜌ(); i++)
                    mmx.ᜀ(pn.mmx.ᜀ(i));
            }
        }

        // Rebuilding here keeps Bounds covering the new first-list items.
        RecalculateBounds();
    }


    /// <summary>
    /// Adds the element, or all items of a group, to the second list.
    /// </summary>
    internal void FillSecondList(sprῙ element)
    {
        // This mirrors FillFirstList but fills mmy and its flag, and a merged group's three lists
        // all end up in mmy.
        ᜅ = true;
        if (mmy == null)
            mmy = new sprḷ();

        if (element is sprẽ)
        {
            mmy.ᜀ(element);
        }
        else
        {
            TextRunGroup pn = element as TextRunGroup;
            if (pn == null)
                throw new InvalidOperationException("Can't merge innerWorld.");

            for (int i = 0; i < pn.ᜌ(); i++)
                mmy.ᜀ(pn.ᜀ(i));

            if (pn.ᜅ)
            {
                for (int i = 0; i < pn.mmy.ᜌ(); i++)
                    mmy.ᜀ(pn.mmy.ᜀ(i));
            }

            if (pn.mmw)
            {
                for (int i = 0; i < pn.mmx.ᜌ(); i++)
                    mmy.ᜀ(pn.mmx.ᜀ(i));
            }
        }

        RecalculateBounds();
    }


    /// <summary>
    /// Calculate border from world and innerWorld.
    /// </summary>
    private void RecalculateBounds()
    {
        // mmz is reassigned after the base recalculation and is then only widened by the loops
        // below.
        base.__n6235e2d6b703075f237d6e78();
        mmz = PageGeometry.ᜌ();

        // First-list items can raise the top and push out the left and right edges but never move
        // the bottom; for example, with top 100 and height 20, an item at top 90 gives height 30
        // and Y 90, so the bottom stays at 120.
        if (mmw)
        {
            for (int i = 0; i < mmx.ᜌ(); i++)
            {
                // top..
                if (mmz.Top > mmx.ᜀ(i).Bounds.Top)
                {
                    // Height grows by the overshoot before Y moves, which keeps Bottom where it
                    // was.
                    mmz.Height += mmz.Top - mmx.ᜀ(i).Bounds.Top;
                    mmz.Y = mmx.ᜀ(i).Bounds.Y;
                }

                // left..
                if (mmz.Left > mmx.ᜀ(i).Bounds.Left)
                {
                    mmz.Width += mmz.Left - mmx.ᜀ(i).Bounds.Left;
                    mmz.X = mmx.ᜀ(i).Bounds.X;
                }

                // right..
                if (mmz.Right < mmx.ᜀ(i).Bounds.Right)
                {
                    mmz.Width += mmx.ᜀ(i).Bounds.Right - mmz.Right;
                }
            }
        }

        // Second-list items can lower the bottom and widen the sides but never move the top; for
        // example, bottom 120 and an item bottom of 128 add 8 to the height.
        if (ᜅ)
        {
            for (int i = 0; i < mmy.ᜌ(); i++)
            {
                // bottom..
                if (mmz.Bottom < mmy.ᜀ(i).Bounds.Bottom)
                {
                    mmz.Height += mmy.ᜀ(i).Bounds.Bottom - mmz.Bottom;
                }

                // left..
                if (mmz.Left > mmy.ᜀ(i).Bounds.Left)
                {
                    mmz.Width += mmz.Left - mmy.ᜀ(i).Bounds.Left;
                    mmz.X = mmy.ᜀ(i).Bounds.X;
                }

                // right..
                if (mmz.Right < mmy.ᜀ(i).Bounds.Right)
                {
                    mmz.Width += mmy.ᜀ(i).Bounds.Right - mmz.Right;
                }
            }
        }
    }


    /// <summary>
    /// Works out the dominant font style from the share of characters in each style.
    /// </summary>
    private void CalculateFontStyle()
    {
        // Slots 0, 1 and 2 count characters for Regular, Bold and Italic; one element adds to
        // several slots when its style has several of these flags.
        float[] styleRatio = new float[3];
        int charCount = 0;
        for (int i = 0; i < ᜌ(); i++)
        {
            if ((base.ᜀ(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
                styleRatio[0] += base.ᜀ(i).Text.Length;
            if ((base.ᜀ(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
                styleRatio[1] += base.ᜀ(i).Text.Length;
            if ((base.ᜀ(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
                styleRatio[2] += base.ᜀ(i).Text.Length;
            charCount += base.ᜀ(i).Text.Length;
        }

        // Counts become shares of all characters; when there are no characters the shares are NaN,
        // none passes the threshold, and the result is Mixed.
        for (int i = 0; i < 3; i++)
            styleRatio[i] /= charCount;

        bool found = false;
        // Several styles can pass at once and their flags are OR-ed into ᜉ, so 80 percent bold and
        // 75 percent italic sets both Bold and Italic.
        for (int i = 0; i < 3; i++)
        {
            if (styleRatio[i] > DominantStyleRatio)
            {
                switch (i)
                {
                    case 0:
                        ᜉ |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        ᜉ |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        ᜉ |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }

        // When no style exceeds 0.7 the group is marked Mixed.
        if (!found)
            ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
    }


    /// <summary>
    /// Bounds of the group.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            // mmz is kept up to date by RecalculateBounds and shifted directly by the Origin
            // setter.
            return mmz;
        }
    }


    /// <summary>
    /// Splits the content into line fragments and pads the gaps with spaces.
    /// </summary>
    internal ArrayList SplitIntoLines(bool honorScript, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startX, float charWidth)
    {
        #region FLOW_DOC_14_2_6
        ArrayList pageElementSet = new ArrayList();
        // An empty list is returned at once when ᜠ() is true.
        if (ᜠ())
            return pageElementSet;

        // pageElementNew holds the pending fragment and previous the one before it, sb gathers the
        // text of the line being built, charLength counts the gap characters added to it, and
        // remainder carries leftover between the spacing calls through ref.
        ArrayList fragments = CollectFragments(honorScript);
        StringBuilder sb = new StringBuilder(ᜌ());
        TextFragment pageElementNew = null;
        TextFragment previous = null;
        int charLength = 0;
        float remainder = 0f;

        for (int index = 0; index < fragments.Count; index++)
        {
            TextFragment item = fragments[index] as TextFragment;
            if (item == null)
            {
                sprἉ image = fragments[index] as sprἉ;
                if (image != null)
                {
                    // An image closes the current line: the pending fragment takes the gathered
                    // text and is emitted before the image.
                    if (pageElementNew != null)
                    {
                        sb.Append(pageElementNew.ᜃ());
                        // Padding toward the image is added only in the default RecognitionMode.
                        if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
                        {
                            StringBuilder padding = new StringBuilder();
                            // The distance is divided by pageElementNew.ᜆ(), and a fraction above
                            // 0.6 rounds up; for example 2.7 gives 3 spaces, 2.5 gives 2, and 0.5
                            // gives none.
                            double rightDistance = (image.Bounds.Right - pageElementNew.ᜉ().Right) / pageElementNew.ᜆ();
                            if (rightDistance > 0.6f)
                            {
                                int spaceNumber = (int)Math.Floor(rightDistance);
                                int count = rightDistance - spaceNumber > 0.6f ? spaceNumber + 1 : spaceNumber;
                                for (int i = 0; i < count; i++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            sb.Append(padding.ToString());
                        }
                        pageElementNew.ᜀ(sb.ToString());
                        pageElementNew.ᜀ(pageElementNew.ᜈ() + charLength);
                        if (pageElementNew.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                            pageElementNew.ᜀ(item.ᜁ());
                        pageElementSet.Add(pageElementNew);
                    }

                    // Clearing the state means the fragment after an image starts a fresh line.
                    previous = null;
                    pageElementNew = null;
                    pageElementSet.Add(image);
                    sb.Length = 0;
                    charLength = 0;
                }
            }
            else
            {
                // Only the first sorted entry gets a leading indent worked out from startX; if
                // that entry is an image, no indent is added.
                if (index == 0)
                {
                    string indent = item.ᜀ(startX, charWidth, ref remainder);
                    if (indent.Length > 0)
                        item.ᜀ(string.Concat(indent, item.ᜃ()));
                }

                // The pending fragment's text and the gap from pageElementNew.ᜌ() plus ᜄ().Width
                // up to the current fragment are gathered in sb.
                if (pageElementNew != null)
                {
                    sb.Append(pageElementNew.ᜃ());
                    string gap = item.ᜀ(pageElementNew.ᜌ() + pageElementNew.ᜄ().Width, charWidth, ref remainder);
                    charLength += gap.Length;
                    if (gap.Length > 0)
                        sb.Append(gap);

                    // When item.ᜀ(pending) is false the line is closed and the pending fragment
                    // takes the joined text; when it is true the text keeps gathering and is later
                    // placed on a following fragment.
                    if (!item.ᜀ((object)pageElementNew))
                    {
                        pageElementNew.ᜀ(sb.ToString());
                        pageElementNew.ᜀ(pageElementNew.ᜈ() + charLength);
                        sb.Length = 0;
                        charLength = 0;
                        if (pageElementNew.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                            pageElementNew.ᜀ(item.ᜁ());
                        pageElementSet.Add(pageElementNew);
                    }
                }
            }

            // previous always follows one step behind, for the gap worked out after the loop.
            if (pageElementNew != null)
                previous = pageElementNew;
            pageElementNew = item;
        }

        // The last pending fragment is always emitted; any gathered text is put in front of its
        // own text with a gap worked out from previous.
        if (pageElementNew != null)
        {
            if (sb.Length != 0 && previous != null)
            {
                string gap = previous.ᜀ(pageElementNew.ᜌ() + pageElementNew.ᜄ().Width, charWidth, ref remainder);
                // charLength gains one when the gap equals the value returned by PdfNamedAction.b.
                if (gap == LanvoDex.Actions.PdfNamedAction.b("", 2))
                    charLength++;
                pageElementNew.ᜀ(pageElementNew.ᜈ() + charLength);
                pageElementNew.ᜀ(string.Concat(sb.ToString(), gap, pageElementNew.ᜃ()));
            }
            pageElementSet.Add(pageElementNew);
        }
        #endregion

        return pageElementSet;
    }


    /// <summary>
    /// Collects the fragments of both lists and of the group, sorted.
    /// </summary>
    private ArrayList CollectFragments(bool honorScript)
    {
        #region FLOW_DOC_14_2_5
        // First-list text becomes Superscript fragments, second-list text Subscript and main text
        // Regular; images are taken only from the main content, and non-text side-list items are
        // dropped.
        ArrayList pageContentSet = new ArrayList();
        if (mmw)
        {
            foreach (ElementItem item in mmx)
            {
                sprẽ element = item.ᜇ() as sprẽ;
                if (null != element)
                    pageContentSet.Add(new TextFragment(element, honorScript, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
            }
        }
        if (ᜅ)
        {
            foreach (ElementItem item in mmy)
            {
                sprẽ pn = item.ᜇ() as sprẽ;
                if (null != pn)
                    pageContentSet.Add(new TextFragment(pn, honorScript, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
            }
        }
        foreach (ElementItem item in this)
        {
            sprẽ pageNormal = item.ᜇ() as sprẽ;
            if (null != pageNormal)
            {
                pageContentSet.Add(new TextFragment(pageNormal, honorScript, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                sprἉ pageImage = item.ᜇ() as sprἉ;
                if (null != pageImage)
                    pageContentSet.Add(pageImage);
            }
        }
        // One sort merges the three sources into a single order for SplitIntoLines.
        pageContentSet.Sort(FragmentComparer);
        return pageContentSet;
        #endregion
    }


    /// <summary>
    /// Items of the second and the first list.
    /// </summary>
    internal sprᤣ Flatten
    {
        get
        {
            // Only side-list items are returned, those of the second list first; the main content
            // is left out.
            sprᤣ backup = new sprᤣ();

            if (ᜅ)
            {
                foreach (ElementItem item in mmy)
                    backup.ᜄ(item);
            }

            if (mmw)
            {
                foreach (ElementItem item in mmx)
                    backup.ᜄ(item);
            }

            return backup;
        }
    }



    /// <summary>
    /// Text of the group.
    /// </summary>
    internal override string Text
    {
        get
        {
            #region FLOW_DOC_14_2_4
            string leafText;

            // With a side list in use, the main, second-list and first-list items are passed
            // together to sprẻ.ᜁ, their texts are joined and CRLF is appended; otherwise base.Text
            // is returned and no CRLF is added here.
            if (ᜅ | mmw)
            {
                ArrayList parentList = new ArrayList();
                for (int i = 0; i < ᜌ(); i++)
                    parentList.Add(base.ᜀ(i));
                if (ᜅ)
                {
                    for (int i = 0; i < mmy.ᜌ(); i++)
                        parentList.Add(mmy.ᜀ(i));
                }
                if (mmw)
                {
                    for (int i = 0; i < mmx.ᜌ(); i++)
                        parentList.Add(mmx.ᜀ(i));
                }
                sprẻ.ᜁ(parentList);
                StringBuilder pageContent = new StringBuilder();
                for (int i = 0; i < parentList.Count; i++)
                    pageContent.Append(((sprῙ)parentList[i]).Text);
                pageContent.Append("\r\n");
                leafText = pageContent.ToString();
            }
            else
                leafText = base.Text;

            return leafText;
            #endregion
        }
    }




    /// <summary>
    /// Dominant font style of the group.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get
        {
            // The computed style stays cached until a constructor or Append resets it;
            // FillFirstList and FillSecondList leave it as it is.
            if (ᜉ == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
                CalculateFontStyle();

            return ᜉ;
        }
    }



    /// <summary>
    /// Origin of the group.
    /// </summary>
    internal override PointF Origin
    {
        get
        {
            #region FLOW_DOC_14_2_6
            PointF point;
            // When ᜌ() is nonzero the main content gives the origin; otherwise the first item of
            // the second list, then of the first list; with neither, InvalidOperationException is
            // thrown.
            if (ᜌ() != 0)
                point = base.Origin;
            else if (ᜅ)
                point = mmy.ᜀ(0).Origin;
            else if (mmw)
                point = mmx.ᜀ(0).Origin;
            else
                throw new InvalidOperationException();
            return point;
            #endregion
        }
        set
        {
            #region FLOW_DOC_14_2_8
            // The target becomes an offset from the current base origin, applied to the main
            // content, both side lists and mmz, so the bounds move without a rebuild; for example,
            // origin (10,20) and value (15,18) give an offset of (5,-2).
            float left = value.X - base.Origin.X;
            float top = value.Y - base.Origin.Y;
            PointF point = new PointF(left, top);
            ᜁ(point);

            if (ᜅ)
                mmy.ᜁ(point);
            if (mmw)
                mmx.ᜁ(point);

            mmz.X += point.X;
            mmz.Y += point.Y;
            #endregion
        }
    }


    /// <summary>
    /// Whether the second list is in use.
    /// </summary>
    internal bool IsFlowStart
    {
        get
        {
            #region FLOW_DOC_14_2_9
            // This returns the flag that FillSecondList raises when mmy is filled.
            return ᜅ;
            #endregion
        }
    }


    /// <summary>
    /// Whether the first list is in use.
    /// </summary>
    internal bool IsFrozen
    {
        get
        {
            // This returns the flag that FillFirstList raises when mmx is filled.
            return mmw;
        }
    }
}
