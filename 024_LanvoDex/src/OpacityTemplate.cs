/// <summary>
/// Rebuilds a text style with its alpha set to the settings' opacity times 255, keeping font, size
/// and decoration.
/// </summary>
internal class OpacityTemplate : FontTemplate {
public override TextStyle Transform(TextStyle A_0) {
   return new TextStyle(A_0.Font(), A_0.Size(), MathHelper.ToByte(255.0 * this.Settings().Opacity()), A_0.Decoration());
}
protected override FontTemplate Clone() {
   return new OpacityTemplate();
}
}
