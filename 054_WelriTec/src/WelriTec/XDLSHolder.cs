// Written from its callers (WelriTec.ShapeObject2 InitXDLSHolder / Attach; the shape renderings ShapeItem,
// ShapeParagraph.4/.5, 055 ShapeElement/ShapeElement.2/ShapeParagraph/ShapeParagraph.2/ShapeItem make the same calls):
// the XDLS holder of a serializable part, the child elements its InitXDLSHolder registers by tag name, and the hook
// that puts a paragraph item into a paragraph at an index.
using System.Collections.Generic;
using WelriTec.Documents;

namespace WelriTec.Documents.XML
{
	public abstract partial class DocumentSerializable
	{
		private XDLSHolder m_xdlsHolder;

		/// <summary>
		/// The child elements the XDLS reader and writer handle for this part; made on first use, when the part's
		/// InitXDLSHolder registers them.
		/// </summary>
		internal XDLSHolder XDLSHolder
		{
			get
			{
				if (m_xdlsHolder == null)
				{
					m_xdlsHolder = new XDLSHolder();
					InitXDLSHolder();
				}
				return m_xdlsHolder;
			}
		}
	}

	/// <summary>
	/// The child elements of an XDLS part: each object written and read under its tag name, in the order registered.
	/// </summary>
	internal class XDLSHolder
	{
		private readonly List<KeyValuePair<string, object>> m_elements = new List<KeyValuePair<string, object>>();

		/// <summary>
		/// Registers <paramref name="value" /> as the child element written and read under <paramref name="tagName" />.
		/// </summary>
		internal void AddElement(string tagName, object value)
		{
			m_elements.Add(new KeyValuePair<string, object>(tagName, value));
		}
	}
}

namespace WelriTec.Fields
{
	public abstract partial class ParagraphBase
	{
		/// <summary>
		/// Puts the item into <paramref name="paragraph" />'s items at <paramref name="index" />; the items' Insert makes
		/// the paragraph its owner (and takes the item out of the list it stood in).
		/// </summary>
		internal virtual void Attach(Paragraph paragraph, int index)
		{
			paragraph.Items.Insert(index, this);
		}
	}
}
