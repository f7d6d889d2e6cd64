/*
 * Selector that matches only when a value read from the scope's origin equals a fixed string, then
 * hands the final decision to a shared SelectorBase test using that same string.
 */
using LanvoDex.Actions;

internal class NamedActionSelector : sprọ
{
	public NamedActionSelector(TokenReader reader) : base(reader)
	{
	}

	internal override bool IsNamedActionMatch(DisposableScope scope)
	{
		if (!scope.Origin().ᜄ().Equals(PdfNamedAction.b("<--?-#>-#-<!-?--<##?->?-?!#>?<<!?>##>!<!->?!?<#?>--<##?--??!?<?<->?--#->!?<##!<-?-#-!>-?<-#!-!<#?-!->!-?!-#?->->-->!#>->#?-#>-?-->#-?#-?><?-_", 8)))
		{
			return false;
		}
		// Reached only after the equality above held; both calls build their string argument
		// identically.
		return SelectorBase.ᜃ(scope.Origin(), PdfNamedAction.b("<--?-#>-#-<!-?--<##?->?-?!#>?<<!?>##>!<!->?!?<#?>--<##?--??!?<?<->?--#->!?<##!<-?-#-!>-?<-#!-!<#?-!->!-?!-#?->->-->!#>->#?-#>-?-->#-?#-?><?-_", 8));
	}
}
