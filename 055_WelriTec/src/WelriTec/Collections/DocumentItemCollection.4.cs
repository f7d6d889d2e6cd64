/*
 * Exposes the DrawingShape children of a shape and creates them while XDLS content is read: the
 * base collection uses the element type list and tag name, and CreateItem builds a ShapeObject2
 * only when the reader's attribute matches the expected value.
 */
using System;
using WelriTec.Interface;

namespace WelriTec.Collections
{
    public class DocumentItemCollection : DocumentObjectCollection
    {
        private static readonly Type[] elementTypes = new Type[] { typeof(DrawingShape) };

        protected override Type[] TypesOfElement { get {
            return elementTypes;
        } }

        internal new DrawingShape this [int index] {
            get
            {
                // An element that is not a DrawingShape throws InvalidCastException here.
                return (DrawingShape)(object)base[index];
            }
        }

        internal DocumentItemCollection(Document document, DrawingShape owner) : base(document, (DocumentObject)owner)
        {
        }

        protected override string GetTagItemName()
        {
            return BookmarkStart.b("", 12);
        }

        protected override OwnerHolder CreateItem(IXDLSContentReader reader)
        {
            string val = reader.GetAttributeValue(BookmarkStart.b("", 11));
            // A missing attribute or any other value returns null, so no item is created.
            if (val == null)
            {
                return null;
            }
            if (!(val == BookmarkStart.b("", 11)))
            {
                return null;
            }
            // The new shape is bound to this collection's document.
            return new ShapeObject2((DocumentBase)this.Document);
        }
    }
}
