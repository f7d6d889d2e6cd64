internal class CultureHelper
{
    internal static System.Globalization.CultureInfo GetCurrentCulture()
    {
        return System.Threading.Thread.CurrentThread.CurrentCulture;
    }

    /// OEM code page of the current culture.
    internal static int GetOemCodePage()
    {
        return System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage;
    }
}
