// Written from its caller (WorksheetXmlWriter5.WriteHyperLink, the target of a file or UNC hyperlink): a UNC
// path (\\server\share\...) has no drive colon, so the caller did not give it the file:/// prefix; it gets it here, as
// a UNC link does. Other targets are returned as they are (null stays null: the caller then writes no relation).
internal partial class WorksheetXmlWriter5
{
	private static string UpdateUNCPath(string path)
	{
		if (path != null && path.StartsWith(@"\\"))
			return FilePathPrefix + path;
		return path;
	}
}
