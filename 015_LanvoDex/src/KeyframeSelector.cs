/*
 * Holds one keyframe selector: its source text, an offset from 0 to 100 and its properties. The
 * constructor copies the properties and sets the offset from the token kind, and ToCss writes the
 * selector text followed by each property.
 */
using System.Text;
using System.Collections.Generic;
// ReSharper disable InconsistentNaming
internal class KeyframeSelector : ISeriesInfo
{
	private string selectorText;
	private float offset;

	// ReSharper disable once RedundantNameQualifier
	// ReSharper disable once InconsistentNaming
	private System.Collections.Generic.List<ICssProperty> properties;
	public KeyframeSelector(Token token, IEnumerable<ICssProperty> properties)
	{
		selectorText = token.Value();
		// Copying into a new list means later changes to the caller's sequence do not affect this
		// selector.
		this.properties = new List<ICssProperty>(properties);
		LanvoDex.General.Paper.Css.Parser.TokenType type = token.Kind();
		switch (type)
		{
			case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent:
				offset = new CssValueParser(false).__n5feceb66ffc86f38d952786c(token).iwd();
				// Percent offsets outside 0 to 100 are rejected by throwing
				// UnexpectedTokenException.
				if (offset < 0)
					throw new UnexpectedTokenException(token);
				if (offset > 100)
					throw new UnexpectedTokenException(token);
				break;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTo:
				offset = 100;
				break;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFrom:
				offset = 0;
				break;
			// Any other token kind leaves the offset at its default of 0.
			default:
				break;
		}
	}

	public string SelectorText()
	{return selectorText;
}

	public float Offset()
	{return offset;
}

	public IList<ICssProperty> Properties()
	{return properties.AsReadOnly();
}

	public override string ToCss()
	{
		StringBuilder b = new StringBuilder();
		b.AppendFormat(spr3049.ih(
    "\x39\x6C\x65\x6A\x31\x82\x63\x87\x7D\x88\x71\x82\x66\x7A\x2E\x8D\x71\x8D\x6F\x82\x72\x7D\x40"),
 selectorText);
		for (int i = 0; i < properties.Count; i++)
		{
			b.Append(properties[i]);
			// The separator goes only between properties, so three properties get two separators.
			if (i != properties.Count - 1)
				b.Append(spr3049.ih(
    "\x2E"));
		}
		b.Append(spr3049.ih(
    "\x3B"));
		return b.ToString();
	}
}
