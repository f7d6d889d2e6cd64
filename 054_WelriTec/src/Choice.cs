/// <summary>
/// Two-valued choice where No is 0 and Yes is 1.
/// </summary>
internal enum Choice : int {
    No = 0,
    Yes = 1,
}
