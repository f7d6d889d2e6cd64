/// <summary>
/// Sets IsReady to true when the static class is first initialized.
/// </summary>
internal static class Bootstrap
{
    internal static bool IsReady;

    static Bootstrap()
    {
        IsReady = true;
    }
}
