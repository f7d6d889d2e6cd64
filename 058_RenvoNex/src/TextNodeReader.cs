/*
 * Reads text described by an array of nodes, where each node covers a run of chars in the shared
 * Chars buffer or holds a literal code point in its payload. A NodeRange marks a half-open span of
 * nodes plus the char offset where its first node starts, and a ReadPosition tracks progress
 * through that span. Nodes whose Kind compares below Normal are stepped over by AdvanceUntilNode,
 * but every node's Length still adds to the running char offset so that later nodes find their
 * chars. Text is delivered either by copying into caller buffers (ReadCharSpan, ReadCharsFrom) or
 * by pushing it into a CharSink (WriteTo, WriteStateTo), which the keyword matchers and the
 * limited writer use for comparisons and string building. The three enumerator structs hold only a
 * reference to the reader, so they all move the same Range and Position fields.
 */
using System;

internal class TextNodeReader
{
    /// <summary>
    /// Start is inclusive and End exclusive, both node indices; Offset is the index in Chars where
    /// node Start begins.
    /// </summary>
    internal struct NodeRange
    {
        internal int Start;
        internal int End;
        internal int Offset;

        internal bool IsEmpty
        {
            get { return Start == End; }
        }

        internal void Clear()
        {
            Offset = 0;
            End = 0;
            Start = 0;
        }

        /// <summary>
        /// Leaves the range empty at start; End has to be moved separately to cover nodes.
        /// </summary>
        internal void SetRange(int start, int offset)
        {
            Start = (End = start);
            Offset = offset;
        }
    }

    /// <summary>
    /// CharOffset is the Chars index where node NodeIndex begins, and InnerOffset counts chars
    /// already consumed from that node.
    /// </summary>
    internal struct ReadPosition
    {
        internal int NodeIndex;
        internal int CharOffset;
        internal int InnerOffset;

        internal void Reset()
        {
            NodeIndex = -2;
            CharOffset = 0;
            InnerOffset = 0;
        }

        /// <summary>
        /// Parks NodeIndex one before Start so that TryAdvance adds no length on its first step and
        /// ReadCharSpan recognises the not-yet-started state.
        /// </summary>
        internal void ResetToRange(TextNodeReader.NodeRange range)
        {
            NodeIndex = range.Start - 1;
            CharOffset = range.Offset;
            InnerOffset = 0;
        }

        internal bool SamePositionAs(TextNodeReader.ReadPosition other)
        {
            return NodeIndex == other.NodeIndex && CharOffset == other.CharOffset && InnerOffset == other.InnerOffset;
        }
    }

    /// <summary>
    /// Succeeds only when the whole written text equals the keyword after skipping leading and
    /// trailing whitespace. Only the input is lowered to ASCII lower case, so the keyword has to be
    /// given in lower case. For keyword "auto", " Auto " completes while "autox" and "aut" do not.
    /// </summary>
    private class KeywordMatcher : CharSink
    {
        private bool failed;
        private string keyword;
        private int position;

        internal void SetKeyword(string value)
        {
            keyword = value;
            position = 0;
            failed = false;
        }

        /// <summary>
        /// Write(int) takes one code point; any char outside the BMP fails the match, since keywords hold
        /// single chars only.
        /// </summary>
        public void Write(int codePoint)
        {
            if (TextNodeReader.GetCharCount(codePoint) != 1)
            {
                failed = true;
                return;
            }
            // Whitespace before the first keyword char is ignored.
            if (position == 0)
            {
                if (CharClassifier.HasWhitespaceFlag(CharClassifier.GetCharFlags((char)codePoint)))
                {
                    return;
                }
            }
            else if (position == keyword.Length)
            {
                // Once the keyword is fully matched, any further non-whitespace char makes the
                // match fail.
                if (!CharClassifier.HasWhitespaceFlag(CharClassifier.GetCharFlags((char)codePoint)))
                {
                    failed = true;
                }
                return;
            }
            if (keyword[position] == CharClassifier.ToAsciiLower((char)codePoint))
            {
                position++;
                return;
            }
            failed = true;
        }

        /// <summary>
        /// Works like Write(int) across a char run, returning as soon as a mismatch is seen.
        /// </summary>
        public void Write(char[] buffer, int index, int count)
        {
            int end = index + count;
            while (index < end)
            {
                if (position == 0)
                {
                    if (CharClassifier.HasWhitespaceFlag(CharClassifier.GetCharFlags(buffer[index])))
                    {
                        index++;
                        continue;
                    }
                }
                else if (position == keyword.Length)
                {
                    if (!CharClassifier.HasWhitespaceFlag(CharClassifier.GetCharFlags(buffer[index])))
                    {
                        failed = true;
                        return;
                    }
                    index++;
                    continue;
                }
                if (CharClassifier.ToAsciiLower(buffer[index]) != keyword[position])
                {
                    failed = true;
                    return;
                }
                index++;
                position++;
            }
        }

        public bool Failed
        {
            get { return failed; }
        }

        /// <summary>
        /// Reporting full on failure lets WriteTo stop feeding nodes once no match is possible.
        /// </summary>
        bool CharSink.IsFull()
        {
            return Failed;
        }

        /// <summary>
        /// Both conditions are needed: a prefix such as "aut" for "auto" has not failed but is not
        /// complete.
        /// </summary>
        internal bool IsComplete
        {
            get { return !failed && position == keyword.Length; }
        }
    }

    /// <summary>
    /// Looks for the keyword anywhere in the written text, ASCII case-insensitively, with the
    /// keyword in lower case. A mismatch drops progress to zero, and the mismatching char is not
    /// compared again against the keyword's first char.
    /// </summary>
    private class KeywordScanner : CharSink
    {
        private bool matched;
        private string keyword;
        private int position;

        internal void SetKeyword(string value)
        {
            keyword = value;
            position = 0;
            matched = false;
        }

        public void Write(int codePoint)
        {
            // Indexing keyword[position] assumes the match has not yet latched; WriteTo checks
            // IsFull, which returns Succeeded, before each node, so no write follows a match. A
            // char outside the BMP resets progress.
            if (TextNodeReader.GetCharCount(codePoint) == 1 && keyword[position] == CharClassifier.ToAsciiLower((char)codePoint))
            {
                position++;
                if (position == keyword.Length)
                {
                    matched = true;
                }
                return;
            }
            position = 0;
        }

        /// <summary>
        /// The loop stops as soon as position reaches the keyword length, so the match latches and
        /// the rest of the run is ignored.
        /// </summary>
        public void Write(char[] buffer, int index, int count)
        {
            int end = index + count;
            while (index < end && position < keyword.Length)
            {
                if (CharClassifier.ToAsciiLower(buffer[index]) != keyword[position])
                {
                    position = 0;
                }
                else
                {
                    position++;
                }
                index++;
            }
            if (position == keyword.Length)
            {
                matched = true;
            }
        }

        public bool Succeeded
        {
            get { return matched; }
        }

        bool CharSink.IsFull()
        {
            return Succeeded;
        }

        internal bool IsMatched
        {
            get { return matched; }
        }
    }

    /// <summary>
    /// Packs a node into two 32-bit words: the header holds kind, flag bits and length, and the
    /// payload holds a tag byte and a 24-bit value.
    /// </summary>
    internal struct TextNode
    {
        internal const int MaxSpanIndex = 134217727;
        internal const int MaxSpanLength = 16777215;
        private uint header;
        private uint payload;

        internal void Initialize(ProtectionMask kind, FlagMask flags, uint tag, int length, int value)
        {
            // The parts are ORed together, so length and value have to fit their low 24 bits
            // (MaxSpanLength) or they would spill into the kind, flag or tag bits.
            header = (uint)length | (uint)kind | (uint)flags;
            payload = ((uint)value | tag);
        }

        internal ProtectionMask Kind
        {
            // Kind sits in the top two bits of the header (mask 0xC0000000), so enum comparisons
            // such as Kind < Text order node kinds by those bits alone. The kinds, by the named twin
            // RunType (IO/RunType.cs): text 0x80000000 (Normal), a literal code point
            // 0xC0000000 (Literal), markup 0x40000000 (Special), none 0.
            get { return (ProtectionMask)(header & 3221225472u); }
        }

        internal FlagMask Flags
        {
            // Flags occupy bits 27 to 29 (mask 0x38000000); comparisons like Flags > Whitespace
            // rely on the enum values sharing this scale. The categories, by the named twin RunTextType
            // (IO/RunTextType.cs): space 0x08000000, new line 0x10000000 (NewLine), ..., last whitespace
            // 0x20000000 (LastWhitespace: above it is content, as TextBufferCursor's "small kind" bound), nbsp, non-space.
            get { return (FlagMask)(header & 939524096u); }
        }

        internal int Length
        {
            // Length lives in the low 24 bits of the header.
            get { return (int)header & 16777215; }
            // Keeps the top five bits, kind and flags, and replaces the rest, so bits 24 to 26 end
            // up holding only what value sets.
            set { header = ((uint)value | (header & 4160749568u)); }
        }

        internal uint PayloadTag
        {
            // The tag is the top byte of the payload.
            get { return payload & 4278190080u; }
        }

        internal int Value
        {
            // For literal nodes this is the code point; the 24 bits cover every Unicode code
            // point.
            get { return (int)payload & 16777215; }
        }
    }

    /// <summary>
    /// Holds only the owner reference, so copies of this struct all move the owner's Position.
    /// GetEnumerator returns itself so it can drive a foreach.
    /// </summary>
    internal struct NodeEnumerator
    {
        private TextNodeReader owner;

        internal NodeEnumerator(TextNodeReader reader)
        {
            this.owner = reader;
        }

        internal int Count
        {
            get { return owner.Range.End - owner.Range.Start; }
        }

        internal TextCursor View
        {
            get { return new TextCursor(owner); }
        }

        internal bool HasCurrent
        {
            // False before the first MoveNext, while NodeIndex is still Start minus one, and after
            // the end is reached.
            get { return owner.Position.NodeIndex >= owner.Range.Start && owner.Position.NodeIndex < owner.Range.End; }
        }

        internal int CurrentNode
        {
            get { return owner.Position.NodeIndex; }
        }

        internal int CurrentOffset
        {
            get { return owner.Position.CharOffset; }
        }

        internal bool MoveNext()
        {
            // Visits every node, markup included.
            return owner.TryAdvance(ref owner.Range, ref owner.Position, false);
        }

        /// <summary>
        /// With skipMarkup, TryAdvance steps only over nodes whose Kind is exactly zero; Special
        /// nodes are still visited.
        /// </summary>
        internal bool MoveNextChecked(bool skipMarkup)
        {
            return owner.TryAdvance(ref owner.Range, ref owner.Position, skipMarkup);
        }

        internal void ResetPosition()
        {
            owner.Position.ResetToRange(owner.Range);
        }

        internal TextNodeReader.NodeEnumerator GetEnumerator()
        {
            return this;
        }
    }

    internal struct CharEnumerator
    {
        private TextNodeReader owner;

        internal CharEnumerator(TextNodeReader reader)
        {
            this.owner = reader;
        }

        internal TextCursor View
        {
            get { return new TextCursor(owner); }
        }

        internal TextNodeReader.CharEnumerator GetEnumerator()
        {
            return this;
        }

        /// <summary>
        /// After each step, keeps advancing while the current node's Kind is below Normal, so it
        /// rests only on text or literal nodes. The array is read only when TryAdvance returned
        /// true, which means the index is below End.
        /// </summary>
        internal bool MoveNext()
        {
            while (owner.TryAdvance(ref owner.Range, ref owner.Position, true)
                && owner.NodeArray[owner.Position.NodeIndex].Kind < ProtectionMask.Normal)
            {
            }
            return owner.Position.NodeIndex != owner.Range.End;
        }

        internal void Reset()
        {
            owner.Position.ResetToRange(owner.Range);
        }
    }

    internal struct TextCursorReader
    {
        private TextNodeReader owner;

        internal TextCursorReader(TextNodeReader reader)
        {
            this.owner = reader;
        }

        /// <summary>
        /// Measures the whole owner Range from Start, not what remains after Position.
        /// </summary>
        internal int Length
        {
            get { return owner.MeasureText(ref owner.Range); }
        }

        internal int Read(char[] buffer, int index, int count)
        {
            return owner.ReadCharSpan(ref owner.Range, ref owner.Position, buffer, index, count);
        }

        internal void Reset()
        {
            owner.Position.ResetToRange(owner.Range);
        }

        internal void WriteTo(CharSink sink)
        {
            owner.WriteTo(ref owner.Range, sink);
        }

        internal void WriteWithState(CharSink sink, ref SyncMode mode)
        {
            owner.WriteStateTo(ref owner.Range, sink, ref mode);
        }

        /// <summary>
        /// Trims leading whitespace from the owner's Range and changes the first text node in
        /// place, then restarts reading at the new start.
        /// </summary>
        internal void Rewind()
        {
            owner.SeekNextText(ref owner.Range);
            Reset();
        }
    }

    internal int Level;
    internal char[] Chars;
    /// <summary>
    /// Created on first use and reused on later calls; SetKeyword clears its state each time.
    /// </summary>
    private TextNodeReader.KeywordMatcher matcher;
    internal TextNodeReader.TextNode[] NodeArray;
    private TextNodeReader.KeywordScanner scanner;
    /// <summary>
    /// Index 0 holds the space and indices 1 and 2 the CR LF pair that WriteStateTo emits.
    /// </summary>
    private static char[] separators;
    private LimitedTextWriter writer;
    internal Priority2 Context;
    internal TextNodeReader.NodeRange Range;
    internal TextNodeReader.ReadPosition Position;

    internal bool MatchKeyword(ref TextNodeReader.NodeRange range, string keyword)
    {
        if (this.matcher == null)
        {
            this.matcher = new TextNodeReader.KeywordMatcher();
        }
        this.matcher.SetKeyword(keyword);
        this.WriteTo(ref range, this.matcher);
        return this.matcher.IsComplete;
    }

    /// <summary>
    /// Compares Chars from index with text from start onward, lowering only the Chars side, so text
    /// has to be lower case. For Chars "DIV" and text "div" with start 0 the result is true; with
    /// start 1, Chars[index] is compared with text[1].
    /// </summary>
    internal virtual bool MatchesAt(int index, string text, int start)
    {
        for (int i = start; i < text.Length; i++)
        {
            if (CharClassifier.ToAsciiLower(this.Chars[index++]) != text[i])
            {
                return false;
            }
        }
        return true;
    }

    internal bool MatchWord(ref TextNodeReader.NodeRange range, string keyword)
    {
        if (this.scanner == null)
        {
            this.scanner = new TextNodeReader.KeywordScanner();
        }
        this.scanner.SetKeyword(keyword);
        this.WriteTo(ref range, this.scanner);
        return this.scanner.IsMatched;
    }

    /// <summary>
    /// Readable nodes add their Length, but literal nodes add 1 or 2 chars by their code point
    /// rather than their Length. For a text node of length 3, a markup node and a literal 0x10000,
    /// the result is 3 + 2 = 5.
    /// </summary>
    internal int MeasureText(ref TextNodeReader.NodeRange range)
    {
        int index = range.Start;
        int offset = range.Offset;
        int result = 0;
        while (index != range.End)
        {
            if (this.NodeArray[index].Kind < ProtectionMask.Normal)
            {
                this.AdvanceUntilNode(ref index, ref offset, range.End);
                continue;
            }
            if (this.NodeArray[index].Kind != ProtectionMask.Literal)
            {
                result += this.NodeArray[index].Length;
            }
            else
            {
                result += TextNodeReader.GetCharCount(this.NodeArray[index].Value);
            }
            index++;
        }
        return result;
    }

    /// <summary>
    /// Short cuts cover an empty range and a single text node, which is cut straight from Chars;
    /// otherwise the text goes through the reused limited writer.
    /// </summary>
    internal string ReadString(ref TextNodeReader.NodeRange range, int limit)
    {
        int index = range.Start;
        int offset = range.Offset;
        if (index == range.End)
        {
            return string.Empty;
        }
        if (index + 1 == range.End && this.NodeArray[index].Kind == ProtectionMask.Normal)
        {
            return new string(this.Chars, offset, this.NodeArray[index].Length);
        }
        // Ranges holding only skipped nodes yield an empty string without touching the writer.
        if (this.MeasureText(ref range) == 0)
        {
            return string.Empty;
        }
        if (this.writer == null)
        {
            this.writer = new LimitedTextWriter();
        }
        this.writer.SetLimit(limit);
        this.WriteTo(ref range, this.writer);
        return this.writer.ToString();
    }

    internal bool IsSingleTextNode(ref TextNodeReader.NodeRange range)
    {
        return range.Start + 1 == range.End && this.NodeArray[range.Start].Kind == ProtectionMask.Normal;
    }

    /// <summary>
    /// A literal node ends after one or two chars by its code point; other nodes end at their
    /// Length.
    /// </summary>
    internal bool IsAtNodeEnd(ref TextNodeReader.ReadPosition position)
    {
        int index = position.NodeIndex;
        if (this.NodeArray[index].Kind != ProtectionMask.Literal)
        {
            return position.InnerOffset == this.NodeArray[index].Length;
        }
        return position.InnerOffset == TextNodeReader.GetCharCount(this.NodeArray[index].Value);
    }

    /// <summary>
    /// Returns true exactly when the range has no node at or above Normal, so an empty range or one
    /// holding only skipped nodes gives true and any readable node gives false.
    /// </summary>
    internal bool ContainsTextNode(ref TextNodeReader.NodeRange range)
    {
        int index = range.Start;
        if (index == range.End)
        {
            return true;
        }
        int offset = range.Offset;
        if (this.NodeArray[index].Kind < ProtectionMask.Normal)
        {
            this.AdvanceUntilNode(ref index, ref offset, range.End);
        }
        return index == range.End;
    }

    /// <summary>
    /// Returns true when every readable node has flags at or below LastWhitespace, meaning the
    /// range holds only whitespace; an empty range gives true.
    /// </summary>
    internal bool HasTrailingText(ref TextNodeReader.NodeRange range)
    {
        int index = range.Start;
        int offset = range.Offset;
        while (index != range.End)
        {
            if (this.NodeArray[index].Kind < ProtectionMask.Normal)
            {
                this.AdvanceUntilNode(ref index, ref offset, range.End);
                if (index == range.End)
                {
                    break;
                }
            }
            // Flags above LastWhitespace mark content, which ends the check with false.
            if (this.NodeArray[index].Flags > FlagMask.LastWhitespace)
            {
                return false;
            }
            index++;
        }
        return true;
    }

    internal static char GetHighSurrogate(int codePoint)
    {
        if (codePoint > 65535)
        {
            return CharClassifier.ToHighSurrogate(codePoint);
        }
        return (char)codePoint;
    }

    internal static char GetLowSurrogate(int codePoint)
    {
        if (codePoint > 65535)
        {
            return CharClassifier.ToLowSurrogate(codePoint);
        }
        return (char)codePoint;
    }

    /// <summary>
    /// Code points above 0xFFFF need a surrogate pair in UTF-16.
    /// </summary>
    internal static int GetCharCount(int codePoint)
    {
        if (codePoint > 65535)
        {
            return 2;
        }
        return 1;
    }

    /// <summary>
    /// Moves position to the next node and returns false once End is reached, after which the
    /// position stays at End. A position parked at Start minus one adds nothing to CharOffset on
    /// its first step, so it lands on Start with CharOffset equal to range.Offset.
    /// </summary>
    internal bool TryAdvance(ref TextNodeReader.NodeRange range, ref TextNodeReader.ReadPosition position, bool skipMarkup)
    {
        int index = position.NodeIndex;
        if (index == range.End)
        {
            return false;
        }
        if (index >= range.Start)
        {
            position.CharOffset += this.NodeArray[index].Length;
            position.InnerOffset = 0;
        }
        index++;
        if (skipMarkup)
        {
            // Only nodes whose Kind is zero are stepped over here; their lengths are still added
            // so CharOffset stays aligned with Chars.
            while (index != range.End && this.NodeArray[index].Kind == 0)
            {
                position.CharOffset += this.NodeArray[index].Length;
                index++;
            }
        }
        position.NodeIndex = index;
        return index != range.End;
    }

    /// <summary>
    /// Copies up to count chars from the current position into buffer, crossing node boundaries and
    /// skipping nodes below Normal, and returns how many were written. The position is saved so the
    /// next call resumes exactly where this one stopped, even inside a node or between the two
    /// halves of a surrogate pair.
    /// </summary>
    internal int ReadCharSpan(ref TextNodeReader.NodeRange range, ref TextNodeReader.ReadPosition position, char[] buffer, int index, int count)
    {
        int start = index;
        int node = position.NodeIndex;
        if (node == range.End)
        {
            return 0;
        }
        int offset = position.CharOffset;
        // A position not yet started is first moved to the first readable node; a range with none
        // yields 0.
        if (node == range.Start - 1)
        {
            node++;
            if (node != range.End && this.NodeArray[node].Kind < ProtectionMask.Normal)
            {
                this.AdvanceUntilNode(ref node, ref offset, range.End);
            }
            if (node == range.End)
            {
                return 0;
            }
        }
        int inner = position.InnerOffset;
        while (true)
        {
            if (this.NodeArray[node].Kind != ProtectionMask.Literal)
            {
                // Copies whatever is left of the text node, limited by the room in the buffer.
                int copy = Math.Min(count, this.NodeArray[node].Length - inner);
                if (copy != 0)
                {
                    // Buffer.BlockCopy counts bytes, so char indices and counts are doubled.
                    System.Buffer.BlockCopy(this.Chars, (offset + inner) * 2, buffer, index * 2, copy * 2);
                    index += copy;
                    count -= copy;
                    // A node only partly copied means the buffer is full: the inner offset is
                    // saved and reading stops on this node.
                    if (inner + copy != this.NodeArray[node].Length)
                    {
                        inner += copy;
                        break;
                    }
                }
            }
            else
            {
                int value = this.NodeArray[node].Value;
                int charCount = TextNodeReader.GetCharCount(value);
                if (inner != charCount)
                {
                    // BMP code points take one char and finish the node.
                    if (charCount == 1)
                    {
                        buffer[index++] = (char)value;
                        count--;
                    }
                    else if (inner != 0)
                    {
                        // An inner offset of one means the high surrogate went out in an earlier
                        // call, so only the low half is left.
                        buffer[index++] = TextNodeReader.GetLowSurrogate(value);
                        count--;
                    }
                    else
                    {
                        // Splitting a pair: with room for one char only, the high half is written
                        // and inner = 1 records that the low half is still owed. For a text node
                        // "abc" followed by literal 0x10000 and count 4, the call returns 4 and
                        // the next call starts with the low surrogate.
                        buffer[index++] = TextNodeReader.GetHighSurrogate(value);
                        count--;
                        if (count == 0)
                        {
                            inner = 1;
                            break;
                        }
                        buffer[index++] = TextNodeReader.GetLowSurrogate(value);
                        count--;
                    }
                }
            }
            // The running offset moves past the finished node's Length whatever its kind, keeping
            // later text nodes aligned.
            offset += this.NodeArray[node].Length;
            inner = 0;
            node++;
            if (node != range.End && this.NodeArray[node].Kind < ProtectionMask.Normal)
            {
                this.AdvanceUntilNode(ref node, ref offset, range.End);
            }
            if (node == range.End || count == 0)
            {
                break;
            }
        }
        position.NodeIndex = node;
        position.CharOffset = offset;
        position.InnerOffset = inner;
        return index - start;
    }

    /// <summary>
    /// Reads only from the node at position.NodeIndex and never moves to the next node; it returns
    /// 0 once that node is used up. The caller has to place the position on a readable node first.
    /// </summary>
    internal int ReadCharsFrom(ref TextNodeReader.ReadPosition position, char[] buffer, int index, int count)
    {
        int node = position.NodeIndex;
        if (this.NodeArray[node].Kind != ProtectionMask.Literal)
        {
            int copy = Math.Min(count, this.NodeArray[node].Length - position.InnerOffset);
            if (copy != 0)
            {
                System.Buffer.BlockCopy(this.Chars, (position.CharOffset + position.InnerOffset) * 2, buffer, index * 2, copy * 2);
                position.InnerOffset += copy;
            }
            return copy;
        }
        int value = this.NodeArray[node].Value;
        int charCount = TextNodeReader.GetCharCount(value);
        if (position.InnerOffset == charCount)
        {
            return 0;
        }
        if (charCount == 1)
        {
            buffer[index] = (char)value;
            position.InnerOffset++;
            return 1;
        }
        if (position.InnerOffset == 0)
        {
            buffer[index++] = TextNodeReader.GetHighSurrogate(value);
            count--;
            position.InnerOffset++;
            if (count == 0)
            {
                return 1;
            }
            buffer[index] = TextNodeReader.GetLowSurrogate(value);
            position.InnerOffset++;
            return 2;
        }
        buffer[index] = TextNodeReader.GetLowSurrogate(value);
        position.InnerOffset++;
        return 1;
    }

    internal void Reset()
    {
        Context = 0;
        Level = 0;
        Range.Clear();
        Position.Reset();
    }

    internal virtual void ResetPositionToRange()
    {
        Position.ResetToRange(Range);
    }

    /// <summary>
    /// The do-while always steps at least once, so callers call it only after seeing that the
    /// current node is below Normal. It stops at End or at the first node at or above Normal,
    /// adding each skipped node's length to offset.
    /// </summary>
    internal void AdvanceUntilNode(ref int index, ref int offset, int end)
    {
        do
        {
            offset += this.NodeArray[index].Length;
            index++;
        }
        while (index != end && this.NodeArray[index].Kind < ProtectionMask.Normal);
    }

    /// <summary>
    /// Moves range.Start and range.Offset past leading whitespace: whitespace-only text nodes and
    /// whitespace BMP literals are dropped, and in the first text node with content the leading
    /// blanks are cut. If the range holds only whitespace it ends up empty at End.
    /// </summary>
    internal void SeekNextText(ref TextNodeReader.NodeRange range)
    {
        int index = range.Start;
        if (index == range.End)
        {
            return;
        }
        int offset = range.Offset;
        if (this.NodeArray[index].Kind < ProtectionMask.Normal)
        {
            this.AdvanceUntilNode(ref index, ref offset, range.End);
        }
        if (index == range.End)
        {
            return;
        }
        while (true)
        {
            if (this.NodeArray[index].Kind != ProtectionMask.Literal)
            {
                int pos = offset;
                while (pos < offset + this.NodeArray[index].Length
                    && CharClassifier.HasWhitespaceFlag(CharClassifier.GetCharFlags(this.Chars[pos])))
                {
                    pos++;
                }
                if (pos < offset + this.NodeArray[index].Length)
                {
                    // The node is shortened in NodeArray itself, so every later reader sees the
                    // trimmed length. Start and length move by the same amount, so the node's end
                    // and the offsets of later nodes stay put: " ab" at offset 10 becomes length 2
                    // at offset 11.
                    ref TextNodeReader.TextNode node = ref this.NodeArray[index];
                    node.Length = node.Length - (pos - offset);
                    offset = pos;
                    range.Start = index;
                    range.Offset = offset;
                    return;
                }
            }
            else
            {
                int value = this.NodeArray[index].Value;
                // Code points above 0xFFFF are always taken as content.
                if (value > 65535 || !CharClassifier.HasWhitespaceFlag(CharClassifier.GetCharFlags((char)value)))
                {
                    range.Start = index;
                    range.Offset = offset;
                    return;
                }
            }
            offset += this.NodeArray[index].Length;
            index++;
            if (index != range.End && this.NodeArray[index].Kind < ProtectionMask.Normal)
            {
                this.AdvanceUntilNode(ref index, ref offset, range.End);
            }
            if (index == range.End)
            {
                break;
            }
        }
        range.Start = index;
        range.Offset = offset;
    }

    /// <summary>
    /// Pushes each readable node to the sink, text as a char run and literals as a code point. A
    /// single text node is sent in one call with no fullness check.
    /// </summary>
    internal void WriteTo(ref TextNodeReader.NodeRange range, CharSink sink)
    {
        int index = range.Start;
        if (index == range.End)
        {
            return;
        }
        int offset = range.Offset;
        if (index + 1 == range.End && this.NodeArray[index].Kind == ProtectionMask.Normal)
        {
            sink.Write(this.Chars, offset, this.NodeArray[index].Length);
            return;
        }
        while (index != range.End)
        {
            if (this.NodeArray[index].Kind < ProtectionMask.Normal)
            {
                this.AdvanceUntilNode(ref index, ref offset, range.End);
                continue;
            }
            // Fullness is checked once per node, so a sink can stop the walk early but never in
            // the middle of a node.
            if (sink.IsFull())
            {
                return;
            }
            if (this.NodeArray[index].Kind != ProtectionMask.Literal)
            {
                sink.Write(this.Chars, offset, this.NodeArray[index].Length);
            }
            else
            {
                sink.Write(this.NodeArray[index].Value);
            }
            offset += this.NodeArray[index].Length;
            index++;
        }
    }

    /// <summary>
    /// Writes content nodes but collapses whitespace nodes into one pending separator held in mode.
    /// The separator is written just before the next content node, so "a", space, new line, "b"
    /// becomes "a\r\nb". Because mode is passed by ref, a separator left pending by trailing
    /// whitespace carries into the next call, and leading whitespace also produces one before the
    /// first content.
    /// </summary>
    internal void WriteStateTo(ref TextNodeReader.NodeRange range, CharSink sink, ref SyncMode mode)
    {
        int index = range.Start;
        if (index == range.End)
        {
            return;
        }
        int offset = range.Offset;
        while (index != range.End)
        {
            if (this.NodeArray[index].Kind < ProtectionMask.Normal)
            {
                this.AdvanceUntilNode(ref index, ref offset, range.End);
                continue;
            }
            if (sink.IsFull())
            {
                return;
            }
            if (this.NodeArray[index].Flags > FlagMask.LastWhitespace)
            {
                // Any pending mode other than LineBreak writes a single space.
                if (mode != SyncMode.None)
                {
                    if (mode != SyncMode.LineBreak)
                    {
                        sink.Write(TextNodeReader.separators, 0, 1);
                    }
                    else
                    {
                        sink.Write(TextNodeReader.separators, 1, 2);
                    }
                    mode = SyncMode.None;
                }
                if (this.NodeArray[index].Kind != ProtectionMask.Literal)
                {
                    sink.Write(this.Chars, offset, this.NodeArray[index].Length);
                }
                else
                {
                    sink.Write(this.NodeArray[index].Value);
                }
            }
            else if (this.NodeArray[index].Flags == FlagMask.NewLine)
            {
                // A new line takes over a pending space, so the separator becomes CR LF.
                mode = SyncMode.LineBreak;
            }
            else if (mode == SyncMode.None)
            {
                // Plain whitespace sets a space only if nothing is pending, so it never downgrades
                // a pending line break.
                mode = SyncMode.Space;
            }
            offset += this.NodeArray[index].Length;
            index++;
        }
    }

    internal int Depth
    {
        get { return Level; }
    }

    internal bool IsEmpty
    {
        get { return Range.End == Range.Start; }
    }

    internal bool AtTrailingText
    {
        get { return HasTrailingText(ref Range); }
    }

    /// <summary>
    /// Each of these views is a new struct over the same reader, so interleaving Nodes, Reader and
    /// Characters moves one shared Position.
    /// </summary>
    internal TextNodeReader.NodeEnumerator Nodes
    {
        get { return new TextNodeReader.NodeEnumerator(this); }
    }

    internal TextNodeReader.TextCursorReader Reader
    {
        get { return new TextNodeReader.TextCursorReader(this); }
    }

    internal TextNodeReader.CharEnumerator Characters
    {
        get { return new TextNodeReader.CharEnumerator(this); }
    }

    internal Priority2 ActiveContext
    {
        get { return Context; }
    }

    /// <summary>
    /// Fills the shared separator table once, before any reader can use it.
    /// </summary>
    static TextNodeReader()
    {
        TextNodeReader.separators = new char[]
        {
            ' ',
            '\r',
            '\n'
        };
    }
}
