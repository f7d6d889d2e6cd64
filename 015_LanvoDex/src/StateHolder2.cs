/// <summary>
/// Creates one TokenRuleCollection at construction and returns that same instance from every
/// GetState call.
/// </summary>
internal class StateHolder2
{
    private TokenRuleCollection state;

    public StateHolder2()
    {
        this.state = new TokenRuleCollection();
    }

    public TokenRuleCollection GetState()
    {
        return this.state;
    }
}
