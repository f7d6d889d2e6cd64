/// <summary>
/// Implicit values Mode0 to Mode4 run 0 to 4.
/// </summary>
internal enum AlignMode
{
    Mode0,
    Mode1,
    Mode2,
    Mode3,
    Mode4,
    // The state of an IMAP tagged reply (TaggedResponse): none, then OK, NO, BAD in the order of the reply kind ServiceOperation
    // (Ok 1, No 2, Bad 3), and the "+ " continuation. Only TaggedResponse sets it; nothing compares the numbers.
    None = Mode0,
    Ok = Mode1,
    No = Mode2,
    Bad = Mode3,
    Continuation = Mode4,
}
