using System;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

namespace WelriTec
{    
    /// <summary>
    /// Represents a section in document. Section divides the document into parts with the different format.
    /// </summary>
    public partial class Section : DocumentContainer, ISection, ISectionOwner
    {
        internal partial class SectionItemCollection : DocumentObjectCollection
        {
            /// <summary>
            /// Built once per type, so every collection shares one allowed-types array.
            /// </summary>
            static SectionItemCollection()
            {
                // Only bodies and headers/footers may be added to a section's item collection.
                axm = new Type[] { typeof(Body), typeof(HeaderFooter) };
            }

            /// <summary>
            /// Returns the shared array itself; changing its contents would affect every section.
            /// </summary>
            protected override Type[] GetItemTypes() {
                return axm;
            }
            // constructor
            internal SectionItemCollection(Section owner)
                : base(owner.Document)
            {
                // Runs after the base constructor has bound the collection to the owner's
                // document.
                this.ᜀ(owner);
            }
        }
    }
}
