/*
 * Holds a pitch value that is either a Pitch keyword or a CssLength; each constructor fills one
 * field, and IsKeyword tells them apart by whether the length is null.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PitchValue : CssValue2
{
    private readonly Pitch pitch;
    private readonly CssLength length;

    internal PitchValue(TokenReader value, CssLength pitch)
        : base(value)
    {
        this.length = pitch;
    }

    internal PitchValue(TokenReader value, Pitch pk)
        : base(value)
    {
        this.pitch = pk;
    }

    public CssLength GetLength()
    {
        return length;
    }

    public Pitch GetPitch()
    {
        return pitch;
    }

    public bool IsKeyword()
    {
        // True for values from the Pitch constructor, which leaves length unset; the length
        // constructor given null also counts as a keyword.
        return this.length == null;
    }

    protected override string BuildText()
    {
        if (IsKeyword())
        {
            return CssEnumRegistry.GetConverter<Pitch>().Format(this.pitch);
        }
        return this.length.ToString();
    }

    public static PitchValue CreateDefault()
    {
        return new PitchValue(TokenReader.CreateEmpty(), Pitch.Medium);
    }
}
