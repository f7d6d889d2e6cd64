/// <summary>
/// Contract with one method that takes a CharacterFormat to apply.
/// </summary>
internal interface ICharacterFormatApplier
{
    void ApplyCharacterFormat(WelriTec.Formatting.CharacterFormat characterFormat);
}
