internal partial class NegatedCondition : ConditionBase, ICondition
{
    public NegatedCondition ( ICondition A_0 )
    {
        inner = A_0;
    }

    public override bool Evaluate ( ConditionContext A_0 )
    {
        // Inverts the wrapped condition's result for the same context, so this holds exactly when
        // inner does not.
        return !inner . Evaluate ( A_0 ) ;
    }

    public override string ToString ( )
    {
        return "" + inner; 
    }
}
