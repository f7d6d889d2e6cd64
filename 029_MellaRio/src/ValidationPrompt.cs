/// <summary>
/// Pairs a CellStyle8 rule with a message string, both as plain fields.
/// </summary>
internal class ValidationPrompt
{
	internal CellStyle8 Rule;

	internal string Message;
}
