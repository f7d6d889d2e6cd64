/// <summary>
/// Collects page elements into one run with two optional side groups: a superscript group
/// (childElements, flagged by isSuperscript) and a subscript group (tailElements, flagged by
/// isSubscript). The constructors and AddElement take in elements, flatten any nested TextElement
/// into the matching groups, and then recompute a cached rectangle that grows to cover the side
/// groups. Render, Text, GetElements and BreakIntoLines read the main items together with the side
/// groups, and BreakIntoLines turns them into sorted LineFragment and BoxSequence entries joined
/// into lines. FontStyle is computed only when requested and cached until the next successful add
/// resets it to Undefined. SetAnchor moves all three groups and the cached rectangle by one offset.
/// </summary>
internal class TextElement : LayoutGroup {
	/// <summary>
	/// Set by CollectIntoChildren and never cleared here; whenever it is true, childElements is
	/// non-null, so every read of childElements is guarded by this flag.
	/// </summary>
	private bool isSuperscript;
	private bool isSubscript;
	/// <summary>
	/// Created on the first CollectIntoTailElements call; stays null until then, which is why reads
	/// check isSubscript first.
	/// </summary>
	private LayoutGroup tailElements;
	/// <summary>
	/// Cached rectangle returned by Bounds(); only _updateBoundsFromContents and SetAnchor change
	/// it.
	/// </summary>
	private System.Drawing.RectangleF bounds;
	/// <summary>
	/// Share threshold (0.7) that a style's part of the main text length must exceed in
	/// _updateFontMetrics.
	/// </summary>
	private static float subscriptRatio;
	private LayoutGroup childElements;
	/// <summary>
	/// Style cache; the value Undefined means stale, and FontStyle() recomputes it on its next
	/// call.
	/// </summary>
	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;
	/// <summary>
	/// Assigned once in the static constructor and used to order the entries in _collectFragments.
	/// </summary>
	private static System.Collections.IComparer ElementComparer;

	#region Constructors

        /// <summary>
        /// Copies every item of the given group into this element, one by one.
        /// </summary>
        internal TextElement(LayoutGroup A_0)
        {
            for (int i = 0; i < A_0.GetTotalCount(); i++)
            {
                ((ElementGroup)this).AddElement(A_0.GetItem(i));
                // Runs after each item, so the bounds are current after every add; only the last
                // pass decides the final value.
                _updateBoundsFromContents();
            }
            // Leaves the style cache stale so that the first FontStyle() call computes it from the
            // copied items.
            fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        internal TextElement(PageElementList A_0)
        {
            foreach (IPageElement current in A_0)
            {
                ((ElementGroup)this).AddElement(current.ᜇ());
                current.ᜆ();
                _updateBoundsFromContents();
            }
            fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        internal TextElement(System.Collections.ArrayList A_0)
            : base(A_0)
        {
            // The base constructor has already filled the main items, so a single recompute covers
            // all of them.
            _updateBoundsFromContents();
            fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        internal TextElement(ContentGroup A_0)
            : base((spr⃚)A_0)
        {
            _updateBoundsFromContents();
            fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        /// <summary>
        /// Renders the main items through the base class, then each side group its flag marks as
        /// present; each render is followed by a DrawingHelper.ᜀ call with that group's bounds and
        /// its own DrawingHelper field.
        /// </summary>
        internal override void Render(RenderContext A_0)
        {
            base.Render(A_0);
            DrawingHelper.ᜀ(A_0, this.Bounds(), DrawingHelper.tam);
            // The flag guards tailElements, which is null until a subscript has been collected.
            if (this.isSubscript)
            {
                ((spr⃚)this.tailElements).Render(A_0);
                DrawingHelper.ᜀ(A_0, this.tailElements.Bounds(), DrawingHelper.ᜁ);
            }
            if (this.isSuperscript)
            {
                ((spr⃚)this.childElements).Render(A_0);
                DrawingHelper.ᜀ(A_0, this.childElements.Bounds(), DrawingHelper.ᜂ);
            }
        }

        /// <summary>
        /// Returns false and changes nothing for types it does not handle; on success it refreshes
        /// the bounds and clears the style cache.
        /// </summary>
        internal override bool AddElement(spr⃚ A_0)
        {
            bool added = true;
            // These two types are stored as they are. The TextElement test below must run before
            // the LayoutGroup test, because TextElement derives from LayoutGroup and would
            // otherwise lose its side groups.
            if (A_0 is ContentGroup || A_0 is BoxSequence)
            {
                base.AddElement(A_0);
            }
            else
            {
                // A nested TextElement is flattened: its main items join this main list, and its
                // subscript and superscript items go to this element's matching side groups.
                TextElement studio = A_0 as TextElement;
                if (studio != null)
                {
                    for (int i = 0; i < studio.GetTotalCount(); i++)
                    {
                        ((ElementGroup)this).AddElement(((LayoutGroup)studio).GetItem(i));
                    }
                    // Uses the source's flags, so a null side group on the source is never read.
                    if (studio.isSubscript)
                    {
                        for (int j = 0; j < studio.tailElements.GetTotalCount(); j++)
                        {
                            this.CollectIntoTailElements(studio.tailElements.GetItem(j));
                        }
                    }
                    if (studio.isSuperscript)
                    {
                        for (int k = 0; k < studio.childElements.GetTotalCount(); k++)
                        {
                            this.CollectIntoChildren(studio.childElements.GetItem(k));
                        }
                    }
                }
                else
                {
                    // A plain LayoutGroup or TextBlock adds the ᜇ() result of each of its
                    // elements, not the container itself.
                    LayoutGroup group = A_0 as LayoutGroup;
                    if (group != null)
                    {
                        foreach (IPageElement current in group)
                        {
                            ((ElementGroup)this).AddElement(current.ᜇ());
                        }
                    }
                    else
                    {
                        TextBlock block = A_0 as TextBlock;
                        if (block != null)
                        {
                            foreach (IPageElement current2 in block)
                            {
                                ((ElementGroup)this).AddElement(current2.ᜇ());
                            }
                        }
                        else
                        {
                            // The rejected element is not stored, and the bounds and style cache
                            // stay as they were.
                            added = false;
                        }
                    }
                }
            }
            // Only an accepted element changes the contents, so only then are the bounds
            // recomputed and the cached style dropped.
            if (added)
            {
                _updateBoundsFromContents();
                fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
            }
            return added;
        }

        /// <summary>
        /// Puts content into the superscript group. A ContentGroup is stored as it is. A
        /// TextElement gives up its main items and both of its side groups, all flattened into this
        /// superscript group.
        /// </summary>
        internal void CollectIntoChildren(spr⃚ A_0)
        {
            // The flag is set and the group created before the type check, so an argument that
            // then throws still leaves isSuperscript true and a group in place.
            this.isSuperscript = true;
            if (this.childElements == null)
            {
                this.childElements = new LayoutGroup();
            }
            if (A_0 is ContentGroup)
            {
                ((ElementGroup)this.childElements).AddElement(A_0);
            }
            else
            {
                if (!(A_0 is TextElement))
                {
                    // Any type other than ContentGroup or TextElement is refused here.
                    throw new System.InvalidOperationException("Reference type is not supported.");
                }
                TextElement studio = (TextElement)A_0;
                for (int num = 0; num < studio.GetTotalCount(); num++)
                {
                    ((ElementGroup)this.childElements).AddElement(((LayoutGroup)studio).GetItem(num));
                }
                // The source's subscript items also land in the superscript group; the source's
                // own split between its groups is not kept.
                if (studio.isSubscript)
                {
                    for (int num2 = 0; num2 < studio.tailElements.GetTotalCount(); num2++)
                    {
                        ((ElementGroup)this.childElements).AddElement(studio.tailElements.GetItem(num2));
                    }
                }
                if (studio.isSuperscript)
                {
                    for (int num3 = 0; num3 < studio.childElements.GetTotalCount(); num3++)
                    {
                        ((ElementGroup)this.childElements).AddElement(studio.childElements.GetItem(num3));
                    }
                }
            }
            // Recomputed so that Bounds() includes the new superscript items.
            _updateBoundsFromContents();
        }

        /// <summary>
        /// Mirrors CollectIntoChildren for the subscript group: same flag-first order, same
        /// flattening of a TextElement's three groups, and the same exception for other types.
        /// </summary>
        internal void CollectIntoTailElements(spr⃚ A_0)
        {
            this.isSubscript = true;
            if (this.tailElements == null)
            {
                this.tailElements = new LayoutGroup();
            }
            if (A_0 is ContentGroup)
            {
                ((ElementGroup)this.tailElements).AddElement(A_0);
            }
            else
            {
                if (!(A_0 is TextElement))
                {
                    throw new System.InvalidOperationException("Reference type is not supported.");
                }
                TextElement studio = (TextElement)A_0;
                for (int num = 0; num < studio.GetTotalCount(); num++)
                {
                    ((ElementGroup)this.tailElements).AddElement(((LayoutGroup)studio).GetItem(num));
                }
                if (studio.isSubscript)
                {
                    for (int num2 = 0; num2 < studio.tailElements.GetTotalCount(); num2++)
                    {
                        ((ElementGroup)this.tailElements).AddElement(studio.tailElements.GetItem(num2));
                    }
                }
                if (studio.isSuperscript)
                {
                    for (int num3 = 0; num3 < studio.childElements.GetTotalCount(); num3++)
                    {
                        ((ElementGroup)this.tailElements).AddElement(studio.childElements.GetItem(num3));
                    }
                }
            }
            // Recomputed so that Bounds() includes the new subscript items.
            _updateBoundsFromContents();
        }

        /// <summary>
        /// Starts from base.ResetState() and the rectangle from BoundsProvider.ᜌ(). Superscript
        /// items can only move the top up and widen left or right; subscript items can only move
        /// the bottom down and widen left or right. For example, X=10, Y=20, W=30, H=10 with a
        /// superscript top at 15 gives Y=15, H=15, and a subscript bottom at 35 then gives H=20.
        /// </summary>
        private void _updateBoundsFromContents()
        {
            base.ResetState();
            this.bounds = BoundsProvider.ᜌ();
            if (this.isSuperscript)
            {
                for (int i = 0; i < this.childElements.GetTotalCount(); i++)
                {
                    if (this.bounds.Top > this.childElements.GetItem(i).Bounds().Top)
                    {
                        // Height grows before Y moves, so the bottom edge stays put; in the other
                        // order the new Top would already match and nothing would be added.
                        this.bounds.Height += this.bounds.Top - this.childElements.GetItem(i).Bounds().Top;
                        this.bounds.Y = this.childElements.GetItem(i).Bounds().Y;
                    }
                    if (this.bounds.Left > this.childElements.GetItem(i).Bounds().Left)
                    {
                        // Width grows before X moves, so the right edge stays fixed while the left
                        // edge extends.
                        this.bounds.Width += this.bounds.Left - this.childElements.GetItem(i).Bounds().Left;
                        this.bounds.X = this.childElements.GetItem(i).Bounds().X;
                    }
                    if (this.bounds.Right < this.childElements.GetItem(i).Bounds().Right)
                    {
                        // Only the width grows here; X stays, so the left edge is kept.
                        this.bounds.Width += this.childElements.GetItem(i).Bounds().Right - this.bounds.Right;
                    }
                }
            }
            if (this.isSubscript)
            {
                for (int j = 0; j < this.tailElements.GetTotalCount(); j++)
                {
                    // The subscript loop never moves the top, just as the superscript loop above
                    // never moves the bottom.
                    if (this.bounds.Bottom < this.tailElements.GetItem(j).Bounds().Bottom)
                    {
                        this.bounds.Height += this.tailElements.GetItem(j).Bounds().Bottom - this.bounds.Bottom;
                    }
                    if (this.bounds.Left > this.tailElements.GetItem(j).Bounds().Left)
                    {
                        this.bounds.Width += this.bounds.Left - this.tailElements.GetItem(j).Bounds().Left;
                        this.bounds.X = this.tailElements.GetItem(j).Bounds().X;
                    }
                    if (this.bounds.Right < this.tailElements.GetItem(j).Bounds().Right)
                    {
                        this.bounds.Width += this.tailElements.GetItem(j).Bounds().Right - this.bounds.Right;
                    }
                }
            }
        }

	#endregion 

	#region Methods

        /// <summary>
        /// Counts, over the main items only, the text length carrying each of Regular, Bold and
        /// Italic, and divides each count by the total length. An item with two flags counts toward
        /// both shares. For example, 8 regular and 2 bold characters give 0.8 and 0.2, so only
        /// Regular is set; 6 and 4 give 0.6 and 0.4, so neither passes and the result is Mixed.
        /// </summary>
        private void _updateFontMetrics()
        {
            float[] array = new float[3];
            int num = 0;
            bool flag = false;
            int num2 = 0;
            while (num2 < this.GetTotalCount())
            {
                if ((base.GetItem(num2).FontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
                {
                    array[0] += (float)base.GetItem(num2).Text().Length;
                }
                if ((base.GetItem(num2).FontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
                {
                    array[1] += (float)base.GetItem(num2).Text().Length;
                }
                if ((base.GetItem(num2).FontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
                {
                    array[2] += (float)base.GetItem(num2).Text().Length;
                }
                num += base.GetItem(num2).Text().Length;
                num2++;
            }
            // Turns each character count into a fraction of the total main-text length.
            for (int j = 0; j < 3; j++)
            {
                array[j] /= (float)num;
            }
            flag = false;
            for (int j = 0; j < 3; j++)
            {
                // Styles that pass the threshold are ORed into the cached value, so more than one
                // can be set when items carry several flags.
                if (array[j] > subscriptRatio)
                {
                    switch (j)
                    {
                        case 0:
                            this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                            flag = true;
                            break;
                        case 1:
                            this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                            flag = true;
                            break;
                        case 2:
                            this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                            flag = true;
                            break;
                    }
                }
            }
            // Mixed is assigned rather than ORed, and replaces whatever the cache held.
            if (!flag)
            {
                this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Drawing.RectangleF Bounds()
        {
            // Returns the cached rectangle without recomputing it.
            return bounds;
        }

        /// <summary>
        /// Returns an empty list when HasVisibleElements() reports true. Otherwise it walks the
        /// sorted entries from _collectFragments, keeping the last fragment in current and the one
        /// before it in previous. Gap text from fragment.ᜀ is appended to a shared builder, and a
        /// fragment is emitted as a line when the next fragment's ᜀ(current) check fails. Each
        /// BoxSequence closes the pending fragment and is emitted as its own entry.
        /// </summary>
        internal System.Collections.ArrayList BreakIntoLines(bool A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode A_1, float A_2, float A_3)
        {
            System.Collections.ArrayList lines = new System.Collections.ArrayList();
            if (this.HasVisibleElements())
            {
                return lines;
            }
            System.Collections.ArrayList arrayList = this._collectFragments(A_0);
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(this.GetTotalCount());
            LineFragment current = null;
            LineFragment previous = null;
            int num = 0;
            float num2 = 0f;
            for (int i = 0; i < arrayList.Count; i++)
            {
                LineFragment fragment = arrayList[i] as LineFragment;
                if (fragment != null)
                {
                    // Only the first entry may receive leading text computed from A_2 and A_3,
                    // which is prepended to its own text; num2 is passed by ref through every gap
                    // call.
                    if (i == 0)
                    {
                        string leading = fragment.ᜀ(A_2, A_3, ref num2);
                        if (leading.Length > 0)
                        {
                            fragment.ᜀ(string.Concat(leading, fragment.ᜊ()));
                        }
                    }
                    if (current != null)
                    {
                        stringBuilder.Append(current.ᜊ());
                        // The gap is measured from current.ᜌ() plus the width of current.ᜋ(); num
                        // counts the gap characters added since the last emitted line.
                        string text = fragment.ᜀ(current.ᜌ() + current.ᜋ().Width, A_3, ref num2);
                        num += text.Length;
                        if (text.Length > 0)
                        {
                            stringBuilder.Append(text);
                        }
                        // While this check passes, text keeps building up so that a later emitted
                        // fragment carries the joined text; on failure the built text and the gap
                        // count are written into current, and the builder is reset.
                        if (!fragment.ᜀ((object)current))
                        {
                            current.ᜀ(stringBuilder.ToString());
                            current.ᜀ(current.ᜅ() + num);
                            stringBuilder.Length = 0;
                            num = 0;
                            if (current.ᜃ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                            {
                                current.ᜀ(fragment.ᜁ());
                            }
                            lines.Add(current);
                        }
                    }
                }
                else
                {
                    BoxSequence box = arrayList[i] as BoxSequence;
                    if (box != null)
                    {
                        if (current != null)
                        {
                            stringBuilder.Append(current.ᜊ());
                            // default(...) is the zero value of the RecognitionMode enum; only in
                            // that mode is the gap before a box filled with spaces.
                            if (A_1 == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
                            {
                                System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
                                // The gap from current's right edge to the box's right edge is
                                // divided by current.ᜆ(). A ratio above about 0.6 gives its floor
                                // in spaces, plus one more when the fraction left over is also
                                // above about 0.6. For example, 2.5 gives 2 spaces, 2.7 gives 3,
                                // and 0.5 gives none.
                                float num7 = box.Bounds().Right - current.ᜋ().Right;
                                float num8 = current.ᜆ();
                                double num9 = num7 / num8;
                                if (num9 > 0.6000000238418579)
                                {
                                    int num10 = (int)System.Math.Floor(num9);
                                    int num11 = (num9 - num10 > 0.6000000238418579) ? num10 + 1 : num10;
                                    for (int j = 0; j < num11; j++)
                                    {
                                        stringBuilder2.Append(' ');
                                    }
                                }
                                stringBuilder.Append(stringBuilder2.ToString());
                            }
                            current.ᜀ(stringBuilder.ToString());
                            current.ᜀ(current.ᜅ() + num);
                            if (current.ᜃ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                            {
                                current.ᜀ(fragment.ᜁ());
                            }
                            lines.Add(current);
                        }
                        // Both references are cleared, so the fragment after a box starts a new
                        // run with no predecessor.
                        previous = null;
                        current = null;
                        lines.Add(box);
                        stringBuilder.Length = 0;
                        num = 0;
                    }
                }
                // Moves the pending fragment into previous before current takes this entry, which
                // is null when the entry was a box.
                if (current != null)
                {
                    previous = current;
                }
                current = fragment;
            }
            // The trailing fragment is always emitted. When text has built up and a predecessor
            // exists, the built text, a gap from previous.ᜀ and the fragment's own text are
            // joined, and num is raised by one when the gap equals a fixed string.
            if (current != null)
            {
                if (stringBuilder.Length != 0 && previous != null)
                {
                    string text = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, A_3, ref num2);
                    if (text == LanvoDex.Actions.PdfNamedAction.b("", 11))
                    {
                        num++;
                    }
                    current.ᜀ(current.ᜅ() + num);
                    current.ᜀ(string.Concat(stringBuilder.ToString(), text, current.ᜊ()));
                }
                lines.Add(current);
            }
            return lines;
        }

        /// <summary>
        /// Wraps each ContentGroup from the superscript group, the subscript group and the main
        /// list as a LineFragment tagged Superscript, Subscript or Regular. BoxSequences are kept
        /// only from the main list, and any other element is skipped.
        /// </summary>
        private System.Collections.ArrayList _collectFragments(bool A_0)
        {
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            if (this.isSuperscript)
            {
                foreach (IPageElement current in this.childElements)
                {
                    ContentGroup ccd = current.ᜇ() as ContentGroup;
                    if (ccd != null)
                    {
                        arrayList.Add(new LineFragment(ccd, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                    }
                }
            }
            if (this.isSubscript)
            {
                foreach (IPageElement current2 in this.tailElements)
                {
                    ContentGroup ccd2 = current2.ᜇ() as ContentGroup;
                    if (ccd2 != null)
                    {
                        arrayList.Add(new LineFragment(ccd2, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                    }
                }
            }
            foreach (IPageElement current3 in this)
            {
                ContentGroup ccd3 = current3.ᜇ() as ContentGroup;
                if (ccd3 != null)
                {
                    arrayList.Add(new LineFragment(ccd3, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
                }
                else
                {
                    BoxSequence box = current3.ᜇ() as BoxSequence;
                    if (box != null)
                    {
                        arrayList.Add(box);
                    }
                }
            }
            // The output order comes from ElementComparer, not from the order of the loops above.
            // ArrayList.Sort is not stable, so entries the comparer treats as equal may come out
            // in any order.
            arrayList.Sort(TextElement.ElementComparer);
            return arrayList;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal PageElementList GetElements()
        {
            PageElementList bns = new PageElementList();
            if (this.isSubscript)
            {
                foreach (IPageElement current in this.tailElements)
                {
                    bns.Add(current);
                }
            }
            if (this.isSuperscript)
            {
                foreach (IPageElement current2 in this.childElements)
                {
                    bns.Add(current2);
                }
            }
            return bns;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override string Text()
        {
            string text;
            if (this.isSubscript || this.isSuperscript)
            {
                System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
                for (int i = 0; i < this.GetTotalCount(); i++)
                {
                    arrayList.Add(this.GetItem(i));
                }
                if (this.isSubscript)
                {
                    for (int j = 0; j < this.tailElements.GetTotalCount(); j++)
                    {
                        arrayList.Add(this.tailElements.GetItem(j));
                    }
                }
                if (this.isSuperscript)
                {
                    for (int l = 0; l < this.childElements.GetTotalCount(); l++)
                    {
                        arrayList.Add(this.childElements.GetItem(l));
                    }
                }
                SortHelper.SortByX(arrayList);
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                for (int m = 0; m < arrayList.Count; m++)
                {
                    stringBuilder.Append(((spr⃚)arrayList[m]).Text());
                }
                stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11));
                text = stringBuilder.ToString();
            }
            else
            {
                text = base.Text();
            }
            return text;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal System.Drawing.RectangleF State()
        {
            return base.State();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle()
        {
            if (this.fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
            {
                this._updateFontMetrics();
            }
            return this.fontStyle;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Drawing.PointF IsFinished()
        {
            System.Drawing.PointF location;
            if (this.GetTotalCount() != 0)
            {
                location = base.IsFinished();
            }
            else if (this.isSubscript)
            {
                location = this.tailElements.GetItem(0).IsFinished();
            }
            else if (this.isSuperscript)
            {
                location = this.childElements.GetItem(0).IsFinished();
            }
            else
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
            }
            return location;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override void SetAnchor(System.Drawing.PointF A_0)
        {
            // The offset is measured from base.IsFinished() before anything moves. For example,
            // target (50,40) and base point (20,10) give offset (30,30).
            System.Drawing.PointF offset = new System.Drawing.PointF(A_0.X - base.IsFinished().X, A_0.Y - base.IsFinished().Y);
            this.Translate(offset);
            if (this.isSubscript)
            {
                this.tailElements.Translate(offset);
            }
            if (this.isSuperscript)
            {
                this.childElements.Translate(offset);
            }
            // The cached rectangle is not recomputed by Translate, so it is shifted by hand by the
            // same offset to stay aligned with the moved items.
            this.bounds.X += offset.X;
            this.bounds.Y += offset.Y;
        }
 
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsSubscriptFlag()
        {
            return this.isSubscript;
        }
 
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsSuperscriptFlag()
        {
            return this.isSuperscript;
        }

        /// <summary>
        /// Sets the style threshold and the entry comparer once, before any instance can call
        /// _updateFontMetrics or _collectFragments.
        /// </summary>
        static TextElement()
        {
            subscriptRatio = 0.7f;
            ElementComparer = LineFragment.ᜀ();
        }

	#endregion 
}
