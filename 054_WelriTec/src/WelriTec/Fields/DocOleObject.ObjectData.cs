// Written from its callers (RtfDocumentReader.ProcessText, the \objdata branch; the twins 055 RtfDocumentReader.5.2 SetOleData,
// RtfImporter.5 AppendData, DocumentConverter.5 AppendObjectData, ListFormatter.5 zq): the object's data
// from the hex text of an RTF \objdata group, decoded as DocumentIoHelpers reads hex data and kept as read in NativeData.
namespace WelriTec.Fields
{
	public partial class DocOleObject
	{
		/// <summary>
		/// Takes the hex text of the object's \objdata group as its data (NativeData).
		/// </summary>
		internal void zq(string hexData)
		{
			NativeData = DocumentIoHelpers.HexStringToBytes(hexData);
		}
	}
}
