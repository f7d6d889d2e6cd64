/// <summary>
/// A value that carries a header, body, length and parts array, all set once by the constructor.
/// The parts array is handed out by reference.
/// </summary>
internal struct MessageParts
{
private CalendarType header;
private SlotTable body;
private int length;
private KeywordEntry[] parts;
internal MessageParts(CalendarType header, SlotTable body, int length, KeywordEntry[] parts )
{
    this.header = header;
    this.body = body;
    this.length = length;
    this.parts = parts;
}
internal CalendarType Header()
{
    return this.header;
}
internal SlotTable Body()
{
    return this.body;
}
internal int Length()
{
    return this.length;
}
internal KeywordEntry[] Parts()
{
    return this.parts;
}
}
