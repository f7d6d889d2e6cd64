/*
 * Turns lists of CSS token streams into a background-position value, rejecting an empty list, and
 * can also wrap a ready value or build a default instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 表示position数组
/// </summary>
internal class BackgroundPositionFactory : PropertyBase<BackgroundPositionValue>
{
    private BackgroundPositionFactory()
    {
    }

    internal BackgroundPositionFactory(CssTokenStream posterior, IList<CssTokenStream> exprs)
        : base(PropertyType.BackgroundPosition, posterior, exprs)
    {

    }

    internal BackgroundPositionFactory(BackgroundPositionValue expr)
        : base(PropertyType.BackgroundPosition, expr)
    {

    }

    internal override BackgroundPositionValue Build(IList<CssTokenStream> exprs)
    {
        // An empty list is a parse error rather than an empty position value.
        if (exprs.Count == 0)
            throw new ParseErrorException(spr6144.spr6234("无效的{0}属性值，不允许为空集合。").spr6253(this.di7));

        return new BackgroundPositionValue(exprs);
    }

    /// <summary>
    /// Hands back a blank instance through the private constructor, which is otherwise unreachable
    /// from outside.
    /// </summary>
    protected override PropertyBase<BackgroundPositionValue> CreateFactory()
    {
        return new BackgroundPositionFactory();
    }

    /// <summary>
    /// The default wraps whatever value BackgroundPositionValue.lmz returns.
    /// </summary>
    public static BackgroundPositionFactory CreateDefault()
    {
        return new BackgroundPositionFactory(BackgroundPositionValue.lmz());
    }
}
