/*
 * Models a run of page elements that holds a main element list plus optional superscript and
 * subscript lists, and caches one bounding rectangle covering all three. The constructors and
 * TryAdd fill the main list, while AppendSuperscript and AppendSubscript fill the side lists and
 * raise their flags; each of these recomputes the cached bounds through UpdateBounds. The
 * constructors and TryAdd reset the style cache to Undefined, so Style recomputes it lazily
 * through ComputeStyle on the next call. BreakIntoLines gathers fragments and images from all
 * three lists, sorts them, and merges neighbouring fragments into emitted pieces with generated
 * gap text. Text, Origin and Translate also take the side lists into account.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class StyledTextRun : ElementList
{
    /// <summary>
    /// Copies every element of the given list into the main list and recomputes the bounds after
    /// each one, so the cached rectangle is current even if appending fails partway.
    /// </summary>
    internal StyledTextRun(ElementList elements)
    {
        for (int i = 0; i < elements.mbj(); i++)
        {
            ((IElementSink)this).ᜀ(elements.ᜀ(i));
            this.UpdateBounds();
        }

        // Resetting to Undefined makes the first Style call run ComputeStyle instead of returning
        // a stale value.
        this.ᜉ = FontStyle.Undefined;
    }

    /// <summary>
    /// Appends each run entry's element to the main list, calls ᜆ on the entry, and then refreshes
    /// the bounds for that step.
    /// </summary>
    internal StyledTextRun(RunList runs)
    {
        foreach (RunEntry item in runs)
        {
            ((IElementSink)this).ᜀ(item.ᜇ());
            item.ᜆ();
            this.UpdateBounds();
        }

        this.ᜉ = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the items, so only the bounds and the style cache need setting
    /// here.
    /// </summary>
    internal StyledTextRun(ArrayList items) : base(items)
    {
        this.UpdateBounds();
        this.ᜉ = FontStyle.Undefined;
    }

    internal StyledTextRun(TextFragment fragment) : base(fragment)
    {
        this.UpdateBounds();
        this.ᜉ = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main content first, then the superscript list and the subscript list when their
    /// flags are set, each followed by an sprᲅ.ᜀ call with that list's own bounds.
    /// </summary>
    internal override void Render(sprἵ canvas)
    {
        base.Render(canvas);
        sprᲅ.ᜀ(canvas, Bounds(), sprᲅ.rse);
        if (skt)
        {
            ((PageElement2)sku).Render(canvas);
            sprᲅ.ᜀ(canvas, sku.Bounds(), sprᲅ.ᜁ);
        }
        if (sks)
        {
            ((PageElement2)ᜆ).Render(canvas);
            sprᲅ.ᜀ(canvas, ᜆ.Bounds(), sprᲅ.ᜂ);
        }
    }

    /// <summary>
    /// Returns false only when the element matches none of the handled types; on success the bounds
    /// are recomputed and the style cache is invalidated.
    /// </summary>
    internal override bool TryAdd(PageElement2 element)
    {
        bool added = true;
        // Single fragments and images go straight to the base list, and added stays true whatever
        // the base call does.
        if (element is TextFragment || element is ImageElement)
        {
            base.TryAdd(element);
        }
        else
        {
            // Merging another run keeps roles: its main elements join this main list, and its
            // superscript and subscript elements go through AppendSuperscript and AppendSubscript,
            // so the matching flags get set here too.
            StyledTextRun run = element as StyledTextRun;
            if (run != null)
            {
                for (int i = 0; i < run.mbj(); i++)
                {
                    ((IElementSink)this).ᜀ(run.ᜀ(i));
                }
                if (run.skt)
                {
                    for (int j = 0; j < run.sku.mbj(); j++)
                    {
                        this.AppendSuperscript(run.sku.ᜀ(j));
                    }
                }
                if (run.sks)
                {
                    for (int k = 0; k < run.ᜆ.mbj(); k++)
                    {
                        this.AppendSubscript(run.ᜆ.ᜀ(k));
                    }
                }
            }
            else
            {
                // Plain lists and sequences are flattened: the element of each run entry is
                // appended to the main list, with no superscript or subscript handling.
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (RunEntry entry in list)
                    {
                        ((IElementSink)this).ᜀ(entry.ᜇ());
                    }
                }
                else
                {
                    ElementSequence sequence = element as ElementSequence;
                    if (sequence != null)
                    {
                        foreach (RunEntry entry in sequence)
                        {
                            ((IElementSink)this).ᜀ(entry.ᜇ());
                        }
                    }
                    else
                    {
                        // Nothing was appended, so the bounds and style cache below are left
                        // untouched.
                        added = false;
                    }
                }
            }
        }
        if (added)
        {
            this.UpdateBounds();
            this.ᜉ = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Sets the subscript flag and creates the ᜆ list on first use, before any element is checked,
    /// so the flag is raised even if the element is then rejected.
    /// </summary>
    internal void AppendSubscript(PageElement2 element)
    {
        this.sks = true;
        if (this.ᜆ == null)
        {
            this.ᜆ = new ElementList();
        }
        // A single fragment is appended directly; any other type except StyledTextRun throws.
        if (element is TextFragment)
        {
            ((IElementSink)this.ᜆ).ᜀ(element);
        }
        else
        {
            // A whole run is flattened into the subscript list: its main, superscript and
            // subscript elements all land in ᜆ, so their separate roles are lost.
            StyledTextRun run = element as StyledTextRun;
            if (run == null)
            {
                throw new InvalidOperationException("");
            }
            for (int i = 0; i < run.mbj(); i++)
            {
                ((IElementSink)this.ᜆ).ᜀ(run.ᜀ(i));
            }
            if (run.skt)
            {
                for (int j = 0; j < run.sku.mbj(); j++)
                {
                    ((IElementSink)this.ᜆ).ᜀ(run.sku.ᜀ(j));
                }
            }
            if (run.sks)
            {
                for (int k = 0; k < run.ᜆ.mbj(); k++)
                {
                    ((IElementSink)this.ᜆ).ᜀ(run.ᜆ.ᜀ(k));
                }
            }
        }
        // Unlike TryAdd, this does not reset the style cache, because ComputeStyle only reads the
        // main list.
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirror of AppendSubscript for the sku list and the skt flag, with the same flattening of a
    /// run's three parts and the same exception for other types.
    /// </summary>
    internal void AppendSuperscript(PageElement2 element)
    {
        this.skt = true;
        if (this.sku == null)
        {
            this.sku = new ElementList();
        }
        if (element is TextFragment)
        {
            ((IElementSink)this.sku).ᜀ(element);
        }
        else
        {
            StyledTextRun run = element as StyledTextRun;
            if (run == null)
            {
                throw new InvalidOperationException("");
            }
            for (int i = 0; i < run.mbj(); i++)
            {
                ((IElementSink)this.sku).ᜀ(run.ᜀ(i));
            }
            if (run.skt)
            {
                for (int j = 0; j < run.sku.mbj(); j++)
                {
                    ((IElementSink)this.sku).ᜀ(run.sku.ᜀ(j));
                }
            }
            if (run.sks)
            {
                for (int k = 0; k < run.ᜆ.mbj(); k++)
                {
                    ((IElementSink)this.sku).ᜀ(run.ᜆ.ᜀ(k));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Rebuilds skv by taking the rectangle from RectangleHelper.ᜌ and widening it to cover every
    /// side-list element; the base call comes first.
    /// </summary>
    private void UpdateBounds()
    {
        base.__n8e460346e8391531988bbcb9();
        this.skv = RectangleHelper.ᜌ();
        // For subscripts, the rectangle is stretched upward and to both sides. Example: skv spans
        // Left 10 to Right 50 and an element spans 5 to 60; the left step adds 5 to Width and sets
        // X to 5, then the right step adds 10 more.
        if (this.sks)
        {
            for (int i = 0; i < this.ᜆ.mbj(); i++)
            {
                if (this.skv.Top > this.ᜆ.ᜀ(i).Bounds().Top)
                {
                    // Height is increased by the same amount Y moves up, so the bottom edge stays
                    // where it was.
                    this.skv.Height += this.skv.Top - this.ᜆ.ᜀ(i).Bounds().Top;
                    this.skv.Y = this.ᜆ.ᜀ(i).Bounds().Y;
                }
                if (this.skv.Left > this.ᜆ.ᜀ(i).Bounds().Left)
                {
                    this.skv.Width += this.skv.Left - this.ᜆ.ᜀ(i).Bounds().Left;
                    this.skv.X = this.ᜆ.ᜀ(i).Bounds().X;
                }
                if (this.skv.Right < this.ᜆ.ᜀ(i).Bounds().Right)
                {
                    this.skv.Width += this.ᜆ.ᜀ(i).Bounds().Right - this.skv.Right;
                }
            }
        }
        // For superscripts, the rectangle is stretched downward and to both sides, using the same
        // width arithmetic as the subscript loop.
        if (this.skt)
        {
            for (int j = 0; j < this.sku.mbj(); j++)
            {
                if (this.skv.Bottom < this.sku.ᜀ(j).Bounds().Bottom)
                {
                    this.skv.Height += this.sku.ᜀ(j).Bounds().Bottom - this.skv.Bottom;
                }
                if (this.skv.Left > this.sku.ᜀ(j).Bounds().Left)
                {
                    this.skv.Width += this.skv.Left - this.sku.ᜀ(j).Bounds().Left;
                    this.skv.X = this.sku.ᜀ(j).Bounds().X;
                }
                if (this.skv.Right < this.sku.ᜀ(j).Bounds().Right)
                {
                    this.skv.Width += this.sku.ᜀ(j).Bounds().Right - this.skv.Right;
                }
            }
        }
    }

    /// <summary>
    /// Counts, per style bit, how many characters of the main list carry it, turns each count into
    /// a share of all characters, and sets each bit whose share exceeds skw (0.7). Example: 10
    /// characters with 8 bold gives a bold share of 0.8, so Bold is set. If no share passes, the
    /// result is Mixed.
    /// </summary>
    private void ComputeStyle()
    {
        // Slots 0, 1 and 2 hold the Regular, Bold and Italic counts. A fragment can add to several
        // slots when its style combines bits.
        float[] array = new float[3];
        int totalLength = 0;
        for (int i = 0; i < this.mbj(); i++)
        {
            if ((base.ᜀ(i).Style() & FontStyle.Regular) == FontStyle.Regular)
            {
                array[0] += base.ᜀ(i).Text().Length;
            }
            if ((base.ᜀ(i).Style() & FontStyle.Bold) == FontStyle.Bold)
            {
                array[1] += base.ᜀ(i).Text().Length;
            }
            if ((base.ᜀ(i).Style() & FontStyle.Italic) == FontStyle.Italic)
            {
                array[2] += base.ᜀ(i).Text().Length;
            }
            totalLength += base.ᜀ(i).Text().Length;
        }
        // With no characters this is a float 0/0, so each share becomes NaN, every later
        // comparison fails, and the style ends up Mixed.
        for (int j = 0; j < 3; j++)
        {
            array[j] /= totalLength;
        }
        bool flag = false;
        for (int k = 0; k < 3; k++)
        {
            if (array[k] > skw)
            {
                switch (k)
                {
                    case 0:
                        this.ᜉ |= FontStyle.Regular;
                        flag = true;
                        break;
                    case 1:
                        this.ᜉ |= FontStyle.Bold;
                        flag = true;
                        break;
                    case 2:
                        this.ᜉ |= FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        if (!flag)
        {
            this.ᜉ = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the rectangle that UpdateBounds and Translate maintain, not a fresh union of the
    /// children.
    /// </summary>
    internal override RectangleF Bounds()
    {
        return this.skv;
    }

    /// <summary>
    /// Walks the sorted fragments with current as the pending piece and stringBuilder holding text
    /// gathered for it. When next.ᜀ(current) is false, the gathered text is written into current
    /// and current is emitted. An image flushes the pending piece and is emitted on its own.
    /// </summary>
    internal ArrayList BreakIntoLines(bool flag, RecognitionMode mode, float offset, float unit)
    {
        ArrayList arrayList = new ArrayList();
        // When ᜡ is true the result is empty.
        if (this.ᜡ())
        {
            return arrayList;
        }
        // Subscript, superscript and main fragments are mixed into one list and then sorted by the
        // comparer ᜋ.
        ArrayList fragments = this.CollectFragments(flag);
        StringBuilder stringBuilder = new StringBuilder(this.mbj());
        spr᭯ current = null;
        spr᭯ previous = null;
        int padding = 0;
        float position = 0f;
        for (int i = 0; i < fragments.Count; i++)
        {
            spr᭯ next = fragments[i] as spr᭯;
            if (next != null)
            {
                // Only the first fragment gets leading text computed from the caller's offset;
                // position is passed by ref through every later gap call.
                if (i == 0)
                {
                    string lead = next.ᜀ(offset, unit, ref position);
                    if (lead.Length > 0)
                    {
                        next.ᜀ(string.Concat(lead, next.ᜊ()));
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.ᜊ());
                    // Gap text is computed from the pending piece's end (ᜌ plus the width of ᜋ).
                    // padding counts the gap characters and is added to the piece's ᜅ value on
                    // flush.
                    string gap = next.ᜀ(current.ᜌ() + current.ᜋ().Width, unit, ref position);
                    padding += gap.Length;
                    if (gap.Length > 0)
                    {
                        stringBuilder.Append(gap);
                    }
                    if (!next.ᜀ((object)current))
                    {
                        current.ᜀ(stringBuilder.ToString());
                        current.ᜀ(current.ᜅ() + padding);
                        stringBuilder.Length = 0;
                        padding = 0;
                        // A piece outside the main text also takes a value from the following
                        // fragment before being emitted.
                        if (current.ᜃ() != SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(next.ᜁ());
                        }
                        arrayList.Add(current);
                    }
                }
            }
            else
            {
                // An image ends the pending piece. In the default mode, spaces are appended to
                // stand for the distance from the piece's right edge to the image's right edge.
                ImageElement image = fragments[i] as ImageElement;
                if (image != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.ᜊ());
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            float distance = image.Bounds().Right - current.ᜋ().Right;
                            float spaceWidth = current.ᜆ();
                            // Space count rounds the distance over the space width with a 0.6
                            // threshold. Examples: 25/10 = 2.5 gives 2 spaces, 27/10 = 2.7 gives
                            // 3, and 0.5 gives none.
                            double ratio = distance / spaceWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int n = 0; n < count; n++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            stringBuilder.Append(spaces.ToString());
                        }
                        current.ᜀ(stringBuilder.ToString());
                        current.ᜀ(current.ᜅ() + padding);
                        if (current.ᜃ() != SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(next.ᜁ());
                        }
                        arrayList.Add(current);
                    }
                    // Both trackers are cleared so text after the image starts a fresh piece, and
                    // the image goes into the result right after the flushed piece.
                    previous = null;
                    current = null;
                    arrayList.Add(image);
                    stringBuilder.Length = 0;
                    padding = 0;
                }
            }
            if (current != null)
            {
                previous = current;
            }
            current = next;
        }
        // Reached when the list is empty or ends with an image; everything has already been
        // emitted.
        if (current == null)
        {
            return arrayList;
        }
        // Leftover text is prefixed to the last fragment, with tail text computed from previous.
        // An empty tail still counts one extra character of padding.
        if (stringBuilder.Length != 0 && previous != null)
        {
            string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, unit, ref position);
            if (tail == "")
            {
                padding++;
            }
            current.ᜀ(current.ᜅ() + padding);
            current.ᜀ(string.Concat(stringBuilder.ToString(), tail, current.ᜊ()));
        }
        arrayList.Add(current);
        return arrayList;
    }

    /// <summary>
    /// Wraps every text fragment from the ᜆ list, the sku list and the main list in spr᭯ with a
    /// SuperscriptStateEnum tag, keeps main-list images as they are, and sorts the result with ᜋ.
    /// Side-list images are dropped.
    /// </summary>
    private ArrayList CollectFragments(bool flag)
    {
        ArrayList arrayList = new ArrayList();
        if (this.sks)
        {
            foreach (RunEntry entry in this.ᜆ)
            {
                TextFragment fragment = entry.ᜇ() as TextFragment;
                if (fragment != null)
                {
                    arrayList.Add(new spr᭯(fragment, flag, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.skt)
        {
            foreach (RunEntry entry in this.sku)
            {
                TextFragment fragment = entry.ᜇ() as TextFragment;
                if (fragment != null)
                {
                    arrayList.Add(new spr᭯(fragment, flag, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (RunEntry entry in this)
        {
            TextFragment fragment = entry.ᜇ() as TextFragment;
            if (fragment != null)
            {
                arrayList.Add(new spr᭯(fragment, flag, SuperscriptStateEnum.Regular));
            }
            else
            {
                ImageElement image = entry.ᜇ() as ImageElement;
                if (image != null)
                {
                    arrayList.Add(image);
                }
            }
        }
        arrayList.Sort(ᜋ);
        return arrayList;
    }

    /// <summary>
    /// Returns only the superscript entries followed by the subscript entries. The main list's
    /// entries are not included.
    /// </summary>
    internal RunList Runs()
    {
        RunList runList = new RunList();
        if (this.skt)
        {
            foreach (RunEntry entry in this.sku)
            {
                runList.ᜄ(entry);
            }
        }
        if (this.sks)
        {
            foreach (RunEntry entry in this.ᜆ)
            {
                runList.ᜄ(entry);
            }
        }
        return runList;
    }

    /// <summary>
    /// Without side lists this is the base text. Otherwise the main, superscript and subscript
    /// elements are gathered, passed to aps.ᜁ, and their texts are joined in the resulting list
    /// order.
    /// </summary>
    internal override string Text()
    {
        string result;
        if (this.skt || this.sks)
        {
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < base.mbj(); i++)
            {
                arrayList.Add(base.ᜀ(i));
            }
            if (this.skt)
            {
                for (int j = 0; j < this.sku.mbj(); j++)
                {
                    arrayList.Add(this.sku.ᜀ(j));
                }
            }
            if (this.sks)
            {
                for (int k = 0; k < this.ᜆ.mbj(); k++)
                {
                    arrayList.Add(this.ᜆ.ᜀ(k));
                }
            }
            aps.ᜁ(arrayList);
            StringBuilder stringBuilder = new StringBuilder();
            for (int l = 0; l < arrayList.Count; l++)
            {
                stringBuilder.Append(((PageElement2)arrayList[l]).Text());
            }
            stringBuilder.Append("");
            result = stringBuilder.ToString();
            return result;
        }
        return base.Text();
    }

    internal new RectangleF ContentBounds()
    {
        return base.ContentBounds();
    }

    /// <summary>
    /// Lazily computed and cached. The cache is cleared only by the constructors and TryAdd.
    /// </summary>
    internal override FontStyle Style()
    {
        if (this.ᜉ == FontStyle.Undefined)
        {
            this.ComputeStyle();
        }
        return this.ᜉ;
    }

    /// <summary>
    /// Uses the main list's origin when it has elements, otherwise the first superscript element,
    /// then the first subscript element. A run with no elements at all throws
    /// InvalidOperationException.
    /// </summary>
    internal override PointF Origin()
    {
        PointF result;
        if (this.mbj() != 0)
        {
            result = base.Origin();
        }
        else if (this.skt)
        {
            result = this.sku.ᜀ(0).Origin();
        }
        else if (this.sks)
        {
            result = this.ᜆ.ᜀ(0).Origin();
        }
        else
        {
            throw new InvalidOperationException("");
        }
        return result;
    }

    /// <summary>
    /// Moves the main list, both side lists and the cached bounds by one shared offset, so their
    /// relative layout is kept. Example: target (100, 50) with base origin (90, 40) shifts
    /// everything by (10, 10).
    /// </summary>
    internal override void Translate(PointF target)
    {
        // The offset is measured from base.Origin, which is the main list's origin, not the
        // fallback that Origin uses for an empty main list.
        PointF offset = new PointF(target.X - base.Origin().X, target.Y - base.Origin().Y);
        this.ᜁ(offset);
        if (this.skt)
        {
            this.sku.ᜁ(offset);
        }
        if (this.sks)
        {
            this.ᜆ.ᜁ(offset);
        }
        // Shifting skv directly avoids a full UpdateBounds pass, since every child moved by the
        // same amount.
        this.skv.X += offset.X;
        this.skv.Y += offset.Y;
    }

    /// <summary>
    /// True once AppendSuperscript has run, including through TryAdd merging a run that had
    /// superscripts.
    /// </summary>
    internal bool HasSuperscript()
    {
        return this.skt;
    }

    internal bool HasSubscript()
    {
        return this.sks;
    }

    static StyledTextRun()
    {
        // skw is the share above which ComputeStyle sets a style bit, and ᜋ is the comparer that
        // CollectFragments sorts with.
        StyledTextRun.skw = 0.7f;
        StyledTextRun.ᜋ = spr᭯.ᜀ();
    }
}
