/*
 * A single shared IWarningReporter whose two Warn overloads ignore every warning, for callers that
 * must pass a reporter but want no reporting.
 */
using LanvoDex.General.Paper.Base;


internal class DefaultOptions : IWarningReporter
{
    public static readonly DefaultOptions WarningReporter = new DefaultOptions();

    private DefaultOptions()
    {
    }

    public void Warn(WarningTypeCore warning, WarningSourceCore source, string message)
    {
    }

    public void Warn(WarningTypeCore warning, WarningSourceCore source, string message, object warningContext)
    {
    }
}
