/// <summary>
/// Summary description for SequenceMatcher
/// </summary>
internal class SequenceMatcher : CountConditionBase, ICondition
{
    /// <summary>
    /// Initializes a new instance of the SequenceMatcher class
    /// </summary>
    public SequenceMatcher(CssTerm term, CssTerm countTerm) : base(term, countTerm)
    {
        if (GetCount() != 0 && GetCount() != 1)
        {
            throw new ParseException(countTerm);
        }
    }
    /// <summary>
    /// Initializes a new instance of the SequenceMatcher class
    /// </summary>
    public SequenceMatcher(CssTerm term) : base(term, 1) { }
    ///<inheritdoc/>
    public override bool IsMatch(ComponentStream stream)
    {
        if (GetCount() == 1 && stream.HasNext())
        {
            return true;
        }
        if (GetCount() != 0)
        {
            return false;
        }
        return !stream.HasNext();
    }
}
