/*
 * Base handler whose Accepts rejects every resolver unless a subclass overrides it.
 */
using LanvoDex.General.Paper.Uof.Model;

internal abstract class UrlNameHandler
{
	protected UrlNameHandler()
	{
	}

	protected internal virtual bool Accepts(UrlNameResolver resolver)
	{
		return false;
	}
}
