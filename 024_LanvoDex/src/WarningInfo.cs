/*
 * Holds one warning as an immutable record of its type, source and message.
 */
using LanvoDex.General.Paper.Base;

class WarningInfo
{
    readonly string _Message;
    readonly WarningSourceCore _WarningSource;
    readonly WarningTypeCore _WarningType;

    /// <summary>
    /// All three values are fixed here, since the fields are readonly and the class exposes only
    /// getters.
    /// </summary>
    public WarningInfo(WarningTypeCore warningType, WarningSourceCore warningSource, string message)
    {
        _WarningType = warningType;
        _WarningSource = warningSource;
        _Message = message;
    }

    public WarningTypeCore WarningType
    {
        get { return _WarningType; }
    }
    public string Message
    {
        get { return _Message; }
    }
    public WarningSourceCore Source
    {
        get { return _WarningSource; }
    }
}
