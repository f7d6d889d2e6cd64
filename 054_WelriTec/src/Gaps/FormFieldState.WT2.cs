// The character kind the RTF lexer (RtfTexquasaVoor.2, CharKind) reads under; only Encoded is named by the code.
internal enum FormFieldState
{
	// The lexer's default: \'xx and \~ escapes are read on to the next delimiter.
	Encoded
}
