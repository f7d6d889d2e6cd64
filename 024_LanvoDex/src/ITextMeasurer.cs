/*
 * Reports text length, the first, last and current characters, space width, line and column counts
 * and capacity, sets a name, and locates AttributedText by index.
 */
using System.Resources;
using System.Collections;

internal interface ITextMeasurer
{
    [System.Runtime.CompilerServices.SpecialName]
    int GetLength();

    char GetFirstChar();

    char GetLastChar();

    [System.Runtime.CompilerServices.SpecialName]
    int get_SpaceWidth();

    int GetIndexOf(AttributedText text);

    char GetCurrentChar();

    [System.Runtime.CompilerServices.SpecialName]
    int GetLineCount();

    [System.Runtime.CompilerServices.SpecialName]
    int GetColumnCount();

    [System.Runtime.CompilerServices.SpecialName]
    void SetName(string name);

    /// <summary>
    /// The table and the dictionary are exposed through separate members, one as a Hashtable and
    /// one as an IDictionary.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    System.Collections.Hashtable GetTable();

    [System.Runtime.CompilerServices.SpecialName]
    System.Collections.IDictionary GetDictionary();

    [System.Runtime.CompilerServices.SpecialName]
    int GetCapacity();
}
