/*
 * Gathers text in a StringBuilder against a length limit. SetLimit also clears earlier content,
 * IsFull reports when the length has reached the limit, and ToString returns what was kept. Only
 * AppendChars trims its input to fit, while the code point and line-break methods check IsFull
 * between their two chars.
 */
using System;
using System.Text;
internal partial class LimitedTextWriter : TextWriterBase {
    private int limit;
    public void SetLimit(int value) {
        limit = value;
        buffer.Length = 0;
    }
    public override string ToString() {
        return buffer.ToString();
    }
    public void AppendCodePoint(int codePoint) {
        if (PieceTable.CodePointUnitCount(codePoint) == 1) {
            buffer.Append((char)codePoint);
            return ;
        }
        buffer.Append(PieceTable.ToHighSurrogate(codePoint));
        // A two-unit code point writes its high surrogate first, and if that fills the buffer the
        // low surrogate is left out.
        if (IsFull)
            return ;
        buffer.Append(PieceTable.ToLowSurrogate(codePoint));
    }
    public void AppendText(string text) {
        buffer.Append(text);
    }
    public void AppendChars(char[] chars, int offset, int count) {
        // Trims to the space left; a full or overfull buffer gives a count of zero, so nothing
        // is copied.
        count = System.Math.Max(0, System.Math.Min(count, limit - buffer.Length));
        buffer.Append(chars, offset, count);
    }
    public void AppendLineBreak() {
        buffer.Append('\r');
        if (IsFull)
            return ;
        buffer.Append('\n');
    }
    private System.Text.StringBuilder buffer = new System.Text.StringBuilder();
    public LimitedTextWriter() {
    }
    public bool IsFull {
        get {
            return buffer.Length >= limit;
        }
    }
}
