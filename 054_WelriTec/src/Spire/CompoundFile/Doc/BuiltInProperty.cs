// The built-in document properties of the OLE property sets ([MS-OLEPS] PIDSI and PIDDSI ids) as the .doc reader and writer name them.
namespace Spire.CompoundFile.Doc
{
	internal enum BuiltInProperty
	{
		/// <summary>
		/// The summary information properties carry their PIDSI value: Title is 2, and the following
		/// members count up one by one to Security at 19.
		/// </summary>
		Title = 0x2,
		Subject,
		Author,
		Keywords,
		Comments,
		Template,
		LastAuthor,
		RevisionNumber,
		EditTime,
		LastPrinted,
		CreationDate,
		LastSaveDate,
		PageCount,
		WordCount,
		CharCount,
		Thumbnail,
		ApplicationName,
		Security,

		/// <summary>
		/// The document summary information properties carry their PIDDSI value plus 998 (the numbering
		/// the spreadsheet library's copy of this list uses): Category goes from 2 to 1000.
		/// </summary>
		Category = 1000,
		PresentationTarget = 1001,
		ByteCount = 1002,
		LineCount = 1003,
		ParagraphCount = 1004,
		SlideCount = 1005,
		NoteCount = 1006,
		HiddenCount = 1007,
		MultimediaClipCount = 1008,
		ScaleCrop = 1009,
		HeadingPair = 1010,
		DocParts = 1011,
		Manager = 1012,
		Company = 1013,
		LinksDirty = 1014,
		CharactersWithSpaces = 1015,
		LinkBase = 1018,
		Version = 1021,
		ContentType = 1024,
		ContentStatus = 1025,
	}
}
