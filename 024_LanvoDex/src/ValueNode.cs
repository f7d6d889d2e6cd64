/*
 * Base for value nodes that keep their source token; ToString returns whatever the subclass
 * BuildValue produces.
 */
using System.Runtime.CompilerServices;

internal abstract class ValueNode
{
    private CssToken2 declaration;

    internal ValueNode(CssToken2 token)
    {
        this.declaration = token;
    }

    [SpecialName]
    internal CssToken2 Declaration()
    {
        return this.declaration;
    }

    public override string ToString()
    {
        return this.BuildValue();
    }

    [SpecialName]
    protected abstract string BuildValue();
}
