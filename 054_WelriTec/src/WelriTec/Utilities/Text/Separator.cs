// Written from its callers (Spire.cs WordTokenizer.NextToken/ClassifySeparator, alias WelriTec.Utilities.Text.Separator).
namespace WelriTec.Utilities.Text
{
    internal enum Separator
    {
        None,
        Separator,
        InitialQuotePunctuation,
        G7FFLetter
    }
}
