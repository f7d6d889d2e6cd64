/// <summary>
/// Passes its data straight to the Mod103CheckCharacter base and adds no behavior of its own.
/// </summary>
internal class TextBarcode : Mod103CheckCharacter {
    public TextBarcode(string data) : base(data) {
    }
}
