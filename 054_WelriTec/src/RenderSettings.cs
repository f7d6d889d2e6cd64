using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

/// <summary>
/// Optional drawing settings. A null nullable setting means no value was chosen.
/// </summary>
internal class RenderSettings
{
#if WELRITEC_RENDERSETTINGS_BUILDRENDEROPTIONS_UNUSED // named by nothing built; spr䢈 is declared nowhere and settled by no twin
    /// <summary>
    /// Each call builds a new spr䢈 and passes every setting to it, null ones included. The ᜀ
    /// overload is picked by argument type, so these six types must stay distinct.
    /// </summary>
    internal spr䢈 BuildRenderOptions()
    {
        var resource = new spr䢈();

        resource.ᜀ(this.get_TextFormat());
        resource.ᜀ(this.get_CompositingMode());
        resource.ᜀ(this.get_CompositingQuality());
        resource.ᜀ(this.get_Interpolation());
        resource.ᜀ(this.get_Smoothing());
        resource.ᜀ(this.get_TextRendering());

        return resource;
    }
#endif

    public StringFormat get_TextFormat()
    {
        return this.textFormat;
    }

    /// <summary>
    /// Stores the caller's StringFormat instance itself, so later changes to that object show up in
    /// every spr䢈 built afterwards.
    /// </summary>
    public void set_TextFormat(StringFormat value)
    {
        this.textFormat = value;
    }

    public CompositingMode? get_CompositingMode()
    {
        return this.compositingMode;
    }

    public void set_CompositingMode(CompositingMode? value)
    {
        this.compositingMode = value;
    }

    public CompositingQuality? get_CompositingQuality()
    {
        return this.compositingQuality;
    }

    public void set_CompositingQuality(CompositingQuality? value)
    {
        this.compositingQuality = value;
    }

    public InterpolationMode? get_Interpolation()
    {
        return this.interpolation;
    }

    public void set_Interpolation(InterpolationMode? value)
    {
        this.interpolation = value;
    }

    public SmoothingMode? get_Smoothing()
    {
        return this.smoothing;
    }

    public void set_Smoothing(SmoothingMode? value)
    {
        this.smoothing = value;
    }

    public TextRenderingHint? get_TextRendering()
    {
        return this.textRendering;
    }

    public void set_TextRendering(TextRenderingHint? value)
    {
        this.textRendering = value;
    }

    private StringFormat textFormat;

    private CompositingMode? compositingMode;

    private CompositingQuality? compositingQuality;

    private InterpolationMode? interpolation;

    private SmoothingMode? smoothing;

    private TextRenderingHint? textRendering;
}
