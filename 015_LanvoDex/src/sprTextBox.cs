/*
 * Models a text box made of main lines plus two optional side collections: lyh, which ᜂ fills and
 * flags with ᜅ, and lyg, which ᜁ fills and flags with lyf. The constructors and the merge method
 * ᜀ(spr᮴) add content and reset the cached font style ᜉ to Undefined, so ᜈ() recomputes it from
 * character counts on first use. ᜀ(bool, mode, float, float) wraps every line in an sprᯓ row. It
 * tags lyg lines Superscript and lyh lines Subscript, sorts all rows, and joins neighbouring rows
 * with computed gap strings. It returns them interleaved with qk entries. Rectangle registration,
 * location, moving and text all handle the side collections along with the main lines.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class sprᤶ : sprḭ
{
    /// <summary>
    /// Copies each element of source in index order and calls ᜁ() after every addition; the style
    /// reset at the end makes the first ᜈ() call compute it.
    /// </summary>
    internal sprᤶ(sprḭ source)
    {
        for (int index = 0; index < source.ᜌ(); index++)
        {
            this.ᜀ(source.ᜀ(index));
            this.ᜁ();
        }
        this.ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// For each row, adds the element from row.ᜇ(), then calls row.ᜆ(), then ᜁ(), in that order.
    /// </summary>
    internal sprᤶ(sprᣥ rows)
    {
        foreach (gm row in rows)
        {
            this.ᜀ(row.ᜇ());
            row.ᜆ();
            this.ᜁ();
        }
        this.ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Like every constructor here, it ends with ᜁ() and an Undefined style, so ᜈ() computes the
    /// style lazily.
    /// </summary>
    internal sprᤶ(ArrayList elements) : base(elements)
    {
        this.ᜁ();
        this.ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal sprᤶ(sprῆ line) : base(line)
    {
        this.ᜁ();
        this.ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// After base registration, registers the main rectangle under sprḑ.llc. It then registers
    /// lyh's rectangle under sprḑ.ᜁ and lyg's under sprḑ.ᜂ, each only when its flag is set.
    /// </summary>
    internal override void ᜀ(sprᴆ target)
    {
        base.ᜀ(target);
        sprḑ.ᜀ(target, this.ᜆ(), sprḑ.llc);

        if (this.ᜅ)
        {
            this.lyh.ᜀ(target);
            sprḑ.ᜀ(target, this.lyh.ᜆ(), sprḑ.ᜁ);
        }
        if (this.lyf)
        {
            this.lyg.ᜀ(target);
            sprḑ.ᜀ(target, this.lyg.ᜆ(), sprḑ.ᜂ);
        }
    }

    /// <summary>
    /// Returns false, leaving ᜉ untouched, when the element is none of the handled types.
    /// </summary>
    internal override bool ᜀ(spr᮴ element)
    {
        bool merged = true;

        if (element is sprῆ || element is qk)
        {
            base.ᜀ(element);
        }
        else
        {
            // The sprᤶ test must come before the sprḭ test because sprᤶ derives from sprḭ.
            // Otherwise another text box would lose its side collections. Its main elements join
            // this main list, its lyh items go through ᜂ and its lyg items through ᜁ, so each side
            // keeps its role.
            sprᤶ textBox = element as sprᤶ;
            if (textBox != null)
            {
                for (int index = 0; index < textBox.ᜌ(); index++)
                {
                    this.ᜀ(textBox.ᜀ(index));
                }

                if (textBox.ᜅ)
                {
                    for (int index = 0; index < textBox.lyh.ᜌ(); index++)
                    {
                        this.ᜂ(textBox.lyh.ᜀ(index));
                    }
                }

                if (textBox.lyf)
                {
                    for (int index = 0; index < textBox.lyg.ᜌ(); index++)
                    {
                        this.ᜁ(textBox.lyg.ᜀ(index));
                    }
                }
            }
            else
            {
                // Plain row sets and ei groups contribute only the element held by each row.
                sprḭ rowSet = element as sprḭ;
                if (rowSet != null)
                {
                    foreach (gm row in rowSet)
                    {
                        this.ᜀ(row.ᜇ());
                    }
                }
                else
                {
                    ei group = element as ei;
                    if (group != null)
                    {
                        foreach (gm row in group)
                        {
                            this.ᜀ(row.ᜇ());
                        }
                    }
                    else
                    {
                        merged = false;
                    }
                }
            }
        }

        // Only a successful merge invalidates the cached style.
        if (merged)
        {
            this.ᜁ();
            this.ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return merged;
    }

    /// <summary>
    /// Sets lyf and creates lyg before checking the element type, so an element that throws still
    /// leaves lyf true and lyg allocated.
    /// </summary>
    internal void ᜁ(spr᮴ element)
    {
        this.lyf = true;

        if (this.lyg == null)
        {
            this.lyg = new sprḭ();
        }

        if (element is sprῆ)
        {
            this.lyg.ᜀ(element);
        }
        else if (element is sprᤶ)
        {
            // Everything from a nested text box lands in this.lyg: its main elements, its lyh
            // items and its lyg items, so their distinction is lost.
            sprᤶ textBox = (sprᤶ)element;

            for (int index = 0; index < textBox.ᜌ(); index++)
            {
                this.lyg.ᜀ(textBox.ᜀ(index));
            }

            if (textBox.ᜅ)
            {
                for (int index = 0; index < textBox.lyh.ᜌ(); index++)
                {
                    this.lyg.ᜀ(textBox.lyh.ᜀ(index));
                }
            }

            if (textBox.lyf)
            {
                for (int index = 0; index < textBox.lyg.ᜌ(); index++)
                {
                    this.lyg.ᜀ(textBox.lyg.ᜀ(index));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }

        this.ᜁ();
    }

    /// <summary>
    /// Mirrors ᜁ(spr᮴) but fills lyh and sets ᜅ, including the flattening of a nested text box.
    /// </summary>
    internal void ᜂ(spr᮴ element)
    {
        this.ᜅ = true;

        if (this.lyh == null)
        {
            this.lyh = new sprḭ();
        }

        if (element is sprῆ)
        {
            this.lyh.ᜀ(element);
        }
        else if (element is sprᤶ)
        {
            sprᤶ textBox = (sprᤶ)element;

            for (int index = 0; index < textBox.ᜌ(); index++)
            {
                this.lyh.ᜀ(textBox.ᜀ(index));
            }

            if (textBox.ᜅ)
            {
                for (int index = 0; index < textBox.lyh.ᜌ(); index++)
                {
                    this.lyh.ᜀ(textBox.lyh.ᜀ(index));
                }
            }

            if (textBox.lyf)
            {
                for (int index = 0; index < textBox.lyg.ᜌ(); index++)
                {
                    this.lyh.ᜀ(textBox.lyg.ᜀ(index));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }

        this.ᜁ();
    }

    /// <summary>
    /// Counts characters of each element's text per style flag, turns the counts into fractions of
    /// all characters, and sets every flag whose fraction exceeds ᜊ.
    /// </summary>
    private void CalculateFontStyle()
    {
        float[] shares = new float[3];
        int total = 0;

        for (int index = 0; index < this.ᜌ(); index++)
        {
            // An element can count toward several shares: bold italic text adds its length to both
            // shares[1] and shares[2].
            if ((base.ᜀ(index).ᜈ() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
                == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                shares[0] += base.ᜀ(index).ᜋ().Length;
            }

            if ((base.ᜀ(index).ᜈ() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
                == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                shares[1] += base.ᜀ(index).ᜋ().Length;
            }

            if ((base.ᜀ(index).ᜈ() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
                == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                shares[2] += base.ᜀ(index).ᜋ().Length;
            }

            total += base.ᜀ(index).ᜋ().Length;
        }

        // With no characters at all, 0f/0 gives NaN, no share passes the test, and the style
        // becomes Mixed.
        for (int index = 0; index < 3; index++)
        {
            shares[index] /= total;
        }

        bool found = false;

        // With ᜊ = 0.7, a box where 80 of 100 characters are bold gives 0.8 and sets Bold. A split
        // of 60 bold and 40 italic passes nothing and falls back to Mixed. Text that is entirely
        // bold italic sets both Bold and Italic.
        for (int index = 0; index < 3; index++)
        {
            if (shares[index] > ᜊ)
            {
                switch (index)
                {
                    case 0:
                        this.ᜉ |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        found = true;
                        break;

                    case 1:
                        this.ᜉ |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        found = true;
                        break;

                    case 2:
                        this.ᜉ |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }

        if (!found)
        {
            this.ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns lyi, which ᜀ(PointF) keeps in step when the box moves.
    /// </summary>
    internal override RectangleF ᜆ()
    {
        return this.lyi;
    }

    /// <summary>
    /// Returns the rows in sorted order, with text of joined rows merged into one row and qk
    /// entries passed through in place. Returns an empty list when ᜠ() is true.
    /// </summary>
    internal ArrayList ᜀ(bool option, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float left, float spacing)
    {
        ArrayList result = new ArrayList();

        if (this.ᜠ())
        {
            return result;
        }

        // Sorting with lyj fixes the row order, not the insertion order of CollectRows.
        ArrayList rows = this.CollectRows(option);
        // pending holds joined text not yet assigned to a row, and extra counts the gap characters
        // inserted into it. carry is passed by reference to every spacing call, so a spacing
        // remainder flows from one row to the next.
        StringBuilder pending = new StringBuilder(this.ᜌ());
        sprᯓ current = null;
        sprᯓ previous = null;
        int extra = 0;
        float carry = 0f;

        for (int index = 0; index < rows.Count; index++)
        {
            sprᯓ row = rows[index] as sprᯓ;

            if (row == null)
            {
                // A qk entry ends the current join, flushes current with its pending text, and is
                // added right after it.
                qk other = rows[index] as qk;
                if (other != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.ᜃ());

                        if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            // The gap is measured in units of current.ᜆ(), and padding starts only
                            // above 0.6 of a unit. A ratio of 2.7 gives whole 2 with fraction 0.7
                            // > 0.6, so 3 spaces; 1.3 gives 1 space; 0.5 gives none.
                            double ratio = (other.ᜆ().Right - current.ᜉ().Right) / current.ᜆ();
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
                        current.ᜀ(current.ᜈ() + extra);

                        if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(row.ᜁ());
                        }

                        result.Add(current);
                    }

                    // Clearing previous means the final tail step only joins rows that come after
                    // the last qk.
                    previous = null;
                    current = null;
                    result.Add(other);
                    pending.Length = 0;
                    extra = 0;
                }
            }
            else
            {
                // Only the first entry in sorted order gets leading padding, measured from left.
                if (index == 0)
                {
                    string lead = row.ᜀ(left, spacing, ref carry);
                    if (lead.Length > 0)
                    {
                        row.ᜀ(string.Concat(lead, row.ᜃ()));
                    }
                }

                if (current != null)
                {
                    pending.Append(current.ᜃ());
                    // The gap runs from current's right edge, its ᜌ() plus its width, to this row.
                    string gap = row.ᜀ(current.ᜌ() + current.ᜄ().Width, spacing, ref carry);
                    extra += gap.Length;

                    if (gap.Length > 0)
                    {
                        pending.Append(gap);
                    }

                    // When row.ᜀ(current) is false, the text gathered so far, which includes
                    // current and the gap, becomes current's text and current is emitted. When it
                    // is true, pending keeps growing into the next output.
                    if (!row.ᜀ((object)current))
                    {
                        current.ᜀ(pending.ToString());
                        current.ᜀ(current.ᜈ() + extra);
                        pending.Length = 0;
                        extra = 0;

                        // Superscript and subscript rows flushed here take a value from the
                        // following row through row.ᜁ().
                        if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(row.ᜁ());
                        }

                        result.Add(current);
                    }
                }
            }

            // previous trails current by one row and is read only by the tail step.
            if (current != null)
            {
                previous = current;
            }
            // After a qk entry, row is null, so the join restarts empty.
            current = row;
        }

        // An empty row list, or one that ends with a qk entry, leaves no trailing row to add.
        if (current == null)
        {
            return result;
        }

        // Leftover pending text is prefixed onto the last row with the tail gap between them.
        // extra grows by one more when the tail equals the fixed string.
        if (pending.Length != 0 && previous != null)
        {
            string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spacing, ref carry);
            if (tail == LanvoDex.Actions.PdfNamedAction.b("", 13))
            {
                extra++;
            }

            current.ᜀ(current.ᜈ() + extra);
            current.ᜀ(string.Concat(pending.ToString(), tail, current.ᜃ()));
        }

        result.Add(current);
        return result;
    }

    /// <summary>
    /// Lines from lyg become Superscript rows, lines from lyh Subscript rows and main lines Regular
    /// rows. qk entries are kept as they are, and other element kinds are dropped.
    /// </summary>
    private ArrayList CollectRows(bool option)
    {
        ArrayList rows = new ArrayList();

        if (this.lyf)
        {
            foreach (gm item in this.lyg)
            {
                sprῆ line = item.ᜇ() as sprῆ;
                if (line != null)
                {
                    rows.Add(new sprᯓ(line, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (this.ᜅ)
        {
            foreach (gm item in this.lyh)
            {
                sprῆ line = item.ᜇ() as sprῆ;
                if (line != null)
                {
                    rows.Add(new sprᯓ(line, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (gm item in this)
        {
            sprῆ line = item.ᜇ() as sprῆ;
            if (line != null)
            {
                rows.Add(new sprᯓ(line, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                qk other = item.ᜇ() as qk;
                if (other != null)
                {
                    rows.Add(other);
                }
            }
        }

        rows.Sort(lyj);
        return rows;
    }

    /// <summary>
    /// Collects lyh items first, then lyg items; main elements are not included.
    /// </summary>
    internal sprᣥ ᜄ()
    {
        sprᣥ rows = new sprᣥ();

        if (this.ᜅ)
        {
            foreach (gm item in this.lyh)
            {
                rows.ᜄ(item);
            }
        }

        if (this.lyf)
        {
            foreach (gm item in this.lyg)
            {
                rows.ᜄ(item);
            }
        }

        return rows;
    }

    /// <summary>
    /// Without side collections, the base text is used unchanged.
    /// </summary>
    internal override string ᜋ()
    {
        if (this.ᜅ || this.lyf)
        {
            ArrayList elements = new ArrayList();

            for (int index = 0; index < this.ᜌ(); index++)
            {
                elements.Add(base.ᜀ(index));
            }

            if (this.ᜅ)
            {
                for (int index = 0; index < this.lyh.ᜌ(); index++)
                {
                    elements.Add(this.lyh.ᜀ(index));
                }
            }

            if (this.lyf)
            {
                for (int index = 0; index < this.lyg.ᜌ(); index++)
                {
                    elements.Add(this.lyg.ᜀ(index));
                }
            }

            // The combined list is passed to sprṮ.ᜁ before concatenation, so its text follows the
            // list as sprṮ.ᜁ leaves it.
            sprṮ.ᜁ(elements);

            StringBuilder text = new StringBuilder();
            for (int index = 0; index < elements.Count; index++)
            {
                text.Append(((spr᮴)elements[index]).ᜋ());
            }

            // The fixed suffix is added only on this path.
            text.Append(LanvoDex.Actions.PdfNamedAction.b("", 17));
            return text.ToString();
        }
        else
        {
            return base.ᜋ();
        }
    }

    /// <summary>
    /// Caches the style in ᜉ; any successful merge or construction sets it back to Undefined.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜈ()
    {
        if (this.ᜉ == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
        {
            this.CalculateFontStyle();
        }
        return this.ᜉ;
    }

    /// <summary>
    /// Takes the location from the main lines first, then from the first lyh item, then from the
    /// first lyg item, and throws when none applies.
    /// </summary>
    internal override PointF ᜂ()
    {
        if (this.ᜌ() != 0)
        {
            return base.ᜂ();
        }
        else if (this.ᜅ)
        {
            return this.lyh.ᜀ(0).ᜂ();
        }
        else if (this.lyf)
        {
            return this.lyg.ᜀ(0).ᜂ();
        }
        else
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
    }

    /// <summary>
    /// The shift comes from base.ᜂ(), the main lines' location, not from this override. Moving from
    /// (10,20) to (15,18) shifts the main lines, both side collections and lyi by (5,-2).
    /// </summary>
    internal override void ᜀ(PointF location)
    {
        PointF shift = new PointF(location.X - base.ᜂ().X, location.Y - base.ᜂ().Y);

        this.ᜁ(shift);

        if (this.ᜅ)
        {
            this.lyh.ᜁ(shift);
        }

        if (this.lyf)
        {
            this.lyg.ᜁ(shift);
        }

        this.lyi.X += shift.X;
        this.lyi.Y += shift.Y;
    }

    internal bool ᜇ()
    {
        return this.ᜅ;
    }

    internal bool ᜃ()
    {
        return this.lyf;
    }

    /// <summary>
    /// Sets the 0.7 threshold used by CalculateFontStyle and the comparer lyj used to sort rows in
    /// CollectRows.
    /// </summary>
    static sprᤶ()
    {
        ᜊ = 0.7f;
        lyj = sprᯓ.ᜀ();
    }
}
