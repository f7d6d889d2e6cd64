using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// Border top-right radius property
/// 
/// 边框右上角的半径属性
/// </summary>
internal class BorderTopRightRadiusProperty : TypedStyleProperty<CornerRadiusPair>
{
    /// <summary>
    /// Default construction method
    /// 
    /// 默认构造方法
    /// </summary>
    /// <param name="token">Token;标记</param>
    /// <param name="tokens">Token list;标记列表</param>
    internal BorderTopRightRadiusProperty(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.BorderTopRightRadius, token, tokens)
    {

    }

    /// <summary>
    /// Default construction method
    /// 
    /// 默认构造方法
    /// </summary>
    /// <param name="priority">Radius value;半径值</param>
    internal BorderTopRightRadiusProperty(CornerRadiusPair priority) : base(PropertyType.BorderTopRightRadius, priority)
    {

    }

    /// <summary>
    /// Default construction method
    /// 
    /// 默认构造方法
    /// </summary>
    private BorderTopRightRadiusProperty()
    {

    }

    /// <summary>
    /// Resolve
    /// 
    /// 解析
    /// </summary>
    /// <param name="tokens">Token list;标记列表</param>
    /// <returns>CornerRadiusPair;半径值</returns>
    internal override CornerRadiusPair TypedValue(IList<TokenReader> tokens)
    {
        if (tokens.Count == 0)
        {
            throw new CssParseException(this.Token);
        }

        return new CornerRadiusPair(tokens);
    }

    /// <summary>
    /// Create an empty instance
    /// 
    /// 创建一个空实例
    /// </summary>
    /// <returns>BorderTopRightRadiusProperty;边框右上角的半径属性</returns>
    protected override TypedStyleProperty<CornerRadiusPair> CreateInstance()
    {
        return new BorderTopRightRadiusProperty();
    }

    /// <summary>
    /// Create a property in default value
    /// 
    /// 创建一个属性实例用默认值
    /// </summary>
    /// <returns>BorderTopRightRadiusProperty;边框右上角的半径属性</returns>
    public static new BorderTopRightRadiusProperty CreateDefault()
    {
        return new BorderTopRightRadiusProperty(CornerRadiusPair.CreateDefault());
    }
}
