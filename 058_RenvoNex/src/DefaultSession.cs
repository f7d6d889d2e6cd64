/// <summary>
/// Has no members of its own; it only implements the two validator interfaces.
/// </summary>
internal class DefaultSession : IEMailAddressFormatValidator, IEMailAddressSyntaxValidator
{
    public DefaultSession()
    {
    }
}
