using System;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Fields.OMath;
using WelriTec.Common;
using WelriTec.Fields;

namespace WelriTec
{
    /// <summary>
    /// Represents a section in the document.
    /// </summary>
    public class Section: DocumentContainer, ISection, ICloneable
    {
        /// <summary>
        /// Represents a collection of child document objects.
        /// </summary>
        internal class ParagraphHime : DocumentObjectCollection
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            internal ParagraphHime()
                :base((Document)null)
            {
            }
            /// <summary>
            /// Gets the types of the document objects that the collection could contain.
            /// </summary>
            /// <returns> An array of System.Type children elements of the collection.</returns>
            protected override Type[] GetChildTypes()
            {
                int r = 19;
                throw new Exception(DocumentProperty.b("", r));
            }
        }
    }
}
