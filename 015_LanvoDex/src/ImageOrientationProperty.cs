/// <summary>
/// Holds the image orientation declaration as an OrientationValue made from the first declared
/// token, with OrientationValue.CreateDefault as the initial value.
/// </summary>
internal class ImageOrientationProperty : CssPropertyValue<OrientationValue> {
    internal ImageOrientationProperty(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ImageOrientation, name, values) {
    }
 
    internal ImageOrientationProperty(OrientationValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ImageOrientation, value) {
    }
 
    private ImageOrientationProperty() {
    }
 
    /// <summary>
    /// Validate runs on the declaration before FirstValue is read, so a declaration it rejects
    /// never reaches the OrientationValue constructor; this method does not look at the token's
    /// kind itself.
    /// </summary>
    internal override OrientationValue ParseValue(System.Collections.Generic.IList<Token> values) {
        DeclarationValues declaration = new DeclarationValues(this.Reader(), values);
        declaration.Validate();
        return new OrientationValue(declaration.FirstValue);
    }
    protected override CssPropertyValue<OrientationValue> CreateInstance() {
        return new ImageOrientationProperty();
    }
 
    public static ImageOrientationProperty CreateInitial() {
        return new ImageOrientationProperty(OrientationValue.CreateDefault());
    }
}
