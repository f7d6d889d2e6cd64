/*
 * Parses a shorthand registered under PropertyType.Columns into a PropertyList of at most two
 * entries: a KeywordTerm and a ColumnSpanProperty. Parse fills the list that the base passes in,
 * and CreateDefault supplies both default entries.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class CssListProperty : ShorthandProperty
{
    #region Constructor

    internal CssListProperty(TokenReader source, IList<TokenReader> tokens) : base(PropertyType.Columns, source, tokens) { }

    private CssListProperty() { }

    #endregion

    #region Private Methods

    protected override PropertyList Parse(IList<TokenReader> A_0, PropertyList A_1)
    {
        // An empty value is rejected before the enumerator is read.
        if (A_0.Count == 0)
        {
            throw new CssParseException(ᜊ());
        }

        var enumerator = A_0.GetEnumerator();
        enumerator.MoveNext();

        // A leading KeywordAll token becomes a lone ColumnSpanProperty, and any later tokens are
        // ignored.
        if (enumerator.Current.ᜅ() == TokenType.KeywordAll)
        {
            A_1.Add(new ColumnSpanProperty(ᜊ(), new[] { enumerator.Current }));
            return A_1;
        }

        A_1.Add(new KeywordTerm(ᜊ(), new[] { enumerator.Current }));

        // Only a second token is used here; any third or later token is dropped.
        if (enumerator.MoveNext())
        {
            A_1.Add(new ColumnSpanProperty(ᜊ(), new[] { enumerator.Current }));
        }

        return A_1;
    }

    protected override PropertyList CreateDefault()
    {
        var shorthand = new PropertyList();
        shorthand.Add(ColumnSpanProperty.CreateOne());
        shorthand.Add(KeywordTerm.ᜁ());
        return shorthand;
    }

    protected override TypedStyleProperty<DeclarationListText> CreateInstance()
    {
        return new CssListProperty();
    }

    #endregion
}
