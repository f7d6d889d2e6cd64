// Written from its callers (TextSegment.2, LayoutNode, LayoutBlock.2, spr᪺ run drawing): a run's line span and its compressed punctuation marks.
using System.Collections.Generic;

/// <summary>
/// A span of a run's text: first and last character positions (as TextSegment.SplitAt makes it, 0 .. length - 1).
/// Before/After split it at a position counted from its start: the piece before ends at the split position (read
/// by the TextSegment constructor as the length of the text before), the piece after starts there.
/// </summary>
internal class TextSpan
{
    private int start;
    private int end;

    internal TextSpan(int start, int end)
    {
        this.start = start;
        this.end = end;
    }

    internal int GetStartPos()
    {
        return start;
    }

    internal int GetEndPos()
    {
        return end;
    }

    internal int GetLength()
    {
        return end - start + 1;
    }

    internal string GetText(string text)
    {
        return text.Substring(start, GetLength());
    }

    internal TextSpan Before(int pos)
    {
        return new TextSpan(start, start + pos);
    }

    internal TextSpan After(int pos)
    {
        return new TextSpan(start + pos, end);
    }
}

namespace WelriTec.Fields
{
    public partial class TextRange
    {
        private readonly List<MarkerState> compressedPunctuations = new List<MarkerState>();

        /// <summary>
        /// The run's compressed punctuation marks (position in the run and mark), filled by the line layout and read
        /// when the run is measured and drawn.
        /// </summary>
        internal List<MarkerState> CompressedPunctuations
        {
            get { return compressedPunctuations; }
        }
    }
}
