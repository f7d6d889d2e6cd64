// Written from its callers (DocxReader.ReadNotes ReadOleObject, DocxPackageWriter.WriteObjectProperties ReadOleObjectData): the package
// part an embedded object was read from (its oleObject*.bin or embedded file), which the docx writer writes back as it was.
using System.IO;

namespace WelriTec.Fields
{
	public partial class DocOleObject
	{
		/// <summary>
		/// The stream of the part the object's data was read from; null for an object not read from a package.
		/// </summary>
		internal Stream OleStream { get; set; }
	}
}
