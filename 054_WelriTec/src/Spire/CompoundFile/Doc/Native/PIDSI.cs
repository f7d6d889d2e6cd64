// Code list held by no folder: the property ids of the summary information property set, under the names the
// compound file classes use; the values are those of the property set format.
namespace Spire.CompoundFile.Doc.Native
{
	internal enum PIDSI
	{
		Title = 0x00000002,
		Subject = 0x00000003,
		Author = 0x00000004,
		Keywords = 0x00000005,
		Comments = 0x00000006,
		Template = 0x00000007,
		LastAuthor = 0x00000008,
		Revnumber = 0x00000009,
		EditTime = 0x0000000A,
		LastPrinted = 0x0000000B,
		Create_dtm = 0x0000000C,
		LastSave_dtm = 0x0000000D,
		Pagecount = 0x0000000E,
		Wordcount = 0x0000000F,
		Charcount = 0x00000010,
		Thumbnail = 0x00000011,
		Appname = 0x00000012,
		Doc_security = 0x00000013
	}
}
