/*
 * Collects CSS terms in insertion order. Collect and AcceptItem both go through the overridable
 * AddItem, so a subclass can filter or change each term. ToTermList copies the terms into a new
 * StyleCollection.
 */
using System.Collections.Generic;
using System.Text;

internal abstract class ExpressionList : IPageCollector
{
	public void AcceptItem(CssTerm item)
	{
		this.AddItem(item);
	}

	public void Collect(IList<CssTerm> items)
	{
		foreach (CssTerm item in items)
		{
			this.AcceptItem(item);
		}
	}

	protected virtual void AddItem(CssTerm item)
	{
		this.items.Add(item);
	}

	public int Count()
	{
		return this.items.Count;
	}

	internal StyleCollection ToTermList()
	{
		StyleCollection result = new StyleCollection();
		foreach (CssTerm term in this.items)
		{
			result.Add(term);
		}
		return result;
	}

	public override string ToString()
	{
		string result;
		if (this.items.Count == 0)
		{
			result = string.Empty;
		}
		else
		{
			int num = 7;
			StringBuilder stringBuilder = new StringBuilder();
			foreach (CssTerm term in this.items)
			{
				stringBuilder.Append(term + global::LanvoDex.Actions.PdfNamedAction.b("", num));
			}
			// Drops the last character, the separator after the final term; the empty check above
			// keeps Length - 1 from going below zero.
			result = stringBuilder.ToString(0, stringBuilder.Length - 1);
		}
		return result;
	}

	private readonly List<CssTerm> items = new List<CssTerm>();
}
