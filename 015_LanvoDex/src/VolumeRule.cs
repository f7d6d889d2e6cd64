/*
 * A CSS expression holding either a length spec or a Volume value, with HasVolume recording which
 * constructor filled it; BuildText formats whichever one is set.
 */
using LanvoDex.General.Paper.Css.Model;

internal class VolumeRule : CssExpression
{
    private readonly CssLength spec;
    private readonly Volume volume;
    private readonly bool hasVolume;

    internal VolumeRule(Token token, CssLength spec) : base(token)
    {
        // In this constructor the volume field stays at its default, and in the other one spec
        // stays null, so check HasVolume before reading either.
        this.spec = spec;
        this.hasVolume = false;
    }

    internal VolumeRule(Token token, Volume volume) : base(token)
    {
        this.volume = volume;
        this.hasVolume = true;
    }

    public bool HasVolume
    {
        get { return this.hasVolume; }
    }

    public Volume Volume
    {
        get { return this.volume; }
    }

    public CssLength Spec
    {
        get { return this.spec; }
    }

    protected override string BuildText()
    {
        if (this.HasVolume)
        {
            return CssConverterRegistry.GetConverter<Volume>().Format(this.Volume);
        }
        return this.spec.ToString();
    }

    public static VolumeRule CreateDefault()
    {
        // The default rule uses an empty token and Volume.Medium.
        return new VolumeRule(Token.CreateEmpty(), Volume.Medium);
    }
}
