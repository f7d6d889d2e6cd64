/*
 * Base for transform functions: each subclass passes its function type once to the constructor and
 * must supply its own ToString.
 */
using LanvoDex.General.Paper.Css.Model.Functions;

internal abstract class TransformFunction
{
    private FunctionType functionType;

    protected TransformFunction(FunctionType functionType)
    {
        this.functionType = functionType;
    }

    public abstract override string ToString();

    public FunctionType FunctionType()
    {
        return this.functionType;
    }
}
