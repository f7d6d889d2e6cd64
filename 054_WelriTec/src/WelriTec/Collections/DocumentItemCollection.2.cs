/*
 * Holds ShapeObject2 elements read from an XDLS content reader. CreateItem builds a
 * DefaultDocumentItem for the current document only when the element's type attribute equals one
 * fixed table entry, and returns null otherwise. The indexer casts each stored element back to
 * ShapeObject2.
 */
using System;
using WelriTec.Documents;
using WelriTec.Interface;
using Spire.CompoundFile.Doc;

namespace WelriTec.Collections
{
    public class DocumentItemCollection : DocumentObjectCollection
    {
        new internal ShapeObject2 this[int index]
        {
            // Casting through object throws InvalidCastException if the stored element is not a
            // ShapeObject2.
            get { return (ShapeObject2)(object)base[index]; }
        }

        protected override Type[] TypesOfElement
	    {
	        get { return SpireTypesOfElements; }
	    }

        internal DocumentItemCollection( Document doc, ShapeObject2 ownerDocument)
            : base(doc, ownerDocument)
        {
        }

        protected override string GetTagItemName()
        {
            return ClipboardData.Clipboard[0]; 
        }

        protected override OwnerHolder CreateItem(IXDLSContentReader reader)
        {
            string itemType = reader.GetAttributeValue(ClipboardData.Clipboard[12]);
            if (itemType != null && itemType == ClipboardData.Clipboard[8])
            {
                return new DefaultDocumentItem(this.Document);
            }
            // A missing attribute or any other type value produces no item.
            return null;
        }


         /// <summary>
         /// ShapeObject2 is the only element type that TypesOfElement reports.
         /// </summary>
         private static readonly Type[] SpireTypesOfElements = new Type[] { typeof(ShapeObject2)};
    }
}
