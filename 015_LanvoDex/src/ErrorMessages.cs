/// <summary>
/// Holds constant message texts for font loading, saving, program execution and glyph lookup
/// errors, so the code that throws shares one wording.
/// </summary>
internal class ErrorMessages
{
	public const string ParsingExceptionMessage = "Font parsing exception";

	public const string FontNotFoundMessage = "Fail to create Font. font can not be found.";

	public const string FontDataBrokenMessage = "Fail to create Font. Data is broken.";

	/// <summary>
	/// {0} is filled by string.Format, so callers must pass exactly one argument.
	/// </summary>
	public const string FontSourceNotFoundMessage = "Font source could not be found: {0}";

	public const string SubsetSaveOnlyMessage = "Fail to save . Subsets only saving is supported.";

	public const string FontTypeSaveNotSupportedMessage = "Fail to save. Saving of requested font type is not supported.";

	public const string FontTypeNotSupportedMessage = "Font type can not supported.";

	/// <summary>
	/// {0} takes the operator's name.
	/// </summary>
	public const string OperatorNotSupportedMessage = "Operator \"{0}\" is not supported.";

	public const string WrongOperandsMessage = "Wrong operands.";

	public const string ProgramRunFailedMessage = "Fail to run program";

	public const string UnknownObjectTypeMessage = "Unkown object type in program.";

	public const string GlyphIdNotSupportedMessage = "Glyph ID is not supported for this font type.";

	/// <summary>
	/// Same text as GlyphIdNotSupportedMessage.
	/// </summary>
	public const string GlyphIdNotSupportedForTypeMessage = "Glyph ID is not supported for this font type.";
}
