/// <summary>
/// Static-only holder whose ApplyDefaults leaves the model and context untouched.
/// </summary>
internal class DocumentInitializer
{
	private DocumentInitializer()
	{
	}

	internal static void ApplyDefaults(DocumentModel model, LoadContext context)
	{
	}
}
