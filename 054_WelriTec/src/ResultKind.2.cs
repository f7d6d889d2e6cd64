/// <summary>
/// Result outcome where Unknown is 0, Success is 1 and Failure is 2.
/// </summary>
internal enum ResultKind : int {
    Unknown = 0,
    Success = 1,
    Failure = 2,
}
