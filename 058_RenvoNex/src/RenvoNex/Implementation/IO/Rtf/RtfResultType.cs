namespace RenvoNex.Implementation.IO.Rtf
{
	/// <summary>
	/// What the RTF group being read holds, for the text writer (UrlRequestWriter's group frames; the twin RtfDocumentReader
	/// names it RtfResultType, declared in no copy): ordinary text (RTF, the default of a new frame), a field, a field's
	/// instruction or result, a picture. Written from the two renderings' uses; the writer sets and tests the kinds only
	/// against each other, so their numbers are the declaration order.
	/// </summary>
	internal enum RtfResultType : byte
	{
		RTF = 0,
		None = RTF,
		Field,
		FieldInstruction,
		FieldResult,
		Picture
	}
}
