/*
 * Text cursor contract over a character sequence. It gives position, length and start offset;
 * first, last, previous and current characters; and LastIndexOfScope for a TextCursor. It also
 * offers SetText, a Hashtable of properties, the current scope dictionary and a marked count.
 */
using System.Collections;

internal interface ITextCollection
{
    [System.Runtime.CompilerServices.SpecialName]
    int Position();

    char LastChar();

    char PreviousChar();

    [System.Runtime.CompilerServices.SpecialName]
    int Length();

    int LastIndexOfScope(TextCursor cursor);

    char CurrentChar();

    char FirstChar();

    [System.Runtime.CompilerServices.SpecialName]
    int StartOffset();

    [System.Runtime.CompilerServices.SpecialName]
    void SetText(string text);

    [System.Runtime.CompilerServices.SpecialName]
    Hashtable GetProperties();

    [System.Runtime.CompilerServices.SpecialName]
    System.Collections.IDictionary CurrentScope();

    [System.Runtime.CompilerServices.SpecialName]
    int CountMarked();
}
