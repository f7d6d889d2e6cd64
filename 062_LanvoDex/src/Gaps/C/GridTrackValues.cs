// The value of the grid-columns / grid-rows properties: the track list as the declaration wrote it, or none
// (the initial value). Held by no folder under any name; written from its callers (015 GridColumnsProperty and
// GridRowsProperty hand it all the declaration's tokens unchanged; GridStyleResolver returns it).
using System.Collections.Generic;
using System.Text;

internal class GridTrackValues : CssExpression
{
    private readonly IList<Token> tracks;

    internal GridTrackValues(IList<Token> tokens)
        : base(tokens[0])
    {
        tracks = tokens;
    }

    private GridTrackValues()
        : base(Token.CreateEmpty())
    {
        tracks = null;
    }

    internal static GridTrackValues CreateNone()
    {
        return new GridTrackValues();
    }

    protected override string BuildText()
    {
        if (tracks == null)
        {
            return Keywords.None;
        }
        StringBuilder builder = new StringBuilder();
        foreach (Token token in tracks)
        {
            if (builder.Length > 0)
            {
                builder.Append(' ');
            }
            builder.Append(token.RawValue);
        }
        return builder.ToString();
    }
}
