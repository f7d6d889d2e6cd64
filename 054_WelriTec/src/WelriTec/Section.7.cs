/*
 * Declares the public Section class, whose nested item collection is built with a null owner and
 * whose tag-name, item-creation and item-type hooks each throw an Exception when called.
 */
using System;

using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Fields.OleObject;
using WelriTec.Formatting;
using WelriTec.Fields.Shapes;
using WelriTec.Documents.KnownContentPart;
using WelriTec.Documents.Charts;
using WelriTec.Fields.Shapes.SmartArt;
using WelriTec.RevisionsView;
using WelriTec.Reporting;
using WelriTec.Core.Math;

namespace WelriTec
{
    /// <summary>
    /// 表示文档论述段。
    /// <para>
    /// Represent a section  of the document.
    /// </para>
    /// </summary>
    public class Section : DocumentContainer, ISection, f
    {
        #region inner class
        internal class ItemCollection : DocumentObjectCollection
        {
            /// <summary>
            /// The base collection receives null, so no owner is supplied at construction.
            /// </summary>
            internal ItemCollection() : base(null) { }

            protected override string GetTagItemName()
            {
                throw new Exception();
            }

            /// <summary>
            /// Like the other two overrides, this offers no way to build an item from the reader;
            /// every call throws.
            /// </summary>
            protected override OwnerHolder CreateItem(IXDLSContentReader reader)
            {
                throw new Exception();
            }

            protected override Type[] GetItemTypes()
            {
                throw new Exception();
            }
        }
        #endregion
    }
}
