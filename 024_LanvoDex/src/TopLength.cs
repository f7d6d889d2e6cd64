using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

#region TopLength

internal class TopLength : TypedCssProperty<BookmarkLevelValue>
{
    #region constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="TopLength"/> class.
    /// </summary>
    /// <param name="source">The source value.</param>
    /// <param name="values">The scanner.</param>
    internal TopLength(CssTokenReader source, IList<CssTokenReader> values) : base(PropertyType.PaddingTop, source, values)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TopLength"/> class.
    /// </summary>
    /// <param name="value">The value.</param>
    internal TopLength(BookmarkLevelValue value) : base(PropertyType.PaddingTop, value)
    {
    }

    /// <summary>
    /// Prevents a default instance of the <see cref="TopLength"/> class from being created.
    /// </summary>
    private TopLength()
    {
    }
    #endregion


    internal override BookmarkLevelValue ParseValue6(IList<CssTokenReader> values)
    {
        var scanner = new DeclarationValues(GetSource(), values);
        scanner.ReadImportant();
        this.SetImportant(scanner.IsImportant);
        ComputedLength numVal;
        if (new NumberParser2().TryParse(scanner.Current(), out numVal))
        {
            return new BookmarkLevelValue(scanner.Current(), numVal);
        }
        else
        {
            throw new UrlParseException(scanner.Current());
        }
    }

    protected override TypedCssProperty<BookmarkLevelValue> CreateInstance()
    {
        return new TopLength();
    }

    #region static method

    public static TopLength Default()
    {
        return new TopLength(new BookmarkLevelValue(CssTokenReader.Empty(), new ComputedLength(0f, CssUnitType.Number)));
    }

    #endregion
}

#endregion
