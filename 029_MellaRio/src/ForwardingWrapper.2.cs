/// <summary>
/// Passes its context, cast to AppHost, and parent unchanged to XlsExtendedFormat.
/// </summary>
internal class ForwardingWrapper : XlsExtendedFormat
{
    internal ForwardingWrapper(ContextArgument context, object parent)
        : base((AppHost)context, parent)
    {
    }
}
