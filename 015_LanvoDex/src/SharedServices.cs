/// <summary>
/// Holds the shared action registries.
/// </summary>
internal partial class SharedServices
{
    private static NamedActionKeys actionKeys;
    private static TrueTypeActions fontActions;
    private static NamedEntry entry;

    /// <summary>
    /// Runs once, before the class is first used, so every caller gets the same three instances.
    /// </summary>
    static SharedServices()
    {
        actionKeys = new NamedActionKeys();
        fontActions = new TrueTypeActions();
        entry = new NamedEntry();
    }

    /// <summary>
    /// These properties have no setters, so the shared instances cannot be replaced through them.
    /// </summary>
    public static NamedActionKeys ActionKeys
    {
        get { return actionKeys; }
    }

    public static TrueTypeActions FontActions
    {
        get { return fontActions; }
    }

    public static NamedEntry Entry
    {
        get { return entry; }
    }
}
