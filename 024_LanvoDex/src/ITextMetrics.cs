/*
 * Reads a text position, its start and length, and the characters around it. It also returns
 * attribute tables and the current segment, finds a segment's last index or the next unmarked
 * position, and takes new text through SetText.
 */
using System.Runtime.CompilerServices;

internal interface ITextMetrics
{
    // Properties
    [SpecialName] int Position();

    // Methods
    char GetLastChar();
    char PeekPreviousChar();
    [SpecialName] int Length();
    [SpecialName] int Start();
    int LastIndexOfSegment(AttributedText segment);
    char GetCurrentChar();
    char GetFirstChar();
    [SpecialName] void SetText(string text);
    [SpecialName] System.Collections.Hashtable GetAttributes();
    [SpecialName] System.Collections.IDictionary CurrentSegment();
    [SpecialName] int FindNextUnmarked();
}
