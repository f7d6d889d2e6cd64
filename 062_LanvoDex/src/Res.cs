// Written from its caller 015 GdiToZalviTraer (the font registry key, Res.GetString(240); held by no folder): a
// number-keyed lookup of the code's hidden strings, which are not decoded, so it gives "".
internal static partial class Res
{
    internal static string GetString(int id)
    {
        return "";
    }
}
