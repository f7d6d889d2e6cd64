/*
 * Keeps style declarations in insertion order and answers style queries over them. A query by
 * selector returns the first declaration whose selector is equal. As a rule provider, it merges
 * the values of every declaration that matches a scope, and it can leave out declarations from
 * user-origin stylesheets.
 */
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;


[System.Reflection.DefaultMember("Item")]
internal class ElementList : IRuleProvider, IEnumerable<Declaration2>, IEnumerable
{
	private readonly List<Declaration2> declarations;

	public ElementList()
	{
		this.declarations = new List<Declaration2>();
	}

	public int Count()
	{
		return this.declarations.Count;
	}

	public void Add(Declaration2 declaration)
	{
		this.declarations.Add(declaration);
	}

	/// <summary>
	/// Only the first equal selector counts, so later duplicates are ignored; when nothing matches,
	/// the result is an empty collection rather than null.
	/// </summary>
	public StyleCollection GetStyles(CssSelector selector)
	{
		foreach (Declaration2 current in this.declarations)
		{
			if (current.Selector().Equals(selector))
			{
				ExpressionList expressionList = current.Value() as ExpressionList;
				return expressionList.ToTermList();
			}
		}
		return new StyleCollection();
	}

	public Declaration2 GetAt(int index)
	{
		return this.declarations[index];
	}

	/// <summary>
	/// Declarations are merged in list order. If nothing survives the filter, the result is null
	/// rather than an empty collection, so callers must check for null.
	/// </summary>
	StyleCollection IRuleProvider.GetStyles(ContextScope scope, bool includeUserStyles)
	{
		StyleCollection styles = new StyleCollection();
		foreach (Declaration2 current in this)
		{
			// The origin of the declaration's stylesheet decides whether it counts as a user style
			// for the includeUserStyles filter.
			StyleSource.SourceType sourceType = SourceTypeMapper.Map(current.Selector().Token().GetStyleSheet().GetOrigin());
			if (sourceType == StyleSource.SourceType.User && !includeUserStyles)
			{
				continue;
			}
			if (current.Matches(scope))
			{
				styles.MergeFrom((current.Value() as ExpressionList).ToTermList(), scope);
			}
		}
		if (styles.Count() == 0)
		{
			return null;
		}
		return styles;
	}

	public IEnumerator<Declaration2> GetEnumerator()
	{
		return this.declarations.GetEnumerator();
	}

	IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		foreach (Declaration2 current in this.declarations)
		{
			builder.Append(current + LanvoDex.Actions.PdfNamedAction.b("", 12));
		}
		// With no declarations the builder is empty, and ToString(0, -1) would throw, so this case
		// returns early.
		if (builder.Length == 0)
		{
			return string.Empty;
		}
		// Drops the builder's final character, which comes from the text appended after the last
		// declaration.
		return builder.ToString(0, builder.Length - 1);
	}
}
