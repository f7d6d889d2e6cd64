// Written from its callers (ImageFormatDetector: unknownFormatName, GetFormatName): the name of a detected image
// format. The helper the callers name is one of the generated enum-name helpers and is declared nowhere; as a missing
// helper of that kind it gives back its argument, here the member's name.
internal static class EnumText
{
	internal static string rxu(ImageFormatDetector.ImageFormat2 format)
	{
		return format.ToString();
	}
}
