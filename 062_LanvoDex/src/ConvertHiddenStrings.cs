// Hidden-string helper that 024 TextOperandParser.Encoding calls under the name of System.Convert (Convert.ᜬ(key, text)): the plainest helper, it returns its text unchanged.
internal static class ConvertHiddenStrings
{
    extension(System.Convert)
    {
        internal static string ᜬ(int key, string text) => text;
    }
}
