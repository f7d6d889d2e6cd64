// Written from its callers (DocxPackageWriter.CopyAttributesAndCollect ProcessOleObject, DocxPackageWriter.WriteObjectProperties CreateEmbeddedStream, OleObjectData
// CopyNativeStorage): the compound file holding the object's storage, and the storage renames its copy takes.
using System.Collections.Generic;
using System.IO;

namespace WelriTec.Fields
{
	public partial class DocOleObject
	{
		private Dictionary<string, string> m_storageNameMap;

		/// <summary>
		/// The compound file whose root holds the object's storage (named after OleStorageName); null when the object was not
		/// read with one.
		/// </summary>
		internal Stream Container { get { return m_container ?? (m_container = BuildContainer()); } set { m_container = value; } }

		/// <summary>
		/// Storage names to give the entries of the object's copied storage (old name to new name); emptied once applied.
		/// </summary>
		internal Dictionary<string, string> StorageNameMap
		{
			get
			{
				if (m_storageNameMap == null)
				{
					m_storageNameMap = new Dictionary<string, string>();
				}
				return m_storageNameMap;
			}
		}
	}
}
