// Written from its callers (DocxReader.ReadNotes ReadOleObject, DocumentPartImporter's OLE load, DocxPackageWriter.CopyAttributesAndCollect
// ProcessOleObject): the kept markup of an object read as a shape, the embedded package's name and path, and
// the parse of the object's data (OleObjectData's (data, storage name) reading, which nothing else calls).
namespace WelriTec.Fields
{
	public partial class DocOleObject
	{
		private string m_packageFileName = string.Empty;

		private string m_packagePath = string.Empty;

		private OleObjectData m_oleData;

		/// <summary>
		/// The markup the object was read as (a shape item written back as it was), or null.
		/// </summary>
		internal PictureParagraph OleXmlItem { get; set; }

		/// <summary>
		/// The file name an embedded package (Ole10Native) shows (IOleObject names it).
		/// </summary>
		internal string PackageFileName
		{
			get { return m_packageFileName; }
		}

		internal void SetPackageInfo(string fileName, string path)
		{
			m_packageFileName = fileName;
			m_packagePath = path;
		}

		/// <summary>
		/// Parses the object's data: an Ole10Native package, or a compound file whose object storage is storageName (in its
		/// ObjectPool or at its root) or its root.
		/// </summary>
		internal void ParseNativeData(byte[] nativeData, string storageName)
		{
			m_oleData = new OleObjectData(nativeData, storageName);
		}
	}
}
