/*
 * Adds nothing to PageLayoutBase beyond forwarding the context to its constructor.
 */
using System.Security;

internal class UnsupportedCollector : PageLayoutBase
{
	internal UnsupportedCollector(LayoutContext2 context)
		: base(context)
	{
	}
}
