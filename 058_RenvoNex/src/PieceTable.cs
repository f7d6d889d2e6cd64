/*
 * Holds text as an array of packed pieces over a shared char buffer, where each piece is a text
 * slice, a single literal code point, or another kind that the reading, measuring and writing
 * loops step over. No piece stores its start; each walk rebuilds piece positions by adding lengths
 * to the range's CharOffset. A Range selects a slice of pieces, and a Cursor tracks progress
 * through it for character reads and piece stepping. Output goes through ITextSink: WriteTo feeds
 * pieces to a sink until the sink reports full, and the prefix matcher, contains matcher and
 * limited writer are such sinks, reused per table. The Reader, Writer and Walker structs wrap the
 * table and act on its own Span and Position, which ResetCursor or a view's reset must initialise
 * before reading.
 */
using System;

internal class PieceTable
{
    /// <summary>
    /// Returned by Length(); within this class only Reset writes it, setting it to zero.
    /// </summary>
    internal int TotalLength;

    /// <summary>
    /// Backing characters for text pieces; a piece's start is the range's CharOffset plus the
    /// lengths of all earlier pieces in the range, so piece lengths must stay in step with this
    /// buffer.
    /// </summary>
    internal char[] Text;

    /// <summary>
    /// Created on first use and reused by every MatchPrefix call on this table, with SetPattern
    /// clearing its state each time; containsMatcher and limitedWriter are reused the same way, so
    /// calls on one table must not overlap.
    /// </summary>
    private PieceTable.PrefixMatcher prefixMatcher;

    /// <summary>
    /// Packed piece descriptors in text order; a Range selects the half-open slice
    /// StartIndex..EndIndex.
    /// </summary>
    internal PieceTable.Piece[] Pieces;

    private PieceTable.ContainsMatcher containsMatcher;

    /// <summary>
    /// Filled by the static constructor with space, CR and LF; WriteToWithMode writes index 0 for a
    /// pending space and indices 1..2 (CR LF) for a pending line break.
    /// </summary>
    private static char[] separators;

    private LimitedTextWriter limitedWriter;

    /// <summary>
    /// Cleared by Reset and returned by CurrentHost; no other member here reads it.
    /// </summary>
    internal ParseMode Host;

    /// <summary>
    /// The table's own current range; every Reader, Writer and Walker view operates on this field,
    /// and Writer.Compact narrows it in place.
    /// </summary>
    internal PieceTable.Range Span;

    /// <summary>
    /// Single cursor over Span shared by all views, so copies of a view and different views see
    /// each other's progress.
    /// </summary>
    internal PieceTable.Cursor Position;

    /// <summary>
    /// Streams the range into the PrefixMatcher; WriteTo stops early once the matcher reports a
    /// mismatch through IsFull. True only when the range, ignoring leading and trailing whitespace,
    /// equals the pattern after ASCII-lowercasing the input, e.g. "  Div " matches "div" but "divx"
    /// does not.
    /// </summary>
    internal bool MatchPrefix(ref PieceTable.Range range, string pattern)
    {
        if (prefixMatcher == null)
        {
            prefixMatcher = new PieceTable.PrefixMatcher();
        }
        prefixMatcher.SetPattern(pattern);
        WriteTo(ref range, prefixMatcher);
        return prefixMatcher.IsComplete();
    }

    /// <summary>
    /// Compares Text from position against pattern from patternIndex on; only the Text side is
    /// lowercased, so the pattern must already be lowercase. Text is indexed without a bounds
    /// check, so position plus the remaining pattern length must fit. Returns true at once when
    /// patternIndex is at or past the end.
    /// </summary>
    internal virtual bool MatchAt(int position, string pattern, int patternIndex)
    {
        int index = patternIndex;
        while (index < pattern.Length)
        {
            if (CharClassifier.ToAsciiLower(Text[position++]) != pattern[index++])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Streams the range into the ContainsMatcher, which counts consecutive characters equal to the
    /// lowercase pattern and resets the count on a differing one; writing stops once the count
    /// reaches the pattern length.
    /// </summary>
    internal bool ContainsString(ref PieceTable.Range range, string pattern)
    {
        if (containsMatcher == null)
        {
            containsMatcher = new PieceTable.ContainsMatcher();
        }
        containsMatcher.SetPattern(pattern);
        WriteTo(ref range, containsMatcher);
        return containsMatcher.IsMatched();
    }

    /// <summary>
    /// Counts the UTF-16 units the range would produce, not Text characters: a literal counts 1 or
    /// 2 by its code point, a text piece its Length, and skipped kinds nothing. Example: a text
    /// piece of length 4 then a literal U+1F600 gives 4 + 2 = 6, whatever Text span the literal
    /// covers.
    /// </summary>
    internal int MeasureLength(ref PieceTable.Range range)
    {
        int index = range.StartIndex;
        int length = 0;
        if (index == range.EndIndex)
        {
            return length;
        }
        // offset is carried only because AdvanceRun updates it; the count itself never reads it.
        int offset = range.CharOffset;
        // Piece kinds by the named twin RunType (IO/RunType.cs): text 0x80000000 (Normal) = Read, a literal code
        // point 0xC0000000 (Literal) = ReadWrite, markup 0x40000000 (Special) = Write; kinds below text are skipped.
        if ((uint)Pieces[index].Kind() < (uint)UnsignedAccessFlags.Read)
        {
            // Skips a leading run of low-kind pieces so the loop starts on text or a literal.
            AdvanceRun(ref index, ref offset, range.EndIndex);
        }
        while (index != range.EndIndex)
        {
            if (Pieces[index].Kind() == UnsignedAccessFlags.ReadWrite)
            {
                length += CodePointUnitCount(Pieces[index].Value());
            }
            else
            {
                length += Pieces[index].Length();
            }
            index++;
            // EndIndex is tested first so Pieces is never read past the range while re-skipping
            // low-kind runs.
            if (index != range.EndIndex && (uint)Pieces[index].Kind() < (uint)UnsignedAccessFlags.Read)
            {
                AdvanceRun(ref index, ref offset, range.EndIndex);
            }
        }
        return length;
    }

    /// <summary>
    /// A single text piece is copied straight from Text, and that path returns the whole piece
    /// whatever maxLength is. A range measuring zero units, such as one of only skipped pieces,
    /// returns empty without touching the writer. Otherwise the reused LimitedTextWriter gets
    /// maxLength as its limit and WriteTo stops whenever it reports full.
    /// </summary>
    internal string ExtractString(ref PieceTable.Range range, int maxLength)
    {
        int index = range.StartIndex;
        int offset = range.CharOffset;
        if (index == range.EndIndex)
        {
            return string.Empty;
        }
        if (index + 1 == range.EndIndex && Pieces[index].Kind() == UnsignedAccessFlags.Read)
        {
            return new string(Text, offset, Pieces[index].Length());
        }
        if (MeasureLength(ref range) == 0)
        {
            return string.Empty;
        }
        if (limitedWriter == null)
        {
            limitedWriter = new LimitedTextWriter();
        }
        limitedWriter.SetLimit(maxLength);
        WriteTo(ref range, limitedWriter);
        return limitedWriter.ToString();
    }

    /// <summary>
    /// True only for a range of exactly one piece of text kind; a lone literal or skipped piece
    /// gives false. ExtractString and WriteTo use the same test for their fast path.
    /// </summary>
    internal bool IsSingleChunk(ref PieceTable.Range range)
    {
        if (range.StartIndex + 1 == range.EndIndex)
        {
            return Pieces[range.StartIndex].Kind() == UnsignedAccessFlags.Read;
        }
        return false;
    }

    /// <summary>
    /// Compares the cursor offset with the current piece's output length: the UTF-16 unit count for
    /// a literal, Length for text. After one unit of a surrogate-pair literal the offset is 1 of 2,
    /// so this is false.
    /// </summary>
    internal bool IsAtSegmentEnd(ref PieceTable.Cursor cursor)
    {
        int index = cursor.PieceIndex;
        if (Pieces[index].Kind() == UnsignedAccessFlags.ReadWrite)
        {
            return cursor.OffsetInPiece == CodePointUnitCount(Pieces[index].Value());
        }
        return cursor.OffsetInPiece == Pieces[index].Length();
    }

    /// <summary>
    /// True when the range is empty or holds only pieces of kind below text, i.e. skipping the
    /// leading low-kind run reaches EndIndex; any text or literal piece makes it false.
    /// </summary>
    internal bool ContainsChar(ref PieceTable.Range range)
    {
        int index = range.StartIndex;
        if (index == range.EndIndex)
        {
            return true;
        }
        int offset = range.CharOffset;
        if ((uint)Pieces[index].Kind() < (uint)UnsignedAccessFlags.Read)
        {
            AdvanceRun(ref index, ref offset, range.EndIndex);
        }
        return index == range.EndIndex;
    }

    /// <summary>
    /// True when every text or literal piece has a category at or below LastWhitespace, including
    /// an empty range or one of only skipped pieces; the first piece with a higher category ends
    /// the scan with false.
    /// </summary>
    internal bool HasRemainingRun(ref PieceTable.Range range)
    {
        int index = range.StartIndex;
        if (index == range.EndIndex)
        {
            return true;
        }
        int offset = range.CharOffset;
        if ((uint)Pieces[index].Kind() < (uint)UnsignedAccessFlags.Read)
        {
            AdvanceRun(ref index, ref offset, range.EndIndex);
        }
        while (index != range.EndIndex)
        {
            if ((uint)Pieces[index].Category() > (uint)TokenFlags.LastWhitespace)
            {
                return false;
            }
            index++;
            if (index != range.EndIndex && (uint)Pieces[index].Kind() < (uint)UnsignedAccessFlags.Read)
            {
                AdvanceRun(ref index, ref offset, range.EndIndex);
            }
        }
        return true;
    }

    /// <summary>
    /// A Basic Multilingual Plane value is returned as the char itself, so this is safe to call
    /// before checking CodePointUnitCount; above 0xFFFF the CharClassifier conversion supplies the
    /// first unit of the pair.
    /// </summary>
    internal static char ToHighSurrogate(int codePoint)
    {
        if (codePoint <= 65535)
        {
            return (char)codePoint;
        }
        return CharClassifier.ToHighSurrogate(codePoint);
    }

    /// <summary>
    /// Mirrors ToHighSurrogate for the second unit of a pair.
    /// </summary>
    internal static char ToLowSurrogate(int codePoint)
    {
        if (codePoint <= 65535)
        {
            return (char)codePoint;
        }
        return CharClassifier.ToLowSurrogate(codePoint);
    }

    /// <summary>
    /// 1 for values up to 0xFFFF, else 2; piece values come from a 24-bit mask and are never
    /// negative.
    /// </summary>
    internal static int CodePointUnitCount(int codePoint)
    {
        if (codePoint <= 65535)
        {
            return 1;
        }
        return 2;
    }

    /// <summary>
    /// Moves to the next piece and returns whether one remains before EndIndex. CharPosition grows
    /// by the left piece's Length only when the cursor was on a real piece; from the before-start
    /// value set by InitFrom it already equals CharOffset, the first piece's start. With
    /// skipMarkup, Write-kind pieces are passed while still adding their lengths; kind-zero pieces
    /// are not skipped.
    /// </summary>
    internal bool AdvanceCursor(ref PieceTable.Range range, ref PieceTable.Cursor cursor, bool skipMarkup)
    {
        int index = cursor.PieceIndex;
        if (index == range.EndIndex)
        {
            return false;
        }
        if (index >= range.StartIndex)
        {
            cursor.CharPosition += Pieces[index].Length();
            // The cursor starts fresh on the next piece, so no units of it are consumed yet.
            cursor.OffsetInPiece = 0;
        }
        index++;
        if (skipMarkup)
        {
            while (index != range.EndIndex && Pieces[index].Kind() == UnsignedAccessFlags.Write)
            {
                cursor.CharPosition += Pieces[index].Length();
                index++;
            }
        }
        cursor.PieceIndex = index;
        return index != range.EndIndex;
    }

    /// <summary>
    /// Copies up to count UTF-16 units from the cursor on, crossing pieces and skipping low-kind
    /// ones, then stores the resume point in the cursor and returns the units written. Example:
    /// count 5 over a text piece of length 3 then a literal U+1F600 writes 3 chars, a high and a
    /// low surrogate, and leaves the cursor past the literal.
    /// </summary>
    internal int ReadChars(ref PieceTable.Range range, ref PieceTable.Cursor cursor, char[] buffer, int index, int count)
    {
        int startIndex = index;
        int pieceIndex = cursor.PieceIndex;
        if (pieceIndex == range.EndIndex)
        {
            return 0;
        }
        int charPosition = cursor.CharPosition;
        // A cursor just set by InitFrom sits before StartIndex; step onto the first readable
        // piece. charPosition already equals CharOffset, that piece's start, so only skipped
        // pieces add to it.
        if (pieceIndex == range.StartIndex - 1)
        {
            pieceIndex++;
            if (pieceIndex != range.EndIndex && (uint)Pieces[pieceIndex].Kind() < (uint)UnsignedAccessFlags.Read)
            {
                AdvanceRun(ref pieceIndex, ref charPosition, range.EndIndex);
            }
            if (pieceIndex == range.EndIndex)
            {
                return 0;
            }
        }
        int offset = cursor.OffsetInPiece;
        while (true)
        {
            if (Pieces[pieceIndex].Kind() == UnsignedAccessFlags.ReadWrite)
            {
                int units = CodePointUnitCount(Pieces[pieceIndex].Value());
                // offset equal to units means this literal was fully read by an earlier call, so
                // nothing is written and the cursor moves on.
                if (offset != units)
                {
                    if (units == 1)
                    {
                        buffer[index++] = (char)Pieces[pieceIndex].Value();
                        count--;
                    }
                    else if (offset == 0)
                    {
                        buffer[index++] = ToHighSurrogate(Pieces[pieceIndex].Value());
                        count--;
                        // Out of room between the halves of a surrogate pair: keep the cursor on
                        // this literal at offset 1 so the next call writes only the low surrogate.
                        if (count == 0)
                        {
                            offset = 1;
                            break;
                        }
                        buffer[index++] = ToLowSurrogate(Pieces[pieceIndex].Value());
                        count--;
                    }
                    else
                    {
                        // Offset 1 of a pair: the high surrogate went out in an earlier call.
                        buffer[index++] = ToLowSurrogate(Pieces[pieceIndex].Value());
                        count--;
                    }
                }
            }
            else
            {
                int copied = Math.Min(count, Pieces[pieceIndex].Length() - offset);
                if (copied != 0)
                {
                    // BlockCopy counts bytes, so char positions and counts are doubled.
                    Buffer.BlockCopy(Text, (charPosition + offset) * 2, buffer, index * 2, copied * 2);
                    index += copied;
                    count -= copied;
                    // The piece is unfinished, which only happens when copied equalled count, so
                    // count is now zero; the cursor stays on it with the advanced offset.
                    if (offset + copied != Pieces[pieceIndex].Length())
                    {
                        offset += copied;
                        break;
                    }
                }
            }
            // The piece is done: move the base position past it and onto the next readable piece.
            charPosition += Pieces[pieceIndex].Length();
            offset = 0;
            pieceIndex++;
            if (pieceIndex != range.EndIndex && (uint)Pieces[pieceIndex].Kind() < (uint)UnsignedAccessFlags.Read)
            {
                AdvanceRun(ref pieceIndex, ref charPosition, range.EndIndex);
            }
            // The count test comes after advancing so a finished piece never leaves the cursor
            // parked at its end.
            if (pieceIndex == range.EndIndex || count == 0)
            {
                break;
            }
        }
        cursor.PieceIndex = pieceIndex;
        cursor.CharPosition = charPosition;
        cursor.OffsetInPiece = offset;
        return index - startIndex;
    }

    /// <summary>
    /// Reads only from the cursor's current piece and never moves to another; returns 0 once that
    /// piece is exhausted. A literal yields one unit, or both halves of a pair if count allows;
    /// text is copied from CharPosition plus OffsetInPiece. Unlike ReadChars it has no before-start
    /// handling, so the cursor must already be on a piece.
    /// </summary>
    internal int ReadCurrentChars(ref PieceTable.Cursor cursor, char[] buffer, int index, int count)
    {
        int pieceIndex = cursor.PieceIndex;
        if (Pieces[pieceIndex].Kind() == UnsignedAccessFlags.ReadWrite)
        {
            int units = CodePointUnitCount(Pieces[pieceIndex].Value());
            if (cursor.OffsetInPiece == units)
            {
                return 0;
            }
            if (units == 1)
            {
                buffer[index] = (char)Pieces[pieceIndex].Value();
                cursor.OffsetInPiece = cursor.OffsetInPiece + 1;
                return 1;
            }
            if (cursor.OffsetInPiece != 0)
            {
                buffer[index] = ToLowSurrogate(Pieces[pieceIndex].Value());
                cursor.OffsetInPiece = cursor.OffsetInPiece + 1;
                return 1;
            }
            buffer[index++] = ToHighSurrogate(Pieces[pieceIndex].Value());
            count--;
            cursor.OffsetInPiece = cursor.OffsetInPiece + 1;
            // count was 1: only the high surrogate fits, and offset 1 makes the next call return
            // the low one.
            if (count == 0)
            {
                return 1;
            }
            buffer[index] = ToLowSurrogate(Pieces[pieceIndex].Value());
            cursor.OffsetInPiece = cursor.OffsetInPiece + 1;
            return 2;
        }
        int copied = Math.Min(count, Pieces[pieceIndex].Length() - cursor.OffsetInPiece);
        if (copied != 0)
        {
            Buffer.BlockCopy(Text, (cursor.CharPosition + cursor.OffsetInPiece) * 2, buffer, index * 2, copied * 2);
            cursor.OffsetInPiece = cursor.OffsetInPiece + copied;
        }
        return copied;
    }

    /// <summary>
    /// Position.Reset sets PieceIndex to -2, not the before-start value InitFrom gives (-1 for an
    /// empty span at 0), so ResetCursor or a view's Reset or Rewind must run before reading.
    /// </summary>
    internal void Reset()
    {
        Host = default(ParseMode);
        TotalLength = 0;
        Span.Clear();
        Position.Reset();
    }

    /// <summary>
    /// Puts the cursor just before Span's first piece with CharPosition at Span.CharOffset, the
    /// state ReadChars and AdvanceCursor expect for a fresh pass.
    /// </summary>
    internal virtual void ResetCursor()
    {
        Position.InitFrom(Span);
    }

    /// <summary>
    /// Steps past at least one piece, then any following pieces of kind below text, adding each
    /// Length so offset stays the Text position of the piece at index. Callers test the first
    /// piece's kind themselves; the loop stops at endIndex if the rest is all skipped.
    /// </summary>
    internal void AdvanceRun(ref int index, ref int offset, int endIndex)
    {
        do
        {
            offset = offset + Pieces[index].Length();
            index = index + 1;
        }
        while (index != endIndex && (uint)Pieces[index].Kind() < (uint)UnsignedAccessFlags.Read);
    }

    /// <summary>
    /// Trims leading whitespace in place: whitespace literals and all-whitespace text pieces drop
    /// off the front, and the first text piece with other content is shortened to start at its
    /// first non-whitespace char. A literal above 0xFFFF or not whitespace stops the trim with that
    /// piece unchanged; if everything is whitespace the range becomes empty at its end.
    /// </summary>
    internal void Normalize(ref PieceTable.Range range)
    {
        int index = range.StartIndex;
        if (index == range.EndIndex)
        {
            return;
        }
        int offset = range.CharOffset;
        if ((uint)Pieces[index].Kind() < (uint)UnsignedAccessFlags.Read)
        {
            AdvanceRun(ref index, ref offset, range.EndIndex);
        }
        if (index == range.EndIndex)
        {
            return;
        }
        while (true)
        {
            if (Pieces[index].Kind() == UnsignedAccessFlags.ReadWrite)
            {
                int value = Pieces[index].Value();
                // The cast to char happens only after the 0xFFFF test, so the flag lookup sees a
                // real BMP char.
                if (value > 65535 || !CharClassifier.HasWhitespaceFlag(CharClassifier.GetCharFlags((char)value)))
                {
                    break;
                }
            }
            else
            {
                int position = offset;
                while (position < offset + Pieces[index].Length() && CharClassifier.HasWhitespaceFlag(CharClassifier.GetCharFlags(Text[position])))
                {
                    position++;
                }
                if (position < offset + Pieces[index].Length())
                {
                    // Shrinking the length as well as moving the offset keeps later positions
                    // right, since they are sums of lengths. Example: a piece at 10 of length 5
                    // holding two spaces then abc becomes a piece at 12 of length 3, and the next
                    // piece still starts at 12 + 3 = 15. This edits the array entry itself.
                    Pieces[index].SetLength(Pieces[index].Length() - (position - offset));
                    offset = position;
                    break;
                }
            }
            offset += Pieces[index].Length();
            index++;
            if (index != range.EndIndex && (uint)Pieces[index].Kind() < (uint)UnsignedAccessFlags.Read)
            {
                AdvanceRun(ref index, ref offset, range.EndIndex);
            }
            if (index == range.EndIndex)
            {
                break;
            }
        }
        range.StartIndex = index;
        range.CharOffset = offset;
    }

    /// <summary>
    /// Sends the range to the sink: a literal through Write(int) as one code point, a text piece as
    /// a Text slice, low-kind pieces skipped. IsFull is polled before each piece so a matcher or
    /// limited writer can end the walk; a single text piece bypasses that poll and goes out in one
    /// call.
    /// </summary>
    internal void WriteTo(ref PieceTable.Range range, ITextSink sink)
    {
        int index = range.StartIndex;
        if (index == range.EndIndex)
        {
            return;
        }
        int offset = range.CharOffset;
        if (index + 1 == range.EndIndex && Pieces[index].Kind() == UnsignedAccessFlags.Read)
        {
            sink.Write(Text, offset, Pieces[index].Length());
            return;
        }
        if ((uint)Pieces[index].Kind() < (uint)UnsignedAccessFlags.Read)
        {
            AdvanceRun(ref index, ref offset, range.EndIndex);
        }
        while (index != range.EndIndex && !sink.IsFull())
        {
            if (Pieces[index].Kind() == UnsignedAccessFlags.ReadWrite)
            {
                sink.Write(Pieces[index].Value());
            }
            else
            {
                sink.Write(Text, offset, Pieces[index].Length());
            }
            offset += Pieces[index].Length();
            index++;
            if (index != range.EndIndex && (uint)Pieces[index].Kind() < (uint)UnsignedAccessFlags.Read)
            {
                AdvanceRun(ref index, ref offset, range.EndIndex);
            }
        }
    }

    /// <summary>
    /// Writes content pieces and collapses runs of whitespace pieces (category at or below
    /// LastWhitespace) into one separator written just before the next content piece: CR LF if any
    /// was NewLine, else a space. state is by reference, so a pending separator carries into the
    /// next call and trailing whitespace is never written. Example: word, space, newline, space,
    /// word writes word CR LF word.
    /// </summary>
    internal void WriteToWithMode(ref PieceTable.Range range, ITextSink sink, ref PrintState state)
    {
        int index = range.StartIndex;
        if (index == range.EndIndex)
        {
            return;
        }
        int offset = range.CharOffset;
        if ((uint)Pieces[index].Kind() < (uint)UnsignedAccessFlags.Read)
        {
            AdvanceRun(ref index, ref offset, range.EndIndex);
        }
        while (index != range.EndIndex && !sink.IsFull())
        {
            if ((uint)Pieces[index].Category() > (uint)TokenFlags.LastWhitespace)
            {
                if (state != PrintState.None)
                {
                    if (state == PrintState.PendingLineBreak)
                    {
                        sink.Write(separators, 1, 2);
                    }
                    else
                    {
                        sink.Write(separators, 0, 1);
                    }
                    state = PrintState.None;
                }
                if (Pieces[index].Kind() == UnsignedAccessFlags.ReadWrite)
                {
                    sink.Write(Pieces[index].Value());
                }
                else
                {
                    sink.Write(Text, offset, Pieces[index].Length());
                }
            }
            else if (Pieces[index].Category() == TokenFlags.NewLine)
            {
                state = PrintState.PendingLineBreak;
            }
            else if (state == PrintState.None)
            {
                state = PrintState.PendingSpace;
            }
            offset += Pieces[index].Length();
            index++;
            if (index != range.EndIndex && (uint)Pieces[index].Kind() < (uint)UnsignedAccessFlags.Read)
            {
                AdvanceRun(ref index, ref offset, range.EndIndex);
            }
        }
    }

    /// <summary>
    /// Returns the stored TotalLength rather than measuring pieces as MeasureLength does.
    /// </summary>
    internal int Length()
    {
        return TotalLength;
    }

    /// <summary>
    /// Tests only piece indices, so a span of only skipped pieces is not at end.
    /// </summary>
    internal bool AtEnd()
    {
        return Span.EndIndex == Span.StartIndex;
    }

    /// <summary>
    /// True when Span has no piece with a category above the whitespace ones, as HasRemainingRun
    /// defines.
    /// </summary>
    internal bool HasMore()
    {
        return HasRemainingRun(ref Span);
    }

    /// <summary>
    /// Each view is a struct holding only this table, so creating one is cheap and all act on the
    /// same Span and Position.
    /// </summary>
    internal PieceTable.Reader ReaderView()
    {
        return new PieceTable.Reader(this);
    }

    internal PieceTable.Writer WriterView()
    {
        return new PieceTable.Writer(this);
    }

    internal PieceTable.Walker WalkerView()
    {
        return new PieceTable.Walker(this);
    }

    internal ParseMode CurrentHost()
    {
        return Host;
    }

    public PieceTable()
    {
    }

    static PieceTable()
    {
        separators = new char[] { ' ', '\r', '\n' };
    }

    /// <summary>
    /// Half-open slice of Pieces; CharOffset is the Text position where the StartIndex piece
    /// begins, and every walk rebuilds later positions from it.
    /// </summary>
    internal struct Range
    {
        internal int StartIndex;
        internal int EndIndex;
        internal int CharOffset;

        internal bool IsEmpty()
        {
            return StartIndex == EndIndex;
        }

        internal void Clear()
        {
            CharOffset = 0;
            EndIndex = 0;
            StartIndex = 0;
        }

        /// <summary>
        /// Makes an empty range at index that still carries the Text offset where the next piece
        /// would start.
        /// </summary>
        internal void Assign(int index, int offset)
        {
            EndIndex = index;
            StartIndex = index;
            CharOffset = offset;
        }
    }

    /// <summary>
    /// PieceIndex is the current piece, CharPosition that piece's Text start, and OffsetInPiece the
    /// units already consumed from it, counted in output units for literals.
    /// </summary>
    internal struct Cursor
    {
        internal int PieceIndex;
        internal int CharPosition;
        internal int OffsetInPiece;

        internal void Reset()
        {
            PieceIndex = -2;
            CharPosition = 0;
            OffsetInPiece = 0;
        }

        internal void InitFrom(PieceTable.Range range)
        {
            // One before StartIndex marks not yet started; AdvanceCursor and ReadChars treat this
            // value specially.
            PieceIndex = range.StartIndex - 1;
            CharPosition = range.CharOffset;
            OffsetInPiece = 0;
        }

        internal bool IsSameAs(PieceTable.Cursor other)
        {
            return PieceIndex == other.PieceIndex && CharPosition == other.CharPosition && OffsetInPiece == other.OffsetInPiece;
        }
    }

    /// <summary>
    /// Sink checking that the streamed text equals the pattern apart from surrounding whitespace:
    /// whitespace before the first matched char is skipped, each later char is ASCII-lowercased and
    /// must equal the next pattern char, and after a full match only whitespace may follow. A
    /// mismatch sticks until SetPattern.
    /// </summary>
    private class PrefixMatcher : ITextSink
    {
        private bool mismatch;
        private string pattern;
        private int matched;

        internal void SetPattern(string value)
        {
            pattern = value;
            matched = 0;
            mismatch = false;
        }

        public void Accept(int codePoint)
        {
            // A code point needing two units can never equal a pattern char, so it fails the
            // match.
            if (CodePointUnitCount(codePoint) != 1)
            {
                mismatch = true;
                return;
            }
            if (matched == 0)
            {
                if (CharClassifier.HasWhitespaceFlag(CharClassifier.GetCharFlags((char)codePoint)))
                {
                    return;
                }
            }
            else if (matched == pattern.Length)
            {
                if (!CharClassifier.HasWhitespaceFlag(CharClassifier.GetCharFlags((char)codePoint)))
                {
                    mismatch = true;
                }
                return;
            }
            if (pattern[matched] == CharClassifier.ToAsciiLower((char)codePoint))
            {
                matched++;
            }
            else
            {
                mismatch = true;
            }
        }

        /// <summary>
        /// Same rules as Accept over a slice, returning at the first mismatch.
        /// </summary>
        public void AcceptChars(char[] buffer, int offset, int count)
        {
            int end = offset + count;
            while (offset < end)
            {
                if (matched == 0)
                {
                    if (CharClassifier.HasWhitespaceFlag(CharClassifier.GetCharFlags(buffer[offset])))
                    {
                        offset++;
                        continue;
                    }
                }
                else if (matched == pattern.Length)
                {
                    if (!CharClassifier.HasWhitespaceFlag(CharClassifier.GetCharFlags(buffer[offset])))
                    {
                        mismatch = true;
                        return;
                    }
                    offset++;
                    continue;
                }
                if (CharClassifier.ToAsciiLower(buffer[offset]) != pattern[matched])
                {
                    mismatch = true;
                    return;
                }
                offset++;
                matched++;
            }
        }

        public bool IsMismatch()
        {
            return mismatch;
        }

        /// <summary>
        /// A partial match such as "di" for pattern "div" gives false even without a mismatch.
        /// </summary>
        internal bool IsComplete()
        {
            if (!mismatch)
            {
                return matched == pattern.Length;
            }
            return false;
        }

        void ITextSink.Write(int codePoint)
        {
            Accept(codePoint);
        }

        void ITextSink.Write(char[] buffer, int offset, int count)
        {
            AcceptChars(buffer, offset, count);
        }

        /// <summary>
        /// Reporting full on mismatch lets WriteTo stop early.
        /// </summary>
        bool ITextSink.IsFull()
        {
            return IsMismatch();
        }

        public PrefixMatcher()
        {
        }
    }

    /// <summary>
    /// Sink counting how many consecutive incoming chars, ASCII-lowercased, equal the pattern from
    /// its start; a differing char or a two-unit code point resets the count to zero, and found
    /// stays true once the count reaches the pattern length.
    /// </summary>
    private class ContainsMatcher : ITextSink
    {
        private bool found;
        private string pattern;
        private int matched;

        internal void SetPattern(string value)
        {
            pattern = value;
            matched = 0;
            found = false;
        }

        public void AcceptChar(int codePoint)
        {
            if (CodePointUnitCount(codePoint) != 1 || pattern[matched] != CharClassifier.ToAsciiLower((char)codePoint))
            {
                matched = 0;
                return;
            }
            matched++;
            if (matched == pattern.Length)
            {
                found = true;
            }
        }

        /// <summary>
        /// Stops consuming once the pattern has matched, ignoring the rest of the slice.
        /// </summary>
        public void AcceptChars(char[] buffer, int offset, int count)
        {
            int end = offset + count;
            while (offset < end && matched < pattern.Length)
            {
                if (CharClassifier.ToAsciiLower(buffer[offset]) != pattern[matched])
                {
                    matched = 0;
                }
                else
                {
                    matched++;
                }
                offset++;
            }
            if (matched == pattern.Length)
            {
                found = true;
            }
        }

        public bool IsFound()
        {
            return found;
        }

        internal bool IsMatched()
        {
            return found;
        }

        void ITextSink.Write(int codePoint)
        {
            AcceptChar(codePoint);
        }

        void ITextSink.Write(char[] buffer, int offset, int count)
        {
            AcceptChars(buffer, offset, count);
        }

        /// <summary>
        /// Reporting full once found lets WriteTo skip the remaining pieces.
        /// </summary>
        bool ITextSink.IsFull()
        {
            return IsFound();
        }

        public ContainsMatcher()
        {
        }
    }

    /// <summary>
    /// Two packed words. bits holds Length in the low 24 bits, Category in bits 27..29 and Kind in
    /// the top two; data holds Value in the low 24 bits and Tag in the top 8. Assign ORs its
    /// arguments without masking, so length and value must fit in 24 bits and kind, category and
    /// tag must lie in their own ranges.
    /// </summary>
    internal struct Piece
    {
        internal const int MaxIndexValue = 134217727;

        /// <summary>
        /// Equals the 24-bit Length mask, the largest length Length() can return.
        /// </summary>
        internal const int MaxLengthValue = 16777215;

        private uint bits;

        private uint data;

        internal void Assign(UnsignedAccessFlags kind, TokenFlags category, uint tag, int length, int value)
        {
            bits = (uint)length | (uint)kind | (uint)category;
            data = (uint)value | tag;
        }

        internal UnsignedAccessFlags Kind()
        {
            return (UnsignedAccessFlags)(bits & 0xC0000000u);
        }

        internal TokenFlags Category()
        {
            return (TokenFlags)(bits & 0x38000000u);
        }

        internal int Length()
        {
            return (int)bits & 0xFFFFFF;
        }

        internal void SetLength(int value)
        {
            // Keeps the top five bits (Kind and Category) and replaces everything below, so bits
            // 24..26 are cleared; the new value must fit in 24 bits.
            bits = (uint)value | (bits & 0xF8000000u);
        }

        internal uint Tag()
        {
            return data & 0xFF000000u;
        }

        internal int Value()
        {
            return (int)data & 0xFFFFFF;
        }
    }

    /// <summary>
    /// Piece-by-piece iteration over Span using the table's shared cursor.
    /// </summary>
    internal struct Reader
    {
        private PieceTable table;

        internal Reader(PieceTable table)
        {
            this.table = table;
        }

        /// <summary>
        /// Counts pieces, skipped kinds included, not characters.
        /// </summary>
        internal int Remaining()
        {
            return table.Span.EndIndex - table.Span.StartIndex;
        }

        internal TextBufferCursor Chars()
        {
            return new TextBufferCursor(table);
        }

        /// <summary>
        /// False in the before-start state set by Rewind and at EndIndex.
        /// </summary>
        internal bool InRange()
        {
            if (table.Position.PieceIndex >= table.Span.StartIndex)
            {
                return table.Position.PieceIndex < table.Span.EndIndex;
            }
            return false;
        }

        internal int ElementIndex()
        {
            return table.Position.PieceIndex;
        }

        internal int CharPositionValue()
        {
            return table.Position.CharPosition;
        }

        /// <summary>
        /// Does not skip Write-kind pieces; AdvanceWith(true) does.
        /// </summary>
        internal bool Advance()
        {
            return table.AdvanceCursor(ref table.Span, ref table.Position, false);
        }

        internal bool AdvanceWith(bool skipMarkup)
        {
            return table.AdvanceCursor(ref table.Span, ref table.Position, skipMarkup);
        }

        internal void Rewind()
        {
            table.Position.InitFrom(table.Span);
        }

        internal PieceTable.Reader AsIterator()
        {
            return this;
        }
    }

    internal struct Walker
    {
        private PieceTable table;

        internal Walker(PieceTable table)
        {
            this.table = table;
        }

        internal TextBufferCursor Chars()
        {
            return new TextBufferCursor(table);
        }

        internal PieceTable.Walker AsWalker()
        {
            return this;
        }

        /// <summary>
        /// Advances until the cursor is on a text or literal piece: AdvanceCursor skips Write-kind
        /// pieces and this loop also passes kind-zero ones. Returns false once the cursor reaches
        /// EndIndex.
        /// </summary>
        internal bool HasMoreText()
        {
            while (table.AdvanceCursor(ref table.Span, ref table.Position, true))
            {
                if ((uint)table.Pieces[table.Position.PieceIndex].Kind() >= (uint)UnsignedAccessFlags.Read)
                {
                    break;
                }
            }
            return table.Position.PieceIndex != table.Span.EndIndex;
        }

        internal void ResetWalk()
        {
            table.Position.InitFrom(table.Span);
        }
    }

    /// <summary>
    /// Measuring, bulk reads through ReadChars and sink writes, all over the table's Span and
    /// shared cursor.
    /// </summary>
    internal struct Writer
    {
        private PieceTable table;

        internal Writer(PieceTable table)
        {
            this.table = table;
        }

        internal int Length()
        {
            return table.MeasureLength(ref table.Span);
        }

        internal int ReadInto(char[] buffer, int index, int count)
        {
            return table.ReadChars(ref table.Span, ref table.Position, buffer, index, count);
        }

        internal void Reset()
        {
            table.Position.InitFrom(table.Span);
        }

        internal void WriteTo(ITextSink sink)
        {
            table.WriteTo(ref table.Span, sink);
        }

        internal void WriteToWithMode(ITextSink sink, ref PrintState state)
        {
            table.WriteToWithMode(ref table.Span, sink, ref state);
        }

        /// <summary>
        /// Normalize may move Span's start and CharOffset, so the cursor is re-initialised; one
        /// left from before would point at stale positions.
        /// </summary>
        internal void Compact()
        {
            table.Normalize(ref table.Span);
            Reset();
        }
    }
}
