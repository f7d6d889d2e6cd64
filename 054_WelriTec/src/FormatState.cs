/// <summary>
/// Holds formatting flags plus an index, symbol and text. The constructor calls Reset, which turns
/// every flag off, sets Index to NoIndex (-1), Symbol to '\0' and Content to null; CreateDefault
/// then sets Bold and Index 0.
/// </summary>
internal class FormatState
{
    internal const int NoIndex = -1;
    internal bool Bold;
    internal bool Italic;
    internal bool Strike;
    internal bool Hidden;
    internal int Index;
    internal char Symbol;
    internal string Content;
    internal FormatState()
    {
        Reset();
    }

    internal void Reset()
    {
        Bold = false;
        Italic = false;
        Strike = false;
        Hidden = false;
        Index = NoIndex;
        Symbol = '\0';
        Content = null;
    }

    internal static FormatState CreateDefault()
    {
        FormatState result = new FormatState();

        result.Bold = true;
        result.Index = 0;
        return result;
    }
}
