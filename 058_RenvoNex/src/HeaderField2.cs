/// <summary>
/// Builds integer comparison criteria for a header field. Each of the six comparison methods passes
/// the inherited gvu, the integer and one operator symbol (=, !=, &lt;, &gt;, &lt;= or &gt;=) to
/// CreateCriterion, which turns the integer into text and hands all three to the inherited gvw.
/// </summary>
internal sealed class HeaderField2 : FieldCriteria
{
    internal HeaderField2(string fieldName, MessageFilter filter) : base(fieldName, filter)
    {
    }

    public Criterion EqualTo(int value)
    {
        return this.CreateCriterion(this.gvu, value, "=");
    }

    public Criterion NotEqualTo(int value)
    {
        return this.CreateCriterion(this.gvu, value, "!=");
    }

    public Criterion LessThan(int value)
    {
        return this.CreateCriterion(this.gvu, value, "<");
    }

    public Criterion GreaterThan(int value)
    {
        return this.CreateCriterion(this.gvu, value, ">");
    }

    public Criterion LessThanOrEqual(int value)
    {
        return this.CreateCriterion(this.gvu, value, "<=");
    }

    public Criterion GreaterThanOrEqual(int value)
    {
        return this.CreateCriterion(this.gvu, value, ">=");
    }

    private Criterion CreateCriterion(string fieldName, int value, string operation)
    {
        // The integer is sent as text, so 42 reaches gvw as "42" alongside the operator.
        return this.gvw(fieldName, value.ToString(), operation);
    }
}
