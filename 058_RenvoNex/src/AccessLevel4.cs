/// <summary>
/// Two-state access level, with None as the zero default and Full the other state.
/// </summary>
internal enum AccessLevel4
{
    None,
    Full,
}
