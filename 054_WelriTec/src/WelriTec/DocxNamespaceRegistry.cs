using System.Collections.Generic;

namespace WelriTec
{
	/// <summary>
	/// The document's namespace registry for the Office Open XML parts: for each part (keyed by the name the
	/// readers and writers use) the map of prefix to namespace URI. The docx readers register each xmlns
	/// declaration they meet; the writers take the map of the part they write and declare its namespaces.
	/// A part never read gets the usual WordprocessingML set.
	/// </summary>
	internal class DocxNamespaceRegistry
	{
		private readonly PartMap m_parts = new PartMap();

		private bool m_isWord2013;

		/// <summary>
		/// True when the package is written for Word 2013 (Document.GetWordVersion() is 15: the writers then declare
		/// the Word 2012 namespaces); set by the writers before the parts are written.
		/// </summary>
		internal bool IsWord2013
		{
			get { return m_isWord2013; }
		}

		/// <summary>
		/// The prefix maps by part name.
		/// </summary>
		internal PartMap GetNamespaces()
		{
			return m_parts;
		}

		// The other names the readers and writers call the part maps by.
		internal PartMap xke() { return m_parts; }
		internal PartMap xjj() { return m_parts; }
		internal PartMap ᜃ() { return m_parts; }
		internal PartMap xij() { return m_parts; }
		internal PartMap Get() { return m_parts; }
		internal PartMap method_0() { return m_parts; }
		internal PartMap NameSpace() { return m_parts; }
		internal PartMap XmlNameSpace() { return m_parts; }
		internal PartMap TagNameTables() { return m_parts; }
		internal PartMap GetNameSpaces() { return m_parts; }
		internal PartMap GetNamespaceMap() { return m_parts; }
		internal PartMap GetNamespaceMaps() { return m_parts; }
		internal PartMap GetNamespaceSets() { return m_parts; }
		internal PartMap GetNamespaceGroups() { return m_parts; }
		internal PartMap GetNamespaceTables() { return m_parts; }
		internal PartMap GetPartNamespaces() { return m_parts; }
		internal PartMap GetNewRelations() { return m_parts; }
		internal PartMap aelb() { return m_parts; }
		internal PartMap GetXmlNameSpace() { return m_parts; }
		internal PartMap GetDocumentNameSpaces() { return m_parts; }

		/// <summary>
		/// Registers a namespace declaration read from a part: the prefix (the declaring attribute's local
		/// name) and its URI. A later declaration of the same prefix replaces the earlier one.
		/// </summary>
		internal void AddNamespace(string partName, string prefix, string uri)
		{
			if (partName == null || prefix == null)
			{
				return;
			}
			Dictionary<string, string> map;
			if (!m_parts.TryGetValue(partName, out map))
			{
				map = new Dictionary<string, string>();
				m_parts.Add(partName, map);
			}
			map[prefix] = uri;
		}

		internal void xik(string partName, string prefix, string uri) { AddNamespace(partName, prefix, uri); }
		internal void xjk(string partName, string prefix, string uri) { AddNamespace(partName, prefix, uri); }
		internal void xkf(string partName, string prefix, string uri) { AddNamespace(partName, prefix, uri); }
		internal void method_4(string partName, string prefix, string uri) { AddNamespace(partName, prefix, uri); }
		internal void Add(string partName, string prefix, string uri) { AddNamespace(partName, prefix, uri); }

		/// <summary>
		/// Selects the Word 2013 markup (Document.GetWordVersion() is 15) or the earlier one before the parts are
		/// written.
		/// </summary>
		internal void SetWord2013(bool isWord2013)
		{
			m_isWord2013 = isWord2013;
		}

		internal void aelc(bool isWord2013) { SetWord2013(isWord2013); }
		internal void xjk(bool isWord2013) { SetWord2013(isWord2013); }
		internal void ᜀ(bool isWord2013) { SetWord2013(isWord2013); }
		internal void SetTargetNamespace(bool isWord2013) { SetWord2013(isWord2013); }

		/// <summary>
		/// The part maps; reading a part that was never registered gives it the WordprocessingML set.
		/// </summary>
		internal class PartMap : Dictionary<string, Dictionary<string, string>>
		{
			internal new Dictionary<string, string> this[string partName]
			{
				get
				{
					Dictionary<string, string> map;
					if (!TryGetValue(partName, out map))
					{
						map = CreateDefaultMap();
						Add(partName, map);
					}
					return map;
				}
				set { base[partName] = value; }
			}

			private static Dictionary<string, string> CreateDefaultMap()
			{
				Dictionary<string, string> map = new Dictionary<string, string>();
				map.Add("wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
				map.Add("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
				map.Add("o", "urn:schemas-microsoft-com:office:office");
				map.Add("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
				map.Add("m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
				map.Add("v", "urn:schemas-microsoft-com:vml");
				map.Add("wp14", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
				map.Add("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
				map.Add("w10", "urn:schemas-microsoft-com:office:word");
				map.Add("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
				map.Add("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
				map.Add("w15", "http://schemas.microsoft.com/office/word/2012/wordml");
				map.Add("wpg", "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup");
				map.Add("wpi", "http://schemas.microsoft.com/office/word/2010/wordprocessingInk");
				map.Add("wne", "http://schemas.microsoft.com/office/word/2006/wordml");
				map.Add("wps", "http://schemas.microsoft.com/office/word/2010/wordprocessingShape");
				map.Add("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
				map.Add("pic", "http://schemas.openxmlformats.org/drawingml/2006/picture");
				return map;
			}
		}
	}
}
