using WelriTec.Interface;

namespace WelriTec.Documents.XML
{
	/// <summary>
	/// Base of the document parts that the XDLS reader creates from their tags (styles, document objects).
	/// </summary>
	public abstract partial class DocumentSerializable : OwnerHolder, IDocumentSerializable
	{
		protected DocumentSerializable()
		{
		}

		protected DocumentSerializable(Document doc)
			: base(doc)
		{
		}

		protected DocumentSerializable(Document doc, OwnerHolder owner)
			: base(doc, owner)
		{
		}

		/// <summary>
		/// Registers the child elements the XDLS reader and writer handle; parts with such children override it.
		/// </summary>
		protected virtual void InitXDLSHolder()
		{
		}

		/// <summary>
		/// Reads the part's own attributes from its XDLS element.
		/// </summary>
		protected virtual void ReadXmlAttributes(IXDLSAttributeReader reader)
		{
		}

		/// <summary>
		/// Writes the part's own attributes to its XDLS element.
		/// </summary>
		protected virtual void WriteXmlAttributes(IXDLSAttributeWriter writer)
		{
		}
	}
}
