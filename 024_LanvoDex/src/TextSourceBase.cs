/*
 * Exposes a position-based text reader: Current, Previous and Peek give characters around
 * Position, and Seek moves to a TextCursor. Line, column, length, mode, name, attributes and
 * metadata describe the source.
 */
using System.Collections;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

internal interface TextSourceBase {
    [SpecialName]
    int Position();

    char Current();

    char Previous();

    [SpecialName]
    int Length();

    int Seek(TextCursor cursor);

    char Peek();

    [SpecialName]
    int LineNumber();

    [SpecialName]
    int ColumnNumber();

    [SpecialName]
    void SetName(string name);

    [SpecialName]
    Hashtable Attributes();

    [SpecialName]
    IDictionary Metadata();

    [SpecialName]
    int Mode();
}
