/*
 * Renders a PropertyList as CSS declaration text by joining each property's ToString output with a
 * fixed separator; it carries an empty token of its own.
 */
using System.Text;

using LanvoDex.General.Paper.Css;

internal class DeclarationListText : CssValue2
{
    private PropertyList block;

    internal DeclarationListText(PropertyList block)
        : base(TokenReader.Empty())
    {
        this.block = block;
    }

    protected override string BuildText()
    {
        StringBuilder builder = new StringBuilder();
        foreach (StyleProperty property in this.Block())
        {
            builder.Append(property + jv.Ⅱ(21713));
        }
        // An empty block returns here, which also keeps the two-character trim below from running
        // on an empty buffer, where it would throw.
        if (builder.Length == 0)
        {
            return string.Empty;
        }
        return builder.ToString(0, builder.Length - 2);
    }

    public PropertyList Block()
    {
        return this.block;
    }
}
