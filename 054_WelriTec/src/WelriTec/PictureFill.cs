// Written from its callers: the fill of a picture, for the writers that read it as picture.Fill
// (WordMlWriter 809, the page background's fill colour; DocxPackageWriter.WritePicture WriteFillStretch, a:stretch/a:fillRect; twins
// WordMlWriter.2/.3, DocxPackageWriter.32.3/.33.2, DocumentExporter.35). The fill object is the built ShapeFill2, which reads
// and writes its keys (fillType 384, fillColor 385, fillBackColor 387, the picture 4111 ...) on the drawing properties of its
// owner: a shape (ShapeObject.Fill, ShapeRenderer.5) or a picture, whose own drawing properties (DocPicture.ShapePr) the docx
// readers set and the writers read by key as a shape's (DocxXmlReader.2, DocxPackageWriter.GetPictureContainer). IShapeAttributeStore is
// that pair of accessors, under the names ShapeFill2 calls.
// Document.GetChildElements for the WordML writer's picture context (EmbeddedObjectExporter, the shape names by name CRC; twin
// ShapeExporter.2, and the out renderings that ask a section, a body or a paragraph the same way): the objects of one type
// under the document, its direct children only or the whole tree, in document order.
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Fields;

internal interface IShapeAttributeStore
{
	/// <summary>
	/// The value of a drawing property: set on the owner, else the default of the key.
	/// </summary>
	object __nd4735e3a265e16eee03f5971(int key);

	/// <summary>
	/// Sets a drawing property on the owner.
	/// </summary>
	void __n5feceb66ffc86f38d952786c(int key, object value);
}

namespace WelriTec.Fields.Shape
{
	public abstract partial class ShapeBase : IShapeAttributeStore
	{
		object IShapeAttributeStore.__nd4735e3a265e16eee03f5971(int key)
		{
			return GetShapeAttr(key);
		}

		void IShapeAttributeStore.__n5feceb66ffc86f38d952786c(int key, object value)
		{
			SetShapeAttr(key, value);
		}
	}
}

namespace WelriTec.Fields
{
	public partial class DocPicture : IShapeAttributeStore
	{
		private ShapeFill2 m_fill;

		/// <summary>
		/// The picture's fill (colours, picture fill stretch and tile), kept on the picture's drawing properties; made on first use.
		/// </summary>
		internal ShapeFill2 Fill
		{
			get
			{
				if (m_fill == null)
				{
					m_fill = new ShapeFill2(this);
				}
				return m_fill;
			}
		}

		object IShapeAttributeStore.__nd4735e3a265e16eee03f5971(int key)
		{
			return ShapePr.GetAttr(key);
		}

		void IShapeAttributeStore.__n5feceb66ffc86f38d952786c(int key, object value)
		{
			SetShapeAttr(key, value);
		}
	}
}

namespace WelriTec
{
	public partial class Document
	{
		/// <summary>
		/// The objects of <paramref name="type" /> among the document's children, or in its whole tree when <paramref name="deep" />.
		/// </summary>
		internal List<DocumentObject> GetChildElements(DocumentObjectType type, bool deep)
		{
			List<DocumentObject> found = new List<DocumentObject>();
			CollectChildElements(this, type, deep, found);
			return found;
		}

		private static void CollectChildElements(DocumentObject node, DocumentObjectType type, bool deep, List<DocumentObject> found)
		{
			if (node.ChildObjects == null)
			{
				return;
			}
			foreach (DocumentObject child in node.ChildObjects)
			{
				if (child.DocumentObjectType == type)
				{
					found.Add(child);
				}
				if (deep)
				{
					CollectChildElements(child, type, deep, found);
				}
			}
		}
	}
}
