/*
 * Converts the two animation play states, running and paused, between parser tokens,
 * case-insensitive strings and lowercase text.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationPlayStateConverter : CssPropertyReader<AnimationPlayState>
{
    public override bool TryRead(CssParser parser, out AnimationPlayState result)
    {
        var next = parser.Next();
        switch (next)
        {
            case TokenType.KeywordRunning:
                result = AnimationPlayState.Running;
                return true;
            case TokenType.KeywordPaused:
                result = AnimationPlayState.Paused;
                return true;
        }
        // Any other token gives Running with false, so the out value means something only when
        // true is returned.
        result = AnimationPlayState.Running;
        return false;
    }

    public override bool TryParse(string name, out AnimationPlayState result)
    {
        var s = name.ToLower();
        if (s == "running")
        {
            result = AnimationPlayState.Running;
            return true;
        }

        if (s == "paused")
        {
            result = AnimationPlayState.Paused;
            return true;
        }

        // After lowercasing, any name other than running or paused throws ArgumentException
        // instead of returning false.
        throw new System.ArgumentException("Invalid animation play state value");
    }

    public override string Format(AnimationPlayState value)
    {
        switch (value)
        {
            case AnimationPlayState.Running:
                return "running";
            case AnimationPlayState.Paused:
                return "paused";
        }

        // Reached only for a numeric value cast outside the two named members.
        throw new System.ArgumentException("Invalid animation play state value");
    }
}
