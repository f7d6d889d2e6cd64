namespace VENOM
{
    /// <summary>The sender address Splash reads from the settings or asks for.</summary>
    internal static class Globals
    {
        internal static string SenderEmail;
    }
}
