/// <summary>
/// Operator token whose Clone builds a new instance through the parameterless constructor.
/// </summary>
internal class SpecialOperatorToken : OperatorToken
{
    public override ColorSpaceContext Clone()
    {
        return new SpecialOperatorToken();
    }
}
