/*
 * Binds the generic Query base to ElementCondition predicates over a supplied provider.
 */
using System.Windows.Automation;

internal class ElementQuery : Query<ElementCondition>
{
	public ElementQuery(AutomationQueryProviderBase provider)
		: base(provider)
	{
	}
}
