/*
 * Represents one keyframe selector, pairing the selector token's raw text with a position from 0
 * to 100 percent and a read-only view of its style properties. The constructor turns a percentage,
 * from or to token into that position, and the explicit interface methods forward to the public
 * accessors.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class KeyframeSelector : IKeyframeSelector
{
    private string name;

    private float percent;

    private List<IStyleProperty> properties;

    public KeyframeSelector(TokenReader token, IEnumerable<IStyleProperty> styleProperties)
    {
        this.name = token.GetText();
        // Copies the given properties into a private list, so later changes to the source
        // collection don't alter this selector.
        this.properties = new List<IStyleProperty>(styleProperties);
        // Any token type other than a percentage, to or from leaves percent at its default of 0.
        TokenType type = token.GetTokenType();
        if (type == TokenType.ValuePercent)
        {
            this.percent = new LengthParser(false).Parse(token).ToSingle();
            // Percentages outside 0 to 100 are rejected: 120% throws, while 100% is accepted.
            if (this.percent < 0f)
            {
                throw new CssParseException(token);
            }
            if (this.percent > 100f)
            {
                throw new CssParseException(token);
            }
        }
        else if (type == TokenType.KeywordTo)
        {
            this.percent = 100f;
        }
        else if (type == TokenType.KeywordFrom)
        {
            this.percent = 0f;
        }
    }

    [SpecialName]
    public string Name()
    {
        return this.name;
    }

    string IKeyframeSelector.Name()
    {
        return this.Name();
    }

    [SpecialName]
    public float Percent()
    {
        return this.percent;
    }

    float IKeyframeSelector.Percent()
    {
        return this.Percent();
    }

    [SpecialName]
    public IList<IStyleProperty> Parts()
    {
        // Callers get a read-only wrapper, so they can't add or remove properties.
        return this.properties.AsReadOnly();
    }

    IList<IStyleProperty> IKeyframeSelector.Parts()
    {
        return this.Parts();
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendFormat("{0}>", this.name);
        for (int i = 0; i < this.properties.Count; i++)
        {
            stringBuilder.Append(this.properties[i]);
            if (i != this.properties.Count - 1)
            {
                stringBuilder.Append((string)null);
            }
        }
        stringBuilder.Append((string)null);
        return stringBuilder.ToString();
    }
}
