/// <summary>
/// The constructor the style readers and the RTF reader call: a table style of its own, not one of its conditional parts.
/// </summary>
internal partial class TableStyle2
{
	internal TableStyle2(WelriTec.Interface.IDocument document)
		: this(WelriTec.Documents.ConditionalFormattingCode.None, document)
	{
	}
}
