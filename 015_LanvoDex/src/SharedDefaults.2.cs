/// <summary>
/// A single shared WarningSink whose two Warn overloads do nothing, so warnings sent to Instance
/// are dropped, and the private constructor keeps Instance the only one.
/// </summary>
internal class SharedDefaults : WarningSink
{
    public static readonly SharedDefaults Instance = new SharedDefaults();
    private SharedDefaults() { }
    public void Warn(LanvoDex.General.Paper.Base.WarningTypeCore warningType, LanvoDex.General.Paper.Base.WarningSourceCore sourceType, string message) { }
    public void Warn(LanvoDex.General.Paper.Base.WarningTypeCore warningType, LanvoDex.General.Paper.Base.WarningSourceCore sourceType, string message, object context) { }
}
