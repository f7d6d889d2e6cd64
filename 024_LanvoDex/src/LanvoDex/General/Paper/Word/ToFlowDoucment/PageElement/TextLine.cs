/*
 * Models one text line: its main layout items, two optional side lists of script runs, a cached
 * bounding rectangle and a font style that is computed only when asked for. The constructors and
 * Add copy items in, then UpdateBounds rebuilds the rectangle from the base bounds, widened to
 * cover the side lists. The constructors and a successful Add reset the style to Undefined, so
 * GetStyle recomputes it from character shares. The two Absorb methods fill the side lists and
 * flatten any TextLine they receive, and ToRecognitionModeList turns all items into sorted
 * ScriptRun and BlockElement entries, merging neighbouring matching runs into one text with
 * spacing taken from the gaps.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    class TextLine : ElementList
    {
        /// <summary>
        /// Used in ComputeFontStyle as the threshold that a style's share of characters must exceed
        /// to count as dominant, not as a size factor.
        /// </summary>
        private static readonly float scriptSizeRatio;
        /// <summary>
        /// Comparer from ScriptRun that sorts the mixed ScriptRun and BlockElement list built by
        /// the private ToRecognitionModeList.
        /// </summary>
        private static readonly IComparer runComparer;

        /// <summary>
        /// Set only by AbsorbSubscripts and guards every read of subscriptRuns, so it is true
        /// exactly when that list has been created.
        /// </summary>
        private bool hasSuperscript;
        /// <summary>
        /// Set only by AbsorbSuperscripts and guards every read of superscriptRuns; Draw, GetText,
        /// GetOffset and the rest rely on this pairing.
        /// </summary>
        private bool hasSubscript;
        /// <summary>
        /// Stays null until the first AbsorbSubscripts call creates it.
        /// </summary>
        private ElementList subscriptRuns;
        /// <summary>
        /// Stays null until the first AbsorbSuperscripts call creates it.
        /// </summary>
        private ElementList superscriptRuns;
        /// <summary>
        /// Cached union of the base bounds and the script lists, returned as is by GetBounds and
        /// shifted in place by SetLocation.
        /// </summary>
        private RectangleF bounds;
        /// <summary>
        /// Cached style; Undefined means GetStyle must run ComputeFontStyle before returning it.
        /// </summary>
        private FontStyle fontStyle;

        static TextLine()
        {
            scriptSizeRatio = 0.7f;
            runComparer = ScriptRun.CreateComparer();
        }

        /// <summary>
        /// Copies each node's element into the main list and marks the node used, so one node is
        /// not placed in two lines. Bounds are rebuilt after every add.
        /// </summary>
        internal TextLine(NodeList nodes)
        {
            foreach (ElementNode atomicElement in nodes)
            {
                ((IElementCollection)this).Add(atomicElement.GetElement());
                atomicElement.MarkUsed();
                UpdateBounds();
            }
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        /// <summary>
        /// Copies the items by index. A TextLine passed here gives only its main items; its script
        /// lists are not copied.
        /// </summary>
        internal TextLine(ElementList items)
        {
            for (int i = 0; i < items.GetCount(); ++i)
            {
                ((IElementCollection)this).Add(items.GetItem(i));
                this.UpdateBounds();
            }
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        /// <summary>
        /// The base class takes the items, so only the bounds and the style reset are needed here.
        /// </summary>
        internal TextLine(ArrayList elements)
            : base(elements)
        {
            this.UpdateBounds();
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        internal TextLine(LayoutSource source)
            : base(source)
        {
            this.UpdateBounds();
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        /// <summary>
        /// Draws the main items with an outline in the line colour, then each side list with its
        /// own outline. As the code stands, superscriptRuns is outlined in SubscriptColor and
        /// subscriptRuns in SuperscriptColor, following the flag pairing.
        /// </summary>
        internal override void Draw(PageWriter writer)
        {
            base.Draw(writer);
            ElementWriter.DrawBounds(writer, GetBounds(), ElementWriter.LineColor);
            if (hasSubscript)
            {
                superscriptRuns.Draw(writer);
                ElementWriter.DrawBounds(writer, superscriptRuns.GetBounds(), ElementWriter.SubscriptColor);
            }
            if (hasSuperscript)
            {
                subscriptRuns.Draw(writer);
                ElementWriter.DrawBounds(writer, subscriptRuns.GetBounds(), ElementWriter.SuperscriptColor);
            }
        }

        /// <summary>
        /// Merges an item into this line and returns false, with nothing changed, when its type is
        /// not supported. On success the bounds are rebuilt and the style cache is cleared.
        /// </summary>
        internal override bool Add(LayoutItem item)
        {
            bool combineSucceed = true;
            if (item is LayoutSource || item is BlockElement)
            {
                base.Add(item);
            }
            else
            {
                // TextLine is tested before ElementList because a TextLine is also an ElementList;
                // the ElementList branch would copy only the main items and drop the script lists.
                TextLine mergingLine = item as TextLine;
                if (mergingLine != null)
                {
                    for (int i = 0; i < mergingLine.GetCount(); ++i)
                    {
                        ((IElementCollection)this).Add(mergingLine.GetItem(i));
                    }
                    // Script runs of the merged line are fed one at a time through the matching
                    // Absorb method. Each entry must be a LayoutSource or a TextLine, or that
                    // method throws.
                    if (mergingLine.hasSubscript)
                    {
                        for (int i = 0; i < mergingLine.superscriptRuns.GetCount(); ++i)
                        {
                            AbsorbSuperscripts(mergingLine.superscriptRuns.GetItem(i));
                        }
                    }
                    if (mergingLine.hasSuperscript)
                    {
                        for (int i = 0; i < mergingLine.subscriptRuns.GetCount(); ++i)
                        {
                            AbsorbSubscripts(mergingLine.subscriptRuns.GetItem(i));
                        }
                    }
                }
                else
                {
                    ElementList list = item as ElementList;
                    if (list != null)
                    {
                        foreach (ElementNode atomicElement in list)
                        {
                            ((IElementCollection)this).Add(atomicElement.GetElement());
                        }
                    }
                    else
                    {
                        ParagraphLayout paragraph = item as ParagraphLayout;
                        if (paragraph != null)
                        {
                            foreach (ElementNode atomicElement in paragraph)
                            {
                                ((IElementCollection)this).Add(atomicElement.GetElement());
                            }
                        }
                        else
                        {
                            // An unsupported item type leaves the bounds and the cached style
                            // untouched.
                            combineSucceed = false;
                        }
                    }
                }
            }
            if (combineSucceed)
            {
                UpdateBounds();
                this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
            }
            return combineSucceed;
        }

        /// <summary>
        /// Adds an item to subscriptRuns, creating the list on first use, and raises
        /// hasSuperscript. A LayoutSource is stored directly. A TextLine is flattened, so its main
        /// items and both of its script lists all land in this single list and its own flags are
        /// lost. Any other type throws.
        /// </summary>
        internal void AbsorbSubscripts(LayoutItem item)
        {
            hasSuperscript = true;
            if (subscriptRuns == null)
            {
                subscriptRuns = new ElementList();
            }
            if (item is LayoutSource)
            {
                ((IElementCollection)subscriptRuns).Add(item);
            }
            else
            {
                if (!(item is TextLine))
                {
                    // The exception message comes from the string helper; its content is not
                    // visible here.
                    throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
                }
                TextLine line = (TextLine)item;
                for (int i = 0; i < line.GetCount(); ++i)
                {
                    ((IElementCollection)subscriptRuns).Add(line.GetItem(i));
                }
                if (line.hasSubscript)
                {
                    for (int i = 0; i < line.superscriptRuns.GetCount(); ++i)
                    {
                        ((IElementCollection)subscriptRuns).Add(line.superscriptRuns.GetItem(i));
                    }
                }
                if (line.hasSuperscript)
                {
                    for (int i = 0; i < line.subscriptRuns.GetCount(); ++i)
                    {
                        ((IElementCollection)subscriptRuns).Add(line.subscriptRuns.GetItem(i));
                    }
                }
            }
            UpdateBounds();
        }

        /// <summary>
        /// Mirrors AbsorbSubscripts for superscriptRuns and hasSubscript, including flattening a
        /// TextLine's main items and both script lists into one list.
        /// </summary>
        internal void AbsorbSuperscripts(LayoutItem item)
        {
            hasSubscript = true;
            if (superscriptRuns == null)
            {
                superscriptRuns = new ElementList();
            }
            if (item is LayoutSource)
            {
                ((IElementCollection)superscriptRuns).Add(item);
            }
            else
            {
                if (!(item is TextLine))
                {
                    throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 15));
                }
                TextLine line = (TextLine)item;
                for (int i = 0; i < line.GetCount(); ++i)
                {
                    ((IElementCollection)superscriptRuns).Add(line.GetItem(i));
                }
                if (line.hasSubscript)
                {
                    for (int i = 0; i < line.superscriptRuns.GetCount(); ++i)
                    {
                        ((IElementCollection)superscriptRuns).Add(line.superscriptRuns.GetItem(i));
                    }
                }
                if (line.hasSuperscript)
                {
                    for (int i = 0; i < line.subscriptRuns.GetCount(); ++i)
                    {
                        ((IElementCollection)superscriptRuns).Add(line.subscriptRuns.GetItem(i));
                    }
                }
            }
            UpdateBounds();
        }

        /// <summary>
        /// Starts from the recalculated base bounds and widens them. Entries in subscriptRuns can
        /// extend the top, left and right edges but never the bottom. Entries in superscriptRuns
        /// can extend the bottom, left and right but never the top. For example, base top 100 and
        /// height 20 with a run whose top is 92 gives Y 92 and height 28.
        /// </summary>
        private void UpdateBounds()
        {
            base.ReCalBounds();

            bounds = BaseBounds.ToRectangleF();

            if (hasSuperscript)
            {
                for (int atomIndex = 0; atomIndex < subscriptRuns.GetCount(); ++atomIndex)
                {
                    if (bounds.Top > subscriptRuns.GetItem(atomIndex).GetBounds().Top)
                    {
                        // Height grows by the amount the top moves up, so the bottom edge stays
                        // where it was.
                        bounds.Height = bounds.Height + (bounds.Top - subscriptRuns.GetItem(atomIndex).GetBounds().Top);
                        bounds.Y = subscriptRuns.GetItem(atomIndex).GetBounds().Y;
                    }

                    if (bounds.Left > subscriptRuns.GetItem(atomIndex).GetBounds().Left)
                    {
                        // Width grows before X moves left, which keeps the right edge fixed. Right
                        // is then re-read from the updated X and Width in the next check.
                        bounds.Width = bounds.Width + (bounds.Left - subscriptRuns.GetItem(atomIndex).GetBounds().Left);
                        bounds.X = subscriptRuns.GetItem(atomIndex).GetBounds().X;
                    }

                    if (bounds.Right < subscriptRuns.GetItem(atomIndex).GetBounds().Right)
                    {
                        bounds.Width = bounds.Width + (subscriptRuns.GetItem(atomIndex).GetBounds().Right - bounds.Right);
                    }
                }
            }

            if (hasSubscript)
            {
                for (int atomIndex = 0; atomIndex < superscriptRuns.GetCount(); ++atomIndex)
                {
                    if (bounds.Bottom < superscriptRuns.GetItem(atomIndex).GetBounds().Bottom)
                    {
                        bounds.Height = bounds.Height + (superscriptRuns.GetItem(atomIndex).GetBounds().Bottom - bounds.Bottom);
                    }

                    if (bounds.Left > superscriptRuns.GetItem(atomIndex).GetBounds().Left)
                    {
                        bounds.Width = bounds.Width + (bounds.Left - superscriptRuns.GetItem(atomIndex).GetBounds().Left);
                        bounds.X = superscriptRuns.GetItem(atomIndex).GetBounds().X;
                    }

                    if (bounds.Right < superscriptRuns.GetItem(atomIndex).GetBounds().Right)
                    {
                        bounds.Width = bounds.Width + (superscriptRuns.GetItem(atomIndex).GetBounds().Right - bounds.Right);
                    }
                }
            }
        }

        /// <summary>
        /// Sums text length per style flag over the main items only, divides each sum by the total,
        /// and ORs in every style whose share exceeds 0.7. With 10 characters of which 8 are bold
        /// and 2 regular, bold scores 0.8 and is set, regular scores 0.2 and is not. If no style
        /// passes, the result is Mixed.
        /// </summary>
        private void ComputeFontStyle()
        {
            float[] elementLengths = new float[3];
            // When the total is zero, float division gives 0/0 = NaN, every comparison with 0.7 is
            // false, and the style ends up Mixed.
            int totalLength = 0;
            for (int i = 0; i < GetCount(); ++i)
            {
                // Flags are tested independently, so one item with both Bold and Italic counts
                // toward both shares, and more than one style can be set.
                if ((base.GetItem(i).GetStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
                {
                    elementLengths[0] += base.GetItem(i).GetText().Length;
                }
                if ((base.GetItem(i).GetStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
                {
                    elementLengths[1] += base.GetItem(i).GetText().Length;
                }
                if ((base.GetItem(i).GetStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
                {
                    elementLengths[2] += base.GetItem(i).GetText().Length;
                }
                totalLength += base.GetItem(i).GetText().Length;
            }

            for (int i = 0; i < 3; ++i)
            {
                elementLengths[i] /= totalLength;
            }

            bool dominantStyleFound = false;
            for (int i = 0; i < 3; ++i)
            {
                if (!(elementLengths[i] > scriptSizeRatio))
                {
                    continue;
                }

                switch (i)
                {
                    case 0:
                        this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        dominantStyleFound = true;
                        break;
                    case 1:
                        this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        dominantStyleFound = true;
                        break;
                    case 2:
                        this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        dominantStyleFound = true;
                        break;
                    default:
                        break;
                }
            }

            if (!dominantStyleFound)
            {
                this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
            }
        }

        internal override RectangleF GetBounds()
        {
            return this.bounds;
        }

        /// <summary>
        /// Builds the output list from the sorted runs. Consecutive ScriptRuns that Match are
        /// merged: the group's text plus the inserted gap text is collected in the buffer and
        /// written onto the group's last run, and only that run is added. A BlockElement flushes
        /// the pending run and is added as is. Returns an empty list for an empty line.
        /// </summary>
        internal ArrayList ToRecognitionModeList(bool zone, RecognitionMode ocrMode, float lineLeft, float baseLine)
        {
            ArrayList newList = new ArrayList();

            if (IsEmpty())
            {
                return newList;
            }

            ArrayList runs = ToRecognitionModeList(zone);
            StringBuilder sbItemString = new StringBuilder(this.GetCount());
            ScriptRun currentRun = null;
            ScriptRun previousRun = null;
            int insertedLength = 0;
            float charWidth = 0f;

            for (int index = 0; index < runs.Count; ++index)
            {
                ScriptRun run = runs[index] as ScriptRun;
                if (run != null)
                {
                    if (index == 0)
                    {
                        // Only the first entry gets leading gap text, measured from lineLeft, so a
                        // line starting right of the margin keeps its indentation.
                        string leadingSpace = run.GetGapText(lineLeft, baseLine, ref charWidth);
                        if (leadingSpace.Length > 0)
                        {
                            run.SetText(string.Concat(leadingSpace, run.GetText()));
                        }
                    }

                    if (currentRun != null)
                    {
                        sbItemString.Append(currentRun.GetText());
                        // The gap is measured from the right end of the previous run to this run.
                        // Its length is counted in insertedLength so that padding can record how
                        // many characters were added.
                        string wordBreak = run.GetGapText(currentRun.GetX() + currentRun.GetSize().Width, baseLine, ref charWidth);
                        insertedLength += wordBreak.Length;
                        if (wordBreak.Length > 0)
                        {
                            sbItemString.Append(wordBreak);
                        }

                        // A non-matching run ends the group: the previous run takes the whole
                        // buffered text, and the buffer and counter restart for the new group.
                        if (!run.Matches(currentRun))
                        {
                            currentRun.SetText(sbItemString.ToString());
                            currentRun.SetPadding(currentRun.GetPadding() + insertedLength);
                            sbItemString.Length = 0;
                            insertedLength = 0;
                            // Runs that are not Regular take the baseline of the run that follows.
                            if (currentRun.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                            {
                                currentRun.SetBaseline(run.GetBaseline());
                            }
                            newList.Add(currentRun);
                        }
                    }
                }
                else
                {
                    BlockElement block = runs[index] as BlockElement;
                    if (block != null)
                    {
                        if (currentRun != null)
                        {
                            sbItemString.Append(currentRun.GetText());
                            if (ocrMode == RecognitionMode.Normal)
                            {
                                StringBuilder sbSpaceString = new StringBuilder();
                                // Converts the horizontal distance between the block's right edge
                                // and the run's right edge into a number of spaces. A count of 0.6
                                // or less adds nothing; above that, the fraction rounds up only
                                // when it is over 0.6. Distance 25 with space width 10 gives 2.5,
                                // so 2 spaces; 27 gives 2.7, so 3 spaces.
                                double spaceCount = (block.GetBounds().Right - currentRun.GetRectangle().Right) / currentRun.GetSpaceWidth();
                                if (spaceCount > 0.6000000238418579)
                                {
                                    int wholeSpaces = (int)Math.Floor(spaceCount);
                                    int count = spaceCount - wholeSpaces > 0.6000000238418579 ? wholeSpaces + 1 : wholeSpaces;
                                    for (int i = 0; i < count; ++i)
                                    {
                                        sbSpaceString.Append(' ');
                                    }
                                }
                                sbItemString.Append(sbSpaceString.ToString());
                            }
                            currentRun.SetText(sbItemString.ToString());
                            currentRun.SetPadding(currentRun.GetPadding() + insertedLength);
                            if (currentRun.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                            {
                                currentRun.SetBaseline(run.GetBaseline());
                            }
                            newList.Add(currentRun);
                        }

                        // Clearing both runs means the next ScriptRun starts a fresh group and
                        // gets no gap measured back across the block.
                        previousRun = null;
                        currentRun = null;
                        newList.Add(block);
                        sbItemString.Length = 0;
                        insertedLength = 0;
                    }
                }

                if (currentRun != null)
                {
                    previousRun = currentRun;
                }
                currentRun = run;
            }

            if (currentRun == null)
            {
                return newList;
            }

            // The last run still holds a group that was not flushed. It is prefixed with the
            // buffered text and a gap string, and padding gets one extra when the gap equals the
            // helper's string.
            if (sbItemString.Length != 0 && previousRun != null)
            {
                string wordBreak = previousRun.GetGapText(currentRun.GetX() + currentRun.GetSize().Width, baseLine, ref charWidth);
                if (wordBreak == LanvoDex.Actions.PdfNamedAction.b("", 13))
                {
                    ++insertedLength;
                }
                currentRun.SetPadding(currentRun.GetPadding() + insertedLength);
                currentRun.SetText(string.Concat(sbItemString.ToString(), wordBreak, currentRun.GetText()));
            }

            newList.Add(currentRun);

            return newList;
        }

        /// <summary>
        /// Wraps each LayoutSource as a ScriptRun tagged with its state: subscriptRuns entries as
        /// Superscript, superscriptRuns entries as Subscript, main items as Regular.
        /// Non-LayoutSource script entries are skipped. Main BlockElements pass through, and
        /// everything is sorted with runComparer.
        /// </summary>
        private ArrayList ToRecognitionModeList(bool zone)
        {
            ArrayList newList = new ArrayList();

            if (hasSuperscript)
            {
                foreach (ElementNode renderString in subscriptRuns)
                {
                    LayoutSource source = renderString.GetElement() as LayoutSource;
                    if (source == null)
                    {
                        continue;
                    }

                    newList.Add(new ScriptRun(source, zone, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }

            if (hasSubscript)
            {
                foreach (ElementNode renderString in superscriptRuns)
                {
                    LayoutSource source = renderString.GetElement() as LayoutSource;
                    if (source == null)
                    {
                        continue;
                    }

                    newList.Add(new ScriptRun(source, zone, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }

            foreach (ElementNode atomicElement in this)
            {
                LayoutSource textItemInfo = atomicElement.GetElement() as LayoutSource;
                if (textItemInfo != null)
                {
                    newList.Add(new ScriptRun(textItemInfo, zone, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
                }
                else
                {
                    BlockElement imageString = atomicElement.GetElement() as BlockElement;
                    if (imageString != null)
                    {
                        newList.Add(imageString);
                    }
                }
            }

            newList.Sort(runComparer);

            return newList;
        }

        /// <summary>
        /// Returns only the nodes of the two script lists, superscriptRuns first, in a new NodeList
        /// each call; main items are not included.
        /// </summary>
        internal NodeList EnumerateChildren()
        {
            NodeList words = new NodeList();

            if (hasSubscript)
            {
                foreach (ElementNode node in superscriptRuns)
                {
                    words.Add(node);
                }
            }

            if (hasSuperscript)
            {
                foreach (ElementNode node in subscriptRuns)
                {
                    words.Add(node);
                }
            }

            return words;
        }

        /// <summary>
        /// With any script list present, the main items and all script entries are sorted together
        /// with ElementSorter, their texts are joined, and a trailing space is added. Without
        /// script lists the base text is returned unchanged, with no trailing space.
        /// </summary>
        internal override string GetText()
        {
            string wordBreak;

            if (hasSubscript | hasSuperscript)
            {
                ArrayList words = new ArrayList();
                for (int i = 0; i < GetCount(); ++i)
                {
                    words.Add(base.GetItem(i));
                }
                if (hasSubscript)
                {
                    for (int i = 0; i < superscriptRuns.GetCount(); ++i)
                    {
                        words.Add(superscriptRuns.GetItem(i));
                    }
                }
                if (hasSuperscript)
                {
                    for (int i = 0; i < subscriptRuns.GetCount(); ++i)
                    {
                        words.Add(subscriptRuns.GetItem(i));
                    }
                }
                ElementSorter.Sort(words);

                StringBuilder precedingWords = new StringBuilder();

                for (int i = 0; i < words.Count; ++i)
                {
                    precedingWords.Append(((LayoutItem)words[i]).GetText());
                }

                precedingWords.Append(" ");
                wordBreak = precedingWords.ToString();
            }
            else
            {
                wordBreak = base.GetText();
            }

            return wordBreak;
        }

        /// <summary>
        /// The style is computed lazily. Repeated calls reuse the cached value until a constructor
        /// or a successful Add resets it to Undefined.
        /// </summary>
        internal override FontStyle GetStyle()
        {
            if (this.fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
            {
                this.ComputeFontStyle();
            }

            return this.fontStyle;
        }

        /// <summary>
        /// Prefers the main list's location, then the first entry of superscriptRuns, then of
        /// subscriptRuns, and throws when the line has no main items and no script list.
        /// </summary>
        internal override PointF GetOffset()
        {
            PointF origin;

            if (GetCount() != 0)
            {
                origin = base.GetLocation();
            }
            else if (hasSubscript)
            {
                origin = superscriptRuns.GetItem(0).GetLocation();
            }
            else if (hasSuperscript)
            {
                origin = subscriptRuns.GetItem(0).GetLocation();
            }
            else
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
            }

            return origin;
        }

        /// <summary>
        /// Moves everything by the difference between the target and the main list's current
        /// location. For example, a location of (10, 20) and a target of (15, 18) give a shift of
        /// (5, -2). The cached bounds are shifted by the same amount rather than rebuilt.
        /// </summary>
        internal override void SetLocation(PointF location)
        {
            PointF sPoint = new PointF(location.X - base.GetLocation().X, location.Y - base.GetLocation().Y);

            Translate(sPoint);

            if (hasSubscript)
            {
                this.superscriptRuns.Translate(sPoint);
            }

            if (hasSuperscript)
            {
                this.subscriptRuns.Translate(sPoint);
            }

            this.bounds.X += sPoint.X;
            this.bounds.Y += sPoint.Y;
        }

        /// <summary>
        /// True once AbsorbSuperscripts has run, which means superscriptRuns exists.
        /// </summary>
        internal bool HasSubscript()
        {
            return this.hasSubscript;
        }

        /// <summary>
        /// True once AbsorbSubscripts has run, which means subscriptRuns exists.
        /// </summary>
        internal bool HasSuperscript()
        {
            return this.hasSuperscript;
        }
    }
}
