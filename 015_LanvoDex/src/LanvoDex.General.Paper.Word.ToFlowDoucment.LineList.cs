/*
 * Groups page text elements into one line-like unit: a main collection plus optional left and
 * right side collections, which it can turn into text fragments. Constructors and TryAdd fill the
 * main collection and merge other groups, while AddLeft and AddRight fill the side collections.
 * Each addition recomputes the cached bounds, which grow upward for left elements and downward for
 * right ones. BuildFragments collects and sorts fragments from all three collections, tagging left
 * ones Superscript and right ones Subscript, then joins neighbours with computed gap strings.
 * Style is computed lazily from text lengths and cached until TryAdd or a constructor resets it to
 * Undefined.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class TextGroup : ElementCollection2
{
    /// <summary>
    /// Share of the group's total text length that one style must exceed to be reported; for
    /// example 8 bold characters out of 10 gives 0.8 and counts, while 7 of 10 gives 0.7 and does
    /// not.
    /// </summary>
    private static readonly float StyleThreshold = 0.7f;
    /// <summary>
    /// Orders the mixed list of fragments and separators built in CollectFragments before
    /// BuildFragments walks it in that order.
    /// </summary>
    private static readonly IComparer fragmentComparer = TextFragment.ᜀ();

    /// <summary>
    /// Set by AddRight and checked before every use of rightElements, which stays null until the
    /// first AddRight call.
    /// </summary>
    private bool hasRight;
    /// <summary>
    /// Set by AddLeft and checked before every use of leftElements, which stays null until the
    /// first AddLeft call.
    /// </summary>
    private bool hasLeft;
    private ElementCollection2 leftElements;
    private ElementCollection2 rightElements;
    /// <summary>
    /// Cached union of the main and side collections' extents, refreshed by UpdateBounds and
    /// shifted directly by the Position setter.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Cached result of ComputeStyle; Undefined means the next Style read must recompute it.
    /// </summary>
    private PageElement.FontStyle fontStyle;

    /// <summary>
    /// Copies each element of the given collection into the main collection, recomputing bounds
    /// after every addition so the last pass covers them all; an empty collection leaves bounds at
    /// its default value.
    /// </summary>
    internal TextGroup(ElementCollection2 A_0)
    {
        for (int index = 0; index < A_0.ᜌ(); index++)
        {
            ((spr᳞)this).ᜀ(A_0[index]);
            this.UpdateBounds();
        }
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Adds the element behind each child item, then calls ᜆ on that item, recomputing bounds after
    /// each one.
    /// </summary>
    internal TextGroup(ContentItemList A_0)
    {
        foreach (ChildItem item in A_0)
        {
            ((spr᳞)this).ᜀ(item.ᜇ());
            item.ᜆ();
            this.UpdateBounds();
        }
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Lets the base constructor take the elements from the list, then computes bounds once.
    /// </summary>
    internal TextGroup(ArrayList A_0)
        : base(A_0)
    {
        this.UpdateBounds();
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Passes the single element to the base constructor, then computes bounds.
    /// </summary>
    internal TextGroup(FontSettings A_0) : base((sprḕ)A_0)
    {
        this.UpdateBounds();
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main elements through the base class, then passes each part's bounds to
    /// RenderHelper.ᜀ, each part with its own RenderHelper value. Side collections are drawn only
    /// when their flags are set.
    /// </summary>
    internal override void Add(DrawingContext A_0)
    {
        base.Add(A_0);
        RenderHelper.ᜀ(A_0, this.Bounds, RenderHelper.kyl);
        if (this.hasRight)
        {
            ((sprḕ)this.rightElements).Add(A_0);
            RenderHelper.ᜀ(A_0, this.rightElements.Bounds, RenderHelper.ᜁ);
        }
        if (this.hasLeft)
        {
            ((sprḕ)this.leftElements).Add(A_0);
            RenderHelper.ᜀ(A_0, this.leftElements.Bounds, RenderHelper.ᜂ);
        }
    }

    /// <summary>
    /// Merges another element into this group and reports whether its type was accepted.
    /// FontSettings and sprḗ go to the base TryAdd, whose result is not used, so this path always
    /// reports true. The TextGroup test must stay ahead of the ElementCollection2 test, because a
    /// TextGroup is also an ElementCollection2 and would otherwise lose its side collections.
    /// </summary>
    internal override bool TryAdd(sprḕ A_0)
    {
        bool added = true;
        if (A_0 is FontSettings || A_0 is sprḗ)
        {
            base.TryAdd(A_0);
        }
        else
        {
            // Another group keeps its sides: its main elements join the main collection, and its
            // side elements go through AddRight and AddLeft.
            TextGroup group = A_0 as TextGroup;
            if (group != null)
            {
                for (int index = 0; index < group.ᜌ(); index++)
                {
                    ((spr᳞)this).ᜀ(group[index]);
                }
                if (group.hasRight)
                {
                    for (int index = 0; index < group.rightElements.ᜌ(); index++)
                    {
                        this.AddRight(group.rightElements[index]);
                    }
                }
                if (group.hasLeft)
                {
                    for (int index = 0; index < group.leftElements.ᜌ(); index++)
                    {
                        this.AddLeft(group.leftElements[index]);
                    }
                }
            }
            else
            {
                // Other collections and sprḎ layouts contribute the element behind each child
                // item, flattened into the main collection.
                ElementCollection2 collection = A_0 as ElementCollection2;
                if (collection != null)
                {
                    foreach (ChildItem item in collection)
                    {
                        ((spr᳞)this).ᜀ(item.ᜇ());
                    }
                }
                else
                {
                    sprḎ layout = A_0 as sprḎ;
                    if (layout == null)
                    {
                        // Any other type leaves the group unchanged and makes the method return
                        // false.
                        added = false;
                    }
                    else
                    {
                        foreach (ChildItem item in layout)
                        {
                            ((spr᳞)this).ᜀ(item.ᜇ());
                        }
                    }
                }
            }
        }
        // Only an accepted merge refreshes bounds and clears the cached style, so the next Style
        // read recomputes it.
        if (added)
        {
            this.UpdateBounds();
            this.fontStyle = PageElement.FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Adds a font-settings element, or flattens a whole TextGroup (its main, right and left
    /// elements alike) into the left collection; any other type throws InvalidOperationException.
    /// Only bounds are refreshed here; the cached style is not reset.
    /// </summary>
    internal void AddLeft(sprḕ A_0)
    {
        this.hasLeft = true;
        if (this.leftElements == null)
        {
            this.leftElements = new ElementCollection2();
        }
        if (A_0 is FontSettings)
        {
            ((spr᳞)this.leftElements).ᜀ(A_0);
        }
        else if (A_0 is TextGroup)
        {
            TextGroup group = (TextGroup)A_0;
            for (int index = 0; index < group.ᜌ(); index++)
            {
                ((spr᳞)this.leftElements).ᜀ(group[index]);
            }
            if (group.hasRight)
            {
                for (int index = 0; index < group.rightElements.ᜌ(); index++)
                {
                    ((spr᳞)this.leftElements).ᜀ(group.rightElements[index]);
                }
            }
            if (group.hasLeft)
            {
                for (int index = 0; index < group.leftElements.ᜌ(); index++)
                {
                    ((spr᳞)this.leftElements).ᜀ(group.leftElements[index]);
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 19));
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirror of AddLeft for the right collection, with the same flattening of a TextGroup's three
    /// collections and the same exception for other types.
    /// </summary>
    internal void AddRight(sprḕ A_0)
    {
        this.hasRight = true;
        if (this.rightElements == null)
        {
            this.rightElements = new ElementCollection2();
        }
        if (A_0 is FontSettings)
        {
            ((spr᳞)this.rightElements).ᜀ(A_0);
        }
        else if (A_0 is TextGroup)
        {
            TextGroup group = (TextGroup)A_0;
            for (int index = 0; index < group.ᜌ(); index++)
            {
                ((spr᳞)this.rightElements).ᜀ(group[index]);
            }
            if (group.hasRight)
            {
                for (int index = 0; index < group.rightElements.ᜌ(); index++)
                {
                    ((spr᳞)this.rightElements).ᜀ(group.rightElements[index]);
                }
            }
            if (group.hasLeft)
            {
                for (int index = 0; index < group.leftElements.ᜌ(); index++)
                {
                    ((spr᳞)this.rightElements).ᜀ(group.leftElements[index]);
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 7));
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// After the base call, starts from BoundsProvider.ᜌ() and widens that rectangle with the side
    /// elements. Left elements may raise the top and push the left or right edge out, while right
    /// elements may lower the bottom and push the left or right edge out. A left element below the
    /// main bounds, or a right element above them, does not change the height.
    /// </summary>
    private void UpdateBounds()
    {
        base.__n6235e2d6b703075f237d6e78();
        this.bounds = BoundsProvider.ᜌ();
        if (this.hasLeft)
        {
            for (int index = 0; index < this.leftElements.ᜌ(); index++)
            {
                if (this.bounds.Top > this.leftElements[index].Bounds.Top)
                {
                    // Example: bounds with top 100 and height 20 meeting a left element at top 90
                    // get height 30 and Y 90, so the bottom stays at 120.
                    this.bounds.Height += this.bounds.Top - this.leftElements[index].Bounds.Top;
                    this.bounds.Y = this.leftElements[index].Bounds.Y;
                }
                if (this.bounds.Left > this.leftElements[index].Bounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - this.leftElements[index].Bounds.Left;
                    this.bounds.X = this.leftElements[index].Bounds.X;
                }
                if (this.bounds.Right < this.leftElements[index].Bounds.Right)
                {
                    this.bounds.Width += this.leftElements[index].Bounds.Right - this.bounds.Right;
                }
            }
        }
        if (this.hasRight)
        {
            for (int index = 0; index < this.rightElements.ᜌ(); index++)
            {
                if (this.bounds.Bottom < this.rightElements[index].Bounds.Bottom)
                {
                    // Height grows by the overhang, so Y and thus the top stay put.
                    this.bounds.Height += this.rightElements[index].Bounds.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > this.rightElements[index].Bounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - this.rightElements[index].Bounds.Left;
                    this.bounds.X = this.rightElements[index].Bounds.X;
                }
                if (this.bounds.Right < this.rightElements[index].Bounds.Right)
                {
                    this.bounds.Width += this.rightElements[index].Bounds.Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sums text lengths per flag, where one element can count toward several flags, then divides
    /// by the total length to get shares. Each share above StyleThreshold ORs its flag into
    /// fontStyle; if no share passes, the style becomes Mixed. With no text the total is zero,
    /// every share is NaN and fails the test, giving Mixed.
    /// </summary>
    private void ComputeStyle()
    {
        float[] lengths = new float[3];
        int total = 0;
        for (int index = 0; index < this.ᜌ(); index++)
        {
            if ((base[index].Style & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
            {
                lengths[0] += base[index].Text.Length;
            }
            if ((base[index].Style & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
            {
                lengths[1] += base[index].Text.Length;
            }
            if ((base[index].Style & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
            {
                lengths[2] += base[index].Text.Length;
            }
            total += base[index].Text.Length;
        }
        for (int index = 0; index < 3; index++)
        {
            // Example: 6 bold and 4 regular characters give shares of 0.6 bold and 0.4 regular,
            // neither above 0.7, so the result is Mixed.
            lengths[index] /= total;
        }
        bool found = false;
        for (int index = 0; index < 3; index++)
        {
            if (lengths[index] > StyleThreshold)
            {
                switch (index)
                {
                    case 0:
                        this.fontStyle |= PageElement.FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        this.fontStyle |= PageElement.FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        this.fontStyle |= PageElement.FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        if (!found)
        {
            this.fontStyle = PageElement.FontStyle.Mixed;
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
    /// Turns the sorted fragments into a list of text fragments and separators. When
    /// fragment.ᜀ(current) returns true, the current text and its gap string stay in pending and
    /// move on to a later fragment. When it returns false, the gathered text is written into
    /// current, which is emitted. offset is passed by reference through every gap call, so the
    /// calls must run in list order. An empty list is returned when ᜠ() is true.
    /// </summary>
    internal ArrayList BuildFragments(bool A_0, RecognitionMode A_1, float A_2, float A_3)
    {
        ArrayList result = new ArrayList();
        if (this.ᜠ())
        {
            return result;
        }
        ArrayList fragments = this.CollectFragments(A_0);
        StringBuilder pending = new StringBuilder(this.ᜌ());
        TextFragment current = null;
        TextFragment previous = null;
        // Counts the gap characters put into pending since the last flush; it is later added to
        // the flushed fragment's ᜈ() value.
        int pendingLength = 0;
        float offset = 0f;
        for (int index = 0; index < fragments.Count; index++)
        {
            TextFragment fragment = fragments[index] as TextFragment;
            if (fragment != null)
            {
                // Only the first fragment receives a leading string computed from A_2 and A_3,
                // which is prepended to its text.
                if (index == 0)
                {
                    string leading = fragment.ᜀ(A_2, A_3, ref offset);
                    if (leading.Length > 0)
                    {
                        fragment.ᜀ(string.Concat(leading, fragment.ᜃ()));
                    }
                }
                if (current != null)
                {
                    pending.Append(current.ᜃ());
                    // The gap is measured from the end of the current fragment, that is, its ᜌ()
                    // value plus its width.
                    string gap = fragment.ᜀ(current.ᜌ() + current.ᜄ().Width, A_3, ref offset);
                    pendingLength += gap.Length;
                    if (gap.Length > 0)
                    {
                        pending.Append(gap);
                    }
                    // On a false result, current takes pending as its text and is emitted, and a
                    // non-regular fragment also takes a value from the next fragment's ᜁ().
                    if (!fragment.ᜀ((object)current))
                    {
                        current.ᜀ(pending.ToString());
                        current.ᜀ(current.ᜈ() + pendingLength);
                        pending.Length = 0;
                        pendingLength = 0;
                        if (current.ᜊ() != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(fragment.ᜁ());
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                sprḗ separator = fragments[index] as sprḗ;
                if (separator != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.ᜃ());
                        // Only in the default recognition mode is the gap from the current
                        // fragment's right edge to the separator's right edge turned into spaces.
                        if (A_1 == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            float gapWidth = separator.Bounds.Right - current.ᜉ().Right;
                            float spaceWidth = current.ᜆ();
                            double ratio = gapWidth / spaceWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                // Example: a gap of 14 with a value of 5 from ᜆ() gives a ratio of
                                // 2.8; floor 2 plus one for the 0.8 remainder gives 3 spaces, a
                                // ratio of 1.3 gives 1, and 0.5 gives none.
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int space = 0; space < count; space++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            pending.Append(spaces.ToString());
                        }
                        current.ᜀ(pending.ToString());
                        current.ᜀ(current.ᜈ() + pendingLength);
                        if (current.ᜊ() != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(fragment.ᜁ());
                        }
                        result.Add(current);
                    }
                    // A separator ends the run: both trackers are cleared so nothing before it
                    // merges with what follows, and the separator is emitted after the flushed
                    // fragment.
                    previous = null;
                    current = null;
                    result.Add(separator);
                    pending.Length = 0;
                    pendingLength = 0;
                }
            }
            // Moves the window forward; after a separator the fragment variable is null, so
            // current becomes null.
            if (current != null)
            {
                previous = current;
            }
            current = fragment;
        }
        if (current == null)
        {
            return result;
        }
        // Text still pending from earlier fragments is prepended to the last fragment, together
        // with a tail string measured from the last fragment's end; when the tail equals a set
        // constant string, the count grows by one more.
        if (pending.Length != 0 && previous != null)
        {
            string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, A_3, ref offset);
            if (tail == PdfNamedAction.b("", 16))
            {
                pendingLength++;
            }
            current.ᜀ(current.ᜈ() + pendingLength);
            current.ᜀ(string.Concat(pending.ToString(), tail, current.ᜃ()));
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// Wraps each font-settings element as a TextFragment, passing A_0 on and marking left elements
    /// Superscript, right elements Subscript and main elements Regular. Separators are kept only
    /// from the main collection, and the mix is sorted with fragmentComparer.
    /// </summary>
    private ArrayList CollectFragments(bool A_0)
    {
        ArrayList fragments = new ArrayList();
        if (this.hasLeft)
        {
            foreach (ChildItem item in this.leftElements)
            {
                FontSettings settings = item.ᜇ() as FontSettings;
                if (settings != null)
                {
                    fragments.Add(new TextFragment(settings, A_0, PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasRight)
        {
            foreach (ChildItem item in this.rightElements)
            {
                FontSettings settings = item.ᜇ() as FontSettings;
                if (settings != null)
                {
                    fragments.Add(new TextFragment(settings, A_0, PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ChildItem item in this)
        {
            FontSettings settings = item.ᜇ() as FontSettings;
            if (settings != null)
            {
                fragments.Add(new TextFragment(settings, A_0, PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                sprḗ separator = item.ᜇ() as sprḗ;
                if (separator != null)
                {
                    fragments.Add(separator);
                }
            }
        }
        fragments.Sort(fragmentComparer);
        return fragments;
    }

    /// <summary>
    /// Returns a new list of only the side collections' items, right before left; main elements are
    /// not included.
    /// </summary>
    internal ContentItemList Content
    {
        get
        {
            ContentItemList items = new ContentItemList();
            if (this.hasRight)
            {
                foreach (ChildItem item in this.rightElements)
                {
                    items.ᜄ(item);
                }
            }
            if (this.hasLeft)
            {
                foreach (ChildItem item in this.leftElements)
                {
                    items.ᜄ(item);
                }
            }
            return items;
        }
    }

    /// <summary>
    /// Without side elements this defers to base.Text. Otherwise it gathers main, right and left
    /// elements into one list, passes that list to ElementHelper.ᜁ, concatenates their texts and
    /// appends a constant string.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!(this.hasRight | this.hasLeft))
            {
                return base.Text;
            }
            ArrayList list = new ArrayList();
            for (int index = 0; index < this.ᜌ(); index++)
            {
                list.Add(base[index]);
            }
            if (this.hasRight)
            {
                for (int index = 0; index < this.rightElements.ᜌ(); index++)
                {
                    list.Add(this.rightElements[index]);
                }
            }
            if (this.hasLeft)
            {
                for (int index = 0; index < this.leftElements.ᜌ(); index++)
                {
                    list.Add(this.leftElements[index]);
                }
            }
            ElementHelper.ᜁ(list);
            StringBuilder builder = new StringBuilder();
            for (int index = 0; index < list.Count; index++)
            {
                builder.Append(((sprḕ)list[index]).Text);
            }
            builder.Append(PdfNamedAction.b("", 15));
            return builder.ToString();
        }
    }

    internal override PageElement.FontStyle Style
    {
        get
        {
            // Computes the style on the first read after a reset and returns the cached value
            // afterwards.
            if (this.fontStyle == PageElement.FontStyle.Undefined)
            {
                this.ComputeStyle();
            }
            return this.fontStyle;
        }
    }

    internal override PointF Position
    {
        get
        {
            // Uses the main collection's position when it has elements, otherwise the first right
            // element's, then the first left element's; a group with no elements at all throws
            // InvalidOperationException.
            if (this.ᜌ() != 0)
            {
                return base.Position;
            }
            if (this.hasRight)
            {
                return this.rightElements[0].Position;
            }
            if (this.hasLeft)
            {
                return this.leftElements[0].Position;
            }
            throw new InvalidOperationException(PdfNamedAction.b("", 11));
        }
        set
        {
            // The offset is taken from base.Position and applied to the main and both side
            // collections. The cached bounds move by the same amount instead of being recomputed.
            PointF offset = new PointF(value.X - base.Position.X, value.Y - base.Position.Y);
            this.ᜁ(offset);
            if (this.hasRight)
            {
                this.rightElements.ᜁ(offset);
            }
            if (this.hasLeft)
            {
                this.leftElements.ᜁ(offset);
            }
            this.bounds.X += offset.X;
            this.bounds.Y += offset.Y;
        }
    }

    /// <summary>
    /// True once AddRight has run, including when TryAdd merges a group that has right elements.
    /// </summary>
    internal bool HasRightElements
    {
        get
        {
            return this.hasRight;
        }
    }

    internal bool HasLeftElements
    {
        get
        {
            return this.hasLeft;
        }
    }
}
