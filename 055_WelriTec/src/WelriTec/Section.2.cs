/*
 * Declares a collection type nested in Section whose item factory, item type list and tag name all
 * throw, so it cannot build items from XDLS content.
 */
using System;

using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Fields;

namespace WelriTec
{
    /// <summary>
    /// Represents a document section.
    /// </summary>
    public class Section : DocumentContainer, ISection
    {
        /// <summary>
        /// Has no state of its own, and its base is constructed with null.
        /// </summary>
        internal class SectionObjectCollection : DocumentObjectCollection
        {
            internal SectionObjectCollection()
                : base(null)
            {
            }

            protected override OwnerHolder CreateItem(IXDLSContentReader reader)
            {
                throw new Exception();
            }

            protected override System.Type[] GetItemTypes()
            {
                throw new Exception("this method couldnt be called.");
            }
            protected override string GetTagItemName()
            {
                throw new Exception();
            }
        }

    }
}
