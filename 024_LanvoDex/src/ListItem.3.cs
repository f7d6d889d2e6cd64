/// <summary>
/// Wraps an element as a bullet or numbered list entry and tests how two entries relate. Bullet
/// entries get their level at construction, while numbered entries carry integers parsed by
/// TryParseNumbering (for example "1.2." gives [1, 2]). IsSiblingOf and IsNestedIn first require
/// the same kind. Bullets are then compared by content length or horizontal position, and numbered
/// entries by their number lists. For numbered entries, the successor and child predicates set a
/// shared depth that HasSamePrefix then checks. ComputeIndent must run before Indent is read.
/// </summary>
internal class ListItem
{
    private const string SeparatorPattern = "[\\(]|[\\.]|[\\)]";
    private const string AlphanumericPattern = "[0-9a-zA-Z]";
    private readonly System.Collections.ArrayList numbering;
    private readonly int level;
    private readonly LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType kind;
    private readonly ElementBase3 content;
    /// <summary>
    /// -1 means not yet computed, and Indent throws while it holds.
    /// </summary>
    private float indent = -1f;
    internal ListItem(ElementBase3 content, int level)
    {
        kind = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.BulletList;
        this.content = content;
        this.level = level;
        numbering = null;
    }
    internal ListItem(ElementBase3 content, System.Collections.ArrayList numbering)
    {
        kind = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.NumberedList;
        this.content = content;
        this.numbering = numbering;
        // Numbered entries ignore this field, because Level derives the depth from the numbering
        // count.
        level = -1;
    }
    internal bool IsSiblingOf(ListItem other)
    {
        bool result = false;
        if (kind == other.kind)
        {
            // This always returns false for numbered kinds, so those fall through to the number
            // checks.
            result = HasSameBulletLength(other);
            if (!result && kind != LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.BulletList)
            {
                int depth = -1;
                // Short-circuiting keeps the depth set by the first predicate that succeeds. For
                // example, own [1,3] against other [1,2] passes at depth 1, and then index 0
                // matches.
                result = IsSameLevelSuccessor(other, ref depth)
                    || IsFirstChild(other, ref depth)
                    || IsSuccessorOfNested(other, ref depth);
                if (result)
                {
                    result = HasSamePrefix(other, depth);
                }
            }
        }
        return result;
    }
    internal bool IsNestedIn(ListItem other)
    {
        bool result = kind == other.kind;
        if (result)
        {
            if (kind == LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.BulletList)
            {
                float ownX = Content().__ne7f6c011776e8db7cd330b54().X;
                float otherX = other.Content().__ne7f6c011776e8db7cd330b54().X;
                // Nested only when the X gap exceeds the content's __n5f9c4ab08cac7457e9111a30
                // value. For example, 50 - 30 = 20 > 12.
                result = ownX - otherX > Content().__n5f9c4ab08cac7457e9111a30();
            }
            else
            {
                int depth = -1;
                result = IsFirstChild(other, ref depth) && HasSamePrefix(other, depth);
            }
        }
        return result;
    }
    private bool HasSameBulletLength(ListItem other)
    {
        if (kind == LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.BulletList)
        {
            return content.__n3fdba35f04dc8c462986c992().Length == other.content.__n3fdba35f04dc8c462986c992().Length;
        }
        return false;
    }
    private bool IsSameLevelSuccessor(ListItem other, ref int depth)
    {
        bool result = false;
        // Dereferences both numbering lists, so this suits numbered entries only.
        if (numbering.Count == other.numbering.Count)
        {
            depth = numbering.Count - 1;
            // For example, [1,3] after [1,2] gives depth 1, and 3 - 1 == 2.
            result = (int)numbering[depth] - 1 == (int)other.numbering[depth];
        }
        return result;
    }
    private bool IsFirstChild(ListItem other, ref int depth)
    {
        bool result = false;
        if (other.numbering.Count < numbering.Count)
        {
            depth = other.numbering.Count;
            // The number just past the other's last level must be 1. For example, other [2] and
            // own [2,1] gives depth 1.
            result = (int)numbering[depth] == 1;
        }
        return result;
    }
    private bool IsSuccessorOfNested(ListItem other, ref int depth)
    {
        bool result = false;
        depth = -1;
        if (other.numbering.Count > numbering.Count)
        {
            depth = numbering.Count - 1;
            // For example, own [2] after other [1,4] gives depth 0, and 2 - 1 == 1.
            result = (int)numbering[depth] - 1 == (int)other.numbering[depth];
        }
        return result;
    }
    private bool HasSamePrefix(ListItem other, int depth)
    {
        bool result = true;
        // Only the indices below depth are compared, so a depth of 0 or -1 yields true.
        for (int i = 0; i < depth; i++)
        {
            if ((int)numbering[i] != (int)other.numbering[i])
            {
                result = false;
                break;
            }
        }
        return result;
    }
    internal static bool IsSeparatorToken(string token)
    {
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[\\(]|[\\.]|[\\)]");
        if (token == "")
        {
            // An empty token counts as a separator.
            return true;
        }
        if (!regex.IsMatch(token) && token.Length == 2)
        {
            // A two-character token with no bracket or dot passes only if it ends in a newline, as
            // in "a\n".
            return token[1] == '\n';
        }
        return false;
    }
    internal static bool TryParseNumbering(string text, out System.Collections.ArrayList numbers)
    {
        bool result = false;
        numbers = new System.Collections.ArrayList();
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[\\(]|[\\.]|[\\)]");
        // "1.2)" splits into "1", "2" and "", and the empty parts are skipped below.
        string[] array = regex.Split(text);
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == "")
            {
                continue;
            }
            try
            {
                numbers.Add(System.Int32.Parse(array[i]));
                result = true;
            }
            catch (System.OverflowException)
            {
                // Overflow rejects the whole text.
                result = false;
                break;
            }
            catch (System.FormatException)
            {
                // A non-number stops parsing but keeps any earlier success. "3.a" gives [3] and
                // true, while "a.3" gives an empty list and false.
                break;
            }
        }
        return result;
    }
    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType Kind()
    {
        return kind;
    }
    internal ElementBase3 Content()
    {
        return content;
    }
    internal System.Collections.ArrayList Numbering()
    {
        return numbering;
    }
    internal int Level()
    {
        if (kind != LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.BulletList)
        {
            // For example, [1,2] is level 1.
            return numbering.Count - 1;
        }
        return level;
    }
    internal void ComputeIndent(ElementContainer container)
    {
        indent = container.__ne7f6c011776e8db7cd330b54().Left - Content().__ne7f6c011776e8db7cd330b54().Right;
        if (indent < 0f)
        {
            // Content reaching past the container's left edge is clamped to zero indent.
            indent = 0f;
        }
    }
    internal float Indent()
    {
        if (indent == -1f)
        {
            throw new System.InvalidOperationException("[note]  Assi;gnment needed[/note]");
        }
        return indent;
    }
}
