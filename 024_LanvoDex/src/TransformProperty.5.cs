using System.Collections.Generic;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

using LanvoDex.Graphics;

using LanvoDex.HtmlConverter.Convert;

/// <summary>
/// Represents the atom used for a transform property.
/// </summary>
internal class TransformProperty : CssPropertyBase2<TransformValue>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TransformProperty"/> class.
    /// </summary>
    /// <param name="token">The token to append to.</param>
    /// <param name="atoms">The atoms to set.</param>
    internal TransformProperty(CssToken token, IList<CssToken> atoms)
        : base(PropertyType.Transform, token, atoms)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TransformProperty"/> class.
    /// </summary>
    /// <param name="atom">The value to set.</param>
    internal TransformProperty(TransformValue atom)
        : base(PropertyType.Transform, atom)
    {
    }

    private TransformProperty()
    {
    }

    /// <summary>
    /// Parses the list of atom.
    /// </summary>
    /// <param name="tokens">The tokens.</param>
    internal override TransformValue CreateValue(IList<CssToken> tokens)
    {
        return new TransformValue(tokens);
    }

    /// <summary>
    /// Creates an empty instance of the <see cref="TransformProperty"/> class.
    /// </summary>
    /// <returns>An empty instance of the <see cref="TransformProperty"/> class.</returns>
    protected override CssPropertyBase2<TransformValue> CreateEmpty()
    {
        return new TransformProperty();
    }

    /// <summary>
    /// Gets the initial transform value.
    /// </summary>
    /// <value>The initial transform property.</value>
    public static TransformProperty CreateInitial
    {
        get
        {
            return new TransformProperty(TransformValue.CreateDefault());
        }
    }
}
