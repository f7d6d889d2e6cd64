/// <summary>
/// Represents the media condition which is satisfied when the context is assigned, or, for a zero count, when it is not.
/// </summary>
internal class NegatedMatch : CountConditionBase, ICssSatisfiableValue
{
    #region Constructors and destructor

    public NegatedMatch(CssTokenReader worker, CssTokenReader identifier)
        : base(worker, identifier)
    {
        if (Count != 0 && Count != 1)
        {
            throw new ParseException(identifier);
        }
    }

    public NegatedMatch(CssTokenReader worker)
        : base(worker, 1)
    {
    }

    #endregion

    public override bool Matches(EvaluationContext element)
    {
        if (Count == 1 && element.IsAssigned)
        {
            return true;
        }

        if (Count != 0)
        {
            return false;
        }

        return !element.IsAssigned;
    }
}
