// Written from its caller (the WordML writer WordMlWriter; its out rendering WordMlWriter.2.cs:84/98/115/164 names
// the calls Format.GetWriterSettings() and GetOptions().HasComment()): two flags of the save options that the WordML writer
// reads and that nothing in any rendering sets. GetWriterSettings is the flag the writer hands its Utf8RtfWriter (the second
// argument, which ArchiveStreamWriter takes and does not use); HasComment says whether the writer puts its raw comment text
// before the document properties. Both keep their type's default.
internal abstract partial class FormatHandler
{
	private bool writerSettings;

	private bool hasComment;

	internal bool GetWriterSettings()
	{
		return writerSettings;
	}

	internal bool HasComment()
	{
		return hasComment;
	}
}
