/*
 * Holds the values that follow one token of a declaration and checks their shape: one value, or a
 * value followed by an important marker. Any other shape raises a TokenException that carries the
 * leading token.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

class DeclarationGroup
{
    private ComponentValue2 token;
    private IList<ComponentValue2> after;
    private bool single;

    public DeclarationGroup(ComponentValue2 current, IList<ComponentValue2> after)
    {
        this.token = current;
        this.after = after;
        this.single = after.Count == 1;
    }

    /// <summary>
    /// Gets the first value of the declaration
    /// </summary>
    public ComponentValue2 FirstDeclaration
    {
        get { return this.after[0]; }
    }

    /// <summary>
    /// check the declaration have the priority
    /// </summary>
    public bool IsImportant
    {
        get
        {
            // With no values single is also false, so after[1] would be read; Validate rejects the
            // empty case before it reaches this property.
            if (!this.single)
            {
                return this.after[1].TokenType == TokenType.Important;
            }
            else
            {
                return false;
            }
        }
    }

    public void Validate()
    {
        if (this.after.Count == 0)
        {
            throw new TokenException(this.token);
        }

        if (this.single)
        {
            return;
        }

        // Two or more values pass only when the second is the important marker, and any values
        // after it are not inspected.
        if (this.IsImportant)
        {
            return;
        }

        throw new TokenException(this.token);
    }
}
