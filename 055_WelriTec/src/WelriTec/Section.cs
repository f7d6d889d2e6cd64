/*
 * Nests in Section a document object collection for sections that is created with no owning
 * document.
 */
using System;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
namespace WelriTec
{
    public partial class Section : DocumentContainer, ISection, Element
    {
        internal class SectionCollection : DocumentObjectCollection
        {
            /// <summary>
            /// The base receives a null document, so the collection starts unattached to any
            /// document.
            /// </summary>
            internal SectionCollection()
                : base((Document)null)
            { }
            protected override string GetTagItemName()
            {
                throw new System.Exception();
            }
            protected override OwnerHolder CreateItem(IXDLSContentReader reader)
            {
                throw new System.Exception();
            }

            protected override Type[] GetItemTypes
            {
                get { throw new System.Exception(); }
            }
        }
    }
}
