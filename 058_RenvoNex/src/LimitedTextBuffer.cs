/*
 * Accumulates text in a StringBuilder up to a length set by SetMaxLength, which also clears it.
 * AppendChars trims its input to the room left, and code points and line breaks drop their second
 * char once the limit is reached.
 */
using System;
using System.Text;
internal class LimitedTextBuffer : TextBufferBase
{
    System.Text.StringBuilder buffer = new StringBuilder();
    int maxLength;
    public void SetMaxLength(int maxLength)
    {
        this.maxLength = maxLength;
        buffer.Length = 0;
    }

    public override string GetText()
    {
        return buffer.ToString();
    }

    public void AppendCodePoint(int codePoint)
    {
        if (CharHelper.hsq(codePoint) == 1)
        {
            buffer.Append((char)codePoint);
            return;
        }
        buffer.Append(CharHelper.hst(codePoint));
        if (!IsFull())
        {
            buffer.Append(CharHelper.hsr(codePoint));
        }
    }

    public void Append(string text)
    {
        buffer.Append(text);
    }

    public void AppendChars(char[] chars, int start, int count)
    {
        // Room left never goes below zero; with maxLength 10 and 8 chars held, a request for 5
        // appends only 2.
        count = System.Math.Min(count, System.Math.Max(0, maxLength - buffer.Length));
        buffer.Append(chars, start, count);
    }

    public void AppendLineBreak()
    {
        buffer.Append('\r');
        if (!IsFull())
        {
            buffer.Append('\n');
        }
    }

    [
    System.Runtime
    .CompilerServices.SpecialName]public bool IsFull()
    {
        return buffer.Length >= maxLength;
    }
}
