/*
 * Binds the Transform property to its parsed model, TransformProperty2. ParseValue turns token
 * lists into that model, and CreateInstance supplies a fresh empty instance for the base class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TransformProperty : CssPropertyValue<TransformProperty2>
{
    #region Constructors
    internal TransformProperty(Token token, IList<Token> expressions)
        : base(PropertyType.Transform, token, expressions)
    {
    }

    internal TransformProperty(TransformProperty2 combinedModel)
        : base(PropertyType.Transform, combinedModel)
    {
    }

    private TransformProperty()
        : base()
    {
    }
    #endregion

    #region Override methods
    internal override TransformProperty2 ParseValue(IList<Token> expressions)
    {
        return new TransformProperty2(expressions);
    }

    protected override CssPropertyValue<TransformProperty2> CreateInstance()
    {
        return new TransformProperty();
    }
    #endregion

    #region Static methods
    /// <summary>
    /// The default wraps the model returned by TransformProperty2.CreateInstance instead of parsing
    /// any tokens.
    /// </summary>
    public static TransformProperty CreateDefault()
    {
        return new TransformProperty(TransformProperty2.CreateInstance());
    }
    #endregion
}
