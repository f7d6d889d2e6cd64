// Written from its caller (ClientSettings.Callbacks): the holder of a POP3 client's callbacks. No code in the
// library sets or reads a member of it, so it has none.
internal sealed class CallbackSink
{
}
