/// <summary>
/// Holds the attachment and inline disposition strings; the private constructor prevents instances.
/// </summary>
internal sealed class ContentDispositions {
	public const string DispositionAttachment = "attachment";

	public const string DispositionInline = "inline";

	private ContentDispositions() {
	}
}
