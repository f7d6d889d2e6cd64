/*
 * Models one list item's marker level, either a bullet with a fixed depth or a numbered item
 * holding its sequence of level numbers, for example 2, 1, 3. IsContinuationOf and CanJoin compare
 * a level with an earlier one to decide whether the two items share a list or the new one nests
 * under it. Bullets are compared by marker length or horizontal offset, and numbered levels by
 * their number sequences. TryParseLevels builds the number list the numbered constructor takes,
 * and LayoutIndent must run before IndentWidth is read.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ListLevel
{
    private const string MarkerDelimiterPattern = "[\\(]|[\\.]|[\\)]";
    private const string AlphanumericPattern = "[0-9a-zA-Z]";

    private readonly ArrayList levelNumbers;
    private readonly int bulletDepth;
    private readonly ListType kind;
    private readonly LayoutElement source;
    /// <summary>
    /// The value -1 means LayoutIndent has not run yet, and IndentWidth throws while it holds.
    /// </summary>
    private float indentWidth = -1f;

    internal ListLevel(LayoutElement source, int depth)
    {
        this.kind = ListType.BulletList;
        this.source = source;
        this.bulletDepth = depth;
        this.levelNumbers = null;
    }

    internal ListLevel(LayoutElement source, ArrayList levelNumbers)
    {
        this.kind = ListType.NumberedList;
        this.source = source;
        this.levelNumbers = levelNumbers;
        this.bulletDepth = -1;
    }

    /// <summary>
    /// Each helper that returns true leaves in index how many leading numbers must match. For
    /// example, [1,3] after [1,2] is a next sibling with prefix 1; [1,2,1] after [1,2] is a first
    /// child with prefix 2; [2] after [1,4] follows a deeper item with prefix 0, which is always
    /// true.
    /// </summary>
    internal bool IsContinuationOf(ListLevel other)
    {
        if (this.kind != other.kind)
            return false;
        if (this.HasSameMarkerLength(other))
            return true;
        int index = -1;
        if (!this.IsNextSibling(other, ref index) && !this.IsFirstChild(other, ref index) && !this.IsNextAfterDeeper(other, ref index))
            return false;
        else
            return this.HasSamePrefix(other, index);
    }

    internal bool CanJoin(ListLevel other)
    {
        if (this.kind != other.kind)
            return false;
        // A bullet nests under another only when its marker starts further right by more than this
        // element's Scale() value.
        if (this.kind == ListType.BulletList)
            return this.Source.Bounds().X - other.Source.Bounds().X > this.Source.Scale();
        int index = -1;
        if (!this.IsFirstChild(other, ref index))
            return false;
        else
            return this.HasSamePrefix(other, index);
    }

    private bool HasSameMarkerLength(ListLevel other)
    {
        if (this.kind != ListType.BulletList)
            return false;
        else
            return this.source.Label().Length == other.source.Label().Length;
    }

    private bool IsNextSibling(ListLevel other, ref int index)
    {
        if (this.levelNumbers.Count == other.levelNumbers.Count)
        {
            index = this.levelNumbers.Count - 1;
            // True when the last number is exactly one more, so 3 follows 2.
            return (int)this.levelNumbers[index] - 1 == (int)other.levelNumbers[index];
        }
        return false;
    }

    private bool IsFirstChild(ListLevel other, ref int index)
    {
        if (other.levelNumbers.Count < this.levelNumbers.Count)
        {
            index = other.levelNumbers.Count;
            // The new level must start at 1 right below the shorter sequence, so [1,2,1] can
            // follow [1,2] but [1,2,2] cannot.
            return (int)this.levelNumbers[index] == 1;
        }
        return false;
    }

    private bool IsNextAfterDeeper(ListLevel other, ref int index)
    {
        if (other.levelNumbers.Count > this.levelNumbers.Count)
        {
            index = this.levelNumbers.Count - 1;
            // The shorter sequence's last number must step by one from the deeper item's number at
            // the same position.
            if ((int)this.levelNumbers[index] - 1 == (int)other.levelNumbers[index])
                return true;
        }
        else
            index = -1;
        return false;
    }

    private bool HasSamePrefix(ListLevel other, int count)
    {
        bool flag = true;
        for (int index = 0; index < count; ++index)
        {
            if ((int)this.levelNumbers[index] != (int)other.levelNumbers[index])
                return false;
        }
        return flag;
    }

    internal static bool IsValidMarker(string marker)
    {
        Regex regex = new Regex(PdfNamedAction.b("\a|\x0006|\x0005|\x0005|\x0004|\x0007|\x0006|\x0006|\x0006|\x0007|\x0004|\x0005|\a", 1));
        if (marker == PdfNamedAction.b("\x0010\x000F\x0010\x0010\x000E\v\f\x001B\n\x001A\f\v\a\x001D\f", 1) || marker == PdfNamedAction.b("\t\x001A\x0019", 1))
            return true;
        if (regex.IsMatch(marker))
            return false;
        // Outside the two exact matches and the regex rejection, a marker is accepted only if it
        // is two characters long and the second is a newline.
        return marker.Length == 2 && marker[1] == '\n';
    }

    internal static bool TryParseLevels(string text, out ArrayList levels)
    {
        bool flag = false;
        levels = new ArrayList();
        Regex regex = new Regex(PdfNamedAction.b("p2pttrpp004710>", 3));
        int num = 0;
        string[] strArray = regex.Split(text);
        while (num < strArray.Length)
        {
            // Empty pieces produced by Split are skipped, not treated as zero.
            if (strArray[num] != "")
            {
                try
                {
                    levels.Add(int.Parse(strArray[num]));
                    flag = true;
                }
                catch (OverflowException)
                {
                    // A number too large for int rejects the whole marker, even if earlier pieces
                    // parsed.
                    return false;
                }
                catch (FormatException)
                {
                    // A piece that is not a number ends parsing; the call succeeds only if some
                    // earlier piece was already added.
                    return flag;
                }
            }
            ++num;
        }
        return flag;
    }

    internal ListType Kind
    {
        get { return this.kind; }
    }

    internal LayoutElement Source
    {
        get { return this.source; }
    }

    internal ArrayList LevelNumbers
    {
        get { return this.levelNumbers; }
    }

    internal int Depth
    {
        get
        {
            // A numbered level's depth is its number count minus one, so [1] is depth 0 and
            // [2,3,1] is depth 2.
            if (this.kind != ListType.BulletList)
                return this.levelNumbers.Count - 1;
            else
                return this.bulletDepth;
        }
    }

    internal void LayoutIndent(ContentNode2 content)
    {
        // The indent is the gap from the marker's right edge to the content's left edge, clamped
        // to 0 when they overlap.
        this.indentWidth = content.Bounds().Left - this.Source.Bounds().Right;
        if (this.indentWidth < 0f)
            this.indentWidth = 0f;
    }

    internal float IndentWidth
    {
        get
        {
            if (this.indentWidth == -1f)
                throw new InvalidOperationException(PdfNamedAction.b("'''\x0018\x0013\x0016\x000f\x0016'\x001c\x0012\x0012\x001b-!\r\x0019 $\x0014\x0015\x001a $", 3));
            else
                return this.indentWidth;
        }
    }
}
