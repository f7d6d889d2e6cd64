/*
 * Expands the columns shorthand into column-width and column-span longhands. ParseValues reads at
 * most two tokens: a leading all keyword yields only a span, otherwise the first token becomes the
 * width and an optional second becomes the span. CreateItems provides the initial span and width.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnsParser : MultiValueProperty
{
    #region Static fields

    #endregion

    internal ColumnsParser(Token important, IList<Token> values)
        :base(PropertyType.Columns, important, values)
    {
    }

    ColumnsParser()
        : base(PropertyType.Columns)
    {
    }

    protected override ComponentList ParseValues(IList<Token> values, ComponentList result)
    {
        // An empty declaration has no token to blame, so the error is raised with Reader()
        // instead.
        if (values.Count == 0)
            throw new UnexpectedTokenException(Reader());

        var enumerator = values.GetEnumerator();
        enumerator.MoveNext();

        // When the first token is all it alone sets the span, and any tokens after it are ignored.
        if (enumerator.Current.Kind == TokenType.KeywordAll)
        {
            result.Add(new ColumnSpanProperty(Reader(), new[] { enumerator.Current }));
            return result;
        }

        result.Add(new ColumnWidthProperty(Reader(), new[] { enumerator.Current }));

        // For 200px 3 the width comes from 200px and the span from 3; a third token or any later
        // one is never read.
        if (enumerator.MoveNext())
        {
            result.Add(new ColumnSpanProperty(Reader(), new[] { enumerator.Current }));
        }

        return result;
    }

    protected override ComponentList CreateItems()
    {
        return new ComponentList() {
            ColumnSpanProperty.DefaultColumnSpan,
            ColumnWidthProperty.CreateInitial(),
        };
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new ColumnsParser();
    }
}
