/*
 * Base for CSS function values: it keeps the FunctionType given by the subclass constructor,
 * exposes it read-only, and requires each subclass to supply its own ToString.
 */
using LanvoDex.General.Paper.Css.Model.Functions;
using System;
using System.Runtime.CompilerServices;

#pragma warning disable CS1591

internal abstract class CssFunction : Object
{
    private FunctionType functionType;

    public abstract override string ToString();

    protected CssFunction(FunctionType functionType)
    {
        this.functionType = functionType;
    }

    [SpecialName]
    public FunctionType FunctionType
    {
        get { return functionType; }
    }
}
