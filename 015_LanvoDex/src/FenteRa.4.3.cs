/*
 * Classifies paragraphs as bullet or numbered list items and decides whether two items belong to
 * the same list or whether one sits directly beneath another. Numbered items carry their parsed
 * number sequence, and TryParseNumbers is what turns marker text into that sequence. IsSameListAs
 * and IsAdjacentTo compare bullets by marker length or horizontal offset, and compare numbered
 * items through the private sibling, child and prefix checks. UpdateIndent must run before Indent,
 * which otherwise throws.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

class EmptyContainer
{

}
class ListItem
{
    private const string NumberPunctuationPattern = "[\\(]|[\\.]|[\\)]";
    private const string AlphanumericPattern = "[0-9a-zA-Z]";

    /// <summary>
    /// Parsed marker numbers, outermost first. This is null for bullet items, so the numeric checks
    /// below may only be reached once both items are known to be numbered.
    /// </summary>
    private readonly ArrayList numbers;
    private readonly int level;
    private readonly ListType kind;
    private readonly LayoutItem2 paragraph;
    /// <summary>
    /// A value of -1 means not yet computed. UpdateIndent clamps its result at zero, so the value
    /// can never return to -1 once set.
    /// </summary>
    private float indent = -1f;

    // Methods
    internal ListItem(LayoutItem2 paragraph, int level)
    {
        this.kind = ListType.BulletList;
        this.paragraph = paragraph;
        this.level = level;
        this.numbers = null;
    }

    internal ListItem(LayoutItem2 paragraph, ArrayList numbers)
    {
        this.kind = ListType.NumberedList;
        this.paragraph = paragraph;
        this.numbers = numbers;
        this.level = -1;
    }

    internal bool IsSameListAs(ListItem other)
    {
        bool result = false;
        // Comparing kinds first also ensures that both items' numbers are non-null, or both null,
        // before any later step reads them.
        if (this.kind != other.kind)
        {
            return result;
        }

        result = this.BulletsMatch(other);
        // Bullet items are decided by BulletsMatch alone. For numbered items BulletsMatch is
        // always false, so control falls through to the number checks.
        if (result || this.kind == ListType.BulletList)
        {
            return result;
        }

        // Each check leaves in index how many leading numbers must then be equal. For example,
        // [1,3] after [1,2] is a next sibling with index 1. [2,1] after [2] is a first child with
        // index 1. [3] after [2,4] is a return to the parent level with index 0, so no prefix is
        // compared.
        int index = -1;
        result = this.IsNextSibling(other, ref index);
        if (!result)
        {
            result = this.IsFirstChild(other, ref index);
            if (!result)
            {
                result = this.IsNextAfterChild(other, ref index);
            }
        }

        if (result)
        {
            result = this.PrefixMatches(other, index);
        }

        return result;
    }

    internal bool IsAdjacentTo(ListItem other)
    {
        bool result = (this.kind == other.kind);
        if (!result)
        {
            return result;
        }

        if (this.kind == ListType.BulletList)
        {
            RectangleF current = this.Paragraph().__ne7f6c011776e8db7cd330b54();
            RectangleF previous = other.Paragraph().__ne7f6c011776e8db7cd330b54();
            // A bullet counts as nested only when it starts to the right of the previous one by
            // more than the amount that its own paragraph reports.
            return (current.X - previous.X) > this.Paragraph().__n6f4b6612125fb3a0daecd279();
        }

        int index = -1;
        // For numbered items, adjacency means only the first-child relation, such as [4,1]
        // following [4].
        if (!this.IsFirstChild(other, ref index))
        {
            return false;
        }

        return this.PrefixMatches(other, index);
    }

    private bool BulletsMatch(ListItem other)
    {
        if (this.kind == ListType.BulletList)
        {
            return (this.paragraph.__n4ec9599fc203d176a301536c().Length == other.paragraph.__n4ec9599fc203d176a301536c().Length);
        }

        return false;
    }

    private bool IsNextSibling(ListItem other, ref int index)
    {
        bool result = false;
        if (this.numbers.Count == other.numbers.Count)
        {
            index = this.numbers.Count - 1;
            // This holds when the two lists have equal depth and only the last number goes up by
            // one. For example, [2,5] follows [2,4].
            result = ((int)this.numbers[index] - 1 == (int)other.numbers[index]);
        }

        return result;
    }

    private bool IsFirstChild(ListItem other, ref int index)
    {
        bool result = false;
        if (other.numbers.Count < this.numbers.Count)
        {
            index = other.numbers.Count;
            // The child must start at 1 at the first level below the other item's depth.
            result = ((int)this.numbers[index] == 1);
        }

        return result;
    }

    private bool IsNextAfterChild(ListItem other, ref int index)
    {
        bool result = false;
        index = -1;
        if (other.numbers.Count > this.numbers.Count)
        {
            index = this.numbers.Count - 1;
            result = ((int)this.numbers[index] - 1 == (int)other.numbers[index]);
        }

        return result;
    }

    private bool PrefixMatches(ListItem other, int count)
    {
        for (int i = 0; i < count; i++)
        {
            if ((int)this.numbers[i] != (int)other.numbers[i])
            {
                return false;
            }
        }

        return true;
    }

    internal static bool IsNumericToken(string text)
    {
        Regex pattern = new Regex(PdfNamedAction.b("", 0));
        if (text == PdfNamedAction.b("", 0))
        {
            return true;
        }

        if (text == PdfNamedAction.b("", 0))
        {
            return true;
        }

        // Any text that matches the pattern is rejected, even a two-character token ending in a
        // newline.
        if (pattern.IsMatch(text))
        {
            return false;
        }

        if (text.Length != 2)
        {
            return false;
        }

        return text[1] == '\n';
    }

    internal static bool TryParseNumbers(string text, out ArrayList numbers)
    {
        bool result = false;
        numbers = new ArrayList();
        Regex separator = new Regex(PdfNamedAction.b(" ", 4));
        string[] parts = separator.Split(text);

        for (int i = 0; i < parts.Length; i++)
        {
            // Regex.Split yields empty strings for separators at the edges or next to each other,
            // so these are skipped.
            if (parts[i] == "")
            {
                continue;
            }

            try
            {
                numbers.Add(int.Parse(parts[i]));
                result = true;
            }
            catch (OverflowException)
            {
                // An overflowing part rejects the whole text, even though numbers may already hold
                // earlier entries.
                return false;
            }
            catch (FormatException)
            {
                // Parsing stops at the first non-numeric part. The result is true if an earlier
                // part parsed, so with parts "1" and "x" numbers is [1] and the result is true.
                return result;
            }
        }

        return result;
    }

    internal ListType Kind()
    {
        return this.kind;
    }

    internal LayoutItem2 Paragraph()
    {
        return this.paragraph;
    }

    internal ArrayList Numbers()
    {
        return this.numbers;
    }

    internal int Level()
    {
        if (this.kind != ListType.BulletList)
        {
            // Depth comes from the number sequence, so [1,2,3] has level 2.
            return (this.numbers.Count - 1);
        }

        return this.level;
    }

    internal void UpdateIndent(ElementCollection2 element)
    {
        ListItem item = this;
        RectangleF elementBounds = element.__ne7f6c011776e8db7cd330b54();
        float left = elementBounds.Left;
        RectangleF paragraphBounds = this.Paragraph().__ne7f6c011776e8db7cd330b54();
        // The gap is measured from the paragraph's right edge to the element's left edge. For
        // example, left 120 and right 100 give 20, while left 90 gives -10, which is clamped to 0.
        item.indent = left - paragraphBounds.Right;
        if (this.indent < 0f)
        {
            this.indent = 0f;
        }
    }

    internal float Indent()
    {
        if (this.indent == -1f)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 3));
        }

        return this.indent;
    }
}
