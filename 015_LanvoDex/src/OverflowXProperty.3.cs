using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implements an overflow on X direction property.
/// </summary>
internal class OverflowXProperty : CompositeProperty
{
    #region Constructor

    /// <summary>
    /// Creates a new instance based on the given input.
    /// </summary>
    /// <param name="owner">The token the property belongs to.</param>
    /// <param name="input">The tokens to use for the conversion.</param>
    internal OverflowXProperty(CssToken owner, IList<CssToken> input)
        : base(PropertyType.OverflowX, owner, input)
    {}

    /// <summary>
    /// Creates an empty combinator used for overflow on X direction.
    /// </summary>
    private OverflowXProperty()
    { }

    #endregion

    #region Methods

    /// <summary>
    /// One value sets both axes. With two values that include an important marker, the single real
    /// value is used for both; otherwise the first value goes to X and the second to Y.
    /// </summary>
    protected override DeclarationList Expand(IList<CssToken> arguments, DeclarationList decl)
    {
        if (arguments.Count == 1)
        {
            decl.Add(new OverflowXProperty2(GetOwner(), arguments));
            decl.Add(new OverflowYDeclaration(GetOwner(), arguments));
        }
        else if (arguments.Count == 2)
        {
            var reader = new ValueReader(GetOwner(), arguments);

            if (reader.IsImportant())
            {
                decl.Add(new OverflowXProperty2(GetOwner(), new[] { reader.FirstValue() }));
                decl.Add(new OverflowYDeclaration(GetOwner(), new[] { reader.FirstValue() }));
            }
            else
            {
                decl.Add(new OverflowXProperty2(GetOwner(), new[] { arguments[0] }));
                decl.Add(new OverflowYDeclaration(GetOwner(), new[] { arguments[1] }));
            }
        }
        else
        {
            // Reached when there are three or more values, or none. With no values, indexing the
            // third argument throws before the intended exception.
            throw new CssUnexpectedTokenException(arguments[2]);
        }

        return decl;
    }

    protected override DeclarationList CreateDefaultDeclarations()
    {
        var decl = new DeclarationList();
        // The default expands to both axis declarations, so X and Y are always set together.
        decl.Add(OverflowXProperty2.CreateDefault());
        decl.Add(OverflowYDeclaration.CreateDefault());
        return decl;
    }

    protected override PropertyBase<PropertyValue> CreateInstance()
    {
        return new OverflowXProperty();
    }

    #endregion
}
