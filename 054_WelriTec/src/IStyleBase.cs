/// <summary>
/// Extends the public style interface with paragraph and character formats, a parent, a base and a
/// style property.
/// </summary>
internal interface IStyleBase : WelriTec.Interface.IStyle
{
    WelriTec.Formatting.ParagraphFormat ParagraphFormat();

    WelriTec.Formatting.CharacterFormat CharacterFormat { get; }

    IStyleFormat Parent();
    CellFormatSink Base();
    IStyleProperty StyleProperty();
}
