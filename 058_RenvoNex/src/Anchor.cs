/// <summary>
/// Three positions along a span (start, middle and end), numbered 0 to 2.
/// </summary>
internal enum Anchor
{
    Start,
    Middle,
    End,
}
