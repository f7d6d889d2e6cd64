// The revision kind of the run being read by the docx reader (inside w:ins, inside w:del, or neither).
namespace WelriTec.Documents.Converters
{
	internal enum TrackChangeType
	{
		None,
		IsInsert,
		IsDelete
	}
}
