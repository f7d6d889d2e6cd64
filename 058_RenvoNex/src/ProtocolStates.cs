/// <summary>
/// Names four byte state values: idle 0, active 1, waiting 2, closed 3.
/// </summary>
internal class ProtocolStates
{
    internal const byte Closed = 3;

    internal const byte Active = 1;

    internal const byte Waiting = 2;

    internal const byte Idle = 0;
}
