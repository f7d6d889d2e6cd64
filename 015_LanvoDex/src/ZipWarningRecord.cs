/*
 * Immutable record of one warning: its type, its source and a message, all fixed in the
 * constructor and exposed through getters with no setters.
 */
using LanvoDex.General.Paper.Base;

internal class ZipWarningRecord
{
    private readonly string FMessage;
    private readonly WarningSourceCore FWarningSource;
    private readonly WarningTypeCore FWarningType;

    public ZipWarningRecord(WarningTypeCore warningType,
        WarningSourceCore warningSource, string message)
    {
        this.FWarningType = warningType;
        this.FWarningSource = warningSource;
        this.FMessage = message;
    }

    public WarningTypeCore WarningType()
    {
        return this.FWarningType;
    }

    public string Message()
    {
        return this.FMessage;
    }

    public WarningSourceCore WarningSource()
    {
        return this.FWarningSource;
    }
}
