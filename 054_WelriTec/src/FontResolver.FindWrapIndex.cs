// Written from its callers: FontResolver.BuildTocFromField FitTextToWidth calls these by the names FindTrailingBreak and FindWrapIndex.
// Copied from FontResolver.36 (out: its own rendering of the renderer): FindTrailingBreak = FindSpaceBoundary (the length of the
// next space-ended piece, the loop of twin FontResolver.35 MeasureWrappedWidth), FindWrapIndex = WrapLine (same 9 arguments, as
// FontResolver.35 calls it). Only the measurer's type and names differ: ISizeProvider.MeasureText (FontResolver.BuildTocFromField's measurer) for
// the hashed measure call, HasWideCharacter for IsSingleByteText (the same test: a character beyond Latin-1).
using System;
using System.Drawing;

internal partial class FontResolver
{
    internal int FindWrapIndex(string text, ISizeProvider measurer, string lineText, int prefixLength, int breakIndex, bool forceBreak, bool breakAtWords, double remainingWidth, float lineWidth)
    {
        if (breakIndex >= 0 && !forceBreak && !breakAtWords)
        {
            return breakIndex;
        }
        for (int i = 0; i < text.Length; i++)
        {
            float width = measurer.MeasureText(this, text.Substring(0, i + 1)).Width;
            if (width > remainingWidth)
            {
                breakIndex = i;
                break;
            }
            breakIndex = text.Length == 1 ? 1 : i;
        }
        string[] words = text.Split(new char[1]
        {
            ' '
        });
        int remaining = breakIndex;
        bool hasWideChars = HasWideCharacter(text);
        bool scanWords = hasWideChars && prefixLength > 1 && breakIndex <= 26;
        if (breakAtWords)
        {
            if (scanWords)
            {
                for (int i = 0; i < words.Length; i++)
                {
                    if (words[i].Length <= remaining)
                    {
                        remaining -= words[i].Length;
                        continue;
                    }
                    float wordWidth = measurer.MeasureText(this, words[i]).Width;
                    if (wordWidth <= remainingWidth)
                    {
                        breakIndex -= remaining + 1;
                        return breakIndex;
                    }
                    if (i == 0 && wordWidth < lineWidth)
                    {
                        return -1;
                    }
                    return breakIndex;
                }
                return breakIndex;
            }
            if (!hasWideChars && prefixLength > 1)
            {
                float prefixWidth = measurer.MeasureText(this, text.Substring(0, prefixLength)).Width;
                if (prefixWidth < remainingWidth)
                {
                    for (int i = 0; i < words.Length; i++)
                    {
                        if (words[i].Length <= remaining)
                        {
                            remaining -= words[i].Length;
                            continue;
                        }
                        if (measurer.MeasureText(this, words[i]).Width <= remainingWidth)
                        {
                            breakIndex -= remaining + 1;
                        }
                        return breakIndex;
                    }
                    return breakIndex;
                }
                if (prefixWidth < lineWidth)
                {
                    return -1;
                }
                if (breakIndex == 0 && !string.IsNullOrEmpty(text))
                {
                    float firstWidth = measurer.MeasureText(this, text.Substring(0, 1)).Width;
                    if (firstWidth > lineWidth && lineWidth > 0f)
                    {
                        return 1;
                    }
                }
                return breakIndex;
            }
            float lineTextWidth;
            float textWidth;
            if (hasWideChars)
            {
                lineTextWidth = measurer.MeasureText(this, lineText).Width;
                textWidth = measurer.MeasureText(this, text).Width;
            }
            else
            {
                textWidth = measurer.MeasureText(this, text).Width;
                lineTextWidth = measurer.MeasureText(this, lineText).Width;
            }
            int length = breakIndex == 0 ? breakIndex + 1 : breakIndex;
            float headWidth = measurer.MeasureText(this, text.Substring(0, length)).Width;
            if (hasWideChars ? lineTextWidth < lineWidth : lineWidth - lineTextWidth > 0.5f)
            {
                return -1;
            }
            if (textWidth > lineWidth && headWidth < remainingWidth)
            {
                return breakIndex;
            }
            if (headWidth >= lineWidth || textWidth <= remainingWidth)
            {
                return breakIndex + 1;
            }
            if (lineWidth >= textWidth)
            {
                return -1;
            }
            return breakIndex;
        }
        if (scanWords)
        {
            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].Length <= remaining)
                {
                    remaining -= words[i].Length;
                    continue;
                }
                float wordWidth = measurer.MeasureText(this, words[i]).Width;
                if (wordWidth <= remainingWidth || wordWidth < lineWidth)
                {
                    breakIndex -= remaining + 1;
                }
                return breakIndex;
            }
            return breakIndex;
        }
        if (!hasWideChars && prefixLength > 1)
        {
            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].Length <= remaining)
                {
                    remaining -= words[i].Length;
                    continue;
                }
                float wordWidth = measurer.MeasureText(this, words[i]).Width;
                if (wordWidth <= remainingWidth)
                {
                    breakIndex -= remaining + 1;
                    continue;
                }
                if (wordWidth > lineWidth)
                {
                    return breakIndex;
                }
                return -1;
            }
            return breakIndex;
        }
        float fullWidth = measurer.MeasureText(this, text).Width;
        float otherWidth = measurer.MeasureText(this, lineText).Width;
        if ((fullWidth > remainingWidth && fullWidth > lineWidth) || otherWidth > lineWidth)
        {
            return breakIndex;
        }
        return -1;
    }

    private int FindTrailingBreak(string text, int start)
    {
        int result = -1;
        if (text.Length - start <= 0)
        {
            return result;
        }
        int length = text.Length;
        for (int i = start; i < length; i++)
        {
            if (i == length - 1)
            {
                result = 1;
                break;
            }
            if (text[i] == ' ' && text[i + 1] != ' ')
            {
                result = i - start + 1;
                break;
            }
        }
        return result;
    }
}
