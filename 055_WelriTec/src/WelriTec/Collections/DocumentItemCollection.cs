/*
 * Typed collection that holds ShapeObject2 elements and creates them while reading XDLS content.
 */
using WelriTec.Interface;
using System;

namespace WelriTec.Collections {
    public partial class DocumentItemCollection : DocumentObjectCollection {
        /// <summary>
        /// The cast throws InvalidCastException if a stored element is not a ShapeObject2.
        /// </summary>
        internal new ShapeObject2 this[int index] {
            get {
                return (ShapeObject2)base[index];
            }
        }

        protected override Type[] TypesOfElement {
            get {
                return lul;
            }
        }

        internal DocumentItemCollection(Document document, ShapeObject2 owner) : base(document, owner) {
        }

        protected override string GetTagItemName() {
            return BookmarkStart.b("", 2);
        }

        protected override OwnerHolder CreateItem(IXDLSContentReader reader) {
            string itemType = reader.GetAttributeValue(BookmarkStart.b("", 9));
            // Only an attribute equal to the same b("", 9) string yields a ChildObject. An absent
            // or different value returns null.
            if (itemType != null && itemType == BookmarkStart.b("", 9)) {
                return new ChildObject(Document);
            }
            return null;
        }

        /// <summary>
        /// Fills lul once, before any instance reads TypesOfElement.
        /// </summary>
        static DocumentItemCollection() {
            lul = new Type[] { typeof(ShapeObject2) };
        }
    }
}
