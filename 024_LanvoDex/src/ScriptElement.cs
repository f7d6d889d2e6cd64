/*
 * Holds a main group of page elements plus two optional side groups: items in one widen the cached
 * bounds upward and items in the other widen them downward, and their runs are tagged Superscript
 * or Subscript when split. Constructors and TryMerge fill the main group, AppendSuperscript and
 * AppendSubscript fill the side groups, and each of these ends by rebuilding the cached rectangle
 * through UpdateBounds. Style is derived from character shares of the main children and cached
 * until a merge resets it to Undefined. SplitIntoRuns flattens all three groups through
 * CollectRuns into one sorted list and joins neighbouring runs into combined strings with gap text
 * between them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;

internal class ScriptElement : ElementGroup
{
    /// <summary>
    /// Share of the main children's characters that must carry a style flag before Style reports
    /// that flag; set to 0.7 in the static constructor.
    /// </summary>
    private static readonly float StyleShareThreshold;
    /// <summary>
    /// Ordering applied by CollectRuns to the mixed list of StyledRun and ḟ items before
    /// SplitIntoRuns walks it in that order.
    /// </summary>
    private static readonly IComparer RunComparer;

    /// <summary>
    /// The side groups stay null until the first append into them, and every read of a side group
    /// in this class is guarded by its flag.
    /// </summary>
    private ElementGroup superscriptGroup;
    private ElementGroup subscriptGroup;
    /// <summary>
    /// Each flag turns true at the start of its append method, before the group is created or the
    /// element is checked, and nothing in this class clears it.
    /// </summary>
    private bool hasSuperscript;
    private bool hasSubscript;
    /// <summary>
    /// Union of the main group's area and every side-group item's bounds; rebuilt by UpdateBounds
    /// and shifted in place by the Location setter.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined marks the cache as stale; Style calls ComputeStyle only in that state, and every
    /// constructor and each successful merge set it back to Undefined.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;

    /// <summary>
    /// Adds the group's items one by one and rebuilds the bounds after each add, so a group of n
    /// items triggers n bounds passes.
    /// </summary>
    internal ScriptElement(ElementGroup group)
    {
        int num = 0;
        while (true)
        {
            if (num >= group.ᜌ())
            {
                break;
            }
            ((IElementContainer)this).ᜀ(group.ᜀ(num));
            this.UpdateBounds();
            num++;
        }
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// For each item, adds the value of item.ᜇ() to this group, then calls item.ᜆ() on the source
    /// item, then rebuilds the bounds.
    /// </summary>
    internal ScriptElement(FlowItemList items)
    {
        foreach (IFlowItem item in items)
        {
            ((IElementContainer)this).ᜀ(item.ᜇ());
            item.ᜆ();
            this.UpdateBounds();
        }
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the list; no side groups exist yet, so UpdateBounds here covers
    /// only the main group.
    /// </summary>
    internal ScriptElement(ArrayList elements)
        : base(elements)
    {
        this.UpdateBounds();
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal ScriptElement(TextRun run)
        : base((ỗ)run)
    {
        this.UpdateBounds();
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Renders the main group first, then the subscript group, then the superscript group, each
    /// followed by a call to ElementDrawer.ᜀ with that part's bounds and a different ElementDrawer
    /// member.
    /// </summary>
    internal override void Render(RenderCanvas canvas)
    {
        base.Render(canvas);
        ElementDrawer.ᜀ(canvas, this.Bounds, ElementDrawer.lfv);
        if (this.hasSubscript)
        {
            this.subscriptGroup.Render(canvas);
            ElementDrawer.ᜀ(canvas, this.subscriptGroup.Bounds, ElementDrawer.ᜁ);
        }
        if (this.hasSuperscript)
        {
            this.superscriptGroup.Render(canvas);
            ElementDrawer.ᜀ(canvas, this.superscriptGroup.Bounds, ElementDrawer.ᜂ);
        }
    }

    /// <summary>
    /// Returns true when the element's content was absorbed and false, with nothing changed, when
    /// its type is not handled; on success the bounds are rebuilt and the style cache cleared.
    /// </summary>
    internal override bool TryMerge(ỗ element)
    {
        bool merged = true;
        if (element is TextRun || element is ḟ)
        {
            // The base call's return value is not consulted, so this branch always reports true.
            base.TryMerge(element);
        }
        else
        {
            // Main children are copied straight into this group, while side items go through
            // AppendSubscript and AppendSuperscript so that the flags and groups here are set up
            // as well.
            ScriptElement script = element as ScriptElement;
            if (script != null)
            {
                for (int index = 0; index < script.ᜌ(); index++)
                {
                    ((IElementContainer)this).ᜀ(script.ᜀ(index));
                }
                if (script.hasSubscript)
                {
                    for (int index = 0; index < script.subscriptGroup.ᜌ(); index++)
                    {
                        this.AppendSubscript(script.subscriptGroup.ᜀ(index));
                    }
                }
                if (script.hasSuperscript)
                {
                    for (int index = 0; index < script.superscriptGroup.ᜌ(); index++)
                    {
                        this.AppendSuperscript(script.superscriptGroup.ᜀ(index));
                    }
                }
            }
            else
            {
                // Plain groups and item sequences are both flattened by adding item.ᜇ() for each
                // enumerated item; both land in the main group only.
                ElementGroup group = element as ElementGroup;
                if (group != null)
                {
                    foreach (IFlowItem item in group)
                    {
                        ((IElementContainer)this).ᜀ(item.ᜇ());
                    }
                }
                else
                {
                    ItemSequence sequence = element as ItemSequence;
                    if (sequence == null)
                    {
                        // Any other element type is refused, and the final block then skips the
                        // bounds rebuild and cache reset.
                        merged = false;
                    }
                    else
                    {
                        foreach (IFlowItem item in sequence)
                        {
                            ((IElementContainer)this).ᜀ(item.ᜇ());
                        }
                    }
                }
            }
        }
        if (merged)
        {
            this.UpdateBounds();
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return merged;
    }

    /// <summary>
    /// Accepts a TextRun, which is added directly, or a ScriptElement, which is flattened; the
    /// bounds are rebuilt afterwards, but the style cache is left as it is because ComputeStyle
    /// reads only the main children.
    /// </summary>
    internal void AppendSuperscript(ỗ element)
    {
        this.hasSuperscript = true;
        if (this.superscriptGroup == null)
        {
            this.superscriptGroup = new ElementGroup();
        }
        if (element is TextRun)
        {
            ((IElementContainer)this.superscriptGroup).ᜀ(element);
        }
        else
        {
            if (!(element is ScriptElement))
            {
                // Thrown for any other type; by this point hasSuperscript is already true and the
                // group exists.
                throw new InvalidOperationException(PdfNamedAction.b("", 8));
            }
            // The source's main, subscript and superscript items all go into this superscript
            // group, so its own split is not kept; a source with one main run and one subscript
            // run adds two items here.
            ScriptElement script = (ScriptElement)element;
            for (int index = 0; index < script.ᜌ(); index++)
            {
                ((IElementContainer)this.superscriptGroup).ᜀ(script.ᜀ(index));
            }
            if (script.hasSubscript)
            {
                for (int index = 0; index < script.subscriptGroup.ᜌ(); index++)
                {
                    ((IElementContainer)this.superscriptGroup).ᜀ(script.subscriptGroup.ᜀ(index));
                }
            }
            if (script.hasSuperscript)
            {
                for (int index = 0; index < script.superscriptGroup.ᜌ(); index++)
                {
                    ((IElementContainer)this.superscriptGroup).ᜀ(script.superscriptGroup.ᜀ(index));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirrors AppendSuperscript: a TextRun is added directly, and a ScriptElement has all three of
    /// its groups flattened into the subscript group.
    /// </summary>
    internal void AppendSubscript(ỗ element)
    {
        this.hasSubscript = true;
        if (this.subscriptGroup == null)
        {
            this.subscriptGroup = new ElementGroup();
        }
        if (element is TextRun)
        {
            ((IElementContainer)this.subscriptGroup).ᜀ(element);
        }
        else
        {
            if (!(element is ScriptElement))
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 3));
            }
            ScriptElement script = (ScriptElement)element;
            for (int index = 0; index < script.ᜌ(); index++)
            {
                ((IElementContainer)this.subscriptGroup).ᜀ(script.ᜀ(index));
            }
            if (script.hasSubscript)
            {
                for (int index = 0; index < script.subscriptGroup.ᜌ(); index++)
                {
                    ((IElementContainer)this.subscriptGroup).ᜀ(script.subscriptGroup.ᜀ(index));
                }
            }
            if (script.hasSuperscript)
            {
                for (int index = 0; index < script.superscriptGroup.ᜌ(); index++)
                {
                    ((IElementContainer)this.subscriptGroup).ᜀ(script.superscriptGroup.ᜀ(index));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Starts from the value of edp.ᜌ() after the base call, then widens it so that it covers every
    /// side-group item.
    /// </summary>
    private void UpdateBounds()
    {
        base.__n6235e2d6b703075f237d6e78();
        this.bounds = edp.ᜌ();
        // Superscript items can move the top edge up and widen either side but never lower the
        // bottom: with bounds Y=10 and Height=20, an item whose top is 4 gives Height=26 and Y=4,
        // so the bottom stays at 30.
        if (this.hasSuperscript)
        {
            for (int index = 0; index < this.superscriptGroup.ᜌ(); index++)
            {
                RectangleF itemBounds = this.superscriptGroup.ᜀ(index).Bounds;
                if (this.bounds.Top > itemBounds.Top)
                {
                    this.bounds.Height += this.bounds.Top - itemBounds.Top;
                    this.bounds.Y = itemBounds.Y;
                }
                if (this.bounds.Left > itemBounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - itemBounds.Left;
                    this.bounds.X = itemBounds.X;
                }
                if (this.bounds.Right < itemBounds.Right)
                {
                    this.bounds.Width += itemBounds.Right - this.bounds.Right;
                }
            }
        }
        // Subscript items can push the bottom edge down and widen either side but never raise the
        // top: a bottom of 30 and an item bottom of 36 give Height+6.
        if (this.hasSubscript)
        {
            for (int index = 0; index < this.subscriptGroup.ᜌ(); index++)
            {
                RectangleF itemBounds = this.subscriptGroup.ᜀ(index).Bounds;
                if (this.bounds.Bottom < itemBounds.Bottom)
                {
                    this.bounds.Height += itemBounds.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > itemBounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - itemBounds.Left;
                    this.bounds.X = itemBounds.X;
                }
                if (this.bounds.Right < itemBounds.Right)
                {
                    this.bounds.Width += itemBounds.Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sums text lengths of the main children per flag; an element that has several flags counts
    /// toward each. With 10 characters of which 8 are Bold, the Bold share is 0.8 &gt; 0.7, so Bold
    /// is set; with 6 Bold and 4 Italic neither passes, and the result is Mixed.
    /// </summary>
    private void ComputeStyle()
    {
        float[] array = new float[3];
        int totalLength = 0;
        for (int index = 0; index < this.ᜌ(); index++)
        {
            ỗ element = base.ᜀ(index);
            if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                array[0] += element.Text.Length;
            }
            if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                array[1] += element.Text.Length;
            }
            if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                array[2] += element.Text.Length;
            }
            totalLength += element.Text.Length;
        }
        for (int i = 0; i < 3; i++)
        {
            // With no characters at all this is 0/0 in float, giving NaN; no NaN passes the
            // comparison below, so the result is Mixed.
            array[i] /= totalLength;
        }
        bool flag = false;
        for (int i = 0; i < 3; i++)
        {
            if (array[i] > StyleShareThreshold)
            {
                switch (i)
                {
                    case 0:
                        // Flags are ORed into the cached value rather than assigned, so more than
                        // one can be set when shares of several flags pass the threshold.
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
        if (!flag)
        {
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
    }

    /// <summary>
    /// Produces the list that CollectRuns builds, with runs that pass run.ᜀ(current) merged into
    /// one StyledRun and every ḟ item copied through as it stands. Returns an empty list when
    /// this.ᜟ() is true.
    /// </summary>
    internal ArrayList SplitIntoRuns(bool normalize, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startX, float spaceWidth)
    {
        ArrayList arrayList = new ArrayList();
        if (this.ᜟ())
        {
            return arrayList;
        }
        ArrayList runs = this.CollectRuns(normalize);
        StringBuilder stringBuilder = new StringBuilder(this.ᜌ());
        StyledRun current = null;
        StyledRun previous = null;
        int pendingLength = 0;
        float offset = 0f;
        for (int index = 0; index < runs.Count; index++)
        {
            StyledRun run = runs[index] as StyledRun;
            if (run != null)
            {
                // Only the first entry gets a leading string, computed from startX and spaceWidth,
                // and it is prefixed to that run's text.
                if (index == 0)
                {
                    string leading = run.ᜀ(startX, spaceWidth, ref offset);
                    if (leading.Length > 0)
                    {
                        run.ᜀ(string.Concat(leading, run.ᜃ()));
                    }
                }
                // Appends the previous run's text and the gap string computed from its position
                // and width, and adds the gap's length to pendingLength.
                if (current != null)
                {
                    stringBuilder.Append(current.ᜃ());
                    string gap = run.ᜀ(current.ᜌ() + current.ᜄ().Width, spaceWidth, ref offset);
                    pendingLength += gap.Length;
                    if (gap.Length > 0)
                    {
                        stringBuilder.Append(gap);
                    }
                    // When the check fails, the collected text closes the previous run: its text
                    // is replaced, pendingLength is added to the value read by ᜈ(), and it is
                    // emitted. When the check passes, the text keeps piling up and is carried
                    // forward to a later run.
                    if (!run.ᜀ((object)current))
                    {
                        current.ᜀ(stringBuilder.ToString());
                        current.ᜀ(current.ᜈ() + pendingLength);
                        stringBuilder.Length = 0;
                        pendingLength = 0;
                        // Side-group runs get run.ᜁ() from the run that follows them before they
                        // are emitted.
                        if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(run.ᜁ());
                        }
                        arrayList.Add(current);
                    }
                }
            }
            else
            {
                ḟ other = runs[index] as ḟ;
                if (other != null)
                {
                    // An ḟ item ends the current chain: any pending run is closed and emitted,
                    // then the ḟ itself is added and the join state is reset.
                    if (current != null)
                    {
                        stringBuilder.Append(current.ᜃ());
                        // Only in the default mode is padding added: the gap from the run's right
                        // edge to the item's right edge is divided by current.ᜆ(). A ratio of 2.7
                        // gives floor 2, and because 0.7 > 0.6 it becomes 3 spaces; a ratio of 0.5
                        // gives none.
                        if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            float gapWidth = other.Bounds.Right - current.ᜉ().Right;
                            float charWidth = current.ᜆ();
                            double ratio = gapWidth / charWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = (ratio - whole > 0.6f) ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            stringBuilder.Append(spaces.ToString());
                        }
                        current.ᜀ(stringBuilder.ToString());
                        current.ᜀ(current.ᜈ() + pendingLength);
                        if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(run.ᜁ());
                        }
                        arrayList.Add(current);
                    }
                    previous = null;
                    current = null;
                    arrayList.Add(other);
                    stringBuilder.Length = 0;
                    pendingLength = 0;
                }
            }
            // Shifts the pair forward; after an ḟ item run is null, so current becomes null and
            // the next run starts a new chain.
            if (current != null)
            {
                previous = current;
            }
            current = run;
        }
        // Null here means the list was empty or ended on an ḟ item, and everything has been
        // emitted already.
        if (current == null)
        {
            return arrayList;
        }
        // Text still held in the builder from merged runs is prefixed to the last run, together
        // with the gap string taken from previous; a gap equal to the fixed string adds one more
        // to pendingLength.
        if (stringBuilder.Length != 0 && previous != null)
        {
            string text = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spaceWidth, ref offset);
            if (text == PdfNamedAction.b("", 10))
            {
                pendingLength++;
            }
            current.ᜀ(current.ᜈ() + pendingLength);
            current.ᜀ(string.Concat(stringBuilder.ToString(), text, current.ᜃ()));
        }
        arrayList.Add(current);
        return arrayList;
    }

    /// <summary>
    /// Wraps superscript, then subscript, then main TextRun items in StyledRun objects tagged with
    /// their state, keeps ḟ items unwrapped and drops any other item; the insertion order matters
    /// only where RunComparer ranks entries equal.
    /// </summary>
    private ArrayList CollectRuns(bool normalize)
    {
        ArrayList arrayList = new ArrayList();
        if (this.hasSuperscript)
        {
            foreach (IFlowItem item in this.superscriptGroup)
            {
                TextRun run = item.ᜇ() as TextRun;
                if (run != null)
                {
                    arrayList.Add(new StyledRun(run, normalize, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasSubscript)
        {
            foreach (IFlowItem item in this.subscriptGroup)
            {
                TextRun run = item.ᜇ() as TextRun;
                if (run != null)
                {
                    arrayList.Add(new StyledRun(run, normalize, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (IFlowItem item in this)
        {
            TextRun run = item.ᜇ() as TextRun;
            if (run != null)
            {
                arrayList.Add(new StyledRun(run, normalize, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                ḟ other = item.ᜇ() as ḟ;
                if (other != null)
                {
                    arrayList.Add(other);
                }
            }
        }
        arrayList.Sort(RunComparer);
        return arrayList;
    }

    /// <summary>
    /// Returns only the side-group items, subscript ones first; main children are not included, and
    /// a new list is built on each read.
    /// </summary>
    internal FlowItemList Children
    {
        get
        {
            FlowItemList items = new FlowItemList();
            if (this.hasSubscript)
            {
                foreach (IFlowItem item in this.subscriptGroup)
                {
                    items.ᜄ(item);
                }
            }
            if (this.hasSuperscript)
            {
                foreach (IFlowItem item in this.superscriptGroup)
                {
                    items.ᜄ(item);
                }
            }
            return items;
        }
    }

    /// <summary>
    /// Without side groups this is the base text; otherwise the text of main, subscript and
    /// superscript items in the order yv.ᜁ leaves the list, followed by a fixed suffix.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!(this.hasSubscript | this.hasSuperscript))
            {
                return base.Text;
            }
            ArrayList arrayList = new ArrayList();
            for (int index = 0; index < this.ᜌ(); index++)
            {
                arrayList.Add(base.ᜀ(index));
            }
            if (this.hasSubscript)
            {
                for (int index = 0; index < this.subscriptGroup.ᜌ(); index++)
                {
                    arrayList.Add(this.subscriptGroup.ᜀ(index));
                }
            }
            if (this.hasSuperscript)
            {
                for (int index = 0; index < this.superscriptGroup.ᜌ(); index++)
                {
                    arrayList.Add(this.superscriptGroup.ᜀ(index));
                }
            }
            // The same list object is then read, so whatever order yv.ᜁ leaves in it decides the
            // order of the joined text.
            yv.ᜁ(arrayList);
            StringBuilder stringBuilder = new StringBuilder();
            for (int index = 0; index < arrayList.Count; index++)
            {
                stringBuilder.Append(((ỗ)arrayList[index]).Text);
            }
            stringBuilder.Append(PdfNamedAction.b("", 1));
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Computed on first read and then cached; later reads return the cached value until a merge
    /// resets it.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get
        {
            if (this.fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
            {
                this.ComputeStyle();
            }
            return this.fontStyle;
        }
    }

    /// <summary>
    /// Uses the main group's location when it has children; otherwise the first subscript item's,
    /// then the first superscript item's, and throws when all three groups are empty.
    /// </summary>
    internal override PointF Location
    {
        get
        {
            if (this.ᜌ() != 0)
            {
                return base.Location;
            }
            if (this.hasSubscript)
            {
                return this.subscriptGroup.ᜀ(0).Location;
            }
            if (this.hasSuperscript)
            {
                return this.superscriptGroup.ᜀ(0).Location;
            }
            throw new InvalidOperationException(PdfNamedAction.b("", 6));
        }
        // Turns the new location into an offset from the main group's current location, shifts all
        // three groups by it through ᜁ, and moves the cached bounds by the same offset instead of
        // rebuilding them.
        set
        {
            PointF pointF = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            this.ᜁ(pointF);
            if (this.hasSubscript)
            {
                this.subscriptGroup.ᜁ(pointF);
            }
            if (this.hasSuperscript)
            {
                this.superscriptGroup.ᜁ(pointF);
            }
            this.bounds.X += pointF.X;
            this.bounds.Y += pointF.Y;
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

    /// <summary>
    /// Both statics are set once, before any instance exists; SplitIntoRuns and ComputeStyle depend
    /// on them.
    /// </summary>
    static ScriptElement()
    {
        ScriptElement.StyleShareThreshold = 0.7f;
        ScriptElement.RunComparer = StyledRun.ᜀ();
    }
}
