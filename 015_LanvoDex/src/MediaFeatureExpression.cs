/// <summary>
/// Holds a media feature value that is either a length or a Volume, depending on which constructor
/// built it. The flag set there decides whether RenderText converts the Volume with the registered
/// converter or returns the length's text. Each constructor sets only its own field, so Value is
/// left unset when HasVolume is true and Volume is unset when it is false. CreateDefault yields a
/// Medium volume with an empty token location.
/// </summary>
internal class MediaFeatureExpression : CssValueNode
{
    private readonly CssLength2 _token;

    private readonly LanvoDex.General.Paper.Css.Model.Volume _volume;

    private readonly bool _isVolume;

    internal MediaFeatureExpression(CssToken location, CssLength2 token) : base(location)
    {
        this._token = token;
        this._isVolume = false;
    }

    internal MediaFeatureExpression(CssToken location, LanvoDex.General.Paper.Css.Model.Volume volume) : base(location)
    {
        this._volume = volume;
        this._isVolume = true;
    }

    public bool HasVolume
    {
        get { return this._isVolume; }
    }

    public LanvoDex.General.Paper.Css.Model.Volume Volume
    {
        get { return this._volume; }
    }


    public CssLength2 Value
    {
        get { return this._token; }
    }

    protected override string RenderText
    {
        get
        {
            if (this.HasVolume)
            {
                return CssValueRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.Volume>().ToCode(this.Volume);
            }
            return this._token.ToString();
        }
    }

    public static MediaFeatureExpression CreateDefault
    {
        get { return new MediaFeatureExpression(CssToken.CreateEmpty(), LanvoDex.General.Paper.Css.Model.Volume.Medium); }
    }
}
