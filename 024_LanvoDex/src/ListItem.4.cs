/// <summary>
/// Models one detected list entry and decides whether two entries belong together. An entry is
/// either a bullet item with a given level or a numbered item holding its parsed number sequence.
/// ParseNumberList turns a label into the integer sequence that the numbered constructor takes.
/// IsSiblingOf and IsSameListAs compare those sequences or, for bullets, text length and horizontal
/// position. The indent stays unset until UpdateIndent measures the gap to a given block, and
/// reading it before then throws.
/// </summary>
internal class ListItem
{
    private const string separatorPattern = "[\\(]|[\\.]|[\\)]";
    private const string alphanumericPattern = "[0-9a-zA-Z]";
    private readonly System.Collections.ArrayList numbers;
    private readonly int bulletLevel;
    private readonly LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType kind;
    private readonly Element element;
    private float indent = -1f;

    /// <summary>
    /// Bullet items carry an explicit level and no number sequence, so numbers stays null.
    /// </summary>
    internal ListItem(Element element, int level)
    {
        kind = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.BulletList;
        this.element = element;
        bulletLevel = level;
        numbers = null;
    }

    /// <summary>
    /// Numbered items take their level from the sequence length, and -1 marks that no bullet level
    /// applies.
    /// </summary>
    internal ListItem(Element element, System.Collections.ArrayList numbers)
    {
        kind = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.NumberedList;
        this.element = element;
        this.numbers = numbers;
        bulletLevel = -1;
    }

    internal bool IsSiblingOf(ListItem other)
    {
        if (kind != other.kind)
        {
            return false;
        }

        // Bullet items whose texts have equal length count as siblings outright.
        if (HasSameBullet(other))
        {
            return true;
        }

        // Each check sets depth to the position it compared, and HasSamePrefix then requires every
        // earlier position to match.
        int depth = -1;
        // Examples: this [1,2] with other [1,1] passes at depth 1; this [1,2,1] with other [1,2]
        // is a first child at depth 2; this [2] with other [1,3] follows the children at depth 0.
        bool related = IsNextAtSameLevel(other, ref depth)
            || IsFirstChildOf(other, ref depth)
            || IsNextAfterChildren(other, ref depth);
        if (!related)
        {
            return false;
        }

        return HasSamePrefix(other, depth);
    }

    internal bool IsSameListAs(ListItem other)
    {
        if (kind != other.kind)
        {
            return false;
        }

        if (kind == LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.BulletList)
        {
            System.Drawing.RectangleF bounds = this.Style().GetBounds();
            float left = bounds.X;
            System.Drawing.RectangleF otherBounds = other.Style().GetBounds();
            // For example, lefts of 40 and 20 with a step of 12 give 20 > 12, so the result is
            // true.
            return left - otherBounds.X > this.Style().GetIndentStep();
        }

        // Numbered items join only when this item opens a deeper level under the other and the two
        // share the prefix above it.
        int depth = -1;
        if (!IsFirstChildOf(other, ref depth))
        {
            return false;
        }

        return HasSamePrefix(other, depth);
    }

    private bool HasSameBullet(ListItem other)
    {
        if (kind == LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.BulletList)
        {
            return element.GetText().Length == other.element.GetText().Length;
        }

        return false;
    }

    /// <summary>
    /// Both sequences must be the same length, and this item's last number must be exactly one more
    /// than the other's.
    /// </summary>
    private bool IsNextAtSameLevel(ListItem other, ref int depth)
    {
        if (numbers.Count != other.numbers.Count)
        {
            return false;
        }

        depth = numbers.Count - 1;
        return (int)numbers[depth] - 1 == (int)other.numbers[depth];
    }

    /// <summary>
    /// The other sequence must be shorter, and this item's number at the first position past it
    /// must be 1; [1,2,1,1] against [1,2] checks position 2.
    /// </summary>
    private bool IsFirstChildOf(ListItem other, ref int depth)
    {
        if (other.numbers.Count >= numbers.Count)
        {
            return false;
        }

        depth = other.numbers.Count;
        return (int)numbers[depth] == 1;
    }

    /// <summary>
    /// The other sequence must be longer, and this item's last number must follow the other's
    /// number at that same position.
    /// </summary>
    private bool IsNextAfterChildren(ListItem other, ref int depth)
    {
        depth = -1;
        if (other.numbers.Count <= numbers.Count)
        {
            return false;
        }

        depth = numbers.Count - 1;
        return (int)numbers[depth] - 1 == (int)other.numbers[depth];
    }

    /// <summary>
    /// Positions 0 to depth-1 must match; with a depth of 0 the loop does nothing and the result is
    /// true.
    /// </summary>
    private bool HasSamePrefix(ListItem other, int depth)
    {
        for (int i = 0; i < depth; i++)
        {
            if ((int)numbers[i] != (int)other.numbers[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Two exact texts count as markers outright; otherwise any text the pattern matches is
    /// rejected, and what remains qualifies only if it is two characters ending in a newline.
    /// </summary>
    internal static bool IsLineEndMarker(string text)
    {
        int key = 19;
        System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex(LanvoDex.Actions.PdfNamedAction.b("", key));
        if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
        {
            return true;
        }

        if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
        {
            return true;
        }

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

    internal static bool ParseNumberList(string text, out System.Collections.ArrayList result)
    {
        int key = 14;
        bool parsed = false;
        result = new System.Collections.ArrayList();
        System.Text.RegularExpressions.Regex separator = new System.Text.RegularExpressions.Regex(LanvoDex.Actions.PdfNamedAction.b("", key));
        string[] parts = separator.Split(text);
        for (int i = 0; i < parts.Length; i++)
        {
            // Empty pieces, such as those at an edge or between adjacent separators, are skipped.
            if (parts[i] == "")
            {
                continue;
            }

            try
            {
                result.Add((object)int.Parse(parts[i]));
                parsed = true;
            }
            catch (System.OverflowException)
            {
                // A number too large for int rejects the whole label, though result keeps the
                // values added before it.
                return false;
            }
            catch (System.FormatException)
            {
                // Pieces "3", "1", "x" give [3,1] and true; if "x" comes first, the result is
                // false.
                return parsed;
            }
        }

        return parsed;
    }

    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType Kind()
    {
        return kind;
    }

    internal Element Style()
    {
        return element;
    }

    internal System.Collections.ArrayList Levels()
    {
        return numbers;
    }

    internal int Level()
    {
        if (kind != LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.BulletList)
        {
            // For numbered items the level is the zero-based depth, so [1,2,3] gives 2.
            return numbers.Count - 1;
        }

        return bulletLevel;
    }

    internal void UpdateIndent(ElementBlock block)
    {
        System.Drawing.RectangleF blockBounds = block.GetBounds();
        System.Drawing.RectangleF ownBounds = this.Style().GetBounds();
        // A block left edge of 50 and an own right edge of 42 give 8, while a block left edge of
        // 30 would give -12, which is clamped to 0. Because the result is never negative, -1
        // remains a reliable unset marker.
        indent = blockBounds.Left - ownBounds.Right;
        if (indent < 0f)
        {
            indent = 0f;
        }
    }

    internal float Indent()
    {
        int key = 14;
        // -1 is the field's initial unset value, so UpdateIndent must run before this.
        if (indent == -1f)
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        return indent;
    }
}
