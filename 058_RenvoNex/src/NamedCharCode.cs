// Written from its caller (ElementWriter's HTML escaping, EscapeOptions.TryEscape): the index of a named character reference
// in EntityTable.oxp. 0 is no name; the four markup characters, then U+00A0..U+00FF in code point order (the HTML 4 Latin-1
// entity set, which names all 96 of them): the code of U+00A0 + n is FirstLatin1 + n (AlignNames.gaw holds them by character).
internal enum NamedCharCode
{
	None = 0,
	Quot = 1,
	Amp = 2,
	Lt = 3,
	Gt = 4,
	FirstLatin1 = 5,
}
