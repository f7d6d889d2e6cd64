// RTF writer (RtfExporter) members its pieces use and declare nowhere: three state fields, and the RtfBuffer call forms
// (a buffer, text or a writer through Append, AppendText and AppendAll alike), which forward to the declared members.
internal partial class RtfExporter
{
	// Whether the endnote settings have been written (RtfExporter.Footnotes sets it once, .Sections clears it, .TextAndColors tests it).
	private bool aerg;

	// Permission range ids: the document's id of each permission start, numbered as written (RtfExporter.BookmarksAndPermissions).
	private System.Collections.Generic.Dictionary<string, int> aern = new System.Collections.Generic.Dictionary<string, int>();
	// The last permission id given out (NextPermissionId counts up from it).
	private int aerl;

	private partial class RtfBuffer
	{
		public void Append(RtfBuffer other)
		{
			AppendAll(other);
		}

		public void Append(string text)
		{
			AppendText(text);
		}

		public void AppendText(BufferedTextWriter writer)
		{
			Append(writer);
		}

		public void AppendText(RtfBuffer other)
		{
			AppendAll(other);
		}

		public void AppendAll(BufferedTextWriter writer)
		{
			Append(writer);
		}
	}
}
