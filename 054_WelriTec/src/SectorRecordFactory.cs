/// <summary>
/// RecordFactory that passes 13 to its base and builds a SectorRecord from each integer it
/// receives.
/// </summary>
internal class SectorRecordFactory : RecordFactory
{
    #region Constructors (1) 

    internal SectorRecordFactory()
        : base(13)
    {
    }

    #endregion

    #region Protected Methods (1) 

    protected override object CreateRecord(int A_0)
    {
        return new SectorRecord(A_0);
    }

    #endregion
}
