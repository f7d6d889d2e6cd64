/*
 * Checks a declaration's value token list. It must hold exactly one value, or hold a value with an
 * important token in second place.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;

internal class ValueReader
{
    CssToken token;
    IList<CssToken> values;
    readonly bool isSingleValue;

    public ValueReader(CssToken vValue, IList<CssToken> vValueList)
    {
        token = vValue;
        values = vValueList;
        // Cached at construction, so later changes to the list's size are not reflected.
        isSingleValue = vValueList.Count == 1;
    }

    public CssToken FirstValue
    {
        get
        {
            return this.values[0];
        }
    }

    public bool IsImportant
    {
        get
        {
            if (!this.isSingleValue)
            {
                // Only the second token is checked, and any tokens after it are never inspected.
                return this.values[1].Type == TokenType.Important;
            }

            return false;
        }
    }

    public void Validate()
    {
        if (this.values.Count == 0)
        {
            throw new CssUnexpectedTokenException(token);
        }

        if (this.isSingleValue)
        {
            return;
        }

        if (!this.IsImportant)
        {
            throw new CssUnexpectedTokenException(token);
        }
    }
}
