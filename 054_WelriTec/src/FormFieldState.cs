// The character kind the RTF lexer (RtfTextExtractor.2, CharKind) reads under, and the destination the ListFormatter rendering of the
// RTF reader is in (its pieces set and test it under this name: style sheet, font and colour tables, list tables, text, ...).
internal enum FormFieldState
{
	// The lexer's default: \'xx and \~ escapes are read on to the next delimiter (the reader's pieces name it Normal).
	Encoded,
	Normal = Encoded,
	// Destinations (ListFormatter .2/.4/.12/.14/.16).
	None,
	Default = None,
	Root,
	Text,
	StyleSheet,
	StyleName,
	FontTable,
	ColorTable,
	ListTable,
	ListText,
	List,
	ListOverride,
	ListOverrideTable,
	Section,
	Shape
}
