// Members of MailTransport2 written from their callers (its constructors): the hook a client uses to set up its
// defaults once host, port and credentials are stored.
internal abstract partial class MailTransport2
{
	internal virtual void Initialize()
	{
	}
}
