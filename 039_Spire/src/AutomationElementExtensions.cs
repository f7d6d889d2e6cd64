/*
 * Builds queries over UI Automation elements: an element and a tree scope go into an
 * AutomationElementQueryProvider, which an ElementQuery wraps. ExecuteQuery hands a where-clause
 * expression over ElementCondition to that provider and casts the result to AutomationElement.
 * FindFirst checks its arguments and then returns whatever ExecuteQuery yields.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Automation;

internal static class AutomationElementExtensions
{
	internal static ElementQuery ToElementQuery(this AutomationElement element)
	{
		// Without an explicit scope, only the element's direct children are searched.
		return element.ToElementQuery(TreeScope.Children);
	}

	internal static ElementQuery ToElementQuery(this AutomationElement element, TreeScope scope)
	{
		AutomationElementQueryProvider provider = new AutomationElementQueryProvider(element, scope);
		return new ElementQuery(provider);
	}

	internal static AutomationElement ExecuteQuery(this ElementQuery element, Expression<Func<ElementCondition, bool>> whereClause)
	{
		if (element == null)
		{
			throw new ArgumentNullException("element");
		}
		if (whereClause == null)
		{
			throw new ArgumentNullException("whereClause");
		}
		// A non-null result that is not an AutomationElement makes this cast throw
		// InvalidCastException.
		return (AutomationElement)element.Provider.Execute(whereClause);
	}

	internal static AutomationElement FindFirst(this ElementQuery element, Expression<Func<ElementCondition, bool>> whereClause)
	{
		AutomationElement automationElement = default;
		if (element == null)
		{
			throw new ArgumentNullException("element");
		}
		if (whereClause == null)
		{
			throw new ArgumentNullException("whereClause");
		}
		automationElement = element.ExecuteQuery(whereClause);
		if (automationElement != null)
		{
			return automationElement;
		}
		return null;
	}
}
