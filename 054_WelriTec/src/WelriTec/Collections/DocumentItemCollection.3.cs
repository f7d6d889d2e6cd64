/*
 * Stores child items typed as spr᳸, the only element type listed for the collection. While reading
 * content, it builds a ShapeObjectBase when the type attribute matches the expected value.
 */
using System;

namespace WelriTec.Collections {
    public class DocumentItemCollection : DocumentObjectCollection {
        private static Type[] elementTypes;

        internal spr᳸ this[int index] {
            get {
                return (spr᳸)base[index];
            }
        }
        protected override Type[] TypesOfElement {
            get {
                return elementTypes;
            }
        }
        internal DocumentItemCollection(Document document,spr᳸ owner) : base(document, owner) {
        }
        protected override string GetTagItemName() {
            return Bookmark.b("", 17);
        }
        protected override OwnerHolder CreateItem(Interface.IXDLSContentReader reader) {
            string type = reader.GetAttributeValue(Bookmark.b("", 8));
            // A missing or different type attribute produces no item, and null is returned.
            if (type != null && type == Bookmark.b("", 8)) {
                return new ShapeObjectBase(Document);
            }
            return null;
        }
        static DocumentItemCollection() {
            elementTypes = new Type[]{typeof(spr᳸)};
        }
    }
}
