/*
 * Parses a CSS cursor declaration into a CursorValue. Parse reads only the first untreated token
 * and requires it to be a CursorType keyword; a Url keyword is resolved to an image path through
 * UrlReader, and every other failure throws ParseException2. CreateInstance supplies a blank
 * property and CreateDefault a default-valued one.
 */
using LanvoDex.General.Paper.Css.Model;

using System.Collections.Generic;


internal class CursorProperty : PropertyBase<CursorValue>
{
    internal CursorProperty(CssToken newValue, IList<CssToken> untreatedCssValues) : base(PropertyType.Cursor, newValue, untreatedCssValues)
    {
    }

    internal CursorProperty(CursorValue cursor) : base(PropertyType.Cursor, cursor)
    {
    }

    internal override CursorValue Parse(IList<CssToken> untreatedCssValues)
    {
        CssToken newValue = null;
        CursorType cursorType;
        // An empty token list falls through to the final throw, so an empty declaration is never
        // accepted.
        if (untreatedCssValues.Count > 0) {
            newValue = untreatedCssValues[0];
            bool flag = EnumParser.KeywordUtilisationIsUnique<CursorType>().IsKeyword(newValue, out cursorType);
            if (flag)
            {
                if (cursorType == CursorType.Url)
                {
                    string cursorImagePath;
                    // A Url keyword is accepted only when UrlReader yields an image path, and that
                    // path is stored in the result.
                    bool flag2 = new UrlReader().TryGetImage(newValue, out cursorImagePath);
                    if (flag2)
                    {
                        return new CursorValue(newValue, cursorImagePath);
                    }
                    throw new ParseException2(this.CreateLocalisedFormateUnknownValue());
                }
                else
                {
                    // For other keywords, the exception built from all the untreated tokens is
                    // handed on before the keyword value is returned.
                    TokenReader cssValueParsingException = new TokenReader(this.CreateLocalisedFormateUnknownValue(), untreatedCssValues);
                    this.ThrowCssValueParsingExceptionIfLastValueIsImportant(cssValueParsingException.ToException());
                    return new CursorValue(newValue, cursorType);
                }
            }
            throw new ParseException2(this.CreateLocalisedFormateUnknownValue());
        }
        throw new ParseException2(this.CreateLocalisedFormateUnknownValue());
    }

    protected override PropertyBase<CursorValue> CreateInstance()
    {
        return new CursorProperty();
    }

    private CursorProperty() 
    {
    }

    public static CursorProperty CreateDefault()
    {
        return new CursorProperty(CursorValue.CreateDefault());
    }
}
