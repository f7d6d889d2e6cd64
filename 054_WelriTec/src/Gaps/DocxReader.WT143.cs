// Written from its callers (session 26 WT143, for the VML text-box reader TextBoxParser.27 and the VML picture reader
// Gaps/DocxReader.WT2b ReadPictureProperties): the wrap-polygon coordinate list parser, as its out-of-build rendering
// TextBoxParser.28 (class TextBoxParser) has it; the token pattern is a hidden string.
internal partial class DocxReader
{
    private AttributePair[] ParsePairs(string A_0)
    {
        AttributePair[] pairs = null;
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b("", 12));
        System.Text.RegularExpressions.MatchCollection matches = regex.Matches(A_0);
        string[] tokens = new string[matches.Count];
        for (int i = 0; i < matches.Count; i++)
        {
            tokens[i] = matches[i].Value;
        }
        pairs = new AttributePair[tokens.Length / 2];
        for (int j = 0; j < tokens.Length / 2; j++)
        {
            pairs[j] = new AttributePair(PathParser.ParseToken(tokens[2 * j]), PathParser.ParseToken(tokens[2 * j + 1]));
        }
        if (pairs.Length != 0)
        {
            return pairs;
        }
        return null;
    }
}
