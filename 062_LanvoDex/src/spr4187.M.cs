// Written from its one built caller, 015 ResourceScanner.ReadByte (the CFF dictionary reader's end-of-data exception): the hidden-string helper spr4187.yzab(text, key), held by no folder, returns its text argument unchanged; the resource holder spr8921, which no file declares, gives the hidden message as "".
internal static class spr4187
{
    public static string yzab(string text, int key)
    {
        return text;
    }
}

internal static class spr8921
{
    internal static readonly string UnexpectedEndOfStream = "";
}
