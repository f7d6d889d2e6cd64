/// <summary>
/// Reads the background CSS values of a style. Each getter passes its PropertyType and a default
/// item to the inherited jiw method and unwraps the result with izn, and some apply a further izr
/// or iyr conversion. No field is kept here, so every value is fetched again on each read and the
/// getters can be called in any order.
/// </summary>
internal class CssBackgroundStyle : CssPropertyHolder {
    internal CssBackgroundStyle(CssResolver resolver) : base(resolver) {
    }

    public System.Drawing.Color BackgroundColor {
        get {
            // The color is unwrapped with izn and iyr and then paired with jiv() in a ColorTint,
            // and callers get that pair's Tint rather than the raw item.
            return new ColorTint(this.jiw<ColorItem>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor, ColorItem.asrr()).izn().iyr(), jiv()).Tint;
        }
    }

    public LanvoDex.General.Paper.Css.Model.Box BackgroundClip {
        get {
            return this.jiw<spr4681>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundClip, spr4681.jcd()).izn().izr();
        }
    }

    public CueValue BackgroundImage {
        get {
            return this.jiw<UrlItem>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundImage, UrlItem.adcb()).izn();
        }
    }

    public LanvoDex.General.Paper.Css.Model.Box BackgroundOrigin {
        get {
            // Unlike the other getters, this default is the named PaddingOrigin member instead of
            // a factory call.
            return this.jiw<BackgroundOriginProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundOrigin, BackgroundOriginProperty.PaddingOrigin).izn().izr();
        }
    }

    public ObjectPositionValue BackgroundPosition {
        get {
            return this.jiw<PositionItem>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundPosition, PositionItem.aepf()).izn();
        }
    }

    public LanvoDex.General.Paper.Css.Model.RepeatType BackgroundRepeat {
        get {
            return this.jiw<RepeatItem>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundRepeat, RepeatItem.aope()).izn().izr();
        }
    }

    public LanvoDex.General.Paper.Css.Model.AttachmentType BackgroundAttachment {
        get {
            return this.jiw<AttachmentItem>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment, AttachmentItem.uou()).izn().izr();
        }
    }

    public BackgroundSizeValue BackgroundSize {
        get {
            return this.jiw<BackgroundSizeProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundSize, BackgroundSizeProperty.CreateDefault()).izn();
        }
    }
}
