/// <summary>
/// Abstract length expression tree: static factories build constant, named, sum, difference,
/// product and quotient nodes, which nest into larger expressions, and Evaluate runs the root's
/// GetValue against a DataPoint3 built from the given variables, or from none.
/// </summary>
internal abstract class Length2
{
    protected internal abstract double GetValue(DataPoint3 point);

    public double Evaluate()
    {
        return GetValue(new DataPoint3());
    }

    public double Evaluate(params Variable[] values)
    {
        return GetValue(new DataPoint3(values));
    }

    public static Length2 Constant(int value)
    {
        return new ConstantLength(value);
    }

    public static Length2 Named(string name)
    {
        return new NamedLength(name);
    }

    public static Length2 Sum(Length2 left, Length2 right)
    {
        return new CombinedLength(left, right);
    }

    public static Length2 Difference(Length2 left, Length2 right)
    {
        return new DifferenceBinding(left, right);
    }

    public static Length2 Product(Length2 left, Length2 right)
    {
        return new ProductLength(left, right);
    }

    public static Length2 Quotient(Length2 left, Length2 right)
    {
        return new QuotientLength(left, right);
    }

    /// <summary>
    /// The protected constructor limits instances to subclasses such as the ones the factories
    /// create.
    /// </summary>
    protected Length2()
    {
    }
}
