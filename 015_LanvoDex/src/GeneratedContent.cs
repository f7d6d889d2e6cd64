/*
 * Holds a parsed generated-content value, which is either flagged initial, flagged none, or a list
 * of ContentItem objects, and renders it back to text. Apply gives every item the same style
 * context. It must run before BuildText, because a counter item reads its live value through that
 * context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal partial class GeneratedContent : CssExpression
{
	internal GeneratedContent(Token token)
		: base(token)
	{
		items = new List<ContentItem>();
	}

	public bool IsNone()
	{
		return isNone;
	}

	public bool IsInitial()
	{
		return isInitial;
	}

	public IList<ContentItem> Items()
	{
		return items;
	}

	internal void Apply(CssStyleContext context)
	{
		foreach (ContentItem item in Items())
		{
			item.SetContext(context);
		}
	}

	protected override string BuildText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Initial is tested before none, and either flag yields a single space without looking at
		// the item list.
		if (IsInitial())
		{
			stringBuilder.Append(" ");
			return stringBuilder.ToString();
		}
		if (IsNone())
		{
			stringBuilder.Append(" ");
			return stringBuilder.ToString();
		}
		foreach (ContentItem item in Items())
		{
			// Append(object) calls each item's ToString override, so string items come out without
			// quotes and counter items come out as formatted numbers.
			stringBuilder.Append(item);
		}
		return stringBuilder.ToString();
	}

	public static GeneratedContent CreateDefault()
	{
		return CreateInitial(Token.CreateEmpty());
	}

	internal static GeneratedContent CreateInitial(Token token)
	{
		return new GeneratedContent(token)
		{
			isInitial = true
		};
	}

	internal static GeneratedContent CreateNone(Token token)
	{
		return new GeneratedContent(token)
		{
			isNone = true
		};
	}
}
