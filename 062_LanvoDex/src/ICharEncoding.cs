/// <summary>
/// Maps characters to EquatableKey values and back, and accepts new code-to-character mappings.
/// </summary>
internal interface ICharEncoding
{
	char ToChar(EquatableKey key);

	void SetMapping(ushort code, char character);

	EquatableKey ToKey(char character);

	EquatableKey ToAlternateKey(char character);

	EquatableKey ToKey(FontContext context, char character);
}
