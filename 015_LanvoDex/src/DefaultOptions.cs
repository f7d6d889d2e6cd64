using LanvoDex.General.Paper.Base;


internal class DefaultOptions : IWarningReporter
{
    public static readonly DefaultOptions Instance = new DefaultOptions();

    private DefaultOptions()
    {
    }

    public void Warning(WarningTypeCore warning, WarningSourceCore source, string message)
    {
    }

    public void Warning(WarningTypeCore warning, WarningSourceCore source, string message, object warningContext)
    {
    }
}
