/// <summary>
/// Three tone values, 0, 1 and 2, backed by int.
/// </summary>
internal enum ToneKind : int
{
    Tone0 = 0,

    Tone1 = 1,

    Tone2 = 2
}
