/// <summary>
///     An effect renderer that can be switched on and carries a scale.
/// </summary>
internal class ScaledField : EffectRenderer
{
    private bool _enabled;

    private double _scale;

    public ScaledField(IThemeResolver resolver) : base(resolver)
    {
    }

    public bool Enabled
    {
        get { return this._enabled; }
        set { this._enabled = value; }
    }

    public double Scale
    {
        get { return this._scale; }
        set { this._scale = value; }
    }
}
