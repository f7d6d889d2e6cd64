// Missing pieces of the LINQ-to-UI-Automation helper (AutomationElementExtensions, ElementQuery,
// AutomationQueryProviderBase, ExpressionConditionBuilder), written from their callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

/// <summary>
/// A query over a provider: enumerating it hands its expression to the provider.
/// </summary>
internal class Query<T> : IQueryable<T>
{
	private readonly IQueryProvider provider;

	private readonly Expression expression;

	public Query(IQueryProvider provider)
	{
		this.provider = provider;
		expression = Expression.Constant(this);
	}

	public Query(IQueryProvider provider, Expression expression)
	{
		this.provider = provider;
		this.expression = expression;
	}

	public IQueryProvider Provider
	{
		get { return provider; }
	}

	public Expression Expression
	{
		get { return expression; }
	}

	public Type ElementType
	{
		get { return typeof(T); }
	}

	public IEnumerator<T> GetEnumerator()
	{
		return ((IEnumerable<T>)provider.Execute(expression)).GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}

/// <summary>
/// The expression tree walker the condition builder overrides (the framework's visitor).
/// </summary>
internal abstract class ExpressionVisitorBase : ExpressionVisitor
{
}

internal static class EnumerableTypeHelper
{
	/// <summary>
	/// The item type of a sequence type (T of the IEnumerable&lt;T&gt; it is or implements), or the type itself.
	/// </summary>
	public static Type GetEnumerableItemType(Type type)
	{
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
		{
			return type.GetGenericArguments()[0];
		}
		Type sequence = type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
		return sequence == null ? type : sequence.GetGenericArguments()[0];
	}
}
