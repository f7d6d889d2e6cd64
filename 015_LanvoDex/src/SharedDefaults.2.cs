internal class SharedDefaults : WarningSink
{
    public static readonly SharedDefaults Instance = new SharedDefaults();
    private SharedDefaults() { }
    public void __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Base.WarningTypeCore warningType, LanvoDex.General.Paper.Base.WarningSourceCore sourceType, string message) { }
    public void __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Base.WarningTypeCore warningType, LanvoDex.General.Paper.Base.WarningSourceCore sourceType, string message, object context) { }
}
