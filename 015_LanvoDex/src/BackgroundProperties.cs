/// <summary>
/// Exposes an element's background settings as typed values. Every accessor calls the inherited
/// Resolve with its property type and a fallback property object, then unwraps the result: most
/// return the property's keyword, while Image, Position and Size return the whole value. Color is
/// the one accessor that adds a step, passing the resolved color through a ColorSource built with
/// Provider(). Adding a background setting means following the same pattern: pick the PropertyType,
/// give a fallback, and unwrap the value.
/// </summary>
internal class BackgroundProperties : PropertyResolverBase {
    internal BackgroundProperties(ElementStyle style) : base(style) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.Color Color() {
        // The raw color value is not returned as is. It is wrapped with Provider() in a
        // ColorSource, and callers get that source's Color().
        return new ColorSource(this.Resolve<BackgroundColorProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor, BackgroundColorProperty.CreateDefault()).Value().ColorValue(), Provider()).Color();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.Box Clip() {
        // The fallback here is the border-box initial object, unlike the CreateDefault fallbacks
        // of Origin and Image.
        return this.Resolve<BackgroundClipProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundClip, BackgroundClipProperty.CreateBorderBoxInitial()).Value().Keyword();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public UrlValue Image() {
        return this.Resolve<BackgroundImageProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundImage, BackgroundImageProperty.CreateDefault()).Value();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.Box Origin() {
        // The fallback is written as BackgroundOriginProperty.CreateDefault with no call
        // parentheses, while the other accessors mostly call a factory method.
        return this.Resolve<BackgroundOriginProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundOrigin, BackgroundOriginProperty.CreateDefault).Value().Keyword();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public BackgroundPosition2 Position() {
        return this.Resolve<BackgroundPositionProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundPosition, BackgroundPositionProperty.DefaultValue()).Value();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.RepeatType Repeat() {
        // The fallback is the object from CreateRepeat, and the caller gets only its keyword.
        return this.Resolve<BackgroundRepeatProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundRepeat, BackgroundRepeatProperty.CreateRepeat()).Value().Keyword();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.AttachmentType Attachment() {
        // The fallback is the scrolling instance from CreateScrolling, and its keyword is what the
        // caller receives.
        return this.Resolve<BackgroundAttachmentProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment, BackgroundAttachmentProperty.CreateScrolling()).Value().Keyword();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public BackgroundSizeValue Size() {
        return this.Resolve<BackgroundSizeProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundSize, BackgroundSizeProperty.Initial).Value();
    }
}
