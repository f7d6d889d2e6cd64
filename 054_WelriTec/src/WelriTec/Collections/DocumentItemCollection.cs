/*
 * Typed collection of document items that reads its elements from XDLS content, creating
 * ShapeObject instances when an item's type attribute matches and returning null for anything
 * else.
 */
using System;
using WelriTec.Interface;
namespace WelriTec.Collections
{
	public class DocumentItemCollection : DocumentObjectCollection
	{
		private static readonly Type[] elementTypes = new Type[] { typeof(ShapeObject2) };
		/// <summary>
		/// Casts the base element to ShapeObject2, so an element of another type would throw
		/// InvalidCastException.
		/// </summary>
		internal ShapeObject2 this[int index]
		{
			get
			{
				return (ShapeObject2)base[index];
			}
		}
		protected override Type[] TypesOfElement
		{
			get
			{
				return DocumentItemCollection.elementTypes;
			}
		}
		internal DocumentItemCollection(Document doc, ShapeObject2 owner) : base(doc, owner)
		{
		}
		protected override string GetTagItemName()
		{
			return Spire.CompoundFile.Doc.ClipboardData.b("", 9);
		}
		protected override OwnerHolder CreateItem(IXDLSContentReader reader)
		{
			string type = reader.GetAttributeValue(Spire.CompoundFile.Doc.ClipboardData.b("", 19));
			// Items with no type attribute, or an unrecognized one, produce null instead of an
			// item.
			if (type == null)
			{
				return null;
			}
			if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 19))
			{
				return new ShapeObject((DocumentBase)base.Document);
			}
			return null;
		}
	}
}
