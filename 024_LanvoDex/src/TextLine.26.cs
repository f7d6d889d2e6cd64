/*
 * Models one recognised line of text as a main group of fragments plus two optional side groups: a
 * left group in mga flagged by mfz and a right group in mgb flagged by ᜅ. Constructors, TryMerge
 * and the Append methods fill these groups and then call UpdateBounds so that the cached rectangle
 * mgc covers everything. The Style getter derives a dominant font style from character counts on
 * first read and caches it until the next constructor or merge resets it. BuildTextRuns flattens
 * all three groups into one sorted list and walks it to produce text runs and images, inserting
 * spacing text between neighbouring fragments.
 */
#region Using

using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

#endregion

internal partial class TextLine : sprᤧ
{
    /// <summary>
    /// Sets the 0.7 share that ComputeStyle requires before a style counts as dominant, and creates
    /// the comparer mgd that CollectElements sorts with.
    /// </summary>
    static TextLine()
    {
        ᜊ = 0.7f;
        mgd = spr᷅.ᜀ();
    }

    internal TextLine(sprᤧ A_0)
    {
        // UpdateBounds runs after each added child, so a source with no children leaves mgc at its
        // default value.
        for (int m = 0; m < A_0.ᜌ(); m++)
        {
            ((sprᬺ)this).ᜀ(A_0.ᜀ(m));

            UpdateBounds();
        }

        ᜉ = FontStyle.Undefined;
    }

    internal TextLine(ElementList A_0)
    {
        foreach (sprួ k in A_0)
        {
            ((sprᬺ)this).ᜀ(k.ᜇ());

            k.ᜆ();

            UpdateBounds();
        }

        ᜉ = FontStyle.Undefined;
    }

    internal TextLine(ArrayList A_0)
        : base(A_0)
    {
        // The base constructor fills the children, so bounds are computed once afterwards and the
        // style cache is cleared so that Style recomputes it on first use.
        UpdateBounds();
        ᜉ = FontStyle.Undefined;
    }

    internal TextLine(spr᭲ A_0)
        : base((sprὨ)A_0)
    {
        UpdateBounds();
        ᜉ = FontStyle.Undefined;
    }

    /// <summary>
    /// Writes the main content first, then the right group and then the left group. Each is
    /// followed by an ElementWriter.ᜀ call with its own bounds and marker (kzc, ᜁ, ᜂ), and a side
    /// group is skipped when its flag is unset.
    /// </summary>
    internal override void WriteContent(sprᰭ A_0)
    {
        base.WriteContent(A_0);
        ElementWriter.ᜀ(A_0, Bounds, ElementWriter.kzc);

        if (this.ᜅ)
        {
            this.mgb.WriteContent(A_0);
            ElementWriter.ᜀ(A_0, this.mgb.Bounds, ElementWriter.ᜁ);
        }

        if (this.mfz)
        {
            this.mga.WriteContent(A_0);
            ElementWriter.ᜀ(A_0, this.mga.Bounds, ElementWriter.ᜂ);
        }
    }

    /// <summary>
    /// Adds to the left group, creating it on first use. A single spr᭲ is added as is, while a
    /// TextLine is flattened so that its main, right and left items all land in this line's left
    /// group; any other type throws InvalidOperationException.
    /// </summary>
    internal void AppendToLeft(sprὨ A_0)
    {
        mfz = true;

        if (this.mga == null)
        {
            this.mga = new sprᤧ();
        }

        if (A_0 is spr᭲)
        {
            ((sprᬺ)this.mga).ᜀ(A_0);
        }
        else if (A_0 is TextLine)
        {
            TextLine line = (TextLine)A_0;

            for (int k = 0; k < line.ᜌ(); k++)
            {
                ((sprᬺ)this.mga).ᜀ(line.ᜀ(k));
            }

            if (line.ᜅ)
            {
                for (int o = 0; o < line.mgb.ᜌ(); o++)
                {
                    ((sprᬺ)this.mga).ᜀ(line.mgb.ᜀ(o));
                }
            }

            if (line.mfz)
            {
                for (int o = 0; o < line.mga.ᜌ(); o++)
                {
                    ((sprᬺ)this.mga).ᜀ(line.mga.ᜀ(o));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfResetAction.b("", 4));
        }

        UpdateBounds();
    }

    /// <summary>
    /// Mirrors AppendToLeft for the right group mgb and its flag ᜅ; a flattened TextLine again
    /// contributes its main, right and left items, all to the right group.
    /// </summary>
    internal void AppendToRight(sprὨ A_0)
    {
        ᜅ = true;

        if (this.mgb == null)
        {
            this.mgb = new sprᤧ();
        }

        if (A_0 is spr᭲)
        {
            ((sprᬺ)this.mgb).ᜀ(A_0);
        }
        else if (A_0 is TextLine)
        {
            TextLine line = (TextLine)A_0;

            for (int k = 0; k < line.ᜌ(); k++)
            {
                ((sprᬺ)this.mgb).ᜀ(line.ᜀ(k));
            }

            if (line.ᜅ)
            {
                for (int o = 0; o < line.mgb.ᜌ(); o++)
                {
                    ((sprᬺ)this.mgb).ᜀ(line.mgb.ᜀ(o));
                }
            }

            if (line.mfz)
            {
                for (int o = 0; o < line.mga.ᜌ(); o++)
                {
                    ((sprᬺ)this.mgb).ᜀ(line.mga.ᜀ(o));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfResetAction.b("", 12));
        }

        UpdateBounds();
    }

    /// <summary>
    /// Rebuilds mgc from dnb.ᜌ() on every call, so results never accumulate across calls, then
    /// widens it to cover the side groups. Left items may raise the top and widen either side but
    /// never lower the bottom; right items may lower the bottom and widen either side but never
    /// raise the top. Example: mgc at Y=10 with Height=20 and a left item with Top=6 gives
    /// Height=24 and Y=6, so Bottom stays 30.
    /// </summary>
    private void UpdateBounds()
    {
        this.mgc = dnb.ᜌ();

        if (this.mfz)
        {
            for (int k = 0; k < this.mga.ᜌ(); k++)
            {
                if (this.mgc.Top > this.mga.ᜀ(k).Bounds.Top)
                {
                    this.mgc.Height = this.mgc.Height + (this.mgc.Top - this.mga.ᜀ(k).Bounds.Top);
                    this.mgc.Y = this.mga.ᜀ(k).Bounds.Y;
                }

                if (this.mgc.Left > this.mga.ᜀ(k).Bounds.Left)
                {
                    // Width grows by the overhang before X moves, so the right edge stays put; for
                    // X=50, Width=100 and an item at Left=40, Width becomes 110 and X becomes 40.
                    this.mgc.Width = this.mgc.Width + (this.mgc.Left - this.mga.ᜀ(k).Bounds.Left);
                    this.mgc.X = this.mga.ᜀ(k).Bounds.X;
                }

                if (this.mgc.Right < this.mga.ᜀ(k).Bounds.Right)
                {
                    this.mgc.Width = this.mgc.Width + (this.mga.ᜀ(k).Bounds.Right - this.mgc.Right);
                }
            }
        }

        if (this.ᜅ)
        {
            for (int m = 0; m < this.mgb.ᜌ(); m++)
            {
                // Y is unchanged here, so Height alone absorbs the overhang below.
                if (this.mgc.Bottom < this.mgb.ᜀ(m).Bounds.Bottom)
                {
                    this.mgc.Height = this.mgc.Height + (this.mgb.ᜀ(m).Bounds.Bottom - this.mgc.Bottom);
                }

                if (this.mgc.Left > this.mgb.ᜀ(m).Bounds.Left)
                {
                    this.mgc.Width = this.mgc.Width + (this.mgc.Left - this.mgb.ᜀ(m).Bounds.Left);
                    this.mgc.X = this.mgb.ᜀ(m).Bounds.X;
                }

                if (this.mgc.Right < this.mgb.ᜀ(m).Bounds.Right)
                {
                    this.mgc.Width = this.mgc.Width + (this.mgb.ᜀ(m).Bounds.Right - this.mgc.Right);
                }
            }
        }
    }

    /// <summary>
    /// Sums, per style flag, the text length of the main children carrying it, divides by the total
    /// length and sets every flag whose share exceeds ᜊ. A child that is both Bold and Italic
    /// counts toward both. Example: 100 characters with 80 bold and 20 regular give shares 0.2, 0.8
    /// and 0, so only Bold is set. If no share passes, the result is Mixed; with zero total length
    /// every share is NaN, no comparison passes, and the result is also Mixed. Side groups are not
    /// counted.
    /// </summary>
    private void ComputeStyle()
    {
        float[] shares = new float[3];
        int totalLength = 0;

        for (int index = 0; index < this.ᜌ(); index++)
        {
            if ((ᜀ(index).Style & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += ᜀ(index).Text.Length;
            }

            if ((ᜀ(index).Style & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += ᜀ(index).Text.Length;
            }

            if ((ᜀ(index).Style & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += ᜀ(index).Text.Length;
            }

            totalLength += ᜀ(index).Text.Length;
        }

        for (int share = 0; share < 3; share++)
        {
            shares[share] /= totalLength;
        }

        bool found = false;

        for (int share = 0; share < 3; share++)
        {
            if (shares[share] > ᜊ)
            {
                switch (share)
                {
                    case 0:
                        ᜉ |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        ᜉ |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        ᜉ |= FontStyle.Italic;
                        found = true;
                        break;
                    default:
                        break;
                }
            }
        }

        if (found)
        {
            return;
        }

        ᜉ = FontStyle.Mixed;
    }

    internal override RectangleF Bounds
    {
        get
        {
            return this.mgc;
        }
    }

    /// <summary>
    /// Accepts a single fragment or image through the base merge, another TextLine, an sprᤧ or a
    /// ContainerElement; anything else returns false and leaves this line unchanged. Every accepted
    /// case recomputes bounds and resets ᜉ to Undefined, so Style is recomputed on its next read.
    /// </summary>
    internal override bool TryMerge(sprὨ A_0)
    {
        if (A_0 is spr᭲ || A_0 is sprẞ)
        {
            base.TryMerge(A_0);

            UpdateBounds();
            ᜉ = FontStyle.Undefined;
            return true;
        }

        TextLine line = A_0 as TextLine;
        if (line != null)
        {
            // The other line's main children join this line's main children, while its right and
            // left items go through AppendToRight and AppendToLeft so they stay on the same side
            // and set the side flags here.
            for (int index = 0; index < line.ᜌ(); index++)
            {
                ((sprᬺ)this).ᜀ(line.ᜀ(index));
            }

            if (line.ᜅ)
            {
                for (int index = 0; index < line.mgb.ᜌ(); index++)
                {
                    AppendToRight(line.mgb.ᜀ(index));
                }
            }

            if (line.mfz)
            {
                for (int index = 0; index < line.mga.ᜌ(); index++)
                {
                    AppendToLeft(line.mga.ᜀ(index));
                }
            }

            UpdateBounds();
            ᜉ = FontStyle.Undefined;
            return true;
        }

        sprᤧ group = A_0 as sprᤧ;
        if (group != null)
        {
            foreach (sprួ k in group)
            {
                ((sprᬺ)this).ᜀ(k.ᜇ());
            }

            UpdateBounds();
            ᜉ = FontStyle.Undefined;
            return true;
        }

        ContainerElement container = A_0 as ContainerElement;
        if (container != null)
        {
            foreach (sprួ k in container)
            {
                ((sprᬺ)this).ᜀ(k.ᜇ());
            }

            UpdateBounds();
            ᜉ = FontStyle.Undefined;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns an empty list when ᜟ() is true. Otherwise it walks the sorted elements, tracking
    /// current (the last text item) and previous (the one before it). Text of items for which
    /// item.ᜀ(current) returns true accumulates in pending together with the gap strings. When that
    /// call returns false, the accumulated text is handed to current, pendingCount is added to
    /// current.ᜈ(), and current becomes a run. An image flushes the same way, is added as its own
    /// run and clears both trackers. The state value is threaded by reference through every spacing
    /// call.
    /// </summary>
    internal ArrayList BuildTextRuns(bool A_0, RecognitionMode A_1, float A_2, float A_3)
    {
        ArrayList runs = new ArrayList();

        if (ᜟ())
        {
            return runs;
        }

        ArrayList elements = CollectElements(A_0);
        StringBuilder pending = new StringBuilder(this.ᜌ());
        spr᷅ current = null;
        spr᷅ previous = null;
        int pendingCount = 0;
        float state = 0f;

        for (int index = 0; index < elements.Count; index++)
        {
            spr᷅ item = elements[index] as spr᷅;

            if (item != null)
            {
                // Only the first element, when it is text, gets the leading string computed from
                // A_2 and A_3 prepended to its own text.
                if (index == 0)
                {
                    string leading = item.ᜀ(A_2, A_3, ref state);
                    if (leading.Length > 0)
                    {
                        item.ᜀ(string.Concat(leading, item.ᜃ()));
                    }
                }

                if (current != null)
                {
                    pending.Append(current.ᜃ());

                    // The gap is measured from current.ᜌ() plus the width of current.ᜄ(), and its
                    // length is tallied separately in pendingCount.
                    string gap = item.ᜀ(current.ᜌ() + current.ᜄ().Width, A_3, ref state);
                    pendingCount += gap.Length;

                    if (gap.Length > 0)
                    {
                        pending.Append(gap);
                    }

                    if (!item.ᜀ((object)current))
                    {
                        current.ᜀ(pending.ToString());
                        current.ᜀ(current.ᜈ() + pendingCount);
                        pending.Length = 0;
                        pendingCount = 0;

                        if (current.ᜊ() != SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(item.ᜁ());
                        }

                        runs.Add(current);
                    }
                }
            }
            else
            {
                sprẞ image = elements[index] as sprẞ;

                if (image != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.ᜃ());

                        // In Fuzzy mode, the distance from current's right edge to the image's
                        // right edge is converted into spaces. A ratio of character widths above
                        // 0.6 yields its floor, plus one more when the fractional part also
                        // exceeds 0.6. Example: a distance of 27 with charWidth 10 gives a ratio
                        // of 2.7 and three spaces; 25 gives two, 8 gives one and 5 gives none.
                        if (A_1 == RecognitionMode.Fuzzy)
                        {
                            StringBuilder spaces = new StringBuilder();
                            float distance = image.GetBounds().Right - current.ᜉ().Right;
                            float charWidth = current.ᜆ();
                            double ratio = distance / charWidth;

                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;

                                for (int space = 0; space < count; space++)
                                {
                                    spaces.Append(' ');
                                }
                            }

                            pending.Append(spaces.ToString());
                        }

                        current.ᜀ(pending.ToString());
                        current.ᜀ(current.ᜈ() + pendingCount);

                        if (current.ᜊ() != SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(item.ᜁ());
                        }

                        runs.Add(current);
                    }

                    previous = null;
                    current = null;
                    runs.Add(image);
                    pending.Length = 0;
                    pendingCount = 0;
                }
            }

            // previous advances only when a text item was already tracked, so after an image it
            // stays null until a second text item follows.
            if (current != null)
            {
                previous = current;
            }

            current = item;
        }

        // If the list was empty or ended on an image, nothing is left to flush.
        if (current == null)
        {
            return runs;
        }

        // Any text still pending is prepended to the last item together with one more gap string;
        // pendingCount grows by one only when that gap equals the string from PdfResetAction.b("",
        // 6).
        if (pending.Length != 0 && previous != null)
        {
            string gap = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, A_3, ref state);

            if (gap == PdfResetAction.b("", 6))
            {
                pendingCount++;
            }

            current.ᜀ(current.ᜈ() + pendingCount);
            current.ᜀ(string.Concat(pending.ToString(), gap, current.ᜃ()));
        }

        runs.Add(current);

        return runs;
    }

    /// <summary>
    /// Wraps left-group fragments as Superscript, right-group fragments as Subscript and main
    /// fragments as Regular, keeps images from the main group only, and sorts the mix with mgd so
    /// that BuildTextRuns sees one ordered sequence. Elements of any other type are dropped.
    /// </summary>
    private ArrayList CollectElements(bool A_0)
    {
        ArrayList elements = new ArrayList();

        if (this.mfz)
        {
            foreach (sprួ k in this.mga)
            {
                spr᭲ fragment = k.ᜇ() as spr᭲;
                if (fragment != null)
                {
                    elements.Add(new spr᷅(fragment, A_0, SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (this.ᜅ)
        {
            foreach (sprួ k in this.mgb)
            {
                spr᭲ fragment = k.ᜇ() as spr᭲;
                if (fragment != null)
                {
                    elements.Add(new spr᷅(fragment, A_0, SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (sprួ k in this)
        {
            spr᭲ fragment = k.ᜇ() as spr᭲;
            if (fragment != null)
            {
                elements.Add(new spr᷅(fragment, A_0, SuperscriptStateEnum.Regular));

                continue;
            }

            sprẞ image = k.ᜇ() as sprẞ;
            if (image != null)
            {
                elements.Add(image);
            }
        }

        elements.Sort(mgd);

        return elements;
    }

    /// <summary>
    /// Returns right-group items followed by left-group items in a new list; main children are not
    /// included, so a line without side groups yields an empty list.
    /// </summary>
    internal ElementList Items
    {
        get
        {
            ElementList items = new ElementList();

            if (this.ᜅ)
            {
                foreach (sprួ k in this.mgb)
                {
                    items.ᜄ(k);
                }
            }

            if (this.mfz)
            {
                foreach (sprួ k in this.mga)
                {
                    items.ᜄ(k);
                }
            }

            return items;
        }
    }

    /// <summary>
    /// Without side groups the base text is returned. Otherwise the main, right and left items are
    /// gathered, passed to sprṎ.ᜁ, concatenated in the resulting list order and followed by the
    /// string from PdfResetAction.b("", 18).
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!this.ᜅ && !this.mfz)
            {
                return base.Text;
            }

            ArrayList parts = new ArrayList();

            for (int k = 0; k < this.ᜌ(); k++)
            {
                parts.Add(ᜀ(k));
            }

            if (this.ᜅ)
            {
                for (int m = 0; m < this.mgb.ᜌ(); m++)
                {
                    parts.Add(this.mgb.ᜀ(m));
                }
            }

            if (this.mfz)
            {
                for (int m = 0; m < this.mga.ᜌ(); m++)
                {
                    parts.Add(this.mga.ᜀ(m));
                }
            }

            sprṎ.ᜁ(parts);

            StringBuilder text = new StringBuilder();

            for (int m = 0; m < parts.Count; m++)
            {
                text.Append(((sprὨ)parts[m]).Text);
            }

            text.Append(PdfResetAction.b("", 18));

            return text.ToString();
        }
    }

    /// <summary>
    /// ComputeStyle runs only while the cache holds Undefined; each constructor and each successful
    /// TryMerge reset it to Undefined, so the first read after these recomputes it.
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            if (ᜉ == FontStyle.Undefined)
            {
                ComputeStyle();
            }

            return ᜉ;
        }
    }

    /// <summary>
    /// When this.ᜌ() is zero, falls back to the first right item and then to the first left item; a
    /// line with no items anywhere throws InvalidOperationException.
    /// </summary>
    internal override PointF Location
    {
        get
        {
            if (this.ᜌ() != 0)
            {
                return base.Location;
            }

            if (this.ᜅ)
            {
                return this.mgb.ᜀ(0).Location;
            }

            if (this.mfz)
            {
                return this.mga.ᜀ(0).Location;
            }

            this.ᜌ();

            throw new InvalidOperationException(PdfResetAction.b("", 2));
        }
        // The offset is taken from base.Location, not from this getter, and the same offset moves
        // the main items, both side groups and mgc, so mgc is shifted rather than recomputed.
        // Example: a base location of (10,20) and a value of (15,18) give an offset of (5,-2).
        set
        {
            PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            ᜁ(offset);

            if (this.ᜅ)
            {
                this.mgb.ᜁ(offset);
            }

            if (this.mfz)
            {
                this.mga.ᜁ(offset);
            }

            this.mgc.X = this.mgc.X + offset.X;
            this.mgc.Y = this.mgc.Y + offset.Y;
        }
    }

    /// <summary>
    /// Both side flags are set only by the Append methods and are never cleared in this class.
    /// </summary>
    internal bool HasRight
    {
        get
        {
            return this.ᜅ;
        }
    }

    internal bool HasLeft
    {
        get
        {
            return this.mfz;
        }
    }
}
