// The property kind field of a binary Word sprm (sgc, bits 10-12 of the sprm code).
// The sprm handlers (ISprmHandler, TableReader.2, ParagraphSprmReader, ...) name it SprmType.
global using SprmType = WordSprmType;

/// <summary>
/// What a sprm modifies, as the sprm code gives it (the .doc format's sgc values): paragraph (Pap), section (Sep) or
/// table (Tap, TableProperties) properties.
/// </summary>
internal enum WordSprmType
{
	Pap = 1,
	Sep = 4,
	Tap = 5,
	TableProperties = Tap
}
