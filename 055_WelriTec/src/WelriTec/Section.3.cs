/*
 * Section part with a nested item collection built with null passed to its base constructor. Each
 * of its three overrides for tag name, item creation and item types throws, so any call that
 * reaches them ends in an exception.
 */
using System;
using System.Drawing.Printing;

using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

namespace WelriTec
{
    /// <summary>
    /// Represents a section in a Word document.
    /// </summary>
    public partial class Section : DocumentContainer, ISection, ILayoutContextList
    {
        internal class SectionItemCollection : DocumentObjectCollection
		{
            internal SectionItemCollection()
                : base(null)
            {
            }
            protected override string GetTagItemName()
            {
                throw new Exception();
            }
            protected override OwnerHolder CreateItem(IXDLSContentReader reader)
            {
                throw new Exception();
            }
            protected override Type[] GetItemTypes()
            {
                // Unlike the other two overrides, this one throws with a message taken from
                // BookmarkStart.b.
                throw new Exception(BookmarkStart.b("", 16));
            }
        }
    }
}
