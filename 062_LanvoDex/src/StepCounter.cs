/// <summary>
/// Three integer counters; IsDone returns true only when Current, Limit and Step are all zero.
/// </summary>
internal struct StepCounter
{
    public int Current;

    public int Limit;

    public int Step;

    public bool IsDone()
    {
        if (this.Current != this.Limit)
        {
            return false;
        }

        if (this.Limit != this.Step)
        {
            return false;
        }

        return this.Step == 0;
    }
}
