// The one field of the client text box record (MS-ODRAW OfficeArtClientTextbox: a 32-bit text identifier) that TextboxData reads, writes and exposes as TextIndex.
namespace WelriTec.Documents.Converters.BinaryDoc.evnelin
{
	internal partial class TextboxData
	{
		private int ytg;
	}
}
