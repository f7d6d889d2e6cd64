/*
 * Holds a document's shape items under the tag name DocumentItemCollection; when content is read,
 * an item is created only for entries whose type attribute is DocumentItem.
 */
using System;
using WelriTec.Interface;

namespace WelriTec.Collections
{
	public class DocumentItemCollection : DocumentObjectCollection
	{
		private static readonly Type[] typeList = new Type[] { typeof(ShapeObject2) };

		internal new ShapeObject2 this[int index]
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
				return typeList;
			}
		}

		internal DocumentItemCollection(Document doc, ShapeObject2 item)
			: base(doc, item)
		{
		}

		protected override string GetTagItemName()
		{
			return "DocumentItemCollection";
		}

		protected override OwnerHolder CreateItem(IXDLSContentReader reader)
		{
			string itemType = reader.GetAttributeValue("type");
			// A missing type attribute, or any other value, makes this method return null.
			if (itemType != null && itemType == "DocumentItem")
			{
				return new ShapeObject3(Document);
			}
			return null;
		}
	}
}
