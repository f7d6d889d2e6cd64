/*
 * Holds a document's shape elements as ShapeCore items and overrides the element type, item tag
 * name and item factory of the DocumentObjectCollection base, so items can be rebuilt from XDLS
 * content.
 */
using System;
using System.Web;
using WelriTec;
using WelriTec.Interface;

namespace WelriTec.Collections
{
	public class DocumentItemCollection : DocumentObjectCollection
	{
        /// <summary>
        /// Casts the base element to ShapeCore, so an element of another type throws
        /// InvalidCastException.
        /// </summary>
        internal new ShapeCore this[int index]
        {
            get { return (ShapeCore)base[index]; }
        }
        /// <summary>
        /// One shared array is returned on every TypesOfElement read.
        /// </summary>
        readonly static System.Type[] s_elementTypes = new System.Type[] { typeof(ShapeCore) };
        protected override System.Type[] TypesOfElement
        {
            get
            {
                return s_elementTypes;
            }
        }

        internal DocumentItemCollection(Document doc, ShapeCore owner)
            : base(doc, owner)
        { }

        protected override string GetTagItemName()
        {
            return BookmarkStart.b("", 13);
        }

        protected override OwnerHolder CreateItem(IXDLSContentReader reader)
        {
            string typeName = reader.GetAttributeValue(BookmarkStart.b("", 16));
            // Only this one attribute value yields a ShapeObject2 bound to the owning document;
            // any other value returns null.
            if (typeName == BookmarkStart.b("", 16))
                return new ShapeObject2((DocumentBase)Document);
            return null;
        }
    }
}
