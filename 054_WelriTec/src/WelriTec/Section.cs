/*
 * Declares, inside the partial Section class, the collection holding a section's items. It is
 * built on the section's document, passes the section to aou, and names Body and HeaderFooter as
 * the types its deserialization accepts.
 */
using System;
using System.Xml.Schema;
using WelriTec.Documents;
namespace WelriTec
{
    public partial class Section : DocumentContainer, Interface.ISection, IIndexedCollection
    {
        #region Nested Types
        internal class SectionItemCollection : WelriTec.Collections.DocumentObjectCollection
        {
            /// <summary>
            /// A single static array shared by all instances; GetDeserializationTypes returns this
            /// same array each time.
            /// </summary>
            private static readonly System.Type[] m_DeserializationTypes = new Type[] { typeof(WelriTec.Documents.Body), typeof(HeaderFooter) };

            #region Constructor

            #region Constructor
            internal SectionItemCollection(Section section)
                : base(section.Document)
            {
                // Runs only after the base constructor has bound the collection to the section's
                // document.
                aou(section);

            }
            #endregion 

            #endregion 


            #region Override Methods
            protected override string GetTagItemName()
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            protected override OwnerHolder CreateItem(Interface.IXDLSContentReader reader)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }


            protected override System.Type[] GetDeserializationTypes()
            {
                return m_DeserializationTypes;
            }
            #endregion
        }
        #endregion 
    }
}
