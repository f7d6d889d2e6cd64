// Written from its callers (Chart3DRecord.cs, Fraction2.cs): number-keyed lookups of hidden strings; not written, each returns "".
internal static class spr3814
{
    internal static string spr5811(int key)
    {
        return "";
    }

    internal static string spr5814(int key)
    {
        return "";
    }

    internal static string spr5815(int key)
    {
        return "";
    }
}
