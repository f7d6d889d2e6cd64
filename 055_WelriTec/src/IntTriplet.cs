/// <summary>
/// Holds three integer fields and has no behaviour of its own.
/// </summary>
internal class IntTriplet
{
    internal int First;

    internal int Second;

    internal int Third;
}
