/// <summary>
/// Records a warning by type, source and description, with an overload that also carries a data
/// object.
/// </summary>
internal interface IWarningSink
{
    void Warn(LanvoDex.General.Paper.Base.WarningTypeCore type, LanvoDex.General.Paper.Base.WarningSourceCore source, string description);
    void Warn(LanvoDex.General.Paper.Base.WarningTypeCore type, LanvoDex.General.Paper.Base.WarningSourceCore source, string description, object data);
}
