/*
 * Holds one warning's type, source and message, fixed when the constructor runs and read back
 * through three getters.
 */
using LanvoDex.General.Paper.Base;

internal class WarningRecord
{
    public WarningRecord(WarningTypeCore warningType, WarningSourceCore warningSource, string message)
    {
        // Arguments are stored as given with no checks, so a null message or source comes back
        // unchanged from its getter.
        this.warningType = warningType;
        this.warningSource = warningSource;
        this.message = message;
    }

    public WarningTypeCore GetWarningType()
    {
        return this.warningType;
    }

    public string GetMessage()
    {
        return this.message;
    }

    public WarningSourceCore GetWarningSource()
    {
        return this.warningSource;
    }

    /// <summary>
    /// Readonly fields mean a record cannot change once built.
    /// </summary>
    private readonly string message;

    private readonly WarningSourceCore warningSource;

    private readonly WarningTypeCore warningType;
}
