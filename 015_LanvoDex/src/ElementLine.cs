/*
 * Treats a set of layout elements as one line that may span several element groups, reached by a
 * flat index through GetElement and TotalCount. Text fragments added through AddElement are
 * snapped to a baseline taken from the first fragment, so they line up vertically. Translate
 * shifts every element, MaxWidth sums element widths, and AverageSpacing blends the elements' own
 * spacing with the gaps between neighbours.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using LanvoDex.Actions;

[DefaultMember("Item")]
internal partial class ElementLine : ElementGroup
{
    internal ElementLine()
    {
        this.baseline = ElementLine.unsetBaseline;
    }

    internal ElementLine(ArrayList elements)
    {
        this.baseline = ElementLine.unsetBaseline;
        // Adds the whole list as one group directly, bypassing AddElement, so text fragments in it
        // are not baseline-aligned.
        this.lineGroups.AddGroup(elements);
    }

    internal ElementLine(ElementEnumerator element)
    {
        this.baseline = ElementLine.unsetBaseline;
        // A line argument is flattened: its elements go one by one through AddElement so text
        // fragments get aligned, while any other element is added as a single item.
        ElementLine line = element as ElementLine;
        if (line != null)
        {
            for (int i = 0; i < line.TotalCount(); i++)
            {
                this.AddElement(line.GetElement(i));
            }
        }
        else
        {
            this.AddElement(element);
        }
    }

    internal ElementRange CreateRange(int count)
    {
        return new ElementRange(0, count, this.lineGroups);
    }

    internal override bool AddElement(ElementEnumerator element)
    {
        TextFragment fragment = element as TextFragment;
        if (fragment != null)
        {
            this.AlignBaseline(fragment);
        }
        return base.AddElement(element);
    }

    /// <summary>
    /// The first fragment fixes the baseline from its Y offset; later fragments keep their X and
    /// move onto it, so with baseline 50 a fragment at (30, 52) ends at (30, 50).
    /// </summary>
    private void AlignBaseline(TextFragment fragment)
    {
        if (this.baseline == ElementLine.unsetBaseline)
        {
            this.baseline = fragment.Offset().Y;
            return;
        }
        PointF location = fragment.Offset();
        if (location.Y == this.baseline)
        {
            return;
        }
        PointF current = fragment.Offset();
        fragment.SetLocation(new PointF(current.X, this.baseline));
    }

    internal void Translate(PointF delta)
    {
        for (int i = 0; i < this.TotalCount(); i++)
        {
            PointF location = this.GetElement(i).Offset();
            this.GetElement(i).SetLocation(new PointF(location.X + delta.X, location.Y + delta.Y));
        }
    }

    /// <summary>
    /// Averages n element spacings and n-1 neighbour distances over 2n-1 values, e.g. spacings 2
    /// and 4 with a gap of 6 give 12/3 = 4; an empty line gives 0.
    /// </summary>
    internal override float AverageSpacing()
    {
        float total = this.TotalCount() > 0 ? this.GetElement(this.TotalCount() - 1).AverageSpacing() : 0f;
        for (int i = 0; i < this.TotalCount() - 1; i++)
        {
            total += (float)GeometryHelper.Distance(this.GetElement(i), this.GetElement(i + 1));
            total += this.GetElement(i).AverageSpacing();
        }
        if (this.TotalCount() > 0)
        {
            return total / (2 * this.TotalCount() - 1);
        }
        return 0f;
    }

    /// <summary>
    /// Maps a flat index across groups by subtracting each group's count: with groups of 3 and 2,
    /// index 4 becomes index 1 of the second group; negative or too large indexes throw
    /// InvalidOperationException.
    /// </summary>
    internal ElementEnumerator GetElement(int index)
    {
        if (this.GroupCount() == 1)
        {
            if (index < 0 || index >= this.lineGroups.GetGroup(0).Count)
            {
                throw new InvalidOperationException(PdfNamedAction.b("ᡙ䜛䡝⬟", 8));
            }
            return (ElementEnumerator)this.lineGroups.GetGroup(0)[index];
        }
        if (this.GroupCount() > 1 && index >= 0)
        {
            for (int i = 0; i < this.lineGroups.Count(); i++)
            {
                if (index < this.lineGroups.GetGroup(i).Count)
                {
                    return (ElementEnumerator)this.lineGroups.GetGroup(i)[index];
                }
                index -= this.lineGroups.GetGroup(i).Count;
            }
        }
        throw new InvalidOperationException(PdfNamedAction.b("ᡙ䜛䡝⬟", 8));
    }

    internal override float MaxWidth()
    {
        float total = 0f;
        foreach (ElementRange range in this)
        {
            total += range.GetElement().MaxWidth();
        }
        return total;
    }

    internal int GroupCount()
    {
        return this.ElementCount();
    }

    /// <summary>
    /// Takes the first element's offset, so an empty line throws from GetElement.
    /// </summary>
    internal override PointF Offset()
    {
        return this.GetElement(0).Offset();
    }

    internal override void SetLocation(PointF location)
    {
        base.SetLocation(location);
    }

    internal int TotalCount()
    {
        if (this.lineGroups.Count() == 1)
        {
            return this.lineGroups.GetGroup(0).Count;
        }
        int count = 0;
        for (int i = 0; i < this.lineGroups.Count(); i++)
        {
            count += this.lineGroups.GetGroup(i).Count;
        }
        return count;
    }

    /// <summary>
    /// -1 marks a baseline that no fragment has set yet.
    /// </summary>
    static ElementLine()
    {
        ElementLine.unsetBaseline = -1f;
    }
}
