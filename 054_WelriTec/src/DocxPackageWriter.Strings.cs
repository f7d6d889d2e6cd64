// Hidden-string holders the docx package writers read (DocxPackageWriter.WriteSettingsPart spr3141.acnp(1, n) table entries, DocxPackageWriter.WriteParagraphFormat
// spr11981.z16), held by no folder. As with the other hidden-string holders, no text is decoded or filled in: the table lookup and
// the field give the empty string, as the blanked literals around them do.
internal partial class spr3141
{
	internal static string acnp(int A_0, int A_1)
	{
		return string.Empty;
	}
}

internal partial class spr11981
{
	internal const string z16 = "";
}

// DocxPackageWriter.58 (content types, relationships) names every one of its blanked literals PackagingConstants.CoreProperties
// (extensions, content types, element names alike): the same stand-in, giving the empty string as the blanked literals do.
internal static class PackagingConstants
{
	internal const string CoreProperties = "";
}
