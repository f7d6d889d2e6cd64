/// <summary>
/// Groups a code page, metafile picture, content kind, tag and text that starts empty.
/// </summary>
internal class FormContext
{
	private CodePageKind codePage;
	internal MetafilePicture picture;
	private object tag;
	internal ContentKind2 kind;
	internal string text = "";
}
