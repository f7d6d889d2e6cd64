/*
 * Keeps an integer count that callers adjust through the property-accessor methods or recompute
 * from a sequence through the delegates returned by GetCountAction and GetAggregateAction. A flag
 * set through SetIsFlagged makes CountItems count through a parallel query instead of a plain
 * queryable. Property reads and writes and both recount paths act only when the given name matches
 * a string from DecryptString, so any other name is ignored.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Spire.Linq;

internal class ItemCounter : ISummaryAggregateProvider, IFlagHolder, IPropertyAccessor
{
	public ItemCounter()
	{
	}

	public int Count
	{
		get
		{
			return this.count;
		}
		set
		{
			this.count = value;
		}
	}

	public Action<IEnumerable, string, PropertyDescriptor> GetCountAction()
	{
		return new Action<IEnumerable, string, PropertyDescriptor>(this.CountItems);
	}

	public Action<IEnumerable, string, Expression<Func<string, object, object>>, PropertyDescriptor> GetAggregateAction()
	{
		return new Action<IEnumerable, string, Expression<Func<string, object, object>>, PropertyDescriptor>(this.AggregateItems);
	}

	public bool GetIsFlagged()
	{
		return this.isFlagged;
	}

	public void SetIsFlagged(bool value)
	{
		this.isFlagged = value;
	}

	/// <summary>
	/// Decrements whatever value or propertyName is passed and has no lower bound, so repeated
	/// calls can drive Count below zero.
	/// </summary>
	public void ClearPropertyValue(object value, string propertyName)
	{
		this.Count = this.Count - 1;
	}

	/// <summary>
	/// Increments whatever its arguments are, forming a +1/-1 tally with ClearPropertyValue.
	/// </summary>
	public void ValidatePropertyValue(object value, string propertyName)
	{
		this.Count = this.Count + 1;
	}

	public void SetPropertyValue(object value, string propertyName)
	{
		// Any other name is ignored, and value must be a boxed int or the cast throws
		// InvalidCastException.
		if (propertyName == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18))
		{
			this.Count = (int)value;
		}
	}

	public object GetPropertyValue(string propertyName)
	{
		if (propertyName == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 2))
		{
			return this.Count;
		}
		return null;
	}

	private void CountItems(IEnumerable items, string propertyName, PropertyDescriptor descriptor)
	{
		IQueryable queryable = Queryable.AsQueryable(items);
		// The flag is read on each call, so it must be set before the delegate runs.
		if (this.GetIsFlagged())
		{
			IEnumerator enumerator = items.GetEnumerator();
			// The first element is read only to learn its runtime type. An empty sequence keeps
			// the plain queryable, and a null first element would throw on GetType.
			bool hasItems = enumerator.MoveNext();
			if (hasItems)
			{
				ParallelQuery parallelQuery = EnumerableExtensions.GetParallelQuery(items, enumerator.Current.GetType());
				queryable = Queryable.AsQueryable(parallelQuery);
			}
		}
		// descriptor must not be null, and when its name does not match, Count keeps its previous
		// value.
		if (descriptor.Name == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 5))
		{
			this.Count = QueryableExtensions.Count(queryable);
		}
	}

	private void AggregateItems(IEnumerable items, string propertyName, Expression<Func<string, object, object>> expression, PropertyDescriptor descriptor)
	{
		if (descriptor.Name == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 14))
		{
			this.Count = QueryableExtensions.Count(Queryable.AsQueryable(items));
		}
	}

	private int count;

	private bool isFlagged;
}
