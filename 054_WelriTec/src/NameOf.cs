// NameOf: written from its callers (the docx reader's symbol and text readers in DocxReader.ParseVerticalOrigin):
// the names they compare what they read against. Symbol, Font and Char are the literals of ECMA-376 Part 1 17.3.3.30
// (w:sym, attributes w:font and w:char); LineSeparator is the character the reader then splits the text at ('\u000B'),
// Break the text the model gives a line break (Break.cs). The characters the reader strips from w:t text are not here:
// it names them by the hidden-string calls of its twin CharacterFormatReader.32.
internal static class NameOf
{
	// CT_Sym (w:sym) and its attributes
	internal const string Symbol = "sym";
	internal const string Font = "font";
	internal const string Char = "char";

	// The line separator inside run text, and the text of the line break it becomes
	internal const string LineSeparator = "\u000B";
	internal const string Break = "\v";
}
