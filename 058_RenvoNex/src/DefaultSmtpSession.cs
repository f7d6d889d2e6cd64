/// <summary>
/// Adds no members of its own to SessionBase and AuthMechanism4.
/// </summary>
internal class DefaultSmtpSession : SessionBase, AuthMechanism4
{
}
