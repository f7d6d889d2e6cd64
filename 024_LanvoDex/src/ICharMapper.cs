/// <summary>
/// Converts between a FontFace2 value and a char, one method per direction.
/// </summary>
internal interface ICharMapper
{
	char FromKeyCode(FontFace2 face);

	FontFace2 ToKeyCode(char character);
}
