// Written from its callers: for the docx reader DocxReader.ReadRun GetStructureBody (a w:sdt in a body, header,
// comment, footnote or control: Body.GetStructureDocument, Section.GetBodyStructure; the twins' Flush/atm/FlushBody/cbg), and
// for the writers (WordMlWriter's VisitStructureDocumentTag*, 055 DocumentExporter.2/.3/.4, OpenDocumentWriter) that call
// UpdateDataBinding before they write a content control. The four built control classes implement IStructureDocument, the
// interface the readers hand round and the docx writers test (DocxPackageWriter.WriteStructureTag ContainsBoundControl).
// UpdateDataBinding shows the text of the custom XML node a control is bound to (w:dataBinding: the part of the store item
// id, the XPath under the prefix mappings; ECMA-376 Part 1, 17.5.2.6) as the control's text, kept in its first text range.
// Document.DocOleObjects / HasDocOleObject for the WordML writer (WordMlWriter 160/944: the w:docOleData storage; its archive,
// EmbeddedObjectExporter.BuildArchive, holds one storage per object under its key): the OLE objects of the document under
// their storage names (o:OLEObject ObjectID, the .doc ObjectPool storage), found in the document tree.
// ListFormat(Document, ParagraphStyle) for the docx reader's paragraph-format revision (DocxReader.ReadParagraphRevision; its renderings
// WordXmlReader.13.2/.18, CharacterFormatReader.48, WordXmlImporter.48 make it the same way): a style's list format, owned
// by the style as ParagraphStyle.ListFormat's is.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

namespace WelriTec
{
	public partial class Document
	{
		/// <summary>
		/// The OLE objects of the document that name a storage, under their storage names (the first of a name).
		/// </summary>
		internal Dictionary<string, DocOleObject> DocOleObjects
		{
			get
			{
				Dictionary<string, DocOleObject> found = new Dictionary<string, DocOleObject>();
				CollectOleObjects(this, found);
				return found;
			}
		}

		/// <summary>
		/// Whether the document holds an OLE object with a storage of its own.
		/// </summary>
		internal bool HasDocOleObject
		{
			get { return DocOleObjects.Count > 0; }
		}

		private static void CollectOleObjects(DocumentObject node, Dictionary<string, DocOleObject> found)
		{
			DocOleObject oleObject = node as DocOleObject;
			if (oleObject != null && !string.IsNullOrEmpty(oleObject.OleStorageName) && !found.ContainsKey(oleObject.OleStorageName))
			{
				found.Add(oleObject.OleStorageName, oleObject);
			}
			if (node.ChildObjects == null)
			{
				return;
			}
			foreach (DocumentObject child in node.ChildObjects)
			{
				CollectOleObjects(child, found);
			}
		}
	}

	public partial class Body
	{
		/// <summary>
		/// Appends an empty block content control to the body and returns it (the reader fills its properties and content).
		/// </summary>
		internal IStructureDocument GetStructureDocument()
		{
			StructureDocumentTag tag = new StructureDocumentTag(Document);
			ChildObjects.Add(tag);
			return tag;
		}
	}

	public partial class Section
	{
		/// <summary>
		/// Appends an empty block content control to the section's body and returns it.
		/// </summary>
		internal IStructureDocument GetBodyStructure()
		{
			return Body.GetStructureDocument();
		}
	}
}

namespace WelriTec.Documents
{
	public partial class StructureDocumentTag : IStructureDocument
	{
		/// <summary>
		/// Puts the text of the bound custom XML node into the control's first paragraph.
		/// </summary>
		public void UpdateDataBinding()
		{
			string text = GetBoundText(Document, SDTProperties);
			if (text != null)
			{
				SetBlocksText(SDTContent, text);
			}
		}

		/// <summary>
		/// The text of the custom XML node <paramref name="properties" /> bind the control to; null when the control is not
		/// bound, is not a text, list or date control (a rich text binding holds a whole document part), or the part or node is not found.
		/// </summary>
		internal static string GetBoundText(Document document, SDTProperties properties)
		{
			DataBindingInfo binding = properties.DataBinding;
			if (binding == null || string.IsNullOrEmpty(binding.GetXPath()))
			{
				return null;
			}
			switch (properties.SDTType)
			{
				case SdtType.Text:
				case SdtType.ComboBox:
				case SdtType.DropDownList:
				case SdtType.DatePicker:
					break;
				default:
					return null;
			}
			foreach (CustomXmlDataPart part in document.CustomXmlParts)
			{
				if (part.Data == null || !string.Equals(part.Id, binding.GetStoreItemId(), StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				XmlDocument xml = new XmlDocument();
				xml.Load(new MemoryStream(part.Data));
				XmlNamespaceManager namespaces = new XmlNamespaceManager(xml.NameTable);
				string mappings = binding.GetPrefixMappings();
				if (!string.IsNullOrEmpty(mappings))
				{
					foreach (Match mapping in Regex.Matches(mappings, "xmlns:([^=\\s]+)\\s*=\\s*['\"]([^'\"]*)['\"]"))
					{
						namespaces.AddNamespace(mapping.Groups[1].Value, mapping.Groups[2].Value);
					}
				}
				XmlNode node = xml.SelectSingleNode(binding.GetXPath(), namespaces);
				return node == null ? null : node.InnerText;
			}
			return null;
		}

		/// <summary>
		/// Makes <paramref name="text" /> the text of the first paragraph of <paramref name="body" /> (one is added when it has
		/// none) and removes the other blocks.
		/// </summary>
		internal static void SetBlocksText(Body body, string text)
		{
			Paragraph paragraph = null;
			for (int i = 0; i < body.ChildObjects.Count; i++)
			{
				if (paragraph == null && body.ChildObjects[i] is Paragraph)
				{
					paragraph = (Paragraph)body.ChildObjects[i];
					continue;
				}
				body.ChildObjects.RemoveAt(i);
				i--;
			}
			if (paragraph == null)
			{
				paragraph = body.AddParagraph();
			}
			SetItemsText(paragraph.Items, paragraph.Document, text);
		}

		/// <summary>
		/// Makes <paramref name="text" /> the text of the first text range of <paramref name="items" /> (keeping its format; one
		/// is added when there is none) and removes the other text ranges.
		/// </summary>
		internal static void SetItemsText(DocumentObjectCollection items, Document document, string text)
		{
			TextRange first = null;
			for (int i = 0; i < items.Count; i++)
			{
				TextRange range = items[i] as TextRange;
				if (range == null)
				{
					continue;
				}
				if (first == null)
				{
					first = range;
					continue;
				}
				items.RemoveAt(i);
				i--;
			}
			if (first == null)
			{
				first = new TextRange(document);
				items.Add(first);
			}
			first.Text = text;
		}
	}

	public partial class StructureDocumentTagInline : IStructureDocument
	{
		/// <summary>
		/// Puts the text of the bound custom XML node into the control's first text range.
		/// </summary>
		public void UpdateDataBinding()
		{
			string text = StructureDocumentTag.GetBoundText(Document, SDTProperties);
			if (text != null)
			{
				StructureDocumentTag.SetItemsText(SDTContent.ChildObjects, Document, text);
			}
		}
	}

	public partial class StructureDocumentTagCell : IStructureDocument
	{
		/// <summary>
		/// Puts the text of the bound custom XML node into the cell's first paragraph.
		/// </summary>
		public void UpdateDataBinding()
		{
			string text = StructureDocumentTag.GetBoundText(Document, SDTProperties);
			if (text != null)
			{
				StructureDocumentTag.SetBlocksText(this, text);
			}
		}
	}

	public partial class StructureDocumentTagRow : IStructureDocument
	{
		/// <summary>
		/// A row shows no text of its own: the controls of its cells take their bound text themselves.
		/// </summary>
		public void UpdateDataBinding()
		{
		}
	}
}

namespace WelriTec.Formatting
{
	public partial class ListFormat
	{
		public ListFormat(Document doc, ParagraphStyle owner)
			: base(doc)
		{
			SetOwner(owner);
		}
	}
}
