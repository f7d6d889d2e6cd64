// Written from its caller BorderReader.7.cs: a number-keyed hidden-string lookup; not written (hidden strings), it
// returns "" so the caller compiles.
internal static class TempLocalization
{
    internal static string aamh(int key)
    {
        return "";
    }
}
