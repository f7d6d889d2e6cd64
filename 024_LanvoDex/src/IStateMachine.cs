/// <summary>
/// Enumerator-like contract with Reset, MoveNext and the Current item, plus a running flag.
/// </summary>
internal interface IStateMachine
{
    void Reset();

    bool IsRunning();

    bool MoveNext();

    Item Current();
}
