/*
 * Groups page text elements into one block and keeps separate superscript and subscript lists, so
 * the whole block can be measured, drawn, styled and turned into text runs. Every path that
 * changes the block (the constructors, TryAddElement, AppendSuperscript and AppendSubscript)
 * rebuilds the cached bounds through UpdateBounds. The constructors and TryAddElement also mark
 * the cached style stale, and the Style getter then recomputes it from character shares. BuildRuns
 * takes a sorted mix of StyledRun objects and sprἕ elements from GetOrderedItems and walks it,
 * joining text into runs and inserting gap strings or padding spaces between them. Location moves
 * the main items and both script lists by one offset and shifts the cached bounds to match.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;


/// <summary>
/// Main items are added through ((spr᭲)this).ᜀ and read back with this.ᜀ(i), while subscripts and
/// superscripts go into separate sprḼ fields.
/// </summary>
internal class TextBlock : sprḼ
{
    /// <summary>
    /// A style counts as dominant only when its share of characters is strictly greater than this
    /// value, so 7 of 10 characters (0.7) does not qualify and 8 of 10 does.
    /// </summary>
    private static readonly float DominantShare = 0.7f;
    /// <summary>
    /// Orders the mixed list built by GetOrderedItems before BuildRuns walks it.
    /// </summary>
    private static readonly IComparer RunComparer = StyledRun.ᜀ();

    /// <summary>
    /// Each flag becomes true on the first matching Append call and is never cleared in this class.
    /// Whenever a flag is true, its list has already been created, so code guarded by the flag can
    /// use the list without a null check.
    /// </summary>
    private bool hasSuperscript;
    private bool hasSubscript;
    private sprḼ superscripts;
    private sprḼ subscripts;
    /// <summary>
    /// Cached outer rectangle that covers the main items plus any subscripts and superscripts.
    /// UpdateBounds rebuilds it, and the Location setter shifts it in place.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Lazy cache for Style, where Undefined marks it stale so that the next read runs
    /// ComputeStyle.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

    // Methods
    internal TextBlock(sprḼ group)
    {
        // Adds the group's items one at a time and rebuilds the bounds after each one, so the
        // bounds always reflect the items added so far.
        for (int i = 0; i < group.ᜌ(); i++)
        {
            ((spr᭲)this).ᜀ(group.ᜀ(i));
            this.UpdateBounds();
        }
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextBlock(sprᤤ nodes)
    {
        foreach (ElementNode node in nodes)
        {
            ((spr᭲)this).ᜀ(node.ᜇ());
            node.ᜆ();
            this.UpdateBounds();
        }
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextBlock(ArrayList elements)
        : base(elements)
    {
        // The base constructor receives the elements, the bounds are built once afterwards, and
        // the style is left stale so it is computed lazily.
        this.UpdateBounds();
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextBlock(sprễ element)
        : base(element)
    {
        this.UpdateBounds();
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal override void Render(ContentBlock target)
    {
        // Draws the main content through the base class first and then calls spr᪰.ᜀ with this
        // block's bounds. It repeats this for each script list that exists, using that list's own
        // bounds and marker value.
        base.Render(target);
        spr᪰.ᜀ(target, this.Bounds, spr᪰.mes);
        if (this.hasSubscript)
        {
            ((sprῪ)this.subscripts).Render(target);
            spr᪰.ᜀ(target, this.subscripts.Bounds, spr᪰.ᜁ);
        }
        if (this.hasSuperscript)
        {
            ((sprῪ)this.superscripts).Render(target);
            spr᪰.ᜀ(target, this.superscripts.Bounds, spr᪰.ᜂ);
        }
    }

    internal override bool TryAddElement(sprῪ element)
    {
        bool flag = true;
        // Both of these element kinds go straight to the base class. The base result is not read,
        // so this path always reports success.
        if (element is sprễ || element is sprἕ)
        {
            base.TryAddElement(element);
        }
        else
        {
            // The TextBlock test must come before the sprḼ test. A TextBlock is itself a sprḼ, and
            // the group path would copy only its main items and drop its subscripts and
            // superscripts.
            TextBlock block = element as TextBlock;
            if (block != null)
            {
                int i = 0;
                while (i < block.ᜌ())
                {
                    ((spr᭲)this).ᜀ(block.ᜀ(i));
                    i++;
                }
                // The other block's script items are routed through AppendSubscript and
                // AppendSuperscript, so they stay script items here and set the matching flags.
                if (block.hasSubscript)
                {
                    i = 0;
                    while (i < block.subscripts.ᜌ())
                    {
                        this.AppendSubscript(block.subscripts.ᜀ(i));
                        i++;
                    }
                }
                if (block.hasSuperscript)
                {
                    i = 0;
                    while (i < block.superscripts.ᜌ())
                    {
                        this.AppendSuperscript(block.superscripts.ᜀ(i));
                        i++;
                    }
                }
            }
            else
            {
                // Plain groups and sprḄ lists add each node's ᜇ() value as a main item, and nested
                // script lists are not looked for.
                sprḼ group = element as sprḼ;
                if (group != null)
                {
                    foreach (ElementNode node in group)
                    {
                        ((spr᭲)this).ᜀ(node.ᜇ());
                    }
                }
                else
                {
                    sprḄ list = element as sprḄ;
                    if (list != null)
                    {
                        foreach (ElementNode node in list)
                        {
                            ((spr᭲)this).ᜀ(node.ᜇ());
                        }
                    }
                    else
                    {
                        // For an unsupported element type, nothing is added and the bounds and
                        // style are left untouched.
                        flag = false;
                    }
                }
            }
        }
        if (flag)
        {
            // Any successful add invalidates both caches: the bounds are rebuilt now, and the
            // style is recomputed on the next Style read.
            this.UpdateBounds();
            this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return flag;
    }

    internal void AppendSuperscript(sprῪ element)
    {
        // The flag and the list are set before the type check. An element that throws therefore
        // still leaves hasSuperscript true, possibly with an empty list.
        this.hasSuperscript = true;
        if (this.superscripts == null)
        {
            this.superscripts = new sprḼ();
        }
        if (element is sprễ)
        {
            ((spr᭲)this.superscripts).ᜀ(element);
        }
        else
        {
            TextBlock block = element as TextBlock;
            if (block == null)
            {
                throw new InvalidOperationException();
            }
            // Everything in a nested TextBlock, including its own subscripts, is flattened into
            // this superscript list, so the nested script level is lost.
            for (int i = 0; i < block.ᜌ(); i++)
            {
                ((spr᭲)this.superscripts).ᜀ(block.ᜀ(i));
            }
            if (block.hasSubscript)
            {
                for (int i = 0; i < block.subscripts.ᜌ(); i++)
                {
                    ((spr᭲)this.superscripts).ᜀ(block.subscripts.ᜀ(i));
                }
            }
            if (block.hasSuperscript)
            {
                for (int i = 0; i < block.superscripts.ᜌ(); i++)
                {
                    ((spr᭲)this.superscripts).ᜀ(block.superscripts.ᜀ(i));
                }
            }
        }
        this.UpdateBounds();
    }

    internal void AppendSubscript(sprῪ element)
    {
        // Works like AppendSuperscript: a nested block's main, subscript and superscript items all
        // go into this subscript list. An element that is neither sprễ nor TextBlock throws after
        // the flag has already been set.
        this.hasSubscript = true;
        if (this.subscripts == null)
        {
            this.subscripts = new sprḼ();
        }
        if (element is sprễ)
        {
            ((spr᭲)this.subscripts).ᜀ(element);
        }
        else
        {
            TextBlock block = element as TextBlock;
            if (block == null)
            {
                throw new InvalidOperationException();
            }
            for (int i = 0; i < block.ᜌ(); i++)
            {
                ((spr᭲)this.subscripts).ᜀ(block.ᜀ(i));
            }
            if (block.hasSubscript)
            {
                for (int i = 0; i < block.subscripts.ᜌ(); i++)
                {
                    ((spr᭲)this.subscripts).ᜀ(block.subscripts.ᜀ(i));
                }
            }
            if (block.hasSuperscript)
            {
                for (int i = 0; i < block.superscripts.ᜌ(); i++)
                {
                    ((spr᭲)this.subscripts).ᜀ(block.superscripts.ᜀ(i));
                }
            }
        }
        this.UpdateBounds();
    }

    private void UpdateBounds()
    {
        // The base call runs first. The bounds are then reset from RectangleFactory.ᜌ() and only
        // widened outward by each script item.
        base.__n6235e2d6b703075f237d6e78();
        this.bounds = RectangleFactory.ᜌ();
        if (this.hasSuperscript)
        {
            // Superscripts can raise the top edge and widen left or right, but they never lower
            // the bottom. For example, bounds with Y 10 and Height 20 plus a superscript with Top
            // 6 give Height 24 and Y 6, keeping Bottom at 30.
            for (int i = 0; i < this.superscripts.ᜌ(); i++)
            {
                if (this.bounds.Top > this.superscripts.ᜀ(i).Bounds.Top)
                {
                    this.bounds.Height += this.bounds.Top - this.superscripts.ᜀ(i).Bounds.Top;
                    this.bounds.Y = this.superscripts.ᜀ(i).Bounds.Y;
                }
                // Moving the left edge out grows Width by the same amount, so the right edge stays
                // where it was.
                if (this.bounds.Left > this.superscripts.ᜀ(i).Bounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - this.superscripts.ᜀ(i).Bounds.Left;
                    this.bounds.X = this.superscripts.ᜀ(i).Bounds.X;
                }
                if (this.bounds.Right < this.superscripts.ᜀ(i).Bounds.Right)
                {
                    this.bounds.Width += this.superscripts.ᜀ(i).Bounds.Right - this.bounds.Right;
                }
            }
        }
        if (this.hasSubscript)
        {
            // Subscripts can only push the bottom down or widen sideways, and they leave the top
            // to the main items and superscripts. For example, Bottom 30 plus a subscript with
            // Bottom 34 adds 4 to Height.
            for (int i = 0; i < this.subscripts.ᜌ(); i++)
            {
                if (this.bounds.Bottom < this.subscripts.ᜀ(i).Bounds.Bottom)
                {
                    this.bounds.Height += this.subscripts.ᜀ(i).Bounds.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > this.subscripts.ᜀ(i).Bounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - this.subscripts.ᜀ(i).Bounds.Left;
                    this.bounds.X = this.subscripts.ᜀ(i).Bounds.X;
                }
                if (this.bounds.Right < this.subscripts.ᜀ(i).Bounds.Right)
                {
                    this.bounds.Width += this.subscripts.ᜀ(i).Bounds.Right - this.bounds.Right;
                }
            }
        }
    }

    private void ComputeStyle()
    {
        // Slots 0, 1 and 2 add up character counts for Regular, Bold and Italic. A run with
        // several flags counts in each matching slot, so the shares need not sum to 1.
        float[] array = new float[3];
        int num = 0;
        for (int i = 0; i < this.ᜌ(); i++)
        {
            if ((this.ᜀ(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                array[0] += (float)this.ᜀ(i).Text.Length;
            }
            if ((this.ᜀ(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                array[1] += (float)this.ᜀ(i).Text.Length;
            }
            if ((this.ᜀ(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                array[2] += (float)this.ᜀ(i).Text.Length;
            }
            // num is the total character count across the main items only; subscripts and
            // superscripts are not included.
            num += this.ᜀ(i).Text.Length;
        }
        int num3 = 0;
        while (num3 < 3)
        {
            // If there are no main items or every text is empty, num is 0 and each share becomes
            // 0/0, which is NaN. No comparison below then succeeds, and the style ends up Mixed.
            array[num3] /= (float)num;
            num3++;
        }
        bool flag = false;
        for (int num4 = 0; num4 < 3; num4++)
        {
            // Each style over the threshold is OR-ed in, so two styles can be dominant together.
            // For example, if 8 of 10 characters are both Bold and Italic, both flags are added.
            if (array[num4] > DominantShare)
            {
                switch (num4)
                {
                    case 0:
                        this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        flag = true;
                        break;
                    case 1:
                        this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        flag = true;
                        break;
                    case 2:
                        this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        // No style exceeded the threshold, so Mixed replaces whatever style holds.
        if (!flag)
        {
            this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
    }

    internal ArrayList BuildRuns(bool runFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float position, float spacing)
    {
        ArrayList arrayList = new ArrayList();
        // If this.ᜠ() is true, an empty list is returned without building any runs.
        if (this.ᜠ())
        {
            return arrayList;
        }
        // items mixes StyledRun objects, one per text element and tagged with its script level,
        // with sprἕ elements, and it is already sorted.
        ArrayList items = this.GetOrderedItems(runFlag);
        StringBuilder stringBuilder = new StringBuilder(this.ᜌ());
        StyledRun current = null;
        StyledRun previous = null;
        // num counts the gap characters inserted since the last flush and is added to current.ᜈ()
        // when a run is closed. num2 is passed by ref to every gap call, so all those calls update
        // the same variable during the walk.
        int num = 0;
        float num2 = 0f;
        for (int i = 0; i < items.Count; i++)
        {
            StyledRun run = items[i] as StyledRun;
            if (run == null)
            {
                sprἕ element = items[i] as sprἕ;
                if (element != null)
                {
                    // A sprἕ element ends any pending run. The builder text plus current.ᜃ()
                    // becomes that run's text and the run is emitted, then the element itself is
                    // emitted and all accumulators are cleared.
                    if (current != null)
                    {
                        stringBuilder.Append(current.ᜃ());
                        if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Space)
                        {
                            StringBuilder spaces = new StringBuilder();
                            // The padding is measured from the pending run's ᜉ().Right to the
                            // element's right edge and divided by current.ᜆ().
                            float num3 = element.Bounds.Right - current.ᜉ().Right;
                            double num4 = (double)(num3 / current.ᜆ());
                            // 0.6000000238418579 is 0.6f widened to double. A ratio up to that
                            // value adds no spaces; otherwise the floor is taken and raised by one
                            // when the fraction exceeds it. For example, 2.7 gives 3 spaces and
                            // 2.5 gives 2.
                            if (num4 > 0.6000000238418579)
                            {
                                int whole = (int)Math.Floor(num4);
                                int count = (num4 - whole > 0.6000000238418579) ? (whole + 1) : whole;
                                int num5 = 0;
                                while (num5 < count)
                                {
                                    spaces.Append(' ');
                                    num5++;
                                }
                            }
                            stringBuilder.Append(spaces.ToString());
                        }
                        current.ᜀ(stringBuilder.ToString());
                        current.ᜀ(current.ᜈ() + num);
                        if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(run.ᜁ());
                        }
                        arrayList.Add(current);
                    }
                    // Clearing previous means the tail step after the loop will not use a run from
                    // before this element.
                    previous = null;
                    current = null;
                    arrayList.Add(element);
                    stringBuilder.Length = 0;
                    num = 0;
                }
            }
            else
            {
                // A leading string built from position and spacing is prefixed only when the very
                // first sorted item is a run.
                if (i == 0)
                {
                    string lead = run.ᜀ(position, spacing, ref num2);
                    if (lead.Length > 0)
                    {
                        run.ᜀ(string.Concat(lead, run.ᜃ()));
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.ᜃ());
                    // The gap before this run comes from run.ᜀ, starting at current.ᜌ() +
                    // current.ᜄ().Width. It is added to the builder even when the two runs are
                    // then split.
                    string gap = run.ᜀ(current.ᜌ() + current.ᜄ().Width, spacing, ref num2);
                    num += gap.Length;
                    if (gap.Length > 0)
                    {
                        stringBuilder.Append(gap);
                    }
                    // When run.ᜀ(current) is false, the pending run is closed with the builder's
                    // text and emitted. When it is true, the text stays in the builder and is
                    // carried forward into the next run.
                    if (!run.ᜀ((object)current))
                    {
                        current.ᜀ(stringBuilder.ToString());
                        current.ᜀ(current.ᜈ() + num);
                        stringBuilder.Length = 0;
                        num = 0;
                        if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(run.ᜁ());
                        }
                        arrayList.Add(current);
                    }
                }
            }
            // previous holds the run that was pending before this item and is used only for the
            // final tail.
            if (current != null)
            {
                previous = current;
            }
            current = run;
        }
        // After the loop, the last pending run is emitted. If text was carried into it, that text
        // and a tail gap are placed before its own text, and an empty tail adds one to num.
        if (current != null)
        {
            if (stringBuilder.Length != 0 && previous != null)
            {
                string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spacing, ref num2);
                if (tail == "")
                {
                    num++;
                }
                current.ᜀ(current.ᜈ() + num);
                current.ᜀ(string.Concat(stringBuilder.ToString(), tail, current.ᜃ()));
            }
            arrayList.Add(current);
        }
        return arrayList;
    }

    private ArrayList GetOrderedItems(bool runFlag)
    {
        // Superscripts are added first, then subscripts, then main items, but the sort decides the
        // final order. ArrayList.Sort is not stable, so items that compare equal may not keep this
        // insertion order.
        ArrayList arrayList = new ArrayList();
        if (this.hasSuperscript)
        {
            foreach (ElementNode node in this.superscripts)
            {
                sprễ textElement = node.ᜇ() as sprễ;
                if (textElement != null)
                {
                    arrayList.Add(new StyledRun(textElement, runFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasSubscript)
        {
            foreach (ElementNode node in this.subscripts)
            {
                sprễ textElement = node.ᜇ() as sprễ;
                if (textElement != null)
                {
                    arrayList.Add(new StyledRun(textElement, runFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        // Main items that are neither sprễ nor sprἕ are left out, so they never reach BuildRuns.
        foreach (ElementNode node in this)
        {
            sprễ textElement = node.ᜇ() as sprễ;
            if (textElement != null)
            {
                arrayList.Add(new StyledRun(textElement, runFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                sprἕ other = node.ᜇ() as sprἕ;
                if (other != null)
                {
                    arrayList.Add(other);
                }
            }
        }
        arrayList.Sort(RunComparer);
        return arrayList;
    }

    internal sprᤤ FlattenNodes
    {
        get
        {
            // Holds only subscript nodes followed by superscript nodes; the main items are not
            // included.
            sprᤤ nodes = new sprᤤ();
            if (this.hasSubscript)
            {
                foreach (ElementNode node in this.subscripts)
                {
                    nodes.ᜄ(node);
                }
            }
            if (this.hasSuperscript)
            {
                foreach (ElementNode node in this.superscripts)
                {
                    nodes.ᜄ(node);
                }
            }
            return nodes;
        }
    }

    internal override string Text
    {
        get
        {
            string result;
            // Without scripts, the base text is returned unchanged. With scripts, the main,
            // subscript and superscript items are gathered into one list and passed to sprể.ᜁ, and
            // their Text values are then joined in list order.
            if (this.hasSubscript | this.hasSuperscript)
            {
                ArrayList arrayList = new ArrayList();
                for (int i = 0; i < this.ᜌ(); i++)
                {
                    arrayList.Add(this.ᜀ(i));
                }
                if (this.hasSubscript)
                {
                    for (int i = 0; i < this.subscripts.ᜌ(); i++)
                    {
                        arrayList.Add(this.subscripts.ᜀ(i));
                    }
                }
                if (this.hasSuperscript)
                {
                    for (int i = 0; i < this.superscripts.ᜌ(); i++)
                    {
                        arrayList.Add(this.superscripts.ᜀ(i));
                    }
                }
                sprể.ᜁ(arrayList);
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < arrayList.Count; i++)
                {
                    stringBuilder.Append(((sprῪ)arrayList[i]).Text);
                }
                stringBuilder.Append("");
                result = stringBuilder.ToString();
            }
            else
            {
                result = base.Text;
            }
            return result;
        }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get
        {
            // The style is recomputed only while it is stale. The constructors and successful
            // TryAddElement calls reset it to Undefined, but AppendSuperscript and AppendSubscript
            // do not.
            if (this.style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
            {
                this.ComputeStyle();
            }
            return this.style;
        }
    }

    internal override PointF Location
    {
        get
        {
            // With no main items, the location falls back to the first subscript and then the
            // first superscript. A block with none of them throws InvalidOperationException.
            if (this.ᜌ() != 0)
            {
                return base.Location;
            }
            if (this.hasSubscript)
            {
                return this.subscripts.ᜀ(0).Location;
            }
            if (this.hasSuperscript)
            {
                return this.superscripts.ᜀ(0).Location;
            }
            throw new InvalidOperationException();
        }
        set
        {
            // The setter moves everything by an offset from base.Location rather than placing each
            // item. For example, base location (10, 20) and value (15, 18) give an offset of (5,
            // -2), which is applied to the main items, both script lists and the cached bounds.
            PointF point = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            this.ᜁ(point);
            if (this.hasSubscript)
            {
                this.subscripts.ᜁ(point);
            }
            if (this.hasSuperscript)
            {
                this.superscripts.ᜁ(point);
            }
            // The cached bounds are shifted by the same offset instead of being rebuilt by
            // UpdateBounds.
            this.bounds.X = this.bounds.X + point.X;
            this.bounds.Y = this.bounds.Y + point.Y;
        }
    }

    internal bool HasSubscript
    {
        get
        {
            return this.hasSubscript;
        }
    }

    internal bool HasSuperscript
    {
        get
        {
            return this.hasSuperscript;
        }
    }
}
