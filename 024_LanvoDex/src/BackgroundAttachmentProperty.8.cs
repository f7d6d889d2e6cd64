/// <summary>
/// Holds the background attachment property as an AttachmentType enum value, with token parsing
/// left to EnumPropertyBase. CreateScroll builds a value set to Scroll through the private value
/// constructor, and CreateDefault returns a bare instance for the base class.
/// </summary>
internal class BackgroundAttachmentProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.AttachmentType> {
    internal BackgroundAttachmentProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment, nameToken, valueTokens) {
    }

    private BackgroundAttachmentProperty() {
    }

    private BackgroundAttachmentProperty(LanvoDex.General.Paper.Css.Model.AttachmentType value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment, value) {
    }

    protected override PropertyBase<TypedValue<LanvoDex.General.Paper.Css.Model.AttachmentType>> CreateDefault() {
        return new BackgroundAttachmentProperty();
    }

    public static BackgroundAttachmentProperty CreateScroll() {
        return new BackgroundAttachmentProperty(LanvoDex.General.Paper.Css.Model.AttachmentType.Scroll);
    }
}
