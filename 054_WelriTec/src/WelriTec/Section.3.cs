/*
 * Holds a section's child objects. While content is read, it builds a Body or a HeaderFooter from
 * each tag name, and it reports those two types as the allowed element types.
 */
using System;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;

namespace WelriTec
{
    ///<summary>
    /// Represents a <see cref="Section"/> in a <see cref="Document"/>. Each <see cref="Section"/> has a body and headers and footers.	
    ///</summary>
    public partial class Section : DocumentContainer, ISection, ISectionMarker
    {
        internal class SectionItemCollection : DocumentObjectCollection
        {
            /// <summary>
            /// This array is shared by all instances and is filled once by the static constructor.
            /// </summary>
            private static readonly Type[] contentTypes;

            internal SectionItemCollection(Section section) : base(section.Document)
            {
                // The base gets only the document, so the section is set as owner here.
                SetOwner(section);
            }

            protected override string GetTagItemName()
            {
                return "sections";
            }

            protected override OwnerHolder CreateItem(IXDLSContentReader reader)
            {
                // The string compare is case-sensitive, so a tag such as "Body" falls through to
                // the NotSupportedException.
                string text = reader.TagName;
                if (text == "body")
                {
                    return new Body(base.Document);
                }
                // All three tag names give the same HeaderFooter type.
                if (text == "hf" || text == "header" || text == "footer")
                {
                    return new HeaderFooter(base.Document);
                }
                throw new NotSupportedException();
            }

            protected override Type[] TypesOfElement
            {
                get { return contentTypes; }
            }

            static SectionItemCollection()
            {
                contentTypes = new Type[]
                {
                    typeof(Body),
                    typeof(HeaderFooter)
                };
            }
        }
    }
}
