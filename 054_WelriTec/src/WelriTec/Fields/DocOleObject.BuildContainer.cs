// Written from its callers (DocxPackageWriter.CopyAttributesAndCollect ProcessOleObject, DocxPackageWriter.WriteObjectProperties CreateEmbeddedStream /
// FindClassIdForObject): the compound file holding the object's storage. An object read from a .doc has its storage
// in the document's ObjectPool (kept as read: its root holds the objects' storages); an object read from a package part has
// its streams at the root of that part (OleStream), copied into a storage of the name CreateEmbeddedStream opens, as
// OleObjectData.CopyNativeStorage copies them, the storage taking the part's class id (which FindClassIdForObject reads);
// the part of a kind the docx writer writes from NativeData (the object's own file, no compound file) stands as it is.
using System.IO;
using WelriTec;
using WelriTec.Documents;

namespace WelriTec.Fields
{
	public partial class DocOleObject
	{
		private Stream m_container;

		private Stream BuildContainer()
		{
			if (string.IsNullOrEmpty(OleStorageName))
			{
				return null;
			}
			if (OleStream == null)
			{
				if (Document == null || Document.ObjectPool == null)
				{
					return null;
				}
				return new MemoryStream(Document.ObjectPool);
			}
			if (IsPartData())
			{
				return OleStream;
			}
			string storageName = BookmarkStart.b("", 3) + OleStorageName;
			OleStream.Position = 0L;
			OleCompoundFile native = new OleCompoundFile(OleStream);
			OleStream.Position = 0L;
			OleCompoundFile target = new OleCompoundFile();
			IReader targetStorage = target.GetRootStorage().Open(storageName);
			string[] names = native.GetRootStorage().Names();
			for (int i = 0; i < names.Length; i++)
			{
				NamedStream sourceStream = native.GetRootStorage().GetStream(names[i]);
				NamedStream targetStream = targetStorage.CreateStream(names[i]);
				sourceStream.CopyTo(targetStream);
				targetStream.Flush();
				targetStream.Close();
				sourceStream.Close();
			}
			targetStorage.Dispose();
			target.SetElementClass(new string[0], storageName, native.GetDirectory().GetEntries()[0].GetClassId());
			native.Dispose();
			target.Commit();
			byte[] result = (target.GetBaseStream() as MemoryStream).ToArray();
			target.Dispose();
			return new MemoryStream(result);
		}

		/// <summary>
		/// True for the kinds whose part is the object's own file (the reader keeps it whole as NativeData and the docx
		/// writer writes it from there, DocxPackageWriter.WriteObjectProperties); the part of any other kind is a compound file.
		/// </summary>
		private bool IsPartData()
		{
			switch (OleObjectType)
			{
				case OleObjectType.VisioDrawing_2013:
				case OleObjectType.Excel_97_2003_Worksheet:
				case OleObjectType.ExcelBinaryWorksheet:
				case OleObjectType.ExcelChart:
				case OleObjectType.ExcelMacroWorksheet:
				case OleObjectType.ExcelWorksheet:
				case OleObjectType.PowerPoint_97_2003_Presentation:
				case OleObjectType.PowerPointMacroPresentation:
				case OleObjectType.PowerPointMacroSlide:
				case OleObjectType.PowerPointPresentation:
				case OleObjectType.PowerPointSlide:
				case OleObjectType.Word_97_2003_Document:
				case OleObjectType.WordDocument:
				case OleObjectType.WordMacroDocument:
					return true;
				default:
					return false;
			}
		}
	}
}
